/*
 * Maps one estimate's payment to the prime contractor, with element names in public constants; the
 * estimate fields share their names with ItemPayment.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;

namespace ELTEMEX.Code.Data {
    /// <summary>
    /// This class defines a payment to the prime contractor
    /// </summary>
    public class PrimePayment {
        #region Fields
        public const string EstimateNumberFieldName = "estimate_number";
        public const string EstimateTypeFieldName = "estimate_type";
        public const string PeriodEndDateFieldName = "period_end_date";
        public const string CurrentAmountPaidFieldName = "current_amount_paid";
        #endregion

        #region Properties
        [BsonElement(EstimateNumberFieldName)]
        public int EstimateNumber { get; set; }

        [BsonElement(EstimateTypeFieldName)]
        public string EstimateType { get; set; }

        /// <summary>
        /// DateOnly stores just the date; a value with a time of day other than midnight cannot be
        /// serialized.
        /// </summary>
        [BsonElement(PeriodEndDateFieldName)]
        [BsonDateTimeOptions(DateOnly = true)]
        public DateTime PeriodEndDate { get; set; }

        [BsonElement(CurrentAmountPaidFieldName)]
        public double CurrentAmountPaid { get; set; }
        #endregion
    }
}
