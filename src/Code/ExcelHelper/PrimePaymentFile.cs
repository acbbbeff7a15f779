/*
 * Reads payment rows from a worksheet whose row 1 holds six fixed headers, loading each row's
 * values into public properties. A caller can check the headers with IsHeaderValid and then call
 * Read until it returns false. After each true result it checks the error out parameter before
 * using the properties. A row cursor that starts on the header row is the only state carried
 * between Read calls.
 */
using System;
using System.Windows;
using System.Globalization;
using System.IO;

using OfficeOpenXml;

using ELTEMEX.Code;
using ELTEMEX.Code.Data;

namespace ELTEMEX.Code.ExcelHelper
{
    public class PrimePaymentFile : IImportNorverioExcelFile
    {

        /// <summary>
        /// Row 1 must hold these texts exactly, in the column order below. They also name the
        /// failing column in Read's error message.
        /// </summary>
        private const String CONTRACT_ID_HEADER = "CONT_ID";
        private const String VENDOR_ID_HEADER = "PRIME_VEND";
        private const String ESTIMATE_NUMBER_HEADER = "EST_NBR";
        private const String PERIOD_END_DATE_HEADER = "PRD_END_DT";
        private const String ESTIMATE_TYPE_HEADER = "EST_T";
        private const String CURRENT_AMOUNT_PAID_HEADER = "CUR_AMT_PD";

        private const int CONTRACT_ID_COL_NUMBER = 1;
        private const int VENDOR_ID_COL_NUMBER = 2;
        private const int ESTIMATE_NUMBER_COL_NUMBER = 3;
        private const int PERIOD_END_DATE_COL_NUMBER = 4;
        private const int ESTIMATE_TYPE_COL_NUMBER = 5;
        private const int CURRENT_AMOUNT_PAID_COL_NUMBER = 6;

        private String Path { get; set; }
        private ExcelWorksheet Worksheet;

        public int ContractId { get; set; }
        public String VendorId { get; set; }
        public int EstimateNumber { get; set; }
        public DateTime PeriodEndDate { get; set; }
        public String EstimateType { get; set; }
        public double CurrentAmountPaid { get; set; }


        /// <summary>
        /// The constructor sets this to 1, so the first Read moves to row 2, just below the header.
        /// </summary>
        private int CurrentRow = -1;

        public PrimePaymentFile(ExcelWorksheet worksheet, String path)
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
            // Returns false at the first column whose text is empty or whose raw value differs
            // from its constant. Only columns 1 to 6 are checked.
            if (String.IsNullOrEmpty(Worksheet.Cells[1, CONTRACT_ID_COL_NUMBER].Text) || Worksheet.Cells[1, CONTRACT_ID_COL_NUMBER].Value.ToString() != CONTRACT_ID_HEADER)
                return false;
            else if (String.IsNullOrEmpty(Worksheet.Cells[1, VENDOR_ID_COL_NUMBER].Text) || Worksheet.Cells[1, VENDOR_ID_COL_NUMBER].Value.ToString() != VENDOR_ID_HEADER)
                return false;
            else if (String.IsNullOrEmpty(Worksheet.Cells[1, ESTIMATE_NUMBER_COL_NUMBER].Text) || Worksheet.Cells[1, ESTIMATE_NUMBER_COL_NUMBER].Value.ToString() != ESTIMATE_NUMBER_HEADER)
                return false;
            else if (String.IsNullOrEmpty(Worksheet.Cells[1, PERIOD_END_DATE_COL_NUMBER].Text) || Worksheet.Cells[1, PERIOD_END_DATE_COL_NUMBER].Value.ToString() != PERIOD_END_DATE_HEADER)
                return false;
            else if (String.IsNullOrEmpty(Worksheet.Cells[1, ESTIMATE_TYPE_COL_NUMBER].Text) || Worksheet.Cells[1, ESTIMATE_TYPE_COL_NUMBER].Value.ToString() != ESTIMATE_TYPE_HEADER)
                return false;
            else if (String.IsNullOrEmpty(Worksheet.Cells[1, CURRENT_AMOUNT_PAID_COL_NUMBER].Text) || Worksheet.Cells[1, CURRENT_AMOUNT_PAID_COL_NUMBER].Value.ToString() != CURRENT_AMOUNT_PAID_HEADER)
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
            // Moving the cursor first keeps error messages and CurrentRowCount on the row just
            // examined.
            this.CurrentRow++;

            error = null;
            
            // A blank contract ID ends reading, so one blank in the middle of the sheet hides
            // every row below it.
            if (String.IsNullOrEmpty(Worksheet.Cells[CurrentRow, CONTRACT_ID_COL_NUMBER].Text))
                return false;


            // Set just before each parse so that a caught exception reports the column that
            // failed.
            String currentColHeader = "";
            try
            {

                currentColHeader = CONTRACT_ID_HEADER;
                this.ContractId = Convert.ToInt32(Worksheet.Cells[CurrentRow, CONTRACT_ID_COL_NUMBER].Value);
                currentColHeader = VENDOR_ID_HEADER;
                // An empty cell has a null Value, so ToString throws and the row is reported at
                // this column. The numeric columns instead read an empty cell as 0.
                this.VendorId = Worksheet.Cells[CurrentRow, VENDOR_ID_COL_NUMBER].Value.ToString().Trim();
                currentColHeader = ESTIMATE_NUMBER_HEADER;
                this.EstimateNumber = Convert.ToInt32(Worksheet.Cells[CurrentRow, ESTIMATE_NUMBER_COL_NUMBER].Value);
                currentColHeader = PERIOD_END_DATE_HEADER;
                // Only an exact eight-digit year, month, day text parses; anything else throws and
                // is reported for this column.
                this.PeriodEndDate = DateTime.ParseExact(Worksheet.Cells[CurrentRow, PERIOD_END_DATE_COL_NUMBER].Value.ToString().Trim(), "yyyyMMdd", CultureInfo.InvariantCulture);
                currentColHeader = ESTIMATE_TYPE_HEADER;
                this.EstimateType = Worksheet.Cells[CurrentRow, ESTIMATE_TYPE_COL_NUMBER].Value.ToString().Trim();
                currentColHeader = CURRENT_AMOUNT_PAID_HEADER;
                this.CurrentAmountPaid = Convert.ToDouble(Worksheet.Cells[CurrentRow, CURRENT_AMOUNT_PAID_COL_NUMBER].Value);
            }
            catch (Exception e)
            {
                // Fields parsed before the failing column keep this row's values and the rest keep
                // the previous row's, so the properties are not one consistent record when error
                // is set.
                Console.WriteLine(e.ToString());
                error = new Error();
                error.Timestamp = DateTime.Now;
                error.Type = ErrorType.Import;
                error.Path = Path;
                error.Message = "Invalid value at the row " + CurrentRow + " and the column " + currentColHeader;
            }

            // True even after a parse error; only a blank contract ID cell returns false.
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
            // Written as a literal, so it must be kept equal to the last column position above by
            // hand.
            get { return 6; }
        }

        public override String ToString()
        {
            return "ContractId: " + ContractId +
                    "\r\nVendorId: " + VendorId +
                    "\r\nEstimateNumber: " + EstimateNumber +
                    "\r\nPeriodEndDate: " + PeriodEndDate.ToShortDateString() +
                    "\r\nEstimateType: " + EstimateType +
                    "\r\nCurrentAmountPaid: " + CurrentAmountPaid
                    ;
        }

    }
}
