/*
 * Reads subcontract line-item rows from an EPPlus worksheet and exposes the latest row's nine
 * values as public properties. The caller builds it over a worksheet and its file path and may
 * check the row-1 titles with IsHeaderValid, which leaves the cursor alone. The caller then calls
 * Read until it returns false, reading the properties after each true result that has a null
 * error. Read advances a shared row cursor, ends at the first blank column 1, and turns conversion
 * failures into an Error in its out parameter instead of throwing.
 */
using ELTEMEX.Code.Data;
using System;

// Using EPPlus
using OfficeOpenXml;

namespace ELTEMEX.Code.ExcelHelper
{
    public class SubcontractItemFile : IImportNorverioExcelFile
    {
        #region Headers
        /// <summary>
        /// Exact, case-sensitive row-1 titles; Read also uses them to name the failing column in
        /// its error message.
        /// </summary>
        private const string CONTRACT_ID_HEADER = "CONT_ID";
        /// <summary>
        /// The sheet titles this column VEND_ID, though it is stored as SubcontractVendorId.
        /// </summary>
        private const string SUBCONTRACT_VENDOR_ID_HEADER = "VEND_ID";
        private const string PROJECT_NUMBER_HEADER = "PRJ_NBR";
        private const string ITEM_NUMBER_HEADER = "LN_ITM_NBR";
        private const string ITEM_CODE_HEADER = "ITM_CD";
        private const string DESCRIPTION_HEADER = "DESC1";
        private const string ITEM_QUANTITY_HEADER = "LN_ITM_SUBC_QTY";
        private const string ITEM_UNIT_HEADER = "LN_ITM_SUBC_UNT";
        private const string ITEM_PRICE_HEADER = "LN_ITM_SUBC_PRIC";
        #endregion

        #region Columns
        /// <summary>
        /// One-based column numbers; each must stay paired with its header constant, and ColumnSize
        /// must match their count.
        /// </summary>
        private const int CONTRACT_ID_COL_NUMBER = 1;
        private const int SUBCONTRACT_VENDOR_ID_COL_NUMBER = 2;
        private const int PROJECT_NUMBER_COL_NUMBER = 3;
        private const int ITEM_NUMBER_COL_NUMBER = 4;
        private const int ITEM_CODE_COL_NUMBER = 5;
        private const int DESCRIPTION_COL_NUMBER = 6;
        private const int ITEM_QUANTITY_COL_NUMBER = 7;
        private const int ITEM_UNIT_COL_NUMBER = 8;
        private const int ITEM_PRICE_COL_NUMBER = 9;
        #endregion

        #region Helper members
        private ExcelWorksheet Worksheet;
        private String Path { get; set; }

        /// <summary>
        /// Values of the row last read; a failed Read updates only the columns before the failing
        /// one, and the rest keep the previous row's values.
        /// </summary>
        public int ContractId { get; set; }
        public String SubcontractVendorId { get; set; }
        public String ProjectNumber { get; set; }
        public int ItemNumber { get; set; }
        public String ItemCode { get; set; }
        public String Description { get; set; }
        public double ItemQuantity { get; set; }
        public String ItemUnit { get; set; }
        public double ItemPrice { get; set; }

        /// <summary>
        /// Sheet row index of the row last visited; the constructor sets it to 1 so the first Read
        /// reads row 2.
        /// </summary>
        private int CurrentRow = -1;
        #endregion

        public SubcontractItemFile(ExcelWorksheet worksheet, String path)
        {
            this.Path = path;
            this.Worksheet = worksheet;
            CurrentRow = 1;
        }

        /// <summary>
        /// Returns false at the first blank or differing title in columns 1 to 9; the empty-Text
        /// test short-circuits before Value.ToString() runs.
        /// </summary>
        public bool IsHeaderValid()
        {
            if (string.IsNullOrEmpty(Worksheet.Cells[1, CONTRACT_ID_COL_NUMBER].Text) || Worksheet.Cells[1, CONTRACT_ID_COL_NUMBER].Value.ToString() != CONTRACT_ID_HEADER)
            { return false; }
            else if (string.IsNullOrEmpty(Worksheet.Cells[1, SUBCONTRACT_VENDOR_ID_COL_NUMBER].Text) || Worksheet.Cells[1, SUBCONTRACT_VENDOR_ID_COL_NUMBER].Value.ToString() != SUBCONTRACT_VENDOR_ID_HEADER)
            { return false; }
            else if (string.IsNullOrEmpty(Worksheet.Cells[1, PROJECT_NUMBER_COL_NUMBER].Text) || Worksheet.Cells[1, PROJECT_NUMBER_COL_NUMBER].Value.ToString() != PROJECT_NUMBER_HEADER)
            { return false; }
            else if (string.IsNullOrEmpty(Worksheet.Cells[1, ITEM_NUMBER_COL_NUMBER].Text) || Worksheet.Cells[1, ITEM_NUMBER_COL_NUMBER].Value.ToString() != ITEM_NUMBER_HEADER)
            { return false; }
            else if (string.IsNullOrEmpty(Worksheet.Cells[1, ITEM_CODE_COL_NUMBER].Text) || Worksheet.Cells[1, ITEM_CODE_COL_NUMBER].Value.ToString() != ITEM_CODE_HEADER)
            { return false; }
            else if (string.IsNullOrEmpty(Worksheet.Cells[1, DESCRIPTION_COL_NUMBER].Text) || Worksheet.Cells[1, DESCRIPTION_COL_NUMBER].Value.ToString() != DESCRIPTION_HEADER)
            { return false; }
            else if (string.IsNullOrEmpty(Worksheet.Cells[1, ITEM_QUANTITY_COL_NUMBER].Text) || Worksheet.Cells[1, ITEM_QUANTITY_COL_NUMBER].Value.ToString() != ITEM_QUANTITY_HEADER)
            { return false; }
            else if (string.IsNullOrEmpty(Worksheet.Cells[1, ITEM_UNIT_COL_NUMBER].Text) || Worksheet.Cells[1, ITEM_UNIT_COL_NUMBER].Value.ToString() != ITEM_UNIT_HEADER)
            { return false; }
            else if (string.IsNullOrEmpty(Worksheet.Cells[1, ITEM_PRICE_COL_NUMBER].Text) || Worksheet.Cells[1, ITEM_PRICE_COL_NUMBER].Value.ToString() != ITEM_PRICE_HEADER)
            { return false; }
            return true;
        }

        /// <summary>
        /// Example: with data in rows 2 and 3, two calls return true, and the third moves to row 4
        /// and returns false. A true result with a non-null error marks a row that failed to
        /// convert.
        /// </summary>
        public bool Read(out Error error)
        {
            // Advances before the blank check, so the end row is included in CurrentRowCount.
            CurrentRow++;
            error = null;
            // A blank contract cell ends reading, even if later rows hold data.
            if (string.IsNullOrEmpty(Worksheet.Cells[CurrentRow, CONTRACT_ID_COL_NUMBER].Text))
            {
                return false;
            }
            else
            {
                // Holds the column being converted so the catch can report it.
                String currentColHeader = "";
                try
                {
                    currentColHeader = CONTRACT_ID_HEADER;
                    // Convert.ToInt32 maps a null value to 0 and rounds fractions, with ties to
                    // even; non-numeric text throws.
                    this.ContractId = Convert.ToInt32(Worksheet.Cells[CurrentRow, CONTRACT_ID_COL_NUMBER].Value);

                    currentColHeader = SUBCONTRACT_VENDOR_ID_HEADER;
                    // Text fields call ToString on the value, so a null cell value throws and is
                    // reported rather than read as empty.
                    this.SubcontractVendorId = Worksheet.Cells[CurrentRow, SUBCONTRACT_VENDOR_ID_COL_NUMBER].Value.ToString().Trim();

                    currentColHeader = PROJECT_NUMBER_HEADER;
                    this.ProjectNumber = Worksheet.Cells[CurrentRow, PROJECT_NUMBER_COL_NUMBER].Value.ToString().Trim();

                    currentColHeader = ITEM_NUMBER_HEADER;
                    this.ItemNumber = Convert.ToInt32(Worksheet.Cells[CurrentRow, ITEM_NUMBER_COL_NUMBER].Value);

                    currentColHeader = ITEM_CODE_HEADER;
                    this.ItemCode = Worksheet.Cells[CurrentRow, ITEM_CODE_COL_NUMBER].Value.ToString().Trim();

                    currentColHeader = DESCRIPTION_HEADER;
                    this.Description = Worksheet.Cells[CurrentRow, DESCRIPTION_COL_NUMBER].Value.ToString().Trim();

                    currentColHeader = ITEM_QUANTITY_HEADER;
                    this.ItemQuantity = Convert.ToDouble(Worksheet.Cells[CurrentRow, ITEM_QUANTITY_COL_NUMBER].Value);

                    currentColHeader = ITEM_UNIT_HEADER;
                    this.ItemUnit = Worksheet.Cells[CurrentRow, ITEM_UNIT_COL_NUMBER].Value.ToString().Trim();

                    currentColHeader = ITEM_PRICE_HEADER;
                    this.ItemPrice = Convert.ToDouble(Worksheet.Cells[CurrentRow, ITEM_PRICE_COL_NUMBER].Value);

                }
                catch (Exception ex)
                {
                    // The full exception is written only to the console.
                    Console.WriteLine(ex.ToString());

                    error = new Error();
                    error.Timestamp = DateTime.Now;
                    error.Type = ErrorType.Import;
                    error.Path = Path;
                    // CurrentRow is the one-based sheet row, header included, so it matches the
                    // row number shown in the spreadsheet.
                    error.Message = "Invalid value at the row " + CurrentRow + " and the column " + currentColHeader;
                }
                // Returning true after an error lets a read loop go on to the next row.
                return true;
            }
        }

        /// <summary>
        /// Once the end is reached, this equals the last data row plus one, not the number of data
        /// rows.
        /// </summary>
        public int CurrentRowCount { get { return CurrentRow; } }

        /// <summary>
        /// Fixed count of the columns defined above.
        /// </summary>
        public int ColumnSize { get { return 9; } }

        /// <summary>
        /// One property per line with CRLF separators; the doubles use the current culture's
        /// default formatting.
        /// </summary>
        public override string ToString()
        {
            return  "ContractId: " + this.ContractId + "\r\n" +
                    "SubcontractVendorId: " + this.SubcontractVendorId + "\r\n" +
                    "ProjectNumber: " + this.ProjectNumber + "\r\n" +
                    "ItemNumber: " + this.ItemNumber + "\r\n" +
                    "ItemCode: " + this.ItemCode + "\r\n" +
                    "Description: " + this.Description + "\r\n" +
                    "ItemQuantity: " + this.ItemQuantity + "\r\n" +
                    "ItemUnit: " + this.ItemUnit + "\r\n" +
                    "ItemPrice: " + this.ItemPrice;
        }
    }
}
