using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ELTEMEX.Code.Data;
using MongoDB.Bson;
using MongoDB.Driver;

namespace ELTEMEX
{
    public partial class DataProvider
    {
        public const string DATABASE_NAME    = "eltemex";
        public const string CONNECTION_PATH = "mongodb://localhost";

        public static bool CheckDatabase()
        {
            try
            {
                IMongoClient client = new MongoClient(CONNECTION_PATH);
                IMongoDatabase adminDb = client.GetDatabase("admin");

                //Get MongoDB version
                var command = new BsonDocumentCommand<BsonDocument>(new BsonDocument { { "serverStatus", 1 } });
                // serverStatus is run against the admin database. Any failure here, including an
                // unreachable server or missing rights, ends in the catch and reports false.
                var serverStatusResult = adminDb.RunCommand(command);
                string version = serverStatusResult["version"].AsString;

                //Parse int of MongoDB version
                int majorVersion = Int32.Parse(version.Split('.')[0]);
                return majorVersion >= 4;
            }
            catch (Exception ex)
            {
                // The exception is only written to the console. Callers see just false.
                Console.WriteLine(ex);
                return false;
            }
            
        }

        /// <summary>
        /// Obtain IMongoDatabase object.
        /// </summary>     
        /// <returns></returns>
        public static IMongoDatabase GetDatabase()
        {
            IMongoClient client = new MongoClient(CONNECTION_PATH);
            IMongoDatabase database = client.GetDatabase(DATABASE_NAME);
            // Indexes are requested on every call. The server ignores a request for an index that
            // already exists with the same keys and options. A conflicting definition, or
            // duplicate codes under the unique ItemCode index, makes this throw out of
            // GetDatabase, because no catch surrounds it.
            CreateIndices(database);
            return database;
        }

        public static void CreateIndices(IMongoDatabase database)
        {
            //Contract DB indices
            var contractCollection = database.GetCollection<Contract>(Contract.CollectionName);
            var contractIndexKeysDefinition = Builders<Contract>.IndexKeys;
            var contractIndexManager = contractCollection.Indexes;
            var contractIndicesCreateModel = new List<CreateIndexModel<Contract>>()
            {
                new CreateIndexModel<Contract>(contractIndexKeysDefinition.Ascending(x => x.ContractId)),
                new CreateIndexModel<Contract>(contractIndexKeysDefinition.Ascending("categories.description")),
                new CreateIndexModel<Contract>(contractIndexKeysDefinition.Ascending("daily_dbe_amount.date")),
                new CreateIndexModel<Contract>(contractIndexKeysDefinition.Ascending(x => x.ProposalStatus)
                                                                 .Ascending(x => x.DbeCommitment)
                                                                 .Ascending(x => x.FundType)
                                                                 .Ascending(x => x.StartDate)),
                new CreateIndexModel<Contract>(contractIndexKeysDefinition.Ascending(x => x.VendorId)),
                new CreateIndexModel<Contract>(contractIndexKeysDefinition.Ascending(x => x.Categories)),
                new CreateIndexModel<Contract>(contractIndexKeysDefinition.Ascending(x => x.County)),
                new CreateIndexModel<Contract>(contractIndexKeysDefinition.Ascending(x => x.Division)),
            };
            contractIndexManager.CreateMany(contractIndicesCreateModel);

            //Item DB indices
            var itemCodeCollection = database.GetCollection<ItemCode>(ItemCode.CollectionName);
            var itemCodeIndexKeysDefinition = Builders<ItemCode>.IndexKeys;
            var itemCodeIndexManager = itemCodeCollection.Indexes;
            var itemCodeIndexModel = new List<CreateIndexModel<ItemCode>>()
            {
                new CreateIndexModel<ItemCode>(itemCodeIndexKeysDefinition.Ascending(x => x.Code), new CreateIndexOptions { Unique = true }),
                new CreateIndexModel<ItemCode>(itemCodeIndexKeysDefinition.Ascending(x => x.SpecBook)),
                new CreateIndexModel<ItemCode>(itemCodeIndexKeysDefinition.Ascending(x => x.Payments)),
            };
            itemCodeIndexManager.CreateMany(itemCodeIndexModel);

            //Subcontractor DB indices
            var subContractorCollection = database.GetCollection<Subcontractor>(Subcontractor.CollectionName);
            var subContractorIndexKeysDefinition = Builders<Subcontractor>.IndexKeys;
            var subContractorIndexManager = subContractorCollection.Indexes;
            var subContractorIndexModel = new List<CreateIndexModel<Subcontractor>>()
            {
                new CreateIndexModel<Subcontractor>(subContractorIndexKeysDefinition.Ascending(x => x.VendorId)),
                new CreateIndexModel<Subcontractor>(subContractorIndexKeysDefinition.Ascending(x => x.DbeType).Ascending(x => x.Confidence))
            };
            subContractorIndexManager.CreateMany(subContractorIndexModel);

            //Contactor DB indices
            var contractorCollection = database.GetCollection<Contractor>(Contractor.CollectionName);
            var contractorIndexKeysDefinition = Builders<Contractor>.IndexKeys;
            var contractorIndexManager = contractorCollection.Indexes;
            var contractorIndexModel = new List<CreateIndexModel<Contractor>>()
            {
                new CreateIndexModel<Contractor>(contractorIndexKeysDefinition.Ascending(x => x.VendorId)),
                new CreateIndexModel<Contractor>(contractorIndexKeysDefinition.Ascending(x => x.Confidence).Ascending(x => x.AllCategories)),
                new CreateIndexModel<Contractor>(contractorIndexKeysDefinition.Ascending(x => x.Confidence).Ascending(x => x.AllContractType))
            };
            contractorIndexManager.CreateMany(contractorIndexModel);

            //DBE Vendor DB Id index
            var dbeVendorCollection = database.GetCollection<DbeVendor>(DbeVendor.CollectionName);
            var dbeVendorKeysDefinition = Builders<DbeVendor>.IndexKeys;
            var dbeVendorManager = dbeVendorCollection.Indexes;
            var dbeVendorModel = new List<CreateIndexModel<DbeVendor>>()
            {
                new CreateIndexModel<DbeVendor>(dbeVendorKeysDefinition.Ascending(x => x.VendorID))
            };
            dbeVendorManager.CreateMany(dbeVendorModel);

            //Error DB time stamp index
            var errorCollection = database.GetCollection<Error>(Error.CollectionName);
            var errorKeyDefinition = Builders<Error>.IndexKeys;
            // Descending on Timestamp, so newest-first reads of errors can walk the index in
            // order.
            errorCollection.Indexes.CreateOne(new CreateIndexModel<Error>(errorKeyDefinition.Descending(x => x.Timestamp)));

            // Contract Item Quantity DB indices
            var contractItemQuantityCollection = database.GetCollection<ContractItemQuantity>(ContractItemQuantity.CollectionName);
            var contractItemQuantityIndexKeysDefinition = Builders<ContractItemQuantity>.IndexKeys;
            var contractItemQunatityIndexManager = contractItemQuantityCollection.Indexes;
            var contractItemQuantityIndicesCreateModel = new List<CreateIndexModel<ContractItemQuantity>>()
            {
                new CreateIndexModel<ContractItemQuantity>(contractItemQuantityIndexKeysDefinition.Ascending(x => x.ContractId)),
                new CreateIndexModel<ContractItemQuantity>(contractItemQuantityIndexKeysDefinition.Ascending(x => x.ItemCode)),
                new CreateIndexModel<ContractItemQuantity>(contractItemQuantityIndexKeysDefinition.Ascending(x => x.ContractId).Ascending((x => x.ItemCode))),
            };
            contractItemQunatityIndexManager.CreateMany(contractItemQuantityIndicesCreateModel);
        }

        /// <summary>
        /// Check whether or not the data with the Contract ID exists in database.
        /// </summary>
        /// <param name="database">The database used to query with.</param>
        /// <param name="contractId">The contract ID to check</param>
        /// <returns>True if contractId exists; FALSE otherwise</returns>
        public static bool ContractExists(IMongoDatabase database, int contractId)
        {
            try
            {
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                // The $count stage emits no document when nothing matches, so FirstOrDefault
                // returns null in that case. That null is treated as "does not exist".
                var count = collection.Aggregate().Match(x => x.ContractId == contractId).Count().FirstOrDefault();
                return (count == null) ? false : count.Count > 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                // Errors are passed on to the caller, so they are not mistaken for "not found".
                throw;
            }
        }

        public static int ReplaceContract(IMongoDatabase database, Contract data)
        {
            try
            {
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                // The match is by ObjectId Id and the whole document is replaced, so fields
                // missing from data are removed. The result is 0 when no document has this Id and
                // -1 on exception.
                var result = collection.ReplaceOne(Builders<Contract>.Filter.Eq(x => x.Id, data.Id), data);
                return (int)result.MatchedCount;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return -1;
            }
        }

        /// <summary>
        /// Exclusively use this for testing DB Interface functions.
        /// </summary>
        public static bool DropContract(IMongoDatabase database)
        {
            try
            {
                var task = database.DropCollectionAsync(Contract.CollectionName);
                // Blocks until the drop finishes, so the result reflects the completed drop.
                // Dropping a collection that does not exist is reported without an exception by
                // recent servers.
                task.GetAwaiter().GetResult();
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Retrieves contract from the database given database and the ObjectId of the Contract.
        /// </summary>
        /// <param name="database">The database used to source the contract.</param>
        /// <param name="id">The ObjectId of the Contract.</param>
        /// <returns>The specified contract if found; NULL otherwise.</returns>
        public static Contract GetContract(IMongoDatabase database, ObjectId id)
        {
            try
            {
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                var result = collection.Find(x => x.Id == id);
                // The filter is run twice, once by CountDocuments and once by First, so a document
                // removed between the two calls makes First throw, and the catch then returns
                // null. When several documents share this Id, First returns whichever the server
                // yields first.
                return (result.CountDocuments() == 0) ? null : result.First();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Retrieves contract from the database given database and the Contract ID assigned by the client.
        /// </summary>
        /// <param name="database">The database used to source the contract.</param>
        /// <param name="contractId">The Contract ID assigned by the client.</param>
        /// <returns>The specified contract if found; NULL otherwise.</returns>
        public static Contract GetContract(IMongoDatabase database, int contractId)
        {
            try
            {
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                var result = collection.Find(x => x.ContractId == contractId);
                // ContractId is assigned by the client and its index is not unique, so several
                // documents can match. CountDocuments and First are two separate queries. The
                // result is the first match the server returns, or null when there is none or on
                // error.
                return (result.CountDocuments() == 0) ? null : result.First();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Retrieves multiple contracts from the database given database and a list of Contract IDs assigned by the client.
        /// </summary>
        /// <param name="database">The database used to source the contract.</param>
        /// <param name="contractIds">The Contract IDs assigned by the client.</param>
        /// <returns>All the contracts match in the given list.</returns>
        public static List<Contract> GetContracts(IMongoDatabase database, List<int> contractIds)
        {
            var contracts = new List<Contract>();
            try
            {
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                // Contains becomes an $in query. An empty list matches nothing and yields an empty
                // list. An error is passed on to the caller.
                contracts = collection.Find(x => contractIds.Contains(x.ContractId)).ToList();
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.ToString());
                throw;
            }
            return contracts;
        }

        public static bool InsertContract(IMongoDatabase database, List<Contract> data)
        {
            try
            {
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                // With IsOrdered false, the server keeps inserting the remaining documents after
                // one fails, for example on a duplicate key. InsertMany still throws afterwards,
                // so this method returns false even when some documents were stored.
                // BypassDocumentValidation skips any validator set on the collection.
                var insertOptions = new InsertManyOptions()
                {
                    IsOrdered = false,
                    BypassDocumentValidation = true,
                };
                collection.InsertMany(data, insertOptions);
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Replaces an existing contract with a new one.
        /// </summary>
        /// <param name="database">The database used to replace the contract.</param>
        /// <param name="contract">Contract with updated information.</param>
        /// <returns>Number of contract that is replaced if any; negative if exception occured.</returns>
        public static int UpdateContract(IMongoDatabase database, Contract contract)
        {
            try
            {
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                // Only the fields listed below are written. Every other field of the stored
                // contract keeps its value. The match is by ContractId, not Id, and UpdateOne
                // changes at most one document. MatchedCount is 0 when no contract has this
                // ContractId.
                var updateResult = collection.UpdateOne(Builders<Contract>.Filter.Eq(x => x.ContractId, contract.ContractId),
                                                       Builders<Contract>.Update.Set(c => c.VendorId, contract.VendorId)
                                                                                .Set(c => c.ProposalStatus, contract.ProposalStatus)
                                                                                .Set(c => c.ContractType, contract.ContractType)
                                                                                .Set(c => c.FundType, contract.FundType)
                                                                                .Set(c => c.DbeCommitment, contract.DbeCommitment)
                                                                                .Set(c => c.TotalBidAmount, contract.TotalBidAmount)
                                                                                .Set(c => c.Location, contract.Location)
                                                                                .Set(c => c.County, contract.County)
                                                                                .Set(c => c.Division, contract.Division)
                                                                                .Set(c => c.AwardDate, contract.AwardDate.Date)
                                                                                .Set(c => c.StartDate, contract.StartDate.Date)
                                                                                .Set(c => c.BidDays, contract.BidDays)
                                                                                .Set(c => c.DailyDbeAmount, contract.DailyDbeAmount));
                return (int)updateResult.MatchedCount;
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return -1;
            }
        }

        /// <summary>
        /// Replace proposal if it exists in the database; inserts the proposal otherwise.
        /// </summary>
        /// <param name="database">The database to replace/insert the proposal.</param>
        /// <param name="data">The data of the proposal.</param>
        /// <returns>Matched count; zero if the proposal was inserted; negative if exception occured.</returns>
        public static int UpsertProposal(IMongoDatabase database, Contract data)
        {
            try
            {
                var contractCollection = database.GetCollection<Contract>(Contract.CollectionName);
                var updateResult = contractCollection.ReplaceOne(Builders<Contract>.Filter.Eq(x => x.ContractId, data.ContractId), 
                                                                data, new UpdateOptions { IsUpsert = true });
                // With IsUpsert, MatchedCount is 0 when the document was inserted and 1 when an
                // existing one was replaced. A caller cannot tell an insert from "no change" by
                // this value alone, and -1 means an exception.
                return (int)updateResult.MatchedCount;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return -1;
            }
        }
    }
}
