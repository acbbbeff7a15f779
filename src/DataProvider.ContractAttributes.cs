/*
 * Reads lists, groupings and counts of contract attributes from the contracts collection of a
 * MongoDB database. Each static method gets the collection by Contract.CollectionName and runs
 * either a distinct query or an aggregation pipeline, then shapes the result into a list,
 * dictionary or number. The methods share no state, and several narrow their query with
 * Contract.ActiveContractsFilter. Error handling differs: GetContractIdsOfContract and
 * GetAllCategoriesNumberAndDesc log and rethrow, while the others log and return what they had
 * gathered so far, or -1 for the counts.
 */
using ELTEMEX.Code.Data;
using ELTEMEX.Code.Extension;
using MongoDB.Bson;
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ELTEMEX
{
    public partial class DataProvider
    {

        // Contract ID's
        public static List<int> GetContractIdsOfContract(IMongoDatabase database, int contractId, ContractStatusFilter statusFilter = ContractStatusFilter.All)
        {
            List<int> result = new List<int>();

            try
            {
                // Matches the given contract ID, the active-contract filter conditions, and the
                // statuses that the filter allows. The result lists the ID once for each matching
                // record, and is empty if none match; a failed query is passed on.
                List<BsonElement> conditions = new List<BsonElement>() { new BsonElement("contract_id", contractId) };
                conditions.AddRange(Contract.ActiveContractsFilter);
                conditions.Add(new BsonElement("contract_status", new BsonDocument("$in", new BsonArray(statusFilter.toContractStatus()))));

                var collection = database.GetCollection<Contract>(Contract.CollectionName);

                // Wait blocks until every projected document has been added to result. A server
                // error surfaces here as an AggregateException, which the catch rethrows.
                collection.Aggregate()
                          .Match(new BsonDocument(conditions))
                          .Project(x => new { x.ContractId })
                          .ForEachAsync(x => result.Add(x.ContractId))
                          .Wait();

            }
            catch (Exception e)
            {
                // Errors are written to the console and passed on, so callers never mistake a
                // failure for an empty result.
                Console.WriteLine(e.ToString());
                throw;
            }

            return result;

        }


        // Categories
        public static List<string> GetAllCategoriesNumberAndDesc(IMongoDatabase database)
        {
            List<string> result = new List<string>();

            try
            {

                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                
                // Only the categories array is kept, and Unwind emits one document per array
                // element. Contracts whose categories are missing or empty contribute nothing.
                var unwindPipeline = collection.Aggregate().Project(new BsonDocument("categories", 1)).Unwind("categories");
                List<BsonDocument> categories;

                // This groups by category_number and keeps the description of the first document
                // in each group. No sort runs before the group, so if one number has several
                // descriptions, which one is kept is not fixed.
                var group = new BsonDocument();
                group.Add("_id", "$categories.category_number");
                group.Add("desc", new BsonDocument("$first", "$categories.description"));
                
                // Sorting on _id orders the output by category number, for example 101 before 205.
                var aggregate = unwindPipeline.Group(group).Sort(new BsonDocument("_id", 1));

                // Each MoveNext fetches the next batch, and Current holds that whole batch. The
                // using block disposes the cursor even when an exception is thrown.
                using (var cursor = aggregate.ToCursor())
                {
                    while (cursor.MoveNext())
                    {
                        categories = cursor.Current.ToList();
                        foreach (var c in categories)
                        {
                            // _id must be an int32 and desc a string. Any other BSON type throws,
                            // and the catch passes that on.
                            result.Add(c["_id"].AsInt32.ToString() + " - " + c["desc"].AsString);
                        }
                        
                    }
                }

                // Because _id is unique after the group, entries rarely repeat. A category 101
                // described as "ROOFING WORK" yields "101 - ROOFING WORK".
                return result.Distinct().ToList();

            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                throw;
            }

        }

     
        /// <summary>
        /// Maps each hundreds group of category numbers to a short label. This uses the same
        /// unwind, group and sort pipeline as the method above.
        /// </summary>
        public static Dictionary<int, string> GetAllCategoriesGroupAndDesc(IMongoDatabase database)
        {
            Dictionary<int, string> result = new Dictionary<int, string>();

            try
            {

                var collection = database.GetCollection<Contract>(Contract.CollectionName);

                var unwindPipeline = collection.Aggregate().Project(new BsonDocument("categories", 1)).Unwind("categories");
                int categoryGroup;

                var group = new BsonDocument();
                group.Add("_id", "$categories.category_number");
                group.Add("desc", new BsonDocument("$first", "$categories.description"));

                var aggregate = unwindPipeline.Group(group).Sort(new BsonDocument("_id", 1));

                using (var cursor = aggregate.ToCursor())
                {
                    while (cursor.MoveNext())
                    {
                        var categories = cursor.Current;
                        foreach (var c in categories)
                        {
                            categoryGroup = c["_id"].AsInt32 / 100;
                            // The pipeline is sorted by number, so the lowest number in each group
                            // sets the entry. Its label is the first space-separated word of the
                            // description, so 301 "ELECTRICAL SERVICES" gives 3 → "ELECTRICAL".
                            if (categoryGroup != 0 && !result.ContainsKey(categoryGroup))
                                result.Add(categoryGroup, (c["desc"].AsString.Split(' ')).First());
                        }

                    }
                }

                return result.OrderBy(r => r.Key)
                             .ToDictionary(k => k.Key, v => v.Value);

            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                // On failure, the entries gathered so far are returned without the final key sort.
                return result;
            }

        }

        public static List<string> GetAllCategories(IMongoDatabase database)
        {
            List<string> result = new List<string>();

            try
            {
                var collection = database.GetCollection<Contract>(Contract.CollectionName);

                // Distinct on an array path returns each description found in any contract's
                // categories. Empty strings are dropped, but the list is not sorted.
                result = collection.Distinct<string>(new StringFieldDefinition<Contract, string>("categories.description"), FilterDefinition<Contract>.Empty).ToList();
                result.RemoveAll((x) => x == "");
                
                return result;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return result;
            }
        }

        public static List<string> GetAllContractTypes(IMongoDatabase database)
        {
            List<string> result = new List<string>();

            try
            {
                var collection = database.GetCollection<Contract>(Contract.CollectionName);

                result = collection.Distinct<string>(new StringFieldDefinition<Contract, string>("contract_type"), FilterDefinition<Contract>.Empty).ToList();
                result.RemoveAll((x) => x == "");
                // Types are returned in ascending order, unlike the category descriptions above.
                result = result.OrderBy(x => x).ToList();

                return result;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return result;
            }
        }

        /// <summary>
        /// Groups active contract IDs under a normalised type name, merging types that differ only
        /// in punctuation, word order, "AND", parenthesised suffixes or a trailing S on a word.
        /// </summary>
        public static Dictionary<string, List<int>> GetContractTypesAfterCleaning(IMongoDatabase database)
        {
            Dictionary<string, List<int>> result = new Dictionary<string, List<int>>();

            Dictionary<string, List<string>> cutTypes = new Dictionary<string, List<string>>();

            try
            {

                Dictionary<int, string> contracts = new Dictionary<int, string>();

                var collection = database.GetCollection<Contract>(Contract.CollectionName);

                collection.Aggregate()
                          .Match(new BsonDocument(Contract.ActiveContractsFilter))
                          .Project(x => new { x.ContractId, x.ContractType })
                          .ForEachAsync(x => contracts.Add(x.ContractId, x.ContractType))
                          .Wait();

                foreach (int key in contracts.Keys)
                {
                    // Example: "ROADS, BRIDGES AND CULVERTS (NEW)" becomes "ROADS  BRIDGES
                    // CULVERTS (NEW)". The " AND " replacement is case-sensitive. A null
                    // ContractType throws here and ends the method through the catch.
                    var type = contracts[key].Trim().Replace(",", " ").Replace(".", " ").Replace(" AND ", " ").Replace("-", " ").Trim();

                    int end = type.IndexOf('(');
                    // The text is cut at the first "(" only when it is not at position 0. This
                    // turns the example into "ROADS  BRIDGES CULVERTS".
                    if (end > 0)
                        type = type.Substring(0, end).Trim();

                    var cut = type.Split(' ').ToList();
                    cut.ForEach(x =>
                    {
                        x = x.Trim();
                    });
                    cut.RemoveAll((x) => x == "");
                    type = String.Join(" ", cut);
                       
                    bool found = false;
                    foreach (KeyValuePair<string, List<string>> pair in cutTypes)
                    {
                        bool same = true;

                        // Lists with different word counts never merge, so "ROAD" and "ROAD WORKS"
                        // stay separate.
                        if (pair.Value.Count == cut.Count)
                        {
                            // Every stored word must appear in cut as it is, or with a trailing S
                            // removed or added. A stored "ROAD BRIDGES" therefore matches "ROADS
                            // BRIDGE", and those IDs are filed under "ROAD BRIDGES".
                            foreach (string type_str in pair.Value)
                            {
                                if (!cut.Contains(type_str))
                                {
                                    if (type_str.Last() == 'S')
                                    {
                                        if (!cut.Contains(type_str.Substring(0, type_str.Length - 1)))
                                        {
                                            same = false;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        if (!cut.Contains(type_str + "S"))
                                        {
                                            same = false;
                                            break;
                                        }
                                    }
                                }

                            }

                            if (same)
                            {
                                if (result.ContainsKey(pair.Key))
                                    result[pair.Key].Add(key);
                                else
                                    result.Add(pair.Key, new List<int>() { key });

                                found = true;
                                break;
                            }
                        }

                    }

                    // Unmatched text becomes a new canonical entry. Which spelling becomes the key
                    // depends on the order in which the contract IDs are enumerated.
                    if (!found)
                    {
                        cutTypes.Add(type, cut);

                        if (result.ContainsKey(type))
                            result[type].Add(key);
                        else
                            result.Add(type, new List<int>() { key });
                    }

                }
                  

                return result.OrderBy(x => x.Key)
                             .ToDictionary(k => k.Key, v => v.Value);

            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return result;
            }

            
        }


        public static List<string> GetAllCounties(IMongoDatabase database)
        {
            List<string> result = new List<string>();

            try
            {
                var collection = database.GetCollection<Contract>(Contract.CollectionName);

                // County names come from all contracts, not just active ones. Empty names are
                // removed and the rest sorted.
                result = collection.Distinct<string>(new StringFieldDefinition<Contract, string>("county"), FilterDefinition<Contract>.Empty).ToList();
                result.RemoveAll((x) => x == "");
                result.Sort();

                return result;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return result;
            }
        }

        public static List<string> GetAllDivisions(IMongoDatabase database)
        {
            List<string> result = new List<string>();

            try
            {
                var collection = database.GetCollection<Contract>(Contract.CollectionName);

                // Division names follow the same steps as the counties: all contracts, with empty
                // names removed and the rest sorted.
                result = collection.Distinct<string>(new StringFieldDefinition<Contract, string>("division"), FilterDefinition<Contract>.Empty).ToList();
                result.RemoveAll((x) => x == "");
                result.Sort();

                return result;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return result;
            }
        }
        

        public static long GetNumberOfContracts(IMongoDatabase database)
        {
            try
            {
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                // This counts every document, inactive ones included. The value -1 on error
                // separates a failure from an empty collection.
                return collection.Find(Builders<Contract>.Filter.Empty).CountDocuments();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return -1;
            }

        }

        public static long GetNumberOfActiveContracts(IMongoDatabase database)
        {
            try
            {
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                // On an empty match the count stage yields no document, which is a count of 0.
                return collection.Aggregate().Match(new BsonDocument(Contract.ActiveContractsFilter))
                                             .Project(x => new { x.ContractId })
                                             .Count()
                                             .FirstOrDefault()?.Count ?? 0;
                
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return -1;
            }

        }

    }
}
