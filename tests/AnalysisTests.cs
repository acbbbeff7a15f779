/*
 * Exercises AnalysisHelper end to end against the sample database. Each test sets the helper's
 * inputs the way the analysis form does, runs Analyze and compares a one-line text rendering of
 * the result with a fixed string. Analysis.Run fills every input from the first entry of each
 * database list. Analysis.Describe flattens the result by chart type, and Series pulls out one
 * named line. SampleDb and RulesDb are class fixtures that reload the shared database before their
 * class's tests; RulesDb adds extra payments and items on top of the sample.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ELTEMEX;
using OfficeOpenXml;
using Xunit;

namespace DbeTracking.Tests
{
    /// <summary>AnalysisHelper driven the way AnalysisForm drives it (AnalysisForm_Load, then buttonAnalyze_Click).</summary>
    static class Analysis
    {
        /// <summary>
        /// Every list at the first entry the form loads into it (prime vendor V1001, category group 1 = ASPHALT,
        /// contract type BRIDGE REHABILITATION, county OKLAHOMA, division DIVISION 4, contract 170101, its item 10,
        /// DBE vendor D2001), the form's default dates, pay item filter and start month 1; the status "All" unless given.
        /// </summary>
        public static AnalysisHelper Run(AnalysisType type, SumMethod sum = SumMethod.Two_Weeks, bool accumulative = true, int startMonth = 1,
            ContractStatusFilter status = ContractStatusFilter.All)
        {
            var h = new AnalysisHelper();
            h.Init();
            var db = DataProvider.GetDatabase();
            DateTime first = DataProvider.GetFirstStartDate(db), now = DateTime.Now;
            int endMonth = now.Month < 9 ? 9 : now.Month;
            var groups = DataProvider.GetAllCategoriesGroupAndDesc(db);
            var contractId = DataProvider.GetAllContractIds(db)[0];
            var item = DataProvider.GetContractItems(db, contractId)[0];
            h.AnalysisType = type;
            // The start is 1 October of the year before the first start date, unless that date
            // falls in October or later. A first start of 2017-03-01 gives 2016-10-01, the date
            // the saved header expects.
            h.StartAnalysisDate = new DateTime(first.Month < 10 ? first.Year - 1 : first.Year, 10, 1);
            h.EndAnalysisDate = new DateTime(now.Year, endMonth, DateTime.DaysInMonth(now.Year, endMonth));
            h.SumMethod = sum;
            h.StartMonth = startMonth;
            h.StatusFilter = status;
            h.Accumulative = accumulative;
            h.PrimeVendorId = DataProvider.GetAllPrimeVendorIds(db)[0];
            h.CategoryGroup = groups.ElementAt(0).Key;
            // The label is the key, the hundred-range of category numbers, then the description.
            // Key 1 gives "1-[100-199] " plus its description, the range that holds 170102's
            // category 120.
            h.CategoryGroupName = groups.Select(r => r.Key + "-[" + r.Key * 100 + "-" + (r.Key * 100 + 99) + "] " + r.Value).First();
            h.ContractType = h.ContractTypes.Keys.First();
            h.County = DataProvider.GetAllCounties(db)[0];
            h.Division = DataProvider.GetAllDivisions(db)[0];
            h.ContractId = contractId;
            // The part of the item text before the first '-' is the item number, 10 for 170101's
            // item; Convert.ToInt32 throws if that part is not a number.
            h.ItemNumber = Convert.ToInt32(item.Split('-').First());
            h.ItemName = item;
            h.DbeVendorId = DataProvider.GetDbeIds(db)[0];
            h.PayItemFilter = PayItemFilter.Total_Pay_Items;
            h.Analyze();
            return h;
        }

        /// <summary>
        /// Rounds to four places and prints in the invariant culture, so a fraction reads
        /// "69666.6667" with a point on any machine and whole values show no decimals.
        /// </summary>
        public static string F(double d) => Math.Round(d, 4).ToString(CultureInfo.InvariantCulture);

        /// <summary>What the form draws: chart type, then labels and series, gauge, pie slices (by title) or map layers, then the race figures.</summary>
        public static string Describe(AnalysisHelper h)
        {
            var r = h.Result;
            var g = r.GeoMap;
            string s = r.ChartType + ": ";
            if (r.ChartType == ChartType.SolidGauge)
                s += F(r.SolidGauge.Value) + " of " + F(r.SolidGauge.To);
            else if (r.ChartType == ChartType.Pie)
                s += string.Join("; ", r.Pie.Data.Select(p => p.Title + "=" + F(p.Value)).OrderBy(t => t));
            else if (r.ChartType == ChartType.GeoMap)
                s += string.Join("; ", g.Data.Keys.Where(k => g.Data[k] + g.UnmetRaceConscious[k] + g.RaceNeutral[k] != 0)
                    .Select(k => k + "=" + F(g.Data[k]) + "/" + F(g.UnmetRaceConscious[k]) + "/" + F(g.RaceNeutral[k]))) + " (" + g.Data.Count + " counties)";
            else
                s += string.Join("|", r.Cartesian.AxisX.Labels) + " / " + string.Join("; ", r.Cartesian.AxisYData.SelectMany(y => y.Values).Select(v => v.Title + "=" + string.Join("|", v.Values.Select(F))));
            // A RaceConsious of -1 leaves the race part off, which is how the expected strings
            // without " / race" are met.
            return h.RaceConsious == -1 ? s : s + " / race " + F(h.RaceConsious) + "/" + F(h.RaceNeutral) + "/" + F(h.MissingRaceConsious);
        }

        /// <summary>
        /// Single throws unless exactly one series across all Y axes has the title, so a missing or
        /// doubled series fails the test.
        /// </summary>
        public static string Series(AnalysisHelper h, string title) =>
            string.Join("|", h.Result.Cartesian.AxisYData.SelectMany(y => y.Values).Single(v => v.Title == title).Values.Select(F));
    }

    /// <summary>
    /// xUnit builds one instance for each test class that uses it, so the sample is reloaded from
    /// scratch before that class's first test.
    /// </summary>
    public class SampleDb
    {
        public SampleDb() { ImportData.Load(); }
    }

    /// <summary>
    /// The sample, then one more batch: three more D2001 payments on 170101 (2017-02-15 4,000, 2017-05-16 1,000,
    /// 2017-07-01 2,000) and nine more DBE items on 170102 (ITEM 21 to ITEM 29) paid 9,000 down to 1,000.
    /// </summary>
    public class RulesDb
    {
        public RulesDb()
        {
            var db = ImportData.Load();
            // A new folder per fixture keeps these files apart from the sample files written by
            // ImportData.Paths.
            var dir = Path.Combine(Path.GetTempPath(), "dbe-analysis-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Keeps the header, whose first cell is text rather than an int, and 170102's row,
            // leaving 170101's item row out of this batch.
            var items = ImportData.Rows(ImportType.Subcontract_Item).Where(r => !(r[0] is int id) || id == 170102).ToList();
            var payments = ImportData.Rows(ImportType.Item_Payment).Take(1).ToList();
            for (int n = 21; n <= 29; n++)
            {
                items.Add(new object[] { 170102, "D2002", "SSR-155B(045)", n, "999X00" + n, "ITEM " + n, 100, "EA", 10 });
                // The amount falls as n rises: ITEM 21 gets (30 - 21) * 1000 = 9,000 and ITEM 29
                // gets 1,000, so the nine payments total 45,000.
                payments.Add(new object[] { 170102, "V1001", 2, 20180630, "P", "SSR-155B(045)", n, "999X00" + n, "ITEM " + n, (30 - n) * 1000, 10 });
            }
            var subPayments = ImportData.Rows(ImportType.Subcontract_Payment).Take(1).Concat(new[] {
                new object[] { 170101, "V1001", 1, "D2001", 20170310, 20170215, 4000 },
                new object[] { 170101, "V1001", 1, "D2001", 20170310, 20170516, 1000 },
                new object[] { 170101, "V1001", 1, "D2001", 20170310, 20170701, 2000 } }).ToArray();
            var errors = ImportData.Import(db, new Dictionary<ImportType, List<string>>
            {
                [ImportType.Subcontract_Item] = new List<string> { ImportData.WriteXlsx(Path.Combine(dir, "items.xlsx"), items.ToArray()) },
                [ImportType.Subcontract_Payment] = new List<string> { ImportData.WriteXlsx(Path.Combine(dir, "sub.xlsx"), subPayments) },
                [ImportType.Item_Payment] = new List<string> { ImportData.WriteXlsx(Path.Combine(dir, "pay.xlsx"), payments.ToArray()) },
            });
            Assert.Empty(errors);
        }
    }

    /// <summary>
    /// The sample has one contract in each year, so 2017 dates carry 170101's figures and 2018
    /// dates carry 170102's.
    /// </summary>
    public class AnalysisTests : IClassFixture<SampleDb>
    {
        /// <summary>
        /// DBE Amount is each contract's daily DBE total: 95,000 on the 2017 dates and 38,400 in
        /// 2018. Expenditure runs 25,000, then 25,000 + 5,000 = 30,000, and starts again at 15,000
        /// in 2018. Race 45,000 is all payments, and 88,400 = 95,000 + 38,400 - 45,000.
        /// </summary>
        const string Total = "Cartesian_Line: 2017-05-01|2017-06-01|2018-06-01 / DBE Amount=95000|95000|38400; Expenditure=25000|30000|15000 / race 45000/0/88400";
        /// <summary>
        /// Expected by analyses narrowed to 170101 (contract type BRIDGE REHABILITATION, or the
        /// contract itself): 30,000 paid and 95,000 - 30,000 = 65,000 missing.
        /// </summary>
        const string Only170101 = "Cartesian_Line: 2017-05-01|2017-06-01 / DBE Amount=95000|95000; Expenditure=25000|30000 / race 30000/0/65000";
        /// <summary>
        /// Expected by analyses narrowed to 170102 (category group 1, county OKLAHOMA, DIVISION 4):
        /// 15,000 paid and 38,400 - 15,000 = 23,400 missing.
        /// </summary>
        const string Only170102 = "Cartesian_Line: 2018-06-01 / DBE Amount=38400; Expenditure=15000 / race 15000/0/23400";

        [Fact]
        public void InitReadsCountsAndContractTypes()
        {
            // The city-to-county data shows in the map (77 counties) and the Oklahoma county distribution below.
            var h = new AnalysisHelper();
            h.Init();
            Assert.Equal(new long[] { 2, 2, 2 }, new[] { h.NumberOfActiveContracts, h.NumberOfContracts, h.NumberOfDbeVendors });
            // ContractTypes maps each contract type to its contract numbers; Analysis.Run picks
            // the first key, BRIDGE REHABILITATION.
            Assert.Equal("BRIDGE REHABILITATION=170101; ROADWAY RESURFACING=170102", string.Join("; ", h.ContractTypes.Select(t => t.Key + "=" + string.Join(",", t.Value))));
        }

        /// <summary>The "Analysis" menu: Two Weeks, accumulative from January, against the imported payments and daily DBE amounts.</summary>
        [Theory]
        [InlineData(AnalysisType.Total_DBE_Expenditure, Total)]
        [InlineData(AnalysisType.DBE_Expenditure_Per_Prime_Vendor, Total)]
        [InlineData(AnalysisType.DBE_Expenditure_Per_Prime_Vendor_Per_Contracts, "Cartesian_Line: 2017-05-01|2017-06-01|2018-06-01 / DBE Amount=95000|95000|38400; 170101=25000|30000|0; 170102=0|0|15000")]
        [InlineData(AnalysisType.DBE_Expenditure_Per_Category, Only170102)]
        [InlineData(AnalysisType.DBE_Expenditure_Per_Contract_Type, Only170101)]
        [InlineData(AnalysisType.DBE_Expenditure_Per_County, Only170102)]
        [InlineData(AnalysisType.DBE_Item_Expenditure_Per_County_on_Map, "GeoMap: Oklahoma=13500/24900/0; Tulsa=22000/73000/0 (77 counties)")]
        [InlineData(AnalysisType.DBE_Expenditure_Per_Division, Only170102)]
        [InlineData(AnalysisType.DBE_Expenditure_Per_Contract, Only170101)]
        [InlineData(AnalysisType.DBE_Expenditure_Per_Contract_Item, "Cartesian_Line: 2017-04-16 / DBE Amount=; Expenditure=22000 / race 30000/0/65000")]
        [InlineData(AnalysisType.DBE_Expenditure_Per_Contract_Items, "Cartesian_Line: 2017-04-16 / DBE Amount=95000; Expenditure=22000 / race 30000/0/65000")]
        public void AnalysisMenu(AnalysisType type, string expected) => Check(type, expected);

        /// <summary>The "Statistic" menu; the histogram's months are 30-day windows from each contract's start.</summary>
        [Theory]
        [InlineData(AnalysisType.Top_Prime_Vendor_Based_on_DBE_Expenditure, "Pie: V1001=45000")]
        [InlineData(AnalysisType.Top_DBE_Subcontractor_Based_on_DBE_Expenditure, "Pie: Acme Paving LLC (D2001)=30000; Bravo Trucking Inc (D2002)=15000")]
        [InlineData(AnalysisType.Top_Category_Based_on_Frequency_in_Contracts, "Pie: 1-ASPHALT RESURFACING=1; 3-BRIDGE REPAIR=1")]
        [InlineData(AnalysisType.Top_Contract_Type_Based_on_DBE_Expenditure, "Pie: BRIDGE REHABILITATION=30000; ROADWAY RESURFACING=15000")]
        [InlineData(AnalysisType.Top_County_Based_on_DBE_Expenditure, "Pie: OKLAHOMA=15000; TULSA=30000")]
        [InlineData(AnalysisType.Top_Division_Based_on_DBE_Expenditure, "Pie: DIVISION 4=15000; DIVISION 8=30000")]
        [InlineData(AnalysisType.Top_Contract_Based_on_DBE_Expenditure, "Pie: 170101=30000; 170102=15000")]
        [InlineData(AnalysisType.Top_Item_Based_on_DBE_Expenditure, "Pie: SUPERPAVE TYPE S4=13500; UNCLASSIFIED EXCAVATION=22000")]
        // 170102: 13,500 / 38,400 on day 59 (month 2); 170101: 22,000 / 95,000 on day 60 (month 3); averaged over both contracts.
        [InlineData(AnalysisType.DBE_Item_Expenditure_Histogram, "Cartesian_Column: 1|2|3+ / DBE Item Expenditure=0|0.1758|0.1158")]
        public void StatisticMenu(AnalysisType type, string expected) => Check(type, expected);

        /// <summary>
        /// The distributions count both DBE vendors, whose physical address in the vendor file is
        /// Tulsa, OK. The county and contract type correlations cover only the selected vendor
        /// D2001, which was paid 30,000 on 170101 in TULSA.
        /// </summary>
        [Theory]
        [InlineData(AnalysisType.DBE_Vendors_Distribution_Per_State, "Cartesian_Row: OK / DBE Vendor Dist=2")]
        [InlineData(AnalysisType.DBE_Vendors_Distribution_Per_Oklahoma_Counties, "Cartesian_Row: Tulsa / DBE Vendor Dist=2")]
        [InlineData(AnalysisType.DBE_Vendors_as_Prime_Vendor, "Pie: As Prime Vendor=0; As Subcontract Vendor=2")]
        [InlineData(AnalysisType.DBE_Vendor_Correlation_With_County, "Cartesian_Column: Inside Tulsa|Outside Tulsa / Contract Count=1|0; DBE Payment=30000|0")]
        [InlineData(AnalysisType.DBE_Vendor_Correlation_With_Prime_Vendor, "Cartesian_Column: D2001|D2002 / Contract Count=1|1; DBE Payment=30000|15000")]
        [InlineData(AnalysisType.DBE_Vendor_Correlation_With_Contract_Type, "Cartesian_Column: BRIDGE REHABILITATION / Contract Count=1; DBE Payment=30000")]
        public void DbeVendorMenu(AnalysisType type, string expected) => Check(type, expected);

        /// <summary>170101 is Complete (closed out), 170102 In_Progress (the form's default filter).</summary>
        [Theory]
        [InlineData(ContractStatusFilter.In_Progress, Only170102)]
        [InlineData(ContractStatusFilter.Complete, Only170101)]
        public void StatusFilter(ContractStatusFilter status, string expected)
        {
            Assert.Equal(expected, Analysis.Describe(Analysis.Run(AnalysisType.Total_DBE_Expenditure, status: status)));
        }

        /// <summary>
        /// Also requires CanSave to be true after each analysis in the menus above.
        /// </summary>
        static void Check(AnalysisType type, string expected)
        {
            var h = Analysis.Run(type);
            Assert.Equal(expected, Analysis.Describe(h));
            Assert.True(h.CanSave);
        }

        /// <summary>
        /// Report rows follow the header with Expenditure before DBE Amount, unlike Describe's
        /// order. Amounts have two decimals and thousands separators, and are quoted because of the
        /// comma.
        /// </summary>
        static readonly string[] TotalReport = {
            "Date,Expenditure,DBE Amount",
            "2017-05-01,\"25,000.00\",\"95,000.00\"",
            "2017-06-01,\"30,000.00\",\"95,000.00\"",
            "2018-06-01,\"15,000.00\",\"38,400.00\"" };

        /// <summary>
        /// The settings and race figures of the run, then a blank line. The end date is read from
        /// the helper because it depends on today's date.
        /// </summary>
        static string[] TotalHeader(AnalysisHelper h) => new[] {
            "Analysis Type,Start Analysis Date,End Analysis Date,Status Filter,Sum Method,Accumulate,Start Month,Race Consious,Race Neutral,Missing Race Consious",
            "Total DBE Expenditure,2016-10-01," + h.EndAnalysisDate.ToString("yyyy-MM-dd") + ",All,Two Weeks,Yes,1,\"45,000.00\",0.00,\"88,400.00\"",
            "" };

        [Fact]
        public void SaveCsv()
        {
            var h = Analysis.Run(AnalysisType.Total_DBE_Expenditure);
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".csv");
            Assert.Equal("", h.Save(path));
            Assert.Equal(TotalHeader(h).Concat(TotalReport), File.ReadAllLines(path));
            // The extension check is case sensitive: the same name ending in .CSV is refused with
            // this message.
            Assert.Equal("Not support extension.", h.Save(Path.ChangeExtension(path, ".CSV")));
        }

        [Fact]
        public void SaveXlsx()
        {
            var h = Analysis.Run(AnalysisType.Total_DBE_Expenditure);
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
            // A file that is not a workbook already sits at the path, so Save has to replace it
            // before the package below can open it.
            File.WriteAllText(path, "an older file");
            Assert.Equal("", h.Save(path));
            using (var pk = new ExcelPackage(new FileInfo(path)))
            {
                var ws = pk.Workbook.Worksheets["ELTEMEX Analysis Report"];
                // Rebuilds each row as CSV so it can match SaveCsv's lines. Cells that hold a
                // comma are quoted. Trailing commas are trimmed, because the dimension spans the
                // widest row (ten header columns); this turns the blank row into an empty line.
                var rows = Enumerable.Range(1, ws.Dimension.End.Row).Select(r => string.Join(",", Enumerable.Range(1, ws.Dimension.End.Column)
                    .Select(c => ws.Cells[r, c].Text).Select(t => t.Contains(",") ? "\"" + t + "\"" : t)).TrimEnd(','));
                Assert.Equal(TotalHeader(h).Concat(TotalReport), rows);
            }
        }
    }

    public class AnalysisEmptyDbTests
    {
        [Fact]
        public void InitCountsAnEmptyDatabaseAsZero()
        {
            ImportData.Reset();
            var h = new AnalysisHelper();
            h.Init();
            Assert.Equal(new long[] { 0, 0, 0 }, new[] { h.NumberOfActiveContracts, h.NumberOfContracts, h.NumberOfDbeVendors });
        }
    }

    /// <summary>
    /// RulesDb gives six subcontract payments and eleven paid DBE items: 170101's item 10, 170102's
    /// item 20 and ITEM 21 to ITEM 29.
    /// </summary>
    public class AnalysisRuleTests : IClassFixture<RulesDb>
    {
        /// <summary>
        /// 52,000 = 4,000 + 25,000 + 1,000 + 5,000 + 2,000 + 15,000, and 81,400 = 133,400 - 52,000.
        /// </summary>
        const string Race = " / race 52000/0/81400";

        /// <summary>
        /// Payments 2017-02-15 4,000, 05-15 25,000, 05-16 1,000, 06-15 5,000, 07-01 2,000 and 2018-06-15 15,000; "All" puts
        /// them on a gauge against all daily DBE amounts (133,400) when accumulated, and against none otherwise.
        /// </summary>
        [Theory]
        [InlineData(AnalysisType.Total_DBE_Expenditure, SumMethod.Two_Weeks, false, "Cartesian_Line: 2017-02-15|2017-05-01|2017-05-16|2017-06-01|2017-07-01|2018-06-01 / DBE Amount=; Expenditure=4000|25000|1000|5000|2000|15000" + Race)]
        [InlineData(AnalysisType.Total_DBE_Expenditure, SumMethod.Three_Months, false, "Cartesian_Line: Jan 2017|Apr 2017|Jul 2017|Apr 2018 / DBE Amount=; Expenditure=4000|31000|2000|15000" + Race)]
        [InlineData(AnalysisType.Total_DBE_Expenditure, SumMethod.Six_Months, false, "Cartesian_Line: Jan 2017|Jul 2017|Jan 2018 / DBE Amount=; Expenditure=35000|2000|15000" + Race)]
        [InlineData(AnalysisType.Total_DBE_Expenditure, SumMethod.One_Year, false, "Cartesian_Column: 2017|2018 / DBE Amount=; Expenditure=37000|15000" + Race)]
        [InlineData(AnalysisType.Total_DBE_Expenditure, SumMethod.All, false, "SolidGauge: 52000 of 0" + Race)]
        [InlineData(AnalysisType.Total_DBE_Expenditure, SumMethod.All, true, "SolidGauge: 52000 of 133400" + Race)]
        [InlineData(AnalysisType.DBE_Expenditure_Per_Prime_Vendor_Per_Contracts, SumMethod.All, true, "SolidGauge: 52000 of 133400")]
        public void SumMethodPeriods(AnalysisType type, SumMethod sum, bool accumulative, string expected)
        {
            // With accumulation off, each period keeps its own sum. Three_Months puts 25,000 +
            // 1,000 + 5,000 = 31,000 in April 2017, and One_Year puts 4,000 + 31,000 + 2,000 =
            // 37,000 in 2017.
            Assert.Equal(expected, Analysis.Describe(Analysis.Run(type, sum, accumulative)));
        }

        [Fact]
        public void AccumulationRestartsAtTheStartMonth()
        {
            // From January the sums run 4,000, 29,000, 30,000, 35,000 and 37,000, then start again
            // at 15,000 in 2018. DBE Amount is 95,000 through 2017 and 38,400 in 2018.
            var h = Analysis.Run(AnalysisType.Total_DBE_Expenditure, startMonth: 1);
            Assert.Equal("4000|29000|30000|35000|37000|15000", Analysis.Series(h, "Expenditure"));
            Assert.Equal("95000|95000|95000|95000|95000|38400", Analysis.Series(h, "DBE Amount"));

            // From July: 2016-07 to 2017-06, then 2017-07 to 2018-06 (the daily DBE amounts of those years).
            h = Analysis.Run(AnalysisType.Total_DBE_Expenditure, startMonth: 7);
            // A July start makes 2017-07-01 open a new year at 2,000; 2018-06-15 falls in that
            // same year, so it gives 2,000 + 15,000 = 17,000.
            Assert.Equal("4000|29000|30000|35000|2000|17000", Analysis.Series(h, "Expenditure"));
            Assert.Equal("69666.6667|69666.6667|69666.6667|69666.6667|39047.619|39047.619", Analysis.Series(h, "DBE Amount"));

            // Per contract, a date only the other contract has carries the running total on within the year.
            h = Analysis.Run(AnalysisType.DBE_Expenditure_Per_Prime_Vendor_Per_Contracts, startMonth: 7);
            // 170101 has no 2018 payment, yet it shows 2,000 at 2018-06-01 because that date lies
            // in the year opened on 2017-07-01; 170102 stays at 0 until its own payment.
            Assert.Equal("4000|29000|30000|35000|2000|2000", Analysis.Series(h, "170101"));
            Assert.Equal("0|0|0|0|0|15000", Analysis.Series(h, "170102"));
        }

        [Fact]
        public void TopEightAndRest()
        {
            // Eleven items are paid. The pie keeps the eight largest in descending order and adds
            // the other three into Rest: 3,000 + 2,000 + 1,000 = 6,000.
            var h = Analysis.Run(AnalysisType.Top_Item_Based_on_DBE_Expenditure);
            Assert.Equal("UNCLASSIFIED EXCAVATION=22000; SUPERPAVE TYPE S4=13500; ITEM 21=9000; ITEM 22=8000; ITEM 23=7000; ITEM 24=6000; ITEM 25=5000; ITEM 26=4000; Rest=6000",
                string.Join("; ", h.Result.Pie.Data.Select(p => p.Title + "=" + Analysis.F(p.Value))));
            var csv = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".csv");
            Assert.Equal("", h.Save(csv));
            // The saved file lists the items behind Rest one by one. Skipping three header lines,
            // the column line and the eight top rows leaves ITEM 27 to ITEM 29.
            Assert.Equal(new[] { "ITEM 27,\"3,000.00\"", "ITEM 28,\"2,000.00\"", "ITEM 29,\"1,000.00\"" }, File.ReadAllLines(csv).Skip(4 + 8));
        }
    }
}
