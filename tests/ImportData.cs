/*
 * Builds the sample import files and loads them into the database for the tests. Sheets holds each
 * spreadsheet type's rows, and two CSV texts hold the vendor data. Paths writes them all to a new
 * temp folder on first use and caches the paths for the rest of the run. Reset drops the program's
 * collections, and Import feeds files to ImportHelper type by type. Load chains Reset, Paths and
 * CheckBeforeImport before Import, and Rows hands out copies that fixtures alter and write with
 * WriteXlsx.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ELTEMEX;
using ELTEMEX.Code.Data;
using MongoDB.Driver;
using OfficeOpenXml;

namespace DbeTracking.Tests
{
    /// <summary>
    /// The shared sample: one small file per import type (shared/import-layouts.md keys), written once per
    /// run into a temp folder, and imported into an emptied database the way MainForm.ImportFiles does.
    /// Contracts 170101 (TULSA, closed out, Complete) and 170102 (OKLAHOMA, In_Progress), prime V1001,
    /// DBE subcontractors D2001 / D2002 (certificates C-10001 / C-10002), items 10 = 202A0100 and 20 = 411B0200.
    /// Figures 170101 / 170102: bid 950,000 / 480,000 at 10 % / 8 % (daily DBE 95,000 / 38,400 in all),
    /// prime payments 180,000 + 120,000 / 95,000, subcontract payments 25,000 (2017-05-15) + 5,000 (2017-06-15)
    /// / 15,000 (2018-06-15), item payments 22,000 (2017-04-30) / 13,500 (2018-05-31);
    /// close-out of 170101: total paid 940,000, D2001 verified 29,000.
    /// </summary>
    public static class ImportData
    {
        /// <summary>
        /// Row 0 of each sheet is its header, and later rows follow its column order. Dates keep
        /// each sheet's form, such as 20170430 as an integer or 15-FEB-17 as text.
        /// </summary>
        static readonly Dictionary<ImportType, object[][]> Sheets = new Dictionary<ImportType, object[][]>
        {
            [ImportType.Item_Code] = new[] {
                new object[] { "ITEM_CODE", "SPECBOOK", "DESCR", "UNIT", "UNITSYSTEM", "ITEMTYPE", "ITEMCLASS" },
                new object[] { "202A0100", 17, "UNCLASSIFIED EXCAVATION", "CY", "E", "REG", 1 },
                new object[] { "411B0200", 17, "SUPERPAVE TYPE S4 (PG 64-22)", "TON", "E", "REG", 2 } },
            [ImportType.Proposal] = new[] {
                new object[] { "PROPOSAL_NM", "STATUS", "STATUS_DESCR", "PROPOSAL_TYPE", "FUNDTYPE", "DBEGOALPERCENT", "EST_AMOUNT", "LETTING_DT", "LOCATION",
                    "COUNTY", "DIVISION", "SPECYEAR", "START_DT", "TIME", "TIME_DESCR", "NBR_OF_TIME", "TIME_UNITS", "FIXDATE" },
                new object[] { 170101, "A", "AWARDED", "BRIDGE REHABILITATION", "FED", 10, 1000000, "15-FEB-17", "SH-51 OVER ARKANSAS RIVER",
                    "TULSA", "DIVISION 8", 2009, "03/01/2017", "CD", "CALENDAR DAYS", 120, "DAYS", null },
                new object[] { 170102, "A", "AWARDED", "ROADWAY RESURFACING", "FED2", 8, 500000, "20-FEB-18", "US-62 RESURFACING 5.0 MI",
                    "OKLAHOMA", "DIVISION 4", 2009, "04/02/2018", "FD", "FIXED DATE", null, null, "30-SEP-18" } },
            [ImportType.Winning_Bid] = new[] {
                new object[] { "VENDOR_ID", "CONTRACT_ID", "CONTRACT_TYPE", "TOT_BID_AMT", "AWARD_DT", "DBE_COMMITMENT", "BID_DAYS", "SUB_ID", "START_DT" },
                new object[] { "V1001", 170101, "BRIDGE REHABILITATION", 950000, "20-FEB-17", 10, 120, "D2001", "03/01/2017" },
                new object[] { "V1001", 170102, "ROADWAY RESURFACING", 480000, "10-MAR-18", 8, 182, "D2002", "04/02/2018" } },
            [ImportType.Category] = new[] {
                new object[] { "PROPOSAL_NM", "PROJECT_NM", "CATEGORY_NM", "DESCRIPTION" },
                new object[] { 170101, "STP-172C(123)", 310, "BRIDGE REPAIR" },
                new object[] { 170102, "SSR-155B(045)", 120, "ASPHALT RESURFACING" } },
            [ImportType.Subcontract] = new[] {
                new object[] { "CONT_ID", "VEND_ID", "SUBCONT_NBR", "VEND_ID", "DBE_T", "APPR_DT" },
                new object[] { 170101, "V1001", 1, "D2001", "DBE", 20170310 },
                new object[] { 170102, "V1001", 1, "D2002", "DBE", 20180415 } },
            [ImportType.Subcontract_Item] = new[] {
                new object[] { "CONT_ID", "VEND_ID", "PRJ_NBR", "LN_ITM_NBR", "ITM_CD", "DESC1", "LN_ITM_SUBC_QTY", "LN_ITM_SUBC_UNT", "LN_ITM_SUBC_PRIC" },
                new object[] { 170101, "D2001", "STP-172C(123)", 10, "202A0100", "UNCLASSIFIED EXCAVATION", 5000, "CY", 12.5 },
                new object[] { 170102, "D2002", "SSR-155B(045)", 20, "411B0200", "SUPERPAVE TYPE S4 (PG 64-22)", 2000, "TON", 20 } },
            [ImportType.Prime_Payment] = new[] {
                new object[] { "CONT_ID", "PRIME_VEND", "EST_NBR", "PRD_END_DT", "EST_T", "CUR_AMT_PD" },
                new object[] { 170101, "V1001", 1, 20170430, "P", 180000 },
                new object[] { 170101, "V1001", 2, 20170531, "P", 120000 },
                new object[] { 170102, "V1001", 1, 20180531, "P", 95000 } },
            [ImportType.Subcontract_Payment] = new[] {
                new object[] { "CONT_ID", "PRIME_VEND", "SUBCONT_NBR", "VEND_ID", "APPR_DT", "DT_PD", "MON_AMT" },
                new object[] { 170101, "V1001", 1, "D2001", 20170310, 20170515, 25000 },
                new object[] { 170101, "V1001", 1, "D2001", 20170310, 20170615, 5000 },
                new object[] { 170102, "V1001", 1, "D2002", 20180415, 20180615, 15000 } },
            [ImportType.Item_Payment] = new[] {
                new object[] { "CONT_ID", "VEND_ID", "EST_NBR", "PRD_END_DT", "EST_T", "PRJ_NBR", "LN_ITM_NBR", "ITM_CD", "DESC1", "CUR_PD_AMT", "CUR_PD_QTY" },
                new object[] { 170101, "V1001", 1, 20170430, "P", "STP-172C(123)", 10, "202A0100", "UNCLASSIFIED EXCAVATION", 22000, 2000 },
                new object[] { 170102, "V1001", 1, 20180531, "P", "SSR-155B(045)", 20, "411B0200", "SUPERPAVE TYPE S4 (PG 64-22)", 13500, 750 } },
            [ImportType.Close_Out_Contract] = new[] {
                new object[] { "FUND_IND", "CONT_ID", "PRIME_VEND", "TOT_BID_AMT", "TOTAL_PD", "CLOSE_OUT_DT", "SUBCONT_NBR", "SUB_VEND", "DBE_T", "TOT_VERF_PAYM_AMT" },
                new object[] { "F", 170101, "V1001", 950000, 940000, 20170831, 1, "D2001", "DBE", 29000 },
                new object[] { "F", 170101, "V1001", 950000, 940000, 20170831, 2, "S3001", "NON-DBE", 0 } },
        };

        /// <summary>
        /// One header line, then one line per DBE vendor keyed by certification number; the
        /// certificates file written in Paths links D2001 and D2002 to those numbers.
        /// </summary>
        static readonly string VendorCsv =
            "VendorID,BusinessName,DBAName,Ethnicity,Gender,CertifyingAgency,CertificationNumber,CertificationTypeShort,Action,DateCertification,DateRenewal,DateExpiration,"
            + "OwnerFirstName,OwnerLastName,BusinessCertifiedDescription,Email,Website,Textbox74,Textbox76,PhysicalAddress1,PhysicalAddress2,PhysicalCity,PhysicalState,PhysicalZip,"
            + "MailingAddress1,MailingAddress2,MailingCity,MailingState,MailingZip,Field1,Field2\n"
            + "C-10001,Acme Paving LLC,Acme Paving,Hispanic American,F,STATE DOT,C-10001,DBE,New,2015-06-01,2017-06-01,2019-06-01,Maria,Lopez,Earthwork and paving,"
            + "info@acmepaving.example,www.acmepaving.example,,,100 Main St,,Tulsa,OK,74103,PO Box 100,,Tulsa,OK,74101,,\n"
            + "C-10002,Bravo Trucking Inc,Bravo Trucking,African American,M,STATE DOT,C-10002,DBE,Renewal,2014-03-15,2018-03-15,2020-03-15,James,Brown,Asphalt hauling,"
            + "office@bravotrucking.example,www.bravotrucking.example,,,200 Elm Ave,Suite 5,Tulsa,OK,74104,200 Elm Ave,Suite 5,Tulsa,OK,74104,,\n";

        /// <summary>
        /// Null until Paths is first read; after that the same paths are returned for the rest of
        /// the run.
        /// </summary>
        static Dictionary<ImportType, string> _paths;

        /// <summary>The sample file of each type (written on first use); the names play no part in the import.</summary>
        public static Dictionary<ImportType, string> Paths
        {
            get
            {
                if (_paths != null) return _paths;
                // A new folder each run, so files from an earlier run are never read.
                var dir = Path.Combine(Path.GetTempPath(), "dbe-import-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                // Each spreadsheet type becomes one workbook named after the type; the two CSV
                // types are plain text and are added afterwards.
                _paths = Sheets.ToDictionary(s => s.Key, s => WriteXlsx(Path.Combine(dir, s.Key + ".xlsx"), s.Value));
                _paths[ImportType.DBE_Vendor] = WriteText(Path.Combine(dir, "DBE_Vendor.csv"), VendorCsv);
                _paths[ImportType.DBE_Certificates_Numbers] = WriteText(Path.Combine(dir, "DBE_Certificates_Numbers.csv"), "REFVENDOR_NM,DBECERTNUM\nD2001,C-10001\nD2002,C-10002\n");
                return _paths;
            }
        }

        /// <summary>Writes rows (the first one the headers) to the first sheet; null leaves a cell empty.</summary>
        public static string WriteXlsx(string path, object[][] rows)
        {
            using (var pk = new ExcelPackage())
            {
                // A new package has no sheets, so WriteXlsx adds one and writes every row to it.
                var ws = pk.Workbook.Worksheets.Add("Sheet1");
                for (int r = 0; r < rows.Length; r++)
                    for (int c = 0; c < rows[r].Length; c++)
                        ws.Cells[r + 1, c + 1].Value = rows[r][c];
                pk.SaveAs(new FileInfo(path));
            }
            return path;
        }

        public static string WriteText(string path, string text)
        {
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>The sample rows of a spreadsheet type (header first), to copy and alter.</summary>
        public static object[][] Rows(ImportType type) => Sheets[type].Select(r => (object[])r.Clone()).ToArray();

        /// <summary>Empties the database as MainForm's Reset does, then opens it as the program does (indices included).</summary>
        public static IMongoDatabase Reset()
        {
            var db = DataProvider.GetDatabase();
            DataProvider.DropItemCode(db);
            DataProvider.DropContract(db);
            DataProvider.DropError(db);
            DataProvider.DropContractor(db);
            DataProvider.DropSubcontractor(db);
            DataProvider.DropDbeVendor(db);
            DataProvider.DropContractItemQuantity(db);
            return DataProvider.GetDatabase();
        }

        /// <summary>MainForm.ImportFiles: every file of each type, type by type in the order given.</summary>
        public static List<Error> Import(IMongoDatabase db, Dictionary<ImportType, List<string>> types)
        {
            var errors = new List<Error>();
            // An error in one file does not stop the loop: every file is imported and all errors
            // come back together.
            foreach (var type in types.Keys)
                foreach (var file in types[type])
                    errors.AddRange(ImportHelper.Import(db, type, file));
            return errors;
        }

        /// <summary>
        /// Empties the database and imports the sample files of every type up to <paramref name="last"/> in one
        /// batch, sorted by ImportHelper.CheckBeforeImport; returns the import errors.
        /// </summary>
        public static List<Error> Load(out IMongoDatabase db, ImportType last = ImportType.DBE_Certificates_Numbers)
        {
            db = Reset();
            // Key <= last compares enum values, so every type after last is cut off. The files are
            // passed in reverse, so their import order comes from CheckBeforeImport alone.
            var files = Paths.Where(p => p.Key <= last).Select(p => p.Value).Reverse().ToArray();
            return Import(db, ImportHelper.CheckBeforeImport(files));
        }

        public static IMongoDatabase Load(ImportType last = ImportType.DBE_Certificates_Numbers)
        {
            var errors = Load(out var db, last);
            // Any import error throws with all messages joined, so a fixture or test fails before
            // it uses a half-loaded database.
            if (errors.Count > 0) throw new Exception("Import errors: " + string.Join("; ", errors.Select(e => e.Message)));
            return db;
        }
    }
}
