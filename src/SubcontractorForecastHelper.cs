/*
 * Rebuilds the stored subcontractor records from contract data. Sync loads contracts in batches of
 * ten ids and folds each contract's subcontracts into one record per subcontract vendor id, kept
 * in a dictionary for the whole run. When all batches are done, it removes repeated contract types
 * from each record, drops the stored subcontractors, then inserts the rebuilt set. Failures come
 * back as Error entries instead of being thrown, and progress goes to an optional loader after
 * each batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LiveCharts;
using LiveCharts.Wpf;
using MongoDB.Driver;
using MongoDB.Bson;
using ELTEMEX.Code.Data;
using static ELTEMEX.DataProvider;

namespace ELTEMEX
{
    public class SubcontractorForecastHelper
    {
        /// <summary>
        /// Returns an empty list on success. If a database step fails, it returns one Database
        /// error and stops there. Any exception is caught and returned as one Exception error, so
        /// callers must check the list's count.
        /// </summary>
        public static List<Error> Sync(IMongoDatabase database, Loader loader = null)
        {
            List<Error> errors = new List<Error>();
            try
            {
                List<int> contractIds = DataProvider.GetAllContractIds(database);

                int batchSize = 10;
                // Ids are fetched in batches of `batchSize`. For example, 25 ids give Ceiling(2.5) =
                // 3 batches, and the last holds 5 ids.
                int batchCount = (int)Math.Ceiling((double)contractIds.Count / batchSize);
                int progress = 0;

                // Shared across batches, so a vendor found in many contracts gets a single record
                // that collects all of them.
                Dictionary<string, Subcontractor> allSubcontractors = new Dictionary<string, Subcontractor>();

                // With no contract ids, batchCount is 0, so no progress is reported and an empty
                // list is inserted after the drop.
                for (int batch = 0; batch < batchCount; batch++)
                {
                    List<Contract> contracts = DataProvider.GetContracts(database, contractIds.Skip(batch * batchSize).Take(batchSize).ToList());

                    foreach (var contract in contracts)
                    {
                        // A contract whose prime vendor id is empty is skipped with all of its
                        // subcontracts.
                        if (contract.VendorId == "")
                            continue;

                        List<Subcontractor> subcontractors = new List<Subcontractor>();
                        for (int i = 0; i < contract.Subcontracts.Count; i++) {
                            subcontractors.Add(new Subcontractor { VendorId = contract.Subcontracts[i].VendorId, DbeType = contract.Subcontracts[i].DbeType });
                        }

                        foreach (var subcontractor in subcontractors)
                        {
                            Subcontractor record;
                            if (allSubcontractors.ContainsKey(subcontractor.VendorId))
                            {
                                record = allSubcontractors[subcontractor.VendorId];
                            }
                            else
                            {
                                record = Subcontractor.getInstance();
                                record.VendorId = subcontractor.VendorId;
                                record.DbeType = subcontractor.DbeType;
                            }

                            // DBE status can only be cleared, never set back. A vendor stays DBE
                            // only if every subcontract seen for it is flagged: true then false
                            // gives false, and a later true does not restore it.
                            if (!subcontractor.DbeType)
                                record.DbeType = false;

                            // Repeats are allowed here and removed once after all batches.
                            record.AllContractType.Add(contract.ContractType);

                            // Find returns the first subcontract with this vendor id. If a
                            // contract lists the same vendor twice, the contract is added twice,
                            // each time with that first entry's TotalPaid.
                            record.Contracts.Add(new SubcontractorContract
                            {
                                ContractId = contract.ContractId,
                                VendorId = contract.VendorId,
                                Status = contract.Status,
                                FundingIndicator = contract.FundIndicator,
                                AwardDate =contract.AwardDate.Date,
                                StartDate = contract.StartDate.Date,
                                CloseOutDate = contract.CloseOutDate.Date,
                                BidDays = contract.BidDays,
                                DbeCommitment = contract.DbeCommitment,
                                TotalBidAmount = contract.TotalBidAmount,
                                TotalPaid = contract.TotalPrimePayments,
                                TotalSubcontractPaid = contract.TotalSubcontractPayments,
                                SubcontractorPaid = contract.Subcontracts.Find(sub => sub.VendorId == subcontractor.VendorId).TotalPaid
                            });

                            // Records that already exist are held by reference, so only new
                            // records need adding.
                            if (!allSubcontractors.ContainsKey(subcontractor.VendorId))
                            {
                                allSubcontractors.Add(subcontractor.VendorId, record);
                            }
                        }
                    }

                    if (loader != null)
                    {
                        // The share of batches done, as the percentage the progress screen shows.
                        progress = (batch + 1) * 100 / batchCount;
                        // The integer division rounds down. With 3 batches it reports 33, 66 and
                        // then 100.
                        loader.ReportProgress(progress);
                    }
                }

                // Removes repeated contract types from each record before saving.
                allSubcontractors.Values.ToList().ForEach(c =>
                {
                    c.AllContractType = c.AllContractType.Distinct().ToList();
                });

                // The drop comes first, so the insert replaces the stored records instead of
                // adding to them. If the drop fails, nothing is inserted.
                if (!DataProvider.DropSubcontractor(database))
                {
                    errors.Add(new Error { Timestamp = DateTime.Now, Type = ErrorType.Database, Path = "", Message = "Error when deleting subcontractors from the database." });
                    return errors;
                }


                if (!DataProvider.InsertSubcontractors(database, allSubcontractors.Values.ToList()))
                {
                    errors.Add(new Error { Timestamp = DateTime.Now, Type = ErrorType.Database, Path = "", Message = "Error when inserting subcontractors into the database." });
                    return errors;
                }

                return errors;
            }
            catch (Exception e)
            {
                // The full exception is written to the console, while only its message goes into
                // the returned error.
                Console.WriteLine(e);
                errors.Add(new Error { Timestamp = DateTime.Now, Type = ErrorType.Exception, Path = "", Message = e.Message });
                return errors;
            }
        }
    }
}
