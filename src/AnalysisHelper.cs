/*
 * Turns user-chosen analysis settings into chart data and a tabular report for DBE payment records
 * held in a MongoDB database. Init must run first: it opens the database through DataProvider,
 * caches counts and the contract-type map, loads a city-to-county table from an embedded CSV
 * resource, and creates the shared report table and the pie label formatters. Analyze then clears
 * that report, builds a fresh AnalysisResult and dispatches on AnalysisType to one builder, which
 * fills both Result (chart type, axes, series, pie or map data) and _report. Save writes _report,
 * headed by the analysis parameters, to CSV or Excel, or captures a control to PNG.
 * GetConctractMissingFields is a separate static check of contract summaries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CsvHelper;
using ELTEMEX.Code.Data;
using LiveCharts;
using LiveCharts.Defaults;
using MongoDB.Driver;
using OfficeOpenXml;

namespace ELTEMEX
{
    /// <summary>
    /// Holds one analysis configuration in public properties that callers set before Analyze. Every
    /// builder reads those properties directly instead of taking parameters. Save reads them again
    /// when it writes the parameter header, so changing a property between Analyze and Save changes
    /// that header but not the report rows.
    /// </summary>
    public class AnalysisHelper
    {
        private IMongoDatabase _database;
        /// <summary>
        /// Maps a contract type name to its contract ids, as returned by DataProvider after
        /// cleaning. The per-contract-type analyses index it with ContractType, so a name that is
        /// not a key throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, List<int>> _contractTypes;
        /// <summary>
        /// City name to county name, filled from the embedded CSV in Init. Lookups elsewhere
        /// compare case-insensitively by scanning every key with ToLower, so each lookup is linear
        /// in the number of cities.
        /// </summary>
        private Dictionary<string, string> _oklahomaCities;
        /// <summary>
        /// Report of the last Analyze call. Columns are created by name only, so they are string
        /// typed and numeric cells are stored as text; Save reads every cell back with
        /// Field&lt;string&gt;.
        /// </summary>
        private DataTable _report;
        /// <summary>
        /// Counts cached once by Init and exposed read-only. _numberOfDbeVendors is also the
        /// denominator of the percentages in the vendor distribution bar labels.
        /// </summary>
        private long _numberOfContracts;
        private long _numberOfActiveContracts;
        private long _numberOfDbeVendors;
        /// <summary>
        /// Pie slice label formatters built in Init. One shows money in currency format and the
        /// other a rounded count; each is followed by the slice's share of the pie as a percentage.
        /// </summary>
        private Func<ChartPoint, string> _labelExpenditurePoint, _labelCountPoint;
        /// <summary>
        /// Race conscious figures of the last expenditure analysis. Analyze resets them to -1, and
        /// only GetPaymentsWithDates overwrites them, so other analyses leave that marker in place.
        /// </summary>
        private double _raceConsious, _raceNeutral, _missingRaceConsious;

        // The number of filtered items inside a pie.
        private const int NUMBER_OF_TOP_ITEMS = 8;

        /// <summary>
        /// Does no setup. Init must be called before Analyze, Save or CanSave, because _report and
        /// _database stay null until then.
        /// </summary>
        public AnalysisHelper()
        {
            
        }

        /// <summary>
        /// Replaced with a new instance on each Analyze call, so a caller holding the previous
        /// instance keeps the old chart data.
        /// </summary>
        public AnalysisResult Result { get; set; }
        /// <summary>
        /// True once the last analysis added at least one report row. It reads _report, so Init
        /// must have created the table.
        /// </summary>
        public bool CanSave => _report.Rows.Count > 0;

        /// <summary>
        /// Not every input is read by every analysis. For example, StartMonth only matters when
        /// Accumulative is set, and ItemNumber only matters for the single contract item
        /// expenditure.
        /// </summary>
        public AnalysisType AnalysisType { get; set; }
        public SumMethod SumMethod { get; set; }
        public ContractStatusFilter StatusFilter { get; set; }
        public bool Accumulative { get; set; }
        /// <summary>
        /// First month of the year in which accumulations restart. Dates in earlier months belong
        /// to the year that began in StartMonth of the previous calendar year. A value outside 1 to
        /// 12 makes the DateTime constructors that use it throw.
        /// </summary>
        public int StartMonth { get; set; }
        public DateTime StartAnalysisDate { get; set; }
        public DateTime EndAnalysisDate { get; set; }
        public int ContractId { get; set; }
        public string PrimeVendorId { get; set; }
        public string County { get; set; }
        public string Division { get; set; }
        public int Category { get; set; }
        public int CategoryGroup { get; set; }
        public string CategoryGroupName { get; set; }
        public string ContractType { get; set; }
        public string ItemDescription { get; set; }
        public int ItemNumber { get; set; }
        public string ItemName { get; set; }
        public string DbeVendorId { get; set; }
        public PayItemFilter PayItemFilter { get; set; }
        public long NumberOfContracts => _numberOfContracts;
        public long NumberOfActiveContracts => _numberOfActiveContracts;
        public long NumberOfDbeVendors => _numberOfDbeVendors;
        public double RaceConsious => _raceConsious;
        public double RaceNeutral => _raceNeutral;
        public double MissingRaceConsious => _missingRaceConsious;
        public Dictionary<string, List<int>> ContractTypes => _contractTypes;

        /// <summary>
        /// Must run before Analyze. It performs several database reads through DataProvider and
        /// parses the embedded city table. Calling it again rebuilds all cached state, including a
        /// new empty report.
        /// </summary>
        public void Init()
        {
            _database = DataProvider.GetDatabase();
            _numberOfContracts = DataProvider.GetNumberOfContracts(_database);
            _numberOfActiveContracts = DataProvider.GetNumberOfActiveContracts(_database);
            _numberOfDbeVendors = DataProvider.GetNumberOfDbeVendors(_database);
            _contractTypes = DataProvider.GetContractTypesAfterCleaning(_database);

            _oklahomaCities = new Dictionary<string, string>();
            // The CSV text comes from a compiled resource and is read with invariant culture.
            // GetRecords maps each row onto a UsCity record with City and County values.
            using (var csv = new CsvReader(new StringReader(Properties.Resources.oklahoma_cities_counties), CultureInfo.InvariantCulture))
            {
                // GetRecords yields records lazily, so the loop must run inside the using block
                // while the reader is still open.
                var UsCities = csv.GetRecords<UsCity>();
                foreach (var city in UsCities)
                {
                    // Dictionary.Add throws on a repeated key, so the resource must list each
                    // exact city spelling only once.
                    _oklahomaCities.Add(city.City, city.County);
                }
            }

            _report = new DataTable();
            // Participation is the point's fraction of the pie total. For Y 1500 and Participation
            // 0.25, the label shows 1500 as currency followed by 25 percent in brackets, both in
            // the current culture's format.
            _labelExpenditurePoint = (chartPoint) => string.Format("{0} ({1:P})", chartPoint.Y.ToString("C"), chartPoint.Participation);
            // The count variant rounds Y and prints it as a plain number, so 12.0 shows as 12
            // rather than as currency.
            _labelCountPoint = (chartPoint) => string.Format("{0} ({1:P})", Math.Round(chartPoint.Y).ToString(), chartPoint.Participation);
        }

        /// <summary>
        /// Resets the shared report and the race conscious figures, then runs exactly one builder
        /// chosen by AnalysisType. An AnalysisType with no case in the switch leaves an empty
        /// Result and an empty report.
        /// </summary>
        public void Analyze()
        {
            // Columns must be cleared as well as rows, because each builder adds its own columns
            // and adding a column name that is already present throws.
            _report.Rows.Clear();
            _report.Columns.Clear();
            // -1 marks the race figures as not computed for this run. Only the expenditure path
            // through GetPaymentsWithDates replaces them.
            _raceConsious = -1;
            _raceNeutral = -1;
            _missingRaceConsious = -1;

            Result = new AnalysisResult();
            switch (AnalysisType)
            {
                case AnalysisType.Total_DBE_Expenditure:
                case AnalysisType.DBE_Expenditure_Per_Prime_Vendor:
                case AnalysisType.DBE_Expenditure_Per_Category:
                case AnalysisType.DBE_Expenditure_Per_Contract_Type:
                case AnalysisType.DBE_Expenditure_Per_County:
                case AnalysisType.DBE_Expenditure_Per_Division:
                case AnalysisType.DBE_Expenditure_Per_Contract:
                case AnalysisType.DBE_Expenditure_Per_Contract_Item:
                case AnalysisType.DBE_Expenditure_Per_Contract_Items:
                    GetDbeExpenditure();
                    break;

                case AnalysisType.DBE_Expenditure_Per_Prime_Vendor_Per_Contracts:
                    GetMultipleDbeExpenditure();
                    break;

                case AnalysisType.Top_Prime_Vendor_Based_on_DBE_Expenditure:
                case AnalysisType.Top_DBE_Subcontractor_Based_on_DBE_Expenditure:
                case AnalysisType.Top_Category_Based_on_Frequency_in_Contracts:
                case AnalysisType.Top_Contract_Type_Based_on_DBE_Expenditure:
                case AnalysisType.Top_County_Based_on_DBE_Expenditure:
                case AnalysisType.Top_Division_Based_on_DBE_Expenditure:
                case AnalysisType.Top_Contract_Based_on_DBE_Expenditure:
                case AnalysisType.Top_Item_Based_on_DBE_Expenditure:
                    GetTopByDbeExpenditure();
                    break;

                case AnalysisType.DBE_Vendors_Distribution_Per_State:
                case AnalysisType.DBE_Vendors_Distribution_Per_Oklahoma_Counties:
                    GetDbeVendorDistribution();
                    break;

                case AnalysisType.DBE_Vendors_as_Prime_Vendor:
                    GetDbeVendorsAsPrimeVendor();
                    break;

                case AnalysisType.DBE_Vendor_Correlation_With_County:
                    GetDbeVendorCorrelationWithCounty();
                    break;

                case AnalysisType.DBE_Vendor_Correlation_With_Prime_Vendor:
                    GetDbeVendorCorrelationWithPrimeVendor();
                    break;

                case AnalysisType.DBE_Vendor_Correlation_With_Contract_Type:
                    GetDbeVendorCorrelationWithContractType();
                    break;

                case AnalysisType.DBE_Item_Expenditure_Per_County_on_Map:
                    GetDbeItemExpenditurePerCounty();
                    break;

                case AnalysisType.DBE_Item_Expenditure_Histogram:
                    GetDbeItemExpenditureHistogram();
                    break;
            }
        }

        /// <summary>
        /// Builds one expenditure series. Raw dated payments are bucketed by SumMethod. When
        /// Accumulative is set, running totals restart at each StartMonth year, and a DBE amount
        /// series is looked up for each such year. Without accumulation, dbePayments stays empty,
        /// which later drops the DBE Amount column and leaves that series without values.
        /// </summary>
        public void GetDbeExpenditure()
        {
            Dictionary<DateTime, double> payments = GetPaymentsWithDates();
            Dictionary<DateTime, double> paymentsSum = new Dictionary<DateTime, double>();
            Dictionary<DateTime, double> accPayments = new Dictionary<DateTime, double>();
            Dictionary<DateTime, double> dbePayments = new Dictionary<DateTime, double>();

            // Sum the payments.
            paymentsSum = SumPayments(payments);
            // Accumulate sums entries in the order the dictionaries enumerate them. The running
            // totals are therefore chronological only when the payment dates arrive sorted.
            if (Accumulative)
            {
                // Group payments by year.
                Dictionary<DateTime, Dictionary<DateTime, double>> groupedPayments = GroupByYear(paymentsSum);

                // Accumulate payments per start month.
                accPayments = Accumulate(groupedPayments);

                // Sum payments with dbe amounts
                dbePayments = GetDbeAmount(groupedPayments);
            }
            else
            {
                // Without accumulation, the bucketed sums are charted as they are, and no DBE
                // amount is fetched.
                accPayments = paymentsSum;
            }

            BindDbeExpenditureXYValues(accPayments, dbePayments);
        }

        /// <summary>
        /// Charts one series per contract of PrimeVendorId. Each contract's payments are bucketed
        /// by SumMethod and merged into allPaymentsSum, whose keys form the common date axis. Every
        /// contract series is then padded so it has a value on each of those dates, because the
        /// binder reads all series by position. Series end up ordered by descending total, so the
        /// largest contracts come first.
        /// </summary>
        private void GetMultipleDbeExpenditure()
        {
            Dictionary<string, Dictionary<DateTime, double>> dbePaymentsPerContract = new Dictionary<string, Dictionary<DateTime, double>>();
            List<int> contractIds = DataProvider.GetAllContractIdsOfPrimeVendor(_database, PrimeVendorId);

            foreach (int contractId in contractIds)
            {
                // Contract ids become string keys so they can serve directly as series titles and
                // as report column prefixes. A repeated id in the list would throw on Add.
                dbePaymentsPerContract.Add(contractId.ToString(), DataProvider.GetDbePaymentsPerContract(_database, StartAnalysisDate, EndAnalysisDate, contractId, StatusFilter));
            }

            Dictionary<string, Dictionary<DateTime, double>> paymentsSumPerContract;
            Dictionary<DateTime, double> allPaymentsSum;
            Dictionary<string, Dictionary<DateTime, double>> accPaymentsPerContract;
            Dictionary<DateTime, double> dbePayments;

            paymentsSumPerContract = new Dictionary<string, Dictionary<DateTime, double>>();
            allPaymentsSum = new Dictionary<DateTime, double>();
            accPaymentsPerContract = new Dictionary<string, Dictionary<DateTime, double>>();
            dbePayments = new Dictionary<DateTime, double>();

            // Sum the payments.
            foreach (string id in dbePaymentsPerContract.Keys)
            {
                // Each contract is bucketed separately. Its buckets are added into allPaymentsSum,
                // so a date present for any contract appears on the shared axis with the sum over
                // contracts.
                Dictionary<DateTime, double> paymentsSum = SumPayments(dbePaymentsPerContract[id]);
                paymentsSumPerContract.Add(id, paymentsSum);
                foreach (var date in paymentsSum.Keys)
                {
                    if (allPaymentsSum.ContainsKey(date))
                    {
                        allPaymentsSum[date] += paymentsSum[date];
                    }
                    else
                    {
                        allPaymentsSum.Add(date, paymentsSum[date]);
                    }
                }
            }

            if (Accumulative)
            {
                // Running totals are computed per contract, each restarting at the StartMonth year
                // boundary.
                foreach (string id in paymentsSumPerContract.Keys)
                {
                    Dictionary<DateTime, Dictionary<DateTime, double>> groupedPerContractPayments = GroupByYear(paymentsSumPerContract[id]);
                    Dictionary<DateTime, double> accumulatedPayments = Accumulate(groupedPerContractPayments);
                    accPaymentsPerContract.Add(id, accumulatedPayments);
                }

                // The DBE amount series is built from the merged dates, so it covers every date of
                // every contract.
                Dictionary<DateTime, Dictionary<DateTime, double>> groupedAllPayments = GroupByYear(allPaymentsSum);
                dbePayments = GetDbeAmount(groupedAllPayments);

                // Pads each accumulated series. A missing date takes the running total of that
                // contract's latest earlier date if both fall in the same StartMonth year, and 0
                // otherwise. Example with StartMonth 7: a contract with values at 2020-01 and
                // 2020-10 that lacks 2020-04 gets the 2020-01 total, since both belong to the year
                // starting 2019-07, but a missing 2020-08 gets 0. Earlier padded dates count as
                // predecessors too.
                foreach (DateTime key in allPaymentsSum.Keys)
                {
                    foreach (string id in accPaymentsPerContract.Keys)
                    {
                        if (!accPaymentsPerContract[id].ContainsKey(key))
                        {
                            List<DateTime> listOfDates = accPaymentsPerContract[id].Keys.ToList();
                            listOfDates.Add(key);
                            listOfDates.Sort();
                            int index = listOfDates.IndexOf(key);
                            // A date earlier than every value of this contract has no running
                            // total to carry, so it starts at 0.
                            if (index == 0)
                            {
                                accPaymentsPerContract[id].Add(key, 0);
                            }
                            else
                            {
                                DateTime startMonthDate;
                                // Applies the same StartMonth year rule as GroupByYear, to the
                                // missing date and then to its predecessor.
                                if (key.Month < StartMonth)
                                {
                                    startMonthDate = new DateTime(key.Year - 1, StartMonth, 1, 0, 0, 0, DateTimeKind.Utc);
                                }
                                else
                                {
                                    startMonthDate = new DateTime(key.Year, StartMonth, 1, 0, 0, 0, DateTimeKind.Utc);
                                }

                                DateTime previousStartMonthDate;
                                if (listOfDates[index - 1].Month < StartMonth)
                                {
                                    previousStartMonthDate = new DateTime(listOfDates[index - 1].Year - 1, StartMonth, 1, 0, 0, 0, DateTimeKind.Utc);
                                }
                                else
                                {
                                    previousStartMonthDate = new DateTime(listOfDates[index - 1].Year, StartMonth, 1, 0, 0, 0, DateTimeKind.Utc);
                                }

                                // Carrying the predecessor's total keeps the accumulated line flat
                                // between payments. Across a year boundary the accumulation has
                                // restarted, so 0 is used instead.
                                if (startMonthDate == previousStartMonthDate)
                                {
                                    accPaymentsPerContract[id].Add(key, accPaymentsPerContract[id][listOfDates[index - 1]]);
                                }
                                else
                                {
                                    accPaymentsPerContract[id].Add(key, 0);
                                }
                            }
                        }

                    }
                    // dbePayments can lack some merged dates. Padding them with 0 keeps the series
                    // the same length as the contract series.
                    if (!dbePayments.ContainsKey(key))
                        dbePayments.Add(key, 0);
                }

                // Padding appended the new keys at the end, so each dictionary is rebuilt in date
                // order. Contracts are then ordered by the sum of their accumulated values,
                // largest first.
                dbePayments = dbePayments.OrderBy(k => k.Key).ToDictionary(v => v.Key, v => v.Value);
                accPaymentsPerContract = accPaymentsPerContract.OrderByDescending(f => f.Value.Sum(v => v.Value)).ToDictionary(k => k.Key, v => v.Value.OrderBy(d => d.Key).ToDictionary(kk => kk.Key, vv => vv.Value));
            }
            else
            {
                // Non-accumulated series are padded with 0 on dates where the contract had no
                // payment. This changes the dictionaries held in paymentsSumPerContract too,
                // because both variables refer to the same objects.
                accPaymentsPerContract = paymentsSumPerContract;
                foreach (DateTime key in allPaymentsSum.Keys)
                {
                    foreach (string id in accPaymentsPerContract.Keys)
                    {
                        if (!accPaymentsPerContract[id].ContainsKey(key))
                            accPaymentsPerContract[id].Add(key, 0);
                    }
                }
                accPaymentsPerContract = accPaymentsPerContract.OrderByDescending(f => f.Value.Sum(v => v.Value)).ToDictionary(k => k.Key, v => v.Value.OrderBy(d => d.Key).ToDictionary(kk => kk.Key, vv => vv.Value));
            }

            BindMultipleDbeExpenditureXYValues(accPaymentsPerContract, dbePayments);
        }

        // Note: This function doesn't compute the DBE Expenditure as Time Series (i.e. has a dbe amount for each point).
        private Dictionary<DateTime, double> GetPaymentsWithDates()
        {
            // Check within a time interval.
            Dictionary<DateTime, double> payments = new Dictionary<DateTime, double>();
            // Picks the contract ids for the chosen filter, then fetches their dated DBE payments
            // between StartAnalysisDate and EndAnalysisDate. The contract type case takes its ids
            // from the cached map and does not pass StatusFilter, unlike the other cases.
            List<int> contractIds = new List<int>();
            switch (AnalysisType)
            {
                case AnalysisType.Total_DBE_Expenditure:
                    contractIds = DataProvider.GetContractIds(_database, StatusFilter);
                    payments = DataProvider.GetDbePayments(_database, contractIds, StartAnalysisDate, EndAnalysisDate);
                    break;
                case AnalysisType.DBE_Expenditure_Per_Prime_Vendor:
                    contractIds = DataProvider.GetContractIdsOfPrimeVendor(_database, PrimeVendorId, StatusFilter);
                    payments = DataProvider.GetDbePayments(_database, contractIds, StartAnalysisDate, EndAnalysisDate);
                    break;
                case AnalysisType.DBE_Expenditure_Per_Category:
                    contractIds = DataProvider.GetContractIdsOfCategoryGroup(_database, CategoryGroup, StatusFilter);
                    payments = DataProvider.GetDbePayments(_database, contractIds, StartAnalysisDate, EndAnalysisDate);
                    break;
                case AnalysisType.DBE_Expenditure_Per_Contract_Type:
                    contractIds = _contractTypes[ContractType];
                    payments = DataProvider.GetDbePayments(_database, contractIds, StartAnalysisDate, EndAnalysisDate);
                    break;
                case AnalysisType.DBE_Expenditure_Per_County:
                    contractIds = DataProvider.GetContractIdsOfCounty(_database, County, StatusFilter);
                    payments = DataProvider.GetDbePayments(_database, contractIds, StartAnalysisDate, EndAnalysisDate);
                    break;
                case AnalysisType.DBE_Expenditure_Per_Division:
                    contractIds = DataProvider.GetContractIdsOfDivision(_database, Division, StatusFilter);
                    payments = DataProvider.GetDbePayments(_database, contractIds, StartAnalysisDate, EndAnalysisDate);
                    break;
                case AnalysisType.DBE_Expenditure_Per_Contract:
                    contractIds = DataProvider.GetContractIdsOfContract(_database, ContractId, StatusFilter);
                    payments = DataProvider.GetDbePayments(_database, contractIds, StartAnalysisDate, EndAnalysisDate);
                    break;
                // The item cases use the contract id list only as an existence check under
                // StatusFilter. The payments themselves are the item payments of ContractId,
                // limited to ItemNumber in the single item case.
                case AnalysisType.DBE_Expenditure_Per_Contract_Item:
                    contractIds = DataProvider.GetContractIdsOfContract(_database, ContractId, StatusFilter);
                    // If StatusFilter excludes the contract, payments stay empty and the race
                    // figures below sum over no contracts.
                    if (contractIds.Count > 0)
                        payments = DataProvider.GetDbeItemPaymentsPerContract(_database, StartAnalysisDate, EndAnalysisDate, ContractId, new List<int>() { ItemNumber });
                    break;
                case AnalysisType.DBE_Expenditure_Per_Contract_Items:
                    contractIds = DataProvider.GetContractIdsOfContract(_database, ContractId, StatusFilter);
                    if (contractIds.Count > 0)
                        payments = DataProvider.GetDbeItemPaymentsPerContract(_database, StartAnalysisDate, EndAnalysisDate, ContractId);
                    break;
            }

            // Race conscious figures are added up over every selected contract with the
            // ContractDbePayment + operator. They are then stored in the fields that GetParameters
            // writes into saved reports.
            ContractDbePayment raceConsious = new ContractDbePayment();
            foreach (int contractId in contractIds)
            {
                raceConsious += DataProvider.GetContractRaceConscious(_database, contractId, StartAnalysisDate, EndAnalysisDate);
            }
            _raceConsious = raceConsious.RaceConscious;
            _raceNeutral = raceConsious.RaceNeutral;
            _missingRaceConsious = raceConsious.MissingRaceConscious;

            return payments;
        }

        /// <summary>
        /// Buckets dated payments by SumMethod. Each bucket is keyed by its first day in UTC and
        /// holds the sum of every payment that falls in it. Output keys appear in the order in
        /// which each bucket is first met while enumerating payments.
        /// </summary>
        private Dictionary<DateTime, double> SumPayments(Dictionary<DateTime, double> payments)
        {
            Dictionary<DateTime, double> sumPayments = new Dictionary<DateTime, double>();
            DateTime transformedDate;

            switch (SumMethod)
            {
                // i.e. 1-15 Jan -> 1 Jan, 16-31 Jan -> 16 Jan
                case SumMethod.Two_Weeks:
                    foreach (DateTime key in payments.Keys)
                    {
                        // Half the month is rounded down. In a leap year, February has 29 / 2 =
                        // 14, so days 1 to 14 go to the 1st and days 15 to 29 go to the 15th.
                        int halfMonthDays = DateTime.DaysInMonth(key.Year, key.Month) / 2;

                        if (key.Day <= halfMonthDays)
                        {
                            transformedDate = new DateTime(key.Year, key.Month, 1, 0, 0, 0, DateTimeKind.Utc);
                        }
                        else
                        {
                            transformedDate = new DateTime(key.Year, key.Month, halfMonthDays + 1, 0, 0, 0, DateTimeKind.Utc);
                        }

                        if (sumPayments.ContainsKey(transformedDate))
                        {
                            sumPayments[transformedDate] += payments[key];
                        }
                        else
                        {
                            sumPayments.Add(transformedDate, payments[key]);
                        }
                    }
                    break;

                // i.e. 3-21 Jan -> 1 Jan, 1-28 Feb -> 1 Jan, ... , 1-30 Sep -> 1 Jul, 1-10 Oct -> 1 Oct
                case SumMethod.Three_Months:
                    foreach (DateTime key in payments.Keys)
                    {
                        int month = key.Month;
                        // Each quarter maps to its first month, so May 2021 becomes 1 April 2021.
                        if (month >= 1 && month <= 3)
                        {
                            transformedDate = new DateTime(key.Year, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                        }
                        else if (month >= 4 && month <= 6)
                        {
                            transformedDate = new DateTime(key.Year, 4, 1, 0, 0, 0, DateTimeKind.Utc);
                        }
                        else if (month >= 7 && month <= 9)
                        {
                            transformedDate = new DateTime(key.Year, 7, 1, 0, 0, 0, DateTimeKind.Utc);
                        }
                        else
                        {
                            transformedDate = new DateTime(key.Year, 10, 1, 0, 0, 0, DateTimeKind.Utc);
                        }

                        if (sumPayments.ContainsKey(transformedDate))
                        {
                            sumPayments[transformedDate] += payments[key];
                        }
                        else
                        {
                            sumPayments.Add(transformedDate, payments[key]);
                        }
                    }
                    break;

                // i.e. 3-21 Jan -> 1 Jan, 1-28 Feb -> 1 Jan, ... , 1-25 Jun -> 1 Jan, 1-10 Jul -> 1 Jul
                case SumMethod.Six_Months:
                    foreach (DateTime key in payments.Keys)
                    {
                        int month = key.Month;
                        if (month >= 1 && month <= 6)
                        {
                            transformedDate = new DateTime(key.Year, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                        }
                        else
                        {
                            transformedDate = new DateTime(key.Year, 7, 1, 0, 0, 0, DateTimeKind.Utc);
                        }

                        if (sumPayments.ContainsKey(transformedDate))
                        {
                            sumPayments[transformedDate] += payments[key];
                        }
                        else
                        {
                            sumPayments.Add(transformedDate, payments[key]);
                        }
                    }
                    break;

                // i.e. 3-21 Jan -> 1 Jan, 1-28 Feb -> 1 Jan, ... , 1-30 Dec -> 1 Jan
                case SumMethod.One_Year:
                    foreach (DateTime key in payments.Keys)
                    {
                        transformedDate = new DateTime(key.Year, 1, 1, 0, 0, 0, DateTimeKind.Utc);

                        if (sumPayments.ContainsKey(transformedDate))
                        {
                            sumPayments[transformedDate] += payments[key];
                        }
                        else
                        {
                            sumPayments.Add(transformedDate, payments[key]);
                        }
                    }
                    break;
                // Collapses everything into one bucket keyed by 1 January of the year of the first
                // enumerated payment, so that key carries no other meaning. Empty input gives an
                // empty result, which the binders treat as zero expenditure.
                case SumMethod.All:
                    if (payments.Count > 0)
                    {
                        var firstDateKey = payments.Keys.First();
                        transformedDate = new DateTime(firstDateKey.Year, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                        foreach (var key in payments.Keys)
                        {
                            if (sumPayments.ContainsKey(transformedDate))
                            {
                                sumPayments[transformedDate] += payments[key];
                            }
                            else
                            {
                                sumPayments.Add(transformedDate, payments[key]);
                            }
                        }
                    }
                    break;

            }

            return sumPayments;
        }

        /// <summary>
        /// Splits dated values into years that begin on day 1 of StartMonth. With StartMonth 7,
        /// 2021-03-01 goes under 2020-07-01 and 2021-08-01 goes under 2021-07-01. Inner
        /// dictionaries keep the input key order, and duplicate keys cannot occur because the input
        /// keys are already unique.
        /// </summary>
        private Dictionary<DateTime, Dictionary<DateTime, double>> GroupByYear(Dictionary<DateTime, double> data)
        {
            DateTime startMonthDate;
            Dictionary<DateTime, Dictionary<DateTime, double>> groupedData = new Dictionary<DateTime, Dictionary<DateTime, double>>();

            foreach (DateTime key in data.Keys)
            {
                if (key.Month < StartMonth)
                {
                    startMonthDate = new DateTime(key.Year - 1, StartMonth, 1, 0, 0, 0, DateTimeKind.Utc);
                }
                else
                {
                    startMonthDate = new DateTime(key.Year, StartMonth, 1, 0, 0, 0, DateTimeKind.Utc);
                }

                if (groupedData.ContainsKey(startMonthDate))
                    groupedData[startMonthDate].Add(key, data[key]);
                else
                    groupedData.Add(startMonthDate, new Dictionary<DateTime, double>() { { key, data[key] } });
            }

            return groupedData;
        }

        /// <summary>
        /// Produces running totals that restart at each group and are keyed by the original dates.
        /// Example: a group holding 100, 50 and 25 yields 100, 150 and 175. Add would throw if one
        /// date sat in two groups, which GroupByYear output never produces.
        /// </summary>
        private Dictionary<DateTime, double> Accumulate(Dictionary<DateTime, Dictionary<DateTime, double>> data)
        {
            double sum = 0;
            Dictionary<DateTime, double> accumulatedData = new Dictionary<DateTime, double>();

            foreach (DateTime startDate in data.Keys)
            {
                sum = 0;
                foreach (DateTime date in data[startDate].Keys)
                {
                    sum += data[startDate][date];
                    accumulatedData.Add(date, sum);
                }
            }

            return accumulatedData;
        }

        /// <summary>
        /// For each StartMonth year, asks DataProvider for the DBE amount over that year, from the
        /// start date through the day before the next start. That same value goes to every date of
        /// the year, so the series forms one step per year. Example: a start of 2020-07-01 queries
        /// 2020-07-01 to 2021-06-30. With SumMethod.All, the whole date range is queried instead.
        /// </summary>
        private Dictionary<DateTime, double> GetDbeAmount(Dictionary<DateTime, Dictionary<DateTime, double>> data)
        {
            Dictionary<DateTime, double> dbeAmountData = new Dictionary<DateTime, double>();
            double dbeAmount = 0;

            // The single item analysis has no DBE amount series. The empty result later removes
            // the DBE Amount column and leaves that series without values.
            if (AnalysisType == AnalysisType.DBE_Expenditure_Per_Contract_Item)
                return dbeAmountData;

            foreach (DateTime startDate in data.Keys)
            {
                // Each analysis type queries the amount with the same filter value that selected
                // its contracts. Types without a case get 0.
                switch (AnalysisType)
                {
                    case AnalysisType.Total_DBE_Expenditure:
                        dbeAmount = SumMethod != SumMethod.All ? DataProvider.GetTotalDbeAmountDailyBasis(_database, startDate, startDate.AddYears(1).AddDays(-1)) : DataProvider.GetTotalDbeAmountDailyBasis(_database, DateTime.MinValue, DateTime.MaxValue.Date);
                        break;

                    case AnalysisType.DBE_Expenditure_Per_Prime_Vendor:
                        dbeAmount = SumMethod != SumMethod.All ? DataProvider.GetTotalDbeAmountPerPrimeVendorDailyBasis(_database, startDate, startDate.AddYears(1).AddDays(-1), PrimeVendorId) : DataProvider.GetTotalDbeAmountPerPrimeVendorDailyBasis(_database, DateTime.MinValue, DateTime.MaxValue.Date, PrimeVendorId);
                        break;

                    case AnalysisType.DBE_Expenditure_Per_Prime_Vendor_Per_Contracts:
                        dbeAmount = SumMethod != SumMethod.All ? DataProvider.GetTotalDbeAmountPerPrimeVendorDailyBasis(_database, startDate, startDate.AddYears(1).AddDays(-1), PrimeVendorId) : DataProvider.GetTotalDbeAmountPerPrimeVendorDailyBasis(_database, DateTime.MinValue, DateTime.MaxValue.Date, PrimeVendorId);
                        break;

                    case AnalysisType.DBE_Expenditure_Per_Category:
                        dbeAmount = SumMethod != SumMethod.All ? DataProvider.GetTotalDbeAmountPerCategoryGroupDailyBasis(_database, startDate, startDate.AddYears(1).AddDays(-1), CategoryGroup) : DataProvider.GetTotalDbeAmountPerCategoryGroupDailyBasis(_database, DateTime.MinValue, DateTime.MaxValue.Date, CategoryGroup);
                        break;

                    case AnalysisType.DBE_Expenditure_Per_Contract_Type:
                        dbeAmount = SumMethod != SumMethod.All ? DataProvider.GetTotalDbeAmountPerContractsDailyBasis(_database, startDate, startDate.AddYears(1).AddDays(-1), _contractTypes[ContractType]) : DataProvider.GetTotalDbeAmountPerContractsDailyBasis(_database, DateTime.MinValue, DateTime.MaxValue.Date, _contractTypes[ContractType]);
                        break;

                    case AnalysisType.DBE_Expenditure_Per_County:
                        dbeAmount = SumMethod != SumMethod.All ? DataProvider.GetTotalDbeAmountPerCountyDailyBasis(_database, startDate, startDate.AddYears(1).AddDays(-1), County) : DataProvider.GetTotalDbeAmountPerCountyDailyBasis(_database, DateTime.MinValue, DateTime.MaxValue.Date, County);
                        break;

                    case AnalysisType.DBE_Expenditure_Per_Division:
                        dbeAmount = SumMethod != SumMethod.All ? DataProvider.GetTotalDbeAmountPerDivisionDailyBasis(_database, startDate, startDate.AddYears(1).AddDays(-1), Division) : DataProvider.GetTotalDbeAmountPerDivisionDailyBasis(_database, DateTime.MinValue, DateTime.MaxValue.Date, Division);
                        break;

                    case AnalysisType.DBE_Expenditure_Per_Contract:
                    case AnalysisType.DBE_Expenditure_Per_Contract_Items:
                        dbeAmount = SumMethod != SumMethod.All ? DataProvider.GetTotalDbeAmountPerContractDailyBasis(_database, startDate, startDate.AddYears(1).AddDays(-1), ContractId) : DataProvider.GetTotalDbeAmountPerContractDailyBasis(_database, DateTime.MinValue, DateTime.MaxValue.Date, ContractId);
                        break;

                    default:
                        dbeAmount = 0;
                        break;
                }

                foreach (DateTime date in data[startDate].Keys)
                {
                    dbeAmountData.Add(date, dbeAmount);
                }
            }

            return dbeAmountData;
        }

        /// <summary>
        /// Writes a single expenditure series into Result and _report. SumMethod.All becomes a
        /// solid gauge of expenditure against the DBE amount, with one report row. Any other method
        /// becomes a column chart for yearly buckets or a line chart otherwise, with one report row
        /// per bucket. Rows are matched to dbeData by position, so both dictionaries must list the
        /// same dates in the same order.
        /// </summary>
        private void BindDbeExpenditureXYValues(Dictionary<DateTime, double> data, Dictionary<DateTime, double> dbeData)
        {
            // The DBE Amount column is present only when a DBE amount series exists, which happens
            // only with accumulation.
            List<string> header = GetDbeExpenditureReportHeader(dbeData.Count > 0);

            // Add report headers.
            foreach (string item in header)
            {
                _report.Columns.Add(item);
            }

            if (SumMethod == SumMethod.All)
            {
                Result.ChartType = ChartType.SolidGauge;

                // Under All, data holds a single bucket, and its value is compared with the first
                // DBE amount entry.
                double expenditure = data.Count > 0 ? data.First().Value : 0;
                double dbeExpenditure = dbeData.Count > 0 ? dbeData.First().Value : 0;
                // The ratio is expenditure over DBE amount, set to 0 when the amount is 0. So
                // 30,000 spent against an amount of 120,000 reports 25%.
                double percentage = dbeExpenditure == 0 ? 0 : expenditure / dbeExpenditure;

                Result.SolidGauge.From = 0;
                Result.SolidGauge.To = dbeExpenditure;
                Result.SolidGauge.Value = expenditure;

                // Values are formatted here, so the report stores display text rather than
                // numbers.
                _report.Rows.Add(expenditure.ToString("N"), dbeExpenditure.ToString("N"), percentage.ToString("P"));
            }
            else
            {
                // Form the times series DbeExpenditure data.
                Result.Cartesian.AxisYData.Add(new AnalysisResult.AxisY("Expenditure",
                    new List<AnalysisResult.YTitleValues>() {
                            new AnalysisResult.YTitleValues("DBE Amount", dbeData.Count > 0 ? dbeData.Values.ToList() : new List<double>()),
                            new AnalysisResult.YTitleValues("Expenditure", data.Count > 0 ? data.Values.ToList() : new List<double>())
                    },
                    (value) => value.ToString("C")));

                // Choose the best chart type and axis title.
                if (SumMethod == SumMethod.One_Year)
                {
                    // Yearly buckets are labelled by year only. Two-week buckets need the full
                    // date because two of them share each month. Other buckets show month and
                    // year.
                    Result.ChartType = ChartType.Cartesian_Column;
                    Result.Cartesian.AxisX.Title = "Year";
                    Result.Cartesian.AxisX.Labels = data.Keys.Select(d => d.Year.ToString()).ToList();
                }
                else if (SumMethod == SumMethod.Two_Weeks)
                {
                    Result.ChartType = ChartType.Cartesian_Line;
                    Result.Cartesian.AxisX.Title = "Date";
                    Result.Cartesian.AxisX.Labels = data.Keys.Select(d => d.ToString("yyyy-MM-dd")).ToList();
                }
                else
                {
                    Result.ChartType = ChartType.Cartesian_Line;
                    Result.Cartesian.AxisX.Title = "Date";
                    Result.Cartesian.AxisX.Labels = data.Keys.Select(d => d.ToString("MMM yyyy")).ToList();
                }

                // Add report data.
                if (dbeData.Count > 0)
                {
                    // Rows follow the axis labels, which come from data's keys, and take the i-th
                    // entries of data and dbeData by position.
                    for (int i = 0; i < Result.Cartesian.AxisX.Labels.Count; i++)
                    {
                        _report.Rows.Add(Result.Cartesian.AxisX.Labels[i], data.ElementAt(i).Value.ToString("N"), dbeData.ElementAt(i).Value.ToString("N"));
                    }
                }
                else
                {
                    for (int i = 0; i < Result.Cartesian.AxisX.Labels.Count; i++)
                    {
                        _report.Rows.Add(Result.Cartesian.AxisX.Labels[i], data.ElementAt(i).Value.ToString("N"));
                    }
                }
            }
        }

        /// <summary>
        /// Multi-series counterpart of BindDbeExpenditureXYValues. It returns with nothing bound
        /// when the prime vendor has no contracts, so the report stays empty and CanSave is false.
        /// Every contract series is read using the date keys of the first one, in the same order,
        /// which the padding in GetMultipleDbeExpenditure arranges.
        /// </summary>
        private void BindMultipleDbeExpenditureXYValues(Dictionary<string, Dictionary<DateTime, double>> data, Dictionary<DateTime, double> dbeData)
        {
            if (data.Count == 0)
                return;

            // The header gets one expenditure column per contract id, in the same descending total
            // order as data.
            List<string> header = GetDbeExpenditureReportHeader(dbeData.Count > 0, data.Keys.ToList());

            // Add report headers.
            foreach (string item in header)
            {
                _report.Columns.Add(item);
            }

            if (SumMethod == SumMethod.All)
            {
                Result.ChartType = ChartType.SolidGauge;

                // Under All, the gauge value is the sum of every contract's buckets, not just the
                // first entry.
                double expenditure = data.Count > 0 ? data.Sum(v => v.Value.Sum(vv => vv.Value)) : 0;
                double dbeExpenditure = dbeData.Count > 0 ? dbeData.First().Value : 0;
                double percentage = dbeExpenditure == 0 ? 0 : expenditure / dbeExpenditure;

                Result.SolidGauge.From = 0;
                Result.SolidGauge.To = dbeExpenditure;
                Result.SolidGauge.Value = expenditure;

                _report.Rows.Add(expenditure.ToString("N"), dbeExpenditure.ToString("N"), percentage.ToString("P"));
            }
            else
            {
                // For the chart only, more than three contracts are reduced to the three largest
                // plus a Rest series. Rest sums the remaining contracts on each date. The report
                // rows below still list every contract separately.
                Dictionary<string, Dictionary<DateTime, double>> dataForLegends = new Dictionary<string, Dictionary<DateTime, double>>();
                if (data.Count > 3)
                {
                    dataForLegends.Add(data.ElementAt(0).Key, data.ElementAt(0).Value);
                    dataForLegends.Add(data.ElementAt(1).Key, data.ElementAt(1).Value);
                    dataForLegends.Add(data.ElementAt(2).Key, data.ElementAt(2).Value);
                    // Rest starts as zeros on the first contract's date keys, and each remaining
                    // contract is then added date by date.
                    dataForLegends.Add("Rest", data.ElementAt(0).Value.Keys.ToDictionary(k => k, v => 0.0));
                    for (int i = 3; i < data.Count(); i++)
                    {
                        KeyValuePair<string, Dictionary<DateTime, double>> values = data.ElementAt(i);
                        foreach (var date in values.Value.Keys)
                        {
                            dataForLegends["Rest"][date] += data.ElementAt(i).Value[date];
                        }
                    }
                }
                else
                {
                    // With three or fewer contracts, each contract gets its own series.
                    dataForLegends = data;
                }

                List<AnalysisResult.YTitleValues> valuesList = new List<AnalysisResult.YTitleValues>();
                // DBE Amount is always the first series, even when its list is empty.
                valuesList.Add(new AnalysisResult.YTitleValues("DBE Amount", dbeData.Count > 0 ? dbeData.Values.ToList() : new List<double>()));

                foreach (var key in dataForLegends.Keys)
                {
                    valuesList.Add(new AnalysisResult.YTitleValues(key, dataForLegends[key].Values.ToList()));
                }
                // Form the times series DbeExpenditure data.
                Result.Cartesian.AxisYData.Add(new AnalysisResult.AxisY("Expenditure", valuesList, (value) => value.ToString("C")));

                // Choose the best chart type and axis title.
                if (SumMethod == SumMethod.One_Year)
                {
                    Result.ChartType = ChartType.Cartesian_Column;
                    Result.Cartesian.AxisX.Title = "Year";
                    // Axis labels come from the dates of the first contract, which is the largest
                    // one.
                    Result.Cartesian.AxisX.Labels = data.First().Value.Keys.Select(d => d.Year.ToString()).ToList();
                }
                else if (SumMethod == SumMethod.Two_Weeks)
                {
                    Result.ChartType = ChartType.Cartesian_Line;
                    Result.Cartesian.AxisX.Title = "Date";
                    Result.Cartesian.AxisX.Labels = data.First().Value.Keys.Select(d => d.ToString("yyyy-MM-dd")).ToList();
                }
                else
                {
                    Result.ChartType = ChartType.Cartesian_Line;
                    Result.Cartesian.AxisX.Title = "Date";
                    Result.Cartesian.AxisX.Labels = data.First().Value.Keys.Select(d => d.ToString("MMM yyyy")).ToList();
                }

                // Add report data.
                bool dbeDataExist = dbeData.Count > 0;
                // Each row is built as a string array so its width can follow the number of
                // contracts. The columns are the label, one per contract, then DBE Amount when
                // present, which matches the header order.
                for (int i = 0; i < Result.Cartesian.AxisX.Labels.Count; i++)
                {
                    List<string> rowItemArray = new List<string>();
                    rowItemArray.Add(Result.Cartesian.AxisX.Labels[i]);
                    foreach (var key in data.Keys)
                    {
                        rowItemArray.Add(data[key].ElementAt(i).Value.ToString("N"));
                    }
                    if (dbeDataExist)
                        rowItemArray.Add(dbeData.ElementAt(i).Value.ToString("N"));

                    DataRow row = _report.NewRow();
                    row.ItemArray = rowItemArray.ToArray();
                    _report.Rows.Add(row);
                }
            }
        }

        /// <summary>
        /// Builds column names that match the row layouts of both binders. For dated sums, the
        /// first column is Year or Date, followed by one expenditure column (or one per entry in
        /// multipleItems), then DBE Amount if requested. SumMethod.All ignores both arguments and
        /// always gives the three gauge columns.
        /// </summary>
        private List<string> GetDbeExpenditureReportHeader(bool showDbeAmount, List<string> multipleItems = null)
        {
            List<string> header = new List<string>();
            switch (SumMethod)
            {
                case SumMethod.Two_Weeks:
                case SumMethod.Three_Months:
                case SumMethod.Six_Months:
                case SumMethod.One_Year:
                    header.Add(SumMethod == SumMethod.One_Year ? "Year" : "Date");
                    if (multipleItems == null)
                    {
                        header.Add("Expenditure");
                    }
                    else
                    {
                        foreach (string item in multipleItems)
                        {
                            header.Add(item + " Expenditure");
                        }
                    }
                    if (showDbeAmount)
                        header.Add("DBE Amount");
                    break;

                case SumMethod.All:
                    header.Add("Expenditure");
                    header.Add("DBE Amount");
                    header.Add("Percentage");
                    break;
            }

            return header;
        }

        /// <summary>
        /// Ranks references such as vendors, counties or items by payment, or by count for
        /// categories. The report lists every entry in the order GetPaymentsWithReference returns
        /// them. The pie keeps the first NUMBER_OF_TOP_ITEMS entries and merges the others into a
        /// Rest slice, so 12 entries give 8 slices plus a Rest slice summing the other 4.
        /// </summary>
        private void GetTopByDbeExpenditure()
        {
            Dictionary<string, double> topResult = GetPaymentsWithReference();

            Dictionary<string, double> pieData = new Dictionary<string, double>();

            _report.Columns.Add("ID");
            _report.Columns.Add("Expenditure");

            foreach (var item in topResult.Keys)
            {
                _report.Rows.Add(item, topResult[item].ToString("N"));
            }

            foreach (var item in topResult.Keys.Take(NUMBER_OF_TOP_ITEMS))
                pieData.Add(item, topResult[item]);

            if (topResult.Count > NUMBER_OF_TOP_ITEMS)
            {
                pieData.Add("Rest", topResult.Skip(NUMBER_OF_TOP_ITEMS).Sum(s => s.Value));
            }

            Result.ChartType = ChartType.Pie;
            foreach (var item in pieData.Keys)
            {
                // The category ranking counts contracts rather than money, so it uses the count
                // label instead of the currency label.
                Result.Pie.Data.Add(new AnalysisResult.PieData()
                {
                    Title = item,
                    Value = pieData[item],
                    DataLabels = true,
                    LabelPoint = AnalysisType == AnalysisType.Top_Category_Based_on_Frequency_in_Contracts ? _labelCountPoint : _labelExpenditurePoint
                });
            }
        }

        /// <summary>
        /// Returns a title-to-value map for the chosen ranking. All cases except the DBE
        /// subcontractor and item rankings pass the DataProvider result through unchanged.
        /// </summary>
        private Dictionary<string, double> GetPaymentsWithReference()
        {
            Dictionary<string, double> result = new Dictionary<string, double>();
            switch (AnalysisType)
            {
                case AnalysisType.Top_Prime_Vendor_Based_on_DBE_Expenditure:
                    result = DataProvider.GetPrimeVendorsByDbePayments(_database, StartAnalysisDate, EndAnalysisDate);
                    break;

                case AnalysisType.Top_DBE_Subcontractor_Based_on_DBE_Expenditure:
                    // Vendor ids with a known name are shown as the name followed by the id in
                    // brackets, so two vendors sharing a name still get distinct keys. Ids without
                    // a name stay bare.
                    var vendorsAndNames = DataProvider.GetDbeVendorIdsAndNames(_database);
                    var vendors = DataProvider.GetDbeVendorsByDbePayments(_database, StartAnalysisDate, EndAnalysisDate);
                    foreach (string vendorId in vendors.Keys)
                    {
                        if (vendorsAndNames.ContainsKey(vendorId))
                            result.Add(vendorsAndNames[vendorId] + " (" + vendorId + ")", vendors[vendorId]);
                        else
                            result.Add(vendorId, vendors[vendorId]);
                    }
                    break;

                case AnalysisType.Top_Category_Based_on_Frequency_in_Contracts:
                    result = DataProvider.GetCategoriesGroupCount(_database, StartAnalysisDate, EndAnalysisDate);
                    break;

                case AnalysisType.Top_Contract_Type_Based_on_DBE_Expenditure:
                    result = DataProvider.GetContractTypesByDbePayments(_database, StartAnalysisDate, EndAnalysisDate, _contractTypes);
                    break;

                case AnalysisType.Top_County_Based_on_DBE_Expenditure:
                    result = DataProvider.GetCountiesByDbePayments(_database, StartAnalysisDate, EndAnalysisDate);
                    break;

                case AnalysisType.Top_Division_Based_on_DBE_Expenditure:
                    result = DataProvider.GetDivisionsByDbePayments(_database, StartAnalysisDate, EndAnalysisDate);
                    break;

                case AnalysisType.Top_Contract_Based_on_DBE_Expenditure:
                    result = DataProvider.GetContractsByDbePayments(_database, StartAnalysisDate, EndAnalysisDate);
                    break;

                case AnalysisType.Top_Item_Based_on_DBE_Expenditure:
                    // Items are ranked across all contracts whatever StatusFilter says. Item
                    // totals from each contract are merged by item key. sum counts the
                    // per-contract entries before merging, so the console line can compare that
                    // number with the number of distinct items.
                    List<int> allContractIds = DataProvider.GetContractIds(_database, ContractStatusFilter.All);
                    int sum = 0;
                    foreach (int contractId in allContractIds)
                    {
                        Dictionary<string, double> itemPayments = DataProvider.GetContractItemsByDbePayments(_database, StartAnalysisDate, EndAnalysisDate, contractId);
                        sum += itemPayments.Count;
                        foreach (string key in itemPayments.Keys)
                        {
                            if (result.ContainsKey(key))
                                result[key] += itemPayments[key];
                            else
                                result.Add(key, itemPayments[key]);
                        }
                    }

                    Console.WriteLine("items: " + sum + ", distinct items: " + result.Count);

                    // Sort items.
                    result = result.OrderByDescending(d => d.Value).ToDictionary(k => k.Key, v => v.Value);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Counts DBE vendors per state or per Oklahoma county and shows them as a horizontal bar
        /// chart. The report keeps every region. The chart keeps the first five states plus Rest,
        /// or every county with at least two vendors, folding counties with fewer than two vendors
        /// into Rest.
        /// </summary>
        private void GetDbeVendorDistribution()
        {
            Dictionary<string, int> dbeVendorDistData = GetCounts();

            Dictionary<string, int> filteredData = new Dictionary<string, int>();

            _report.Columns.Add(AnalysisType == AnalysisType.DBE_Vendors_Distribution_Per_State ? "State" : "County");
            _report.Columns.Add("Number of DBE Vendors");

            foreach (string item in dbeVendorDistData.Keys)
            {
                _report.Rows.Add(item, dbeVendorDistData[item]);
            }

            if (AnalysisType == AnalysisType.DBE_Vendors_Distribution_Per_State)
            {
                // Filter number of states.
                foreach (var item in dbeVendorDistData.Keys.Take(5))
                {
                    filteredData.Add(item, dbeVendorDistData[item]);
                }
                if (dbeVendorDistData.Count > 5)
                {
                    filteredData.Add("Rest", dbeVendorDistData.Skip(5).Sum(s => s.Value));
                }
            }
            else if (AnalysisType == AnalysisType.DBE_Vendors_Distribution_Per_Oklahoma_Counties)
            {
                foreach (var item in dbeVendorDistData.Keys)
                {
                    if (dbeVendorDistData[item] < 2)
                    {
                        if (filteredData.ContainsKey("Rest"))
                            filteredData["Rest"] += dbeVendorDistData[item];
                        else
                            filteredData.Add("Rest", dbeVendorDistData[item]);
                    }
                    else
                    {
                        filteredData.Add(item, dbeVendorDistData[item]);
                    }
                }
            }

            // Values and labels are reversed together, which keeps each bar paired with its label
            // while flipping the drawing order.
            Result.ChartType = ChartType.Cartesian_Row;
            // Each bar label shows the count and that count's share of all DBE vendors counted in
            // Init, so 30 out of 600 vendors reads as 30 with 5 percent.
            Result.Cartesian.AxisYData.Add(new AnalysisResult.AxisY()
            {
                Title = "Count",
                LabelFormatter = (labelPoint) => Math.Round(labelPoint).ToString(),
                Values = new List<AnalysisResult.YTitleValues>() { new AnalysisResult.YTitleValues() { Title = "DBE Vendor Dist", Values = filteredData.Values.Reverse().Select(v => (double)v).ToList(), DataLabels = true, LabelPoint = (chartPoint) => string.Format("{0} ({1:P})", Math.Round(chartPoint.X).ToString(), chartPoint.X / _numberOfDbeVendors) } }
            });
            Result.Cartesian.AxisX.Title = AnalysisType == AnalysisType.DBE_Vendors_Distribution_Per_State ? "State" : "County";
            Result.Cartesian.AxisX.Labels = filteredData.Keys.Reverse().ToList();
        }

        /// <summary>
        /// In the county case, each vendor city is matched case-insensitively against the loaded
        /// city table and counted under its county. Cities not found in the table are only written
        /// to the console. The county counts are then sorted largest first, which the Rest folding
        /// in the chart follows.
        /// </summary>
        private Dictionary<string, int> GetCounts()
        {
            Dictionary<string, int> result = new Dictionary<string, int>();
            switch (AnalysisType)
            {
                case AnalysisType.DBE_Vendors_Distribution_Per_State:
                    result = DataProvider.GetDbeVendorsByState(_database);
                    break;

                case AnalysisType.DBE_Vendors_Distribution_Per_Oklahoma_Counties:
                    var cities = DataProvider.GetDbeVendorsCities(_database, "OK");
                    foreach (var city in cities)
                    {
                        // Both sides are lowercased for the comparison. The table's own spelling
                        // is returned and then used as the lookup key.
                        string foundCity = _oklahomaCities.Keys.FirstOrDefault(o => o.ToLower() == city.ToLower());

                        if (foundCity == null)
                            Console.WriteLine("city that does not match: " + city);

                        if (foundCity != null)
                        {
                            if (result.ContainsKey(_oklahomaCities[foundCity]))
                                result[_oklahomaCities[foundCity]] += 1;
                            else
                                result.Add(_oklahomaCities[foundCity], 1);
                        }
                    }
                    // Sort counties.
                    result = result.OrderByDescending(r => r.Value).ToDictionary(k => k.Key, v => v.Value);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Splits all DBE vendors into those whose id also appears among prime vendor ids and the
        /// rest. The count walks primeVendorIds and checks each id against dbeIds with a linear
        /// Contains. With unique ids, 40 matches out of 200 vendors gives 20% as prime and 160
        /// (80%) as subcontract only.
        /// </summary>
        private void GetDbeVendorsAsPrimeVendor()
        {
            List<string> primeVendorIds = DataProvider.GetAllPrimeVendorIds(_database);
            List<string> dbeIds = DataProvider.GetDbeIds(_database);
            // Writes the matching ids to the console; this has no effect on the result.
            Console.WriteLine("DBE IDs acted as Prime:\r\n" + string.Join("\r\n", primeVendorIds.FindAll(p => dbeIds.Contains(p))));
            int numberOfDbeVendorsActedAsPrimeVendor = primeVendorIds.Count(p => dbeIds.Contains(p));
            int totalDbeVendors = dbeIds.Count;

            _report.Columns.Add("Number of DBE Vendors Acted as Prime Vendor");
            _report.Columns.Add("DBE as Prime Vendor Percentage %");
            _report.Columns.Add("Number of DBE Vendors Acted as Subcontract Vendor");
            _report.Columns.Add("DBE as Subcontract Vendor Percentage %");
            _report.Columns.Add("Number of Total DBE Vendors");
            // The row values follow the five columns above, and both percentages divide by the
            // total DBE vendor count as a double.
            _report.Rows.Add(numberOfDbeVendorsActedAsPrimeVendor, ((double) numberOfDbeVendorsActedAsPrimeVendor / totalDbeVendors).ToString("P"),
                totalDbeVendors - numberOfDbeVendorsActedAsPrimeVendor, ((double) (totalDbeVendors - numberOfDbeVendorsActedAsPrimeVendor) / totalDbeVendors).ToString("P"),
                totalDbeVendors);

            Result.ChartType = ChartType.Pie;
            Result.Pie.Data.Add(new AnalysisResult.PieData() { Title = "As Prime Vendor", Value = numberOfDbeVendorsActedAsPrimeVendor, DataLabels = true, LabelPoint = _labelCountPoint });
            Result.Pie.Data.Add(new AnalysisResult.PieData() { Title = "As Subcontract Vendor", Value = totalDbeVendors - numberOfDbeVendorsActedAsPrimeVendor, DataLabels = true, LabelPoint = _labelCountPoint });
        }

        /// <summary>
        /// Compares a DBE vendor's work inside its home county with its work elsewhere. The home
        /// county comes from the vendor's city through the city table. Contracts and payments are
        /// split by comparing their county names with it after trimming and lowercasing. If the
        /// city is not in the table, everything is reported under one N/A County bar.
        /// </summary>
        private void GetDbeVendorCorrelationWithCounty()
        {
            List<double> contractCountData = new List<double>();
            List<double> dbePaymentData = new List<double>();

            string dbeVendorCity = DataProvider.GetDbeVendorCity(_database, DbeVendorId);
            string dbeVendorCounty = "";
            // Needs a non-null city from DataProvider. An unmatched city leaves dbeVendorCounty
            // empty, which selects the N/A branch below.
            string foundCity = _oklahomaCities.Keys.FirstOrDefault(o => o.ToLower() == dbeVendorCity.ToLower());
            if (foundCity != null)
                dbeVendorCounty = _oklahomaCities[foundCity];

            Dictionary<int, string> contracts = DataProvider.GetContractsAndCountiesOfDbeVendor(_database, StartAnalysisDate, EndAnalysisDate, DbeVendorId);
            Dictionary<string, Dictionary<DateTime, double>> payments = DataProvider.GetDbePaymentsForDbeVendorPerCounty(_database, StartAnalysisDate, EndAnalysisDate, DbeVendorId);

            // Total over every county and date. The outside figure is this total minus the home
            // county's part, so 10,000 overall with 4,000 in the home county gives 6,000 outside.
            double allDbePayment = payments.Sum(c => c.Value.Sum(p => p.Value));
            int innerContractCount = 0;
            int outerContractCount;
            double innerDbePayment = 0;
            double outerDbePayment;

            List<string> reportHeader = new List<string>();
            List<string> reportRow = new List<string>();
            reportHeader.Add("DBE Vendor ID");
            reportRow.Add(DbeVendorId);

            Result.ChartType = ChartType.Cartesian_Column;
            Result.Cartesian.AxisX.Title = "County";

            if (dbeVendorCounty != "")
            {
                Result.Cartesian.AxisX.Labels = new List<string>() { "Inside " + dbeVendorCounty, "Outside " + dbeVendorCounty };
                innerContractCount = contracts.Count(c => c.Value.Trim().ToLower() == dbeVendorCounty.Trim().ToLower());
                innerDbePayment = payments.Where(c => c.Key.Trim().ToLower() == dbeVendorCounty.Trim().ToLower()).Sum(c => c.Value.Sum(p => p.Value));
                outerContractCount = contracts.Count - innerContractCount;
                outerDbePayment = allDbePayment - innerDbePayment;

                // Contract counts go into contractCountData and payments into dbePaymentData,
                // which is how each is bound to the matching axis below.
                contractCountData.Add(innerContractCount);
                contractCountData.Add(outerContractCount);
                dbePaymentData.Add(innerDbePayment);
                dbePaymentData.Add(outerDbePayment);

                reportHeader.Add("Inside " + dbeVendorCounty + " (Contracts Count)");
                reportHeader.Add("Inside " + dbeVendorCounty + " (DBE Payments)");
                reportHeader.Add("Outside " + dbeVendorCounty + " (Contracts Count)");
                reportHeader.Add("Outside " + dbeVendorCounty + " (DBE Payments)");

                reportRow.Add(innerContractCount.ToString());
                reportRow.Add(innerDbePayment.ToString("N"));
                reportRow.Add(outerContractCount.ToString());
                reportRow.Add(outerDbePayment.ToString("N"));
            }
            else
            {
                Result.Cartesian.AxisX.Labels = new List<string>() { "N/A County" };
                // innerContractCount and innerDbePayment are still 0 here, so the single bar holds
                // every contract and the whole payment total.
                outerContractCount = contracts.Count - innerContractCount;
                outerDbePayment = allDbePayment - innerDbePayment;

                contractCountData.Add(outerContractCount);
                dbePaymentData.Add(outerDbePayment);

                reportHeader.Add("N/A County (Contracts Count)");
                reportHeader.Add("N/A County (DBE Payments)");

                reportRow.Add(outerContractCount.ToString());
                reportRow.Add(outerDbePayment.ToString("N"));
            }

            // Form the bars Data.
            Result.Cartesian.AxisYData.Add(new AnalysisResult.AxisY()
            {
                Title = "Contract Count",
                LabelFormatter = (labelPoint) => string.Format("{0}", Math.Round(labelPoint).ToString()),
                Values = new List<AnalysisResult.YTitleValues>() { new AnalysisResult.YTitleValues() { Title = "Contract Count", LabelPoint = (chartPoint) => string.Format("{0}", Math.Round(chartPoint.Y).ToString()), Values = contractCountData } }
            });
            // The second axis carries the payment series on its own currency scale at the right,
            // so counts and money are not drawn against one scale.
            Result.Cartesian.AxisYData.Add(new AnalysisResult.AxisY()
            {
                Title = "DBE Payment",
                LabelFormatter = (labelPoint) => string.Format("{0}", labelPoint.ToString("C")),
                Position = LiveCharts.AxisPosition.RightTop,
                Values = new List<AnalysisResult.YTitleValues>() { new AnalysisResult.YTitleValues() { Title = "DBE Payment", LabelPoint = (chartPoint) => string.Format("{0}", chartPoint.Y.ToString("C")), Values = dbePaymentData } }
            });

            // Columns are added only after the row contents are known, because their names include
            // the home county.
            foreach (var item in reportHeader)
            {
                _report.Columns.Add(item);
            }
            DataRow row = _report.NewRow();
            row.ItemArray = reportRow.ToArray();
            _report.Rows.Add(row);
        }

        /// <summary>
        /// For one DBE vendor, DataProvider returns for each contract type a pair of contract count
        /// (Item1) and DBE payment (Item2). Both become column series over the same type labels, on
        /// the left and right axes, and each type becomes one report row.
        /// </summary>
        private void GetDbeVendorCorrelationWithContractType()
        {
            Dictionary<string, Tuple<int, double>> result = DataProvider.GetDbePaymentsAndContractsCountForContractType(_database, StartAnalysisDate, EndAnalysisDate, DbeVendorId, _contractTypes);

            Result.ChartType = ChartType.Cartesian_Column;
            Result.Cartesian.AxisX.Title = "Contract Type";
            Result.Cartesian.AxisX.Labels = result.Keys.ToList();
            Result.Cartesian.AxisYData.Add(new AnalysisResult.AxisY()
            {
                Title = "Contract Count",
                LabelFormatter = (labelPoint) => string.Format("{0}", Math.Round(labelPoint).ToString()),
                Values = new List<AnalysisResult.YTitleValues>() { new AnalysisResult.YTitleValues() { Title = "Contract Count", LabelPoint = (chartPoint) => string.Format("{0}", Math.Round(chartPoint.Y).ToString()), Values = result.Values.Select(v => (double)v.Item1).ToList() } }
            });
            Result.Cartesian.AxisYData.Add(new AnalysisResult.AxisY()
            {
                Title = "DBE Payment",
                LabelFormatter = (labelPoint) => string.Format("{0}", labelPoint.ToString("C")),
                Position = LiveCharts.AxisPosition.RightTop,
                Values = new List<AnalysisResult.YTitleValues>() { new AnalysisResult.YTitleValues() { Title = "DBE Payment", LabelPoint = (chartPoint) => string.Format("{0}", chartPoint.Y.ToString("C")), Values = result.Values.Select(v => v.Item2).ToList() } }
            });

            _report.Columns.Add("DBE Vendor ID");
            _report.Columns.Add("Contract Type");
            _report.Columns.Add("Contracts Count");
            _report.Columns.Add("DBE Payments");

            foreach (var item in result.Keys)
            {
                DataRow row = _report.NewRow();
                row.ItemArray = new object[] { DbeVendorId, item, result[item].Item1.ToString(), result[item].Item2.ToString("N") };
                _report.Rows.Add(row);
            }
        }

        /// <summary>
        /// Same layout as the contract type correlation, but the keys are DBE vendor ids working
        /// under PrimeVendorId, each with its contract count and DBE payment.
        /// </summary>
        private void GetDbeVendorCorrelationWithPrimeVendor()
        {
            Dictionary<string, Tuple<int, double>> result = DataProvider.GetDbePaymentsAndContractsCountForPrimeVendor(_database, StartAnalysisDate, EndAnalysisDate, PrimeVendorId);

            Result.ChartType = ChartType.Cartesian_Column;
            Result.Cartesian.AxisX.Title = "DBE Vendor ID";
            Result.Cartesian.AxisX.Labels = result.Keys.ToList();
            Result.Cartesian.AxisYData.Add(new AnalysisResult.AxisY()
            {
                Title = "Contract Count",
                LabelFormatter = (labelPoint) => string.Format("{0}", Math.Round(labelPoint).ToString()),
                Values = new List<AnalysisResult.YTitleValues>() { new AnalysisResult.YTitleValues() { Title = "Contract Count", LabelPoint = (chartPoint) => string.Format("{0}", Math.Round(chartPoint.Y).ToString()), Values = result.Values.Select(v => (double)v.Item1).ToList() } }
            });
            Result.Cartesian.AxisYData.Add(new AnalysisResult.AxisY()
            {
                Title = "DBE Payment",
                LabelFormatter = (labelPoint) => string.Format("{0}", labelPoint.ToString("C")),
                Position = LiveCharts.AxisPosition.RightTop,
                Values = new List<AnalysisResult.YTitleValues>() { new AnalysisResult.YTitleValues() { Title = "DBE Payment", LabelPoint = (chartPoint) => string.Format("{0}", chartPoint.Y.ToString("C")), Values = result.Values.Select(v => v.Item2).ToList() } }
            });

            _report.Columns.Add("Prime Vendor ID");
            _report.Columns.Add("DBE Vendor ID");
            _report.Columns.Add("Contracts Count");
            _report.Columns.Add("DBE Payments");

            foreach (var item in result.Keys)
            {
                DataRow row = _report.NewRow();
                row.ItemArray = new object[] { PrimeVendorId, item, result[item].Item1.ToString(), result[item].Item2.ToString("N") };
                _report.Rows.Add(row);
            }
        }

        /// <summary>
        /// Fills a county map with DBE item payment totals. Every county from the city table gets
        /// an entry, which is 0 when no contract is recorded for it. Otherwise the
        /// ContractDbePayment results of all its contracts are added together, and the map value is
        /// the sum of every quarter of every year. Unmet race conscious and race neutral amounts
        /// are stored per county alongside.
        /// </summary>
        private void GetDbeItemExpenditurePerCounty()
        {
            Result.ChartType = ChartType.GeoMap;

            // Distinct county names from the city table define the full set of map regions, so a
            // county absent from the table never appears.
            List<string> counties = _oklahomaCities.Values.Distinct().ToList();
            Dictionary<string, List<int>> countyContractIds = DataProvider.GetCountiesAndContractIds(_database);

            foreach (string county in counties)
            {
                // Contract county keys are upper case, so the table's spelling is upper-cased for
                // the lookup while the original spelling keys the map.
                string upperCounty = county.ToUpper();
                if (countyContractIds.ContainsKey(upperCounty))
                {
                    ContractDbePayment payment = new ContractDbePayment();
                    foreach (int contractId in countyContractIds[upperCounty])
                    {
                        payment += GetContractDbeItemPayments(contractId);
                    }
                    Result.GeoMap.Data.Add(county, payment.Data.Sum(d => d.Value.QuarterDbeItemPayment.Sum()));
                    Result.GeoMap.UnmetRaceConscious.Add(county, payment.MissingRaceConscious);
                    Result.GeoMap.RaceNeutral.Add(county, payment.RaceNeutral);
                }
                else
                {
                    Result.GeoMap.Data.Add(county, 0);
                    Result.GeoMap.UnmetRaceConscious.Add(county, 0);
                    Result.GeoMap.RaceNeutral.Add(county, 0);
                }
            }

            _report.Columns.Add("County");
            // Column titles reuse the PayItemFilter names with underscores turned into spaces.
            _report.Columns.Add(PayItemFilter.Total_Pay_Items.ToString().Replace('_', ' '));
            _report.Columns.Add(PayItemFilter.Unmet_Race_Conscious.ToString().Replace('_', ' '));
            _report.Columns.Add(PayItemFilter.Race_Neutral.ToString().Replace('_', ' '));

            // Report rows are sorted by county name, and all three map dictionaries are read with
            // the same county key.
            foreach (var item in Result.GeoMap.Data.Keys.OrderBy(g => g))
            {
                _report.Rows.Add(item, Result.GeoMap.Data[item].ToString("N"), Result.GeoMap.UnmetRaceConscious[item].ToString("N"), Result.GeoMap.RaceNeutral[item].ToString("N"));
            }
        }

        /// <summary>
        /// Returns one contract's item payments, split into race conscious, race neutral and
        /// missing parts and into calendar quarters per year. A contract with no start date and no
        /// payments gives an empty result.
        /// </summary>
        private ContractDbePayment GetContractDbeItemPayments(int contractId)
        {
            ContractDbePayment contractDbePayment = new ContractDbePayment();
            Dictionary<DateTime, double> payments = DataProvider.GetDbeItemPaymentsPerContract(_database, StartAnalysisDate, EndAnalysisDate, contractId);
            DateTime contractStartDate = DataProvider.GetStartDate(_database, contractId);

            if (contractStartDate.Equals(DateTime.MinValue) && payments.Count == 0)
                return contractDbePayment;

            // Get the race conscious and race neutral.
            double dbeAmount = DataProvider.GetTotalDbeAmountPerContractDailyBasis(_database, StartAnalysisDate, EndAnalysisDate, contractId);
            // Comparing the item payment total with the contract's DBE amount decides the split.
            // Up to the amount counts as race conscious, anything above it as race neutral, and
            // any shortfall as missing. Example: items of 120 against an amount of 100 give 100
            // conscious and 20 neutral; items of 80 give 80 conscious and 20 missing.
            double itemsSum = payments.Sum(d => d.Value);
            if (itemsSum == dbeAmount)
            {
                contractDbePayment.RaceConscious = itemsSum;
            }
            else if (itemsSum > dbeAmount)
            {
                contractDbePayment.RaceConscious = dbeAmount;
                contractDbePayment.RaceNeutral = itemsSum - dbeAmount;
            }
            else
            {
                contractDbePayment.RaceConscious = itemsSum;
                contractDbePayment.MissingRaceConscious = dbeAmount - itemsSum;
            }

            // The first and last keys are taken as the earliest and latest payment dates, which
            // matches the actual range only when the payments arrive in date order.
            DateTime firstDate = payments.Count == 0 ? DateTime.MinValue : payments.First().Key;
            DateTime lastDate = payments.Count == 0 ? DateTime.MinValue : payments.Last().Key;
            // The year range starts inverted, with the first year at the maximum and the last year
            // at the minimum. It widens to cover the contract start year and the payment years.
            // With a start date but no payments, the range is just the start year.
            int firstYear = DateTime.MaxValue.Year, lastYear = DateTime.MinValue.Year;
            if (!contractStartDate.Equals(DateTime.MinValue))
            {
                if (firstYear > contractStartDate.Year)
                    firstYear = contractStartDate.Year;

                if (lastYear < contractStartDate.Year)
                    lastYear = contractStartDate.Year;
            }
            if (!firstDate.Equals(DateTime.MinValue))
            {
                if (firstYear > firstDate.Year)
                    firstYear = firstDate.Year;

                if (lastYear < lastDate.Year)
                    lastYear = lastDate.Year;
            }
            // Each year gets four quarter sums, January to March in slot 0 through October to
            // December in slot 3. The DBE amount is set as the target only in the contract's start
            // year.
            for (int year = firstYear; year <= lastYear; year++)
            {
                contractDbePayment.Data.Add(year, new ContractDbePaymentData());
                contractDbePayment.Data[year].QuarterDbeItemPayment[0] =
                    payments.Where(p => p.Key.Year == year && (p.Key.Month == 1 || p.Key.Month == 2 || p.Key.Month == 3)).Sum(p => p.Value);

                contractDbePayment.Data[year].QuarterDbeItemPayment[1] =
                    payments.Where(p => p.Key.Year == year && (p.Key.Month == 4 || p.Key.Month == 5 || p.Key.Month == 6)).Sum(p => p.Value);

                contractDbePayment.Data[year].QuarterDbeItemPayment[2] =
                    payments.Where(p => p.Key.Year == year && (p.Key.Month == 7 || p.Key.Month == 8 || p.Key.Month == 9)).Sum(p => p.Value);

                contractDbePayment.Data[year].QuarterDbeItemPayment[3] =
                    payments.Where(p => p.Key.Year == year && (p.Key.Month == 10 || p.Key.Month == 11 || p.Key.Month == 12)).Sum(p => p.Value);

                contractDbePayment.Data[year].DbeTarget = contractStartDate.Year == year ? dbeAmount : 0;
            }

            return contractDbePayment;
        }

        /// <summary>
        /// Builds a histogram of when DBE item money is spent relative to each contract's start.
        /// Each payment becomes a fraction of the contract's DBE amount, capped so that a contract
        /// contributes at most 1 in total, and is filed under its day offset from the start date.
        /// Days are then grouped into 30-day months, each month is averaged over all contracts, and
        /// the small tail is merged into a final N+ bucket.
        /// </summary>
        public void GetDbeItemExpenditureHistogram()
        {
            Dictionary<string, double> sumDistribution = new Dictionary<string, double>();
            Dictionary<int, List<double>> distribution = new Dictionary<int, List<double>>();
            List<int> allContractIds = DataProvider.GetContractIds(_database, ContractStatusFilter.All);

            int fromDay, toDay;
            foreach (int contractId in allContractIds)
            {
                double sum = 0, part;
                double dbeAmount = DataProvider.GetTotalDbeAmountPerContractDailyBasis(_database, StartAnalysisDate, EndAnalysisDate, contractId);
                DateTime contractStartDate = DataProvider.GetStartDate(_database, contractId);
                Dictionary<DateTime, double> payments = DataProvider.GetDbeItemPaymentsPerContract(_database, StartAnalysisDate, EndAnalysisDate, contractId);
                foreach (DateTime date in payments.Keys)
                {
                    // Example: with a DBE amount of 1000 and payments of 600 then 700, the parts
                    // are 0.6 and then 0.4 (1 minus 0.6). The contract's remaining payments are
                    // then skipped.
                    part = payments[date] / dbeAmount;

                    if (sum + part > 1)
                        part = 1 - sum;

                    sum += part;

                    // Set the start date of middle distributions.
                    int day = (date - contractStartDate).Days;
                    // Payments dated before the contract start are counted on day 0.
                    if (day < 0)
                        day = 0;

                    if (!distribution.ContainsKey(day))
                        distribution.Add(day, new List<double>());

                    distribution[day].Add(part);

                    if (sum >= 1)
                    {
                        break;
                    }
                }
            }

            int contractsCount = allContractIds.Count;
            // Only lastDay feeds the histogram; the other statistics are only written to the
            // console.
            int greatestSize = distribution.Max(d => d.Value.Count);
            int totalSize = distribution.Sum(d => d.Value.Count);
            double totalDailyPercentage = distribution.Sum(d => d.Value.Sum());
            int firstDay = distribution.Min(d => d.Key);
            int lastDay = distribution.Max(d => d.Key);
            // Buckets are fixed 30-day months, month i holding days 30 * (i - 1) to 30 * i - 1.
            // Example: lastDay 95 gives 95 / 30 + 1 = 4 months, and lastDay 60 gives 3.
            int lastMonth = lastDay / 30 + 1;
            double monthExpenditurePercentage = 0, totalPercentage = 0;
            Console.WriteLine("firstDay: " + firstDay + ", lastDay: " + lastDay + ", lastMonth: " + lastMonth);
            Console.WriteLine("contractsCount: " + contractsCount + ", greatestSize: " + greatestSize + ", totalSize: " + totalSize + ", totalDailyPercentage: " + totalDailyPercentage);

            for (int i = 1; i <= lastMonth; i++)
            {
                fromDay = 30 * (i - 1);
                toDay = fromDay + 30;
                // Dividing by the count of every contract, including those with no payments, makes
                // each bar the average share of a contract's DBE amount spent in that month.
                monthExpenditurePercentage = distribution.Where(d => (d.Key >= fromDay && d.Key < toDay)).Sum(d => d.Value.Sum()) / contractsCount;
                sumDistribution.Add(i.ToString(), monthExpenditurePercentage);
                totalPercentage += monthExpenditurePercentage;
            }

            // Determine how many months remaining after the deleted months.
            double total = sumDistribution.Values.Sum();
            // Walks back from the last month, adding each month's share of the total until the
            // tail reaches 1 percent, and leaves index at the first month of that tail. Example:
            // final shares of 0.005, 0.003 and 0.004, read backwards, reach 0.012 after three
            // steps, so those three months are merged.
            double tailShare = 0;
            int index = 0;
            for (int i = sumDistribution.Count - 1; i >= 0; i--)
            {
                index = i;
                tailShare += sumDistribution.ElementAt(i).Value / total;
                if (tailShare >= 0.01)
                {
                    break;
                }
            }

            // index is zero-based, so the months from that position onward merge into one bucket
            // labelled with month number index + 1 and a plus sign. With 10 months and index 7,
            // months 8 to 10 become "8+".
            Console.WriteLine("index: " + index);

            // Combine remaining months together.
            double remaining = sumDistribution.Skip(index).Sum(r => r.Value);
            // Delete redundant months.
            sumDistribution = sumDistribution.Take(index).ToDictionary(k => k.Key, v => v.Value);
            // Add combined months.
            sumDistribution.Add((index + 1) + "+", remaining);
            
            // Values are fractions, so the axis and point labels use percent format, and 0.125
            // shows as 12.5 percent.
            Result.ChartType = ChartType.Cartesian_Column;
            Result.Cartesian.AxisX.Title = "Month Number";
            Result.Cartesian.AxisX.Labels = sumDistribution.Keys.ToList();
            Result.Cartesian.AxisYData.Add(new AnalysisResult.AxisY()
            {
                Title = "DBE Item Expenditure",
                LabelFormatter = (labelPoint) => string.Format("{0:P}", labelPoint),
                Values = new List<AnalysisResult.YTitleValues>() { new AnalysisResult.YTitleValues() { Title = "DBE Item Expenditure", LabelPoint = (chartPoint) => string.Format("{0:P}", chartPoint.Y), Values = sumDistribution.Values.Select(v => v).ToList() } }
            });

            _report.Columns.Add("Month Number");
            _report.Columns.Add("DBE Item Expenditure Percentage");

            foreach (var item in sumDistribution.Keys)
            {
                _report.Rows.Add(item, sumDistribution[item].ToString("P"));
            }

        }

        /// <summary>
        /// Writes the current report according to the file extension. .csv and .xlsx get the
        /// parameter header followed by the report columns and rows, while .png captures the given
        /// control's area from the screen. Returns an empty string on success, a message for an
        /// unknown extension, or the exception message on any failure, so callers must check the
        /// returned string.
        /// </summary>
        public string Save(string filePath, Control control = null)
        {
            try
            {
                string extension = Path.GetExtension(filePath);
                // Extension matching is case-sensitive, so a name ending in .CSV falls through to
                // the unsupported message.
                if (extension.Equals(".csv"))
                {
                    using (StreamWriter sw = new StreamWriter(filePath))
                    {
                        using (CsvHelper.CsvWriter csv = new CsvHelper.CsvWriter(sw, CultureInfo.InvariantCulture))
                        {
                            // The file layout is parameter names, parameter values, an empty
                            // record, then the report column names and rows.
                            WriteHeader(csv);
                            // Write columns.
                            for (int j = 0; j < _report.Columns.Count; j++)
                            {
                                csv.WriteField(_report.Columns[j].ColumnName);
                            }
                            csv.NextRecord();

                            // Write rows.
                            for (int i = 0; i < _report.Rows.Count; i++)
                            {
                                for (int j = 0; j < _report.Columns.Count; j++)
                                {
                                    // Field<string> reads each cell as text. This works because
                                    // every report column was created without a type and so holds
                                    // strings.
                                    csv.WriteField(_report.Rows[i].Field<string>(j));
                                }
                                csv.NextRecord();
                            }
                        }
                    }
                }
                else if (extension.Equals(".xlsx"))
                {
                    // Any existing workbook is deleted first, so the package starts empty instead
                    // of loading the old file, where adding a worksheet with an existing name
                    // fails.
                    if (File.Exists(filePath))
                        File.Delete(filePath);

                    using (ExcelPackage pck = new ExcelPackage(new FileInfo(filePath)))
                    {
                        // Add worksheet.
                        ExcelWorksheet worksheet = pck.Workbook.Worksheets.Add("ELTEMEX Analysis Report");
                        WriteHeader(worksheet);
                        // Write columns.
                        int y = 4;
                        // The parameter header fills rows 1 and 2 and row 3 stays blank, so column
                        // names go on row 4 and data starts on row 5. Worksheet cells are 1-based,
                        // hence x + 1.
                        for (int x = 0; x < _report.Columns.Count; x++)
                        {
                            worksheet.Cells[y, x + 1].Value = _report.Columns[x].ColumnName;
                        }
                        y++;

                        // Write rows.
                        for (int i = 0; i < _report.Rows.Count; i++)
                        {
                            for (int j = 0; j < _report.Columns.Count; j++)
                            {
                                worksheet.Cells[y, j + 1].Value = _report.Rows[i].Field<string>(j);
                            }
                            y++;
                        }

                        // AutoFit runs over the used range, which includes the parameter rows.
                        worksheet.Cells[worksheet.Dimension.Address].AutoFitColumns();

                        pck.Save();
                    }
                }
                else if (extension.Equals(".png"))
                {
                    // CopyFromScreen copies whatever is on the screen at that moment, so the
                    // capture shows the display as it is after this 150 ms pause.
                    Thread.Sleep(150);
                    // The bitmap is 14 pixels narrower and 7 pixels shorter than the control, and
                    // the copy starts 7 pixels to the right of the control's Location. Location is
                    // passed to CopyFromScreen as screen coordinates.
                    using (Bitmap bitmap = new Bitmap(control.Width - 14, control.Height - 7))
                    {
                        using (Graphics g = Graphics.FromImage(bitmap))
                        {
                            g.CopyFromScreen(control.Location.X + 7, control.Location.Y, 0, 0, bitmap.Size);
                        }
                        bitmap.Save(filePath, ImageFormat.Png);
                    }
                }
                else
                {
                    return "Not support extension.";
                }
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Writes parameter names on one record and their values on the next, then an empty record
        /// to separate them from the report. GetParameters is built twice, and both calls list keys
        /// and values in the same order because nothing changes in between.
        /// </summary>
        private void WriteHeader(CsvHelper.CsvWriter csv)
        {
            foreach (var key in GetParameters().Keys)
            {
                csv.WriteField(key);
            }
            csv.NextRecord();

            foreach (var val in GetParameters().Values)
            {
                csv.WriteField(val);
            }
            csv.NextRecord();
            csv.NextRecord();
        }

        /// <summary>
        /// Writes the same header into the worksheet, with names on row 1 and values on row 2,
        /// starting at column 1.
        /// </summary>
        private void WriteHeader(ExcelWorksheet worksheet)
        {
            int x = 1;
            foreach (var key in GetParameters().Keys)
            {
                worksheet.Cells[1, x++].Value = key;
            }

            x = 1;
            foreach (var val in GetParameters().Values)
            {
                worksheet.Cells[2, x++].Value = val;
            }
        }

        /// <summary>
        /// Describes the analysis for saved reports. Type and date range are always included.
        /// Expenditure analyses add the status filter, sum method, accumulation with its start
        /// month, the single filter value matching the type, and the race conscious figures from
        /// the last run. The per-contracts analysis adds only the prime vendor.
        /// </summary>
        private Dictionary<string, string> GetParameters()
        {
            Dictionary<string, string> pairs = new Dictionary<string, string>();
            pairs.Add("Analysis Type", AnalysisType.ToString().Replace('_', ' '));
            pairs.Add("Start Analysis Date", StartAnalysisDate.ToString("yyyy-MM-dd"));
            pairs.Add("End Analysis Date", EndAnalysisDate.ToString("yyyy-MM-dd"));
            if (AnalysisType == AnalysisType.Total_DBE_Expenditure || AnalysisType == AnalysisType.DBE_Expenditure_Per_Prime_Vendor || AnalysisType == AnalysisType.DBE_Expenditure_Per_Category || AnalysisType == AnalysisType.DBE_Expenditure_Per_Contract_Type || AnalysisType == AnalysisType.DBE_Expenditure_Per_County || AnalysisType == AnalysisType.DBE_Expenditure_Per_Division || AnalysisType == AnalysisType.DBE_Expenditure_Per_Contract || AnalysisType == AnalysisType.DBE_Expenditure_Per_Contract_Item || AnalysisType == AnalysisType.DBE_Expenditure_Per_Contract_Items)
            {
                pairs.Add("Status Filter", StatusFilter.ToString().Replace('_', ' '));
                pairs.Add("Sum Method", SumMethod.ToString().Replace('_', ' '));
                pairs.Add("Accumulate", Accumulative ? "Yes" : "No");

                if (Accumulative)
                    pairs.Add("Start Month", StartMonth.ToString());

                if (AnalysisType == AnalysisType.DBE_Expenditure_Per_Prime_Vendor)
                    pairs.Add("Prime Vendor ID", PrimeVendorId);
                else if (AnalysisType == AnalysisType.DBE_Expenditure_Per_Category)
                    pairs.Add("Category", CategoryGroupName.ToString());
                else if (AnalysisType == AnalysisType.DBE_Expenditure_Per_Contract_Type)
                    pairs.Add("Contract Type", ContractType);
                else if (AnalysisType == AnalysisType.DBE_Expenditure_Per_County)
                    pairs.Add("County", County);
                else if (AnalysisType == AnalysisType.DBE_Expenditure_Per_Division)
                    pairs.Add("Division", Division);
                else if (AnalysisType == AnalysisType.DBE_Expenditure_Per_Contract || AnalysisType == AnalysisType.DBE_Expenditure_Per_Contract_Item || AnalysisType == AnalysisType.DBE_Expenditure_Per_Contract_Items)
                {
                    pairs.Add("Contract ID", ContractId.ToString());
                    if (AnalysisType == AnalysisType.DBE_Expenditure_Per_Contract_Item)
                        pairs.Add("Item", ItemName.ToString());
                }

                // These figures show -1 if no expenditure analysis has set them since the last
                // Analyze call reset them.
                pairs.Add("Race Consious", _raceConsious.ToString("N"));
                pairs.Add("Race Neutral", _raceNeutral.ToString("N"));
                pairs.Add("Missing Race Consious", _missingRaceConsious.ToString("N"));
            }
            else if (AnalysisType == AnalysisType.DBE_Expenditure_Per_Prime_Vendor_Per_Contracts)
            {
                pairs.Add("Prime Vendor ID", PrimeVendorId);
            }

            return pairs;
        }

        /// <summary>
        /// Static check over contract summaries that lists, per contract id, the database field
        /// names that look unset. Empty strings, -1 numbers, DateTime.MinValue dates and
        /// ProposalStatus.NONE count as unset. Contract type, proposal status and fund type are
        /// always checked. Detailed fields are checked only for awarded contracts with a federal
        /// fund type and a DBE commitment other than 0. Only contracts with at least one missing
        /// field appear in the result.
        /// </summary>
        public static Dictionary<int, List<string>> GetConctractMissingFields(IMongoDatabase database)
        {
            Dictionary<int, List<string>> result = new Dictionary<int, List<string>>();
            Dictionary<int, Contract> contracts = DataProvider.GetContractsSummary(database);
            foreach (var contract in contracts.Values)
            {
                List<string> missingFields = new List<string>();
                if (contract.ContractType == "")
                {
                    missingFields.Add("contract_type");
                }
                if (contract.ProposalStatus == ProposalStatus.NONE)
                {
                    missingFields.Add("proposal_status");
                }
                if (contract.FundType == "")
                {
                    missingFields.Add("fund_type");
                }

                // dbe_commitment is required only for awarded contracts whose fund type is in the
                // federal list.
                if (contract.DbeCommitment == -1 && contract.ProposalStatus == ProposalStatus.AWARD && Contract.FederalFundTypes.Contains(contract.FundType))
                {
                    missingFields.Add("dbe_commitment");
                }

                // Because -1 is not 0, an awarded federal contract with an unknown commitment is
                // also checked for the detailed fields below.
                if (contract.ProposalStatus == ProposalStatus.AWARD && contract.DbeCommitment != 0 && Contract.FederalFundTypes.Contains(contract.FundType))
                {
                    // A vendor id is not required while the contract status is still Proposal.
                    if (contract.VendorId == "" && contract.Status != ContractStatus.Proposal)
                    {
                        missingFields.Add("vendor_id");
                    }
                    if (contract.TotalBidAmount == -1)
                    {
                        missingFields.Add("total_bid_amount");
                    }
                    if (contract.Location == "")
                    {
                        missingFields.Add("location");
                    }
                    if (contract.County == "")
                    {
                        missingFields.Add("county");
                    }
                    if (contract.Division == "")
                    {
                        missingFields.Add("division");
                    }
                    if (contract.AwardDate.Equals(DateTime.MinValue))
                    {
                        missingFields.Add("award_date");
                    }
                    if (contract.StartDate.Equals(DateTime.MinValue))
                    {
                        missingFields.Add("start_date");
                    }
                    if (contract.BidDays == -1)
                    {
                        missingFields.Add("bid_days");
                    }
                }

                if (missingFields.Count > 0)
                    result.Add(contract.ContractId, missingFields);
            }
            return result;
        }
    }
}
