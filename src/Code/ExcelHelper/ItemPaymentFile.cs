/*
 * Reads item payment rows from an EPPlus worksheet one row at a time and exposes the most recent
 * row's eleven values through public properties. A caller builds it over a worksheet and the path
 * of its source file. IsHeaderValid can then check that row 1 holds the expected titles in columns
 * 1 to 11; it does not move the row cursor. Each Read call advances the cursor and overwrites the
 * properties, stopping at the first row whose column 1 is blank. A row that fails to convert is
 * reported through the out Error rather than as an exception, so the caller must check the error
 * after every true result.
 */
using ELTEMEX.Code.Data;
using System;
using System.Globalization;

// Using EPPlus
using OfficeOpenXml;

namespace ELTEMEX.Code.ExcelHelper
{
    public class ItemPaymentFile : IImportNorverioExcelFile
    {
        #region Headers
        /// <summary>
        /// Exact, case-sensitive titles expected in row 1; Read also puts each one into its error
        /// message to name the failing column.
        /// </summary>
        private const string CONTRACT_ID_HEADER = "CONT_ID";
        private const string VENDOR_ID_HEADER = "VEND_ID";
        private const string ESTIMATE_NUMBER_HEADER = "EST_NBR";
        private const string PERIOD_END_DATE_HEADER = "PRD_END_DT";
        private const string ESTIMATE_TYPE_HEADER = "EST_T";
        private const string PROJECT_NUMBER_HEADER = "PRJ_NBR";
        private const string ITEM_NUMBER_HEADER = "LN_ITM_NBR";
        private const string ITEM_CODE_HEADER = "ITM_CD";
        private const string DESCRIPTION_HEADER = "DESC1";
        private const string CURRENT_PAID_AMOUNT_HEADER = "CUR_PD_AMT";
        private const string CURRENT_PAID_QUANTITY_HEADER = "CUR_PD_QTY";
        #endregion

        #region Columns
        /// <summary>
        /// One-based worksheet column of each field; each header constant and its column number
        /// must change together, and ColumnSize must match their count.
        /// </summary>
        private const int CONTRACT_ID_COL_NUMBER = 1;
        private const int VENDOR_ID_COL_NUMBER = 2;
        private const int ESTIMATE_NUMBER_COL_NUMBER = 3;
        private const int PERIOD_END_DATE_COL_NUMBER = 4;
        private const int ESTIMATE_TYPE_COL_NUMBER = 5;
        private const int PROJECT_NUMBER_COL_NUMBER = 6;
        private const int ITEM_NUMBER_COL_NUMBER = 7;
        private const int ITEM_CODE_COL_NUMBER = 8;
        private const int DESCRIPTION_COL_NUMBER = 9;
        private const int CURRENT_PAID_AMOUNT_COL_NUMBER = 10;
        private const int CURRENT_PAID_QUANTITY_COL_NUMBER = 11;
        #endregion

        #region Helper members
        /// <summary>
        /// Worksheet passed in by the caller; this class only reads cells from it.
        /// </summary>
        private ExcelWorksheet Worksheet;
        /// <summary>
        /// Source path, copied into every Error so the message can be traced back to its file.
        /// </summary>
        private String Path { get; set; }

        /// <summary>
        /// Values of the row last read; a successful Read replaces all eleven, while a failed Read
        /// replaces only the columns before the failing one and leaves the rest from the previous
        /// row.
        /// </summary>
        public int ContractId { get; set; }
        public String VendorId { get; set; }
        public int EstimateNumber { get; set; }
        public DateTime PeriodEndDate { get; set; }
        public String EstimateType { get; set; }
        public String ProjectNumber { get; set; }
        public int ItemNumber { get; set; }
        public String ItemCode { get; set; }
        public String Description { get; set; }
        public double CurrentPaidAmount { get; set; }
        public double CurrentPaidQuantity { get; set; }

        /// <summary>
        /// Sheet row index of the row last visited; the constructor sets it to 1, the header row,
        /// so the first Read lands on row 2.
        /// </summary>
        private int CurrentRow = -1;
        #endregion

        public ItemPaymentFile(ExcelWorksheet worksheet, String path)
        {
            this.Path = path;
            this.Worksheet = worksheet;
            CurrentRow = 1;
        }

        /// <summary>
        /// Checks row 1 column by column and returns false at the first blank or differing title.
        /// The empty-Text test comes first, so the || short-circuits before Value.ToString() is
        /// reached. Columns after 11 are not checked.
        /// </summary>
        public bool IsHeaderValid()
        {
            if (string.IsNullOrEmpty(Worksheet.Cells[1, CONTRACT_ID_COL_NUMBER].Text) || Worksheet.Cells[1, CONTRACT_ID_COL_NUMBER].Value.ToString() != CONTRACT_ID_HEADER)
            { return false; }
            else if (string.IsNullOrEmpty(Worksheet.Cells[1, VENDOR_ID_COL_NUMBER].Text) || Worksheet.Cells[1, VENDOR_ID_COL_NUMBER].Value.ToString() != VENDOR_ID_HEADER)
            { return false; }
            else if (string.IsNullOrEmpty(Worksheet.Cells[1, ESTIMATE_NUMBER_COL_NUMBER].Text) || Worksheet.Cells[1, ESTIMATE_NUMBER_COL_NUMBER].Value.ToString() != ESTIMATE_NUMBER_HEADER)
            { return false; }
            else if (string.IsNullOrEmpty(Worksheet.Cells[1, PERIOD_END_DATE_COL_NUMBER].Text) || Worksheet.Cells[1, PERIOD_END_DATE_COL_NUMBER].Value.ToString() != PERIOD_END_DATE_HEADER)
            { return false; }
            else if (string.IsNullOrEmpty(Worksheet.Cells[1, ESTIMATE_TYPE_COL_NUMBER].Text) || Worksheet.Cells[1, ESTIMATE_TYPE_COL_NUMBER].Value.ToString() != ESTIMATE_TYPE_HEADER)
            { return false; }
            else if (string.IsNullOrEmpty(Worksheet.Cells[1, PROJECT_NUMBER_COL_NUMBER].Text) || Worksheet.Cells[1, PROJECT_NUMBER_COL_NUMBER].Value.ToString() != PROJECT_NUMBER_HEADER)
            { return false; }
            else if (string.IsNullOrEmpty(Worksheet.Cells[1, ITEM_NUMBER_COL_NUMBER].Text) || Worksheet.Cells[1, ITEM_NUMBER_COL_NUMBER].Value.ToString() != ITEM_NUMBER_HEADER)
            { return false; }
            else if (string.IsNullOrEmpty(Worksheet.Cells[1, ITEM_CODE_COL_NUMBER].Text) || Worksheet.Cells[1, ITEM_CODE_COL_NUMBER].Value.ToString() != ITEM_CODE_HEADER)
            { return false; }
            else if (string.IsNullOrEmpty(Worksheet.Cells[1, DESCRIPTION_COL_NUMBER].Text) || Worksheet.Cells[1, DESCRIPTION_COL_NUMBER].Value.ToString() != DESCRIPTION_HEADER)
            { return false; }
            else if (string.IsNullOrEmpty(Worksheet.Cells[1, CURRENT_PAID_AMOUNT_COL_NUMBER].Text) || Worksheet.Cells[1, CURRENT_PAID_AMOUNT_COL_NUMBER].Value.ToString() != CURRENT_PAID_AMOUNT_HEADER)
            { return false; }
            else if (string.IsNullOrEmpty(Worksheet.Cells[1, CURRENT_PAID_QUANTITY_COL_NUMBER].Text) || Worksheet.Cells[1, CURRENT_PAID_QUANTITY_COL_NUMBER].Value.ToString() != CURRENT_PAID_QUANTITY_HEADER)
            { return false; }
            return true;
        }

        /// <summary>
        /// Returns false only at the end row, where column 1 is blank. Returns true both for a
        /// loaded row (error null) and for a row that failed to convert (error set). Example: with
        /// data in rows 2 to 4, three calls return true, and the fourth moves to row 5 and returns
        /// false.
        /// </summary>
        public bool Read(out Error error)
        {
            // The increment comes before the blank check, so the end row is still counted in
            // CurrentRowCount.
            CurrentRow++;
            error = null;
            // A blank contract cell ends the import, even if later rows hold data.
            if (string.IsNullOrEmpty(Worksheet.Cells[CurrentRow, CONTRACT_ID_COL_NUMBER].Text))
            {
                return false;
            }
            else
            {
                // Records the column being converted so the catch can name it.
                String currentColHeader = "";
                try
                {
                    currentColHeader = CONTRACT_ID_HEADER;
                    // Convert.ToInt32 turns a null value into 0 and rounds a fractional number to
                    // the nearest integer, with ties to even; text that is not an integer throws
                    // and is reported as an error.
                    this.ContractId = Convert.ToInt32(Worksheet.Cells[CurrentRow, CONTRACT_ID_COL_NUMBER].Value);

                    currentColHeader = VENDOR_ID_HEADER;
                    // Text fields call ToString on the cell value, so a null value throws here and
                    // becomes an import error rather than an empty string.
                    this.VendorId = Worksheet.Cells[CurrentRow, VENDOR_ID_COL_NUMBER].Value.ToString().Trim();

                    currentColHeader = ESTIMATE_NUMBER_HEADER;
                    this.EstimateNumber = Convert.ToInt32(Worksheet.Cells[CurrentRow, ESTIMATE_NUMBER_COL_NUMBER].Value);

                    currentColHeader = PERIOD_END_DATE_HEADER;
                    // The trimmed text must be exactly eight digits in year-month-day order; a
                    // date-typed cell, whose ToString gives another format, throws and is
                    // reported.
                    this.PeriodEndDate = DateTime.ParseExact(Worksheet.Cells[CurrentRow, PERIOD_END_DATE_COL_NUMBER].Value.ToString().Trim(), "yyyyMMdd", CultureInfo.InvariantCulture);
                    
                    currentColHeader = ESTIMATE_TYPE_HEADER;
                    this.EstimateType = Worksheet.Cells[CurrentRow, ESTIMATE_TYPE_COL_NUMBER].Value.ToString().Trim();

                    currentColHeader = PROJECT_NUMBER_HEADER;
                    this.ProjectNumber = Worksheet.Cells[CurrentRow, PROJECT_NUMBER_COL_NUMBER].Value.ToString().Trim();

                    currentColHeader = ITEM_NUMBER_HEADER;
                    this.ItemNumber = Convert.ToInt32(Worksheet.Cells[CurrentRow, ITEM_NUMBER_COL_NUMBER].Value);

                    currentColHeader = ITEM_CODE_HEADER;
                    this.ItemCode = Worksheet.Cells[CurrentRow, ITEM_CODE_COL_NUMBER].Value.ToString().Trim();

                    currentColHeader = DESCRIPTION_HEADER;
                    this.Description = Worksheet.Cells[CurrentRow, DESCRIPTION_COL_NUMBER].Value.ToString().Trim();

                    currentColHeader = CURRENT_PAID_AMOUNT_HEADER;
                    // A null amount or quantity becomes 0 instead of an error.
                    this.CurrentPaidAmount = Convert.ToDouble(Worksheet.Cells[CurrentRow, CURRENT_PAID_AMOUNT_COL_NUMBER].Value);

                    currentColHeader = CURRENT_PAID_QUANTITY_HEADER;
                    this.CurrentPaidQuantity = Convert.ToDouble(Worksheet.Cells[CurrentRow, CURRENT_PAID_QUANTITY_COL_NUMBER].Value);
                }
                catch (Exception ex)
                {
                    // The full exception goes only to the console; the caller gets just the row
                    // and column.
                    Console.WriteLine(ex.ToString());

                    error = new Error();
                    error.Timestamp = DateTime.Now;
                    error.Type = ErrorType.Import;
                    error.Path = Path;
                    error.Message = "Invalid value at the row " + CurrentRow + " and the column " + currentColHeader;
                }
                // Returning true after an error lets a read loop go on to the following rows.
                return true;
            }
        }

        /// <summary>
        /// This is the sheet row index, not a count of data rows: once the end is reached, it
        /// equals the last data row plus one.
        /// </summary>
        public int CurrentRowCount { get { return CurrentRow; } }

        public int ColumnSize { get { return 11; } }

        /// <summary>
        /// Lists the current properties one per line with CRLF separators; the date uses the
        /// current culture's short format.
        /// </summary>
        public override string ToString()
        {
            return "ContractId: " + this.ContractId + "\r\n" +
                "VendorId: " + this.VendorId + "\r\n" +
                "EstimateNumber: " + this.EstimateNumber + "\r\n" +
                "PeriodEndDate: " + this.PeriodEndDate.ToShortDateString() + "\r\n" +
                "EstimateType: " + this.EstimateType + "\r\n" +
                "ProjectNumber: " + this.ProjectNumber + "\r\n" +
                "ItemNumber: " + this.ItemNumber + "\r\n" +
                "ItemCode: " + this.ItemCode + "\r\n" +
                "Description: " + this.Description + "\r\n" +
                "CurrentPaidAmount: " + this.CurrentPaidAmount + "\r\n" +
                "CurrentPaidQuantity: " + this.CurrentPaidQuantity;
        }
    }
}
