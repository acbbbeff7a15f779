/*
 * Reads subcontract and item payments for contracts from the MongoDB contract collection and
 * returns them as summed amounts, mostly as dictionaries keyed by date. Each public method first
 * moves both date bounds to midnight UTC. It then builds a filter on contract ids, statuses or a
 * vendor and either runs its own aggregation pipeline or passes the filter to GetDbePaymentsResult
 * or GetTotalDbePaymentsResult. The pipelines keep only the arrays they need and unwind them to
 * one document per payment. They then filter by date, group by date to sum the amounts and sort in
 * ascending order, and the cursor is read into a Dictionary. Errors are written to the console;
 * most methods then rethrow, while the three item-payment methods return an empty dictionary
 * instead.
 */
using ELTEMEX.Code.Data;
using ELTEMEX.Code.Extension;
using MongoDB.Bson;
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ELTEMEX {
    public partial class DataProvider {

        /// <summary>
        /// match: Filter to use to obtain all the contracts that we are going to retrieve the payments
        /// </summary>
        private static Dictionary<DateTime,double> GetDbePaymentsResult(IMongoDatabase database,DateTime startDate,DateTime endDate,List<BsonElement> match) {
            // Filled only from the cursor below, and this helper has no catch. An empty dictionary
            // therefore means that no DBE payment matched, while a failed query reaches the caller
            // as an exception.
            Dictionary<DateTime,double> result = new Dictionary<DateTime,double>();
            // Typed as Contract only to open the collection; after the BsonDocument projection,
            // every later stage works on raw BsonDocuments.
            var collection = database.GetCollection<Contract>(Contract.CollectionName);
            // Unwinding twice gives one document per payment of each DBE subcontract; contracts
            // with no DBE subcontracts or no payments drop out. Payments on the same date are
            // summed into one entry, sorted by date ascending.
            var aggregate = collection.Aggregate()
                .Match(new BsonDocument(match))
                .Project(new BsonDocument("subcontracts",1))
                .Unwind<BsonDocument>("subcontracts")
                .Match(new BsonDocument("subcontracts.dbe_type",true))
                .Unwind<BsonDocument>("subcontracts.subcontract_payment")
                .Match(new BsonDocument("subcontracts.subcontract_payment.date_paid",new BsonDocument {
                    {"$gte",startDate},
                        {"$lte",endDate}
                    
                }))
                .Group(new BsonDocument{
                            {"_id","$subcontracts.subcontract_payment.date_paid"},
                            {"payment",new BsonDocument("$sum","$subcontracts.subcontract_payment.money_amount")}
                           })
                .Sort(new BsonDocument("_id",1));
            // The cursor returns results in batches from the server. MoveNext loads the next batch
            // and returns false once none are left, and using disposes the cursor even if Add
            // throws part way through.
            using(var c = aggregate.ToCursor()) {
                while(c.MoveNext()) {
                    var batch = c.Current;
                    foreach(BsonDocument document in batch) {
                        // Keys are unique because the group above is keyed on the date, so Add
                        // cannot throw for a duplicate. AsDouble throws if the sum is stored as
                        // another numeric type, and the callers pass that on.
                        result.Add(document["_id"].ToUniversalTime(),document["payment"].AsDouble);
                    }
                }
            }
            // Example: payments of 100 and 250 on one day and 40 on the next day give two entries,
            // 350 and 40.
            return result;
        }
       
        /// <summary>
        /// Get Dbe Payments. If the list is empty return empty dictionary
        /// </summary>
        public static Dictionary<DateTime,double> GetDbePayments(IMongoDatabase database,List<int> contractIds,DateTime startDate,DateTime endDate) {
            // SpecifyKind relabels the value without shifting its clock time, so 14:30 on some day
            // becomes 00:00 UTC of that same day. The end bound also becomes midnight, so on the
            // end day only values stamped at exactly 00:00 pass the $lte test.
            startDate = DateTime.SpecifyKind(startDate.Date,DateTimeKind.Utc);
            endDate = DateTime.SpecifyKind(endDate.Date,DateTimeKind.Utc);
            // Errors, including a null contractIds, are printed and then rethrown with a bare
            // throw, which keeps the original stack trace.
            try {
                // Skips the round trip to the database; an empty $in list would match no contract
                // anyway.
                if(contractIds.Count==0) { return new Dictionary<DateTime,double>(); }
                // A single element that matches every contract whose contract_id is in the list;
                // the helper wraps the list into its first $match document.
                List<BsonElement> match = new List<BsonElement> {
                new BsonElement("contract_id",new BsonDocument("$in",new BsonArray(contractIds)))
                }
                ;
                return DataProvider.GetDbePaymentsResult(database,startDate,endDate,match);
            } catch(Exception e) {
                Console.WriteLine(e.ToString());
                throw;
            }
        }
        /// <summary>
        /// Get Dbe Payment per contract for the active contracts
        /// </summary>
        public static Dictionary<DateTime,double> GetDbePaymentsPerContract(IMongoDatabase database,DateTime startDate,DateTime endDate,int contractId,
                    ContractStatusFilter statusFilter=ContractStatusFilter.All) {
            // Same midnight-UTC normalization as GetDbePayments, so the bounds are compared the
            // same way.
            startDate = DateTime.SpecifyKind(startDate.Date,DateTimeKind.Utc);
            endDate = DateTime.SpecifyKind(endDate.Date,DateTimeKind.Utc);
            try {
                // The elements become sibling fields of one $match document. A contract must
                // therefore have this id, meet the active-contract conditions and have one of the
                // statuses that statusFilter maps to.
                List<BsonElement> match = new List<BsonElement>();
                match.Add(new BsonElement("contract_id",contractId));
                match.AddRange(Contract.ActiveContractsFilter);
                match.Add(new BsonElement("contract_status",new BsonDocument("$in",new BsonArray(statusFilter.toContractStatus()))));
                return DataProvider.GetDbePaymentsResult(database,startDate,endDate,match);
            } catch(Exception e) {
                Console.WriteLine(e.ToString());
                throw;
            }
        }
        /// <summary>
        /// Total DBE payments of one contract in the date range, as a single number computed by
        /// GetTotalDbePaymentsResult from the normalized bounds and this filter.
        /// </summary>
        public static double GetTotalDbePaymentsPerContract(IMongoDatabase database,DateTime startDate,DateTime endDate,int contractId,
                 ContractStatusFilter statusFilter=ContractStatusFilter.All) {
            startDate = DateTime.SpecifyKind(startDate.Date,DateTimeKind.Utc);
            endDate = DateTime.SpecifyKind(endDate.Date,DateTimeKind.Utc);
            try {
                  // Declared as an expression tree rather than a delegate, so the helper receives
                  // a filter it can inspect or translate instead of only execute.
                  System.Linq.Expressions.Expression<Func<Contract,bool>> filter=x=>x.ContractId==contractId;
                return DataProvider.GetTotalDbePaymentsResult(database,startDate,endDate,filter);
            } catch(Exception e) {
               Console.WriteLine(e.ToString());
                throw;
            }
        }

        
        /// <summary>
        /// Same total as the single-id overload, but it accepts any contract whose id appears in
        /// contractIds.
        /// </summary>
        public static double GetTotalDbePaymentsPerContract(IMongoDatabase database,DateTime startDate,DateTime endDate,List<int> contractIds,
                 ContractStatusFilter statusFilter=ContractStatusFilter.All) {
            // Total for all contracts whose id is in the list; any exception, including a failing
            // query, is passed on, so zero always means "no payments".
            try {
                startDate = DateTime.SpecifyKind(startDate.Date,DateTimeKind.Utc);
                endDate = DateTime.SpecifyKind(endDate.Date,DateTimeKind.Utc);
                System.Linq.Expressions.Expression<Func<Contract,bool>> filter=x=>contractIds.Contains(x.ContractId);
                return DataProvider.GetTotalDbePaymentsResult(database,startDate,endDate,filter);
            } catch(Exception e) {
                Console.WriteLine(e.ToString());
                throw;
            }
        }

        /// <summary>
        /// Sums one contract's item payments for each period end date, counting only detail lines
        /// whose item_number is in items. Here dates come from period_end_date and amounts from
        /// current_paid_amount, not from subcontract payments.
        /// </summary>
        public static Dictionary<DateTime,double> GetDbeItemPaymentsPerContract(IMongoDatabase database,DateTime startDate,DateTime endDate,int contractId,
                            List<int> items) {
            // Any failure, including a null items list, is printed and turned into an empty
            // dictionary. Callers cannot tell a failed query from a range with no payments.
            try {
                startDate = DateTime.SpecifyKind(startDate.Date,DateTimeKind.Utc);
                endDate = DateTime.SpecifyKind(endDate.Date,DateTimeKind.Utc);
                Dictionary<DateTime,double> result = new Dictionary<DateTime,double>();
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                // Example: detail lines for items 5 and 9 paid 20 and 30 in the period ending on
                // one date. With items containing only 5, that date gets 20; with an empty items
                // list, $in matches nothing and the result is empty.
                var aggregate = collection.Aggregate()
                    .Match(x => x.ContractId == contractId)
                    .Project(new BsonDocument("item_payments",1))
                    .Unwind<BsonDocument>("item_payments")
                    .Unwind<BsonDocument>("item_payments.item_payment_detail")
                    .Match(new BsonDocument {
                        {"item_payments.item_payment_detail.item_number",new BsonDocument("$in",new BsonArray(items))},
                        {"item_payments.period_end_date",new BsonDocument{
                                {"$gte",startDate},
                                {"$lte",endDate}
                            }
                        }
                    }
                    )
                    .Group(new BsonDocument {
                        {"_id","$item_payments.period_end_date"},
                        {"payment",new BsonDocument("$sum","$item_payments.item_payment_detail.current_paid_amount")}
                    }
                    )
                    .Sort(new BsonDocument("_id",1));
                using(var c = aggregate.ToCursor()) {
                    while(c.MoveNext()) {
                        var batch = c.Current;
                        foreach(BsonDocument document in batch) {
                            // Period end dates are the group key, so each appears once and Add
                            // does not throw for a duplicate.
                            result.Add(document["_id"].ToUniversalTime(),document["payment"].AsDouble);
                        }
                    }
                }
                return result;
            } catch(Exception e) {
                Console.WriteLine(e.ToString());
                return new Dictionary<DateTime,double>();
            }

        }

        /// <summary>
        /// Loads the whole contract document and lets its own GetDbeItemPayments compute the
        /// amounts per date from the normalized bounds.
        /// </summary>
        public static Dictionary<DateTime,double> GetDbeItemPaymentsPerContract(IMongoDatabase database,DateTime startDate,DateTime endDate,int contractId) {
            try {
                startDate = DateTime.SpecifyKind(startDate.Date,DateTimeKind.Utc);
                endDate = DateTime.SpecifyKind(endDate.Date,DateTimeKind.Utc);
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                // First throws when no contract has this id; the catch below then returns an empty
                // dictionary.
                var contract = collection.Aggregate()
                    .Match(x=>x.ContractId==contractId)                    
                    .First();
                return contract.GetDbeItemPayments(startDate,endDate);
            }catch(Exception e) {
                Console.WriteLine(e.ToString());
                return new Dictionary<DateTime,double>();
            }
        }

        /// <summary>
        /// Same pipeline as the item-filtered DBE method, but $nin keeps the detail lines whose
        /// item_number is not in items. With an empty list, every item line counts toward the
        /// totals.
        /// </summary>
        public static Dictionary<DateTime,double> GetPrimeItemPaymentsPerContract(IMongoDatabase database,DateTime startDate,DateTime endDate,int contractId,
                      List<int> items, ContractStatusFilter statusFilter = ContractStatusFilter.All) {
            try {
                startDate = DateTime.SpecifyKind(startDate.Date,DateTimeKind.Utc);
                endDate = DateTime.SpecifyKind(endDate.Date,DateTimeKind.Utc);
                Dictionary<DateTime,double> result = new Dictionary<DateTime,double>();
                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                var aggregate = collection.Aggregate()
                    .Match(x=>x.ContractId==contractId)
                    .Project(new BsonDocument("item_payments",1))
                    .Unwind<BsonDocument>("item_payments")
                    .Unwind<BsonDocument>("item_payments.item_payment_detail")
                    .Match(new BsonDocument {
                        {"item_payments.item_payment_detail.item_number",new BsonDocument("$nin",new BsonArray(items))},
                        {"item_payments.period_end_date",new BsonDocument{
                                {"$gte",startDate},
                                {"$lte",endDate}
                            }
                        }
                    }
                    )
                    .Group(new BsonDocument {
                        {"_id","$item_payments.period_end_date"},
                        {"payment",new BsonDocument("$sum","$item_payments.item_payment_detail.current_paid_amount")}
                    }
                    )
                    .Sort(new BsonDocument("_id",1));
                using(var c = aggregate.ToCursor()) {
                    while(c.MoveNext()) {
                        var batch = c.Current;
                        foreach(BsonDocument document in batch) {
                            // Keys are unique period end dates from the group stage, so Add does
                            // not throw for a duplicate.
                            result.Add(document["_id"].ToUniversalTime(),document["payment"].AsDouble);
                        }
                    }
                }
                return result;
            } catch(Exception e) {
                Console.WriteLine(e.ToString());
                // As in the other item methods, a failure yields an empty dictionary rather than
                // an exception.
                return new Dictionary<DateTime,double>();
            }
        }

        /// <summary>
        /// Maps contract id to county for contracts that have at least one subcontract of vendorId
        /// and a StartDate inside the normalized range. Payment dates play no part in this
        /// selection.
        /// </summary>
        public static Dictionary<int,string> GetContractsAndCountiesOfDbeVendor(IMongoDatabase database,DateTime startDate,DateTime endDate,string vendorId) {
            Dictionary<int,string> result = new Dictionary<int,string>();
            try {
                startDate = DateTime.SpecifyKind(startDate.Date,DateTimeKind.Utc);
                endDate = DateTime.SpecifyKind(endDate.Date,DateTimeKind.Utc);

                var collection = database.GetCollection<Contract>(Contract.CollectionName);
                // The projection to an anonymous type keeps only the id and the county for each
                // matched contract.
                var aggregate = collection.Aggregate()
                    .Match(x=>x.Subcontracts.Any(s=>s.VendorId==vendorId) && (x.StartDate>=startDate && x.StartDate<=endDate))
                    .Project(x=> new { ContractId=x.ContractId,County=x.County});
                // Wait blocks the caller until the cursor is drained; the callback runs once per
                // contract and contract ids are assumed unique, since a repeat would make Add
                // throw.
                aggregate.ForEachAsync(x => result.Add(x.ContractId,x.County)).Wait();
                                
                // Wait wraps errors from the asynchronous loop in an AggregateException, which is
                // what the catch prints and rethrows.
                return result;
            } catch(Exception e) {
                Console.WriteLine(e.ToString());
                throw;
            }            
        }

        /// <summary>
        /// Get the payments of the Dbe vendor per county 
        /// </summary>
        /// <param name="startDate">Inclusive</param>
        /// <param name="endDate">Inclusive</param>
        /// <returns> A dictionary whose key is the county and whose value is a dictionary in which the key is the Date of the payment and the value the amount of payment  </returns>
        public static Dictionary<string,Dictionary<DateTime,double>> GetDbePaymentsForDbeVendorPerCounty(IMongoDatabase database,DateTime startDate,DateTime endDate,string vendorId) {
            // An exception part way through is passed on, so a partial result is never returned.
            Dictionary<string,Dictionary<DateTime,double>> result = new Dictionary<string,Dictionary<DateTime,double>>();
            // Only active contracts that have a subcontract for this vendor are read; payments
            // come only from that vendor's subcontracts.
            try {
                startDate = DateTime.SpecifyKind(startDate.Date,DateTimeKind.Utc);
                endDate = DateTime.SpecifyKind(endDate.Date,DateTimeKind.Utc);
                // The active-contract elements and the vendor element share one $match document,
                // so a contract must meet both.
                List<BsonElement> match = new List<BsonElement>();
                match.AddRange(Contract.ActiveContractsFilter);
                match.Add(new BsonElement("subcontracts.vendor_id",vendorId));
                // The first $match keeps whole contracts, including other vendors' subcontracts,
                // so the vendor test repeats after unwinding. The first group sums per county and
                // date, the sort makes $push add each county's entries in date order, and the
                // second group gives one document per county. Example: 100 and 50 in county A on
                // day 1 and 30 on day 2 become payments [(day 1, 150), (day 2, 30)].
                var aggregate = database.GetCollection<Contract>(Contract.CollectionName).Aggregate()          
                    .Match(new BsonDocument(match))
                    .Project(new BsonDocument{
                        {"subcontracts",1},
                        {"county",1}
                    })                    
                    .Unwind<BsonDocument>("subcontracts")
                    .Unwind<BsonDocument>("subcontracts.subcontract_payment")
                    .Match(new BsonDocument {
                        {"subcontracts.vendor_id",vendorId},
                            {"subcontracts.subcontract_payment.date_paid",new BsonDocument {
                                {"$gte",startDate},
                                {"$lte",endDate}
                            }
                        }
                    })
                    .Group(new BsonDocument {
                        {"_id",new BsonDocument {
                            {"county","$county"},     
                            {"date","$subcontracts.subcontract_payment.date_paid"}
                        }
                        },                              
                        {"payment",new BsonDocument("$sum","$subcontracts.subcontract_payment.money_amount")}
                    }
                    )
                    .Sort(new BsonDocument("_id.date",1))
                    .Group(new BsonDocument{
                        {"_id","$_id.county"},                        
                        {"payments",new BsonDocument {
                                {"$push",new BsonDocument {                                     
                                        {"date","$_id.date"},
                                        {"payment","$payment"}
                                 }
                                }
                        }}
                    });
                using(var c = aggregate.ToCursor()) {
                    while(c.MoveNext()) {
                        var batch = c.Current;
                        foreach(BsonDocument document in batch) {
                            // AsString throws if a contract has no county, because the group key
                            // is then null; the catch prints and rethrows that error.
                            string key=document["_id"].AsString;
                            // The second group outputs each county once, so this Add does not
                            // throw for a duplicate.
                            result.Add(key,new Dictionary<DateTime,double>());
                            foreach(BsonValue paymentDocument in document["payments"].AsBsonArray) {
                                // Dates within one county are unique because county and date
                                // together formed the first group key.
                                result[key].Add(paymentDocument["date"].ToUniversalTime(),paymentDocument["payment"].AsDouble);
                            }
                        }
                    }
                }
                return result;
            }catch(Exception e) {
                Console.WriteLine(e.ToString());
                throw;
            }
        }


    }
}
