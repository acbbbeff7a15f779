/*
 * Maps one payment entry stored inside a contract item's payment list. It holds the payment date,
 * a bin number, the paid amount and quantity, their percentages, and the accumulated percentages.
 * The constructor sets every value, so a new entry starts with the minimum date, bin 1 and zeros.
 * Clone copies all eight values into a fresh entry.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using System;

namespace ELTEMEX.Code.Data
{
    public class ContractItemQuantityPayment
    {
        /// <summary>
        /// The date is marked date-only through BsonDateTimeOptions. DateFieldName and the other
        /// FieldName constants repeat the element names and must match them.
        /// </summary>
        [BsonElement("date"), BsonDateTimeOptions(DateOnly = true)]        
        public DateTime Date { get; set; }

        public const String DateFieldName = "date";

        [BsonElement("bin")]
        public int Bin { get; set; }

        public const String BinFieldName = "bin";

        [BsonElement("paid_amount")]
        public double PaidAmount { get; set; }

        public const String PaidAmountFieldName = "paid_amount";

        [BsonElement("paid_quantity")]
        public double PaidQuantity { get; set; }

        public const String PaidQuantityFieldName = "paid_quantity";

        [BsonElement("paid_amount_percentage")]
        public double PaidAmountPercentage { get; set; }

        public const String PaidAmountPercentageFieldName = "paid_amount_percentage";

        [BsonElement("paid_quantity_percentage")]
        public double PaidQuantityPercentage { get; set; }

        public const String PaidQuantityPercentageFieldName = "paid_quantity_percentage";

        [BsonElement("accumulate_paid_amount_percentage")]
        public double AccumulatePaidAmountPercentage { get; set; }

        public const String AccumulatePaidAmountPercentageFieldName = "accumulate_paid_amount_percentage";

        [BsonElement("accumulate_paid_quantity_percentage")]
        public double AccumulatePaidQuantityPercentage { get; set; }

        public const String AccumulatePaidQuantityPercentageFieldName = "accumulate_paid_quantity_percentage";

        /// <summary>
        /// Bin defaults to 1, not 0. Every other number starts at 0 and the date at
        /// DateTime.MinValue.
        /// </summary>
        public ContractItemQuantityPayment()
        {
            Date = DateTime.MinValue;
            Bin = 1;
            PaidAmount = 0.0;
            PaidQuantity = 0.0;
            PaidAmountPercentage = 0.0;
            PaidQuantityPercentage = 0.0;
            AccumulatePaidAmountPercentage = 0.0;
            AccumulatePaidQuantityPercentage = 0.0;
        }

        /// <summary>
        /// All eight properties are value types, so the copy shares nothing with the source, and
        /// changing one never affects the other.
        /// </summary>
        public ContractItemQuantityPayment Clone()
        {
            ContractItemQuantityPayment result = new ContractItemQuantityPayment();
            result.Date = Date;
            result.Bin = Bin;
            result.PaidAmount = PaidAmount;
            result.PaidQuantity = PaidQuantity;
            result.PaidAmountPercentage = PaidAmountPercentage;
            result.PaidQuantityPercentage = PaidQuantityPercentage;
            result.AccumulatePaidAmountPercentage = AccumulatePaidAmountPercentage;
            result.AccumulatePaidQuantityPercentage = AccumulatePaidQuantityPercentage;

            return result;
        }
    }
}
