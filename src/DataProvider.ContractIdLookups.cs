/*
 * Looks up contract ids in the contracts collection by prime vendor, DBE subcontract vendor,
 * category group, county or division. Each criterion has a GetAll form, which matches on the
 * criterion alone through typed LINQ expressions, and a status-aware form. The status-aware form
 * joins Contract.ActiveContractsFilter, a contract_status $in clause and the criterion into one
 * raw BSON match. Every method runs an aggregation, projects to the contract id, collects ids
 * through ForEachAsync and blocks on Wait. On any exception it writes the error to the console and
 * returns the ids gathered so far, which may be empty or partial.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Driver;
using MongoDB.Bson;
using ELTEMEX.Code.Data;
using ELTEMEX.Code.Extension;

namespace ELTEMEX
{
    public partial class DataProvider
    {
        /// <summary>
        /// Matches on the prime vendor alone, with no active-contract or status restriction, so it
        /// can return contracts that the status-aware overload below would leave out.
        /// </summary>
        public static List<int> GetAllContractIdsOfPrimeVendor(IMongoDatabase database, string vendorId)
        {
            List<int> ids = new List<int>();
            try
            {
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                var aggregate = collection.Aggregate().Match(x => x.VendorId == vendorId);
                // Wait blocks until the cursor is drained and the callback has added every id. A
                // failure during the query or iteration surfaces here, wrapped in an
                // AggregateException, and is caught below.
                aggregate.Project(x => new { x.ContractId }).ForEachAsync(x => ids.Add(x.ContractId)).Wait();
                return ids;
            }
            catch (Exception ex)
            {
                // The caller cannot tell a failed query from one with no matches, because both
                // return a list; after a mid-stream failure the list holds only the ids read
                // before the error.
                Console.WriteLine(ex.ToString());
                return ids;
            }
        }

        public static List<int> GetContractIdsOfPrimeVendor(IMongoDatabase database, string vendorId, ContractStatusFilter statusFilter = ContractStatusFilter.All)
        {
            List<int> ids = new List<int>();
            try
            {
                var filter = new List<BsonElement>();
                // Putting every element into one BsonDocument makes a single $match whose
                // conditions must all hold. The active-contract rules therefore always apply
                // alongside the status and vendor conditions.
                filter.AddRange(Contract.ActiveContractsFilter);
                // toContractStatus turns the filter into a set of status values, and $in accepts a
                // contract whose contract_status equals any of them.
                filter.Add(new BsonElement("contract_status", new BsonDocument("$in", new BsonArray(statusFilter.toContractStatus()))));
                // The literal field name vendor_id must match the serialized name of
                // Contract.VendorId that the typed overload uses; otherwise this overload would
                // quietly match nothing.
                filter.Add(new BsonElement("vendor_id", vendorId));
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                var aggregate = collection.Aggregate().Match(new BsonDocument(filter));
                aggregate.Project(x => new { x.ContractId }).ForEachAsync(x => ids.Add(x.ContractId)).Wait();
                return ids;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return ids;
            }
        }

        public static List<int> GetAllContractIdsOfDbeVendor(IMongoDatabase database, string vendorId)
        {
            List<int> ids = new List<int>();
            try
            {
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                // Any over Subcontracts requires a single subcontract to carry both this vendor
                // and DbeType true. A contract where the vendor appears only as a non-DBE
                // subcontractor is not returned.
                var aggregate = collection.Aggregate().Match(x => x.Subcontracts.Any(s => s.VendorId == vendorId && s.DbeType));
                aggregate.Project(x => new { x.ContractId }).ForEachAsync(x => ids.Add(x.ContractId)).Wait();
                return ids;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return ids;
            }
        }

        public static List<int> GetContractIdsOfDbeVendor(IMongoDatabase database, string vendorId, ContractStatusFilter statusFilter = ContractStatusFilter.All)
        {
            List<int> ids = new List<int>();
            try
            {
                var filter = new List<BsonElement>();
                filter.AddRange(Contract.ActiveContractsFilter);
                filter.Add(new BsonElement("contract_status", new BsonDocument("$in", new BsonArray(statusFilter.toContractStatus()))));
                // $elemMatch keeps both conditions on the same array element. With two separate
                // conditions, a contract could match because one subcontract has the vendor and
                // another has dbe_type true.
                filter.Add(new BsonElement("subcontracts", new BsonDocument("$elemMatch", new BsonDocument { { "vendor_id", vendorId }, { "dbe_type", true } })));
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                var aggregate = collection.Aggregate().Match(new BsonDocument(filter));
                aggregate.Project(x => new { x.ContractId }).ForEachAsync(x => ids.Add(x.ContractId)).Wait();
                return ids;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return ids;
            }
        }

        public static List<int> GetAllContractIdsOfCategoryGroup(IMongoDatabase database, int categoryGroup)
        {
            List<int> ids = new List<int>();
            try
            {
                // A group covers the hundred category numbers below it. For example, categoryGroup
                // 3 gives fromCategory 300 and toCategory 399.
                int fromCategory = categoryGroup * 100;
                int toCategory = categoryGroup * 100 + 99;
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                // Matches a category equal to the group number itself, such as 3, or any category
                // in the group's range, such as 300 through 399. Because Any is evaluated per
                // document, each contract id appears at most once.
                var aggregate = collection.Aggregate().Match(x => x.Categories.Any(c => c.CategoryNumber == categoryGroup || (c.CategoryNumber >= fromCategory && c.CategoryNumber <= toCategory)));
                aggregate.Project(x => new { x.ContractId }).ForEachAsync(x => ids.Add(x.ContractId)).Wait();
                return ids;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return ids;
            }
        }

        public static List<int> GetContractIdsOfCategoryGroup(IMongoDatabase database, int categoryGroup, ContractStatusFilter statusFilter = ContractStatusFilter.All)
        {
            List<int> ids = new List<int>();
            try
            {
                int fromCategory = categoryGroup * 100;
                int toCategory = categoryGroup * 100 + 99;
                var filter = new List<BsonElement>();
                filter.AddRange(Contract.ActiveContractsFilter);
                filter.Add(new BsonElement("contract_status", new BsonDocument("$in", new BsonArray(statusFilter.toContractStatus()))));
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                var aggregate = collection.Aggregate().Match(new BsonDocument(filter));
                // The projection keeps contract_id and categories, and $unwind then emits one
                // document per category. A contract with several categories in range therefore
                // yields its id several times. Contracts with a missing or empty categories array
                // produce no documents and cannot match.
                aggregate.Project(new BsonDocument { { "contract_id", 1 }, { "categories", 1 } }).Unwind("categories")
                    .Match(new BsonDocument { { "$or", new BsonArray {
                    new BsonDocument{ { "categories.category_number", categoryGroup } },
                    new BsonDocument { { "$and", new BsonArray {
                            new BsonDocument { { "categories.category_number", new BsonDocument{ { "$gte", fromCategory } } } },
                            new BsonDocument { { "categories.category_number", new BsonDocument{ { "$lte", toCategory } } } }
                        }}}
                    } }
                }).ForEachAsync(x => ids.Add(x["contract_id"].AsInt32)).Wait();
                // Distinct collapses the repeated ids created by the unwind and keeps the order in
                // which each id first appeared.
                return ids.Distinct().ToList();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                // On failure the list is returned without deduplication, so it may contain
                // repeated ids.
                return ids;
            }
        }

        public static List<int> GetAllContractIdsOfCounty(IMongoDatabase database, string county)
        {
            List<int> ids = new List<int>();
            try
            {
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                // The county must equal the given string exactly; a null county matches only
                // contracts whose County is null or missing.
                var aggregate = collection.Aggregate().Match(x => x.County == county);
                aggregate.Project(x => new { x.ContractId }).ForEachAsync(x => ids.Add(x.ContractId)).Wait();
                return ids;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return ids;
            }
        }

        public static List<int> GetContractIdsOfCounty(IMongoDatabase database, string county, ContractStatusFilter statusFilter = ContractStatusFilter.All)
        {
            List<int> ids = new List<int>();
            try
            {
                var filter = new List<BsonElement>();
                filter.AddRange(Contract.ActiveContractsFilter);
                filter.Add(new BsonElement("contract_status", new BsonDocument("$in", new BsonArray(statusFilter.toContractStatus()))));
                // Like vendor_id above, the literal name county must match the serialized name of
                // Contract.County.
                filter.Add(new BsonElement("county", county));
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                var aggregate = collection.Aggregate().Match(new BsonDocument(filter));
                aggregate.Project(x => new { x.ContractId }).ForEachAsync(x => ids.Add(x.ContractId)).Wait();
                return ids;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return ids;
            }
        }

        public static List<int> GetAllContractIdsOfDivision(IMongoDatabase database, string division)
        {
            List<int> ids = new List<int>();
            try
            {
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                // Matches on division alone, with no active-contract or status restriction.
                var aggregate = collection.Aggregate().Match(x => x.Division == division);
                aggregate.Project(x => new { x.ContractId }).ForEachAsync(x => ids.Add(x.ContractId)).Wait();
                return ids;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return ids;
            }
        }

        public static List<int> GetContractIdsOfDivision(IMongoDatabase database, string division, ContractStatusFilter statusFilter = ContractStatusFilter.All)
        {
            List<int> ids = new List<int>();
            try
            {
                var filter = new List<BsonElement>();
                filter.AddRange(Contract.ActiveContractsFilter);
                filter.Add(new BsonElement("contract_status", new BsonDocument("$in", new BsonArray(statusFilter.toContractStatus()))));
                // The literal field name division must match the serialized name of
                // Contract.Division, which GetAllContractIdsOfDivision reaches through its typed
                // mapping.
                filter.Add(new BsonElement("division", division));
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                var aggregate = collection.Aggregate().Match(new BsonDocument(filter));
                aggregate.Project(x => new { x.ContractId }).ForEachAsync(x => ids.Add(x.ContractId)).Wait();
                return ids;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return ids;
            }
        }
    }
}
