using System.Collections.Generic;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

namespace ELTEMEX.Code.Data {
    /// <summary>
    /// This class defines the data structure
    /// of a DBE contractor
    /// </summary>
    public class Contractor {
		#region Fields
		/// <summary>
		/// The collection and field names are the stored keys for contractor documents.
		/// </summary>
		public static readonly string CollectionName = "contractor";
        public const string VendorIdFieldName = "vendor_id";
		public const string ConfidenceFieldName ="confidence";
        public const string AllCategoriesFieldName = "all_categories";
        public const string AllContractTypesFieldName = "all_contract_types";
        public const string ContractsFieldName = "contracts";
        public const string SubcontractsFieldName = "subcontracts";
        #endregion

        #region Properties
        [BsonId]
        [BsonIgnoreIfDefault]
        public ObjectId Id { get; set; }

        /// <summary>
        /// The same vendor_id key name is used in the contract and vendor collections.
        /// </summary>
        [BsonElement(VendorIdFieldName)]
        public string VendorId { get; set; }

		[BsonElement(ConfidenceFieldName)]
		public double Confidence { get; set; }

        /// <summary>
        /// All types of categories that the contractor works on
        /// </summary>
        [BsonElement(AllCategoriesFieldName)]
        public List<string> AllCategories { get; set; }

        /// <summary>
        /// All types of contracts that the contractor works on
        /// </summary>
        [BsonElement(AllContractTypesFieldName)]
        public List<string> AllContractType { get; set; }

        /// <summary>
        /// List of all contracts that the contractor works on
        /// </summary>
        [BsonElement(ContractsFieldName)]
        public List<ContractorContract> Contracts { get; set; }

		/// <summary>
		/// List of all subcontracts that contractor works on
		/// </summary>
		[BsonElement(SubcontractsFieldName)]
		public List<ContractorSubcontract> Subcontracts { get; set; }
		#endregion

		#region Methods
		/// <summary>
		/// Construct a default instance
		/// </summary>
		/// <returns>Contractor object</returns>
		public static Contractor getInstance() {
            // Lists start empty rather than null, so contracts, subcontracts and categories can be
            // appended right away. The method name is lower-case, unlike GetInstance on the other
            // data classes.
            Contractor contractor = new Contractor();
            contractor.VendorId = "";
			// Confidence starts at 0.0 until a value is assigned.
			contractor.Confidence = 0.0;
            contractor.AllCategories = new List<string>();
            contractor.AllContractType = new List<string>();
            contractor.Contracts = new List<ContractorContract>();
            contractor.Subcontracts = new List<ContractorSubcontract>();

            return contractor;
        }
        #endregion
    }
}
