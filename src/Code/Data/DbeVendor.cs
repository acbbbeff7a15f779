using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using ELTEMEX.Code.ExcelHelper;
using System;
using ELTEMEX.Code.Extension;

namespace ELTEMEX.Code.Data {
    /// <summary>
    /// This class defines the data structure
    /// for a DBE vendor
    /// </summary>
    public class DbeVendor : IImportNorverioExcelFile{
        #region Fields
		/// <summary>
		/// The collection and field names below are the stored document keys. Renaming any of them
		/// leaves existing vendor documents unreadable for that property.
		/// </summary>
		public static readonly string CollectionName = "dbe_vendor";
		public const string VendorIdFieldName = "vendor_id";
		public const string BusinessNameFieldName = "business_name";
		public const string DbaNameFieldName = "dba_name";
		public const string EthnicityFieldName = "ethnicity";
		public const string GenderFieldName = "gender";
		public const string CertifyingAgencyFieldName = "certifying_agency";
		public const string CertificationNumberFieldName = "certification_number";
		public const string CertificationTypeShortFieldName = "certification_type_short";
        public const string ActionFieldName = "action";
        public const string DateCertificationFieldName = "date_certification";
        public const string DateRenewalFieldName = "date_renewal";
        public const string DateExpirationFieldName = "date_expiration";
		public const string OwnerFirstNameFieldName = "owner_first_name";
		public const string OwnerLastNameFieldName = "owner_last_name";
		public const string BusinessCertifiedDescriptionFieldName = "business_certified_description";
		public const string EmailFieldName = "email";
		public const string WebsiteFieldName = "website";
		/// <summary>
		/// The textbox names are kept exactly as the stored keys. They are not renamed here, so
		/// that imported documents still map onto these properties.
		/// </summary>
		public const string Textbox74FieldName = "textbox74";
		public const string Textbox76FieldName = "textbox76";
		public const string PhysicalAddress1FieldName = "physical_address1";
		public const string PhysicalAddress2FieldName = "physical_address2";
		public const string PhysicalCityFieldName = "physical_city";
		public const string PhysicalStateFieldName = "physical_state";
		public const string PhysicalZipFieldName = "physical_zip";
		public const string MailingAddress1FieldName = "mailing_address1";
		public const string MailingAddress2FieldName = "mailing_address2";
		public const string MailingCityFieldName = "mailing_city";
		public const string MailingStateFieldName = "mailing_state";
		public const string MailingZipFieldName = "mailing_zip";
        /// <summary>
        /// Field1 and Field2 map the generic stored keys as they stand.
        /// </summary>
        public const string Field1FieldName = "field1";
        public const string Field2FieldName = "field2";

        #endregion

		#region Properties
		/// <summary>
		/// An empty ObjectId is omitted on insert, so the database generates the key.
		/// </summary>
		[BsonId]
		[BsonIgnoreIfDefault]
		public ObjectId Id { get; set; }

		/// <summary>
		/// The vendor's id
		/// </summary>
		[BsonElement(VendorIdFieldName)]
        public string VendorID { get; set; }

        /// <summary>
        /// The vendor's name
        /// </summary>
        [BsonElement(BusinessNameFieldName)]
        public string BusinessName { get; set; }

        /// <summary>
        /// Doing Business As Name
        /// </summary>
        [BsonElement(DbaNameFieldName)]
        public string DBAName { get; set; }

		/// <summary>
		/// The ethnicity the vendor
		/// </summary>
		[BsonElement(EthnicityFieldName)]
		public string Ethnicity { get; set; }

		/// <summary>
		/// The gender the vendor
		/// </summary>
		[BsonElement(GenderFieldName)]
		public string Gender { get; set; }

		/// <summary>
		/// The certifying agency
		/// </summary>
		[BsonElement(CertifyingAgencyFieldName)]
		public string CertifyingAgency { get; set; }

		/// <summary>
		/// The certification number
		/// </summary>
		[BsonElement(CertificationNumberFieldName)]
		public string CertificationNumber { get; set; }

		/// <summary>
		/// The certification type short
		/// </summary>
		[BsonElement(CertificationTypeShortFieldName)]
		public string CertificationTypeShort { get; set; }

        /// <summary>
        /// The action
        /// </summary>
        [BsonElement(ActionFieldName)]
        public string Action { get; set; }

        /// <summary>
        /// The date certification
        /// </summary>
        [BsonElement(DateCertificationFieldName)]
        public DateTime DateCertification { get; set; }

        /// <summary>
        /// The date renewal
        /// </summary>
        [BsonElement(DateRenewalFieldName)]
        public DateTime DateRenewal { get; set; }

        /// <summary>
        /// The date expiration
        /// </summary>
        [BsonElement(DateExpirationFieldName)]
        public DateTime DateExpiration { get; set; }

		/// <summary>
		/// The owner's first name
		/// </summary>
		[BsonElement(OwnerFirstNameFieldName)]
		public string OwnerFirstName { get; set; }

		/// <summary>
		/// The owner's last name
		/// </summary>
		[BsonElement(OwnerLastNameFieldName)]
		public string OwnerLastName { get; set; }

		/// <summary>
		/// The business certified description
		/// </summary>
		[BsonElement(BusinessCertifiedDescriptionFieldName)]
		public string BusinessCertifiedDescription { get; set; }

		/// <summary>
		/// The email
		/// </summary>
		[BsonElement(EmailFieldName)]
		public string Email { get; set; }

		/// <summary>
		/// The website
		/// </summary>
		[BsonElement(WebsiteFieldName)]
		public string Website { get; set; }

		/// <summary>
		/// The textbox74
		/// </summary>
		[BsonElement(Textbox74FieldName)]
		public string Textbox74 { get; set; }

		/// <summary>
		/// The textbox76
		/// </summary>
		[BsonElement(Textbox76FieldName)]
		public string Textbox76 { get; set; }

		/// <summary>
		/// The physical address1
		/// </summary>
		[BsonElement(PhysicalAddress1FieldName)]
		public string PhysicalAddress1 { get; set; }

		/// <summary>
		/// The physical address2
		/// </summary>
		[BsonElement(PhysicalAddress2FieldName)]
		public string PhysicalAddress2 { get; set; }

		/// <summary>
		/// The physical city
		/// </summary>
		[BsonElement(PhysicalCityFieldName)]
		public string PhysicalCity { get; set; }

		/// <summary>
		/// The physical state
		/// </summary>
		[BsonElement(PhysicalStateFieldName)]
		public string PhysicalState { get; set; }

		/// <summary>
		/// The physical zip
		/// </summary>
		[BsonElement(PhysicalZipFieldName)]
		public string PhysicalZip { get; set; }

		/// <summary>
		/// The mailing address1
		/// </summary>
		[BsonElement(MailingAddress1FieldName)]
		public string MailingAddress1 { get; set; }

		/// <summary>
		/// The mailing address2
		/// </summary>
		[BsonElement(MailingAddress2FieldName)]
		public string MailingAddress2 { get; set; }

		/// <summary>
		/// The mailing city
		/// </summary>
		[BsonElement(MailingCityFieldName)]
		public string MailingCity { get; set; }

		/// <summary>
		/// The mailing state
		/// </summary>
		[BsonElement(MailingStateFieldName)]
		public string MailingState { get; set; }

        /// <summary>
        /// The mailing zip
        /// </summary>
		[BsonElement(MailingZipFieldName)]
		public string MailingZip { get; set; }

        /// <summary>
        /// Stored under the key in Field1FieldName. It has no other meaning in this class.
        /// </summary>
        [BsonElement(Field1FieldName)]
        public string Field1 { get; set; }

        [BsonElement(Field2FieldName)]
        public string Field2 { get; set; }

        #endregion

        #region Methods
        /// <summary>
        /// Check if the header is valid in certain format
        /// Implement IImportNorverioExcelFile interface
        /// </summary>
        /// <returns>Always false; header validation is not supported for vendors</returns>
        public bool IsHeaderValid() {
            // Vendors never pass header validation through this interface. Any import path that
            // checks the header first will reject a vendor file.
            return false;
        }

        /// <summary>
        /// Get the current row count
        /// Implement IImportNorverioExcelFile interface
        /// </summary>
        public int CurrentRowCount
        {
            // This property always throws NotSupportedException. Callers working through the
            // interface must not read it for vendors.
            get
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Get the valid column size
        /// Implement IImportNorverioExcelFile interface
        /// </summary>
        public int ColumnSize
        {
            // This property always throws NotSupportedException, like CurrentRowCount.
            get
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Read the data from file
        /// </summary>
        /// <param name="error">Error</param>
        /// <returns>True, if success; otherwise, false</returns>
        public bool Read(out Error error) {
            // This method always throws, so the out parameter is never assigned by this
            // implementation.
            throw new NotSupportedException();
        }
        #endregion
    }
}
