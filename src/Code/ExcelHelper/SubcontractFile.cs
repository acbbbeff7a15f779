/*
 * Reads subcontract rows from an EPPlus worksheet and exposes the most recent row's six values as
 * public properties. After construction, IsHeaderValid can check the titles in row 1. Each Read
 * call then advances a shared row cursor, converts columns 1 to 6 into the properties, and stops
 * at the first blank column 1. A conversion failure comes back as an Error in the out parameter
 * while Read still returns true.
 */
using ELTEMEX.Code.Data;
using System;
using System.Globalization;

using OfficeOpenXml;

namespace ELTEMEX.Code.ExcelHelper
{
    public class SubcontractFile : IImportNorverioExcelFile
    {
        #region Headers, all the headers that needs to be
        private const string CONTRACT_ID_HEADER = "CONT_ID";
        private const string VENDOR_ID_HEADER = "VEND_ID";
        private const string SUBCONTRACT_NUMBER_HEADER = "SUBCONT_NBR";
        /// <summary>
        /// Has the same title as VENDOR_ID_HEADER, so row 1 must read VEND_ID in both column 2 and
        /// column 4, and errors in either column name the same header.
        /// </summary>
        private const string SUBCONTRACT_VENDOR_ID_HEADER = "VEND_ID";
        private const string DBE_TYPE_HEADER = "DBE_T";
        private const string APPROVED_DATE_HEADER = "APPR_DT";
        #endregion
        #region Columns
        private const int CONTRACT_ID_COL_NUMBER = 1;
        private const int VENDOR_ID_COL_NUMBER = 2;
        private const int SUBCONTRACT_NUMBER_COL_NUMBER = 3;
        private const int SUBCONTRACT_VENDOR_ID_COL_NUMBER = 4;
        private const int DBE_TYPE_COL_NUMBER = 5;
        private const int APPROVED_DATE_COL_NUMBER = 6;
        #endregion

        #region Helper members
        private ExcelWorksheet Worksheet;
        private String Path { get; set; }

        public int ContractId { get; set; }
        public String VendorId { get; set; }
        public int SubcontractNumber { get; set; }
        public String SubcontractVendorId { get; set; }
        /// <summary>
        /// True only when the type cell, trimmed and lowercased, is exactly dbe; any other text
        /// gives false.
        /// </summary>
        public Boolean DbeType { get; set; }
        public DateTime ApprovedDate { get; set; }

        /// <summary>
        /// The constructor resets this to 1 so the first Read handles row 2, below the header.
        /// </summary>
        private int CurrentRow = -1;
        #endregion

        public SubcontractFile (ExcelWorksheet worksheet, String path)
        {
            this.Path = path;
            this.Worksheet = worksheet;
            CurrentRow = 1;
        }

        /// <summary>
        /// Stops at the first blank or differing title in row 1; columns past 6 are ignored.
        /// </summary>
        public bool IsHeaderValid()
        {
            if (string.IsNullOrEmpty(Worksheet.Cells[1, CONTRACT_ID_COL_NUMBER].Text) || Worksheet.Cells[1, CONTRACT_ID_COL_NUMBER].Value.ToString() != CONTRACT_ID_HEADER)
            {
                return false;
            }
            else if (string.IsNullOrEmpty(Worksheet.Cells[1, VENDOR_ID_COL_NUMBER].Text) || Worksheet.Cells[1, VENDOR_ID_COL_NUMBER].Value.ToString() != VENDOR_ID_HEADER)
            {
                return false;
            }
            else if (string.IsNullOrEmpty(Worksheet.Cells[1, SUBCONTRACT_NUMBER_COL_NUMBER].Text) || Worksheet.Cells[1, SUBCONTRACT_NUMBER_COL_NUMBER].Value.ToString() != SUBCONTRACT_NUMBER_HEADER)
            {
                return false;
            }
            else if (string.IsNullOrEmpty(Worksheet.Cells[1, SUBCONTRACT_VENDOR_ID_COL_NUMBER].Text) || Worksheet.Cells[1, SUBCONTRACT_VENDOR_ID_COL_NUMBER].Value.ToString() != SUBCONTRACT_VENDOR_ID_HEADER)
            {
                return false;
            }
            else if (string.IsNullOrEmpty(Worksheet.Cells[1, DBE_TYPE_COL_NUMBER].Text) || Worksheet.Cells[1, DBE_TYPE_COL_NUMBER].Value.ToString() != DBE_TYPE_HEADER)
            {
                return false;
            }
            else if (string.IsNullOrEmpty(Worksheet.Cells[1, APPROVED_DATE_COL_NUMBER].Text) || Worksheet.Cells[1, APPROVED_DATE_COL_NUMBER].Value.ToString() != APPROVED_DATE_HEADER)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false only for the end row with a blank column 1. A true result with a non-null
        /// error means a column failed; the properties for the columns after it keep their values
        /// from the previous row.
        /// </summary>
        public bool Read(out Error error)
        {
            CurrentRow++;
            error = null;
            // A blank contract cell ends reading, even if later rows hold data.
            if (string.IsNullOrEmpty(Worksheet.Cells[CurrentRow, CONTRACT_ID_COL_NUMBER].Text))
            {
                return false;
            }
            else
            {
                String currentColHeader = "";
                try 
                {
                    currentColHeader = CONTRACT_ID_HEADER;
                    // Convert.ToInt32 maps a null value to 0 and rounds fractions, with ties to
                    // even; non-numeric text throws.
                    this.ContractId = Convert.ToInt32(Worksheet.Cells[CurrentRow, CONTRACT_ID_COL_NUMBER].Value);

                    currentColHeader = VENDOR_ID_HEADER;
                    this.VendorId = Worksheet.Cells[CurrentRow, VENDOR_ID_COL_NUMBER].Value.ToString().Trim();

                    currentColHeader = SUBCONTRACT_NUMBER_HEADER;
                    this.SubcontractNumber = Convert.ToInt32(Worksheet.Cells[CurrentRow, SUBCONTRACT_NUMBER_COL_NUMBER].Value);

                    currentColHeader = SUBCONTRACT_VENDOR_ID_HEADER;
                    this.SubcontractVendorId = Worksheet.Cells[CurrentRow, SUBCONTRACT_VENDOR_ID_COL_NUMBER].Value.ToString().Trim();

                    currentColHeader = DBE_TYPE_HEADER;
                    this.DbeType = Worksheet.Cells[CurrentRow, DBE_TYPE_COL_NUMBER].Value.ToString().Trim().ToLower() == "dbe";

                    currentColHeader = APPROVED_DATE_HEADER;
                    // A value whose text is exactly 0 maps to DateTime.MinValue instead of being
                    // parsed. This test uses the untrimmed text, while other values are trimmed
                    // and must be eight-digit year-month-day strings.
                    if (Worksheet.Cells[CurrentRow, APPROVED_DATE_COL_NUMBER].Value.ToString() == "0")
                        this.ApprovedDate = DateTime.MinValue;
                    else
                        this.ApprovedDate = DateTime.ParseExact(Worksheet.Cells[CurrentRow, APPROVED_DATE_COL_NUMBER].Value.ToString().Trim(), "yyyyMMdd", CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    // Exception details go only to the console; the Error carries just the row and
                    // column header.
                    Console.WriteLine(ex.ToString());

                    error = new Error();
                    error.Timestamp = DateTime.Now;
                    error.Type = ErrorType.Import;
                    error.Path = Path;
                    error.Message = "Invalid value at the row " + CurrentRow + " and the column " + currentColHeader;
                }
                // Returning true after an error lets a read loop continue to later rows.
                return true;
            }
        }

        /// <summary>
        /// Sheet row index, not a data-row count; after the end is reached, it equals the last data
        /// row plus one.
        /// </summary>
        public int CurrentRowCount { get { return CurrentRow; } }

        public int ColumnSize { get { return 6; } }

        /// <summary>
        /// One property per line with CRLF separators; a DateTime.MinValue approval date is printed
        /// as an ordinary short date.
        /// </summary>
        public override string ToString()
        {
            return "ContractId: " + this.ContractId + "\r\n" + 
                "VendorId: " + this.VendorId + "\r\n" +
                "SubcontractNumber: " + this.SubcontractNumber + "\r\n" +
                "SubcontractVendorId: " + this.SubcontractVendorId + "\r\n" +
                "DbeType: " + this.DbeType.ToString() + "\r\n" +
                "ApprovedDate: " + this.ApprovedDate.ToShortDateString();
        }
    }
}
