using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson;
using System.Collections.Generic;

namespace ELTEMEX.Code.Data {
    /// <summary>
    /// This class defines the data structure
    /// for an item code
    /// </summary>
    [BsonIgnoreExtraElements]
    public class ItemCode {
        #region Fields
        /// <summary>
        /// The collection name and the field name constants below are the names stored in the
        /// database and used in queries. Renaming one orphans existing documents and breaks any
        /// filter built from the constant.
        /// </summary>
        public static readonly string CollectionName = "item_code";
        public const string CodeFieldName = "code";
        public const string SpecBookFieldName = "spec_book";
        public const string DescriptionFieldName = "description";
        public const string UnitFieldName = "unit";
        public const string UnitSystemFieldName = "unit_system";
        public const string ItemTypeFieldName = "item_type";
        public const string ItemClassFieldName = "item_class";
        public const string PaymentsFieldName = "payments";
        public const string TotalDbePaymentsFieldName = "total_dbe_payments";
        public const string TotalPaymentsFieldName = "total_payments";
        #endregion

        #region Properties
        /// <summary>
        /// Because of BsonIgnoreIfDefault, an empty ObjectId is left out on insert, so the database
        /// assigns the id.
        /// </summary>
        [BsonId]
        [BsonIgnoreIfDefault]
        public ObjectId Id { get; set; }

        /// <summary>
        /// NORVERIO code
        /// </summary>
        [BsonElement(CodeFieldName)]
        public string Code { get; set; }
        
        /// <summary>
        /// Specification book value
        /// </summary>
        [BsonElement(SpecBookFieldName)]
        public int SpecBook { get; set; }

        /// <summary>
        /// Description of the item
        /// </summary>
        [BsonElement(DescriptionFieldName)]
        public string Description { get; set; }

        /// <summary>
        /// Unit of the code. E.g., EA, MM, etc.
        /// </summary>
        [BsonElement(UnitFieldName)]
        public string Unit { get; set; }

        /// <summary>
        /// Unit system. E.g., M (metric), etc.
        /// </summary>
        [BsonElement(UnitSystemFieldName)]
        public string UnitSystem { get; set; }

        /// <summary>
        /// Item type. E.g., L (labor), etc.
        /// </summary>
        [BsonElement(ItemTypeFieldName)]
        public string ItemType { get; set; }

        /// <summary>
        /// Item class.
        /// </summary>
        [BsonElement(ItemClassFieldName)]
        public int ItemClass { get; set; }
        
        /// <summary>
        /// List of payments for the item
        /// </summary>
        [BsonElement(PaymentsFieldName)]
        public List<ItemCodePayment> Payments { get; set; }

        /// <summary>
        /// total payment amount for DBE
        /// </summary>
        [BsonElement(TotalDbePaymentsFieldName)]
        public double TotalDbePayments { get; set; }

        /// <summary>
        /// total payment amount
        /// </summary>
        [BsonElement(TotalPaymentsFieldName)]
        public double TotalPayments { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Construct an item object
        /// </summary>
        /// <returns>Item object</returns>
        public static ItemCode GetInstance() {
            // Builds an item with non-null strings and an empty payment list, so callers can
            // append payments and concatenate text without null checks.
            ItemCode item = new ItemCode();
            item.Code = "";
            // -1 marks a spec book that has not been set. A real value is expected to be
            // non-negative.
            item.SpecBook = -1;
            item.Description = "";
            item.Unit = "";
            item.UnitSystem = "";
            item.ItemType = "";
            // -1 marks an unset item class, in the same way as SpecBook.
            item.ItemClass = -1;
            // Payments start as an empty list, never null, so totals can be summed over it
            // straight away.
            item.Payments = new List<ItemCodePayment>();
            item.TotalPayments = 0.0;

            return item;
        }
        #endregion
    }
}
