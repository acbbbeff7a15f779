/*
 * Maps a stored document for one contract item: its contract and prime vendor, start date, item
 * code, description, quantity, unit and price, plus a list of payment entries. getInstance builds
 * a blank record with placeholder values. Clone copies a record and makes a separate copy of each
 * payment, so edits to the copy leave the source untouched.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using System;
using System.Collections.Generic;

namespace ELTEMEX.Code.Data
{
    public class ContractItemQuantity
    {
        /// <summary>
        /// BsonIgnoreIfDefault leaves the id out of the serialized document while it holds the
        /// default ObjectId.
        /// </summary>
        [BsonId, BsonIgnoreIfDefault]
        public ObjectId Id { get; set; }

        [BsonElement("contract_id")]
        public int ContractId { get; set; }

        /// <summary>
        /// Each FieldName constant repeats the BsonElement name of the property above it, so the
        /// two strings must stay equal. DbeTypeFieldName and ItemPaymentFieldName do not follow
        /// their property names.
        /// </summary>
        public const String ContractIdFieldName = "contract_id";

        [BsonElement("prime_vendor_id")]
        public String PrimeVendorId { get; set; }

        public const String PrimeVendorIdFieldName = "prime_vendor_id";

        [BsonElement("start_date"), BsonDateTimeOptions(DateOnly = true)]        
        public DateTime StartDate { get; set; }

        public const String StartDateFieldName = "start_date";

        [BsonElement("item_code")]
        public String ItemCode { get; set; }

        public const String ItemCodeFieldName = "item_code";

        [BsonElement("item_description")]
        public String ItemDescription { get; set; }

        public const String ItemDescriptionFieldName = "item_description";

        [BsonElement("item_dbe_type")]
        public bool ItemDbeType { get; set; }

        public const String DbeTypeFieldName = "item_dbe_type";

        [BsonElement("item_quantity")]
        public double ItemQuantity { get; set; }

        public const String ItemQuantityFieldName = "item_quantity";

        [BsonElement("item_unit")]
        public String ItemUnit { get; set; }

        public const String ItemUnitFieldName = "item_unit";

        [BsonElement("item_price")]
        public double ItemPrice { get; set; }

        public const String ItemPriceFieldName = "item_price";

        [BsonElement("item_payment")]
        public List<ContractItemQuantityPayment> ItemPayments { get; set; }

        public const String ItemPaymentFieldName = "item_payment";

        /// <summary>
        /// Builds a blank record. ContractId is -1 rather than 0, strings are empty rather than
        /// null, and ItemPayments is an empty list, so callers can loop over it without a null
        /// check.
        /// </summary>
        public static ContractItemQuantity getInstance()
        {
            return new ContractItemQuantity()
            {
                ContractId = -1,
                PrimeVendorId = "",
                StartDate = DateTime.MinValue,
                ItemCode = "",
                ItemDescription = "",
                ItemDbeType = false,
                ItemQuantity = 0.0,
                ItemUnit = "",
                ItemPrice = 0.0,
                ItemPayments = new List<ContractItemQuantityPayment>(),
            };
        }

        /// <summary>
        /// Copies every mapped value except Id, which stays the default ObjectId, so the copy
        /// serializes without an id. ItemPayments must not be null. Each payment is cloned, so the
        /// two lists share no entries.
        /// </summary>
        public ContractItemQuantity Clone()
        {
            ContractItemQuantity result = ContractItemQuantity.getInstance();
            result.ContractId = ContractId;
            result.ItemCode = ItemCode;
            result.ItemDbeType = ItemDbeType;
            result.ItemDescription = ItemDescription;
            result.ItemPrice = ItemPrice;
            result.ItemQuantity = ItemQuantity;
            result.ItemUnit = ItemUnit;
            result.PrimeVendorId = PrimeVendorId;
            result.StartDate = StartDate;
            result.ItemPayments = new List<ContractItemQuantityPayment>();
            foreach (ContractItemQuantityPayment payment in ItemPayments)
            {
                result.ItemPayments.Add(payment.Clone());
            }
  
            return result;
        }

        public static readonly String CollectionName = "item_quantity";
    }
}
