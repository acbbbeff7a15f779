/*
 * Main window: on load it checks that the database is installed, connects, and fills the contract,
 * contractor and subcontractor lists and a county filter from it, then shows a key/value summary
 * of whichever entry is selected. Each long action (load, import, refresh) goes through the shared
 * Loader as a pair of delegates: a work delegate whose return value is passed to a completion
 * delegate that updates the controls. LoadContracts replaces the three dictionaries; the Bind
 * methods read them and restore the remembered selection after each reload. A successful import
 * and a reset both reload the lists.
 */
using ELTEMEX.Code.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using LiveCharts;
using LiveCharts.Wpf;
using MongoDB.Driver;
using System.Diagnostics;
using System.Reflection;

namespace ELTEMEX
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Set only in MainForm_Load once the database check passes; every DataProvider and helper
        /// call below reads through it.
        /// </summary>
        private IMongoDatabase _database;
        /// <summary>
        /// One loader, tied to this form, is shared by every load, import and refresh action,
        /// including the nested import started from inside a completion delegate.
        /// </summary>
        private Loader _loader;

        //all contracts
        private Dictionary<int, Contract> _contracts;
        //all contractors contracts
        private Dictionary<string, Contractor> _contractors;
        //all subcontractors contracts
        private Dictionary<string, Subcontractor> _subcontractors;
        //all counties and theirs contracts
        private Dictionary<string, List<int>> _counties;

        //missing fields
        private Dictionary<int, List<string>> _missingFields;

        //selected contract Id
        private int _currentContractSelectedId = -1;
        //selected contractor Id
        private string _currentContractorSelectedId = "";
        //selected Subcontractor Id
        private string _currentSubcontractorSelectedId = "";

        //update currentSelectedId when empty lists are added
        private bool _updateCurrentSelectedId = true;

        /// <summary>
        /// InitializeComponent creates every control before the loader is built, so the loader gets
        /// a fully built form.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();

            _loader = new Loader(this);
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            //version
            Text += " v" + Assembly.GetEntryAssembly().GetName().Version;

            //check database installation
            if (!DataProvider.CheckDatabase())
            {
                // Without a database the form cannot work, so the user is offered the download
                // page and the form closes whichever button is chosen.
                if (
                    MessageBox.Show(
                    "You have to install MongoDB v4 or later to run this app correctly. Do you want to download it now?", "MongoDB Not Found",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                    Process.Start("https://www.mongodb.com/download-center/community");

                // Closing from Load ends the window before any load is attempted; _database stays
                // null.
                Close();
            }
            else
            {
                //connect to database
                _database = DataProvider.GetDatabase();

                //load from database
                LoadContracts();
            }
        }

        /// <summary>
        /// load data from database
        /// </summary>
        private void LoadContracts(List<int> contractIds = null, bool loadCounties = true)
        {
            // The work delegate fills the dictionaries and the completion delegate binds them.
            // contractIds is null at startup, after a reset and for "All", and is a county's id
            // list when the county filter is used. loadCounties is false for filter changes, so
            // the county list and its current selection are kept.
            _loader.Run(false, "", "Loading...", null, doArgs =>
            {
                //load data from database
                _contracts = DataProvider.GetContractsSummary(_database, contractIds);
                // Contractors and subcontractors are filtered by the same contract ids, so picking
                // a county narrows all three lists together.
                _contractors = DataProvider.GetContractors(_database, contractIds);
                _subcontractors = DataProvider.GetSubcontractors(_database, contractIds);

                //counties
                if (loadCounties)
                    _counties = DataProvider.GetAllCountiesAndContractIds(_database);


                // The completion delegate ignores this value.
                return "";
            }, comArgs =>
            {
                //update UI
                _updateCurrentSelectedId = false;

                //show list on UI
                listBoxContracts.DataSource = _contracts.Keys.ToList();
                // Setting DataSource can raise SelectedIndexChanged. _updateCurrentSelectedId was
                // cleared just above so the first such event does not overwrite the remembered
                // selection with whatever item binding selects first.
                listBoxContractors.DataSource = _contractors.Keys.ToList();
                listBoxSubcontractors.DataSource = _subcontractors.Keys.ToList();

                //load counties
                if (loadCounties)
                {
                    // "All" goes first and is never a key in _counties, so choosing it falls
                    // through to the unfiltered reload in comboBoxCounty_SelectedIndexChanged.
                    var counties = new List<string> { "All" };
                    counties.AddRange(_counties.Keys);
                    // Tag false makes the combo's handler ignore the SelectedIndexChanged that
                    // rebinding raises. Without it, rebinding would start a second load. The
                    // handler sets Tag back to true, so later picks made by the user do reload.
                    comboBoxCounty.Tag = false;
                    comboBoxCounty.DataSource = counties;
                }

                //bind warnings
                BindWarnings();

                //update summary
                BindContract();
                // BindContract always runs last, so after any reload the summary shows a contract,
                // even if a contractor was selected before.
                return "";
            });
        }

        /// <summary>
        /// count and highlight missing fields
        /// </summary>
        private void BindWarnings()
        {
            //find missing fields
            // This runs on the UI thread, outside the loader's job, so a failed read is shown here
            // and the warning is left as it was.
            try
            {
                // The result maps keys to lists of missing field names and is kept in
                // _missingFields for the warning button's dialog.
                _missingFields = AnalysisHelper.GetConctractMissingFields(_database);
            }
            catch (Exception exc)
            {
                // On failure _missingFields and the badge keep their previous values.
                Console.WriteLine(exc.ToString());
                MessageBox.Show("Error: " + exc.GetBaseException().Message);
                return;
            }
            // This counts entries (keys), not field names. Two contracts, one missing three fields
            // and one missing one, give a badge of "2".
            long missingFieldsCount = _missingFields.Count;

            // The badge is hidden when nothing is missing, so it only appears when there is
            // something to open.
            if (missingFieldsCount > 0)
            {
                circularButtonWarning.Text = missingFieldsCount.ToString();
                circularButtonWarning.Visible = true;
            }
            else
            {
                circularButtonWarning.Visible = false;
            }
        }

        /// <summary>
        /// bind contract data to summary
        /// </summary>
        private void BindContract()
        {
            //clear other selectes
            listBoxContractors.ClearSelected();
            // Only one list keeps a selection, so the summary title always matches the highlighted
            // list.
            listBoxSubcontractors.ClearSelected();

            groupBoxSummary.Text = "Contract Summary";
            // The grid is cleared before the empty check, so an empty data set leaves a titled but
            // empty summary.
            dataGridViewSummary.Rows.Clear();

            if (_contracts.Count == 0)
                return;

            //select current selecteted
            if (_currentContractSelectedId != -1)
            {
                // The list holds the int keys, so the boxed int id matches them. If the remembered
                // contract is absent from the current (for example county-filtered) list, IndexOf
                // gives -1 and the selection binding made is kept.
                var contractIndex = listBoxContracts.Items.IndexOf(_currentContractSelectedId);
                Console.WriteLine("index: " + contractIndex);
                if (contractIndex != -1)
                {
                    listBoxContracts.SelectedIndex = contractIndex;
                }
            }

            // Convert.ToInt32 turns a null SelectedItem into 0; unless a contract has id 0, the
            // ContainsKey check then returns with an empty grid.
            var id = Convert.ToInt32(listBoxContracts.SelectedItem);
            if (!_contracts.ContainsKey(id))
                return;

            dataGridViewSummary.Rows.Add("Contract ID", id);
            // Empty text, zero numbers and DateTime.MinValue mean the value is absent, so those
            // rows are left out. Both statuses and the money totals are always shown.
            if (_contracts[id].VendorId != "")
                dataGridViewSummary.Rows.Add("Vendor ID", _contracts[id].VendorId);

            dataGridViewSummary.Rows.Add("Proposal Status", _contracts[id].ProposalStatus.ToString());
            dataGridViewSummary.Rows.Add("Status", _contracts[id].Status.ToString());

            if (_contracts[id].ContractType != "")
                dataGridViewSummary.Rows.Add("Contract Type", _contracts[id].ContractType);
            if (_contracts[id].FundType != "")
                dataGridViewSummary.Rows.Add("Fund Type", _contracts[id].FundType);
            if (_contracts[id].County != "")
                dataGridViewSummary.Rows.Add("County", _contracts[id].County);
            if (_contracts[id].Division != "")
                dataGridViewSummary.Rows.Add("Division", _contracts[id].Division);

            if (_contracts[id].Location != "")
                dataGridViewSummary.Rows.Add("Location", _contracts[id].Location);

            if (_contracts[id].AwardDate != DateTime.MinValue)
                dataGridViewSummary.Rows.Add("Award Date", _contracts[id].AwardDate.ToShortDateString());
            if (_contracts[id].StartDate != DateTime.MinValue)
                dataGridViewSummary.Rows.Add("Start Date", _contracts[id].StartDate.ToShortDateString());
            if (_contracts[id].CloseOutDate != DateTime.MinValue)
                dataGridViewSummary.Rows.Add("Close Out Date", _contracts[id].CloseOutDate.ToShortDateString());

            if (_contracts[id].DbeCommitment != 0)
                dataGridViewSummary.Rows.Add("DBE Commitment", _contracts[id].DbeCommitment);

            if (_contracts[id].BidDays != 0)
                dataGridViewSummary.Rows.Add("Bid Days", _contracts[id].BidDays);

            // "N" gives group separators and, by default, two decimals in the current culture,
            // e.g. 1234567.5 shows as 1,234,567.50 under en-US.
            dataGridViewSummary.Rows.Add("Total Bid Amount", _contracts[id].TotalBidAmount.ToString("N"));
            dataGridViewSummary.Rows.Add("Total Paid", _contracts[id].TotalPaid.ToString("N"));

            dataGridViewSummary.Rows.Add("Total Item Payments", _contracts[id].TotalItemPayments.ToString("N"));
            dataGridViewSummary.Rows.Add("Total Prime Payments", _contracts[id].TotalPrimePayments.ToString("N"));
            dataGridViewSummary.Rows.Add("Total Subcontract Payments", _contracts[id].TotalSubcontractPayments.ToString("N"));
        }

        /// <summary>
        /// bind contractor data to summary
        /// </summary>
        private void BindContractor()
        {
            //clear other selected
            listBoxContracts.ClearSelected();
            // Same pattern as BindContract, for the contractor list and dictionary, keyed by
            // vendor id string.
            listBoxSubcontractors.ClearSelected();

            groupBoxSummary.Text = "Contractor Summary";
            dataGridViewSummary.Rows.Clear();

            if (_contractors.Count == 0)
                return;

            //select current selecteted
            if (_currentContractorSelectedId != "")
            {
                // An empty string means no contractor has been chosen yet, so nothing is restored.
                var contractorIndex = listBoxContractors.Items.IndexOf(_currentContractorSelectedId);
                if (contractorIndex != -1)
                {
                    listBoxContractors.SelectedIndex = contractorIndex;
                }
            }

            var id = listBoxContractors.SelectedItem.ToString();
            if (!_contractors.ContainsKey(id))
                return;

            dataGridViewSummary.Rows.Add("Vendor ID", id);
            // Confidence is always shown; category and contract-type rows appear only when their
            // lists are non-empty, joined with " | ", e.g. two types A and B show as "A | B".
            dataGridViewSummary.Rows.Add("Confidence", _contractors[id].Confidence.ToString());

            if (_contractors[id].AllCategories.Count != 0)
                dataGridViewSummary.Rows.Add("All Categories", string.Join(" | ", _contractors[id].AllCategories));
            if (_contractors[id].AllContractType.Count != 0)
                dataGridViewSummary.Rows.Add("All Contract Type", string.Join(" | ", _contractors[id].AllContractType));

            if (_contractors[id].Contracts.Count != 0)
            {
                dataGridViewSummary.Rows.Add("Total Contracts", _contractors[id].Contracts.Count);
                // The three status counts cover Proposal, In_Progress and Complete only; contracts
                // in any other status add to Total Contracts but to none of these.
                dataGridViewSummary.Rows.Add("Total Proposals", _contractors[id].Contracts.Count(c => c.Status.Equals(ContractStatus.Proposal)));
                dataGridViewSummary.Rows.Add("Total In Progress Contracts", _contractors[id].Contracts.Count(c => c.Status.Equals(ContractStatus.In_Progress)));
                dataGridViewSummary.Rows.Add("Total Complete Contracts", _contractors[id].Contracts.Count(c => c.Status.Equals(ContractStatus.Complete)));
                dataGridViewSummary.Rows.Add("Total Bid Amount", _contractors[id].Contracts.Sum(c => c.TotalBidAmount).ToString("N"));
                dataGridViewSummary.Rows.Add("Total Paid", _contractors[id].Contracts.Sum(c => c.TotalPaid).ToString("N"));
            }

            // Subcontract rows are separate from the contract rows above, so a vendor with only
            // subcontracts shows just the count and paid total.
            if (_contractors[id].Subcontracts.Count != 0)
            {
                dataGridViewSummary.Rows.Add("Total Subcontracts", _contractors[id].Subcontracts.Count);
                dataGridViewSummary.Rows.Add("Total Subcontract Paid", _contractors[id].Subcontracts.Sum(c => c.TotalPaid).ToString("N"));
            }

        }

        /// <summary>
        /// bind subcontractor data to summary
        /// </summary>
        private void BindSubcontractor()
        {
            //clear other selected
            listBoxContracts.ClearSelected();
            listBoxContractors.ClearSelected();

            groupBoxSummary.Text = "Subcontractor Summary";
            dataGridViewSummary.Rows.Clear();

            if (_subcontractors.Count == 0)
                return;

            //select current selecteted
            if (_currentSubcontractorSelectedId != "")
            {
                // Restores the remembered subcontractor exactly as BindContractor does for
                // contractors.
                var subcontractorIndex = listBoxSubcontractors.Items.IndexOf(_currentSubcontractorSelectedId);
                if (subcontractorIndex != -1)
                {
                    listBoxSubcontractors.SelectedIndex = subcontractorIndex;
                }
            }

            var id = listBoxSubcontractors.SelectedItem.ToString();
            if (!_subcontractors.ContainsKey(id))
                return;

            dataGridViewSummary.Rows.Add("Vendor ID", id);
            dataGridViewSummary.Rows.Add("Confidence", _subcontractors[id].Confidence.ToString());

            // DBE Type is added even when empty, unlike the optional rows in the other summaries.
            dataGridViewSummary.Rows.Add("DBE Type", _subcontractors[id].DbeType);

            if (_subcontractors[id].AllContractType.Count != 0)
                dataGridViewSummary.Rows.Add("All Contract Type", string.Join(" | ", _subcontractors[id].AllContractType));

            if (_subcontractors[id].Contracts.Count != 0)
            {
                dataGridViewSummary.Rows.Add("Total Contracts", _subcontractors[id].Contracts.Count);
                dataGridViewSummary.Rows.Add("Total Proposals", _subcontractors[id].Contracts.Count(c => c.Status.Equals(ContractStatus.Proposal)));
                dataGridViewSummary.Rows.Add("Total In Progress Contracts", _subcontractors[id].Contracts.Count(c => c.Status.Equals(ContractStatus.In_Progress)));
                dataGridViewSummary.Rows.Add("Total Complete Contracts", _subcontractors[id].Contracts.Count(c => c.Status.Equals(ContractStatus.Complete)));
                dataGridViewSummary.Rows.Add("Total Bid Amount", _subcontractors[id].Contracts.Sum(c => c.TotalBidAmount).ToString("N"));
                dataGridViewSummary.Rows.Add("Total Paid", _subcontractors[id].Contracts.Sum(c => c.TotalPaid).ToString("N"));
                // Totals are summed over this subcontractor's contracts: all subcontract payments
                // on those contracts, then the part paid to this subcontractor.
                dataGridViewSummary.Rows.Add("Total Subcontracts Paid", _subcontractors[id].Contracts.Sum(c => c.TotalSubcontractPaid).ToString("N"));
                dataGridViewSummary.Rows.Add("Total This Subcontractor Paid", _subcontractors[id].Contracts.Sum(c => c.SubcontractorPaid).ToString("N"));
            }
        }

        /// <summary>
        /// click on Import All
        /// check, preprocess and process the files
        /// show import report
        /// </summary>
        private void buttonImportAll_Click(object sender, EventArgs e)
        {
            // Cancelling the dialog does nothing. The file dialog allows several .csv or .xlsx
            // files.
            if (openFileDialogImportAll.ShowDialog() != DialogResult.OK)
                return;

            try
            {
                // CheckBeforeImport sorts the chosen files into lists by ImportType, and the
                // completion delegate receives that dictionary. Importing starts only after the
                // user confirms it in PreImportForm.
                _loader.Run(false, "Import", "Checking...", null, doArgs =>
                {
                    return ImportHelper.CheckBeforeImport(openFileDialogImportAll.FileNames);
                }, comArgs =>
                {
                    //show import task
                    var types = (Dictionary<ImportType, List<string>>)comArgs;

                    //show error if all are empty
                    if (types.All(t => t.Value.Count == 0))
                    {
                        // All also holds for an empty dictionary, so no recognised type at all
                        // gives this message too.
                        MessageBox.Show("None of the selected files are valid.", "Invalid Files",
                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    else
                    {
                        var form = new PreImportForm(types);
                        if (form.ShowDialog() == DialogResult.Yes)
                        {
                            // The second run imports the dictionary held by PreImportForm.Types.
                            // ImportFiles gets it as its argument, and its return value goes to
                            // AfterImportFiles.
                            _loader.Run(false, "Import", "", form.Types, ImportFiles, AfterImportFiles);
                        }
                    }

                    return "";
                });
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.ToString());
                MessageBox.Show("Error: " + exc.Message);
            }

        }

        /// <summary>
        /// import process
        /// </summary>
        private object ImportFiles(object args)
        {
            try
            {
                // Files are imported type by type, in the dictionary's key order, so types that
                // others depend on must come first in it.
                var types = (Dictionary<ImportType, List<string>>)args;

                var errors = new List<Error>();

                //firstly import all files which are this type
                //to all files which are that type

                foreach (var type in types.Keys)
                {
                    // Underscores in the enum name become spaces in the progress text, so a value
                    // such as Contract_Items reads "Contract Items".
                    _loader.ReportProgress("Importing " + type.ToString().Replace('_', ' ') + "...");
                    foreach (var file in types[type])
                    {
                        // Errors from all files and types are gathered into one list instead of
                        // stopping at the first bad file.
                        errors.AddRange(ImportHelper.Import(_database, type, file));
                    }
                    Console.WriteLine("Number of errors: " + errors.Count);
                }

                // The return type tells AfterImportFiles what happened: a List<Error> (possibly
                // empty) means the import ran, a string means it failed.
                return errors;
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.ToString());
                // Errors gathered before the exception are dropped; only the message goes on.
                return exc.Message;
            }
        }

        /// <summary>
        /// after import
        /// </summary>
        private object AfterImportFiles(object result)
        {
            //refresh missing data

            BindWarnings();

            // Checked by type, matching the two return cases of ImportFiles.
            if (result is string)
            {
                MessageBox.Show(result.ToString(), "Failed",
                       MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                // Reloading happens only after an import that completed, even when some rows had
                // errors.
                var errors = (List<Error>)result;

                //load data
                LoadContracts();

                if (errors.Count == 0)
                {
                    // Errors are saved to the database and shown in a dialog; a clean import only
                    // gets a message.
                    MessageBox.Show("The files have been imported successfully", "Succeed",
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    //insert logs
                    DataProvider.InsertLogs(_database, errors);

                    //bind the errors
                    var form = new ErrorForm(errors);
                    form.ShowDialog();
                }
            }
            return "";
        }

        /// <summary>
        /// update selected contract by selecting the county contracts
        /// </summary>
        private void comboBoxCounty_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Convert.ToBoolean turns a null or false Tag into false, so the events raised while
            // the combo is first bound or rebound are skipped.
            if (Convert.ToBoolean(comboBoxCounty.Tag))
            {
                // Only county names are keys; "All" falls to the unfiltered reload. Counties are
                // not reloaded, so the combo keeps its current selection.
                if (_counties.ContainsKey(comboBoxCounty.SelectedItem.ToString()))
                {
                    LoadContracts(_counties[comboBoxCounty.SelectedItem.ToString()], false);
                }
                else
                {
                    LoadContracts(null, false);
                }
            }
            comboBoxCounty.Tag = true;
        }

        /// <summary>
        /// bind the selected contract to the summary
        /// </summary>
        private void listBoxContracts_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listBoxContracts.SelectedItem == null)
                return;

            // After a reload the flag is false, so the remembered id survives the event rebinding
            // raises; the flag is then set back so later user clicks update the remembered id.
            if (_updateCurrentSelectedId)
                _currentContractSelectedId = Convert.ToInt32(listBoxContracts.SelectedItem);

            BindContract();

            _updateCurrentSelectedId = true;
        }

        /// <summary>
        /// bind the selected contractor to the summary
        /// </summary>
        private void listBoxContractors_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listBoxContractors.SelectedItem == null)
                return;

            // Same guard as the contracts handler; the flag is shared by all three lists.
            if (_updateCurrentSelectedId)
                _currentContractorSelectedId = listBoxContractors.SelectedItem.ToString();

            BindContractor();

            _updateCurrentSelectedId = true;
        }

        /// <summary>
        /// bind the selected subcontractor to the summary
        /// </summary>
        private void listBoxSubcontractors_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listBoxSubcontractors.SelectedItem == null)
                return;

            if (_updateCurrentSelectedId)
                _currentSubcontractorSelectedId = listBoxSubcontractors.SelectedItem.ToString();

            BindSubcontractor();

            _updateCurrentSelectedId = true;
        }

        /// <summary>
        /// reset database for new import
        /// </summary>
        private void buttonReset_Click(object sender, EventArgs e)
        {
            // Clearing all data needs a Yes; the seven drops run one after another.
            if (MessageBox.Show(
                "Are you sure to delete all data?",
                "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                //drop all contract related collections
                DataProvider.DropItemCode(_database);
                DataProvider.DropContract(_database);
                DataProvider.DropError(_database);
                DataProvider.DropContractor(_database);
                DataProvider.DropSubcontractor(_database);
                DataProvider.DropDbeVendor(_database);
                DataProvider.DropContractItemQuantity(_database);

                // Reloading with counties rebuilds every list from the now empty collections. The
                // remembered ids are not cleared, but IndexOf no longer finds them.
                LoadContracts();
            }
        }

        /// <summary>
        /// find contract data with errors
        /// </summary>
        private void buttonErrors_Click(object sender, EventArgs e)
        {
            //bind the errors
            var form = new ErrorForm();
            // ErrorForm opened without an error list, unlike after an import, where the new errors
            // are passed in.
            form.ShowDialog();
        }

        /// <summary>
        /// open analysis
        /// </summary>
        private void buttonAnalysis_Click(object sender, EventArgs e)
        {
            var form = new AnalysisForm();
            form.ShowDialog();
        }

        /// <summary>
        /// open forecast
        /// </summary>
        private void buttonForecast_Click(object sender, EventArgs e)
        {
            var form = new ForecastForm();
            form.ShowDialog();
        }

        /// <summary>
        /// open reports
        /// </summary>
        private void buttonReports_Click(object sender, EventArgs e)
        {
            var form = new ReportsForm();
            form.ShowDialog();
        }

        /// <summary>
        /// recalculate contractors and subcontractors items
        /// </summary>
        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            // Both forecast syncs run in one work delegate, contractors first, then
            // subcontractors; their error lists are joined.
            _loader.Run(true, "", "Updating contractors and subcontractors...", null, doArgs =>
            {
                var errs = ContractorForecastHelper.Sync(_database, _loader);
                errs.AddRange(SubcontractorForecastHelper.Sync(_database, _loader));
                // Only the first error's message is passed on; with three errors the user sees one
                // message. An empty string means success.
                return errs.Count == 0 ? "" : errs.First().Message;
            }, comArgs =>
            {
                var error = comArgs.ToString();
                if (error == "")
                {
                    MessageBox.Show("The data has updated successfully", "Succeed",
                                            MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    MessageBox.Show("Error: " + error);
                }
                return "";
            });
        }

        /// <summary>
        /// show contracts missing fields
        /// </summary>
        private void circularButtonWarning_Click(object sender, EventArgs e)
        {
            // The dialog gets the map that the last BindWarnings built. Closing it with Yes
            // recounts the missing fields so the badge updates.
            var form = new ContractMissingFieldsForm(_missingFields);
            if (form.ShowDialog() == DialogResult.Yes)
                BindWarnings();
        }
    }
}
