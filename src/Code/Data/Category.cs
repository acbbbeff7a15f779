using MongoDB.Bson.Serialization.Attributes;

namespace ELTEMEX.Code.Data {
    /// <summary>
    /// This class defines a category
    /// </summary>
    public class Category {
		#region Fields
		/// <summary>
		/// The stored key is project_number, while the constant is called ProjectId. Queries must
		/// use the constant, not the property name.
		/// </summary>
		public const string ProjectIdFieldName = "project_number";
        /// <summary>
        /// Category is stored embedded in a contract's categories array and has no id of its own.
        /// </summary>
        public const string CategoryNumberFieldName = "category_number";
        public const string DescriptionFieldName = "description";
		#endregion

		#region Properties
        /// <summary>
        /// Project id
        /// </summary>
		[BsonElement(ProjectIdFieldName)]
        public string ProjectNumber { get; set; }

        /// <summary>
        /// Category number
        /// </summary>
        [BsonElement(CategoryNumberFieldName)]
        public int CategoryNumber { get; set; }

        /// <summary>
        /// Description
        /// </summary>
        [BsonElement(DescriptionFieldName)]
        public string Description { get; set; }
        #endregion
    }
}
