/*
 * Lists the files to import, grouped by import type, and lets the user drop files or move them up
 * and down within their group before confirming. The constructor keeps the caller's dictionary
 * itself, so removals and swaps change the caller's lists, and Types returns the same object. Each
 * change rebuilds every control through AddImportOrders, which keeps the panel's scroll position.
 * Import closes with DialogResult.Yes and Cancel with No. When no files are left, the form also
 * closes with No.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace ELTEMEX
{
    public partial class PreImportForm : Form
    {
        // Dictionary<Import Type, File Paths>
        private Dictionary<ImportType, List<string>> _types;
        /// <summary>
        /// Scroll offset saved before a rebuild so it can be restored afterwards; -1 means no
        /// position has been saved yet.
        /// </summary>
        private int _panelScrollPosition;

        public Dictionary<ImportType, List<string>> Types
        {
            get { return _types; }
        }

        public PreImportForm(Dictionary<ImportType, List<string>> types)
        {
            InitializeComponent();
            _types = types;
        }

        private void PreImportForm_Load(object sender, EventArgs e)
        {
            // Reset so the first build does not scroll.
            _panelScrollPosition = -1;
            AddImportOrders();
        }

        /// <summary>
        /// Rebuilds the whole panel from _types; the button handlers call it after every change, so
        /// the controls are never edited one by one.
        /// </summary>
        private void AddImportOrders()
        {
            panelContainer.Controls.Clear();

            // All() is also true for an empty dictionary, so a form given no types closes at once.
            // Close does not end this method, so the rebuild below still runs and adds no groups.
            if (_types.All(t => t.Value.Count == 0))
            {
                // Close the form if all types' list count is zero
                DialogResult = DialogResult.No;
                this.Close();
            }

            panelContainer.SuspendLayout();

            foreach (ImportType type in _types.Keys)
            {
                // Groups are laid out in the dictionary's key order, and types with no paths are
                // skipped.
                AddImportTypeGroup(type, _types[type]);
            }

            // Scroll to last position
            if (_panelScrollPosition != -1)
            {
                // Put back after the new controls exist, so the item the user just changed stays
                // in view.
                panelContainer.VerticalScroll.Value = _panelScrollPosition;
            }

            panelContainer.ResumeLayout();
        }

        /// <summary>
        /// Adds one group box for a type, stacked below the last control in the panel.
        /// </summary>
        private void AddImportTypeGroup(ImportType type, List<string> paths)
        {
            int pathCount = paths.Count;
            if (pathCount == 0) return;

            int controlCount = panelContainer.Controls.Count;
            // The first group sits at Y=3 and each later group 6 pixels below the bottom of the
            // previous one. For example, a first group with 2 paths is 20+40*2=100 high at Y=3, so
            // the next group starts at 3+100+6=109.
            int groupLocationY = controlCount == 0 ? 3 : panelContainer.Controls[controlCount - 1].Size.Height + panelContainer.Controls[controlCount - 1].Location.Y + 6;

            GroupBox groupBox = new GroupBox();
            groupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBox.Location = new Point(3, groupLocationY);
            groupBox.Name = "group_" + type.ToString();
            // A 20-pixel header plus 40 pixels for each path row.
            groupBox.Size = new Size(panelContainer.Size.Width - 6, 20 + 40 * pathCount);
            groupBox.TabStop = false;
            groupBox.Text = type.ToString().Replace('_', ' ');

            for (int i = 0; i < pathCount; i++)
            {
                Panel panel = new Panel();
                panel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                panel.BackColor = SystemColors.ControlLightLight;
                // Rows are 34 high and placed every 40 pixels, leaving a 6-pixel gap between them.
                panel.Location = new Point(6, 20 + 40 * i);
                panel.Name = "panelPath_" + type.ToString() + "_" + i;
                panel.Size = new Size(groupBox.Size.Width - 12, 34);

                Label label = new Label();
                label.Anchor = AnchorStyles.Left;
                label.AutoSize = true;
                label.Location = new Point(3, 10);
                label.Name = "label_" + type.ToString() + "_" + i;
                label.Text = paths[i];

                Button buttonDelete = new Button();
                buttonDelete.Anchor = AnchorStyles.Right;
                buttonDelete.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
                buttonDelete.ForeColor = Color.DarkRed;
                // The buttons are placed from the right edge: delete 37 pixels from the end, then
                // down and up each 40 pixels further left.
                buttonDelete.Location = new Point(panel.Size.Width - 37, 5);
                buttonDelete.Name = "buttonDelete_" + type.ToString() + "_" + i;
                buttonDelete.Size = new Size(34, 23);
                buttonDelete.Text = "X";
                buttonDelete.UseVisualStyleBackColor = true;
                buttonDelete.Click += (object sender, EventArgs e) =>
                {
                    // Handlers look up the path through the label text, not the loop index,
                    // because the index of a path changes after a swap or removal.
                    if (MessageBox.Show("Are you sure to exclude the file '" + Path.GetFileName(label.Text) + "' from the Import orders?", "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        _panelScrollPosition = panelContainer.VerticalScroll.Value;
                        // Remove drops only the first matching path; the rebuild then renumbers
                        // the remaining rows.
                        _types[type].Remove(label.Text);
                        AddImportOrders();
                    }
                };

                Button buttonDown = new Button();
                buttonDown.Anchor = AnchorStyles.Right;
                buttonDown.Location = new Point(buttonDelete.Location.X - 40, 5);
                buttonDown.Name = "buttonDown_" + type.ToString() + "_" + i;
                buttonDown.Size = new Size(34, 23);
                buttonDown.Text = "▼";
                buttonDown.UseVisualStyleBackColor = true;
                buttonDown.Click += (object sender, EventArgs e) =>
                {
                    _panelScrollPosition = panelContainer.VerticalScroll.Value;
                    // IndexOf finds the first matching path. The down button is added only to rows
                    // before the last, so index + 1 is within the list.
                    int index = _types[type].IndexOf(label.Text);
                    _types[type][index] = _types[type][index + 1];
                    _types[type][index + 1] = label.Text;
                    AddImportOrders();
                };

                Button buttonUp = new Button();
                buttonUp.Anchor = AnchorStyles.Right;
                buttonUp.Location = new Point(buttonDown.Location.X - 40, 5);
                buttonUp.Name = "buttonUp_" + type.ToString() + "_" + i;
                buttonUp.Size = new Size(34, 23);
                buttonUp.Text = "▲";
                buttonUp.UseVisualStyleBackColor = true;
                buttonUp.Click += (object sender, EventArgs e) =>
                {
                    _panelScrollPosition = panelContainer.VerticalScroll.Value;
                    int index = _types[type].IndexOf(label.Text);
                    // The up button is added only to rows after the first, so index - 1 is within
                    // the list.
                    _types[type][index] = _types[type][index - 1];
                    _types[type][index - 1] = label.Text;
                    AddImportOrders();
                };

                // With a single path there is nothing to reorder, so that row gets only the delete
                // button.
                if (pathCount > 1)
                {
                    if (i == 0)
                    {
                        panel.Controls.Add(buttonDown);
                    }
                    else if (i == pathCount - 1)
                    {
                        panel.Controls.Add(buttonUp);
                    }
                    else
                    {
                        panel.Controls.Add(buttonUp);
                        panel.Controls.Add(buttonDown);
                    }
                }
                panel.Controls.Add(buttonDelete);
                panel.Controls.Add(label);
                groupBox.Controls.Add(panel);
            }
            panelContainer.Controls.Add(groupBox);
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.No;
            this.Close();
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Are you sure to import all the listed files?", "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // The caller reads the chosen files and their order from Types once the form has
                // closed.
                DialogResult = System.Windows.Forms.DialogResult.Yes;
                this.Close();
            }
        }
    }
}
