using ELTEMEX.Code.Data;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ELTEMEX
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.buttonImportAll = new System.Windows.Forms.Button();
            this.openFileDialogImportExcel = new System.Windows.Forms.OpenFileDialog();
            this.groupBoxContracts = new System.Windows.Forms.GroupBox();
            this.listBoxContracts = new System.Windows.Forms.ListBox();
            this.groupBoxSummary = new System.Windows.Forms.GroupBox();
            this.circularButtonWarning = new ELTEMEX.CircularButton();
            this.dataGridViewSummary = new System.Windows.Forms.DataGridView();
            this.ColumnKey = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.buttonReset = new System.Windows.Forms.Button();
            this.buttonErrors = new System.Windows.Forms.Button();
            this.buttonAnalysis = new System.Windows.Forms.Button();
            this.panelAnalysis = new System.Windows.Forms.Panel();
            this.buttonReports = new System.Windows.Forms.Button();
            this.buttonForecast = new System.Windows.Forms.Button();
            this.groupBoxContractors = new System.Windows.Forms.GroupBox();
            this.listBoxContractors = new System.Windows.Forms.ListBox();
            this.groupBoxSubcontractors = new System.Windows.Forms.GroupBox();
            this.listBoxSubcontractors = new System.Windows.Forms.ListBox();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.comboBoxCounty = new System.Windows.Forms.ComboBox();
            this.groupBoxData = new System.Windows.Forms.GroupBox();
            this.openFileDialogImportAll = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialogItems = new System.Windows.Forms.SaveFileDialog();
            this.groupBoxContracts.SuspendLayout();
            this.groupBoxSummary.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewSummary)).BeginInit();
            this.panelAnalysis.SuspendLayout();
            this.groupBoxContractors.SuspendLayout();
            this.groupBoxSubcontractors.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.groupBoxData.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonImportAll
            // 
            this.buttonImportAll.BackColor = System.Drawing.SystemColors.Window;
            this.buttonImportAll.FlatAppearance.BorderSize = 0;
            this.buttonImportAll.FlatAppearance.MouseDownBackColor = System.Drawing.Color.IndianRed;
            this.buttonImportAll.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightCoral;
            this.buttonImportAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonImportAll.Location = new System.Drawing.Point(15, 68);
            this.buttonImportAll.Name = "buttonImportAll";
            this.buttonImportAll.Size = new System.Drawing.Size(248, 32);
            this.buttonImportAll.TabIndex = 3;
            this.buttonImportAll.Text = "Import";
            this.buttonImportAll.UseVisualStyleBackColor = false;
            this.buttonImportAll.Click += new System.EventHandler(this.buttonImportAll_Click);
            // 
            // openFileDialogImportExcel
            // 
            this.openFileDialogImportExcel.DefaultExt = "xlsx";
            this.openFileDialogImportExcel.Filter = "MS Excel |*.xlsx";
            // 
            // groupBoxContracts
            // 
            this.groupBoxContracts.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBoxContracts.Controls.Add(this.listBoxContracts);
            this.groupBoxContracts.Location = new System.Drawing.Point(5, 59);
            this.groupBoxContracts.Name = "groupBoxContracts";
            this.groupBoxContracts.Size = new System.Drawing.Size(113, 438);
            this.groupBoxContracts.TabIndex = 1;
            this.groupBoxContracts.TabStop = false;
            this.groupBoxContracts.Text = "Contracts";
            // 
            // listBoxContracts
            // 
            this.listBoxContracts.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listBoxContracts.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listBoxContracts.FormattingEnabled = true;
            this.listBoxContracts.Location = new System.Drawing.Point(6, 19);
            this.listBoxContracts.Name = "listBoxContracts";
            this.listBoxContracts.Size = new System.Drawing.Size(100, 403);
            this.listBoxContracts.TabIndex = 0;
            this.listBoxContracts.SelectedIndexChanged += new System.EventHandler(this.listBoxContracts_SelectedIndexChanged);
            // 
            // groupBoxSummary
            // 
            this.groupBoxSummary.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxSummary.Controls.Add(this.circularButtonWarning);
            this.groupBoxSummary.Controls.Add(this.dataGridViewSummary);
            this.groupBoxSummary.Location = new System.Drawing.Point(272, 12);
            this.groupBoxSummary.Name = "groupBoxSummary";
            this.groupBoxSummary.Size = new System.Drawing.Size(500, 637);
            this.groupBoxSummary.TabIndex = 2;
            this.groupBoxSummary.TabStop = false;
            this.groupBoxSummary.Text = "Summary";
            // 
            // circularButtonWarning
            // 
            this.circularButtonWarning.BackColor = System.Drawing.Color.IndianRed;
            this.circularButtonWarning.FlatAppearance.BorderSize = 0;
            this.circularButtonWarning.FlatAppearance.MouseDownBackColor = System.Drawing.Color.IndianRed;
            this.circularButtonWarning.FlatAppearance.MouseOverBackColor = System.Drawing.Color.DarkRed;
            this.circularButtonWarning.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.circularButtonWarning.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.circularButtonWarning.ForeColor = System.Drawing.SystemColors.Window;
            this.circularButtonWarning.Location = new System.Drawing.Point(445, 582);
            this.circularButtonWarning.Name = "circularButtonWarning";
            this.circularButtonWarning.Size = new System.Drawing.Size(50, 50);
            this.circularButtonWarning.TabIndex = 3;
            this.circularButtonWarning.UseVisualStyleBackColor = false;
            this.circularButtonWarning.Visible = false;
            this.circularButtonWarning.Click += new System.EventHandler(this.circularButtonWarning_Click);
            // 
            // dataGridViewSummary
            // 
            this.dataGridViewSummary.AllowUserToAddRows = false;
            this.dataGridViewSummary.AllowUserToDeleteRows = false;
            this.dataGridViewSummary.AllowUserToResizeColumns = false;
            this.dataGridViewSummary.AllowUserToResizeRows = false;
            this.dataGridViewSummary.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewSummary.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dataGridViewSummary.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridViewSummary.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridViewSummary.ColumnHeadersVisible = false;
            this.dataGridViewSummary.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnKey,
            this.ColumnValue});
            this.dataGridViewSummary.GridColor = System.Drawing.SystemColors.Window;
            this.dataGridViewSummary.Location = new System.Drawing.Point(6, 19);
            this.dataGridViewSummary.Name = "dataGridViewSummary";
            this.dataGridViewSummary.ReadOnly = true;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            this.dataGridViewSummary.RowHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewSummary.RowHeadersVisible = false;
            this.dataGridViewSummary.Size = new System.Drawing.Size(488, 607);
            this.dataGridViewSummary.TabIndex = 1;
            // 
            // ColumnKey
            // 
            this.ColumnKey.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            this.ColumnKey.HeaderText = "Key";
            this.ColumnKey.Name = "ColumnKey";
            this.ColumnKey.ReadOnly = true;
            this.ColumnKey.Width = 5;
            // 
            // ColumnValue
            // 
            this.ColumnValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnValue.HeaderText = "Value";
            this.ColumnValue.Name = "ColumnValue";
            this.ColumnValue.ReadOnly = true;
            // 
            // buttonReset
            // 
            this.buttonReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonReset.BackColor = System.Drawing.Color.IndianRed;
            this.buttonReset.FlatAppearance.BorderSize = 0;
            this.buttonReset.FlatAppearance.MouseDownBackColor = System.Drawing.Color.IndianRed;
            this.buttonReset.FlatAppearance.MouseOverBackColor = System.Drawing.Color.DarkRed;
            this.buttonReset.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonReset.ForeColor = System.Drawing.SystemColors.Window;
            this.buttonReset.Location = new System.Drawing.Point(12, 626);
            this.buttonReset.Name = "buttonReset";
            this.buttonReset.Size = new System.Drawing.Size(75, 23);
            this.buttonReset.TabIndex = 3;
            this.buttonReset.Text = "Reset";
            this.buttonReset.UseVisualStyleBackColor = false;
            this.buttonReset.Click += new System.EventHandler(this.buttonReset_Click);
            // 
            // buttonErrors
            // 
            this.buttonErrors.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonErrors.BackColor = System.Drawing.SystemColors.Window;
            this.buttonErrors.FlatAppearance.BorderSize = 0;
            this.buttonErrors.FlatAppearance.MouseDownBackColor = System.Drawing.Color.IndianRed;
            this.buttonErrors.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightCoral;
            this.buttonErrors.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonErrors.Location = new System.Drawing.Point(172, 626);
            this.buttonErrors.Name = "buttonErrors";
            this.buttonErrors.Size = new System.Drawing.Size(75, 23);
            this.buttonErrors.TabIndex = 4;
            this.buttonErrors.Text = "Errors";
            this.buttonErrors.UseVisualStyleBackColor = false;
            this.buttonErrors.Click += new System.EventHandler(this.buttonErrors_Click);
            // 
            // buttonAnalysis
            // 
            this.buttonAnalysis.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonAnalysis.BackColor = System.Drawing.SystemColors.Window;
            this.buttonAnalysis.FlatAppearance.BorderSize = 0;
            this.buttonAnalysis.FlatAppearance.MouseDownBackColor = System.Drawing.Color.IndianRed;
            this.buttonAnalysis.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightCoral;
            this.buttonAnalysis.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonAnalysis.Location = new System.Drawing.Point(3, 3);
            this.buttonAnalysis.Name = "buttonAnalysis";
            this.buttonAnalysis.Size = new System.Drawing.Size(60, 32);
            this.buttonAnalysis.TabIndex = 5;
            this.buttonAnalysis.Text = "Analysis";
            this.buttonAnalysis.UseVisualStyleBackColor = false;
            this.buttonAnalysis.Click += new System.EventHandler(this.buttonAnalysis_Click);
            // 
            // panelAnalysis
            // 
            this.panelAnalysis.Controls.Add(this.buttonReports);
            this.panelAnalysis.Controls.Add(this.buttonForecast);
            this.panelAnalysis.Controls.Add(this.buttonAnalysis);
            this.panelAnalysis.Location = new System.Drawing.Point(12, 15);
            this.panelAnalysis.Name = "panelAnalysis";
            this.panelAnalysis.Size = new System.Drawing.Size(254, 38);
            this.panelAnalysis.TabIndex = 5;
            // 
            // buttonReports
            // 
            this.buttonReports.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonReports.BackColor = System.Drawing.SystemColors.Window;
            this.buttonReports.FlatAppearance.BorderSize = 0;
            this.buttonReports.FlatAppearance.MouseDownBackColor = System.Drawing.Color.IndianRed;
            this.buttonReports.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightCoral;
            this.buttonReports.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonReports.Location = new System.Drawing.Point(191, 3);
            this.buttonReports.Name = "buttonReports";
            this.buttonReports.Size = new System.Drawing.Size(60, 32);
            this.buttonReports.TabIndex = 7;
            this.buttonReports.Text = "Reports";
            this.buttonReports.UseVisualStyleBackColor = false;
            this.buttonReports.Click += new System.EventHandler(this.buttonReports_Click);
            // 
            // buttonForecast
            // 
            this.buttonForecast.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonForecast.BackColor = System.Drawing.SystemColors.Window;
            this.buttonForecast.FlatAppearance.BorderSize = 0;
            this.buttonForecast.FlatAppearance.MouseDownBackColor = System.Drawing.Color.IndianRed;
            this.buttonForecast.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightCoral;
            this.buttonForecast.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonForecast.Location = new System.Drawing.Point(97, 3);
            this.buttonForecast.Name = "buttonForecast";
            this.buttonForecast.Size = new System.Drawing.Size(60, 32);
            this.buttonForecast.TabIndex = 6;
            this.buttonForecast.Text = "Forecast";
            this.buttonForecast.UseVisualStyleBackColor = false;
            this.buttonForecast.Click += new System.EventHandler(this.buttonForecast_Click);
            // 
            // groupBoxContractors
            // 
            this.groupBoxContractors.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxContractors.Controls.Add(this.listBoxContractors);
            this.groupBoxContractors.Location = new System.Drawing.Point(3, 3);
            this.groupBoxContractors.Name = "groupBoxContractors";
            this.groupBoxContractors.Size = new System.Drawing.Size(116, 213);
            this.groupBoxContractors.TabIndex = 6;
            this.groupBoxContractors.TabStop = false;
            this.groupBoxContractors.Text = "Contractors";
            // 
            // listBoxContractors
            // 
            this.listBoxContractors.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listBoxContractors.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listBoxContractors.FormattingEnabled = true;
            this.listBoxContractors.Location = new System.Drawing.Point(6, 16);
            this.listBoxContractors.Name = "listBoxContractors";
            this.listBoxContractors.Size = new System.Drawing.Size(103, 195);
            this.listBoxContractors.TabIndex = 0;
            this.listBoxContractors.SelectedIndexChanged += new System.EventHandler(this.listBoxContractors_SelectedIndexChanged);
            // 
            // groupBoxSubcontractors
            // 
            this.groupBoxSubcontractors.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxSubcontractors.Controls.Add(this.listBoxSubcontractors);
            this.groupBoxSubcontractors.Location = new System.Drawing.Point(3, 3);
            this.groupBoxSubcontractors.Name = "groupBoxSubcontractors";
            this.groupBoxSubcontractors.Size = new System.Drawing.Size(116, 218);
            this.groupBoxSubcontractors.TabIndex = 7;
            this.groupBoxSubcontractors.TabStop = false;
            this.groupBoxSubcontractors.Text = "Subcontractors";
            // 
            // listBoxSubcontractors
            // 
            this.listBoxSubcontractors.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listBoxSubcontractors.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listBoxSubcontractors.FormattingEnabled = true;
            this.listBoxSubcontractors.Location = new System.Drawing.Point(6, 16);
            this.listBoxSubcontractors.Name = "listBoxSubcontractors";
            this.listBoxSubcontractors.Size = new System.Drawing.Size(103, 195);
            this.listBoxSubcontractors.TabIndex = 0;
            this.listBoxSubcontractors.SelectedIndexChanged += new System.EventHandler(this.listBoxSubcontractors_SelectedIndexChanged);
            // 
            // splitContainer
            // 
            this.splitContainer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.splitContainer.Location = new System.Drawing.Point(124, 56);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.groupBoxContractors);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.groupBoxSubcontractors);
            this.splitContainer.Size = new System.Drawing.Size(121, 446);
            this.splitContainer.SplitterDistance = 216;
            this.splitContainer.TabIndex = 10;
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonRefresh.BackColor = System.Drawing.SystemColors.Window;
            this.buttonRefresh.FlatAppearance.BorderSize = 0;
            this.buttonRefresh.FlatAppearance.MouseDownBackColor = System.Drawing.Color.IndianRed;
            this.buttonRefresh.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightCoral;
            this.buttonRefresh.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonRefresh.Image = global::ELTEMEX.Properties.Resources.refresh;
            this.buttonRefresh.Location = new System.Drawing.Point(117, 626);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(28, 23);
            this.buttonRefresh.TabIndex = 11;
            this.buttonRefresh.UseVisualStyleBackColor = false;
            this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
            // 
            // comboBoxCounty
            // 
            this.comboBoxCounty.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboBoxCounty.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBoxCounty.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.comboBoxCounty.FormattingEnabled = true;
            this.comboBoxCounty.Location = new System.Drawing.Point(11, 29);
            this.comboBoxCounty.Name = "comboBoxCounty";
            this.comboBoxCounty.Size = new System.Drawing.Size(232, 21);
            this.comboBoxCounty.TabIndex = 12;
            this.comboBoxCounty.SelectedIndexChanged += new System.EventHandler(this.comboBoxCounty_SelectedIndexChanged);
            // 
            // groupBoxData
            // 
            this.groupBoxData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBoxData.Controls.Add(this.comboBoxCounty);
            this.groupBoxData.Controls.Add(this.splitContainer);
            this.groupBoxData.Controls.Add(this.groupBoxContracts);
            this.groupBoxData.Location = new System.Drawing.Point(12, 117);
            this.groupBoxData.Name = "groupBoxData";
            this.groupBoxData.Size = new System.Drawing.Size(254, 503);
            this.groupBoxData.TabIndex = 12;
            this.groupBoxData.TabStop = false;
            this.groupBoxData.Text = "Data";
            // 
            // openFileDialogImportAll
            // 
            this.openFileDialogImportAll.Filter = "NORVERIO Import Files |*.csv;*.xlsx";
            this.openFileDialogImportAll.Multiselect = true;
            // 
            // saveFileDialogItems
            // 
            this.saveFileDialogItems.DefaultExt = "xlsx";
            this.saveFileDialogItems.Filter = "Excel file |*.xlsx";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 661);
            this.Controls.Add(this.buttonImportAll);
            this.Controls.Add(this.groupBoxData);
            this.Controls.Add(this.buttonRefresh);
            this.Controls.Add(this.panelAnalysis);
            this.Controls.Add(this.buttonErrors);
            this.Controls.Add(this.buttonReset);
            this.Controls.Add(this.groupBoxSummary);
            this.MinimumSize = new System.Drawing.Size(600, 500);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "DBE Tracking and Forecast";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.groupBoxContracts.ResumeLayout(false);
            this.groupBoxSummary.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewSummary)).EndInit();
            this.panelAnalysis.ResumeLayout(false);
            this.groupBoxContractors.ResumeLayout(false);
            this.groupBoxSubcontractors.ResumeLayout(false);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.groupBoxData.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private OpenFileDialog openFileDialogImportExcel;
        private GroupBox groupBoxContracts;
        private ListBox listBoxContracts;
        private GroupBox groupBoxSummary;
        private DataGridView dataGridViewSummary;
        private DataGridViewTextBoxColumn ColumnKey;
        private DataGridViewTextBoxColumn ColumnValue;
        private Button buttonReset;
        private Button buttonErrors;
        private Button buttonAnalysis;
        private Panel panelAnalysis;
        private Button buttonForecast;
        private GroupBox groupBoxContractors;
        private ListBox listBoxContractors;
        private GroupBox groupBoxSubcontractors;
        private ListBox listBoxSubcontractors;
        private SplitContainer splitContainer;
        private Button buttonRefresh;
        private ComboBox comboBoxCounty;
        private GroupBox groupBoxData;
        private Button buttonReports;
        private CircularButton circularButtonWarning;
        private Button buttonImportAll;
        private OpenFileDialog openFileDialogImportAll;
        private SaveFileDialog saveFileDialogItems;
    }
}
