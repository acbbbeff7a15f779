/*
 * Builds contractor records from contracts stored in MongoDB and scores how fully each contractor
 * paid its DBE commitments. Sync fetches every contract id, loads contracts in batches of ten,
 * groups them by VendorId into Contractor objects, sums subcontract payments per subcontract
 * vendor, reports progress, then drops and re-inserts the contractor collection. ComputeConfidence
 * takes contractors from DataProvider, keeps completed contracts with a positive commitment and
 * bid, and fills one Confidence record per contractor from the per-contract ratios and the
 * combined ratio. Sync reports failures as a returned list of Error rather than by throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Numerics;



using ELTEMEX;

using ELTEMEX.Code;
using ELTEMEX.Code.Data;


using MongoDB.Bson;
using MongoDB.Bson.IO;
using MongoDB.Driver;
using MongoDB.Driver.Core;


using CsvHelper;
using System.IO;



namespace ELTEMEX
{
    /// <summary>
    /// Every score is -1 when a contractor has no contract passing the filter; TotalContracts lists
    /// all of its contract ids, ValidContracts only the scored ones.
    /// </summary>
    public class Confidence
    {

        public string Contractor { get; set; }

        public List<int> TotalContracts { get; set; }

        public List<int> ValidContracts { get; set; }
        public double ConfidenceAverage { get; set; }

        public double ConfidenceLastContract { get; set; }

        public double ConfidenceFiftyFifty { get; set; }

        public double ConfidenceMax { get; set; }

        public double ConfidenceMin { get; set; }

        public double ConfidenceTotal { get; set; }

    
    }

    public class ContractorForecastHelper
    {
        public static List<Confidence> ComputeConfidence(IMongoDatabase database)
        {
            List<Contractor> allContractors = DataProvider.GetContractors(database);
            double confidenceAverage, confidenceLast, confidenceFiftyFifty, confidenceMax, confidenceMin, confidenceTotal;
            List<Confidence> confidences = new List<Confidence>();
            foreach (Contractor contractor in allContractors)
            {

              
                // Reset for each contractor; if the filter leaves no contracts these -1 values are
                // stored as they are, and the contractor is still added to the result.
                confidenceAverage = -1;
                confidenceLast = -1;
                confidenceFiftyFifty = -1;
                confidenceMax = -1;
                confidenceMin = -1;
                confidenceTotal = -1;

                List<ContractorContract> contracts = contractor.Contracts
                    .Where(c => c.Status == ContractStatus.Complete && c.DbeCommitment > 0 && c.TotalBidAmount > 0)
                    .ToList();

                if (contracts.Count > 0)
                {
                    // Newest start date first, so First() is the latest contract and Skip(1) holds
                    // the earlier ones.
                    contracts = contracts.OrderByDescending(c => c.StartDate).ToList();
                    List<double> contractConfidence = GetPerContractConfidences(contracts);
                    confidenceAverage = contractConfidence.Average();
                    
                    confidenceLast = contractConfidence.First();
                    // A single contract has no earlier ones, and Average on an empty sequence
                    // throws, which this branch avoids. Example with ratios [0.8, 0.6, 1.0]:
                    // 0.8*0.5 + ((0.6+1.0)/2)*0.5 = 0.4 + 0.4 = 0.8.
                    if (contracts.Count == 1)
                        confidenceFiftyFifty = confidenceLast;
                    else
                        confidenceFiftyFifty = confidenceLast * 0.5 + contractConfidence.Skip(1).Average() * 0.5;
                    
                    confidenceMax = contractConfidence.Max();
                    
                    confidenceMin = contractConfidence.Min();
                  
                    confidenceTotal = GetTotalContractConfidence(contracts);
                }
                confidences.Add(new Confidence
                {
                    Contractor = contractor.VendorId,
                    TotalContracts = contractor.Contracts.Count==0?new List<int>():contractor.Contracts.Select(c => c.ContractId).ToList(),
                    ValidContracts = contracts.Count==0?new List<int>():contracts.Select(c => c.ContractId).ToList(),
                    ConfidenceAverage = confidenceAverage,
                    ConfidenceLastContract = confidenceLast,
                    ConfidenceFiftyFifty = confidenceFiftyFifty,
                    ConfidenceMax = confidenceMax,
                    ConfidenceMin = confidenceMin,
                    ConfidenceTotal = confidenceTotal,

                });
            }
            if (confidences.Count > 0)
            {
                // The second sort replaces the first, but LINQ ordering is stable, so contractors
                // with equal averages keep VendorId order; contractors scored -1 fall below every
                // non-negative average.
                confidences = confidences.OrderBy(c => c.Contractor).OrderByDescending(c => c.ConfidenceAverage).ToList();
            }
            return confidences;
        }

        public static List<double> GetPerContractConfidences(List<ContractorContract> contracts)
        {
            List<double> confidences = new List<double>();
            double confidence;
            foreach (ContractorContract c in contracts)
            {
                // DbeCommitment is treated as a percentage, so the expected DBE amount is
                // bid*commitment/100 and this is paid over expected. Example: bid 1,000,000,
                // commitment 10, paid 80,000 gives 80,000*100/10,000,000 = 0.8. Callers need a
                // positive bid and commitment, as ComputeConfidence ensures; a zero product gives
                // an infinite or NaN ratio.
                confidence = c.TotalDbeItemPaid * 100 / (c.TotalBidAmount * c.DbeCommitment);
                // Capped at 1, so paying more than committed counts only as full.
                if (confidence > 1)
                    confidence = 1;
                confidences.Add(confidence);
            }
            return confidences;
        }

        /// <summary>
        /// Weights contracts by size: the sum of shortfalls over the sum of expected amounts. A
        /// shortfall is clamped at 0, so overpaying one contract never offsets a shortfall on
        /// another. Example: expected 100 and 200, paid 50 and 250, gives shortfalls 50 and 0, so 1
        /// - 50/300 = 0.8333, rounded to 0.83. An empty list gives 0/0, so callers pass at least
        /// one contract.
        /// </summary>
        public static double GetTotalContractConfidence(List<ContractorContract> contracts)
        {
            double amount, paid, diff;
            double nr = 0, dr = 0;

            foreach (ContractorContract c in contracts)
            {
                amount = c.TotalBidAmount * c.DbeCommitment / 100;
                paid = c.TotalDbeItemPaid;
                diff = amount - paid;
                diff = diff < 0 ? 0 : diff;
                nr += diff;
                dr += amount;
            }
            return System.Math.Round(1 - (nr / dr), 2);
        }

        public static List<Error> Sync(IMongoDatabase database, Loader loader = null)
        {
            List<Error> errors = new List<Error>();

            try
            {
                List<int> allContractIds = DataProvider.GetAllContractIds(database);
                // Ten ids per query; loops is the ceiling of count/10, so 25 ids give three
                // batches of 10, 10 and 5, and no ids give no batches at all.
                int step = 10;
                int loops = (int)Math.Ceiling((double)allContractIds.Count / step);
                int progress = 0; 
                Dictionary<string, Contractor> allContractors = new Dictionary<string, Contractor>();
                for (int i = 0; i < loops; i++)
                {
                    List<Contract> contracts = DataProvider.GetContracts(database, allContractIds.Skip(i*step).Take(step).ToList());
                    foreach (Contract contract in contracts)
                    {
                        // Contracts with an empty VendorId are skipped and belong to no
                        // contractor.
                        if (contract.VendorId == "")
                        {
                            continue;
                        }

                        Contractor con;
                        if (allContractors.ContainsKey(contract.VendorId))
                        {
                            con = allContractors[contract.VendorId];
                        }
                        else
                        {
                            // A new contractor is only put into the dictionary at the end of this
                            // iteration, once its lists hold this contract.
                            con = Contractor.getInstance();
                        }

                        con.VendorId = contract.VendorId;
                        // Categories and contract types repeat across contracts here; duplicates
                        // are removed once, after all batches are read.
                        con.AllCategories.AddRange(contract.Categories.Select(c => c.Description));
                        con.AllContractType.Add(contract.ContractType);

                        con.Contracts.Add(new ContractorContract
                        {
                            ContractId = contract.ContractId,
                            Status = contract.Status,
                            AwardDate = contract.AwardDate.Date,
                            StartDate = contract.StartDate.Date,
                            CloseOutDate = contract.CloseOutDate.Date,
                            BidDays = contract.BidDays,
                            DbeCommitment = contract.DbeCommitment,
                            TotalBidAmount = contract.TotalBidAmount,
                            TotalPaid = contract.TotalPrimePayments,
                            TotalDbePaid = contract.TotalSubcontractPayments,
                            TotalDbeItemPaid = contract.GetTotalDbeItemPayments(),
                            FundingIndicator = contract.FundIndicator,
                            Categories = new List<Category>(contract.Categories)

                        });
                        int ind;
                        for (int p = 0; p < contract.Subcontracts.Count; p++)
                        {
                            // Subcontracts are merged by subcontract vendor id across all of this
                            // contractor's contracts, with their payments summed.
                            ind = con.Subcontracts.FindIndex(sub => sub.SubcontractVendorId == contract.Subcontracts[p].VendorId);
                            if (ind == -1)
                            {
                                con.Subcontracts.Add(new ContractorSubcontract
                                {
                                    SubcontractVendorId = contract.Subcontracts[p].VendorId,
                                    TotalPaid = contract.Subcontracts[p].TotalPaid
                                });
                            }
                            else
                            {
                                con.Subcontracts[ind].TotalPaid += contract.Subcontracts[p].TotalPaid;
                            }
                        }
                        if (!allContractors.ContainsKey(contract.VendorId))
                        {
                            allContractors.Add(con.VendorId, con);
                        }
                    }
                    if (loader != null)
                    {
                        // The share of batches done, as the percentage the progress screen shows.
                        progress = (i + 1) * 100 / loops;
                        loader.ReportProgress(progress);
                    }
                }

                allContractors.Values.ToList().ForEach(c => {
                    c.AllCategories = c.AllCategories.Distinct().ToList();
                    c.AllContractType = c.AllContractType.Distinct().ToList();
                });

                // The existing contractors are removed before the new set is inserted; each
                // failure returns at once with a single Database error.
                if (!DataProvider.DropContractor(database))
                {
                    errors.Add(new Error
                    {
                        Timestamp = DateTime.Now,
                        Type = ErrorType.Database,
                        Path = "",
                        Message = "Error when deleting contractors from the database."
                    });
                    return errors;
                }

                if (!DataProvider.InsertContractors(database, allContractors.Values.ToList()))
                {
                    errors.Add(new Error
                    {
                        Timestamp = DateTime.Now,
                        Type = ErrorType.Database,
                        Path = "",
                        Message = "Error when inserting contractors into the database."
                    });
                    return errors;
                }
            }
            catch(Exception ee)
            {
                Console.WriteLine(ee);
                errors.Add(new Error
                {
                    Timestamp = DateTime.Now,
                    Type = ErrorType.Exception,
                    Path = "",
                    Message = ee.Message
                });
            }
            return errors;
        }
    }
}
