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
        /// Rebuilds the subcontractor collection from every contract. It returns an empty list on
        /// success, or one error describing the first failure.
        /// </summary>
        public static List<Error> Sync(IMongoDatabase database, Loader loader = null)
        {
            List<Error> output = new List<Error>();
            try
            {
                List<int> id = DataProvider.GetAllContractIds(database);

                int count = 10;
                // Ids are fetched in batches of `count`. For example, 25 ids give Ceiling(2.5) = 3
                // batches, and the last holds 5 ids.
                int total = (int)Math.Ceiling((double)id.Count / (double)count);
                int progress = 0;

                Dictionary<string, Subcontractor> dictionary = new Dictionary<string, Subcontractor>();

                for (int time = 0; time < total; time++)
                {
                    List<Contract> contracts = DataProvider.GetContracts(database, id.Skip(time * count).Take(count).ToList());

                    foreach (var contract in contracts)
                    {
                        if (contract.VendorId == "")
                            continue;

                        List<Subcontractor> subcontractors = new List<Subcontractor>();
                        for (int i = 0; i < contract.Subcontracts.Count; i++) {
                            // Only VendorId and DbeType are copied; the payment figure is looked
                            // up again from the contract below.
                            subcontractors.Add(new Subcontractor { VendorId = contract.Subcontracts[i].VendorId, DbeType = contract.Subcontracts[i].DbeType });
                        }

                        foreach (var subcontractor in subcontractors)
                        {
                            Subcontractor data;
                            // Keying by VendorId merges all of a vendor's subcontracts across
                            // contracts and batches into one record.
                            if (dictionary.ContainsKey(subcontractor.VendorId))
                            {
                                data = dictionary[subcontractor.VendorId];
                            }
                            else
                            {
                                data = Subcontractor.getInstance();
                                data.VendorId = subcontractor.VendorId;
                                data.DbeType = subcontractor.DbeType;
                            }

                            // Once any contract lists a vendor as non-DBE, that vendor stays
                            // non-DBE, even if the first contract seen marked it as DBE.
                            if (!subcontractor.DbeType)
                                data.DbeType = false;

                            data.AllContractType.Add(contract.ContractType);

                            data.Contracts.Add(new SubcontractorContract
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

                            // A new record is registered only after it has been filled. An
                            // existing record is already in the dictionary and was changed in
                            // place.
                            if (!dictionary.ContainsKey(subcontractor.VendorId))
                            {
                                dictionary.Add(subcontractor.VendorId, data);
                            }
                        }
                    }

                    if (loader != null)
                    {
                        // The share of batches done, as the percentage the progress screen shows.
                        progress = (time + 1) * 100 / total;
                        loader.ReportProgress(progress);
                    }
                }

                dictionary.Values.ToList().ForEach(c =>
                {
                    // A contract type is added once per contract, so a vendor with several
                    // contracts of the same type gets repeats; they are collapsed here before
                    // saving.
                    c.AllContractType = c.AllContractType.Distinct().ToList();
                });

                // Insert runs only after the drop succeeds, so the new list replaces the old one
                // rather than adding to it.
                if (!DataProvider.DropSubcontractor(database))
                {
                    output.Add(new Error { Timestamp = DateTime.Now, Type = ErrorType.Database, Path = "", Message = "Error when deleting subcontractors from the database." });
                    return output;
                }


                if (!DataProvider.InsertSubcontractors(database, dictionary.Values.ToList()))
                {
                    output.Add(new Error { Timestamp = DateTime.Now, Type = ErrorType.Database, Path = "", Message = "Error when inserting subcontractors into the database." });
                    return output;
                }

                return output;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                // Any exception thrown during reading, merging or saving ends the sync and becomes
                // a single error entry.
                output.Add(new Error { Timestamp = DateTime.Now, Type = ErrorType.Exception, Path = "", Message = e.Message });
                return output;
            }
        }
    }
}
