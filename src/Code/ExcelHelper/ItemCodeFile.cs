/*
 * Reads item-code rows from an EPPlus worksheet whose row 1 must hold seven fixed headers in a set
 * order. IsHeaderValid checks those headers. Each Read call then advances one row and loads that
 * row's cells into the public properties, trimming text and converting the numeric columns.
 * Reading stops at the first row with an empty item-code cell. A conversion failure fills the
 * error output with the row and column, and Read still returns true.
 */
using ELTEMEX.Code.Data;
using OfficeOpenXml;
using System;

namespace ELTEMEX.Code.ExcelHelper {
    public class ItemCodeFile : IImportNorverioExcelFile
    {
        private const string ITEM_CODE_HEADER = "ITEM_CODE";
        private const string SPEC_BOOK_HEADER = "SPECBOOK";
        private const string DESCRIPTION_HEADER = "DESCR";
        private const string UNIT_HEADER = "UNIT";
        private const string UNIT_SYSTEM_HEADER = "UNITSYSTEM";
        private const string ITEM_TYPE_HEADER = "ITEMTYPE";
        private const string ITEM_CLASS_HEADER = "ITEMCLASS";
        private const int ITEM_CODE_COL_NUMBER = 1;
        private const int SPEC_BOOK_COL_NUMBER = 2;
        private const int DESCRIPTION_COL_NUMBER = 3;
        private const int UNIT_COL_NUMBER = 4;
        private const int UNIT_SYSTEM_COL_NUMBER = 5;
        private const int ITEM_TYPE_COL_NUMBER = 6;
        private const int ITEM_CLASS_COL_NUMBER = 7;
        private ExcelWorksheet Worksheet;

        private string Path { get; set; }
        public string ItemCode { get; set; }
        public int SpecBook { get; set; }
        public string Description { get; set; }
        public string Unit { get; set; }
        public string UnitSystem { get; set; }
        public string ItemType { get; set; }
        public int ItemClass { get; set; }
        public double CurrentPaidAmount { get; set; }
        /// <summary>
        /// The constructor overwrites this with 1, so Read's increment starts at data row 2.
        /// </summary>
        private int CurrentRow = -1;

        public ItemCodeFile(ExcelWorksheet worksheet, string path) {
            Path = path;
            Worksheet = worksheet;
            CurrentRow = 1;
        }

        public bool IsHeaderValid() {
            // Headers are checked left to right, and the first missing or differently spelled
            // header returns false. The comparison is exact and case-sensitive.
            if(string.IsNullOrEmpty(Worksheet.Cells[1, ITEM_CODE_COL_NUMBER].Text) || Worksheet.Cells[1, ITEM_CODE_COL_NUMBER].Value.ToString() != ITEM_CODE_HEADER) return false;
            else if(string.IsNullOrEmpty(Worksheet.Cells[1, SPEC_BOOK_COL_NUMBER].Text) || Worksheet.Cells[1, SPEC_BOOK_COL_NUMBER].Value.ToString() != SPEC_BOOK_HEADER) return false;
            else if(string.IsNullOrEmpty(Worksheet.Cells[1, DESCRIPTION_COL_NUMBER].Text) || Worksheet.Cells[1, DESCRIPTION_COL_NUMBER].Value.ToString() != DESCRIPTION_HEADER) return false;
            else if(string.IsNullOrEmpty(Worksheet.Cells[1, UNIT_COL_NUMBER].Text) || Worksheet.Cells[1, UNIT_COL_NUMBER].Value.ToString() != UNIT_HEADER) return false;
            else if(string.IsNullOrEmpty(Worksheet.Cells[1, UNIT_SYSTEM_COL_NUMBER].Text) || Worksheet.Cells[1, UNIT_SYSTEM_COL_NUMBER].Value.ToString() != UNIT_SYSTEM_HEADER) return false;
            else if(string.IsNullOrEmpty(Worksheet.Cells[1, ITEM_TYPE_COL_NUMBER].Text) || Worksheet.Cells[1, ITEM_TYPE_COL_NUMBER].Value.ToString() != ITEM_TYPE_HEADER) return false;
            else if(string.IsNullOrEmpty(Worksheet.Cells[1, ITEM_CLASS_COL_NUMBER].Text) || Worksheet.Cells[1, ITEM_CLASS_COL_NUMBER].Value.ToString() != ITEM_CLASS_HEADER) return false;
            else return true;
        }

        public bool Read(out Error error) {
            // The row is incremented before any check, so calling Read again after it returns
            // false moves past the empty row.
            CurrentRow++;
            error = null;
            // Only the item-code column decides where the data ends. Blank cells in other columns
            // are reported through error instead.
            if(string.IsNullOrEmpty(Worksheet.Cells[CurrentRow, ITEM_CODE_COL_NUMBER].Text)) return false;
            else {
                var colName = "";
                try {
                    colName = ITEM_CODE_HEADER;
                    ItemCode = Worksheet.Cells[CurrentRow, ITEM_CODE_COL_NUMBER].Value.ToString().Trim();
                    colName = SPEC_BOOK_HEADER;
                    // The spec book cell is stored with 2000 added, so a cell holding 18 becomes
                    // 2018. A null cell converts to 0 and becomes 2000.
                    SpecBook = Convert.ToInt32(Worksheet.Cells[CurrentRow, SPEC_BOOK_COL_NUMBER].Value) + 2000;
                    colName = DESCRIPTION_HEADER;
                    Description = Worksheet.Cells[CurrentRow, DESCRIPTION_COL_NUMBER].Value.ToString().Trim();
                    colName = UNIT_HEADER;
                    // Unit, unit system and item type are read as text. A blank cell has a null
                    // Value, so ToString throws and the catch names that column.
                    Unit = Worksheet.Cells[CurrentRow, UNIT_COL_NUMBER].Value.ToString().Trim();
                    colName = UNIT_SYSTEM_HEADER;
                    UnitSystem = Worksheet.Cells[CurrentRow, UNIT_SYSTEM_COL_NUMBER].Value.ToString().Trim();
                    colName = ITEM_TYPE_HEADER;
                    ItemType = Worksheet.Cells[CurrentRow, ITEM_TYPE_COL_NUMBER].Value.ToString().Trim();
                    colName = ITEM_CLASS_HEADER;
                    // Text such as "A" in this column makes Convert.ToInt32 throw a
                    // FormatException, which is reported as ITEMCLASS.
                    ItemClass = Convert.ToInt32(Worksheet.Cells[CurrentRow, ITEM_CLASS_COL_NUMBER].Value);
                } catch(Exception e) {
                    Console.WriteLine(e.ToString());
                    error = new Error();
                    error.Timestamp = DateTime.Now;
                    error.Type = ErrorType.Import;
                    error.Path = Path;
                    error.Message = "Invalid value at the row " + CurrentRow + " and the column " + colName;
                }
                // A row with a conversion error still returns true, so the caller's loop keeps
                // going past bad rows.
                return true;
            }
        }

        public int CurrentRowCount {
            // This returns the current worksheet row index, which is one more than the number of
            // rows consumed after the header.
            get { return CurrentRow; }
        }

        public int ColumnSize {
            // Matches the seven header columns that IsHeaderValid checks.
            get { return 7; }
        }

        public override string ToString() {
            return "ItemCode: " + ItemCode + "\r\n" +
                "SpecBook: " + SpecBook + "\r\n" +
                "Description: " + Description + "\r\n" +
                "Unit: " + Unit + "\r\n" +
                "UnitSystem: " + UnitSystem + "\r\n" +
                "ItemType: " + ItemType + "\r\n" +
                "ItemClass: " + ItemClass;
        }
    }
}
