/*
 * Shows one row for each field listed as missing on each contract, lets the user type values into
 * the Value column, and writes the filled values back to the database. Load builds an in-memory
 * table from the constructor's dictionary, opens the database and reads the county names.
 * CellEndEdit checks or normalises each entry according to the row's Field text and clears it when
 * rejected. Save gathers the non-empty values by contract and passes them to a background worker,
 * which loads, updates and stores each contract. The completion handler either reports the error
 * or closes the form with DialogResult.Yes; Cancel closes it with No.
 */
using CsvHelper;
using ELTEMEX.Code.Extension;
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace ELTEMEX
{
    public partial class ContractMissingFieldsForm : Form
    {
        /// <summary>
        /// Opened in Load and read by the background save, so Load must run before any save.
        /// </summary>
        private IMongoDatabase _database;
        /// <summary>
        /// Contract ID mapped to the field names to fill in; each pair becomes one grid row.
        /// </summary>
        private Dictionary<int, List<string>> _missingFields;
        private Dictionary<int, Dictionary<string, string>> _editedCells = new Dictionary<int, Dictionary<string, string>>();
        /// <summary>
        /// Used as a set of county names: only the keys matter and every value is an empty string.
        /// </summary>
        private Dictionary<string, string> _oklahomaCounties;

        public ContractMissingFieldsForm(Dictionary<int, List<string>> missingFields)
        {
            InitializeComponent();
            _missingFields = missingFields;
        }

        private void ContractMissingFieldsForm_Load(object sender, EventArgs e)
        {
            // A table with untyped columns whose order (ContractId, Field, Value) matches the
            // grid's column indexes 0, 1 and 2 that the handlers read.
            _database = DataProvider.GetDatabase();
            DataTable table = new DataTable();
            table.Columns.Add("ContractId");
            table.Columns.Add("Field");
            table.Columns.Add("Value");
            // Bound on the grid itself: Mono's grid maps its columns only when its own DataSource
            // is set, not when the BindingSource behind it gets the table after the handle exists.
            dataGridViewResult.DataSource = table;

            // Adding rows after binding is fine because the DataTable raises change events the
            // grid follows.
            foreach (int contractId in _missingFields.Keys)
            {
                // For example, {12: ["county", "bid_days"]} yields the rows (12, county, "") and
                // (12, bid_days, "").
                foreach (string field in _missingFields[contractId])
                {
                    table.Rows.Add(contractId, field, "");
                }
            }

            // Built with the default comparer, so the county lookup in CellEndEdit is exact and
            // case-sensitive, unlike the division lookup.
            _oklahomaCounties = new Dictionary<string, string>();
            using (CsvReader csvReader = new CsvReader(new StringReader(Properties.Resources.oklahoma_cities_counties), CultureInfo.InvariantCulture))
            {
                foreach (UsCity city in csvReader.GetRecords<UsCity>())
                {
                    // The CSV has a row per city, so a county shared by several cities is added
                    // only once.
                    if (!_oklahomaCounties.ContainsKey(city.County)) _oklahomaCounties.Add(city.County, "");
                }
            }
        }

        private void dataGridViewResult_CellClick(object sender, DataGridViewCellEventArgs e)
        {
        }

        private void dataGridViewResult_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // A null cell counts as empty, and an empty value is left as it is, so the user can
            // clear a cell without any check.
            string value = dataGridViewResult[e.ColumnIndex, e.RowIndex].Value == null ? "" : dataGridViewResult[e.ColumnIndex, e.RowIndex].Value.ToString();
            if (value != "")
            {
                int contractId = Convert.ToInt32(dataGridViewResult[0, e.RowIndex].Value);
                Console.WriteLine("Contract ID: " + contractId);
                // Column 1 holds the field name, which picks the check; a field matching no branch
                // is kept as typed.
                if (dataGridViewResult[1, e.RowIndex].Value.ToString() == "proposal_status")
                {
                    // An unrecognised text maps to NONE; the warning lists the accepted values and
                    // the cell is cleared.
                    var proposalStatus = value.toProposalStatus();
                    if (proposalStatus == Code.Data.ProposalStatus.NONE)
                    {
                        MessageBox.Show("The valid values for Proposal Status are: [" + string.Join(", ", Code.Data.Contract.ValidProposalStatusValues) + "].", "Invalid Value", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        dataGridViewResult[e.ColumnIndex, e.RowIndex].Value = "";
                    }
                }
                else if (dataGridViewResult[1, e.RowIndex].Value.ToString() == "dbe_commitment")
                {
                    // When parsing fails the check short-circuits, so the zero left in doubleValue
                    // is never compared. "150" and "-1" are rejected; "0" and "100" are kept.
                    if ((!double.TryParse(value, out double doubleValue) || doubleValue > 100d) || doubleValue < 0)
                    {
                        MessageBox.Show("DBE Commitment should be a decimal number between 0 and 100.", "Invalid Value", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        dataGridViewResult[e.ColumnIndex, e.RowIndex].Value = "";
                    }
                }
                else if (dataGridViewResult[1, e.RowIndex].Value.ToString() == "total_bid_amount")
                {
                    // Zero counts as invalid here: "0" is cleared, "0.01" is kept.
                    if (!double.TryParse(value, out double doubleValue) || doubleValue <= 0)
                    {
                        MessageBox.Show("Total Bid Amount should be a decimal number greater than zero.", "Invalid Value", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        dataGridViewResult[e.ColumnIndex, e.RowIndex].Value = "";
                    }
                }
                else if (dataGridViewResult[1, e.RowIndex].Value.ToString() == "county")
                {
                    // When the name is not found, the closest county name by edit distance is
                    // offered; Yes puts that name in the cell and No clears it.
                    if (!_oklahomaCounties.ContainsKey(value))
                    {
                        string nearestWord = LevenshteinDistance.FindNearestString(value, _oklahomaCounties.Keys.ToList());
                        if (MessageBox.Show("The county you entered does not match. Did you mean '" + nearestWord + "'?", "County", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            dataGridViewResult[e.ColumnIndex, e.RowIndex].Value = nearestWord;
                        }
                        else
                        {
                            dataGridViewResult[e.ColumnIndex, e.RowIndex].Value = "";
                        }
                    }
                }
                else if (dataGridViewResult[1, e.RowIndex].Value.ToString() == "division")
                {
                    // Compared case-insensitively, and a match is replaced by the list's own
                    // spelling, so "north" would be stored with the list's casing.
                    List<string> divisions = Division.GetAll();
                    int divisionIndex = divisions.FindIndex(d => d.Equals(value, StringComparison.OrdinalIgnoreCase));
                    if (divisionIndex == -1)
                    {
                        string nearestWord = LevenshteinDistance.FindNearestString(value, divisions);
                        if (MessageBox.Show("The division you entered does not match. Did you mean '" + nearestWord + "'?", "Division", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            dataGridViewResult[e.ColumnIndex, e.RowIndex].Value = nearestWord;
                        }
                        else
                        {
                            dataGridViewResult[e.ColumnIndex, e.RowIndex].Value = "";
                        }
                    }
                    else
                    {
                        dataGridViewResult[e.ColumnIndex, e.RowIndex].Value = divisions[divisionIndex];
                    }
                }
                else if (dataGridViewResult[1, e.RowIndex].Value.ToString() == "bid_days")
                {
                    // Only whole numbers above zero pass; "1.5" fails int parsing and is cleared.
                    if (!int.TryParse(value, out int intValue) || intValue <= 0)
                    {
                        MessageBox.Show("Bid Days should be an integer number greater than zero.", "Invalid Value", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        dataGridViewResult[e.ColumnIndex, e.RowIndex].Value = "";
                    }
                }
                else if (dataGridViewResult[1, e.RowIndex].Value.ToString() == "award_date")
                {
                    // TryParse reads the text using the current culture; what it accepts is stored
                    // again as yyyy-MM-dd, so saved dates share one format whatever was typed.
                    if (!DateTime.TryParse(value, out DateTime dateValue))
                    {
                        MessageBox.Show("Award Date you entered is not a valid date format.", "Invalid Value", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        dataGridViewResult[e.ColumnIndex, e.RowIndex].Value = "";
                    }
                    else
                    {
                        // Force to use the same form
                        dataGridViewResult[e.ColumnIndex, e.RowIndex].Value = dateValue.ToString("yyyy-MM-dd");
                    }
                }
                else if (dataGridViewResult[1, e.RowIndex].Value.ToString() == "start_date")
                {
                    // Same parsing and yyyy-MM-dd formatting as award_date.
                    if (!DateTime.TryParse(value, out DateTime dateValue))
                    {
                        MessageBox.Show("Start Date you entered is not a valid date format.", "Invalid Value", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        dataGridViewResult[e.ColumnIndex, e.RowIndex].Value = "";
                    }
                    else
                    {
                        // Force to use the same form
                        dataGridViewResult[e.ColumnIndex, e.RowIndex].Value = dateValue.ToString("yyyy-MM-dd");
                    }
                }
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Tells the caller that nothing was saved.
            DialogResult = System.Windows.Forms.DialogResult.No;
            this.Close();
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            // A save still running is left to finish; the worker takes one run at a time.
            if (this.backgroundWorkerSave.IsBusy) return;
            // Nothing is collected until the user confirms; answering No leaves the grid and the
            // form unchanged.
            if (MessageBox.Show("Are you sure to save all the modifications you made?", "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // Contract ID mapped to field name and value. Rows whose Value is empty are
                // skipped, so fields left blank are not sent.
                Dictionary<int, Dictionary<string, string>> data = new Dictionary<int, Dictionary<string, string>>();
                for (int i = 0; i < dataGridViewResult.Rows.Count; i++)
                {
                    string value = dataGridViewResult[2, i].Value == null ? "" : dataGridViewResult[2, i].Value.ToString();
                    if (value != "")
                    {
                        int contractId = Convert.ToInt32(dataGridViewResult[0, i].Value);
                        string field = dataGridViewResult[1, i].Value.ToString();
                        if (!data.ContainsKey(contractId)) data.Add(contractId, new Dictionary<string, string>());
                        // Dictionary.Add throws if the same field occurs twice for one contract,
                        // which would happen if the constructor's list for a contract repeated a
                        // field name.
                        data[contractId].Add(field, value);
                    }
                }
                // The collected dictionary goes to DoWork as e.Argument; the grid is not read
                // again on the worker thread.
                this.backgroundWorkerSave.RunWorkerAsync(data);
            }
        }

        /// <summary>
        /// Runs on a worker thread and so touches no controls. Each contract is read, given the new
        /// field values, has its daily DBE amount recomputed, and is written back, in that order.
        /// </summary>
        private void backgroundWorkerSave_DoWork(object sender, DoWorkEventArgs e)
        {
            // An exception stops the loop, so contracts updated before the failing one stay saved
            // and the rest are not. Its message becomes the result.
            try
            {
                Dictionary<int, Dictionary<string, string>> data = (Dictionary<int, Dictionary<string, string>>)e.Argument;
                foreach (int contractId in data.Keys)
                {
                    Code.Data.Contract curContract = DataProvider.GetContract(_database, contractId);
                    curContract.BindFields(data[contractId]);
                    curContract.UpdateDailyDbeAmount();
                    DataProvider.UpdateContract(_database, curContract);
                }
                // An empty string is the success signal checked in RunWorkerCompleted.
                e.Result = "";
            }
            catch (Exception ex)
            {
                e.Result = ex.Message;
            }
        }

        private void backgroundWorkerSave_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Result is always set because DoWork catches every exception; a non-empty result is
            // an error message and leaves the form open so the user can retry.
            if (e.Result.ToString() == "")
            {
                MessageBox.Show("Changes have been saved.", "Succeed", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Yes tells the caller that the contracts were updated.
                DialogResult = DialogResult.Yes;
                this.Close();
            }
            else
            {
                MessageBox.Show(e.Result.ToString(), "Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
