/*
 * Reads close-out rows from a worksheet whose row 1 holds ten fixed headers, and exposes the most
 * recently parsed row through public properties. A caller builds it over a worksheet and can check
 * row 1 with IsHeaderValid. It then calls Read repeatedly, and each true result means the next row
 * was either loaded into the properties or reported through the error out parameter. The row
 * cursor is the only state carried between calls, and the header check does not move it.
 */
using System;
using System.Windows;
using System.Globalization;
using System.IO;

using ELTEMEX.Code;
using ELTEMEX.Code.Data;
using OfficeOpenXml;

namespace ELTEMEX.Code.ExcelHelper
{
    public class CloseOutFile : IImportNorverioExcelFile
    {

        /// <summary>
        /// Row 1 must hold these texts exactly, because IsHeaderValid compares them with no
        /// trimming or case folding. Read reuses them to name the failing column in error messages.
        /// </summary>
        private const String FUND_INDICATOR_HEADER = "FUND_IND";
        private const String CONTRACT_ID_HEADER = "CONT_ID";
        private const String VENDOR_ID_HEADER = "PRIME_VEND";
        private const String TOTAL_BID_AMOUNT_HEADER = "TOT_BID_AMT";
        private const String TOTAL_PAID_HEADER = "TOTAL_PD";
        private const String CLOSE_OUT_DATE_HEADER = "CLOSE_OUT_DT";
        private const String SUBCONTRACT_NUMBER_HEADER = "SUBCONT_NBR";
        private const String SUBCONTRACT_VENDOR_ID_HEADER = "SUB_VEND";
        private const String DBE_TYPE_HEADER = "DBE_T";
        private const String SUBCONTRACT_PAYMENT_HEADER = "TOT_VERF_PAYM_AMT";

        /// <summary>
        /// One-based column positions shared by IsHeaderValid and Read, so changing one moves both
        /// the header check and the parse for that field.
        /// </summary>
        private const int FUND_INDICATOR_COL_NUMBER = 1;
        private const int CONTRACT_ID_COL_NUMBER = 2;
        private const int VENDOR_ID_COL_NUMBER = 3;
        private const int TOTAL_BID_AMOUNT_COL_NUMBER = 4;
        private const int TOTAL_PAID_COL_NUMBER = 5;
        private const int CLOSE_OUT_DATE_COL_NUMBER = 6;
        private const int SUBCONTRACT_NUMBER_COL_NUMBER = 7;
        private const int SUBCONTRACT_VENDOR_ID_COL_NUMBER = 8;
        private const int DBE_TYPE_COL_NUMBER = 9;
        private const int SUBCONTRACT_PAYMENT_COL_NUMBER = 10;


        /// <summary>
        /// Used only when building Error records, so a failure points back to its file.
        /// </summary>
        private String Path { get; set; }

        private ExcelWorksheet Worksheet;

        /// <summary>
        /// These hold the row most recently passed to Read. After a failed row, fields before the
        /// failing column hold that row's values and the rest still hold the previous row's.
        /// </summary>
        public String FundIndicator { get; set; }
        public int ContractId { get; set; }
        public String VendorId { get; set; }
        public double TotalBidAmount { get; set; }
        public double TotalPaid { get; set; }
        public DateTime CloseOutDate { get; set; }
        public int SubcontractNumber { get; set; }
        public String SubcontractVendorId { get; set; }
        public bool DbeType { get; set; }
        public double SubcontractPayment { get; set; }

        /// <summary>
        /// Sheet row of the last Read. The constructor sets it to 1, the header row, so the first
        /// Read lands on row 2.
        /// </summary>
        private int CurrentRow = -1;

        public CloseOutFile(ExcelWorksheet worksheet, String path)
        {
            this.Path = path;
            this.Worksheet = worksheet;
            this.CurrentRow = 1;
        }

        /**
        *verify if the header of the excel file is valid
        */
        public bool IsHeaderValid()
        {
            // Checks the columns in order and returns false at the first mismatch. An empty Text
            // fails before Value is read; otherwise the raw Value's string must equal the constant
            // exactly. Columns past the tenth are never checked.
            if (String.IsNullOrEmpty(Worksheet.Cells[1, FUND_INDICATOR_COL_NUMBER].Text) || Worksheet.Cells[1, FUND_INDICATOR_COL_NUMBER].Value.ToString() != FUND_INDICATOR_HEADER)
                return false;
            else if (String.IsNullOrEmpty(Worksheet.Cells[1, CONTRACT_ID_COL_NUMBER].Text) || Worksheet.Cells[1, CONTRACT_ID_COL_NUMBER].Value.ToString() != CONTRACT_ID_HEADER)
                return false;
            else if (String.IsNullOrEmpty(Worksheet.Cells[1, VENDOR_ID_COL_NUMBER].Text) || Worksheet.Cells[1, VENDOR_ID_COL_NUMBER].Value.ToString() != VENDOR_ID_HEADER)
                return false;
            else if (String.IsNullOrEmpty(Worksheet.Cells[1, TOTAL_BID_AMOUNT_COL_NUMBER].Text) || Worksheet.Cells[1, TOTAL_BID_AMOUNT_COL_NUMBER].Value.ToString() != TOTAL_BID_AMOUNT_HEADER)
                return false;
            else if (String.IsNullOrEmpty(Worksheet.Cells[1, TOTAL_PAID_COL_NUMBER].Text) || Worksheet.Cells[1, TOTAL_PAID_COL_NUMBER].Value.ToString() != TOTAL_PAID_HEADER)
                return false;
            else if (String.IsNullOrEmpty(Worksheet.Cells[1, CLOSE_OUT_DATE_COL_NUMBER].Text) || Worksheet.Cells[1, CLOSE_OUT_DATE_COL_NUMBER].Value.ToString() != CLOSE_OUT_DATE_HEADER)
                return false;
            else if (String.IsNullOrEmpty(Worksheet.Cells[1, SUBCONTRACT_NUMBER_COL_NUMBER].Text) || Worksheet.Cells[1, SUBCONTRACT_NUMBER_COL_NUMBER].Value.ToString() != SUBCONTRACT_NUMBER_HEADER)
                return false;
            else if (String.IsNullOrEmpty(Worksheet.Cells[1, SUBCONTRACT_VENDOR_ID_COL_NUMBER].Text) || Worksheet.Cells[1, SUBCONTRACT_VENDOR_ID_COL_NUMBER].Value.ToString() != SUBCONTRACT_VENDOR_ID_HEADER)
                return false;
            else if (String.IsNullOrEmpty(Worksheet.Cells[1, DBE_TYPE_COL_NUMBER].Text) || Worksheet.Cells[1, DBE_TYPE_COL_NUMBER].Value.ToString() != DBE_TYPE_HEADER)
                return false;
            else if (String.IsNullOrEmpty(Worksheet.Cells[1, SUBCONTRACT_PAYMENT_COL_NUMBER].Text) || Worksheet.Cells[1, SUBCONTRACT_PAYMENT_COL_NUMBER].Value.ToString() != SUBCONTRACT_PAYMENT_HEADER)
                return false;
            else
                return true;
        }

        /**
        *read one line of excel file
        *return : 
        *   true  : if a line was read (error is set when a value is invalid)
        *   false : if you reach the end of the excel file
        */
        public bool Read(out Error error)
        {


            // Advancing first keeps the cursor on the row being examined for the end test and the
            // error message, and lets the next call move past a row that failed.
            this.CurrentRow++;

            error = null;

            // Reading stops at the first row whose contract ID cell shows no text, even if rows
            // below it hold data, and the cursor stays on that row.
            if (String.IsNullOrEmpty(Worksheet.Cells[CurrentRow, CONTRACT_ID_COL_NUMBER].Text))
                return false;


            // currentColHeader is set to each column's header just before that cell is parsed, so
            // the error message names the column that failed.
            String currentColHeader = "";

            try
            {
                currentColHeader = FUND_INDICATOR_HEADER;
                this.FundIndicator = Worksheet.Cells[CurrentRow, FUND_INDICATOR_COL_NUMBER].Value.ToString().Trim();
                currentColHeader = CONTRACT_ID_HEADER;
                // A fractional number is rounded to the nearest integer with halves going to even,
                // so 12.5 becomes 12 instead of failing.
                this.ContractId = Convert.ToInt32(Worksheet.Cells[CurrentRow, CONTRACT_ID_COL_NUMBER].Value);
                currentColHeader = VENDOR_ID_HEADER;
                this.VendorId = Worksheet.Cells[CurrentRow, VENDOR_ID_COL_NUMBER].Value.ToString().Trim();
                currentColHeader = TOTAL_BID_AMOUNT_HEADER;
                this.TotalBidAmount = Convert.ToDouble(Worksheet.Cells[CurrentRow, TOTAL_BID_AMOUNT_COL_NUMBER].Value);
                currentColHeader = TOTAL_PAID_HEADER;
                this.TotalPaid = Convert.ToDouble(Worksheet.Cells[CurrentRow, TOTAL_PAID_COL_NUMBER].Value);
                currentColHeader = CLOSE_OUT_DATE_HEADER;
                // The trimmed text must be exactly eight digits in year, month, day order; any
                // other form throws and is reported for this column.
                this.CloseOutDate = DateTime.ParseExact(Worksheet.Cells[CurrentRow, CLOSE_OUT_DATE_COL_NUMBER].Value.ToString().Trim(), "yyyyMMdd", CultureInfo.InvariantCulture);
                currentColHeader = SUBCONTRACT_NUMBER_HEADER;
                this.SubcontractNumber = Convert.ToInt32(Worksheet.Cells[CurrentRow, SUBCONTRACT_NUMBER_COL_NUMBER].Value);
                currentColHeader = SUBCONTRACT_VENDOR_ID_HEADER;
                this.SubcontractVendorId = Worksheet.Cells[CurrentRow, SUBCONTRACT_VENDOR_ID_COL_NUMBER].Value.ToString().Trim();
                currentColHeader = DBE_TYPE_HEADER;
                // True only when the trimmed, lowercased text is dbe, so " DBE " gives true and
                // every other value gives false without an error.
                this.DbeType = Worksheet.Cells[CurrentRow, DBE_TYPE_COL_NUMBER].Value.ToString().Trim().ToLower() == "dbe";
                currentColHeader = SUBCONTRACT_PAYMENT_HEADER;
                this.SubcontractPayment = Convert.ToDouble(Worksheet.Cells[CurrentRow, SUBCONTRACT_PAYMENT_COL_NUMBER].Value);

            }
            catch (Exception e)
            {
                // Parsing of the row ends at the first exception. The caller receives an Error
                // stamped with the current time, the file path, and the row and column that
                // failed.
                Console.WriteLine(e.ToString());
                error = new Error();
                error.Timestamp = DateTime.Now;
                error.Type = ErrorType.Import;
                error.Path = Path;
                error.Message = "Invalid value at the row " + CurrentRow + " and the column " + currentColHeader;

            }

            // A failed row also returns true, so the caller must test error to tell a loaded row
            // from a bad one, and can keep reading afterwards.
            return true;
        }

        /// <summary>
        /// Sheet row index, not a count of records. After three data rows and the blank row that
        /// ends reading, it is 5, because row 1 is the header.
        /// </summary>
        public int CurrentRowCount
        {
            get { return CurrentRow; }
        }


        /// <summary>
        /// Taken from the last column position, so it stays 10 while the layout ends at the payment
        /// column.
        /// </summary>
        public int ColumnSize
        {
            get { return SUBCONTRACT_PAYMENT_COL_NUMBER; }
        }

        /// <summary>
        /// One CRLF-separated line per field, with the date in the current culture's short date
        /// form.
        /// </summary>
        public override String ToString()
        {
            return "FundIndicator: " + FundIndicator +
                    "\r\nContractId: " + ContractId +
                    "\r\nVendorId: " + VendorId +
                    "\r\nTotalBidAmount: " + TotalBidAmount +
                    "\r\nTotalPaid: " + TotalPaid +
                    "\r\nCloseOutDate: " + CloseOutDate.ToShortDateString() +
                    "\r\nSubcontractNumber: " + SubcontractNumber +
                    "\r\nSubcontractVendorId: " + SubcontractVendorId +
                    "\r\nDbeType: " + DbeType.ToString() +
                    "\r\nSubcontractPayment: " + SubcontractPayment
                    ;
        }

    }
}
