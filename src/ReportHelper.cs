/*
 * Builds tabular DBE payment reports from the database and writes them as CSV or XLSX files.
 * Generate picks one of six builders by report type, and every builder returns a status string:
 * empty after a successful write, otherwise a message. Each builder fills a list of string rows: a
 * title, two blank rows, a header row, then data and total rows. It then passes the rows to Save,
 * which picks the output format from the file extension. All queries go through DataProvider using
 * the one database handle opened when the helper is constructed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CsvHelper;
using ELTEMEX.Code.Data;
using MongoDB.Driver;
using OfficeOpenXml;

namespace ELTEMEX
{
    /// <summary>
    /// Turns DataProvider query results into row lists and saves them; callers learn the outcome
    /// only from the returned string, never from an exception.
    /// </summary>
    public class ReportHelper
    {
        /// <summary>
        /// Handle taken once in the constructor and passed to every DataProvider call, so all
        /// reports from one instance read the same database.
        /// </summary>
        private IMongoDatabase _database;

        /// <summary>
        /// The database is fetched here, outside Generate's try block, so a failure to get it
        /// propagates to whoever creates the helper.
        /// </summary>
        public ReportHelper()
        {
            _database = DataProvider.GetDatabase();
        }

        /// <summary>
        /// Returns an empty string when the report file was written, or a message for the caller to
        /// show. Example: asking for Total_DBE_Payments with "out.txt" returns "Not support
        /// extension." and writes nothing.
        /// </summary>
        public string Generate(string filePath, ReportType type, DateTime startDate, DateTime endDate)
        {
            // Any exception from a query or from writing the file is caught below and turned into
            // its message, so callers never see it thrown.
            try
            {
                switch (type)
                {
                    case ReportType.Total_DBE_Payments:
                        return GenerateTotalDbePayments(filePath, startDate, endDate);
                    case ReportType.Total_DBE_Payments_Per_Contract:
                        return GenerateTotalDbePaymentsPerContract(filePath, startDate, endDate);
                    case ReportType.Total_DBE_Payments_Per_Prime_Vendor:
                        return GenerateTotalDbePaymentsPerPrimeVendor(filePath, startDate, endDate);
                    case ReportType.Total_DBE_Payments_Per_County:
                        return GenerateTotalDbePaymentsPerCounty(filePath, startDate, endDate);
                    case ReportType.Total_DBE_Payments_Per_County_Per_Item_Code:
                        return GenerateTotalDbePaymentsPerCountyPerItemCode(filePath, startDate, endDate);
                    case ReportType.Total_DBE_Payments_Per_Item_Code_Per_County:
                        return GenerateTotalDbePaymentsPerItemCodePerCounty(filePath, startDate, endDate);
                    // A type not listed above writes no file and returns an empty string.
                    default:
                        return "";
                }
            }
            catch (Exception ex)
            {
                // Only the message text is kept; the exception type and stack trace are dropped.
                return ex.Message;
            }
        }

        /// <summary>
        /// Produces one row per year for all contracts combined, then a Total row. The per-quarter
        /// figures come from summing each contract's ContractDbePayment.
        /// </summary>
        private string GenerateTotalDbePayments(string filePath, DateTime startDate, DateTime endDate)
        {
            // The extension check is an exact, case-sensitive comparison, so "report.CSV" is
            // rejected even though Save would see the same text.
            string extension = Path.GetExtension(filePath);
            if (!extension.Equals(".csv") && !extension.Equals(".xlsx"))
                return "Not support extension.";

            // ContractStatusFilter.All includes contracts of every status, so the totals are not
            // limited to active ones.
            List<int> reportContractIds = DataProvider.GetContractIds(_database, ContractStatusFilter.All);
            // This dictionary is used only to bail out early when the date range has no DBE
            // payments; its values never reach the report.
            Dictionary<DateTime, double> periodPayments = DataProvider.GetDbePayments(_database, reportContractIds, startDate, endDate);
            if (periodPayments.Count <= 0)
                return "No data to generate report for.";

            // Rows are ragged lists of strings; Save writes each inner list as one line or sheet
            // row, whatever its length.
            List<List<string>> report = new List<List<string>>();

            // The title is the enum name with underscores turned into spaces, so
            // Total_DBE_Payments becomes "Total DBE Payments".
            report.Add(new List<String> {ReportType.Total_DBE_Payments.ToString().Replace('_', ' ')});
            report.Add(new List<string>());
            report.Add(new List<string>());

            // Fifteen headings. Year rows fill only the first twelve cells; the last three race
            // columns get values only on the Total row.
            report.Add(new List<string>()
            {
                "Year",
                "1st Quarter DBE Payments",
                "1st Quarter DBE Item Payments",
                "2nd Quarter DBE Payments",
                "2nd Quarter DBE Item Payments",
                "3rd Quarter DBE Payments",
                "3rd Quarter DBE Item Payments",
                "4th Quarter DBE Payments",
                "4th Quarter DBE Item Payments",
                "Total DBE Payments",
                "Total DBE Item Payments",
                "Total DBE Target",
                "Total Race Conscious",
                "Total Race Neutral",
                "Total Missing Race Conscious"
            });

            // Running total that each contract's payments are added into through the type's +
            // operator.
            ContractDbePayment total = new ContractDbePayment();
            foreach (int contractId in reportContractIds)
            {
                // One query per contract, so the number of database round trips grows with the
                // number of contracts.
                total += DataProvider.GetContractDbePayments(_database, contractId, startDate, endDate);
            }

            // A second emptiness check, because the period query above can find payments while the
            // per-contract data still has no years.
            if (total.Data.Count == 0)
                return "No data to generate report for.";

            // The row count is remembered so the code can tell afterwards whether any year
            // produced a row.
            int rowCountBeforeYears = report.Count;
            foreach (int year in total.Data.Keys)
            {
                // Years for which allZero reports true get no row. They are still counted in the
                // Total row sums below.
                if (total.allZero(year)) continue;
                // The "N" format follows the current culture and shows group separators and two
                // decimals. For example, 1234.5 becomes "1,234.50" under en-US.
                report.Add(new List<string>()
                {
                    year.ToString(),
                    total.Data[year].QuarterDbePayment[0].ToString("N"),
                    total.Data[year].QuarterDbeItemPayment[0].ToString("N"),
                    total.Data[year].QuarterDbePayment[1].ToString("N"),
                    total.Data[year].QuarterDbeItemPayment[1].ToString("N"),
                    total.Data[year].QuarterDbePayment[2].ToString("N"),
                    total.Data[year].QuarterDbeItemPayment[2].ToString("N"),
                    total.Data[year].QuarterDbePayment[3].ToString("N"),
                    total.Data[year].QuarterDbeItemPayment[3].ToString("N"),
                    total.Data[year].QuarterDbePayment.Sum().ToString("N"),
                    total.Data[year].QuarterDbeItemPayment.Sum().ToString("N"),
                    total.Data[year].DbeTarget.ToString("N"),
                });
            }

            // If every year was skipped as all zero, no file is written and the caller gets the
            // no-data message.
            if (report.Count == rowCountBeforeYears)
                return "No data to generate report for.";

            // Column totals add up all years in Data, including any skipped above. Example: a
            // quarter-one value of 100 in one year and 50 in another gives 150.00. The race
            // figures come straight from the combined total, not from the year rows.
            report.Add(new List<string>()
            {
                "Total",
                total.Data.Sum(d => d.Value.QuarterDbePayment[0]).ToString("N"),
                total.Data.Sum(d => d.Value.QuarterDbeItemPayment[0]).ToString("N"),
                total.Data.Sum(d => d.Value.QuarterDbePayment[1]).ToString("N"),
                total.Data.Sum(d => d.Value.QuarterDbeItemPayment[1]).ToString("N"),
                total.Data.Sum(d => d.Value.QuarterDbePayment[2]).ToString("N"),
                total.Data.Sum(d => d.Value.QuarterDbeItemPayment[2]).ToString("N"),
                total.Data.Sum(d => d.Value.QuarterDbePayment[3]).ToString("N"),
                total.Data.Sum(d => d.Value.QuarterDbeItemPayment[3]).ToString("N"),
                total.Data.Sum(d => d.Value.QuarterDbePayment.Sum()).ToString("N"),
                total.Data.Sum(d => d.Value.QuarterDbeItemPayment.Sum()).ToString("N"),
                total.Data.Sum(d => d.Value.DbeTarget).ToString("N"),
                total.RaceConscious.ToString("N"),
                total.RaceNeutral.ToString("N"),
                total.MissingRaceConscious.ToString("N"),
            });
            // A blank line after the Total row, the same as the separators written between groups
            // in the grouped reports.
            report.Add(new List<string>());

            // Save overwrites any existing file at this path; it does not append.
            Save(filePath, report);

            // Empty string tells Generate, and through it the caller, that the report was written.
            return "";
        }


        /// <summary>
        /// Writes one block per contract: year rows, a Total row and a blank separator. Contracts
        /// with no data, or whose years are all zero, are left out entirely.
        /// </summary>
        private string GenerateTotalDbePaymentsPerContract(string filePath, DateTime startDate, DateTime endDate)
        {
            string extension = Path.GetExtension(filePath);
            if (!extension.Equals(".csv") && !extension.Equals(".xlsx"))
                return "Not support extension.";

            List<List<string>> report = new List<List<string>>();
            report.Add(new List<String> {ReportType.Total_DBE_Payments_Per_Contract.ToString().Replace('_', ' ')});
            report.Add(new List<string>());
            report.Add(new List<string>());
            report.Add(new List<string>
            {
                "Contract ID",
                "Year",
                "1st Quarter DBE Payments",
                "1st Quarter DBE Item Payments",
                "1st Quarter Prime Item Payments",
                "2nd Quarter DBE Payments",
                "2nd Quarter DBE Item Payments",
                "2st Quarter Prime Item Payments",
                "3rd Quarter DBE Payments",
                "3rd Quarter DBE Item Payments",
                "3st Quarter Prime Item Payments",
                "4th Quarter DBE Payments",
                "4th Quarter DBE Item Payments",
                "4st Quarter Prime Item Payments",
                "Total DBE Payments",
                "Total DBE Item Payments",
                "Total Prime Item Payments",
                "Total DBE Target",
                "Total Race Conscious",
                "Total Race Neutral",
                "Total Missing Race Conscious"
            });

            // These three lookups are made once before the loop, so each contract only needs a
            // list search to decide on the DBE label.
            List<int> contractIds = DataProvider.GetContractIds(_database, ContractStatusFilter.All);
            List<string> primeVendorIds = DataProvider.GetAllPrimeVendorIds(_database);
            List<string> dbeIds = DataProvider.GetDbeIds(_database);

            // Keeps the prime vendor IDs that also appear in the DBE list. Contains is a linear
            // search, so this is quadratic in the list sizes.
            List<string> dbePrimeVendorIds = primeVendorIds.FindAll(p => dbeIds.Contains(p));

            foreach (int contractId in contractIds)
            {
                // Payments and the prime vendor are fetched for each contract before the emptiness
                // check, so even contracts that produce no rows cost two queries.
                ContractDbePayment total = DataProvider.GetContractDbePayments(_database, contractId, startDate, endDate);
                string primeVendorId = DataProvider.GetPrimeVendorId(_database, contractId);
                if (total.Data.Count == 0)
                    continue;

                // Each contract block has its own row count, so an all-zero contract is skipped
                // without leaving a stray Total row.
                int rowCountBeforeYears = report.Count;
                foreach (int year in total.Data.Keys)
                {
                    if (total.allZero(year)) continue;
                    // The first cell is the contract ID, with " (Prime is DBE)" added when the
                    // contract has a nonempty prime vendor that is in the DBE list. Example:
                    // contract 42 with such a vendor shows "42 (Prime is DBE)".
                    report.Add(new List<string>()
                    {
                        contractId.ToString() + ((primeVendorId != "" && dbePrimeVendorIds.Contains(primeVendorId)) ? " (Prime is DBE)" : ""),
                        year.ToString(),
                        total.Data[year].QuarterDbePayment[0].ToString("N"),
                        total.Data[year].QuarterDbeItemPayment[0].ToString("N"),
                        total.Data[year].QuarterPrimeItemPayment[0].ToString("N"),
                        total.Data[year].QuarterDbePayment[1].ToString("N"),
                        total.Data[year].QuarterDbeItemPayment[1].ToString("N"),
                        total.Data[year].QuarterPrimeItemPayment[1].ToString("N"),
                        total.Data[year].QuarterDbePayment[2].ToString("N"),
                        total.Data[year].QuarterDbeItemPayment[2].ToString("N"),
                        total.Data[year].QuarterPrimeItemPayment[2].ToString("N"),
                        total.Data[year].QuarterDbePayment[3].ToString("N"),
                        total.Data[year].QuarterDbeItemPayment[3].ToString("N"),
                        total.Data[year].QuarterPrimeItemPayment[3].ToString("N"),
                        total.Data[year].QuarterDbePayment.Sum().ToString("N"),
                        total.Data[year].QuarterDbeItemPayment.Sum().ToString("N"),
                        total.Data[year].QuarterPrimeItemPayment.Sum().ToString("N"),
                        total.Data[year].DbeTarget.ToString("N"),
                    });
                }

                // If no year row was added, the contract gets neither a Total row nor a separator.
                if (report.Count == rowCountBeforeYears)
                    continue;

                // The second cell is blank because the Total row has no year. The sums cover every
                // year in this contract's Data, and the race totals belong to this contract alone.
                report.Add(new List<string>()
                {
                    "Total",
                    "",
                    total.Data.Sum(d => d.Value.QuarterDbePayment[0]).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterDbeItemPayment[0]).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterPrimeItemPayment[0]).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterDbePayment[1]).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterDbeItemPayment[1]).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterPrimeItemPayment[1]).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterDbePayment[2]).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterDbeItemPayment[2]).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterPrimeItemPayment[2]).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterDbePayment[3]).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterDbeItemPayment[3]).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterPrimeItemPayment[3]).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterDbePayment.Sum()).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterDbeItemPayment.Sum()).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterPrimeItemPayment.Sum()).ToString("N"),
                    total.Data.Sum(d => d.Value.DbeTarget).ToString("N"),
                    total.RaceConscious.ToString("N"),
                    total.RaceNeutral.ToString("N"),
                    total.MissingRaceConscious.ToString("N"),
                });
                // Blank separator row between contract blocks.
                report.Add(new List<string>());
            }

            Save(filePath, report);

            return "";
        }

        /// <summary>
        /// Same layout as the per-contract report, but each block combines all contracts of one
        /// prime vendor before the year rows are built.
        /// </summary>
        private string GenerateTotalDbePaymentsPerPrimeVendor(string filePath, DateTime startDate, DateTime endDate)
        {
            string extension = Path.GetExtension(filePath);
            if (!extension.Equals(".csv") && !extension.Equals(".xlsx"))
                return "Not support extension.";

            List<List<string>> report = new List<List<string>>();
            report.Add(new List<String> {ReportType.Total_DBE_Payments_Per_Prime_Vendor.ToString().Replace('_', ' ')});
            report.Add(new List<string>());
            report.Add(new List<string>());
            report.Add(new List<string>
            {
                "Prime Vendor ID",
                "Year",
                "1st Quarter DBE Payments",
                "1st Quarter DBE Item Payments",
                "1st Quarter Prime Item Payments",
                "2nd Quarter DBE Payments",
                "2nd Quarter DBE Item Payments",
                "2st Quarter Prime Item Payments",
                "3rd Quarter DBE Payments",
                "3rd Quarter DBE Item Payments",
                "3st Quarter Prime Item Payments",
                "4th Quarter DBE Payments",
                "4th Quarter DBE Item Payments",
                "4st Quarter Prime Item Payments",
                "Total DBE Payments",
                "Total DBE Item Payments",
                "Total Prime Item Payments",
                "Total DBE Target",
                "Total Race Conscious",
                "Total Race Neutral",
                "Total Missing Race Conscious"
            });

            // Maps each prime vendor ID to its contract IDs. Vendors appear in this dictionary's
            // key order, and each contract is counted under the vendor it is listed with.
            Dictionary<string, List<int>> primeVendorIdsAndContractIds = DataProvider.GetPrimeVendorIdsAndContractIds(_database);

            List<string> primeVendorIds = DataProvider.GetAllPrimeVendorIds(_database);
            List<string> dbeIds = DataProvider.GetDbeIds(_database);

            // Vendor IDs from the full prime vendor list that are also DBEs; used to add " (DBE)"
            // to the vendor cell.
            List<string> dbePrimeVendorIds = primeVendorIds.FindAll(p => dbeIds.Contains(p));

            foreach (string primeVendorId in primeVendorIdsAndContractIds.Keys)
            {
                // A fresh accumulator for each vendor, so figures never carry over from the
                // previous vendor.
                ContractDbePayment total = new ContractDbePayment();
                foreach (int contractId in primeVendorIdsAndContractIds[primeVendorId])
                {
                    total += DataProvider.GetContractDbePayments(_database, contractId, startDate, endDate);
                }

                // Skips a vendor whose combined data has no years.
                if (total.Data.Count == 0)
                    continue;

                int rowCountBeforeYears = report.Count;
                foreach (int year in total.Data.Keys)
                {
                    if (total.allZero(year)) continue;
                    // The vendor cell gets " (DBE)" when the vendor is in the DBE list. Example:
                    // vendor "V1" that is a DBE shows as "V1 (DBE)".
                    report.Add(new List<string>()
                    {
                        (dbePrimeVendorIds.Contains(primeVendorId) ? (primeVendorId + " (DBE)") : primeVendorId),
                        year.ToString(),
                        total.Data[year].QuarterDbePayment[0].ToString("N"),
                        total.Data[year].QuarterDbeItemPayment[0].ToString("N"),
                        total.Data[year].QuarterPrimeItemPayment[0].ToString("N"),
                        total.Data[year].QuarterDbePayment[1].ToString("N"),
                        total.Data[year].QuarterDbeItemPayment[1].ToString("N"),
                        total.Data[year].QuarterPrimeItemPayment[1].ToString("N"),
                        total.Data[year].QuarterDbePayment[2].ToString("N"),
                        total.Data[year].QuarterDbeItemPayment[2].ToString("N"),
                        total.Data[year].QuarterPrimeItemPayment[2].ToString("N"),
                        total.Data[year].QuarterDbePayment[3].ToString("N"),
                        total.Data[year].QuarterDbeItemPayment[3].ToString("N"),
                        total.Data[year].QuarterPrimeItemPayment[3].ToString("N"),
                        total.Data[year].QuarterDbePayment.Sum().ToString("N"),
                        total.Data[year].QuarterDbeItemPayment.Sum().ToString("N"),
                        total.Data[year].QuarterPrimeItemPayment.Sum().ToString("N"),
                        total.Data[year].DbeTarget.ToString("N"),
                    });
                }

                if (report.Count == rowCountBeforeYears)
                    continue;

                report.Add(new List<string>()
                {
                    "Total",
                    "",
                    total.Data.Sum(d => d.Value.QuarterDbePayment[0]).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterDbeItemPayment[0]).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterPrimeItemPayment[0]).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterDbePayment[1]).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterDbeItemPayment[1]).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterPrimeItemPayment[1]).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterDbePayment[2]).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterDbeItemPayment[2]).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterPrimeItemPayment[2]).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterDbePayment[3]).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterDbeItemPayment[3]).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterPrimeItemPayment[3]).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterDbePayment.Sum()).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterDbeItemPayment.Sum()).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterPrimeItemPayment.Sum()).ToString("N"),
                    total.Data.Sum(d => d.Value.DbeTarget).ToString("N"),
                    total.RaceConscious.ToString("N"),
                    total.RaceNeutral.ToString("N"),
                    total.MissingRaceConscious.ToString("N"),
                });
                report.Add(new List<string>());
            }

            Save(filePath, report);

            return "";
        }

        /// <summary>
        /// Groups contracts by county and sums their payments into one block per county. There are
        /// no prime item columns, so the layout matches the all-contracts report with a County
        /// column in front.
        /// </summary>
        private string GenerateTotalDbePaymentsPerCounty(string filePath, DateTime startDate, DateTime endDate)
        {
            string extension = Path.GetExtension(filePath);
            if (!extension.Equals(".csv") && !extension.Equals(".xlsx"))
                return "Not support extension.";

            List<List<string>> report = new List<List<string>>();
            report.Add(new List<String> {ReportType.Total_DBE_Payments_Per_County.ToString().Replace('_', ' ')});
            report.Add(new List<string>());
            report.Add(new List<string>());
            report.Add(new List<string>
            {
                "County",
                "Year",
                "1st Quarter DBE Payments",
                "1st Quarter DBE Item Payments",
                "2nd Quarter DBE Payments",
                "2nd Quarter DBE Item Payments",
                "3rd Quarter DBE Payments",
                "3rd Quarter DBE Item Payments",
                "4th Quarter DBE Payments",
                "4th Quarter DBE Item Payments",
                "Total DBE Payments",
                "Total DBE Item Payments",
                "Total DBE Target",
                "Total Race Conscious",
                "Total Race Neutral",
                "Total Missing Race Conscious"
            });

            // County name to contract IDs. A contract listed under two counties would be counted
            // in both.
            Dictionary<string, List<int>> countiesAndContractIds = DataProvider.GetCountiesAndContractIds(_database);

            foreach (string county in countiesAndContractIds.Keys)
            {
                // New accumulator for each county, so county totals stay separate.
                ContractDbePayment total = new ContractDbePayment();
                foreach (int contractId in countiesAndContractIds[county])
                {
                    total += DataProvider.GetContractDbePayments(_database, contractId, startDate, endDate);
                }

                if (total.Data.Count == 0)
                    continue;

                int rowCountBeforeYears = report.Count;
                foreach (int year in total.Data.Keys)
                {
                    if (total.allZero(year)) continue;
                    report.Add(new List<string>()
                    {
                        county,
                        year.ToString(),
                        total.Data[year].QuarterDbePayment[0].ToString("N"),
                        total.Data[year].QuarterDbeItemPayment[0].ToString("N"),
                        total.Data[year].QuarterDbePayment[1].ToString("N"),
                        total.Data[year].QuarterDbeItemPayment[1].ToString("N"),
                        total.Data[year].QuarterDbePayment[2].ToString("N"),
                        total.Data[year].QuarterDbeItemPayment[2].ToString("N"),
                        total.Data[year].QuarterDbePayment[3].ToString("N"),
                        total.Data[year].QuarterDbeItemPayment[3].ToString("N"),
                        total.Data[year].QuarterDbePayment.Sum().ToString("N"),
                        total.Data[year].QuarterDbeItemPayment.Sum().ToString("N"),
                        total.Data[year].DbeTarget.ToString("N"),
                    });
                }

                if (report.Count == rowCountBeforeYears)
                    continue;

                report.Add(new List<string>()
                {
                    "Total",
                    "",
                    total.Data.Sum(d => d.Value.QuarterDbePayment[0]).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterDbeItemPayment[0]).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterDbePayment[1]).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterDbeItemPayment[1]).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterDbePayment[2]).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterDbeItemPayment[2]).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterDbePayment[3]).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterDbeItemPayment[3]).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterDbePayment.Sum()).ToString("N"),
                    total.Data.Sum(d => d.Value.QuarterDbeItemPayment.Sum()).ToString("N"),
                    total.Data.Sum(d => d.Value.DbeTarget).ToString("N"),
                    total.RaceConscious.ToString("N"),
                    total.RaceNeutral.ToString("N"),
                    total.MissingRaceConscious.ToString("N"),
                });
                report.Add(new List<string>());
            }

            Save(filePath, report);

            return "";
        }

        /// <summary>
        /// For each item code, lists every county's DBE payment and its share of the item's DBE
        /// total and of the item's total payments, then adds a Total row for the item.
        /// </summary>
        private string GenerateTotalDbePaymentsPerCountyPerItemCode(string filePath, DateTime startDate,
            DateTime endDate)
        {
            string extension = Path.GetExtension(filePath);
            if (!extension.Equals(".csv") && !extension.Equals(".xlsx"))
                return "Not support extension.";

            List<List<string>> report = new List<List<string>>();
            report.Add(new List<String> { ReportType.Total_DBE_Payments_Per_County_Per_Item_Code.ToString().Replace('_', ' ') });
            report.Add(new List<string>());
            report.Add(new List<string>());
            report.Add(new List<string>
            {
                "Item Code",
                "Item Description",
                "County",
                "DBE Payments",
                "DBE/Total DBE Percentage",
                "DBE/Total Percentage"
            });

            // Item code to description; its keys set both which items appear and in what order.
            Dictionary<string,string> itemCodes = DataProvider.GetAllItemCodes(_database);
            // Per item code, all payments split by county; used only to build each item's overall
            // total, the denominator of the last column.
            Dictionary<string, List<PaymentPerCounty>> allPayments =
                DataProvider.GetAllItemCodesPerCountyPayments(_database, startDate, endDate);
            // Per item code, DBE payments split by county; these drive the county rows.
            Dictionary<string, List<PaymentPerCounty>> allDbePayments =
                DataProvider.GetAllItemCodesPerCountyDbePayments(_database, startDate, endDate);

            // A new en-US culture with user overrides turned off. Its NumberFormat can be changed,
            // unlike the read-only current culture's, which lets the next line set the digits.
            var nfi = new CultureInfo("en-US", false).NumberFormat;
            // Percentages get five decimals. Example: a county's 250 out of an item's DBE total of
            // 1000 is shown as 25 percent with five decimal places.
            nfi.PercentDecimalDigits = 5;
            foreach (string itemCode in itemCodes.Keys)
            {
                // An item code with no DBE entry gets a zero total, and only the placeholder row
                // below is written for it.
                double totalCountyDbePayment = allDbePayments.ContainsKey(itemCode)
                    ? allDbePayments[itemCode].Sum(p => p.Payment)
                    : 0;
                double totalCountyPayment = allPayments.ContainsKey(itemCode)
                    ? allPayments[itemCode].Sum(p => p.Payment)
                    : 0;
                // Counties are listed in the order the DBE query returns them.
                if (allDbePayments.ContainsKey(itemCode))
                {
                    foreach (PaymentPerCounty paymentPerCounty in allDbePayments[itemCode])
                    {
                        // The first ratio is the county's share of the item's DBE payments; the
                        // second is its share of all payments on that item. Example: 250 of DBE
                        // 1000 and total 5000 gives 25 and 5 percent.
                        report.Add(new List<string>
                        {
                            itemCode,
                            itemCodes[itemCode],
                            paymentPerCounty.County,
                            paymentPerCounty.Payment.ToString("N"),
                            (paymentPerCounty.Payment / totalCountyDbePayment).ToString("P", nfi),
                            (paymentPerCounty.Payment / totalCountyPayment).ToString("P", nfi)
                        });
                    }
                }
                else
                {
                        // Placeholder row showing that the item had no DBE payments in the range;
                        // the county cell stays blank.
                        report.Add(new List<string>
                        {
                            itemCode,
                            itemCodes[itemCode],
                            "",
                            "0",
                            "0",
                            "0",
                        });
                }
                // The DBE total goes in the fifth cell and the all-payments total in the sixth,
                // both formatted with "N", under the two percentage headings.
                report.Add(new List<string>
                {
                    "Total",
                    "",
                    "",
                    "",
                    totalCountyDbePayment.ToString("N"),
                    totalCountyPayment.ToString("N")
                });
            }

            Save(filePath, report);

            return "";
        }

        /// <summary>
        /// For each county, lists its payment per item code. The county's total and its share of
        /// all payments are written only onto that county's last item row.
        /// </summary>
        private string GenerateTotalDbePaymentsPerItemCodePerCounty(string filePath, DateTime startDate,
            DateTime endDate)
        {
            string extension = Path.GetExtension(filePath);
            if (!extension.Equals(".csv") && !extension.Equals(".xlsx"))
                return "Not support extension.";

            List<List<string>> report = new List<List<string>>();
            report.Add(new List<String> { ReportType.Total_DBE_Payments_Per_Item_Code_Per_County.ToString().Replace('_', ' ') });
            report.Add(new List<string>());
            report.Add(new List<string>());
            report.Add(new List<string>
            {
                "County",
                "Item Code",
                "Item Description",
                "Payments",
                "Total Payments per County",
                "Percentage Total Payments per County"
            });

            // The county list sets the row order and includes counties with no payments, which get
            // a zero row.
            List<string> counties = DataProvider.GetAllCounties(_database);
            // County to payments per item code for the date range.
            Dictionary<string, List<PaymentPerItemCode>> allPayments =
                DataProvider.GetAllCountiesPerItemCodePayments(_database, startDate, endDate);

            // Grand total over every county in the payments dictionary; it is the denominator of
            // each county's share.
            double grandTotalPayment = allPayments.Sum(d => d.Value.Sum(p => p.Payment));
            Console.WriteLine("item code per county payments count: " + allPayments.Count);
            foreach (string county in counties)
            {
                // The key lookup separates counties with payments from those without, which get
                // the placeholder row below.
                if (allPayments.ContainsKey(county))
                {
                    foreach (PaymentPerItemCode paymentPerItemCode in allPayments[county])
                    {
                        report.Add(new List<string>
                        {
                            county,
                            paymentPerItemCode.ItemCode,
                            paymentPerItemCode.ItemDescription,
                            paymentPerItemCode.Payment.ToString("N"),
                            "",
                            ""
                        });
                    }
                    //add total payment per county
                    double totalPayment = allPayments[county].Sum(c => c.Payment);
                    // report.Last() is the row just added for this county's final item code, so
                    // the county total goes on that row rather than on a row of its own.
                    report.Last()[4] = totalPayment.ToString("N");
                    // Share of the grand total, formatted with "P" in the current culture, not the
                    // five-digit format used by the other item report. Example: 300 of 1200 is 25
                    // percent.
                    report.Last()[5] = (totalPayment / grandTotalPayment).ToString("P");
                }
                else
                {
                    // County with no payments: zero payment and zero county total, with no
                    // percentage.
                    report.Add(new List<string>
                    {
                        county,
                        "",
                        "",
                        "0",
                        "0",
                        "",
                    });
                }
            }

            Save(filePath, report);

            return "";
        }

        /// <summary>
        /// Writes the row lists to disk. The format is chosen by the exact extension; any other
        /// extension writes nothing, but the generators have already rejected those.
        /// </summary>
        private void Save(string filePath, List<List<string>> report)
        {
            string extension = Path.GetExtension(filePath);
            // Extension matching here uses the same exact comparison as the generators, so a path
            // that passed their check always takes one of these branches.
            if (extension.Equals(".csv"))
            {
                // StreamWriter creates or overwrites the file. Both writers are disposed at the
                // end of the block, which flushes the CSV text to disk.
                using (var writer = new StreamWriter(filePath))
                using (var csv = new CsvWriter(writer, CultureInfo.InvariantCulture))
                {
                    // Invariant culture governs only CsvHelper's own formatting; the cells are
                    // already strings formatted by the generators.
                    for (int r = 0; r < report.Count; r++)
                    {
                        for (int c = 0; c < report[r].Count; c++)
                        {
                            csv.WriteField(report[r][c]);
                        }

                        // Ends the record even for an empty row, so blank rows stay blank lines in
                        // the CSV output.
                        csv.NextRecord();
                    }
                }
            }
            else if (extension.Equals(".xlsx"))
            {
                // The file is deleted first because ExcelPackage opens an existing file at this
                // path and adds to it. Without the delete, Worksheets.Add would find a sheet named
                // "ELTEMEX Report" already there and throw.
                if (File.Exists(filePath)) File.Delete(filePath);
                // EPPlus writes the package to this FileInfo when Save is called below.
                using (var package = new ExcelPackage(new FileInfo(filePath)))
                {
                    // All report types go into one sheet with this fixed name.
                    ExcelWorksheet sheet = package.Workbook.Worksheets.Add("ELTEMEX Report");
                    // EPPlus cell indexes start at 1, hence the +1 on both row and column. Numbers
                    // are stored as the formatted text, not as numeric cells.
                    for (int r = 0; r < report.Count; r++)
                    for (int c = 0; c < report[r].Count; c++)
                        sheet.Cells[r + 1, c + 1].Value = report[r][c];
                    // Dimension covers the used range, from the title cell to the widest row, so
                    // every column with content is auto-fitted before saving.
                    sheet.Cells[sheet.Dimension.Address].AutoFitColumns();
                    package.Save();
                }
            }
        }
    }
}
