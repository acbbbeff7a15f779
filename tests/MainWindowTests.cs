/*
 * Drives MainForm and its dialogs after an import and checks the lists, summaries, Refresh,
 * missing-field editing, the error log, Reset and the loader's failure path. StartUi installs a
 * WinForms synchronization context and a 50 ms timer. The timer answers every message box with
 * _answer, records it in _boxes, and passes the first other modal dialog to _onDialog. The helpers
 * Pump and Idle pump messages until background work ends, with a 30 s limit. Tests reach private
 * controls and handlers through reflection, and Dispose restores the saved context and stops the
 * timer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ELTEMEX;
using ELTEMEX.Code.Data;
using MongoDB.Driver;
using Xunit;

namespace DbeTracking.Tests
{
    /// <summary>
    /// Main window jobs after an import (lists, county filter, summaries, Refresh, missing fields, Errors, Reset),
    /// run on the forms under Xvfb against the MongoDB stand-in. Message boxes are answered by a timer.
    /// </summary>
    public class MainWindowTests : IDisposable
    {
        /// <summary>
        /// Includes public members as well, so Call can invoke public or private handlers alike.
        /// </summary>
        const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
        /// <summary>
        /// Captured when the test object is created, so that Dispose can put back whatever context
        /// was current before StartUi replaced it.
        /// </summary>
        readonly SynchronizationContext _savedContext = SynchronizationContext.Current;
        /// <summary>
        /// Each answered message box is recorded as "title: text", in the order the boxes appeared.
        /// </summary>
        readonly List<string> _boxes = new List<string>();
        System.Windows.Forms.Timer _timer;
        /// <summary>
        /// Yes by default. Tests that need a different reply set it before the action that shows
        /// the box.
        /// </summary>
        DialogResult _answer = DialogResult.Yes;
        /// <summary>
        /// Runs once, on the next non-message-box dialog, and is cleared once taken. Any later
        /// dialog is simply closed.
        /// </summary>
        Action<Form> _onDialog;
        /// <summary>
        /// Keeps each dialog from being handled again on later ticks while it is still open.
        /// </summary>
        readonly List<Form> _dialogs = new List<Form>();

        public void Dispose()
        {
            // The timer exists only if StartUi ran, hence the null check.
            _timer?.Dispose();
            SynchronizationContext.SetSynchronizationContext(_savedContext);
        }

        /// <summary>Answers every message box with _answer (recording "title: text"), and hands the first other dialog to _onDialog.</summary>
        void StartUi()
        {
            // The BackgroundWorkers (Loader, the save of the missing fields) report back through the WinForms context.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            _timer = new System.Windows.Forms.Timer { Interval = 50 };
            _timer.Tick += (s, e) =>
            {
                // The open forms are copied first because answering a box closes it and changes
                // Application.OpenForms during the loop.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (f.GetType().Name == "MessageBoxForm" && f.Visible)
                    {
                        // The box text is read from its private msgbox_text field; the title comes
                        // from Text, which is empty for untitled boxes and gives entries that
                        // begin with ": ".
                        _boxes.Add(f.Text + ": " + ImportTests.Field<string>(f, "msgbox_text"));
                        f.DialogResult = _answer;
                    }
                    else if (f.Modal && f.Visible && !_dialogs.Contains(f))
                    {
                        // Run after this tick, so that the boxes the dialog shows are answered by later ticks;
                        // a dialog nobody waits for is closed.
                        _dialogs.Add(f);
                        var act = _onDialog ?? (d => d.Close());
                        _onDialog = null;
                        // If the handler throws, the exception text is recorded in _boxes and the
                        // dialog is closed, so the failure shows up in the test's assertions and
                        // does not leave a modal loop waiting.
                        f.BeginInvoke(new Action(() =>
                        {
                            try { act(f); }
                            catch (Exception ex) { _boxes.Add("failed: " + ex); f.Close(); }
                        }));
                    }
                }
            };
            _timer.Start();
        }

        /// <summary>
        /// Finds the method by name on the runtime type. Handlers get null as sender, and an
        /// overloaded name would make GetMethod throw.
        /// </summary>
        static object Call(object o, string name, params object[] args) => o.GetType().GetMethod(name, Any).Invoke(o, args);

        static void Pump(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            // Sleeping 10 ms between DoEvents calls keeps the loop from spinning while queued
            // callbacks still get run.
            while (!done() && watch.ElapsedMilliseconds < 30000) { Application.DoEvents(); Thread.Sleep(10); }
            // Checking once more after the loop turns a timeout into a failed assertion rather
            // than a hang.
            Assert.True(done(), "timed out");
        }

        static void Idle(MainForm form)
        {
            var loader = ImportTests.Field<Loader>(form, "_loader");
            // Pumps once first so a job just queued on the loader can start before IsBusy is read.
            Application.DoEvents();
            Pump(() => !loader.IsBusy);
        }

        /// <summary>Opens the main window as MainForm_Load does.</summary>
        MainForm OpenMainForm()
        {
            StartUi();
            var form = new MainForm();
            // Under the test host Assembly.GetEntryAssembly() is null, so MainForm_Load stops at its title line;
            // the rest of it (connect, LoadContracts) is run below.
            ThreadExceptionEventHandler ignore = (s, e) => { };
            // Show raises MainForm_Load's exception through Application.ThreadException, and this
            // empty handler lets the test carry on past it.
            Application.ThreadException += ignore;
            form.Show();
            Application.ThreadException -= ignore;
            // The database is checked and set by hand, then LoadContracts is invoked with a null
            // first argument and true, in place of the rest of the load handler.
            Assert.True(DataProvider.CheckDatabase());
            form.GetType().GetField("_database", Any).SetValue(form, DataProvider.GetDatabase());
            Call(form, "LoadContracts", null, true);
            Idle(form);
            return form;
        }

        /// <summary>
        /// The county filter is a ComboBox and the other lists are ListBoxes; both derive from
        /// ListControl, so the field is read as that and then narrowed.
        /// </summary>
        static string Items(MainForm form, string list) => string.Join(",", ImportTests.Field<ListControl>(form, list) is ComboBox c ? c.Items.Cast<object>() : ImportTests.Field<ListBox>(form, list).Items.Cast<object>());

        /// <summary>
        /// Gives "contracts / contractors / subcontractors"; when all three are empty the result is
        /// " /  / ".
        /// </summary>
        static string Lists(MainForm form) => Items(form, "listBoxContracts") + " / " + Items(form, "listBoxContractors") + " / " + Items(form, "listBoxSubcontractors");

        /// <summary>The summary grid as key → value (first row of a key).</summary>
        static Dictionary<string, string> Summary(MainForm form)
        {
            // The group box caption is stored under "title", so a test can tell which summary is
            // on show.
            var result = new Dictionary<string, string> { ["title"] = ImportTests.Field<GroupBox>(form, "groupBoxSummary").Text };
            foreach (DataGridViewRow row in ImportTests.Field<DataGridView>(form, "dataGridViewSummary").Rows)
                if (!result.ContainsKey(row.Cells[0].Value.ToString())) result.Add(row.Cells[0].Value.ToString(), row.Cells[1].Value.ToString());
            return result;
        }

        static void Select(MainForm form, string list, object item)
        {
            var control = ImportTests.Field<ListControl>(form, list);
            // IndexOf returns -1 for a missing item, which clears the selection and does not fail
            // here.
            control.SelectedIndex = control is ComboBox c ? c.Items.IndexOf(item) : ((ListBox)control).Items.IndexOf(item);
            // Selecting starts a loader job, so the test waits for it before reading the lists.
            Idle(form);
        }

        [Fact]
        public void ListsAndCountyFilterShowTheImportedData()
        {
            ImportData.Load();
            using (var form = OpenMainForm())
            {
                Assert.Equal("170102,170101 / V1001 / D2001,D2002", Lists(form));
                Assert.Equal("All,OKLAHOMA,TULSA", Items(form, "comboBoxCounty"));

                Select(form, "comboBoxCounty", "TULSA");
                // Filtering by TULSA leaves contract 170101 and its subcontractor D2001; the
                // contractor V1001 appears under both counties.
                Assert.Equal("170101 / V1001 / D2001", Lists(form));
                Select(form, "comboBoxCounty", "OKLAHOMA");
                Assert.Equal("170102 / V1001 / D2002", Lists(form));
                // The county list keeps every entry after filtering, so the user can switch to
                // another county.
                Assert.Equal("All,OKLAHOMA,TULSA", Items(form, "comboBoxCounty"));
                Select(form, "comboBoxCounty", "All");
                Assert.Equal("170102,170101 / V1001 / D2001,D2002", Lists(form));
            }
        }

        [Fact]
        public void SelectingAContractAContractorOrASubcontractorFillsTheSummary()
        {
            ImportData.Load();
            using (var form = OpenMainForm())
            {
                Select(form, "listBoxContracts", 170101);
                var s = Summary(form);
                // The amounts are formatted with "N" in the current culture, as the grid shows
                // them.
                Assert.Equal(new[] { "Contract Summary", "170101", "V1001", "Complete", "TULSA", 940000d.ToString("N"), 300000d.ToString("N"), 30000d.ToString("N") },
                    new[] { s["title"], s["Contract ID"], s["Vendor ID"], s["Status"], s["County"], s["Total Paid"], s["Total Prime Payments"], s["Total Subcontract Payments"] });
                Assert.Equal(new DateTime(2017, 8, 31).ToShortDateString(), s["Close Out Date"]);

                Select(form, "listBoxContractors", "V1001");
                s = Summary(form);
                // Total Paid 395000 is 300000 + 95000, the prime payments of the two contracts,
                // and Total Subcontract Paid 44000 is 29000 + 15000 from their subcontracts.
                Assert.Equal(new[] { "Contractor Summary", "2", "1", "1", 1430000d.ToString("N"), 395000d.ToString("N"), "2", 44000d.ToString("N") },
                    new[] { s["title"], s["Total Contracts"], s["Total In Progress Contracts"], s["Total Complete Contracts"], s["Total Bid Amount"], s["Total Paid"], s["Total Subcontracts"], s["Total Subcontract Paid"] });

                Select(form, "listBoxSubcontractors", "D2002");
                s = Summary(form);
                // Total Paid 95000 is 170102's prime payment total; the 15000 is D2002's own
                // share.
                Assert.Equal(new[] { "Subcontractor Summary", "D2002", "True", "1", 95000d.ToString("N"), 15000d.ToString("N") },
                    new[] { s["title"], s["Vendor ID"], s["DBE Type"], s["Total Contracts"], s["Total Paid"], s["Total This Subcontractor Paid"] });
            }
        }

        [Fact]
        public void RefreshRebuildsContractorsAndSubcontractors()
        {
            var db = ImportData.Load();
            // The contractor and subcontractor collections are dropped so that Refresh has to
            // rebuild them from the contracts.
            DataProvider.DropContractor(db);
            DataProvider.DropSubcontractor(db);
            using (var form = OpenMainForm())
            {
                Call(form, "buttonRefresh_Click", null, EventArgs.Empty);
                Idle(form);
                // The success message comes from a later callback, so the test waits for exactly
                // one box.
                Pump(() => _boxes.Count == 1);
                Assert.Equal("Succeed: The data has updated successfully", _boxes[0]);
            }
            var contractor = DataProvider.GetContractors(db, null)["V1001"];
            Assert.Equal("170101:300000,170102:95000", string.Join(",", contractor.Contracts.OrderBy(c => c.ContractId).Select(c => c.ContractId + ":" + c.TotalPaid)));
            // D2001 shows 29000, the close-out amount, not the 30000 summed from its payments.
            Assert.Equal("D2001:29000,D2002:15000", string.Join(",", contractor.Subcontracts.Select(c => c.SubcontractVendorId + ":" + c.TotalPaid)));
            Assert.Equal("D2001:170101:29000,D2002:170102:15000", string.Join(",", DataProvider.GetSubcontractors(db, null).Values
                .SelectMany(v => v.Contracts.Select(c => v.VendorId + ":" + c.ContractId + ":" + c.SubcontractorPaid))));
        }

        [Fact]
        public void RefreshOnAnEmptyDatabaseReportsTheFirstError()
        {
            ImportData.Reset();
            using (var form = OpenMainForm())
            {
                Call(form, "buttonRefresh_Click", null, EventArgs.Empty);
                Idle(form);
                Pump(() => _boxes.Count == 1);
                // On an empty database the first failing step is the contractor insert, and only
                // that error is shown.
                Assert.Equal(": Error: Error when inserting contractors into the database.", _boxes[0]);
            }
        }

        static Contract NewContract(int id, string vendor, ContractStatus status, string type, double primePaid, params Subcontract[] subcontracts)
        {
            var c = Contract.GetInstance();
            c.ContractId = id;
            c.VendorId = vendor;
            c.Status = status;
            c.ContractType = type;
            c.TotalPrimePayments = primePaid;
            // The contract's subcontract total is the sum of its subcontracts' paid amounts, so it
            // stays consistent with them.
            c.TotalSubcontractPayments = subcontracts.Sum(s => s.TotalPaid);
            // Each contract gets one category named after its type, which the contractor record's
            // AllCategories list echoes.
            c.Categories = new List<Category> { new Category { Description = type + "-CAT" } };
            c.Subcontracts = subcontracts.ToList();
            return c;
        }

        static Subcontract Sub(string vendor, bool dbe, double paid) => new Subcontract { VendorId = vendor, DbeType = dbe, TotalPaid = paid, SubcontractPayment = new List<SubcontractPayment>() };

        [Fact]
        public void SyncTotalsPerContractorAndSubcontractor()
        {
            var db = ImportData.Reset();
            DataProvider.InsertContract(db, new List<Contract>
            {
                NewContract(1, "V1", ContractStatus.In_Progress, "T1", 100, Sub("S1", true, 20), Sub("S2", false, 10)),
                NewContract(2, "V1", ContractStatus.Complete, "T1", 50, Sub("S1", true, 5)),
                NewContract(3, "V2", ContractStatus.In_Progress, "T2", 7, Sub("S2", true, 3)),
                NewContract(4, "", ContractStatus.In_Progress, "T3", 9, Sub("S3", true, 1)),
            });
            // Syncing twice gives the same records with no errors, so a second run does not
            // duplicate anything.
            for (int run = 0; run < 2; run++)
            {
                Assert.Empty(ContractorForecastHelper.Sync(db));
                Assert.Empty(SubcontractorForecastHelper.Sync(db));
            }

            // Contractors: one record per vendor (none for a contract without one), subcontracts merged per vendor.
            Assert.Equal(new[] { "V1 1,2 150 S1:25,S2:10 T1 T1-CAT", "V2 3 7 S2:3 T2 T2-CAT" }, DataProvider.GetContractors(db, null).Values.Select(c =>
                c.VendorId + " " + string.Join(",", c.Contracts.Select(x => x.ContractId).OrderBy(x => x)) + " " + c.Contracts.Sum(x => x.TotalPaid) + " "
                + string.Join(",", c.Subcontracts.OrderBy(x => x.SubcontractVendorId).Select(x => x.SubcontractVendorId + ":" + x.TotalPaid)) + " "
                + string.Join("|", c.AllContractType) + " " + string.Join("|", c.AllCategories)));
            // Subcontractors: non-DBE once any contract says so, this vendor's share and the contract totals per contract.
            Assert.Equal(new[] { "S1 True 1:20/30/100,2:5/5/50", "S2 False 1:10/30/100,3:3/3/7" }, DataProvider.GetSubcontractors(db, null).Values.Select(s =>
                s.VendorId + " " + s.DbeType + " " + string.Join(",", s.Contracts.OrderBy(x => x.ContractId)
                    .Select(x => x.ContractId + ":" + x.SubcontractorPaid + "/" + x.TotalSubcontractPaid + "/" + x.TotalPaid))));
        }

        /// <summary>Types a value into the Value cell of the row and ends the edit, as the grid does.</summary>
        static string Enter(ContractMissingFieldsForm form, DataGridView grid, int row, string value)
        {
            // Column 2 is the Value column; columns 0 and 1 hold the contract id and field name.
            grid[2, row].Value = value;
            // The end-edit handler is called directly, since setting Value in code does not raise
            // it.
            Call(form, "dataGridViewResult_CellEndEdit", grid, new DataGridViewCellEventArgs(2, row));
            // The returned value is read after the handler runs, because the handler may clear or
            // correct what was typed.
            return grid[2, row].Value.ToString();
        }

        [Fact]
        public void MissingFieldsAreCountedEditedAndSaved()
        {
            var rows = ImportData.Rows(ImportType.Proposal).ToList();
            // 170103 leaves most fields empty and 170104 carries an unknown status, so each adds
            // its own missing-field entries.
            rows.Add(new object[] { 170103, "A", "AWARDED", null, "FED", null, null, null, null, null, null, 2009, null, "CD", "CALENDAR DAYS", null, "DAYS", null });
            rows.Add(new object[] { 170104, "X", "?", "ROADWAY", "FED", 5, 1000, null, "L", "TULSA", "DIVISION 1", 2009, "03/01/2017", "CD", "CALENDAR DAYS", 10, "DAYS", null });
            var db = ImportData.Reset();
            // Importing the extended proposal file must give no errors, since the gaps are
            // reported later as missing fields and not as import errors.
            Assert.Empty(ImportHelper.Import(db, ImportType.Proposal, ImportData.WriteXlsx(Path.GetTempFileName() + ".xlsx", rows.ToArray())));
            // Keyed by field name, so every row the dialog lists gets a value; "Tulsa" and
            // "division 3" also test how case is handled on save.
            var values = new Dictionary<string, string> { ["contract_type"] = "BRIDGE", ["dbe_commitment"] = "7", ["total_bid_amount"] = "1000", ["location"] = "SH-1",
                ["county"] = "Tulsa", ["division"] = "division 3", ["award_date"] = "02/20/2017", ["start_date"] = "2017-03-01", ["bid_days"] = "20", ["proposal_status"] = "A" };

            using (var form = OpenMainForm())
            {
                var warning = ImportTests.Field<Control>(form, "circularButtonWarning");
                Assert.True(warning.Visible);
                // Four contracts have missing fields: 170101 and 170102 lack award_date, and
                // 170103 and 170104 have their own gaps.
                Assert.Equal("4", warning.Text);
                var listed = new List<string>();
                _onDialog = dialog =>
                {
                    var missingForm = (ContractMissingFieldsForm)dialog;
                    var grid = ImportTests.Field<DataGridView>(missingForm, "dataGridViewResult");
                    for (int r = 0; r < grid.Rows.Count; r++)
                    {
                        listed.Add(grid[0, r].Value + ":" + grid[1, r].Value);
                        Enter(missingForm, grid, r, values[grid[1, r].Value.ToString()]);
                    }
                    Call(missingForm, "buttonSave_Click", null, EventArgs.Empty);
                };
                // Clicking the warning opens the modal dialog; the timer hands it to _onDialog,
                // which fills every row and saves.
                Call(form, "circularButtonWarning_Click", null, EventArgs.Empty);

                Assert.Equal("170101:award_date,170102:award_date,170103:contract_type,170103:dbe_commitment,170103:total_bid_amount,170103:location,170103:county,"
                    + "170103:division,170103:award_date,170103:start_date,170103:bid_days,170104:proposal_status", string.Join(",", listed));
                Assert.Equal(new[] { "Confirmation: Are you sure to save all the modifications you made?", "Succeed: Changes have been saved." }, _boxes);
                // 170104 is now awarded and so needs its award date.
                Assert.Equal("1", warning.Text);
            }
            var saved = DataProvider.GetContract(db, 170103);
            // County keeps "Tulsa" as typed while division is saved upper-cased. The expected 20
            // daily amounts and 70 total match the 20 bid days and 7 percent of the 1000 bid.
            Assert.Equal("BRIDGE Tulsa DIVISION 3 2017-02-20 2017-03-01 20 7 1000 20 70", string.Join(" ", saved.ContractType, saved.County, saved.Division,
                saved.AwardDate.ToString("yyyy-MM-dd"), saved.StartDate.ToString("yyyy-MM-dd"), saved.BidDays, saved.DbeCommitment, saved.TotalBidAmount,
                saved.DailyDbeAmount.Count, saved.DailyDbeAmount.Sum(d => d.Amount)));
            Assert.Equal(new[] { "award_date" }, AnalysisHelper.GetConctractMissingFields(db)[170104]);
        }

        [Theory]
        [InlineData("", "")]
        [InlineData("contract_type=", "contract_type")]
        [InlineData("fund_type=", "fund_type")]
        [InlineData("proposal_status=X,county=,bid_days=-1", "proposal_status")]
        [InlineData("fund_type=STATE,county=,bid_days=-1", "")]
        [InlineData("dbe_commitment=-1", "dbe_commitment")]
        [InlineData("dbe_commitment=0,county=,bid_days=-1", "")]
        [InlineData("vendor_id=", "vendor_id")]
        [InlineData("vendor_id=,status=Proposal", "")]
        [InlineData("total_bid_amount=-1,location=,county=,division=", "total_bid_amount,location,county,division")]
        [InlineData("award_date=min,start_date=min,bid_days=-1", "award_date,start_date,bid_days")]
        public void MissingFieldRules(string changes, string expected)
        {
            var db = ImportData.Reset();
            var c = NewContract(1, "V1", ContractStatus.In_Progress, "T1", 0);
            // Starts from a contract with every checked field filled, so each case alters only the
            // fields it names.
            c.BindFields(new Dictionary<string, string> { ["proposal_status"] = "A", ["fund_type"] = "FED", ["dbe_commitment"] = "10", ["total_bid_amount"] = "1000",
                ["location"] = "L", ["county"] = "TULSA", ["division"] = "DIVISION 8", ["award_date"] = "2017-02-20", ["start_date"] = "2017-03-01", ["bid_days"] = "10" });
            foreach (var change in changes.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Split('=')))
            {
                // "status" changes the contract status, "min" binds DateTime.MinValue as text, and
                // any other pair is bound as given, with an empty value for fields such as county.
                if (change[0] == "status") c.Status = (ContractStatus)Enum.Parse(typeof(ContractStatus), change[1]);
                else if (change[1] == "min") c.BindFields(new Dictionary<string, string> { [change[0]] = DateTime.MinValue.ToString() });
                else c.BindFields(new Dictionary<string, string> { [change[0]] = change[1] });
            }
            DataProvider.InsertContract(db, new List<Contract> { c });
            var missing = AnalysisHelper.GetConctractMissingFields(db);
            // A contract with nothing missing has no entry, which is compared as "".
            Assert.Equal(expected, missing.ContainsKey(1) ? string.Join(",", missing[1]) : "");
        }

        [Theory]
        [InlineData("proposal_status", "X", "No", "", "Invalid Value")]
        [InlineData("dbe_commitment", "101", "No", "", "Invalid Value")]
        [InlineData("dbe_commitment", "-1", "No", "", "Invalid Value")]
        [InlineData("dbe_commitment", "ten", "No", "", "Invalid Value")]
        [InlineData("total_bid_amount", "-5", "No", "", "Invalid Value")]
        [InlineData("total_bid_amount", "lots", "No", "", "Invalid Value")]
        [InlineData("county", "Tulsaa", "No", "", "County")]
        [InlineData("county", "Tulsaa", "Yes", "Tulsa", "County")]
        [InlineData("division", "DIVISON 3", "No", "", "Division")]
        [InlineData("division", "DIVISON 3", "Yes", "DIVISION 3", "Division")]
        [InlineData("bid_days", "-3", "No", "", "Invalid Value")]
        [InlineData("bid_days", "2.5", "No", "", "Invalid Value")]
        [InlineData("award_date", "2017-02-30", "No", "", "Invalid Value")]
        [InlineData("start_date", "someday", "No", "", "Invalid Value")]
        public void MissingFieldsFormChecksEachValue(string field, string typed, string answer, string kept, string boxTitle)
        {
            StartUi();
            // The answer decides the County and Division boxes: Yes keeps the suggested spelling
            // and No clears the cell.
            _answer = (DialogResult)Enum.Parse(typeof(DialogResult), answer);
            using (var form = new ContractMissingFieldsForm(new Dictionary<int, List<string>> { [170101] = new List<string> { field } }))
            {
                form.Show();
                Assert.Equal(kept, Enter(form, ImportTests.Field<DataGridView>(form, "dataGridViewResult"), 0, typed));
                // Only the title before ':' is compared, and SingleOrDefault fails if more than
                // one box appeared.
                Assert.Equal(boxTitle, _boxes.Select(b => b.Split(':')[0]).SingleOrDefault());
            }
        }

        [Fact]
        public void ErrorsArePagedAndExported()
        {
            var db = ImportData.Reset();
            var now = DateTime.Now;
            // Timestamps go back one minute per entry, so m0 is the newest and m149 the oldest.
            DataProvider.InsertLogs(db, Enumerable.Range(0, 150).Select(i => new Error { Timestamp = now.AddMinutes(-i), Type = ErrorType.Import, Path = "f" + i, Message = "m" + i }).ToList());
            StartUi();
            using (var form = new ErrorForm())
            {
                form.Show();
                var grid = ImportTests.Field<DataGridView>(form, "dataGridViewErrors");
                Func<string> page = () => ImportTests.Field<Label>(form, "labelPage").Text + " " + grid.Rows.Count + " " + grid[3, 0].Value + " " + ImportTests.Field<Button>(form, "buttonPrevious").Enabled + " " + ImportTests.Field<Button>(form, "buttonNext").Enabled;
                // A page holds 100 rows, so 150 errors make two pages. Previous is disabled on
                // page 1, and column 3 holds the message.
                Assert.Equal("Page 1 of 2 (150 errors) 100 m0 False True", page());
                Call(form, "buttonNext_Click", null, EventArgs.Empty);
                // Page 2 holds the remaining 50 rows, starting at m100, with Next disabled.
                Assert.Equal("Page 2 of 2 (150 errors) 50 m100 True False", page());
                Call(form, "buttonPrevious_Click", null, EventArgs.Empty);
                Assert.Equal("Page 1 of 2 (150 errors) 100 m0 False True", page());
                Assert.True(ImportTests.Field<Button>(form, "buttonExport").Visible);

                var path = Path.GetTempFileName();
                Assert.True(DataProvider.ExportAllLogs(ImportTests.Field<IMongoDatabase>(form, "_database"), path));
                var lines = File.ReadAllLines(path);
                // One header line plus 150 rows, newest first, from m0 to m149.
                Assert.Equal(151, lines.Length);
                Assert.Equal("Timestamp,Type,Path,Message", lines[0]);
                Assert.EndsWith(",Import,f0,m0", lines[1]);
                Assert.EndsWith(",Import,f149,m149", lines[150]);
            }
        }

        /// <summary>The loader that runs every main window job: a job that throws shows its error and skips the update.</summary>
        [Fact]
        public void LoaderShowsTheErrorOfAFailedJob()
        {
            StartUi();
            using (var form = new Form())
            {
                // The loader is given a plain form with a control named "panel", which is all it
                // needs for this job.
                var panel = new Panel { Name = "panel" };
                form.Controls.Add(panel);
                form.Show();
                var loader = new Loader(form);
                bool completed = false;
                loader.Run(false, "", "Loading...", null, doArgs => throw new InvalidOperationException("no database"), comArgs => completed = true);
                Pump(() => _boxes.Count > 0);
                // The exception message is shown in a box with an empty title.
                Assert.Equal(": Error: no database", _boxes.Single());
                // The completion callback is skipped when the job throws.
                Assert.False(completed);
                Assert.True(panel.Visible);
            }
        }

        [Theory]
        [InlineData("Yes", " /  / ", "All")]
        [InlineData("No", "170102,170101 / V1001 / D2001,D2002", "All,OKLAHOMA,TULSA")]
        public void ResetDropsTheDataOnlyAfterYes(string answer, string lists, string counties)
        {
            var db = ImportData.Load();
            DataProvider.InsertLogs(db, new List<Error> { new Error { Timestamp = DateTime.Now, Type = ErrorType.Import, Path = "", Message = "m" } });
            using (var form = OpenMainForm())
            {
                // The answer is set only after the form is open, so any boxes shown while it loads
                // get the default Yes.
                _answer = (DialogResult)Enum.Parse(typeof(DialogResult), answer);
                Call(form, "buttonReset_Click", null, EventArgs.Empty);
                Idle(form);
                Assert.Equal(lists, Lists(form));
                Assert.Equal(counties, Items(form, "comboBoxCounty"));
                // Only the confirmation box appears, whichever answer is given.
                Assert.Equal(new[] { "Confirmation: Are you sure to delete all data?" }, _boxes);
            }
            var left = new long[] { DataProvider.GetContractsSummary(db).Count, DataProvider.GetTotalNumberOfLogs(db), DataProvider.GetAllDbeVendors(db).Count, DataProvider.GetAllItemCodes(db).Count };
            // After No, both contracts, the one log, both DBE vendors and both item codes remain;
            // after Yes, every collection is empty.
            Assert.Equal(answer == "Yes" ? new long[] { 0, 0, 0, 0 } : new long[] { 2, 1, 2, 2 }, left);
        }
    }
}
