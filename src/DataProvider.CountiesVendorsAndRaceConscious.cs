/*
 * Runs aggregations over the Contract collection in MongoDB to build report lookups: contract ids
 * grouped by county or by prime vendor, the sorted ids of subcontract vendors flagged as DBE, and
 * the earliest contract start date. Each query blocks until it finishes, either by waiting on
 * ForEachAsync or by walking a cursor. Most methods write any exception to the console and rethrow
 * it, but GetFirstStartDate returns DateTime.MinValue instead. GetContractRaceConscious splits a
 * contract's DBE amount using two totals computed by other methods of this partial class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Linq;
using ELTEMEX.Code.Data;

namespace ELTEMEX
{
    public partial class DataProvider
    {
        /// <summary>
        /// Groups every contract, whatever its status, so each county key maps to all of its
        /// contract ids; a null county would reach Dictionary.Add as a null key, which throws.
        /// </summary>
        public static Dictionary<string, List<int>> GetAllCountiesAndContractIds(IMongoDatabase database)
        {
            Dictionary<string, List<int>> countiesContractIds = new Dictionary<string, List<int>>();

            try
            {
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                // Group yields one document per county, so Add never sees a repeated key; Wait
                // makes the call synchronous, and a failure arrives wrapped in an
                // AggregateException.
                collection.Aggregate()
                    .Project(p => new { p.County, p.ContractId })
                    .Group(x => x.County, g => new
                    {
                        County = g.Key,
                        ContractIds = g.Select(c => c.ContractId).ToList()
                    }).SortBy(v => v.County).ForEachAsync(x => countiesContractIds.Add(x.County, x.ContractIds)).Wait();

                return countiesContractIds;
            }
            catch (Exception e)
            {
                // Errors are written to the console and passed on to the caller, so a partial
                // dictionary is never returned as if it were complete.
                Console.WriteLine(e.ToString());
                throw;
            }
        }

        /// <summary>
        /// Same grouping, but only contracts matching ActiveContractsFilter are kept, so a county
        /// whose contracts all fail the filter is absent from the result.
        /// </summary>
        public static Dictionary<string, List<int>> GetCountiesAndContractIds(IMongoDatabase database)
        {
            Dictionary<string, List<int>> countiesContractIds = new Dictionary<string, List<int>>();

            try
            {
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                collection.Aggregate()
                    .Match(new BsonDocument(Contract.ActiveContractsFilter))
                    .Project(p => new { p.County, p.ContractId })
                    .Group(x => x.County, g => new
                    {
                        County = g.Key,
                        ContractIds = g.Select(c => c.ContractId).ToList()
                    }).SortBy(v => v.County).ForEachAsync(x => countiesContractIds.Add(x.County, x.ContractIds)).Wait();

                return countiesContractIds;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                throw;
            }
        }
        
        /*   REPORT GENERATION METHODS   */

        public static Dictionary<string, List<int>> GetPrimeVendorIdsAndContractIds(IMongoDatabase database)
        {
            // Keys are the VendorId of each active contract itself, so vendors that appear only on
            // subcontracts do not appear here.
            Dictionary<string, List<int>> vendorIdsContractIds = new Dictionary<string, List<int>>();

            try
            {
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                collection.Aggregate()
                    .Match(new BsonDocument(Contract.ActiveContractsFilter))
                    .Project(p => new { p.VendorId, p.ContractId })
                    .Group(x => x.VendorId, g => new
                    {
                        VendorId = g.Key,
                        ContractIds = g.Select(c => c.ContractId).ToList()
                    }).SortBy(v => v.VendorId).ForEachAsync(x => vendorIdsContractIds.Add(x.VendorId, x.ContractIds)).Wait();

                return vendorIdsContractIds;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                throw;
            }
        }

        public static List<string> GetDbeIds(IMongoDatabase database)
        {
            try
            {
                List<string> dbeIds = new List<string>();
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                // Unwind turns each subcontract into its own document, so contracts with no
                // subcontracts drop out; the match keeps entries whose dbe_type is true, and
                // grouping on vendor_id leaves one document per vendor.
                var result = collection.Aggregate()
                    .Project(new BsonDocument { { "subcontracts.vendor_id", 1 }, { "subcontracts.dbe_type", 1 } })
                    .Unwind("subcontracts")
                    .Match(new BsonDocument(new BsonDocument("subcontracts.dbe_type", true)))
                    .Group(new BsonDocument { { "_id", "$subcontracts.vendor_id" } });

                using (var cursor = result.ToCursor())
                {
                    while (cursor.MoveNext())
                    {
                        var batch = cursor.Current;
                        foreach (var document in batch)
                        {
                            // AsString throws if a stored vendor_id is not a string; the catch
                            // passes that on to the caller.
                            dbeIds.Add(document["_id"].AsString);
                        }
                    }
                }

                // The ids are ordered with the default string comparer before they are returned.
                return dbeIds.Distinct().OrderBy(i => i).ToList();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                throw;
            }
        }

        public static DateTime GetFirstStartDate(IMongoDatabase database)
        {
            try
            {
                // This UTC minimum is both the filter's lower bound, which skips contracts whose
                // StartDate is still the minimum, and the fallback result.
                DateTime minDate = DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc);
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                var earliestStartDate = collection.Aggregate()
                    .Match(x => x.StartDate > minDate)
                    .Group(x => 1, g => new { id = g.Key, date = g.Min(c => c.StartDate) });

                // With no matching contract the aggregation returns no group, so the UTC minimum
                // is returned.
                return earliestStartDate.FirstOrDefault()?.date ?? minDate;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                // Unlike the fallback above, this value has DateTimeKind.Unspecified.
                return DateTime.MinValue;
            }
        }

        public static ContractDbePayment GetContractRaceConscious(IMongoDatabase database, int contractId, DateTime startDate, DateTime endDate)
        {
            ContractDbePayment payment = new ContractDbePayment();
            double totalDbeBaesdOnDailyAmount = GetTotalDbeAmountPerContractDailyBasis(database, startDate, endDate, contractId);
            // Invoice payments are counted for all contract statuses; the daily-basis total takes
            // no status argument.
            double totalDbeBaesdOnInvoicePayment = GetTotalDbePaymentsPerContract(database, startDate, endDate, contractId, ContractStatusFilter.All);
            // The doubles are compared exactly, and fields left unset keep the defaults of a new
            // ContractDbePayment. For example, invoice 120 and daily 100 give RaceConscious 100
            // and RaceNeutral 20, while invoice 80 and daily 100 give RaceConscious 80 and
            // MissingRaceConscious 20.
            if (totalDbeBaesdOnInvoicePayment == totalDbeBaesdOnDailyAmount)
            {
                payment.RaceConscious = totalDbeBaesdOnInvoicePayment;
            }
            else if (totalDbeBaesdOnInvoicePayment > totalDbeBaesdOnDailyAmount)
            {
                payment.RaceConscious = totalDbeBaesdOnDailyAmount;
                payment.RaceNeutral = totalDbeBaesdOnInvoicePayment - totalDbeBaesdOnDailyAmount;
            }
            else
            {
                payment.RaceConscious = totalDbeBaesdOnInvoicePayment;
                payment.MissingRaceConscious = totalDbeBaesdOnDailyAmount - totalDbeBaesdOnInvoicePayment;
            }

            return payment;
        }        
    }
}
