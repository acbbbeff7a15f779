/*
 * Maps one item of a contract to a BSON document, with each element name held in a public constant
 * so queries and updates can use the same strings as the mapping.
 */
using MongoDB.Bson.Serialization.Attributes;

namespace ELTEMEX.Code.Data {
    /// <summary>
    /// This class defines an item of a contract
    /// </summary>
    public class Item {
        #region Fields
        /// <summary>
        /// ItemPaymentDetail declares the same names for item_number, item_description, item_code
        /// and project_number, so those fields are spelled alike in items and in their payments.
        /// </summary>
        public const string ItemNumberFieldName = "item_number";
        public const string DbeTypeFieldName = "dbe_type";
        public const string ItemDescriptionFieldName = "item_description";
        public const string ItemCodeFieldName = "item_code";
        public const string ItemQuantityFieldName = "item_quantity";
        public const string ItemUnitFieldName = "item_unit";
        public const string ItemPriceFieldName = "item_price";
        public const string ProjectNumberFieldName = "project_number";
        public const string SubcontractVendorIdFieldName = "subcontract_vendor_id";
        #endregion

        #region Properties
        [BsonElement(ItemNumberFieldName)]
        public int ItemNumber { get; set; }

        /// <summary>
        /// True when the item is done by a DBE subcontractor
        /// </summary>
        [BsonElement(DbeTypeFieldName)]
        public bool DbeType { get; set; }

        [BsonElement(ItemDescriptionFieldName)]
        public string ItemDescription { get; set; }

        [BsonElement(ItemCodeFieldName)]
        public string ItemCode { get; set; }

        /// <summary>
        /// Quantity and price are stored separately and no item total field exists here, so any
        /// amount for the item is worked out from these two by the code that reads it.
        /// </summary>
        [BsonElement(ItemQuantityFieldName)]
        public double ItemQuantity { get; set; }

        [BsonElement(ItemUnitFieldName)]
        public string ItemUnit { get; set; }

        [BsonElement(ItemPriceFieldName)]
        public double ItemPrice { get; set; }

        [BsonElement(ProjectNumberFieldName)]
        public string ProjectNumber { get; set; }

        [BsonElement(SubcontractVendorIdFieldName)]
        public string SubcontractVendorId { get; set; }
        #endregion
    }
}
