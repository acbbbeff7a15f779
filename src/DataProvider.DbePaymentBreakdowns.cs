/*
 * Builds DBE payment and count reports from the MongoDB contracts collection for a date range.
 * Most public methods first truncate both dates to midnight and mark them UTC, then either build
 * their own aggregation pipeline or call GetDbePaymentsGroupedByField with the field to group on.
 * The shared pipeline keeps active contracts, unwinds their subcontracts, keeps only those with
 * dbe_type true, unwinds each subcontract's payments and keeps payments whose date_paid lies
 * within the inclusive range. It then sums money_amount per group. The contract-type methods pass
 * id lists to GetTotalDbePaymentsPerContract instead. Errors are either written to the console and
 * rethrown, or swallowed so the caller gets an empty dictionary, depending on the method.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ELTEMEX.Code.Data;
using Contract = ELTEMEX.Code.Data.Contract;
using MongoDB.Driver;
using MongoDB.Bson;


namespace ELTEMEX
{
    public partial class DataProvider
    {
        #region method for get prime vendor information 
        /// <summary>
        /// Method to group contracts by prime vendor
        /// </summary>
        public static Dictionary<string, Tuple<int, double>> GetDbePaymentsAndContractsCountForPrimeVendor(IMongoDatabase database, DateTime startDate, DateTime endDate, string primeVendorId)
        {
            Dictionary<string, Tuple<int, double>> result = new Dictionary<string, Tuple<int, double>>();
            try
            {
                // Truncation keeps the calendar day and only relabels the kind, so a value of
                // 15:30 local time becomes 00:00 of the same day tagged UTC; no time zone
                // conversion happens. Both bounds are then inclusive in the $gte/$lte match.
                startDate = DateTime.SpecifyKind(startDate.Date, DateTimeKind.Utc);
                endDate = DateTime.SpecifyKind(endDate.Date, DateTimeKind.Utc);
                // The filter is built in a new list, so the vendor_id condition is added to this
                // query only and ActiveContractsFilter is left unchanged.
                List<BsonElement> contractFilters = new List<BsonElement>();
                contractFilters.AddRange(Contract.ActiveContractsFilter);
                contractFilters.Add(new BsonElement("vendor_id", primeVendorId));

                IMongoCollection<Contract> contracts = database.GetCollection<Contract>(Contract.CollectionName);
                // The first Group gives one document per (DBE vendor, contract) pair with that
                // pair's payment sum; the second regroups by DBE vendor, pushing the contract ids
                // and adding up the per-contract sums. Example: a DBE vendor is paid 100 and 50 on
                // contract 7 and 25 on contract 9; the first group yields 150 and 25, the second
                // yields contracts [7, 9] and payments 175.
                var projection = contracts.Aggregate().Match(new BsonDocument(contractFilters)).Project(new BsonDocument()
                    {
                        { "subcontracts", 1},
                        { "contract_id", 1}
                    }).Unwind("subcontracts").Match(new BsonDocument() { { "subcontracts.dbe_type", true } }).Unwind("subcontracts.subcontract_payment").Match(new BsonDocument() { { "subcontracts.subcontract_payment.date_paid", new BsonDocument() { { "$gte", startDate }, { "$lte", endDate } } } })
                    .Group(new BsonDocument()
                    {
                         {"_id", new BsonDocument(){ {"vendor_id", "$subcontracts.vendor_id" }, { "contract_id", "$contract_id" } }  },
                         { "payment_per_contract", new BsonDocument(){ { "$sum", "$subcontracts.subcontract_payment.money_amount"} } }
                    }).Group(new BsonDocument()
                    {
                        { "_id", "$_id.vendor_id" },
                        { "contracts", new BsonDocument { {"$push", new BsonDocument { { "contract","$_id.contract_id" } } }  } },
                        { "payments", new BsonDocument(){ { "$sum", "$payment_per_contract"} } }
                    });
                using (IAsyncCursor<BsonDocument> dbeVendorPaymentsCursor = projection.ToCursor())
                {
                    while (dbeVendorPaymentsCursor.MoveNext())
                    {
                        IEnumerable<BsonDocument> batch = dbeVendorPaymentsCursor.Current;
                        foreach (BsonDocument dbeVendor in batch)
                        {
                            // AsString requires subcontracts.vendor_id to be stored as a BSON
                            // string; otherwise it throws into the catch below.
                            string key = dbeVendor["_id"].AsString;
                            List<int> contractIds = new List<int>();
                            foreach (var item in dbeVendor["contracts"].AsBsonArray)
                            {
                                // AsInt32 throws if a contract_id is stored with another BSON
                                // type. The catch below passes that on.
                                contractIds.Add(item["contract"].AsInt32);
                            }
                            // AsDouble requires the $sum result to be a BSON double, which depends
                            // on the stored type of money_amount; any other type throws.
                            double totalPayment = dbeVendor["payments"].AsDouble;
                            // Each group _id is unique, so Add cannot hit a duplicate key here.
                            // Distinct collapses repeated ids, although the first Group already
                            // gives one entry per contract. In the worked example the tuple is (2,
                            // 175.0).
                            result.Add(key, new Tuple<int, double>(contractIds.Distinct().Count(), totalPayment));
                        }
                    }
                }
                return result;
            }
            catch (Exception e)
            {
                // Any failure is written to the console and passed on, so the caller never gets a
                // partial or empty dictionary in its place.
                Console.WriteLine(e.ToString());
                throw;
            }
        }

        /// <summary>
        /// Method to group contracts by prime vendor;s contracts type
        /// </summary>
        public static Dictionary<string, Tuple<int, double>> GetDbePaymentsAndContractsCountForContractType(IMongoDatabase database, DateTime startDate, DateTime endDate, string vendorId, Dictionary<string, List<int>> allContractTypes)
        {
            Dictionary<string, Tuple<int, double>> result = new Dictionary<string, Tuple<int, double>>();
            // Unlike the other public methods, this one neither normalises the dates nor catches
            // exceptions. The raw dates go straight to GetTotalDbePaymentsPerContract.
            List<int> contractIds = GetContractIdsOfDbeVendor(database, vendorId, ContractStatusFilter.All);
            Dictionary<string, List<int>> contractTypeWithContracts = new Dictionary<string, List<int>>();
            foreach (int id in contractIds)
            {
                // A contract id is assigned to the first type in the dictionary's enumeration
                // whose list contains it, so an id listed under several types counts only once.
                var contractType = allContractTypes.FirstOrDefault(c => c.Value.Contains(id));
                // When no type contains the id, FirstOrDefault returns the default pair (null key,
                // null list), and the id is skipped. A real dictionary entry can never have a null
                // key, so it never matches this default.
                if (!contractType.Equals(default(KeyValuePair<string, List<int>>)))
                {
                    if (contractTypeWithContracts.ContainsKey(contractType.Key))
                        contractTypeWithContracts[contractType.Key].Add(id);
                    else
                        contractTypeWithContracts.Add(contractType.Key, new List<int>() { id });
                }
            }
            foreach (string key in contractTypeWithContracts.Keys)
            {
                // The count is the number of ids collected for the type, including any repeats
                // from contractIds. The payment total comes from one call per type with that
                // type's id list.
                result.Add(key, new Tuple<int, double>(contractTypeWithContracts[key].Count, GetTotalDbePaymentsPerContract(database, startDate, endDate, contractTypeWithContracts[key], ContractStatusFilter.All)));
            }

            return result;
        }
        #endregion
        /// <summary>
        /// Method to calculate payments for an item: contractId, vendrId, etc
        /// </summary>
        private static Dictionary<string, double> GetDbePaymentsGroupedByField(IMongoDatabase database, DateTime startDate, DateTime endDate, string field)
        {
            Dictionary<string, double> result = new Dictionary<string, double>();
            // subcontracts is always projected, because the unwind and the DBE match both need it.
            Dictionary<string, object> project = new Dictionary<string, object>
            {
                {"subcontracts", 1}
            };
            IMongoCollection<Contract> contracts = database.GetCollection<Contract>(Contract.CollectionName);
            // A dotted field such as subcontracts.vendor_id already lies inside the projected
            // subcontracts, so only top-level fields like county or contract_id have to be added
            // to the projection.
            if (!field.Contains("."))
            {
                project.Add(field, 1);
            }
            // As in the prime vendor query, only DBE subcontracts are kept, so every DBE
            // subcontract payment in the range is summed. Dates are used as given; the public
            // callers normalise them first.
            var projection = contracts.Aggregate().Match(new BsonDocument(Contract.ActiveContractsFilter)).Project(new BsonDocument(project)).Unwind("subcontracts").Match(new BsonDocument() { { "subcontracts.dbe_type", true } }).Unwind("subcontracts.subcontract_payment").Match(new BsonDocument() { { "subcontracts.subcontract_payment.date_paid", new BsonDocument() { { "$gte", startDate }, { "$lte", endDate } } } })
                    .Group(new BsonDocument()
                    {
                            {"_id", "$" + field },
                            { "payment", new BsonDocument(){ { "$sum", "$subcontracts.subcontract_payment.money_amount"} } }
                    }).Sort(new BsonDocument { { "payment", -1 } });
            using (IAsyncCursor<BsonDocument> paymentsByFieldCursor = projection.ToCursor())
            {
                while (paymentsByFieldCursor.MoveNext())
                {
                    IEnumerable<BsonDocument> batch = paymentsByFieldCursor.Current;
                    foreach (BsonDocument item in batch)
                    {
                        // ToString turns non-string keys into text, so contract ids come back as
                        // strings. A repeated _id cannot occur after grouping, so Add does not
                        // throw.
                        result.Add(item["_id"].ToString(), item["payment"].AsDouble);
                    }
                }
            }
            return result;
        }

        #region method for get DBE's information
        /// <summary>
        /// Method to group contracts by prime vendor
        /// </summary>
        public static Dictionary<string, double> GetPrimeVendorsByDbePayments(IMongoDatabase database, DateTime startDate, DateTime endDate)
        {
            Dictionary<string, double> result = new Dictionary<string, double>();
            try
            {
                startDate = DateTime.SpecifyKind(startDate.Date, DateTimeKind.Utc);
                endDate = DateTime.SpecifyKind(endDate.Date, DateTimeKind.Utc);
                return GetDbePaymentsGroupedByField(database, startDate, endDate, "vendor_id");
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                // A failure here yields an empty dictionary rather than an exception, unlike the
                // two prime-vendor methods above, which rethrow.
                return result;
            }
        }

        /// <summary>
        /// Method to group subcontracts by dbe
        /// </summary>
        public static Dictionary<string, double> GetDbeVendorsByDbePayments(IMongoDatabase database, DateTime startDate, DateTime endDate)
        {
            Dictionary<string, double> result = new Dictionary<string, double>();
            try
            {
                startDate = DateTime.SpecifyKind(startDate.Date, DateTimeKind.Utc);
                endDate = DateTime.SpecifyKind(endDate.Date, DateTimeKind.Utc);
                // Grouping on the DBE subcontractor's own vendor_id totals the payments per DBE
                // vendor rather than per prime vendor.
                return GetDbePaymentsGroupedByField(database, startDate, endDate, "subcontracts.vendor_id");
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return result;
            }
        }

        /// <summary>
        /// Method to group contracts by prime vendor's categories
        /// </summary>
        public static Dictionary<string, double> GetCategoriesGroupCount(IMongoDatabase database, DateTime startDate, DateTime endDate)
        {
            Dictionary<string, double> result = new Dictionary<string, double>();
            try
            {
                startDate = DateTime.SpecifyKind(startDate.Date, DateTimeKind.Utc);
                endDate = DateTime.SpecifyKind(endDate.Date, DateTimeKind.Utc);
                var contractFilters = new List<BsonElement>();
                contractFilters.AddRange(Contract.ActiveContractsFilter);
                // The active-contract start_date condition is replaced by a range on start_date,
                // so this report counts contracts that start within the range rather than payments
                // made within it. If the shared filter had no start_date element, FindIndex would
                // return -1 and RemoveAt would throw into the catch, giving an empty result.
                contractFilters.RemoveAt(contractFilters.FindIndex(m => m.Name == "start_date"));
                contractFilters.Add(new BsonElement("start_date", new BsonDocument() { { "$gte", startDate }, { "$lte", endDate } }));
                IMongoCollection<Contract> contracts = database.GetCollection<Contract>(Contract.CollectionName);
                // Each contract adds 1 per entry in its categories array. The description kept for
                // a category number is whichever one the $first operator meets first in its group.
                var pipeline = contracts.Aggregate().Match(new BsonDocument(contractFilters)).Project(new BsonDocument()
                    {
                        { "contract_id", 1},
                        { "categories", 1 }
                    }).Unwind("categories").Group(new BsonDocument()
                    {
                         {"_id", "$categories.category_number"},
                         { "desc", new BsonDocument(){{ "$first", "$categories.description" }} },
                        { "count", new BsonDocument("$sum", 1) }
                    }).Sort(new BsonDocument { { "count", -1 } });
                Dictionary<int, int> totalCount = new Dictionary<int, int>();
                Dictionary<int, string> groups = new Dictionary<int, string>();
                using (IAsyncCursor<BsonDocument> pipelineDataCursor = pipeline.ToCursor())
                {
                    while (pipelineDataCursor.MoveNext())
                    {
                        IEnumerable<BsonDocument> batch = pipelineDataCursor.Current;
                        foreach (BsonDocument pd in batch)
                        {
                            int category_number = pd["_id"].AsInt32;
                            string desc = pd["desc"].AsString;
                            int count = pd["count"].AsInt32;
                            int key;
                            // Category numbers of 100 or more are folded into their leading digits
                            // by integer division: 512 and 530 both map to 5, while 37 stays 37.
                            // Keys below 100 therefore share a bucket with the hundreds that
                            // divide down to them.
                            key = category_number >= 100 ? category_number / 100 : category_number;
                            if (totalCount.ContainsKey(key))
                            {
                                // Counts of categories in the same bucket are added together. For
                                // example, 512 with 3 contracts and 530 with 2 contracts give key
                                // 5 with a count of 5.
                                totalCount[key] = totalCount[key] + count;
                            }
                            else
                            {
                                totalCount.Add(key, count);
                                // The description is recorded only for the first category seen in
                                // a bucket. Because the pipeline sorts by count in descending
                                // order, that is the most frequent category in the bucket.
                                groups.Add(key, desc);
                            }
                        }
                    }
                }
                foreach (int id in groups.Keys)
                {
                    // Keys take the form bucket, hyphen, description, for example "5-" followed by
                    // the description text. The integer counts are stored as doubles.
                    result.Add(id + "-" + groups[id], totalCount[id]);
                }
                // Merging buckets can change the order of the totals, so the result is sorted
                // again in descending order of value.
                return result.OrderByDescending(r => r.Value).ToDictionary(k => k.Key, v => v.Value);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return result;
            }
        }

        /// <summary>
        /// Method to group dbe contracts by prime vendor's contract type
        /// </summary>
        public static Dictionary<string, double> GetContractTypesByDbePayments(IMongoDatabase database, DateTime startDate, DateTime endDate, Dictionary<string, List<int>> contractTypes)
        {
            Dictionary<string, double> result = new Dictionary<string, double>();
            try
            {
                startDate = DateTime.SpecifyKind(startDate.Date, DateTimeKind.Utc);
                endDate = DateTime.SpecifyKind(endDate.Date, DateTimeKind.Utc);
                foreach (string key in contractTypes.Keys)
                {
                    // Each contract type's total comes from its own call with that type's contract
                    // id list. The method throws if contractTypes is null, and the catch below
                    // rethrows.
                    result.Add(key, GetTotalDbePaymentsPerContract(database, startDate, endDate, contractTypes[key], ContractStatusFilter.All));
                }
                // Rebuilding the dictionary from the sorted sequence puts the highest-paying
                // contract type first in enumeration.
                result = result.OrderByDescending(x => x.Value).ToDictionary(k => k.Key, v => v.Value);
                return result;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                throw;
            }
        }

        /// <summary>
        /// Method to group contracts by counties
        /// </summary>
        public static Dictionary<string, double> GetCountiesByDbePayments(IMongoDatabase database, DateTime startDate, DateTime endDate)
        {
            Dictionary<string, double> result = new Dictionary<string, double>();
            try
            {
                startDate = DateTime.SpecifyKind(startDate.Date, DateTimeKind.Utc);
                endDate = DateTime.SpecifyKind(endDate.Date, DateTimeKind.Utc);
                // Contracts without a county field end up together in a single group under a null
                // key.
                return GetDbePaymentsGroupedByField(database, startDate, endDate, "county");
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return result;
            }
        }

        /// <summary>
        /// Method to group contracts by divisions
        /// </summary>
        public static Dictionary<string, double> GetDivisionsByDbePayments(IMongoDatabase database, DateTime startDate, DateTime endDate)
        {
            Dictionary<string, double> result = new Dictionary<string, double>();
            try
            {
                startDate = DateTime.SpecifyKind(startDate.Date, DateTimeKind.Utc);
                endDate = DateTime.SpecifyKind(endDate.Date, DateTimeKind.Utc);

                // Grouping is on the contract's top-level division field, so the projection in
                // GetDbePaymentsGroupedByField adds that field.
                return GetDbePaymentsGroupedByField(database, startDate, endDate, "division");
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return result;
            }
        }
        #endregion

        #region method for get contracts' information
        /// <summary>
        /// Method to group contracts 
        /// </summary>
        public static Dictionary<string, double> GetContractsByDbePayments(IMongoDatabase database, DateTime startDate, DateTime endDate)
        {
            Dictionary<string, double> result = new Dictionary<string, double>();
            try
            {
                startDate = DateTime.SpecifyKind(startDate.Date, DateTimeKind.Utc);
                endDate = DateTime.SpecifyKind(endDate.Date, DateTimeKind.Utc);
                // Totals are per contract, keyed by contract_id converted to text, and ordered
                // from the highest DBE payment down.
                return GetDbePaymentsGroupedByField(database, startDate, endDate, "contract_id");
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return result;
            }
        }
        #endregion
    }
}
