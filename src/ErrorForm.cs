/*
 * Pages error records into a read-only grid, 100 at a time, from one of two sources: the stored
 * logs, fetched page by page through DataProvider, or a list handed to the constructor and paged
 * in memory. Load picks the source, sets the total count and shows page 0. Previous and Next step
 * _page and call LoadPage, which rebinds the grid and enables each button only when a page lies in
 * that direction. Export is offered only for the stored logs.
 */
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ELTEMEX
{
    public partial class ErrorForm : Form
    {
        private const int PageSize = 100;

        private IMongoDatabase _database;
        /// <summary>
        /// Errors handed in by the caller; null means the stored logs are shown from the database.
        /// </summary>
        private List<Code.Data.Error> _errors;
        /// <summary>
        /// Read once at load and used only for the label and the page count.
        /// </summary>
        private long _totalCount;
        private int _page;

        /// <summary>
        /// Shows the stored logs, newest first, and offers exporting all of them.
        /// </summary>
        public ErrorForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows only the given errors; nothing is read from or exported out of the database.
        /// </summary>
        public ErrorForm(List<Code.Data.Error> errors)
        {
            InitializeComponent();
            _errors = errors;
        }

        private void ErrorForm_Load(object sender, EventArgs e)
        {
            if (_errors == null)
            {
                _database = DataProvider.GetDatabase();
                _totalCount = DataProvider.GetTotalNumberOfLogs(_database);
                // -1 marks a failed count; the form then opens empty.
                if (_totalCount < 0)
                {
                    _totalCount = 0;
                    MessageBox.Show("The logs could not be loaded.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                _totalCount = _errors.Count;
                // _database stays null in this mode, so Export, which passes it on, is hidden.
                buttonExport.Visible = false;
            }
            _page = 0;
            LoadPage();
        }

        private void LoadPage()
        {
            // The stored-log branch passes the offset and page size to DataProvider; the list
            // branch skips and takes in memory, so with 250 errors page 2 shows the last 50.
            bindingSourceErrors.DataSource = _errors == null
                ? DataProvider.GetLogs(_database, _page * PageSize, PageSize)
                : _errors.Skip(_page * PageSize).Take(PageSize).ToList();

            // Rounds up and gives at least one page: 250 errors give (250 + 99) / 100 = 3 pages,
            // 200 give 2, and 0 give 1, so an empty log reads Page 1 of 1.
            int pageCount = Math.Max(1, (int)((_totalCount + PageSize - 1) / PageSize));
            labelPage.Text = "Page " + (_page + 1) + " of " + pageCount + " (" + _totalCount + " errors)";
            buttonPrevious.Enabled = _page > 0;
            buttonNext.Enabled = _page < pageCount - 1;
        }

        private void buttonPrevious_Click(object sender, EventArgs e)
        {
            _page--;
            LoadPage();
        }

        private void buttonNext_Click(object sender, EventArgs e)
        {
            _page++;
            LoadPage();
        }

        private void buttonExport_Click(object sender, EventArgs e)
        {
            saveFileDialogExport.FileName = DateTime.Now.ToString("yyyy-MM-dd") + "_Errors.csv";
            if (saveFileDialogExport.ShowDialog() == DialogResult.OK)
            {
                if (DataProvider.ExportAllLogs(_database, saveFileDialogExport.FileName))
                {
                    MessageBox.Show("The errors have been exported successfully.", "Succeed", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show("The errors could not be exported.", "Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
    }
}
