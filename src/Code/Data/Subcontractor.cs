using System.Collections.Generic;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

namespace ELTEMEX.Code.Data {
    /// <summary>
    /// This class defines the data structure
    /// of a subcontractor
    /// </summary>
    public class Subcontractor {
        #region Fields
        public static readonly string CollectionName = "subcontractor";
        public const string VendorIdFieldName = "vendor_id";
        public const string DbeTypeFieldName = "dbe_type";
        public const string ConfidenceFieldName = "confidence";
        public const string AllContractTypesFieldName = "all_contract_types";
        public const string ContractsFieldName = "contracts";
        #endregion

        #region Properties
        [BsonId]
        [BsonIgnoreIfDefault]
        public ObjectId Id { get; set; }

        [BsonElement(VendorIdFieldName)]
        public string VendorId { get; set; }

        [BsonElement(DbeTypeFieldName)]
        public bool DbeType { get; set; }

        [BsonElement(ConfidenceFieldName)]
        public double Confidence { get; set; }

        /// <summary>
        /// All types of contracts that the subcontractor works on
        /// </summary>
        [BsonElement(AllContractTypesFieldName)]
        public List<string> AllContractType { get; set; }

        /// <summary>
        /// List of all contracts that the subcontractor works on
        /// </summary>
        [BsonElement(ContractsFieldName)]
        public List<SubcontractorContract> Contracts { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Construct a default instance
        /// </summary>
        /// <returns>Subcontractor object</returns>
        public static Subcontractor getInstance() {
            Subcontractor subcontractor = new Subcontractor();
            subcontractor.VendorId = "";
            subcontractor.Confidence = 0.0;
            subcontractor.AllContractType = new List<string>();
            subcontractor.Contracts = new List<SubcontractorContract>();

            return subcontractor;
        }
        #endregion
    }
}
