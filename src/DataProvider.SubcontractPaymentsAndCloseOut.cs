/*
 * Reads and updates contract documents in the MongoDB contract collection: it records subcontract
 * payments, closes out a contract, summarizes subcontracts by vendor, counts contracts whose start
 * or award date is unset, and reads the prime vendor id. Each method opens the collection itself
 * and shares no state with the others. Every method catches any exception, prints it to the
 * console and returns a fallback instead of throwing: -1 for updates, 0 for counts, and an empty
 * or partial dictionary or an empty string for reads.
 */
using ELTEMEX.Code.Data;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ELTEMEX
{

    public partial class DataProvider
    {
        /*===========UPDATE===========*/

        public static int AddSubcontractPaymentOfContract(IMongoDatabase database, int contractId, string subcontractVendorId, List<SubcontractPayment> payments)
        {
            try
            {
                // The total is summed once so the same amount is added to the subcontract's
                // TotalPaid and to the contract's TotalSubcontractPayments. For example, payments
                // of 100 and 250.5 add 350.5 to both. An empty list adds 0 and pushes nothing, but
                // a matched contract is still set to In_Progress.
                double totalPayments = 0;
                payments.ForEach(p => totalPayments += p.MoneyAmount);

                IMongoCollection<Contract> collection = database.GetCollection<Contract>(Contract.CollectionName);
                // The filter's Any() on Subcontracts is what makes the $ (FirstMatchingElement)
                // resolve to the first subcontract whose VendorId matches; without it the update
                // cannot target an array element. If several subcontracts share the vendor id,
                // only the first is updated.
                var result = collection.UpdateOne(
                    filter: c => c.ContractId == contractId && c.Subcontracts.Any(s => s.VendorId == subcontractVendorId),
                    update: Builders<Contract>.Update.PushEach(c => c.Subcontracts.FirstMatchingElement().SubcontractPayment, payments)
                                                     .Inc(c => c.Subcontracts.FirstMatchingElement().TotalPaid, totalPayments)
                                                     .Inc(c => c.TotalSubcontractPayments, totalPayments)
                                                     .Set(c => c.Status, ContractStatus.In_Progress));

                // UpdateOne changes at most one document, so this is 1 when the contract exists
                // and has a subcontract for the vendor. It is 0 when nothing matched and nothing
                // changed.
                return (int)result.MatchedCount;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                // -1 lets callers tell a failure, such as a null payments list throwing in
                // ForEach, apart from a 0 no-match result.
                return -1;
            }
        }

        public static int CloseOutContract(IMongoDatabase database, Contract contract)
        {
            try
            {
                IMongoCollection<Contract> collection = database.GetCollection<Contract>(Contract.CollectionName);
                // Only the listed fields are overwritten from the caller's contract. The stored
                // Subcontracts array is replaced whole, so the passed list must already hold every
                // subcontract and payment to keep. CloseOutDate.Date drops the time of day.
                var result = collection.UpdateOne(
                    filter: c => c.ContractId == contract.ContractId,
                    update: Builders<Contract>.Update.Set(c => c.CloseOutDate, contract.CloseOutDate.Date)
                                                     .Set(c => c.VendorId, contract.VendorId)
                                                     .Set(c => c.Status, ContractStatus.Complete)
                                                     .Set(c => c.TotalPaid, contract.TotalPaid)
                                                     .Set(c => c.FundIndicator, contract.FundIndicator)
                                                     .Set(c => c.Subcontracts, contract.Subcontracts));

                return (int)result.MatchedCount;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return -1;
            }
        }

        public static Dictionary<string, Subcontract> GetSubcontractInfoOfContract( IMongoDatabase database, int contractId)
        {
            // The dictionary is created before the try so the catch can return whatever entries
            // were gathered before a failure.
            Dictionary<string, Subcontract> subcontractsByVendorId = new Dictionary<string, Subcontract>();
            try
            {
                IMongoCollection<Contract> collection = database.GetCollection<Contract>(Contract.CollectionName);
                // The filter is on ContractId only, so subcontracts of every document with that id
                // are merged into one result.
                var subcontractsQuery = collection.Aggregate()
                                                  .Match(x => x.ContractId == contractId)
                                                  .Project(x => new { x.Subcontracts });
                using (var cursor = subcontractsQuery.ToCursor())
                {
                    while (cursor.MoveNext())
                    {
                        var batch = cursor.Current;
                        foreach (var item in batch)
                        {
                            // A document whose Subcontracts is null throws here, and the catch
                            // returns the partial dictionary.
                            foreach (Subcontract subcontract in item.Subcontracts)
                            {
                                // The first subcontract seen for a vendor id wins and later
                                // duplicates are skipped. For vendors A, B, A the result has two
                                // entries, with A taken from the first. Each copy carries only
                                // these four fields, so payments and totals stay at their
                                // defaults.
                                if (!subcontractsByVendorId.ContainsKey(subcontract.VendorId))
                                {
                                    subcontractsByVendorId.Add(subcontract.VendorId, new Subcontract
                                    {
                                        VendorId = subcontract.VendorId,
                                        SubcontractNumber = subcontract.SubcontractNumber,
                                        DbeType = subcontract.DbeType,
                                        ApprovedDate = subcontract.ApprovedDate

                                    });
                                }
                            }
                        }
                    }
                }
                return subcontractsByVendorId;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return subcontractsByVendorId;
            }
        }

        public static int CountNotSetStartDate(IMongoDatabase database)
        {
            try
            {
                IMongoCollection<Contract> collection = database.GetCollection<Contract>(Contract.CollectionName);
                // DateTime.MinValue marks an unset StartDate. The projection gives every matching
                // document the constant Id 1, so the Group produces a single group whose Count is
                // the total. For example, three matches give {Count = 3}. With no matches there is
                // no group, FirstOrDefault is null and 0 is returned.
                var result = collection.Aggregate()
                                       .Match(x => x.StartDate == DateTime.MinValue)
                                       .Project(x => new { Id = 1, Contract = x.ContractId })
                                       .Group(x => x.Id, v => new { Count = v.Count() })
                                       .FirstOrDefault();
                return (result != null) ? result.Count : 0; 
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return 0;
            }
        }

        public static int CountNotSetAwardDate(IMongoDatabase database)
        {
            try
            {
                IMongoCollection<Contract> collection = database.GetCollection<Contract>(Contract.CollectionName);
                // This is the same single-group count for an unset AwardDate. Because errors also
                // return 0, a failure looks the same as having no such contracts.
                var result = collection.Aggregate()
                                       .Match(x => x.AwardDate == DateTime.MinValue)
                                       .Project(x => new { Id = 1, Contract = x.ContractId })
                                       .Group(x => x.Id, v => new { Count = v.Count() })
                                       .FirstOrDefault();
                return (result != null) ? result.Count : 0;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return 0;
            }
        }

        public static string GetPrimeVendorId(IMongoDatabase database, int contractId)
        {
            try
            {
                IMongoCollection<Contract> collection = database.GetCollection<Contract>(Contract.CollectionName);
                // An empty string comes back both when no contract has this id and on error. If
                // several documents share the id, the first one the aggregation yields is used.
                var result = collection.Aggregate()
                                       .Match(x => x.ContractId == contractId)
                                       .Project(x => new { x.VendorId })
                                       .FirstOrDefault();
                return (result != null) ? result.VendorId : "" ;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return "";
            }
        }
    }
}
