/*
 * Maps a subcontract and its payments to BSON. Subcontract names the subcontractor, its number,
 * approval date and total, and embeds a list of SubcontractPayment entries, each a date and an
 * amount.
 */
using System;
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace ELTEMEX.Code.Data {
    /// <summary>
    /// This class defines a subcontract of a contract
    /// </summary>
    public class Subcontract {
        #region Fields
        public const string VendorIdFieldName = "vendor_id";
        public const string DbeTypeFieldName = "dbe_type";
        public const string SubcontractPaymentFieldName = "subcontract_payment";
        public const string SubcontractNumberFieldName = "subcontract_number";
        public const string ApprovedDateFieldName = "approved_date";
        public const string TotalPaidFieldName = "total_paid";
        #endregion

        #region Properties
        /// <summary>
        /// Vendor id of the subcontractor
        /// </summary>
        [BsonElement(VendorIdFieldName)]
        public string VendorId { get; set; }

        [BsonElement(DbeTypeFieldName)]
        public bool DbeType { get; set; }

        /// <summary>
        /// List of payments to the subcontractor
        /// </summary>
        [BsonElement(SubcontractPaymentFieldName)]
        public List<SubcontractPayment> SubcontractPayment { get; set; }

        [BsonElement(SubcontractNumberFieldName)]
        public int SubcontractNumber { get; set; }

        [BsonElement(ApprovedDateFieldName)]
        [BsonDateTimeOptions(DateOnly = true)]
        public DateTime ApprovedDate { get; set; }

        /// <summary>
        /// Stored as its own field; nothing in this class sums the SubcontractPayment amounts into
        /// it, so the two agree only if the writer keeps them in step.
        /// </summary>
        [BsonElement(TotalPaidFieldName)]
        public double TotalPaid { get; set; }
        #endregion
    }

    /// <summary>
    /// This class defines a payment to a subcontractor
    /// </summary>
    public class SubcontractPayment {
        #region Fields
        /// <summary>
        /// Element names are constants so payment queries can use the same strings as the mapping.
        /// </summary>
        public const string DatePaidFieldName = "date_paid";
        public const string MoneyAmountFieldName = "money_amount";
        #endregion

        #region Properties
        /// <summary>
        /// Only the date is kept; the time of day must be midnight for the driver to serialize it.
        /// </summary>
        [BsonElement(DatePaidFieldName)]
        [BsonDateTimeOptions(DateOnly = true)]
        public DateTime DatePaid { get; set; }

        [BsonElement(MoneyAmountFieldName)]
        public double MoneyAmount { get; set; }
        #endregion
    }
}
