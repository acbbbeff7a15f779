/*
 * Reads contract documents from MongoDB for reporting. It produces per-item payment totals for a
 * date range, listings of a contract's items, and sorted lists of contract ids and prime vendor
 * ids. Every method takes the database handle and opens the contract collection itself, so no
 * state is shared between calls and they can be called in any order. Most methods log a failure to
 * the console and return an empty or partly filled result. The overload of
 * GetContractItemsByDbePayments that takes an item list instead rethrows.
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
        /// <summary>
        /// Retrieve the breakdown of Contract payment by dbe Item number
        /// </summary>
        /// <param name="database">MongoDB connection</param>
        /// <param name="startDate">start date for the reporting period</param>
        /// <param name="endDate">end date for the reporting period</param>
        /// <param name="contractId">contract id</param>
        /// <param name="items">list of item numbers to be filtered</param>
        /// <returns></returns>
        public static Dictionary<string, double> GetContractItemsByDbePayments(IMongoDatabase database, DateTime startDate, DateTime endDate, int contractId, List<int> items)
        {
            // Keys are descriptions cut at the first '(', not item numbers, so items whose
            // descriptions differ only after the parenthesis share one entry.
            Dictionary<string, double> charts = new Dictionary<string, double>();
            try
            {
                // SpecifyKind relabels the date as UTC at midnight without converting it, so 15
                // March at 17:30 local becomes 15 March 00:00 UTC. A period ending on endDate but
                // after midnight falls outside the inclusive range.
                startDate = DateTime.SpecifyKind(startDate.Date, DateTimeKind.Utc);
                endDate = DateTime.SpecifyKind(endDate.Date, DateTimeKind.Utc);

                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                // The pipeline keeps the one contract, flattens each payment period and then each
                // detail row within it, and keeps rows whose item number is in items and whose
                // period end lies in the range. It then groups by item number, taking one
                // description and summing current_paid_amount. An empty items list matches nothing
                // and returns an empty dictionary.
                var aggregation = collection.Aggregate()
                                            .Match(c => c.ContractId == contractId)
                                            .Project(new BsonDocument { { "item_payments", 1 }, { "contract_id", 1 } })
                                            .Unwind("item_payments")
                                            .Unwind("item_payments.item_payment_detail")
                                            .Match(new BsonDocument{ { "item_payments.item_payment_detail.item_number", new BsonDocument("$in", new BsonArray(items)) },
                                                             { "item_payments.period_end_date", new BsonDocument{ { "$gte", startDate }, { "$lte", endDate } } }})
                                            .Group(new BsonDocument{ { "_id", "$item_payments.item_payment_detail.item_number" },
                                                          { "desc", new BsonDocument("$first","$item_payments.item_payment_detail.item_description") },
                                                          { "payment",new BsonDocument("$sum","$item_payments.item_payment_detail.current_paid_amount") }
                                            });
                // Results come back in batches, and each batch's documents are read before
                // MoveNext fetches the next one.
                using (var cursor = aggregation.ToCursor())
                {
                    while (cursor.MoveNext())
                    {
                        var batch = cursor.Current;
                        foreach (BsonDocument document in batch)
                        {
                            // "Asphalt Base (Type 2)" becomes "Asphalt Base". A '(' at index 0 or
                            // no '(' at all leaves the description unchanged, because indx is then
                            // 0 or -1.
                            string key = document["desc"].AsString;
                            int indx = key.IndexOf('(');
                            if(indx>0)
                                key = key.Substring(0, indx).Trim();

                            // Two item numbers can trim to the same description, so their sums are
                            // added together rather than one replacing the other. AsDouble
                            // requires the grouped sum to be stored as a BSON double.
                            if (charts.ContainsKey(key))
                                charts[key] += document["payment"].AsDouble;
                            else
                                charts.Add(key, document["payment"].AsDouble);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure is written to the console and passed on, so callers never get a
                // partial result in place of a complete one.
                Console.WriteLine(e.ToString());
                throw;
            }
            // Reached only when the pipeline and loop finished, so the dictionary holds every
            // matching item.
            return charts;
        }

        /// <summary>
        /// Retrieve the breakdown of Contract payment by dbe Item number
        /// </summary>
        /// <param name="database">MongoDB connection</param>
        /// <param name="startDate">start date for the reporting period</param>
        /// <param name="endDate">end date for the reporting period</param>
        /// <param name="contractId">contract id</param>
        /// <returns></returns>
        public static Dictionary<string, double> GetContractItemsByDbePayments(IMongoDatabase database, DateTime startDate, DateTime endDate, int contractId)
        {
            // Unlike the first overload, this builds the totals in memory from the full contract
            // document and weights each payment.
            Dictionary<string, double> charts = new Dictionary<string, double>();
            try
            {
                // The same midnight-UTC normalisation as the first overload, so both overloads
                // apply identical date boundaries.
                startDate = DateTime.SpecifyKind(startDate.Date, DateTimeKind.Utc);
                endDate = DateTime.SpecifyKind(endDate.Date, DateTimeKind.Utc);

                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                // First throws when no contract has this id. The catch below then returns the
                // empty dictionary.
                var contract = collection.Aggregate().Match(x => x.ContractId == contractId).First();
                // Only item numbers present in this dictionary are counted. Each payment is
                // multiplied by that item's value here.
                Dictionary<int,double> contractDbeItemPercentage = contract.GetDbeItemPaymentPercentage();
                // Like the overload that takes an item list, only periods ending from startDate to
                // endDate, both inclusive, are counted.
                foreach (var itemPayment in contract.ItemPayments)
                {
                    // A period end exactly equal to startDate or endDate is kept, since only
                    // values strictly outside are skipped.
                    if (itemPayment.PeriodEndDate < startDate || itemPayment.PeriodEndDate > endDate)
                        continue;
                    foreach (var itemPaymentDetail in itemPayment.Payments)
                    {
                        // Items with no entry in the percentage dictionary contribute nothing,
                        // which also keeps the indexer below from throwing.
                        if (!contractDbeItemPercentage.ContainsKey(itemPaymentDetail.ItemNumber))
                            continue;
                        // The description is cut the same way as in the first overload, so the
                        // keys of both overloads line up.
                        string key = itemPaymentDetail.ItemDescription;
                        int indx = key.IndexOf('(');
                        if (indx > 0)
                            key = key.Substring(0, indx).Trim();

                        // With CurrentPaidAmount 1000 and a dictionary value of 0.25, 250 is added
                        // under the trimmed description.
                        if (charts.ContainsKey(key))
                            charts[key] += itemPaymentDetail.CurrentPaidAmount * contractDbeItemPercentage[itemPaymentDetail.ItemNumber];
                        else
                            charts.Add(key, itemPaymentDetail.CurrentPaidAmount * contractDbeItemPercentage[itemPaymentDetail.ItemNumber]);
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is not rethrown here. Whatever was added to charts before the
                // failure is returned.
                Console.WriteLine(e.ToString());
            }
            // The dictionary may be empty, complete, or partly filled if the loop failed midway.
            return charts;
        }

        /// <summary>
        /// Returns "number - description" strings for each entry in the contract's items array, in
        /// ascending item-number order.
        /// </summary>
        public static List<String> GetContractItems(IMongoDatabase database, int contractId)
        {
            List<String> items = new List<string>();
            try
            {
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                // Unwind turns each element of the items array into its own document, and the sort
                // on item_number runs on the server before the strings are built.
                var aggregateItems = collection.Aggregate().Match(c => c.ContractId == contractId).Project(new BsonDocument("items", 1)).Unwind("items").Sort(new BsonDocument("items.item_number", 1));
                using (var cursor = aggregateItems.ToCursor())
                {
                    while (cursor.MoveNext())
                    {
                        var batch = cursor.Current;
                        foreach (BsonDocument document in batch)
                        {
                            // AsInt32 and AsString throw if item_number is not a 32-bit integer or
                            // item_description is not a string. The catch then returns the strings
                            // built so far.
                            items.Add(document["items"]["item_number"].AsInt32 + " - " + document["items"]["item_description"].AsString);
                        }
                    }
                }
                    
                // Distinct removes an entry only when both number and description repeat. The same
                // number with two descriptions yields two strings.
                return items.Distinct().ToList();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                // On failure, the undeduplicated strings gathered before the error are returned.
                return items;
            }
        }

        /// <summary>
        /// Collects every item number in the contract's items array, deduplicated but not sorted.
        /// </summary>
        public static List<int> GetContractItemNumbers(IMongoDatabase database, int contractId)
        {
            List<int> items = new List<int>();
            try
            {
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                // No sort stage here, so numbers come back in the order the server returns the
                // unwound items.
                var aggregateItems = collection.Aggregate().Match(c => c.ContractId == contractId).Project(new BsonDocument("items", 1)).Unwind("items");
                using (var cursor = aggregateItems.ToCursor())
                {
                    while (cursor.MoveNext())
                    {
                        var batch = cursor.Current;
                        foreach (BsonDocument document in batch)
                        {
                            items.Add(document["items"]["item_number"].AsInt32);
                        }
                    }
                }

                // Repeated item numbers collapse to one.
                return items.Distinct().ToList();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                // On failure, the numbers read so far are returned, possibly with duplicates.
                return items;
            }
        }

        /// <summary>
        /// return a list of item numbers where dbe_type is marked true
        /// </summary>
        /// <param name="database"></param>
        /// <param name="contractId"></param>
        /// <returns></returns>
        public static List<int> GetContractDbeItemNumbers(IMongoDatabase database, int contractId)
        {
            // Maps each item number to whether every occurrence seen so far has dbe_type true.
            Dictionary<int, bool> items = new Dictionary<int, bool>();
            try
            {
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                var aggregateItems = collection.Aggregate().Match(c => c.ContractId == contractId).Project(new BsonDocument("items", 1)).Unwind("items");
                using (var cursor = aggregateItems.ToCursor())
                {
                    while (cursor.MoveNext())
                    {
                        var batch = cursor.Current;
                        foreach (BsonDocument document in batch)
                        {
                            Int32 itemNumber = document["items"]["item_number"].AsInt32;
                            // The indexer throws when an item has no dbe_type field, and AsBoolean
                            // throws when the value is not a boolean. Either way the method
                            // returns an empty list.
                            Boolean dbeType = document["items"]["dbe_type"].AsBoolean;

                            // Once an item number is false it stays false. Occurrences true,
                            // false, true for item 5 leave 5 false, so an item is DBE only if all
                            // its entries say so.
                            if (items.ContainsKey(itemNumber))
                            {
                                if(items[itemNumber])
                                {
                                    items[itemNumber] = dbeType;
                                }
                            }
                            else
                            {
                                items.Add(itemNumber, dbeType);
                            }
                        }
                    }
                }

                // Only item numbers whose every entry had dbe_type true are returned.
                return items.Where(i => i.Value).Select(i=>i.Key).ToList();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                // Unlike the other item readers, a failure discards partial results and returns an
                // empty list.
                return new List<int>();
            }
        }

        /// <summary>
        /// Retrieve all prime vendor id in Contract collection
        /// </summary>
        /// <param name="database">MongoDB connection</param>
        /// <returns></returns>
        public static List<string> GetAllPrimeVendorIds(IMongoDatabase database)
        {
            List<string> vendorIds = new List<string>();
            try
            {
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                // Distinct runs on the server over all contracts, since the filter is empty.
                vendorIds = collection.Distinct(c => c.VendorId, Builders<Contract>.Filter.Empty).ToList();
                // Empty vendor ids are dropped so they never show as a choice.
                vendorIds.RemoveAll(x => x == "");
                // Sorting uses the default string comparer, so ids order as text: "100" comes
                // before "20".
                vendorIds.Sort();
                return vendorIds;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return vendorIds;
            }
        }

        /// <summary>
        /// Retrieve all contract id in Contract collection
        /// </summary>
        /// <param name="database">MongoDB connection</param>
        /// <returns></returns>
        public static List<int> GetAllContractIds(IMongoDatabase database)
        {
            try
            {
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                // All contracts are read and sorted in memory. Duplicate contract ids, if present,
                // are kept.
                return collection.Find(Builders<Contract>.Filter.Empty).Project(c => c.ContractId).ToList().OrderBy(c => c).ToList();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return new List<int>();
            }
        }

        /// <summary>
        /// Retrieve Id for completed Contract in Contract collection
        /// </summary>
        /// <param name="database">MongoDB connection</param>
        /// <returns></returns>
        public static List<int> GetCompletedContractIds(IMongoDatabase database)
        {
            try
            {
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                List<int> filterIds = new List<int>();
                // Only contracts with status Complete and both a positive DBE commitment and a
                // positive total bid amount qualify. A zero in either value excludes the contract.
                var aggregationIds = collection.Aggregate().Match(x => x.Status ==ContractStatus.Complete && x.DbeCommitment>0 && x.TotalBidAmount>0);
                // Wait blocks until every projected id has been added. A failure surfaces as an
                // AggregateException, which the catch below handles like any other.
                aggregationIds.Project(x => new { x.ContractId }).ForEachAsync(x => filterIds.Add(x.ContractId)).Wait();
                filterIds.Sort();
                return filterIds;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return new List<int>();
            }
        }

        /// <summary>
        /// Retrieve Id for not completed Contract in Contract collection
        /// </summary>
        /// <param name="database">MongoDB connection</param>
        /// <returns></returns>
        public static List<int> GetNotCompletedContractIds(IMongoDatabase database)
        {
            try
            {
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                List<int> filterIds = new List<int>();
                // The same DbeCommitment and TotalBidAmount rules as the completed list, but any
                // status other than Complete qualifies.
                var aggregationIds = collection.Aggregate().Match(x => x.Status !=ContractStatus.Complete && x.DbeCommitment > 0 && x.TotalBidAmount > 0);
                aggregationIds.Project(x => new { x.ContractId }).ForEachAsync(x => filterIds.Add(x.ContractId)).Wait();
                filterIds.Sort();
                return filterIds;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return new List<int>();
            }
        }

        /// <summary>
        /// Retrieve Contract id of contractor forecast
        /// </summary>
        /// <param name="database">MongoDB connection</param>
        /// <param name="vendors">vendor ids to be filtered</param>
        /// <returns></returns>
        public static List<int> GetContractIdsForContractorForecast(IMongoDatabase database, List<string> vendors)
        {
            try
            {
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                List<int> filterIds = new List<int>();
                // vendors.Contains becomes a server-side membership test on VendorId, so an empty
                // vendors list matches no contract and returns an empty list.
                var aggregationIds = collection.Aggregate().Match(x => x.Status != ContractStatus.Complete
                    && x.DbeCommitment > 0 && x.TotalBidAmount > 0 && vendors.Contains(x.VendorId));
                aggregationIds.Project(x => new { x.ContractId }).ForEachAsync(x => filterIds.Add(x.ContractId)).Wait();
                filterIds.Sort();
                return filterIds;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return new List<int>();
            }
        }

        /// <summary>
        /// Retrieve Id for active Contract in Contract collection, filtered by contract status
        /// </summary>
        /// <param name="database">MongoDB connection</param>
        /// <param name="statusFilter">contract status filter</param>
        /// <returns></returns>
        public static List<int> GetContractIds(IMongoDatabase database, ContractStatusFilter statusFilter = ContractStatusFilter.All)
        {
            try
            {
                List<BsonElement> filters = new List<BsonElement>();
                filters.AddRange(Contract.ActiveContractsFilter);
                // The status condition is added after the elements of
                // Contract.ActiveContractsFilter. The match requires all of them, with
                // contract_status in the set that the statusFilter value maps to.
                filters.Add(new BsonElement("contract_status", new BsonDocument("$in", new BsonArray(statusFilter.toContractStatus()))));

                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                List<int> filterIds = new List<int>();
                // The element list becomes one document, so each condition applies together as an
                // implicit AND.
                var aggregationIds = collection.Aggregate().Match(new BsonDocument(filters));
                // Ids are gathered by blocking on ForEachAsync and then sorted ascending, as in
                // the other id lists.
                aggregationIds.Project(x => new { x.ContractId }).ForEachAsync(x => filterIds.Add(x.ContractId)).Wait();
                filterIds.Sort();
                return filterIds;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return new List<int>();
            }
        }
    }
}
