/*
 * Reads subcontract payment rows from a worksheet whose row 1 holds seven fixed headers, loading
 * each row into public properties. A caller can check the headers with IsHeaderValid and then call
 * Read in a loop until it returns false. After each true result it checks the error out parameter
 * before using the values. Both date columns accept 0 as a no-date marker and store
 * DateTime.MinValue for it, so consumers must test for that value.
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
    public class SubcontractPaymentFile : IImportNorverioExcelFile
    {

        /// <summary>
        /// Compared exactly against row 1 and reused in error messages. The subcontract vendor
        /// column is expected under VEND_ID here.
        /// </summary>
        private const String CONTRACT_ID_HEADER = "CONT_ID";
        private const String VENDOR_ID_HEADER = "PRIME_VEND";
        private const String SUBCONTRACT_NUMBER_HEADER = "SUBCONT_NBR";
        private const String SUBCONTRACT_VENDOR_ID_HEADER = "VEND_ID";
        private const String APPROVED_DATE_HEADER = "APPR_DT";
        private const String DATE_PAID_HEADER = "DT_PD";
        private const String MONEY_AMOUNT_HEADER = "MON_AMT";

        private const int CONTRACT_ID_COL_NUMBER = 1;
        private const int VENDOR_ID_COL_NUMBER = 2;
        private const int SUBCONTRACT_NUMBER_COL_NUMBER = 3;
        private const int SUBCONTRACT_VENDOR_ID_COL_NUMBER = 4;
        private const int APPROVED_DATE_COL_NUMBER = 5;
        private const int DATE_PAID_COL_NUMBER = 6;
        private const int MONEY_AMOUNT_COL_NUMBER = 7;

        private String Path { get; set; }
        private ExcelWorksheet Worksheet;

        public int ContractId { get; set; }
        public String VendorId { get; set; }
        public int SubcontractNumber { get; set; }
        public String SubcontractVendorId { get; set; }
        public DateTime ApprovedDate { get; set; }
        public DateTime DatePaid { get; set; }
        public double MoneyAmount { get; set; }


        /// <summary>
        /// The constructor sets this to 1, the header row, so the first Read parses row 2.
        /// </summary>
        private int CurrentRow = -1;

        public SubcontractPaymentFile(ExcelWorksheet worksheet, String path)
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
            // Checks the seven columns left to right and returns false at the first empty or
            // mismatched header; later columns are not examined.
            if (String.IsNullOrEmpty(Worksheet.Cells[1, CONTRACT_ID_COL_NUMBER].Text) || Worksheet.Cells[1, CONTRACT_ID_COL_NUMBER].Value.ToString() != CONTRACT_ID_HEADER)
                return false;
            else if (String.IsNullOrEmpty(Worksheet.Cells[1, VENDOR_ID_COL_NUMBER].Text) || Worksheet.Cells[1, VENDOR_ID_COL_NUMBER].Value.ToString() != VENDOR_ID_HEADER)
                return false;
            else if (String.IsNullOrEmpty(Worksheet.Cells[1, SUBCONTRACT_NUMBER_COL_NUMBER].Text) || Worksheet.Cells[1, SUBCONTRACT_NUMBER_COL_NUMBER].Value.ToString() != SUBCONTRACT_NUMBER_HEADER)
                return false;
            else if (String.IsNullOrEmpty(Worksheet.Cells[1, SUBCONTRACT_VENDOR_ID_COL_NUMBER].Text) || Worksheet.Cells[1, SUBCONTRACT_VENDOR_ID_COL_NUMBER].Value.ToString() != SUBCONTRACT_VENDOR_ID_HEADER)
                return false;
            else if (String.IsNullOrEmpty(Worksheet.Cells[1, APPROVED_DATE_COL_NUMBER].Text) || Worksheet.Cells[1, APPROVED_DATE_COL_NUMBER].Value.ToString() != APPROVED_DATE_HEADER)
                return false;
            else if (String.IsNullOrEmpty(Worksheet.Cells[1, DATE_PAID_COL_NUMBER].Text) || Worksheet.Cells[1, DATE_PAID_COL_NUMBER].Value.ToString() != DATE_PAID_HEADER)
                return false;
            else if (String.IsNullOrEmpty(Worksheet.Cells[1, MONEY_AMOUNT_COL_NUMBER].Text) || Worksheet.Cells[1, MONEY_AMOUNT_COL_NUMBER].Value.ToString() != MONEY_AMOUNT_HEADER)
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
            // Incremented before the end test, so after reading stops the cursor sits on the blank
            // row.
            this.CurrentRow++;
            
            error = null;

            // Only the contract ID cell decides the end of data, so a row with that cell blank
            // stops the import even if later rows are filled.
            if (String.IsNullOrEmpty(Worksheet.Cells[CurrentRow, CONTRACT_ID_COL_NUMBER].Text))
                return false;


            // Tracks the column being parsed so the catch block can name it.
            String currentColHeader = "";
            try
            {

                currentColHeader = CONTRACT_ID_HEADER;
                // Convert.ToInt32 turns an empty cell into 0 and rounds a fractional number with
                // halves going to even. The text columns throw on an empty cell instead.
                this.ContractId = Convert.ToInt32(Worksheet.Cells[CurrentRow, CONTRACT_ID_COL_NUMBER].Value);
                currentColHeader = VENDOR_ID_HEADER;
                this.VendorId = Worksheet.Cells[CurrentRow, VENDOR_ID_COL_NUMBER].Value.ToString().Trim();
                currentColHeader = SUBCONTRACT_NUMBER_HEADER;
                this.SubcontractNumber = Convert.ToInt32(Worksheet.Cells[CurrentRow, SUBCONTRACT_NUMBER_COL_NUMBER].Value);
                currentColHeader = SUBCONTRACT_VENDOR_ID_HEADER;
                this.SubcontractVendorId = Worksheet.Cells[CurrentRow, SUBCONTRACT_VENDOR_ID_COL_NUMBER].Value.ToString().Trim();

                currentColHeader = APPROVED_DATE_HEADER;

                // A cell holding 0, as a number or as text, means no date and gives
                // DateTime.MinValue. Any other value must be an exact eight-digit year, month, day
                // text, and an empty cell throws.
                if (Worksheet.Cells[CurrentRow, APPROVED_DATE_COL_NUMBER].Value.ToString().Trim() == "0")
                    this.ApprovedDate = DateTime.MinValue;
                else
                    this.ApprovedDate = DateTime.ParseExact(Worksheet.Cells[CurrentRow, APPROVED_DATE_COL_NUMBER].Value.ToString().Trim(), "yyyyMMdd", CultureInfo.InvariantCulture);

                currentColHeader = DATE_PAID_HEADER;

                // Same rule as the approved date, so a 0 here is stored as DateTime.MinValue
                // rather than rejected.
                if (Worksheet.Cells[CurrentRow, DATE_PAID_COL_NUMBER].Value.ToString().Trim() == "0")
                    this.DatePaid = DateTime.MinValue;
                else
                    this.DatePaid = DateTime.ParseExact(Worksheet.Cells[CurrentRow, DATE_PAID_COL_NUMBER].Value.ToString().Trim(), "yyyyMMdd", CultureInfo.InvariantCulture);

                currentColHeader = MONEY_AMOUNT_HEADER;
                this.MoneyAmount = Convert.ToDouble(Worksheet.Cells[CurrentRow, MONEY_AMOUNT_COL_NUMBER].Value);
            }
            catch (Exception e)
            {
                // The first exception ends the row. Fields after the failing column keep the
                // previous row's values, and the caller gets an Error naming this row and column.
                Console.WriteLine(e.ToString());
                error = new Error();
                error.Timestamp = DateTime.Now;
                error.Type = ErrorType.Import;
                error.Path = Path;
                error.Message = "Invalid value at the row " + CurrentRow + " and the column " + currentColHeader;
              
            }

            // Returned for bad rows too, so error is the only signal that the properties are
            // unreliable.
            return true;
        }

        /// <summary>
        /// Sheet row index including the header row, not the number of records read.
        /// </summary>
        public int CurrentRowCount
        {
            get { return CurrentRow; }
        }

        public int ColumnSize
        {
            // A literal that must match the highest column position above, 7.
            get { return 7; }
        }

        public override String ToString()
        {
            // A date stored as DateTime.MinValue prints as that minimum date in the current
            // culture's short form, not as blank.
            return "ContractId: " + ContractId +
                    "\r\nVendorId: " + VendorId +
                    "\r\nSubcontractNumber: " + SubcontractNumber +
                    "\r\nSubcontractVendorId: " + SubcontractVendorId +
                    "\r\nApprovedDate: " + ApprovedDate.ToShortDateString() +
                    "\r\nDatePaid: " + DatePaid.ToShortDateString() +
                    "\r\nMoneyAmount: " + MoneyAmount
                    ;
        }

    }
}
