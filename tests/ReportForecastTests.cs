/*
 * Checks report generation and the forecast screen against the sample data that ImportData sets
 * up. Report tests call ReportHelper.Generate into a unique temp file, read it back with Lines and
 * look for expected rows built with J, so numbers are written in the same "N" format the reports
 * use. DataProvider and ContractorForecastHelper are also called directly, to check quarter
 * bucketing, the race-conscious split and the confidence figures. Form tests show ReportsForm or
 * ForecastForm, read their private controls through ImportTests.Field, and press buttons through
 * Click. While the test pumps messages, Click's timer closes message boxes and fills in the save
 * dialog. Every test first calls ImportData.Load or ImportData.Reset.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CsvHelper;
using ELTEMEX;
using ELTEMEX.Code.Data;
using MongoDB.Bson;
using MongoDB.Driver;
using OfficeOpenXml;
using Xunit;

namespace DbeTracking.Tests
{
    /// <summary>
    /// Reports (ReportHelper.Generate, as ReportsForm calls it) and Forecast (ForecastForm with
    /// ContractorForecastHelper) over the shared sample of ImportData. Sample figures: 170101 (TULSA, Complete)
    /// DBE target 95,000 in 2017, subcontract payments 25,000 + 5,000 in 2017 Q2, DBE item payment 22,000
    /// (2017-04-30); 170102 (OKLAHOMA, In_Progress) target 38,400 in 2018, 15,000 paid in 2018 Q2, DBE item
    /// payment 13,500 (2018-05-31). V1001's confidence: 22,000 × 100 / (950,000 × 10).
    /// </summary>
    public class ReportForecastTests
    {
        /// <summary>
        /// The range runs from October 2016 to the end of 2018, so it covers both sample contracts'
        /// payments (2017 Q2 and 2018 Q2). The ReportsForm test expects the form's start controls
        /// to default to the same October 2016.
        /// </summary>
        static readonly DateTime From = new DateTime(2016, 10, 1), To = new DateTime(2018, 12, 31);
        /// <summary>
        /// V1001's expected confidence: 2,200,000 / 9,500,000 ≈ 0.231579. The forecast tests
        /// multiply it by 38,400, which gives a forecast of about 8,892.63.
        /// </summary>
        const double Conf = 22000.0 * 100 / (950000 * 10);

        /// <summary>
        /// Uses the current culture's "N" pattern, for example 30000 → "30,000.00" under en-US.
        /// Expected cells are compared as text, so this must match how the reports write their
        /// numbers.
        /// </summary>
        static string N(double d) => d.ToString("N");
        /// <summary>
        /// Doubles and ints go through N and everything else through ToString, so percentages that
        /// are already formatted pass through unchanged. For example, J("2017", 0, 30000) gives
        /// "2017|0.00|30,000.00" under en-US.
        /// </summary>
        static string J(params object[] cells) => string.Join("|", cells.Select(c => c is double || c is int ? N(Convert.ToDouble(c)) : c.ToString()));
        /// <summary>
        /// The GUID in "N" format is 32 hex digits, so each call gives a fresh path. No file is
        /// created here, which ReportRefusals relies on when it checks that nothing was written.
        /// </summary>
        static string Tmp(string ext) => Path.Combine(Path.GetTempPath(), "rep6-" + Guid.NewGuid().ToString("N") + ext);

        /// <summary>The rows of a written report, cells joined by '|', trailing empty cells dropped.</summary>
        static List<string> Lines(string path)
        {
            // Rows are joined with '|' exactly as J joins its cells. TrimEnd removes every
            // trailing separator, so a title row padded with empty cells reduces to the bare
            // title.
            var lines = new List<string>();
            // The extension picks the reader. ".csv" is parsed by CsvParser, whose Read returns
            // null at the end of the file. Any other extension is opened as an Excel package.
            if (path.EndsWith(".csv"))
                using (var reader = new StreamReader(path))
                using (var parser = new CsvParser(reader, CultureInfo.InvariantCulture))
                    for (string[] row; (row = parser.Read()) != null;)
                        lines.Add(string.Join("|", row).TrimEnd('|'));
            else
                using (var pk = new ExcelPackage(new FileInfo(path)))
                {
                    // Only the first worksheet is read. Dimension is its used range, and each
                    // cell's Text is the displayed, formatted value, so XLSX numbers compare the
                    // same way as CSV ones.
                    var ws = pk.Workbook.Worksheets.First();
                    for (int r = 1; r <= ws.Dimension.End.Row; r++)
                        lines.Add(string.Join("|", Enumerable.Range(1, ws.Dimension.End.Column).Select(c => ws.Cells[r, c].Text)).TrimEnd('|'));
                }
            return lines;
        }

        /// <summary>
        /// Each case holds a report type, an extension and rows expected somewhere in the output.
        /// Assert.Contains ignores the order of rows and any extra rows. The cases alternate
        /// between CSV and XLSX so both writers are checked.
        /// </summary>
        public static IEnumerable<object[]> Reports()
        {
            // A writable en-US NumberFormat with five percent digits, so the expected item-code
            // shares are formatted like the report's five-digit percentages.
            var p5 = new CultureInfo("en-US", false).NumberFormat;
            p5.PercentDecimalDigits = 5;
            // The 2017 row's 30,000 is the 25,000 + 5,000 subcontract payments, shown beside the
            // 22,000 DBE item payment and the 95,000 target. In Total, 133,400 = 95,000 + 38,400,
            // and the last three cells (45,000, 0, 88,400) match the race-conscious split: 30,000
            // + 15,000 conscious, nothing neutral, and 65,000 + 23,400 missing.
            yield return new object[] { ReportType.Total_DBE_Payments, ".csv", new[] {
                J("2017", 0, 0, 30000, 22000, 0, 0, 0, 0, 30000, 22000, 95000),
                J("2018", 0, 0, 15000, 13500, 0, 0, 0, 0, 15000, 13500, 38400),
                J("Total", 0, 0, 45000, 35500, 0, 0, 0, 0, 45000, 35500, 133400, 45000, 0, 88400) } };
            // The Total that follows 170101 covers only that contract: 30,000 conscious, and
            // 65,000 missing out of the 95,000 target.
            yield return new object[] { ReportType.Total_DBE_Payments_Per_Contract, ".xlsx", new[] {
                J("170101", "2017", 0, 0, 0, 30000, 22000, 0, 0, 0, 0, 0, 0, 0, 30000, 22000, 0, 95000),
                J("Total", "", 0, 0, 0, 30000, 22000, 0, 0, 0, 0, 0, 0, 0, 30000, 22000, 0, 95000, 30000, 0, 65000),
                J("170102", "2018", 0, 0, 0, 15000, 13500, 0, 0, 0, 0, 0, 0, 0, 15000, 13500, 0, 38400) } };
            // Both sample contracts belong to V1001, so its Total sums them and ends with the same
            // 45,000, 0, 88,400 as the overall report.
            yield return new object[] { ReportType.Total_DBE_Payments_Per_Prime_Vendor, ".csv", new[] {
                J("V1001", "2018", 0, 0, 0, 15000, 13500, 0, 0, 0, 0, 0, 0, 0, 15000, 13500, 0, 38400),
                J("Total", "", 0, 0, 0, 45000, 35500, 0, 0, 0, 0, 0, 0, 0, 45000, 35500, 0, 133400, 45000, 0, 88400) } };
            // Counties are listed alphabetically here. The TULSA Total shows 95,000 − 30,000 =
            // 65,000 missing.
            yield return new object[] { ReportType.Total_DBE_Payments_Per_County, ".xlsx", new[] {
                J("OKLAHOMA", "2018", 0, 0, 15000, 13500, 0, 0, 0, 0, 15000, 13500, 38400),
                J("TULSA", "2017", 0, 0, 30000, 22000, 0, 0, 0, 0, 30000, 22000, 95000),
                J("Total", "", 0, 0, 30000, 22000, 0, 0, 0, 0, 30000, 22000, 95000, 30000, 0, 65000) } };
            // Each item code is paid in one county only, so both of its shares are 100%.
            yield return new object[] { ReportType.Total_DBE_Payments_Per_County_Per_Item_Code, ".csv", new[] {
                J("202A0100", "UNCLASSIFIED EXCAVATION", "TULSA", 22000, 1.0.ToString("P", p5), 1.0.ToString("P", p5)),
                J("411B0200", "SUPERPAVE TYPE S4 (PG 64-22)", "OKLAHOMA", 13500, 1.0.ToString("P", p5), 1.0.ToString("P", p5)),
                J("Total", "", "", "", 13500, 13500) } };
            // Each share is the row's amount out of all 35,500 of DBE item payments, for example
            // 13,500 / 35,500 ≈ 38.03% and 22,000 / 35,500 ≈ 61.97%.
            yield return new object[] { ReportType.Total_DBE_Payments_Per_Item_Code_Per_County, ".xlsx", new[] {
                J("OKLAHOMA", "411B0200", "SUPERPAVE TYPE S4 (PG 64-22)", 13500, 13500, (13500 / 35500.0).ToString("P")),
                J("TULSA", "202A0100", "UNCLASSIFIED EXCAVATION", 22000, 22000, (22000 / 35500.0).ToString("P")) } };
        }

        /// <summary>
        /// An empty string from Generate means success. The first line is the title, which is the
        /// enum name with underscores turned into spaces.
        /// </summary>
        [Theory]
        [MemberData(nameof(Reports))]
        public void ReportFromImportedData(ReportType type, string ext, string[] rows)
        {
            ImportData.Load();
            var path = Tmp(ext);
            Assert.Equal("", new ReportHelper().Generate(path, type, From, To));
            var lines = Lines(path);
            Assert.Equal(type.ToString().Replace('_', ' '), lines[0]);
            foreach (var row in rows)
                Assert.Contains(row, lines);
        }

        /// <summary>
        /// An unsupported extension, and a year with no sample data, each return a message instead
        /// of writing a file.
        /// </summary>
        [Theory]
        [InlineData(".txt", 2016, "Not support extension.")]
        [InlineData(".csv", 2000, "No data to generate report for.")]
        public void ReportRefusals(string ext, int year, string message)
        {
            ImportData.Load();
            var path = Tmp(ext);
            Assert.Equal(message, new ReportHelper().Generate(path, ReportType.Total_DBE_Payments, new DateTime(year, 1, 1), new DateTime(year, 12, 31)));
            // Tmp never creates the file, so its absence shows that Generate wrote nothing.
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void ReportsFormSavesTheCheckedReport()
        {
            ImportData.Load();
            using (var form = Show(new ReportsForm()))
            {
                // The start controls default to October 2016, the same start as From.
                Assert.Equal(new decimal[] { 10, 2016 }, new[] { ImportTests.Field<NumericUpDown>(form, "numericUpDownStartMonth").Value, ImportTests.Field<NumericUpDown>(form, "numericUpDownStartYear").Value });
                ImportTests.Field<RadioButton>(form, "radioButtonDbePaymentsPerCounty").Checked = true;
                var path = Tmp(".xlsx");
                // The path fills the Save As dialog. The wait ends once the confirmation box has
                // been closed.
                var boxes = Click(form, "buttonSave", path, b => b.Count > 0);
                Assert.Equal(new[] { "Report has exported successfully." }, boxes);
                Assert.Contains(J("TULSA", "2017", 0, 0, 30000, 22000, 0, 0, 0, 0, 30000, 22000, 95000), Lines(path));
            }
        }

        /// <summary>
        /// A lone contract that starts in March 2000 must not stop the form from opening.
        /// </summary>
        [Fact]
        public void ReportsFormOpensWhenTheFirstStartIsBeforeOctober2000()
        {
            var contract = Contract.GetInstance();
            contract.ContractId = 1;
            contract.StartDate = new DateTime(2000, 3, 1);
            Assert.True(DataProvider.InsertContract(ImportData.Reset(), new List<Contract> { contract }));
            var thrown = new List<Exception>();
            // Exceptions in the form's UI handlers go to Application.ThreadException instead of
            // the test, so they are collected here and asserted empty at the end. The handler is
            // removed in finally so later tests are not affected.
            ThreadExceptionEventHandler record = (s, e) => thrown.Add(e.Exception);
            Application.ThreadException += record;
            try
            {
                using (var form = Show(new ReportsForm()))
                    Assert.Equal(2000, ImportTests.Field<NumericUpDown>(form, "numericUpDownStartYear").Value);
            }
            finally { Application.ThreadException -= record; }
            Assert.Empty(thrown);
        }

        /// <summary>Quarters are calendar quarters of the date paid; the DBE target is booked in the start year only.</summary>
        [Fact]
        public void PaymentQuartersAndYears()
        {
            var db = ImportData.Load();
            // Starts from the sample's first Subcontract_Payment row, then adds one payment per
            // date to 170101.
            var rows = new List<object[]> { ImportData.Rows(ImportType.Subcontract_Payment)[0] };
            var dates = new[] { 20170331, 20170401, 20170930, 20171001, 20171231, 20180101 };
            for (int i = 0; i < dates.Length; i++)
                rows.Add(new object[] { 170101, "V1001", 1, "D2001", 20170310, dates[i], 1 << i });
            var file = ImportData.WriteXlsx(Tmp(".xlsx"), rows.ToArray());
            // An empty result from Import means the extra rows were accepted.
            Assert.Empty(ImportData.Import(db, new Dictionary<ImportType, List<string>> { [ImportType.Subcontract_Payment] = new List<string> { file } }));

            var p = DataProvider.GetContractDbePayments(db, 170101, From, To);
            Assert.Equal(new[] { 2017, 2018 }, p.Data.Keys);
            // 2017-03-31 gives Q1 = 1. 2017-04-01 joins the 30,000 in Q2, giving 30,002.
            // 2017-09-30 gives Q3 = 4. 2017-10-01 and 2017-12-31 give Q4 = 8 + 16 = 24.
            Assert.Equal(new double[] { 1, 30002, 4, 24 }, p.Data[2017].QuarterDbePayment);
            // 2018-01-01 is the only date in 2018, so that year's Q1 holds 32.
            Assert.Equal(new double[] { 32, 0, 0, 0 }, p.Data[2018].QuarterDbePayment);
            Assert.Equal(new double[] { 0, 22000, 0, 0 }, p.Data[2017].QuarterDbeItemPayment);
            // The 2018 target is 0 because the 95,000 target is booked only in 2017, the
            // contract's start year.
            Assert.Equal(new[] { 95000.0, 0 }, new[] { Math.Round(p.Data[2017].DbeTarget, 2), p.Data[2018].DbeTarget });
        }

        /// <summary>Payments up to the daily-basis target in the range are race conscious, the rest neutral, a shortfall missing.</summary>
        [Theory]
        [InlineData(2017, 5, 2017, 5, 23 * 95000.0 / 120, 25000 - 23 * 95000.0 / 120, 0)]
        [InlineData(2016, 10, 2018, 12, 30000, 0, 65000)]
        public void RaceConsciousAndNeutralSplit(int y0, int m0, int y1, int m1, double conscious, double neutral, double missing)
        {
            var db = ImportData.Load();
            // The range runs from the first of the start month to the last day of the end month,
            // using DaysInMonth.
            var p = DataProvider.GetContractDbePayments(db, 170101, new DateTime(y0, m0, 1), new DateTime(y1, m1, DateTime.DaysInMonth(y1, m1)));
            // Values are rounded to two decimals on both sides so fractional expected values
            // compare exactly.
            Assert.Equal(new[] { conscious, neutral, missing }.Select(v => Math.Round(v, 2)), new[] { p.RaceConscious, p.RaceNeutral, p.MissingRaceConscious }.Select(v => Math.Round(v, 2)));
        }

        /// <summary>
        /// Builds a contract record that is filled in directly rather than imported, for testing
        /// confidence in isolation.
        /// </summary>
        static ContractorContract CC(int id, ContractStatus status, int startYear, double bid, double commitment, double dbeItemPaid) =>
            new ContractorContract { ContractId = id, Status = status, StartDate = new DateTime(startYear, 1, 1), TotalBidAmount = bid, DbeCommitment = commitment, TotalDbeItemPaid = dbeItemPaid };

        /// <summary>
        /// Per contract: paid × 100 / (bid × commitment), capped at 1, over the Complete contracts with a commitment,
        /// newest start first; total: 1 − shortfall / committed; -1 everywhere for a contractor with none.
        /// </summary>
        [Fact]
        public void ConfidenceFormulaAndUndefinedCase()
        {
            var db = ImportData.Reset();
            var a = Contractor.getInstance();
            a.VendorId = "A";
            // Contracts 4 (In_Progress) and 5 (zero commitment) are left out of the valid set.
            a.Contracts.AddRange(new[] {
                CC(1, ContractStatus.Complete, 2015, 1000000, 10, 80000),  // 0.8, short 20,000 of 100,000
                CC(2, ContractStatus.Complete, 2016, 500000, 10, 60000),   // 1.2 capped to 1, short 0 of 50,000
                CC(3, ContractStatus.Complete, 2014, 200000, 5, 5000),     // 0.5, short 5,000 of 10,000
                CC(4, ContractStatus.In_Progress, 2017, 100000, 10, 0),
                CC(5, ContractStatus.Complete, 2017, 100000, 0, 0) });
            var b = Contractor.getInstance();
            b.VendorId = "B";
            b.Contracts.Add(CC(6, ContractStatus.In_Progress, 2017, 100000, 10, 0));
            // B is inserted before A, yet the results come back as A then B.
            Assert.True(DataProvider.InsertContractors(db, new List<Contractor> { b, a }));

            var conf = ContractorForecastHelper.ComputeConfidence(db);
            Assert.Equal(new[] { "A", "B" }, conf.Select(c => c.Contractor));
            // The valid contracts are ordered newest start first: 2 (2016), 1 (2015), 3 (2014).
            Assert.Equal(new[] { 2, 1, 3 }, conf[0].ValidContracts);
            // Average = (1 + 0.8 + 0.5) / 3. Last = 1, from contract 2. Max = 1 and min = 0.5.
            // FiftyFifty 0.825 equals half the newest (1) plus half the mean of the other two
            // ((0.8 + 0.5) / 2 = 0.65).
            Assert.Equal(new[] { 2.3 / 3, 1, 0.825, 1, 0.5, 0.84 }.Select(v => Math.Round(v, 6)),
                new[] { conf[0].ConfidenceAverage, conf[0].ConfidenceLastContract, conf[0].ConfidenceFiftyFifty, conf[0].ConfidenceMax, conf[0].ConfidenceMin, conf[0].ConfidenceTotal }.Select(v => Math.Round(v, 6)));
            Assert.Equal(new double[] { -1, -1, -1, -1, -1, -1 },
                new[] { conf[1].ConfidenceAverage, conf[1].ConfidenceLastContract, conf[1].ConfidenceFiftyFifty, conf[1].ConfidenceMax, conf[1].ConfidenceMin, conf[1].ConfidenceTotal });
            Assert.Empty(conf[1].ValidContracts);
        }

        // ---- The forms, shown under Xvfb; their message boxes and save dialog are answered by a timer ----

        /// <summary>Properties.Settings.Default.ForecastLastUpdate (the settings class is internal).</summary>
        static string LastUpdate()
        {
            // The settings class is found by its full name through reflection, and its Default
            // instance is read statically.
            var settings = typeof(ForecastForm).Assembly.GetType("ELTEMEX.Properties.Settings");
            return (string)settings.GetProperty("ForecastLastUpdate").GetValue(settings.GetProperty("Default").GetValue(null));
        }

        static TForm Show<TForm>(TForm form) where TForm : Form
        {
            form.Show();
            // Pumping messages once lets the form's Load handlers run before the tests read its
            // fields.
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Clicks a button of the form; message boxes are closed and their texts returned, a save dialog gets
        /// <paramref name="saveAs"/>. Waits (pumping messages) until <paramref name="done"/> holds for the texts.
        /// </summary>
        static List<string> Click(Form form, string button, string saveAs = null, Func<List<string>, bool> done = null)
        {
            var boxes = new List<string>();
            // This is a WinForms timer, so ticks run on the UI thread. They keep firing inside the
            // modal loop of a message box or dialog, which is why boxes are closed here and not
            // after PerformClick returns.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (var open in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
                    if (open.GetType().Name == "MessageBoxForm")
                    {
                        // The text is read from the message box form's private field before
                        // closing it, because closing lets the blocked code continue.
                        boxes.Add(ImportTests.Field<string>(open, "msgbox_text"));
                        open.Close();
                    }
                    else if (open.Text == "Save As")
                    {
                        // The file-name box is found as the combo box that already shows an .xlsx
                        // or .csv name. A dialog whose name has another extension would make First
                        // throw.
                        open.Controls.OfType<ComboBox>().First(c => c.Text.EndsWith(".xlsx") || c.Text.EndsWith(".csv")).Text = saveAs;
                        open.Controls.OfType<Button>().First(c => c.Text == "Save").PerformClick();
                    }
            };
            timer.Start();
            ImportTests.Field<Button>(form, button).PerformClick();
            // Without done there is no wait, and the result holds only the boxes closed while
            // PerformClick ran. Otherwise messages are pumped until done holds or 30 seconds pass.
            for (var until = DateTime.Now.AddSeconds(30); done != null && !done(boxes) && DateTime.Now < until;)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            timer.Stop();
            return boxes;
        }

        [Fact]
        public void ForecastLoadsConfidenceContractsAndLastUpdate()
        {
            ImportData.Load();
            using (var form = Show(new ForecastForm()))
            {
                // Only V1001 has contracts in the sample, so exactly one confidence entry is
                // expected.
                var conf = ImportTests.Field<List<Confidence>>(form, "_confidence").Single();
                // V1001 has two contracts, but only 170101 counts as valid.
                Assert.Equal(new object[] { "V1001", 2, 1, Math.Round(Conf, 6), 0.23 },
                    new object[] { conf.Contractor, conf.TotalContracts.Count, conf.ValidContracts.Single() == 170101 ? 1 : 0, Math.Round(conf.ConfidenceAverage, 6), conf.ConfidenceTotal });
                // The list shows only 170102, not 170101.
                Assert.Equal(new[] { 170102 }, ImportTests.Field<ListBox>(form, "listBoxContracts").Items.Cast<int>());
                Assert.Equal(LastUpdate(), ImportTests.Field<Label>(form, "labelLastUpdateDate").Text);
            }
        }

        [Fact]
        public void ForecastUpdateSyncsRecomputesAndSavesTheDate()
        {
            var db = ImportData.Load();
            // Dropping the contractor data leaves the form with an empty confidence list until
            // Update rebuilds it.
            DataProvider.DropContractor(db);
            using (var form = Show(new ForecastForm()))
            {
                Assert.Empty(ImportTests.Field<List<Confidence>>(form, "_confidence"));
                var boxes = Click(form, "buttonUpdate", done: b => b.Count > 0);
                Assert.Equal(new[] { "The data has been updated successfully" }, boxes);
                Assert.Equal(Math.Round(Conf, 6), Math.Round(ImportTests.Field<List<Confidence>>(form, "_confidence").Single().ConfidenceAverage, 6));
                // The saved setting and the label both use the yyyy-MM-dd form of today's date.
                var today = DateTime.Now.ToString("yyyy-MM-dd");
                Assert.Equal(new[] { today, today }, new[] { LastUpdate(), ImportTests.Field<Label>(form, "labelLastUpdateDate").Text });
            }
        }

        [Fact]
        public void ForecastConfidenceHistogram()
        {
            ImportData.Load();
            using (var form = Show(new ForecastForm()))
            {
                Click(form, "buttonChartHistogram");
                var chart = ImportTests.Field<LiveCharts.WinForms.CartesianChart>(form, "cartesianChart");
                // There are ten buckets. Conf ≈ 23.16% falls in the third, whose label is "30%",
                // so the labels are bucket upper bounds.
                Assert.Equal(new[] { 0, 0, 1, 0, 0, 0, 0, 0, 0, 0 }, chart.Series.Single().Values.Cast<int>());
                Assert.Equal(new[] { "10%", "30%", "100%" }, new[] { 0, 2, 9 }.Select(i => chart.AxisX.Single().Labels[i]));
                Assert.True(chart.Visible);
            }
        }

        [Fact]
        public void ContractForecastOfTheChosenContract()
        {
            ImportData.Load();
            using (var form = Show(new ForecastForm()))
            {
                // Selecting 170102 picks the in-progress contract, with a 38,400 target and 13,500
                // paid.
                ImportTests.Field<ListBox>(form, "listBoxContracts").SelectedItem = 170102;
                // An empty result means no warning box appeared.
                Assert.Empty(Click(form, "buttonChartForecast"));
                // Forecast = 38,400 × Conf ≈ 8,892.63. The confidence is shown with the "P"
                // format.
                Assert.Equal(new[] { N(38400), N(38400 * Conf), N(13500), Conf.ToString("P") },
                    new[] { "labelTotalValue", "labelForecastValue", "labelPaidValue", "labelConfidenceValue" }.Select(l => ImportTests.Field<Label>(form, l).Text));
                Assert.True(ImportTests.Field<Panel>(form, "panelForecastSummary").Visible);
                var chart = ImportTests.Field<LiveCharts.WinForms.CartesianChart>(form, "cartesianChart");
                // The two series are paid minus total (13,500 − 38,400 = −24,900) and paid minus
                // forecast (≈ 4,607.37).
                Assert.Equal(new[] { Math.Round(13500 - 38400.0, 2), Math.Round(13500 - 38400 * Conf, 2) }, chart.Series.Select(s => s.Values.Cast<double>().Single()));
                // The single axis label is May 1, 2018, the month of 170102's 2018-05-31 item
                // payment.
                Assert.Equal(new DateTime(2018, 5, 1).ToShortDateString(), chart.AxisX.Single().Labels.Single());
            }
        }

        [Theory]
        [InlineData(ImportType.DBE_Certificates_Numbers, false, "You need to choose at least one contract.")]
        [InlineData(ImportType.Item_Payment, true, "The confidence value of the contract you choose is not defined.")]
        public void ContractForecastWarnings(ImportType last, bool choose, string warning)
        {
            ImportData.Load(last);
            using (var form = Show(new ForecastForm()))
            {
                var list = ImportTests.Field<ListBox>(form, "listBoxContracts");
                // ClearSelected covers the case with no contract chosen. Otherwise the data loaded
                // for this case leaves 170102's confidence undefined.
                if (choose) list.SelectedItem = 170102;
                else list.ClearSelected();
                Assert.Equal(new[] { warning }, Click(form, "buttonChartForecast", done: b => b.Count > 0));
                // When a warning is shown, the summary panel stays hidden.
                Assert.False(ImportTests.Field<Panel>(form, "panelForecastSummary").Visible);
            }
        }

        [Fact]
        public void ForecastExportsTheConfidenceList()
        {
            ImportData.Load();
            using (var form = Show(new ForecastForm()))
            {
                var path = Tmp(".xlsx");
                // The preset name ends in .xlsx, so Click's timer can find the dialog's file-name
                // box before replacing its text with the temp path.
                ImportTests.Field<SaveFileDialog>(form, "saveFileDialogItems").FileName = "confidence.xlsx";
                Assert.Equal(new[] { "The data has been exported successfully" }, Click(form, "buttonExport", path, b => b.Count > 0));
                var lines = Lines(path);
                Assert.StartsWith("Contractor ID|Total Contracts|Valid Contracts|Confidence (Average %)", lines[0]);
                // Conf × 100 rounded to two places is 23.16. With a single valid contract, the
                // average, last, fifty-fifty, max and min columns all hold that value. The last
                // column, 23, is the 0.23 total as a percentage.
                var pct = Math.Round(Conf * 100, 2);
                Assert.Equal(new[] { string.Join("|", new object[] { "V1001", 2, 1, pct, pct, pct, pct, pct, 23 }) }, lines.Skip(1));
            }
        }

        /// <summary>A payment stamped later in the day on the last day of the range counts in both item code reports.</summary>
        [Fact]
        public void ItemCodeReportsIncludeTheWholeLastDay()
        {
            var db = ImportData.Load();
            // Adds a 1,000 DBE item payment at 15:30 UTC on 2017-04-30, the last day of the range
            // requested below.
            db.GetCollection<BsonDocument>(ItemCode.CollectionName).UpdateOne(new BsonDocument("code", "202A0100"), new BsonDocument("$push", new BsonDocument("payments", new BsonDocument {
                { "county", "TULSA" }, { "contract_id", 170101 }, { "prime_vendor_id", "V1001" }, { "dbe_type", true },
                { "date", new DateTime(2017, 4, 30, 15, 30, 0, DateTimeKind.Utc) }, { "paid_amount", 1000.0 } })));
            var p5 = new CultureInfo("en-US", false).NumberFormat;
            p5.PercentDecimalDigits = 5;
            string perCounty = Tmp(".csv"), perItemCode = Tmp(".csv");
            Assert.Equal("", new ReportHelper().Generate(perCounty, ReportType.Total_DBE_Payments_Per_County_Per_Item_Code, new DateTime(2017, 4, 1), new DateTime(2017, 4, 30)));
            // 23,000 = 22,000 + 1,000, so the payment made later that day is counted even though
            // the range ends at midnight of April 30.
            Assert.Contains(J("202A0100", "UNCLASSIFIED EXCAVATION", "TULSA", 23000, 1.0.ToString("P", p5), 1.0.ToString("P", p5)), Lines(perCounty));
            Assert.Equal("", new ReportHelper().Generate(perItemCode, ReportType.Total_DBE_Payments_Per_Item_Code_Per_County, new DateTime(2017, 4, 1), new DateTime(2017, 4, 30)));
            // The per-county share stays at 100% because all 23,000 for this code was paid in
            // TULSA.
            Assert.Contains(J("TULSA", "202A0100", "UNCLASSIFIED EXCAVATION", 23000, 23000, 1.0.ToString("P")), Lines(perItemCode));
        }
    }
}
