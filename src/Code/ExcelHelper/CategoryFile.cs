/*
 * Reads category rows from an EPPlus worksheet whose first row holds four fixed headers. Call
 * IsHeaderValid once to check row 1. Then call Read repeatedly: each call moves one row down and
 * copies that row's cells into the public properties. The loop ends at the first row whose first
 * cell is empty. A bad value sets the error output, but the row still counts as read.
 */
using ELTEMEX.Code.Data;
using OfficeOpenXml;
using System;

namespace ELTEMEX.Code.ExcelHelper {
    public class CategoryFile : IImportNorverioExcelFile
    {
        private const string PROPOSAL_NUMBER_HEADER = "PROPOSAL_NM";
        private const string PROJECT_NUMBER_HEADER = "PROJECT_NM";
        private const string CATEGORY_NUMBER_HEADER = "CATEGORY_NM";
        private const string DESCRIPTION_HEADER = "DESCRIPTION";
        private const int PROPOSAL_NUMBER_COL_NUMBER = 1;
        private const int PROJECT_NUMBER_COL_NUMBER = 2;
        private const int CATEGORY_NUMBER_COL_NUMBER = 3;
        private const int DESCRIPTION_COL_NUMBER = 4;

        private ExcelWorksheet Worksheet;

        private string Path { get; set; }
        public int ProposalNumber { get; set; }
        public string ProjectNumber { get; set; }
        public int CategoryNumber { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// The constructor sets this to 1, the header row, so the first Read moves to row 2, the
        /// first data row.
        /// </summary>
        private int CurrentRow = -1;

        public CategoryFile(ExcelWorksheet worksheet, string path) {
            Path = path;
            Worksheet = worksheet;
            CurrentRow = 1;
        }

        public bool IsHeaderValid() {
            // The Text check runs before Value.ToString(), so an empty header cell returns false
            // instead of throwing. The header names must match exactly, including case.
            if(string.IsNullOrEmpty(Worksheet.Cells[1, PROPOSAL_NUMBER_COL_NUMBER].Text) || Worksheet.Cells[1, PROPOSAL_NUMBER_COL_NUMBER].Value.ToString() != PROPOSAL_NUMBER_HEADER) return false;
            else if(string.IsNullOrEmpty(Worksheet.Cells[1, PROJECT_NUMBER_COL_NUMBER].Text) || Worksheet.Cells[1, PROJECT_NUMBER_COL_NUMBER].Value.ToString() != PROJECT_NUMBER_HEADER) return false;
            else if(string.IsNullOrEmpty(Worksheet.Cells[1, CATEGORY_NUMBER_COL_NUMBER].Text) || Worksheet.Cells[1, CATEGORY_NUMBER_COL_NUMBER].Value.ToString() != CATEGORY_NUMBER_HEADER) return false;
            else if(string.IsNullOrEmpty(Worksheet.Cells[1, DESCRIPTION_COL_NUMBER].Text) || Worksheet.Cells[1, DESCRIPTION_COL_NUMBER].Value.ToString() != DESCRIPTION_HEADER) return false;
            else return true;
        }

        public bool Read(out Error error) {
            // The row advances before the cell is checked. After Read returns false,
            // CurrentRowCount therefore points at the empty row that stopped it.
            CurrentRow++;
            error = null;
            // An empty proposal cell ends reading, even when rows further down still hold data.
            if(string.IsNullOrEmpty(Worksheet.Cells[CurrentRow, PROPOSAL_NUMBER_COL_NUMBER].Text)) return false;
            else {
                // colName records which column is being converted, so the catch block can name the
                // column that failed.
                var colName = "";
                try {
                    colName = PROPOSAL_NUMBER_HEADER;
                    // A null cell converts to 0. A numeric cell is rounded to the nearest even
                    // integer, so 12.5 becomes 12.
                    ProposalNumber = Convert.ToInt32(Worksheet.Cells[CurrentRow, PROPOSAL_NUMBER_COL_NUMBER].Value);
                    colName = PROJECT_NUMBER_HEADER;
                    // An empty project cell has a null Value, so ToString throws here and the
                    // catch below reports PROJECT_NM.
                    ProjectNumber = Worksheet.Cells[CurrentRow, PROJECT_NUMBER_COL_NUMBER].Value.ToString().Trim();
                    colName = CATEGORY_NUMBER_HEADER;
                    CategoryNumber = Convert.ToInt32(Worksheet.Cells[CurrentRow, CATEGORY_NUMBER_COL_NUMBER].Value);
                    colName = DESCRIPTION_HEADER;
                    Description = Worksheet.Cells[CurrentRow, DESCRIPTION_COL_NUMBER].Value.ToString().Trim();
                } catch(Exception e) {
                    Console.WriteLine(e.ToString());
                    error = new Error();
                    error.Timestamp = DateTime.Now;
                    error.Type = ErrorType.Import;
                    error.Path = Path;
                    error.Message = "Invalid value at the row " + CurrentRow + " and the column " + colName;
                }
                // This returns true even when error was set, so the caller must check error to
                // skip a bad row.
                return true;
            }
        }

        /// <summary>
        /// This is a worksheet row index, not a count of data rows. After reading rows 2 through 5,
        /// the final Read leaves it at 6.
        /// </summary>
        public int CurrentRowCount {
            get { return CurrentRow; }
        }

        public int ColumnSize {
            get { return 4; }
        }

        public override string ToString() {
            return "ProposalNumber: " + ProposalNumber + "\r\n" +
                "ProjectNumber: " + ProjectNumber + "\r\n" +
                "CategoryNumber: " + CategoryNumber + "\r\n" +
                "Description: " + Description;
        }
    }
}
