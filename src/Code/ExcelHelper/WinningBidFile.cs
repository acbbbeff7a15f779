/*
 * Reads winning-bid rows from an EPPlus worksheet the same way the proposal reader does. Construct
 * it with a sheet whose row 1 holds the nine headers, optionally check them with IsHeaderValid,
 * then call Read until it returns false. Each Read overwrites the nine public properties with the
 * next row, stopping at the first row with no vendor id text. Conversion failures are caught and
 * returned as an Error naming the row and column. ToString formats the current row's values.
 */
using ELTEMEX.Code.Data;
using ELTEMEX.Code.Extension;
using System;

namespace ELTEMEX.Code.ExcelHelper
{
    public class WinningBidFile : IImportNorverioExcelFile
    {
        /// <summary>
        /// These are the header names expected in row 1; each pairs with the column number of the
        /// same prefix below.
        /// </summary>
        public const String VENDOR_ID_HEADER = "VENDOR_ID", CONTRACT_ID_HEADER = "CONTRACT_ID", CONTRACT_TYPE_HEADER = "CONTRACT_TYPE",
            TOTAL_BID_AMOUNT_HEADER = "TOT_BID_AMT", AWARD_DATE_HEADER = "AWARD_DT", DBE_COMMITMENT_HEADER = "DBE_COMMITMENT",
            BID_DAYS_HEADER = "BID_DAYS", SUBCONTRACT_ID_HEADER = "SUB_ID", START_DATE_HEADER = "START_DT";

        private const int VENDOR_ID_COL_NUMBER = 1, CONTRACT_ID_COL_NUMBER = 2, CONTRACT_TYPE_COL_NUMBER = 3, TOTAL_BID_AMOUNT_COL_NUMBER = 4,
            AWARD_DATE_COL_NUMBER = 5, DBE_COMMITMENT_COL_NUMBER = 6, BID_DAYS_COL_NUMBER = 7, SUBCONTRACT_ID_COL_NUMBER = 8, START_DATE_COL_NUMBER = 9;

        private OfficeOpenXml.ExcelWorksheet Worksheet;

        private string Path { get; set; }

        public string VendorId { get; set; }

        public int ContractId { get; set; }

        public String ContractType { get; set; }

        public double TotalBidAmount { get; set; }

        public DateTime AwardDate { get; set; }

        public double DbeCommitment { get; set; }

        public int BidDays { get; set; }

        public String SubcontractId { get; set; }

        public DateTime StartDate { get; set; }

        private int CurrentRow = -1;

        // Read a valid worksheet only.
        public WinningBidFile(OfficeOpenXml.ExcelWorksheet worksheet, string path)
        {
            Path = path;
            Worksheet = worksheet;

            // CurrentRow starts at 1 because its header is already read.
            CurrentRow = 1;
        }

        /// <summary>
        /// Checks the nine header cells in column order and returns false at the first that shows
        /// no text or is not exactly the expected name. The Text test runs first and guards the
        /// Value.ToString() call after it. Columns after 9 are not checked.
        /// </summary>
        public bool IsHeaderValid()
        {
            if (String.IsNullOrEmpty(Worksheet.Cells[1, VENDOR_ID_COL_NUMBER].Text)
                    || Worksheet.Cells[1, VENDOR_ID_COL_NUMBER].Value.ToString() != VENDOR_ID_HEADER)
                return false;
            else if (String.IsNullOrEmpty(Worksheet.Cells[1, CONTRACT_ID_COL_NUMBER].Text)
                    || Worksheet.Cells[1, CONTRACT_ID_COL_NUMBER].Value.ToString() != CONTRACT_ID_HEADER)
                return false;
            else if (String.IsNullOrEmpty(Worksheet.Cells[1, CONTRACT_TYPE_COL_NUMBER].Text)
                    || Worksheet.Cells[1, CONTRACT_TYPE_COL_NUMBER].Value.ToString() != CONTRACT_TYPE_HEADER)
                return false;
            else if (String.IsNullOrEmpty(Worksheet.Cells[1, TOTAL_BID_AMOUNT_COL_NUMBER].Text)
                    || Worksheet.Cells[1, TOTAL_BID_AMOUNT_COL_NUMBER].Value.ToString() != TOTAL_BID_AMOUNT_HEADER)
                return false;
            else if (String.IsNullOrEmpty(Worksheet.Cells[1, AWARD_DATE_COL_NUMBER].Text)
                    || Worksheet.Cells[1, AWARD_DATE_COL_NUMBER].Value.ToString() != AWARD_DATE_HEADER)
                return false;
            else if (String.IsNullOrEmpty(Worksheet.Cells[1, DBE_COMMITMENT_COL_NUMBER].Text)
                    || Worksheet.Cells[1, DBE_COMMITMENT_COL_NUMBER].Value.ToString() != DBE_COMMITMENT_HEADER)
                return false;
            else if (String.IsNullOrEmpty(Worksheet.Cells[1, BID_DAYS_COL_NUMBER].Text)
                    || Worksheet.Cells[1, BID_DAYS_COL_NUMBER].Value.ToString() != BID_DAYS_HEADER)
                return false;
            else if (String.IsNullOrEmpty(Worksheet.Cells[1, SUBCONTRACT_ID_COL_NUMBER].Text)
                    || Worksheet.Cells[1, SUBCONTRACT_ID_COL_NUMBER].Value.ToString() != SUBCONTRACT_ID_HEADER)
                return false;
            else if (String.IsNullOrEmpty(Worksheet.Cells[1, START_DATE_COL_NUMBER].Text)
                    || Worksheet.Cells[1, START_DATE_COL_NUMBER].Value.ToString() != START_DATE_HEADER)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Follows the same contract as the proposal reader. It returns false only at the first row
        /// whose vendor id cell shows no text, and true otherwise. On a failed cell, error is set
        /// and the properties from later columns keep the previous row's values.
        /// </summary>
        public bool Read(out Error error)
        {
            CurrentRow++;
            error = null;

            // This is the last row.
            if (String.IsNullOrEmpty(Worksheet.Cells[CurrentRow, VENDOR_ID_COL_NUMBER].Text))
                return false;

            string col_name = "";

            try
            {
                col_name = VENDOR_ID_HEADER;
                // No null check is needed because the end test above already required text in this
                // cell.
                VendorId = Worksheet.Cells[CurrentRow, VENDOR_ID_COL_NUMBER].Value.ToString().Trim();

                col_name = CONTRACT_ID_HEADER;
                // A blank contract id converts to 0 rather than failing.
                ContractId = Convert.ToInt32(Worksheet.Cells[CurrentRow, CONTRACT_ID_COL_NUMBER].Value);

                col_name = CONTRACT_TYPE_HEADER;
                ContractType = Worksheet.Cells[CurrentRow, CONTRACT_TYPE_COL_NUMBER].Value == null ? "" :
                               Worksheet.Cells[CurrentRow, CONTRACT_TYPE_COL_NUMBER].Value.ToString().Trim();

                col_name = TOTAL_BID_AMOUNT_HEADER;
                TotalBidAmount = Worksheet.Cells[CurrentRow, TOTAL_BID_AMOUNT_COL_NUMBER].Value == null ? -1 :
                                 Convert.ToDouble(Worksheet.Cells[CurrentRow, TOTAL_BID_AMOUNT_COL_NUMBER].Value);

                col_name = AWARD_DATE_HEADER;
                // Only the first nine characters reach ParseAwardDate. Shorter text makes
                // Substring throw, and the row is reported under AWARD_DT.
                AwardDate = Worksheet.Cells[CurrentRow, AWARD_DATE_COL_NUMBER].Value == null ? DateTime.MinValue :
                            Worksheet.Cells[CurrentRow, AWARD_DATE_COL_NUMBER].Value.ToString().Substring(0, 9).ParseAwardDate();

                col_name = DBE_COMMITMENT_HEADER;
                // Missing numeric cells become -1 so they can be told apart from a real zero.
                DbeCommitment = Worksheet.Cells[CurrentRow, DBE_COMMITMENT_COL_NUMBER].Value == null ? -1 :
                                Convert.ToDouble(Worksheet.Cells[CurrentRow, DBE_COMMITMENT_COL_NUMBER].Value);

                col_name = BID_DAYS_HEADER;
                BidDays = Worksheet.Cells[CurrentRow, BID_DAYS_COL_NUMBER].Value == null ? -1 :
                          Convert.ToInt32(Worksheet.Cells[CurrentRow, BID_DAYS_COL_NUMBER].Value);

                col_name = SUBCONTRACT_ID_HEADER;
                // SUB_ID has no blank default: an empty cell leaves Value null, the call throws,
                // and the row is reported as an error for this column.
                SubcontractId = Worksheet.Cells[CurrentRow, SUBCONTRACT_ID_COL_NUMBER].Value.ToString().Trim();

                col_name = START_DATE_HEADER;
                StartDate = Worksheet.Cells[CurrentRow, START_DATE_COL_NUMBER].Value == null ? DateTime.MinValue :
                            Worksheet.Cells[CurrentRow, START_DATE_COL_NUMBER].Value.ToString().ParseStartDate();
            }
            catch (Exception ex)
            {
                // The exception goes only to the console. The Error carries the path, row and
                // column, for example "Invalid value at the row 3 and the column BID_DAYS".
                System.Console.WriteLine(ex.ToString());
                error = new Error();
                error.Timestamp = DateTime.Now;
                error.Type = ErrorType.Import;
                error.Path = Path;
                error.Message = "Invalid value at the row " + CurrentRow + " and the column " + col_name;
            }

            // Still returns true after a caught failure, so reading continues with the next row.
            return true;
        }

        /// <summary>
        /// Gives the sheet row index last read, starting at 2 after the first Read, not a count of
        /// data rows.
        /// </summary>
        public int CurrentRowCount
        {
            get
            {
                return CurrentRow;
            }
        }

        public int ColumnSize
        {
            get
            {
                // Gives the last mapped column number, which is also the column count.
                return START_DATE_COL_NUMBER;
            }
        }

        /// <summary>
        /// Lists the current row's values one per line, separated by CR LF. Dates use the current
        /// culture's short date format, so an unset date prints as DateTime.MinValue in that
        /// format.
        /// </summary>
        public override String ToString()
        {
            return "VendorId: " + VendorId +
                   "\r\nContractId: " + ContractId +
                   "\r\nContractType: " + ContractType +
                   "\r\nTotalBidAmount: " + TotalBidAmount +
                   "\r\nAwardDate: " + AwardDate.ToShortDateString() +
                   "\r\nDbeCommitment: " + DbeCommitment +
                   "\r\nBidDays: " + BidDays +
                   "\r\nSubcontractId: " + SubcontractId +
                   "\r\nStartDate: " + StartDate.ToShortDateString();
        }
    }
}
