/*
 * Tests that spreadsheet imports land in the database, one import type at a time, and that the
 * import screens behave as expected. Each test opens a database through ImportData, reads results
 * back with DataProvider or raw BsonDocument queries, and compares them with expected values. The
 * last tests drive PreImportForm, ErrorForm and MainForm directly. Private controls and handlers
 * are reached through the reflection helpers at the end of the class. A timer answers any modal
 * message box, so it must be armed before the click that opens the box.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ELTEMEX;
using ELTEMEX.Code.Data;
using MongoDB.Bson;
using MongoDB.Driver;
using Xunit;

namespace DbeTracking.Tests
{
    public class ImportTests
    {
        /// <summary>
        /// Reads a contract back by id, so each test states only the contract number it checks.
        /// </summary>
        static Contract C(IMongoDatabase db, int id) => DataProvider.GetContract(db, id);
        /// <summary>
        /// Returns the first document in the collection whose key equals the value; First throws if
        /// nothing matches, which fails the test at that lookup.
        /// </summary>
        static BsonDocument Doc(IMongoDatabase db, string coll, string key, string value) =>
            db.GetCollection<BsonDocument>(coll).Find(new BsonDocument(key, value)).First();

        [Fact]
        public void ItemCode()
        {
            var db = ImportData.Load(ImportType.Item_Code);
            var code = Doc(db, "item_code", "code", "202A0100");
            // An empty filter counts the whole collection, so this checks that exactly two item
            // codes were stored and none were duplicated.
            Assert.Equal(2, db.GetCollection<BsonDocument>("item_code").CountDocuments(new BsonDocument()));
            // Packing values into object arrays lets one Assert.Equal check them all, but the
            // boxed types must match, so spec_book must come back as an Int32 and amounts as
            // doubles. A new item code starts with an empty payments array.
            Assert.Equal(new object[] { 2017, "CY", 1, 0 }, new object[] { code["spec_book"].AsInt32, code["unit"].AsString, code["item_class"].AsInt32, code["payments"].AsBsonArray.Count });
        }

        [Fact]
        public void Proposal()
        {
            var c = C(ImportData.Load(ImportType.Proposal), 170102);
            Assert.Equal(new object[] { ProposalStatus.AWARD, ContractStatus.Proposal, "OKLAHOMA", "FED2", 182, 500000.0, new DateTime(2018, 4, 2) },
                new object[] { c.ProposalStatus, c.Status, c.County, c.FundType, c.BidDays, c.TotalBidAmount, c.StartDate });
            // The last argument compares to 6 decimal places, so rounding in the summed daily DBE
            // amounts does not fail the test.
            Assert.Equal(40000, c.DailyDbeAmount.Sum(d => d.Amount), 6);
        }

        [Fact]
        public void WinningBid()
        {
            var db = ImportData.Load(ImportType.Winning_Bid);
            var c = C(db, 170101);
            Assert.Equal(new object[] { "V1001", ContractStatus.In_Progress, 950000.0, new DateTime(2017, 2, 20), "D2001" },
                new object[] { c.VendorId, c.Status, c.TotalBidAmount, c.AwardDate, c.Subcontracts.Single().VendorId });
            Assert.Equal(95000, c.DailyDbeAmount.Sum(d => d.Amount), 6);
            // Both contracts end up under V1001, so the contractor record groups contracts by
            // their vendor.
            Assert.Equal(2, DataProvider.GetContractors(db, null)["V1001"].Contracts.Count);
            // The keys are sorted first because the dictionary's order is not part of what is
            // checked.
            Assert.Equal(new[] { "D2001", "D2002" }, DataProvider.GetSubcontractors(db).Keys.OrderBy(k => k));
        }

        [Fact]
        public void Category()
        {
            var cat = C(ImportData.Load(ImportType.Category), 170101).Categories.Single();
            Assert.Equal(new object[] { 310, "STP-172C(123)", "BRIDGE REPAIR" }, new object[] { cat.CategoryNumber, cat.ProjectNumber, cat.Description });
        }

        [Fact]
        public void Subcontract()
        {
            var s = C(ImportData.Load(ImportType.Subcontract), 170102).Subcontracts.Single();
            Assert.Equal(new object[] { "D2002", true, 1, new DateTime(2018, 4, 15), 0.0 }, new object[] { s.VendorId, s.DbeType, s.SubcontractNumber, s.ApprovedDate, s.TotalPaid });
        }

        [Fact]
        public void SubcontractItem()
        {
            var i = C(ImportData.Load(ImportType.Subcontract_Item), 170101).Items.Single();
            Assert.Equal(new object[] { "D2001", true, 10, "202A0100", 5000.0, "CY", 12.5 },
                new object[] { i.SubcontractVendorId, i.DbeType, i.ItemNumber, i.ItemCode, i.ItemQuantity, i.ItemUnit, i.ItemPrice });
        }

        [Fact]
        public void PrimePayment()
        {
            var db = ImportData.Load(ImportType.Prime_Payment);
            var c = C(db, 170101);
            // PrimePayments[1] is the second of the two payments; 170102 keeps its own total of
            // 95000 apart from 170101's 300000.
            Assert.Equal(new object[] { 300000.0, 2, new DateTime(2017, 5, 31), 95000.0 },
                new object[] { c.TotalPrimePayments, c.PrimePayments.Count, c.PrimePayments[1].PeriodEndDate, C(db, 170102).TotalPrimePayments });
        }

        [Fact]
        public void SubcontractPayment()
        {
            var db = ImportData.Load(ImportType.Subcontract_Payment);
            var s = C(db, 170101).Subcontracts.Single();
            Assert.Equal(new object[] { 30000.0, 30000.0, 2, new DateTime(2017, 6, 15), 15000.0 },
                new object[] { C(db, 170101).TotalSubcontractPayments, s.TotalPaid, s.SubcontractPayment.Count, s.SubcontractPayment[1].DatePaid, C(db, 170102).TotalSubcontractPayments });
            // The subcontractor record's SubcontractorPaid for the contract matches the 30000
            // summed from the subcontract payments.
            Assert.Equal(30000, DataProvider.GetSubcontractors(db)["D2001"].Contracts.Single().SubcontractorPaid);
        }

        [Fact]
        public void ItemPayment()
        {
            var db = ImportData.Load(ImportType.Item_Payment);
            var p = C(db, 170101).ItemPayments.Single();
            Assert.Equal(new object[] { 22000.0, new DateTime(2017, 4, 30), "202A0100", 2000.0 },
                new object[] { C(db, 170101).TotalItemPayments, p.PeriodEndDate, p.Payments.Single().ItemCode, p.Payments.Single().CurrentPaidQuantity });
            var code = Doc(db, "item_code", "code", "411B0200");
            // Both totals on item code 411B0200 are 13500, so every payment on that code here
            // counts as a DBE payment.
            Assert.Equal(new[] { 13500.0, 13500.0 }, new[] { code["total_payments"].AsDouble, code["total_dbe_payments"].AsDouble });
            // The contractor summary's TotalDbeItemPaid matches the contract's 22000 in item
            // payments.
            Assert.Equal(22000, DataProvider.GetContractors(db, null)["V1001"].Contracts.Single(k => k.ContractId == 170101).TotalDbeItemPaid);
        }

        [Fact]
        public void CloseOutContract()
        {
            var db = ImportData.Load(ImportType.Close_Out_Contract);
            var c = C(db, 170101);
            // Closing out 170101 sets TotalPaid to 940000 and the subcontract's paid total to
            // 29000 while keeping its two payments, and it leaves 170102 In_Progress.
            Assert.Equal(new object[] { ContractStatus.Complete, new DateTime(2017, 8, 31), 940000.0, "F", 29000.0, 2, ContractStatus.In_Progress },
                new object[] { c.Status, c.CloseOutDate, c.TotalPaid, c.FundIndicator, c.Subcontracts.Single().TotalPaid, c.Subcontracts.Single().SubcontractPayment.Count, C(db, 170102).Status });
            // The contractor record's copy of the contract status changes along with the contract
            // itself.
            Assert.Equal(ContractStatus.Complete, DataProvider.GetContractors(db, null)["V1001"].Contracts.Single(k => k.ContractId == 170101).Status);
        }

        [Fact]
        public void DbeVendorAndCertificates()
        {
            var db = ImportData.Load(ImportType.DBE_Vendor);
            var v = DataProvider.GetAllDbeVendors(db).OrderBy(x => x.CertificationNumber).ToList();
            // With only the DBE vendor file loaded, VendorID is still empty. Only the date part of
            // the expiration is compared, so any time of day is ignored.
            Assert.Equal(new object[] { 2, "C-10001", "", "Acme Paving LLC", "Tulsa", new DateTime(2019, 6, 1) },
                new object[] { v.Count, v[0].CertificationNumber, v[0].VendorID, v[0].BusinessName, v[0].PhysicalCity, v[0].DateExpiration.Date });
            // Load with no type loads the full data set, after which both vendors have VendorIDs
            // D2001 and D2002.
            db = ImportData.Load();
            Assert.Equal(new[] { "D2001", "D2002" }, DataProvider.GetAllDbeVendors(db).OrderBy(x => x.CertificationNumber).Select(x => x.VendorID));
            Assert.Equal(2, DataProvider.GetNumberOfDbeVendors(db));
        }

        [Fact]
        public void FilesMatchingNoTypeAreLeftOut()
        {
            // The odd files go into the same folder as the real import files.
            var dir = Path.GetDirectoryName(ImportData.Paths[ImportType.Proposal]);
            var rows = ImportData.Rows(ImportType.Category);
            // rows[0] is the header row, so overwriting a header cell makes the category file
            // match no type's headers.
            rows[0][1] = "PROJECT";
            var files = new[] {
                ImportData.WriteXlsx(Path.Combine(dir, "bad_header.xlsx"), rows),
                ImportData.WriteText(Path.Combine(dir, "bad_header.csv"), "A,B\n1,2\n"),
                ImportData.WriteText(Path.Combine(dir, "notes.txt"), "PROPOSAL_NM"),
                ImportData.WriteText(Path.Combine(dir, "corrupt.xlsx"), "not a workbook"),
            };
            var upper = Path.Combine(dir, "upper.XLSX");
            File.Copy(ImportData.Paths[ImportType.Item_Code], upper, true);
            var types = ImportHelper.CheckBeforeImport(files.Append(upper).ToArray());
            // CheckBeforeImport returns a key for every one of the 12 types in enum order, even
            // when no file matched it.
            Assert.Equal(Enumerable.Range(0, 12).Select(i => (ImportType)i), types.Keys);
            // The upper-case .XLSX copy is still recognised as an item code file, so the extension
            // check ignores case.
            Assert.Equal(new[] { upper }, types[ImportType.Item_Code]);
            Assert.All(types.Where(t => t.Key != ImportType.Item_Code), t => Assert.Empty(t.Value));
        }

        [Fact]
        public void BadRowGivesImportErrorAndOtherRowsLand()
        {
            var rows = ImportData.Rows(ImportType.Prime_Payment);
            // rows[2] is the second data row, which the error reports as row 3 because the header
            // is row 1. Column 3 is PRD_END_DT.
            rows[2][3] = "2017-05-31";
            var file = ImportData.WriteXlsx(Path.Combine(Path.GetDirectoryName(ImportData.Paths[ImportType.Prime_Payment]), "bad_prime.xlsx"), rows);
            // The Subcontract_Item load gives the database its contracts without prime payments,
            // so the payments come only from the edited file.
            var db = ImportData.Load(ImportType.Subcontract_Item);
            var errors = ImportData.Import(db, ImportHelper.CheckBeforeImport(new[] { file }));
            var e = Assert.Single(errors);
            Assert.Equal(new object[] { ErrorType.Import, file, "Invalid value at the row 3 and the column PRD_END_DT" }, new object[] { e.Type, e.Path, e.Message });
            // 170101 totals 180000 here against 300000 when the whole file imports, so the failing
            // row is left out while the other rows, including 170102's 95000, still land.
            Assert.Equal(new[] { 180000.0, 95000.0 }, new[] { C(db, 170101).TotalPrimePayments, C(db, 170102).TotalPrimePayments });

            // AfterImportFiles: the errors are stored and shown in ErrorForm.
            Assert.True(DataProvider.InsertLogs(db, errors));
            // The stored log keeps the message, whose last word is the column name.
            Assert.Equal("PRD_END_DT", DataProvider.GetLogs(db, 0, 10).Single().Message.Split(' ').Last());
            using (var form = new ErrorForm(errors))
            {
                form.Show();
                // The form is shown first so that its grid is filled before the cell is read.
                var grid = Field<DataGridView>(form, "dataGridViewErrors");
                Assert.Equal(e.Message, grid.Rows[0].Cells["ColumnMessage"].Value);
            }
        }

        [Fact]
        public void PreImportFormReordersRemovesAndConfirms()
        {
            var types = ImportHelper.CheckBeforeImport(new[] { ImportData.Paths[ImportType.Category], ImportData.Paths[ImportType.Proposal], ImportData.Paths[ImportType.Item_Code] });
            // A second category file is copied next to the first so that the form lists two files
            // for one type and can reorder them.
            var extra = Path.Combine(Path.GetDirectoryName(types[ImportType.Category][0]), "Category2.xlsx");
            File.Copy(types[ImportType.Category][0], extra, true);
            types[ImportType.Category].Add(extra);
            var first = types[ImportType.Category][0];
            using (var form = new PreImportForm(types))
            {
                form.Show();
                // Button names carry the type and the file's position: moving index 0 down swaps
                // the two files, and moving index 1 up swaps them back.
                Click(form, "buttonDown_Category_0");
                Assert.Equal(new[] { extra, first }, form.Types[ImportType.Category]);
                Click(form, "buttonUp_Category_1");
                Assert.Equal(new[] { first, extra }, form.Types[ImportType.Category]);
                // Deleting asks for confirmation in a message box, so the answer is armed before
                // the click.
                AnswerYes();
                Click(form, "buttonDelete_Item_Code_0");
                Assert.Empty(form.Types[ImportType.Item_Code]);
                // Once a type has no files left, its group box is removed from the form.
                Assert.Empty(form.Controls.Find("group_Item_Code", true));
                AnswerYes();
                Field<Button>(form, "buttonSave").PerformClick();
                Assert.Equal(DialogResult.Yes, form.DialogResult);
            }
        }

        [Fact]
        public void AllTwelveTypesInOneBatchShowInMainWindow()
        {
            ImportData.Reset();
            // The files are passed in reverse order, yet the keys still come back in enum order
            // with one file per type.
            var types = ImportHelper.CheckBeforeImport(ImportData.Paths.Values.Reverse().ToArray());
            Assert.Equal(Enumerable.Range(0, 12).Select(i => (ImportType)i), types.Keys);
            Assert.All(types, t => Assert.Equal(ImportData.Paths[t.Key], t.Value.Single()));

            // MainForm runs ImportFiles and AfterImportFiles on its loader, whose BackgroundWorker reports back on
            // this thread (through DoEvents). MainForm_Load stops at Assembly.GetEntryAssembly(), null in the test
            // host, before it opens the database.
            System.Threading.SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            var thrown = new List<Exception>();
            // Exceptions raised on the UI thread are collected instead of stopping the test, and
            // the test later checks that only one was raised.
            System.Threading.ThreadExceptionEventHandler onError = (s, e) => thrown.Add(e.Exception);
            Application.ThreadException += onError;
            using (var form = new MainForm())
            {
                form.Show();
                // The database is set through the private field because MainForm_Load never opens
                // it here.
                form.GetType().GetField("_database", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, DataProvider.GetDatabase());
                AnswerYes(); // "The files have been imported successfully"
                Field<Loader>(form, "_loader").Run(false, "Import", "", types, Method(form, "ImportFiles"), Method(form, "AfterImportFiles"));
                var subcontractors = Field<ListBox>(form, "listBoxSubcontractors");
                // Waits up to 400 × 50 ms = 20 s, pumping messages so the loader's completion can
                // run, until the subcontractor list is bound.
                for (int i = 0; i < 400 && subcontractors.DataSource == null; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(50); }
                Assert.Equal(new object[] { 170102, 170101 }, Field<ListBox>(form, "listBoxContracts").Items.Cast<object>());
                Assert.Equal(new object[] { "V1001" }, Field<ListBox>(form, "listBoxContractors").Items.Cast<object>());
                Assert.Equal(new object[] { "D2001", "D2002" }, subcontractors.Items.Cast<object>().OrderBy(s => s));
            }
            Application.ThreadException -= onError;
            // The one exception came from MainForm_Load, so the import itself raised nothing on
            // this thread.
            Assert.Equal("MainForm_Load", Assert.Single(thrown).TargetSite.Name);
            // No logs were written, so none of the twelve files produced an import error.
            Assert.Equal(0, DataProvider.GetTotalNumberOfLogs(DataProvider.GetDatabase()));
        }

        /// <summary>
        /// Binds the named instance method of the object to a Func&lt;object, object&gt;;
        /// CreateDelegate throws if no method with that name matches the signature.
        /// </summary>
        internal static Func<object, object> Method(object o, string name) => (Func<object, object>)Delegate.CreateDelegate(typeof(Func<object, object>), o, name);

        /// <summary>
        /// Reads a private instance field declared on the object's runtime type; a private field
        /// declared on a base class is not found this way.
        /// </summary>
        internal static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        /// <summary>
        /// Controls.Find searches child controls too; Single fails the test if the name matches no
        /// button or more than one.
        /// </summary>
        internal static void Click(Form form, string name) => ((Button)form.Controls.Find(name, true).Single()).PerformClick();

        /// <summary>Answers Yes to the next MessageBox (a timer ticks inside its modal loop).</summary>
        internal static void AnswerYes()
        {
            // The timer keeps ticking until a modal form is open. It handles that one form and
            // then disposes itself, so it answers only one box.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                if (box == null) return;
                timer.Dispose();
                // Setting DialogResult on a modal form closes it and returns Yes to the code
                // waiting on it.
                box.DialogResult = DialogResult.Yes;
            };
            timer.Start();
        }
    }
}
