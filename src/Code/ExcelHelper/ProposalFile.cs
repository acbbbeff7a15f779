/*
 * Reads proposal rows from an EPPlus worksheet one at a time, copying each row's 18 columns into
 * public properties. A caller constructs it with a sheet whose first row is the header, may check
 * that row with IsHeaderValid, then calls Read repeatedly. Each successful Read overwrites the
 * properties with the next row, so values must be taken before the next call. Reading stops at the
 * first row whose proposal number cell shows no text. A cell that fails to convert ends that row's
 * parsing with an Error instead of an exception.
 */
using ELTEMEX.Code.Data;
using ELTEMEX.Code.Extension;
using System;
using System.Collections.Generic;

namespace ELTEMEX.Code.ExcelHelper
{
    public class ProposalFile : IImportNorverioExcelFile
    {
        /// <summary>
        /// These are the header names expected in row 1, in the order of the column numbers below.
        /// Columns lists them in the same order, so all three must change together.
        /// </summary>
        public const String PROPOSAL_NUMBER_HEADER = "PROPOSAL_NM", STATUS_HEADER = "STATUS", STATUS_DESC_HEADER = "STATUS_DESCR",
            PROPOSAL_TYPE_HEADER = "PROPOSAL_TYPE", FUND_TYPE_HEADER = "FUNDTYPE", DBE_GOAL_PERCENT_HEADER = "DBEGOALPERCENT",
            EST_AMOUNT_HEADER = "EST_AMOUNT", LETTING_DATE_HEADER = "LETTING_DT", LOCATION_HEADER = "LOCATION", COUNTY_HEADER = "COUNTY",
            DIVISION_HEADER = "DIVISION", SPEC_YEAR_HEADER = "SPECYEAR", START_DATE_HEADER = "START_DT", TIME_HEADER = "TIME",
            TIME_DESC_HEADER = "TIME_DESCR", NUMBER_OF_TIME_HEADER = "NBR_OF_TIME", TIME_UNITS_HEADER = "TIME_UNITS", FIXDATE_HEADER = "FIXDATE";

        /// <summary>
        /// These are one-based worksheet column indexes, as EPPlus Cells[row, column] expects.
        /// </summary>
        private const int PROPOSAL_NUMBER_COL_NUMBER = 1, STATUS_COL_NUMBER = 2, STATUS_DESC_COL_NUMBER = 3, PROPOSAL_TYPE_COL_NUMBER = 4,
            FUND_TYPE_COL_NUMBER = 5, DBE_GOAL_PERCENT_COL_NUMBER = 6, EST_AMOUNT_COL_NUMBER = 7, LETTING_DATE_COL_NUMBER = 8,
            LOCATION_COL_NUMBER = 9, COUNTY_COL_NUMBER = 10, DIVISION_COL_NUMBER = 11, SPEC_YEAR_COL_NUMBER = 12, START_DATE_COL_NUMBER = 13,
            TIME_COL_NUMBER = 14, TIME_DESC_COL_NUMBER = 15, NUMBER_OF_TIME_COL_NUMBER = 16, TIME_UNITS_COL_NUMBER = 17, FIXDATE_COL_NUMBER = 18;

        private OfficeOpenXml.ExcelWorksheet Worksheet;

        private string Path { get; set; }

        public int ProposalNumber { get; set; }

        public String Status { get; set; }

        public String StatusDescription { get; set; }

        public String ProposalType { get; set; }

        public String FundType { get; set; }

        public double DbeGoalPercent { get; set; }

        public double EstimatedAmount { get; set; }

        public DateTime LettingDate { get; set; }

        public String Location { get; set; }

        public String County { get; set; }

        public String Division { get; set; }

        public int SpecYear { get; set; }

        public DateTime StartDate { get; set; }

        public String Time { get; set; }

        public String TimeDescription { get; set; }

        public int NumberOfTime { get; set; }

        public String TimeUnit { get; set; }

        public DateTime FixDate { get; set; }

        /// <summary>
        /// Holds the header names in column order; IsHeaderValid compares entry i with sheet column
        /// i + 1.
        /// </summary>
        private List<string> Columns = new List<string> { PROPOSAL_NUMBER_HEADER, STATUS_HEADER, STATUS_DESC_HEADER,
            PROPOSAL_TYPE_HEADER, FUND_TYPE_HEADER, DBE_GOAL_PERCENT_HEADER, EST_AMOUNT_HEADER, LETTING_DATE_HEADER, LOCATION_HEADER,
            COUNTY_HEADER, DIVISION_HEADER, SPEC_YEAR_HEADER, START_DATE_HEADER, TIME_HEADER, TIME_DESC_HEADER, NUMBER_OF_TIME_HEADER,
            TIME_UNITS_HEADER, FIXDATE_HEADER};

        private int CurrentRow = -1;

        // Read a valid worksheet only.
        public ProposalFile(OfficeOpenXml.ExcelWorksheet worksheet, string path)
        {
            Path = path;
            Worksheet = worksheet;

            // CurrentRow starts at 1 because its header is already read.
            CurrentRow = 1;
        }

        /// <summary>
        /// Returns false at the first of the 18 header cells that is empty or whose value differs
        /// from the expected name. The comparison is exact and case-sensitive, with no trimming.
        /// Cells past column 18 are not checked.
        /// </summary>
        public bool IsHeaderValid()
        {
            for (int i = 0; i < Columns.Count; i++)
            {
                if (Worksheet.Cells[1, (i + 1)].Value == null || Worksheet.Cells[1, (i + 1)].Value.ToString() != Columns[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Advances to the next sheet row and fills the properties from it. Returns false only at
        /// the end marker, otherwise true; error is null on success or describes the cell that
        /// failed. After a failure, properties before that cell hold this row's values and later
        /// ones keep the previous row's, so check error first.
        /// </summary>
        public bool Read(out Error error)
        {
            // Incrementing first means the first call reads row 2, just under the header.
            CurrentRow++;
            error = null;

            // This is the last row.
            if (String.IsNullOrEmpty(Worksheet.Cells[CurrentRow, PROPOSAL_NUMBER_COL_NUMBER].Text))
                return false;

            // Set before each conversion so the catch block can name the column that threw.
            string col_name = "";

            try
            {
                col_name = PROPOSAL_NUMBER_HEADER;
                // The end check above guarantees text in this cell. A value that cannot convert to
                // int throws and is reported under PROPOSAL_NM.
                ProposalNumber = Convert.ToInt32(Worksheet.Cells[CurrentRow, PROPOSAL_NUMBER_COL_NUMBER].Value);

                col_name = STATUS_HEADER;
                Status = Worksheet.Cells[CurrentRow, STATUS_COL_NUMBER].Value == null ? "" :
                               Worksheet.Cells[CurrentRow, STATUS_COL_NUMBER].Value.ToString().Trim();

                col_name = STATUS_DESC_HEADER;
                StatusDescription = Worksheet.Cells[CurrentRow, STATUS_DESC_COL_NUMBER].Value == null ? "" :
                               Worksheet.Cells[CurrentRow, STATUS_DESC_COL_NUMBER].Value.ToString().Trim();

                col_name = PROPOSAL_TYPE_HEADER;
                ProposalType = Worksheet.Cells[CurrentRow, PROPOSAL_TYPE_COL_NUMBER].Value == null ? "" :
                               Worksheet.Cells[CurrentRow, PROPOSAL_TYPE_COL_NUMBER].Value.ToString().Trim();

                col_name = FUND_TYPE_HEADER;
                FundType = Worksheet.Cells[CurrentRow, FUND_TYPE_COL_NUMBER].Value == null ? "" :
                               Worksheet.Cells[CurrentRow, FUND_TYPE_COL_NUMBER].Value.ToString().Trim();

                col_name = DBE_GOAL_PERCENT_HEADER;
                // A missing numeric cell becomes -1 rather than 0, so a blank can be told apart
                // from a real zero.
                DbeGoalPercent = Worksheet.Cells[CurrentRow, DBE_GOAL_PERCENT_COL_NUMBER].Value == null ? -1 :
                                 Convert.ToDouble(Worksheet.Cells[CurrentRow, DBE_GOAL_PERCENT_COL_NUMBER].Value);

                col_name = EST_AMOUNT_HEADER;
                EstimatedAmount = Worksheet.Cells[CurrentRow, EST_AMOUNT_COL_NUMBER].Value == null ? -1 :
                            Convert.ToDouble(Worksheet.Cells[CurrentRow, EST_AMOUNT_COL_NUMBER].Value);

                col_name = LETTING_DATE_HEADER;
                // Only the first nine characters of the cell text go to ParseAwardDate. Text
                // shorter than nine characters makes Substring throw, which is reported as an
                // error for this column.
                LettingDate = Worksheet.Cells[CurrentRow, LETTING_DATE_COL_NUMBER].Value == null ? DateTime.MinValue :
                            Worksheet.Cells[CurrentRow, LETTING_DATE_COL_NUMBER].Value.ToString().Substring(0, 9).ParseAwardDate();

                col_name = LOCATION_HEADER;
                Location = Worksheet.Cells[CurrentRow, LOCATION_COL_NUMBER].Value == null ? "" :
                                        Worksheet.Cells[CurrentRow, LOCATION_COL_NUMBER].Value.ToString().Trim();

                col_name = COUNTY_HEADER;
                County = Worksheet.Cells[CurrentRow, COUNTY_COL_NUMBER].Value == null ? "" :
                                        Worksheet.Cells[CurrentRow, COUNTY_COL_NUMBER].Value.ToString().Trim();

                col_name = DIVISION_HEADER;
                this.Division = Worksheet.Cells[CurrentRow, DIVISION_COL_NUMBER].Value == null ? "" :
                                        Worksheet.Cells[CurrentRow, DIVISION_COL_NUMBER].Value.ToString().Trim();

                col_name = SPEC_YEAR_HEADER;
                // A blank spec year becomes 0, unlike the -1 used for the other numeric columns.
                SpecYear = Worksheet.Cells[CurrentRow, SPEC_YEAR_COL_NUMBER].Value == null ? 0 :
                                        Convert.ToInt32(Worksheet.Cells[CurrentRow, SPEC_YEAR_COL_NUMBER].Value);

                col_name = START_DATE_HEADER;
                // Unlike the letting and fix dates, the whole cell text goes to ParseStartDate.
                StartDate = Worksheet.Cells[CurrentRow, START_DATE_COL_NUMBER].Value == null ? DateTime.MinValue :
                            Worksheet.Cells[CurrentRow, START_DATE_COL_NUMBER].Value.ToString().ParseStartDate();

                col_name = TIME_HEADER;
                Time = Worksheet.Cells[CurrentRow, TIME_COL_NUMBER].Value == null ? "" :
                                        Worksheet.Cells[CurrentRow, TIME_COL_NUMBER].Value.ToString().Trim();

                col_name = TIME_DESC_HEADER;
                TimeDescription = Worksheet.Cells[CurrentRow, TIME_DESC_COL_NUMBER].Value == null ? "" :
                                        Worksheet.Cells[CurrentRow, TIME_DESC_COL_NUMBER].Value.ToString().Trim();

                // For Time AD or CD, the count and unit columns are read and FixDate is cleared.
                // For any other value, including blank, the count and unit are cleared and the fix
                // date column is read instead. Either way, no value from this group carries over
                // from the previous row.
                if (Time == "AD" || Time == "CD")
                {
                    col_name = NUMBER_OF_TIME_HEADER;
                    NumberOfTime = Worksheet.Cells[CurrentRow, NUMBER_OF_TIME_COL_NUMBER].Value == null ? -1 :
                                        Convert.ToInt32(Worksheet.Cells[CurrentRow, NUMBER_OF_TIME_COL_NUMBER].Value);

                    col_name = TIME_UNITS_HEADER;
                    TimeUnit = Worksheet.Cells[CurrentRow, TIME_UNITS_COL_NUMBER].Value == null ? "" :
                                        Worksheet.Cells[CurrentRow, TIME_UNITS_COL_NUMBER].Value.ToString().Trim();

                    FixDate = DateTime.MinValue;
                }
                else
                {
                    NumberOfTime = 0;
                    TimeUnit = "";

                    col_name = FIXDATE_HEADER;
                    // Uses the same nine-character cut as the letting date.
                    FixDate = Worksheet.Cells[CurrentRow, FIXDATE_COL_NUMBER].Value == null ? DateTime.MinValue :
                            Worksheet.Cells[CurrentRow, FIXDATE_COL_NUMBER].Value.ToString().Substring(0, 9).ParseAwardDate();
                }
            }
            catch (Exception ex)
            {
                // The exception details go only to the console. The returned Error carries the
                // sheet path, row and column; for example, a bad estimate on row 5 gives "Invalid
                // value at the row 5 and the column EST_AMOUNT".
                System.Console.WriteLine(ex.ToString());
                error = new Error();
                error.Timestamp = DateTime.Now;
                error.Type = ErrorType.Import;
                error.Path = Path;
                error.Message = "Invalid value at the row " + CurrentRow + " and the column " + col_name;
            }

            // Still returns true after a caught failure, so the caller keeps looping and can
            // collect one error per bad row.
            return true;
        }

        /// <summary>
        /// Gives the sheet row index last read, not a count of data rows: after the first Read it
        /// is 2, and after the end marker it is the blank row's index.
        /// </summary>
        public int CurrentRowCount
        {
            get
            {
                return CurrentRow;
            }
        }

        /// <summary>
        /// Gives the number of the last mapped column, which equals the column count because
        /// columns start at 1.
        /// </summary>
        public int ColumnSize
        {
            get
            {
                return FIXDATE_COL_NUMBER;
            }
        }
    }
}
