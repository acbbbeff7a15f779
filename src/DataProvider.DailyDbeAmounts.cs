/*
 * Reads contract data from a MongoDB collection. One query loads a dictionary of contract
 * summaries keyed by contract id. A family of public totals each builds one filter expression over
 * contracts and hands it to a shared aggregation helper, which sums the daily DBE amounts dated
 * inside a day range. Each public total first truncates both dates to midnight and relabels them
 * as UTC, then delegates to the helper, logging and rethrowing any failure. A second helper sums
 * DBE subcontract payments by paid date in the same way, using whatever filter and dates its
 * caller supplies. Every query here blocks until the server returns.
 */
using ELTEMEX.Code.Data;
using ELTEMEX.Code.Extension;
using MongoDB.Bson;
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Linq;

namespace ELTEMEX
{
    public partial class DataProvider
    {
        /// <summary>
        /// Loads a trimmed copy of each contract into a dictionary keyed by ContractId; properties
        /// outside the projected list keep whatever a new Contract sets them to. A null list loads
        /// every contract, while an empty list matches none and gives an empty dictionary.
        /// </summary>
        public static Dictionary<int, Contract> GetContractsSummary(IMongoDatabase database, List<int> contractIds = null)
        {
            var contractsById = new Dictionary<int, Contract>();

            try
            {
                var collection = database.GetCollection<Contract>(Contract.CollectionName);

                var aggregate = collection.Aggregate();

                if (contractIds != null)
                    aggregate = aggregate.Match(x => contractIds.Contains(x.ContractId));

                // The projection means the server sends only the fields copied below. Wait blocks
                // until every document has been added, and it wraps any failure from the query or
                // the callback in an AggregateException, which is what the catch sees.
                aggregate
                    .Project(x => new
                    {
                        x.ContractId,
                        x.VendorId,
                        x.ProposalStatus,
                        x.Status,
                        x.ContractType,
                        x.FundType,
                        x.County,
                        x.Division,
                        x.Location,
                        x.TotalBidAmount,
                        x.TotalPaid,
                        x.AwardDate,
                        x.StartDate,
                        x.CloseOutDate,
                        x.DbeCommitment,
                        x.BidDays,
                        x.TotalItemPayments,
                        x.TotalPrimePayments,
                        x.TotalSubcontractPayments
                    })
                    .SortByDescending(x => x.AwardDate)
                    .ForEachAsync(x => {
                        // Add throws on a repeated ContractId; that exception, like any database
                        // error, is passed on to the caller.
                        contractsById.Add(x.ContractId, new Contract
                        {
                            ContractId = x.ContractId,
                            VendorId = x.VendorId,
                            ProposalStatus = x.ProposalStatus,
                            Status = x.Status,
                            ContractType = x.ContractType,
                            FundType = x.FundType,
                            County = x.County,
                            Division = x.Division,
                            Location = x.Location,
                            TotalBidAmount = x.TotalBidAmount,
                            TotalPaid = x.TotalPaid,
                            AwardDate = x.AwardDate,
                            StartDate = x.StartDate,
                            CloseOutDate = x.CloseOutDate,
                            DbeCommitment = x.DbeCommitment,
                            BidDays = x.BidDays,
                            TotalItemPayments = x.TotalItemPayments,
                            TotalPrimePayments = x.TotalPrimePayments,
                            TotalSubcontractPayments = x.TotalSubcontractPayments
                        });
                    }).Wait();
            }
            catch (Exception ex)
            {
                // Errors are written to the console and passed on, so a failed query never looks
                // like a partial or empty result.
                Console.WriteLine(ex.ToString());
                throw;
            }

            return contractsById;
        }

        /// <summary>
        /// Shared by every public daily total: the filter picks contracts first, so a contract is
        /// counted at most once however many of its properties match. Example: the matched
        /// contracts hold entries dated day 1 (100), day 2 (50) and day 5 (30); a range of day 1 to
        /// day 2 gives 150.
        /// </summary>
        static double GetTotalDbeAmountResult(IMongoDatabase database, DateTime startDate, DateTime endDate, System.Linq.Expressions.Expression<Func<Contract, bool>> match)
        {
            var collection = database.GetCollection<Contract>(Contract.CollectionName); 
            
            // Only the daily_dbe_amount array is projected. Unwind turns each array entry into its
            // own document and drops contracts whose array is missing or empty. The date filter is
            // inclusive at both ends, and grouping on the constant 1 folds every remaining entry
            // into a single sum.
            var projectedResult = collection.Aggregate()
                .Match(match)
                .Project(new BsonDocument("daily_dbe_amount", 1))
                .Unwind("daily_dbe_amount")
                .Match(new BsonDocument { { "daily_dbe_amount.date", new BsonDocument { { "$gte", startDate }, { "$lte", endDate } } } })
                .Group(new BsonDocument { { "_id", 1 }, { "amount", new BsonDocument("$sum", "$daily_dbe_amount.amount") } })
                .FirstOrDefault();

            // Group emits no document when no contract matches or no entry falls in range, so null
            // here is returned as a zero total rather than an error.
            if (projectedResult != null)
            {
                // AsDouble throws if the summed field is not stored as a double; the public
                // callers pass that on.
                return projectedResult["amount"].AsDouble;
            }

            return 0;
        }

        public static double GetTotalDbeAmountDailyBasis(IMongoDatabase database, DateTime startDate, DateTime endDate)
        {
            try
            {
                // SpecifyKind only relabels the value and shifts no clock. For example, 14:30
                // local time on a given day becomes 00:00 UTC on that same calendar day. The range
                // therefore runs from midnight of the start day to midnight of the end day, and an
                // entry stamped later on the end day falls outside it.
                startDate = DateTime.SpecifyKind(startDate.Date, DateTimeKind.Utc);
                endDate = DateTime.SpecifyKind(endDate.Date, DateTimeKind.Utc);

                // A filter that is always true, so entries from every contract are summed.
                System.Linq.Expressions.Expression<Func<Contract, bool>> match = x => true;
                
                return GetTotalDbeAmountResult(database, startDate, endDate, match);                
            }
            catch (Exception ex)
            {
                // Every public total passes any exception on, so a failure is never read as a
                // real zero sum.
                Console.WriteLine(ex.ToString());
                throw;
            }
        }

        public static double GetTotalDbeAmountPerPrimeVendorDailyBasis(IMongoDatabase database, DateTime startDate, DateTime endDate, string vendorId)
        {
            try
            {
                startDate = DateTime.SpecifyKind(startDate.Date, DateTimeKind.Utc);
                endDate = DateTime.SpecifyKind(endDate.Date, DateTimeKind.Utc);

                // Plain equality, so the vendor id must match exactly, including case.
                System.Linq.Expressions.Expression<Func<Contract, bool>> match = x => x.VendorId == vendorId;                

                return GetTotalDbeAmountResult(database, startDate, endDate, match);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                throw;
            }
        }

        public static double GetTotalDbeAmountPerCategoryDailyBasis(IMongoDatabase database, DateTime startDate, DateTime endDate, int category)
        {
            try
            {
                startDate = DateTime.SpecifyKind(startDate.Date, DateTimeKind.Utc);
                endDate = DateTime.SpecifyKind(endDate.Date, DateTimeKind.Utc);

                // Any over Categories keeps a contract when at least one of its categories has
                // this number; its entries are still summed only once.
                System.Linq.Expressions.Expression<Func<Contract, bool>> match = x => x.Categories.Any(c => c.CategoryNumber == category);

                return GetTotalDbeAmountResult(database, startDate, endDate, match);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                throw;
            }
        }

        public static double GetTotalDbeAmountPerCategoryGroupDailyBasis(IMongoDatabase database, DateTime startDate, DateTime endDate, int categoryGroup)
        {
            try
            {
                startDate = DateTime.SpecifyKind(startDate.Date, DateTimeKind.Utc);
                endDate = DateTime.SpecifyKind(endDate.Date, DateTimeKind.Utc);

                // A group covers its own number plus the hundred numbers above group × 100. For
                // example, group 3 matches category 3 and categories 300 to 399.
                var fromCategory = categoryGroup * 100;
                var toCategory = categoryGroup * 100 + 99;

                System.Linq.Expressions.Expression<Func<Contract, bool>> match = x => x.Categories.Any(c => 
                    c.CategoryNumber == categoryGroup || 
                    (c.CategoryNumber >= fromCategory && c.CategoryNumber <= toCategory));

                return GetTotalDbeAmountResult(database, startDate, endDate, match);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                throw;
            }
        }

        public static double GetTotalDbeAmountPerContractTypeDailyBasis(IMongoDatabase database, DateTime startDate, DateTime endDate, string contractType)
        {
            try
            {
                startDate = DateTime.SpecifyKind(startDate.Date, DateTimeKind.Utc);
                endDate = DateTime.SpecifyKind(endDate.Date, DateTimeKind.Utc);

                System.Linq.Expressions.Expression<Func<Contract, bool>> match = x => x.ContractType == contractType;

                return GetTotalDbeAmountResult(database, startDate, endDate, match);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                throw;
            }
        }

        public static double GetTotalDbeAmountPerCountyDailyBasis(IMongoDatabase database, DateTime startDate, DateTime endDate, string county)
        {
            try
            {
                startDate = DateTime.SpecifyKind(startDate.Date, DateTimeKind.Utc);
                endDate = DateTime.SpecifyKind(endDate.Date, DateTimeKind.Utc);

                System.Linq.Expressions.Expression<Func<Contract, bool>> match = x => x.County == county;

                return GetTotalDbeAmountResult(database, startDate, endDate, match);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                throw;
            }
        }

        public static double GetTotalDbeAmountPerDivisionDailyBasis(IMongoDatabase database, DateTime startDate, DateTime endDate, string division)
        {
            try
            {
                startDate = DateTime.SpecifyKind(startDate.Date, DateTimeKind.Utc);
                endDate = DateTime.SpecifyKind(endDate.Date, DateTimeKind.Utc);

                System.Linq.Expressions.Expression<Func<Contract, bool>> match = x => x.Division == division;

                return GetTotalDbeAmountResult(database, startDate, endDate, match);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                throw;
            }
        }

        public static double GetTotalDbeAmountPerContractDailyBasis(IMongoDatabase database, DateTime startDate, DateTime endDate, int contractId)
        {
            try
            {
                startDate = DateTime.SpecifyKind(startDate.Date, DateTimeKind.Utc);
                endDate = DateTime.SpecifyKind(endDate.Date, DateTimeKind.Utc);

                // An unknown contract id matches nothing and gives 0, not an error.
                System.Linq.Expressions.Expression<Func<Contract, bool>> match = x => x.ContractId == contractId;

                return GetTotalDbeAmountResult(database, startDate, endDate, match);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                throw;
            }
        }

        public static double GetTotalDbeAmountPerContractsDailyBasis(IMongoDatabase database, DateTime startDate, DateTime endDate, List<int> contractIds)
        {
            try
            {
                startDate = DateTime.SpecifyKind(startDate.Date, DateTimeKind.Utc);
                endDate = DateTime.SpecifyKind(endDate.Date, DateTimeKind.Utc);

                // A null list makes building the filter fail and the method throws; an empty
                // list matches no contract and gives zero.
                System.Linq.Expressions.Expression<Func<Contract, bool>> match = x => contractIds.Contains(x.ContractId);

                return GetTotalDbeAmountResult(database, startDate, endDate, match);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Sums DBE subcontract payment amounts whose paid date falls within the inclusive range,
        /// across all matched contracts.
        /// </summary>
        static double GetTotalDbePaymentsResult(IMongoDatabase database,  DateTime startDate, DateTime endDate, System.Linq.Expressions.Expression<Func<Contract, bool>> match)
        {
            var resultDict = new Dictionary<DateTime, double>();

            var collection = database.GetCollection<Contract>(Contract.CollectionName);

            // Only the subcontracts array is projected. The dbe_type filter runs before the
            // payments are unwound, so payments of non-DBE subcontracts are never expanded.
            // Subcontracts with a missing or empty payment array drop out at the second unwind.
            // The date_paid filter is inclusive at both ends and uses the dates exactly as the
            // caller passes them, with no truncation to midnight.
            var projectedResult = collection.Aggregate()
                .Match(match)
                .Project(new BsonDocument("subcontracts", 1))
                .Unwind("subcontracts")
                .Match(new BsonDocument { { "subcontracts.dbe_type", true } })
                .Unwind("subcontracts.subcontract_payment")
                .Match(new BsonDocument { { "subcontracts.subcontract_payment.date_paid", new BsonDocument { { "$gte", startDate }, { "$lte", endDate } } } })
                .Group(new BsonDocument { { "_id", 1 }, { "payment", new BsonDocument("$sum", "$subcontracts.subcontract_payment.money_amount") } })
                .FirstOrDefault();

            // No group document means no DBE payment fell in range, which is reported as 0.
            if (projectedResult != null)
            {
                // $sum returns an integer type when every summed money_amount is an integer, and
                // AsDouble then throws instead of converting.
                return projectedResult["payment"].AsDouble;
            }

            return 0;
        }
    }
}
