/*
 * Maps an estimate's item payments: ItemPayment holds the estimate's number, type and period end
 * date plus a list of ItemPaymentDetail entries, one per paid item. Element names are public
 * constants so queries can address them, and the estimate fields use the same names as
 * PrimePayment's.
 */
using System;
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace ELTEMEX.Code.Data {
    /// <summary>
    /// This class defines the item payments of one estimate of a contract
    /// </summary>
    public class ItemPayment {
        #region Fields
        public const string EstimateNumberFieldName = "estimate_number";
        public const string EstimateTypeFieldName = "estimate_type";
        public const string PeriodEndDateFieldName = "period_end_date";
        public const string ItemPaymentDetailFieldName = "item_payment_detail";
        #endregion

        #region Properties
        [BsonElement(EstimateNumberFieldName)]
        public int EstimateNumber { get; set; }

        [BsonElement(EstimateTypeFieldName)]
        public string EstimateType { get; set; }

        /// <summary>
        /// Only the date part is stored; a time of day other than midnight is refused when
        /// serializing.
        /// </summary>
        [BsonElement(PeriodEndDateFieldName)]
        [BsonDateTimeOptions(DateOnly = true)]
        public DateTime PeriodEndDate { get; set; }

        /// <summary>
        /// Paid items of the estimate
        /// </summary>
        [BsonElement(ItemPaymentDetailFieldName)]
        public List<ItemPaymentDetail> Payments { get; set; }
        #endregion
    }

    /// <summary>
    /// This class defines the payment of one item in an estimate
    /// </summary>
    public class ItemPaymentDetail {
        #region Fields
        /// <summary>
        /// Each detail repeats the item's description, code and project number next to its number,
        /// so a payment can be shown without looking up the Item.
        /// </summary>
        public const string ItemNumberFieldName = "item_number";
        public const string CurrentPaidAmountFieldName = "current_paid_amount";
        public const string ItemDescriptionFieldName = "item_description";
        public const string ItemCodeFieldName = "item_code";
        public const string ProjectNumberFieldName = "project_number";
        public const string CurrentPaidQuantityFieldName = "current_paid_quantity";
        #endregion

        #region Properties
        [BsonElement(ItemNumberFieldName)]
        public int ItemNumber { get; set; }

        /// <summary>
        /// A separate field from CurrentPaidQuantity; neither is derived from the other or from an
        /// Item's price in this class.
        /// </summary>
        [BsonElement(CurrentPaidAmountFieldName)]
        public double CurrentPaidAmount { get; set; }

        [BsonElement(ItemDescriptionFieldName)]
        public string ItemDescription { get; set; }

        [BsonElement(ItemCodeFieldName)]
        public string ItemCode { get; set; }

        [BsonElement(ProjectNumberFieldName)]
        public string ProjectNumber { get; set; }

        [BsonElement(CurrentPaidQuantityFieldName)]
        public double CurrentPaidQuantity { get; set; }
        #endregion
    }
}
