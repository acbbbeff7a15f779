using MongoDB.Bson.Serialization.Attributes;
using System;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;

namespace ELTEMEX.Code.Data {
    /// <summary>
    /// This class defines the data structure
    /// for payment period of an item code
    /// </summary>
    public class ItemCodePayment {
        #region Fields
        /// <summary>
        /// These names are stored inside each item code's payments array. Changing one stops older
        /// stored payments from reading back into that property.
        /// </summary>
        public const string CountyFieldName = "county";
        public const string ContractIdFieldName = "contract_id";
        public const string PrimeVendorIdFieldName = "prime_vendor_id";
        public const string DbeTypeFieldName = "dbe_type";
        /// <summary>
        /// DateOnly means the value must have no time part. A DateTime with hours or minutes fails
        /// to serialize.
        /// </summary>
        public const string DateFieldName = "date";
        /// <summary>
        /// This class has no BsonIgnoreExtraElements, so a stored payment with a field not listed
        /// here fails to deserialize.
        /// </summary>
        public const string PaidAmountFieldName = "paid_amount";
        #endregion

        #region Properties
        /// <summary>
        /// Associated county
        /// </summary>
        [BsonElement(CountyFieldName)]
        public string County { get; set; }

        /// <summary>
        /// Contract id
        /// </summary>
        [BsonElement(ContractIdFieldName)]
        public int ContractId { get; set; }

        /// <summary>
        /// Vendor id of the prime vendor
        /// </summary>
        [BsonElement(PrimeVendorIdFieldName)]
        public string PrimeVendorId { get; set; }

        /// <summary>
        /// DBE type
        /// </summary>
        [BsonElement(DbeTypeFieldName)]
        public bool DbeType{ get; set; }

        /// <summary>
        /// Date
        /// </summary>
        [BsonElement(DateFieldName)]
        [BsonDateTimeOptions(DateOnly = true)]
        public DateTime Date { get; set; }

        /// <summary>
        /// Paid amount
        /// </summary>
        [BsonElement(PaidAmountFieldName)]
        public double PaidAmount { get; set; }
        #endregion
    }
}
