/*
 * A Windows Forms dialog where the user picks a report type and a month range, then saves the
 * report to a file chosen in a save dialog. On load it fills the date controls from the database's
 * first start date and from today's date. On save it turns the controls into a range running from
 * the first day of the start month to the last day of the end month, and proposes a file name. A
 * Loader then runs ReportHelper.Generate and reports the outcome in a message box. The save
 * handler relies on _reportHelper, which is created only in the Load handler.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace ELTEMEX
{
    public class ReportsForm : Form
    {
        private ReportHelper _reportHelper;
        private Loader _loader;

        public ReportsForm()
        {
            InitializeComponent();
            _loader = new Loader(this);
        }

        private void ReportForm_Load(object sender, EventArgs e)
        {
            // The end of this method overwrites this value.
            numericUpDownEndYear.Value = DateTime.Now.Year;

            // Created here rather than in the constructor, so the save handler's work delegate
            // depends on Load having run first.
            _reportHelper = new ReportHelper();

            var firstStartDate = DataProvider.GetFirstStartDate(DataProvider.GetDatabase());

            // The start month is always October, and the year comes from the first start date. For
            // example, a first start date in March 2015 (month 3 is below 10) gives October 2014,
            // while November 2015 gives October 2015.
            numericUpDownStartMonth.Value = 10;

            // DateTime.MinValue means there is no first start date, so the start year keeps the
            // designer default of 2000. A year below the control's minimum is raised to it.
            if (!firstStartDate.Equals(DateTime.MinValue))
                numericUpDownStartYear.Value = Math.Max(numericUpDownStartYear.Minimum, firstStartDate.Month < 10 ? firstStartDate.Year - 1 : firstStartDate.Year);

            var now = DateTime.Now;

            // Months January to August show September; later months show themselves. For example,
            // April shows 9 and November shows 11.
            numericUpDownEndMonth.Value = now.Month < 9 ? 9 : now.Month;
            numericUpDownEndYear.Value = now.Year;
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            var reportType = GetReportType();
            var startDate = new DateTime((int)numericUpDownStartYear.Value, (int)numericUpDownStartMonth.Value, 1, 0, 0, 0);
            // The day is the month's length, so the range covers the whole end month. For example,
            // year 2024 and month 2 give 29 February 2024.
            var endDate = new DateTime((int)numericUpDownEndYear.Value, (int)numericUpDownEndMonth.Value, DateTime.DaysInMonth((int)numericUpDownEndYear.Value, (int)numericUpDownEndMonth.Value), 0, 0, 0);

            saveFileDialogAnalysis.FilterIndex = 0;
            // For example, October 2014 to September 2024 with the default type gives
            // "2014-10-01_2024-09-30_Total_DBE_Payments.csv".
            saveFileDialogAnalysis.FileName = startDate.ToString("yyyy-MM-dd") + "_" + endDate.ToString("yyyy-MM-dd") + "_" + reportType.ToString() + ".csv";

            if (saveFileDialogAnalysis.ShowDialog() == DialogResult.OK)
            {
                // Copied into a local so the work delegate writes to the path chosen in this
                // dialog.
                var filePath = saveFileDialogAnalysis.FileName;

                _loader.Run(false, "", "Saving...",
                    null,
                    (doArgs) => _reportHelper.Generate(filePath, reportType, startDate, endDate),
                    (comArgs) =>
                    {
                        // An empty text from the work's result means success; any other text is
                        // shown as the error message.
                        if (comArgs.ToString() == "")
                            MessageBox.Show("Report has exported successfully.", "Succeed", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        else
                            MessageBox.Show(comArgs.ToString(), "Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);

                        return "";
                    });
            }
        }

        private ReportType GetReportType()
        {
            // The buttons are checked in this order and the first checked one wins. If none is
            // checked, the result falls back to Total_DBE_Payments, which is also the button
            // checked by default.
            if (radioButtonDbePayments.Checked)
                return ReportType.Total_DBE_Payments;
            else if (radioButtonDbePaymentsPerContract.Checked)
                return ReportType.Total_DBE_Payments_Per_Contract;
            else if (radioButtonDbePaymentsPerPrimeVendor.Checked)
                return ReportType.Total_DBE_Payments_Per_Prime_Vendor;
            else if (radioButtonDbePaymentsPerCounty.Checked)
                return ReportType.Total_DBE_Payments_Per_County;
            else if (radioButtonDbePaymentsPerCountyPerItemCode.Checked)
                return ReportType.Total_DBE_Payments_Per_County_Per_Item_Code;
            else if (radioButtonDbePaymentsPerItemCodePerCounty.Checked)
                return ReportType.Total_DBE_Payments_Per_Item_Code_Per_County;
            else
                return ReportType.Total_DBE_Payments;
        }

        #region FormDesigner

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
            // The designer container is disposed only on an explicit dispose, and only if it was
            // created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the designer defaults, which the Load handler then overrides, and wires up the Load
        /// and Click handlers. Equal minimum and maximum sizes keep the form at a fixed size.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonSave = new System.Windows.Forms.Button();
            this.backgroundWorkerAnalyze = new System.ComponentModel.BackgroundWorker();
            this.groupBoxReportType = new System.Windows.Forms.GroupBox();
            this.radioButtonDbePaymentsPerCountyPerItemCode = new System.Windows.Forms.RadioButton();
            this.radioButtonDbePayments = new System.Windows.Forms.RadioButton();
            this.radioButtonDbePaymentsPerCounty = new System.Windows.Forms.RadioButton();
            this.radioButtonDbePaymentsPerPrimeVendor = new System.Windows.Forms.RadioButton();
            this.radioButtonDbePaymentsPerContract = new System.Windows.Forms.RadioButton();
            this.saveFileDialogAnalysis = new System.Windows.Forms.SaveFileDialog();
            this.groupBoxDateRange = new System.Windows.Forms.GroupBox();
            this.numericUpDownEndYear = new System.Windows.Forms.NumericUpDown();
            this.labelEndYear = new System.Windows.Forms.Label();
            this.labelEndMonth = new System.Windows.Forms.Label();
            this.numericUpDownEndMonth = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownStartYear = new System.Windows.Forms.NumericUpDown();
            this.labelStartYear = new System.Windows.Forms.Label();
            this.labelStartMonth = new System.Windows.Forms.Label();
            this.numericUpDownStartMonth = new System.Windows.Forms.NumericUpDown();
            this.radioButtonDbePaymentsPerItemCodePerCounty = new System.Windows.Forms.RadioButton();
            this.groupBoxReportType.SuspendLayout();
            this.groupBoxDateRange.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownEndYear)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownEndMonth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownStartYear)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownStartMonth)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonSave
            // 
            this.buttonSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.buttonSave.BackColor = System.Drawing.SystemColors.Window;
            this.buttonSave.FlatAppearance.BorderSize = 0;
            this.buttonSave.FlatAppearance.MouseDownBackColor = System.Drawing.Color.IndianRed;
            this.buttonSave.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightCoral;
            this.buttonSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonSave.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonSave.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonSave.Location = new System.Drawing.Point(24, 346);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(289, 39);
            this.buttonSave.TabIndex = 2;
            this.buttonSave.Text = "Save";
            this.buttonSave.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.buttonSave.UseVisualStyleBackColor = false;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // groupBoxReportType
            // 
            this.groupBoxReportType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxReportType.Controls.Add(this.radioButtonDbePaymentsPerItemCodePerCounty);
            this.groupBoxReportType.Controls.Add(this.radioButtonDbePaymentsPerCountyPerItemCode);
            this.groupBoxReportType.Controls.Add(this.radioButtonDbePayments);
            this.groupBoxReportType.Controls.Add(this.radioButtonDbePaymentsPerCounty);
            this.groupBoxReportType.Controls.Add(this.radioButtonDbePaymentsPerPrimeVendor);
            this.groupBoxReportType.Controls.Add(this.radioButtonDbePaymentsPerContract);
            this.groupBoxReportType.Location = new System.Drawing.Point(24, 12);
            this.groupBoxReportType.Name = "groupBoxReportType";
            this.groupBoxReportType.Size = new System.Drawing.Size(289, 210);
            this.groupBoxReportType.TabIndex = 5;
            this.groupBoxReportType.TabStop = false;
            this.groupBoxReportType.Text = "Report Type";
            // 
            // radioButtonDbePaymentsPerCountyPerItemCode
            // 
            this.radioButtonDbePaymentsPerCountyPerItemCode.AutoSize = true;
            this.radioButtonDbePaymentsPerCountyPerItemCode.Location = new System.Drawing.Point(34, 150);
            this.radioButtonDbePaymentsPerCountyPerItemCode.Name = "radioButtonDbePaymentsPerCountyPerItemCode";
            this.radioButtonDbePaymentsPerCountyPerItemCode.Size = new System.Drawing.Size(248, 17);
            this.radioButtonDbePaymentsPerCountyPerItemCode.TabIndex = 6;
            this.radioButtonDbePaymentsPerCountyPerItemCode.Text = "Total DBE Payments Per County Per Item Code";
            this.radioButtonDbePaymentsPerCountyPerItemCode.UseVisualStyleBackColor = true;
            // 
            // radioButtonDbePayments
            // 
            this.radioButtonDbePayments.AutoSize = true;
            this.radioButtonDbePayments.Checked = true;
            this.radioButtonDbePayments.Location = new System.Drawing.Point(34, 30);
            this.radioButtonDbePayments.Name = "radioButtonDbePayments";
            this.radioButtonDbePayments.Size = new System.Drawing.Size(123, 17);
            this.radioButtonDbePayments.TabIndex = 5;
            this.radioButtonDbePayments.TabStop = true;
            this.radioButtonDbePayments.Text = "Total DBE Payments";
            this.radioButtonDbePayments.UseVisualStyleBackColor = true;
            // 
            // radioButtonDbePaymentsPerCounty
            // 
            this.radioButtonDbePaymentsPerCounty.AutoSize = true;
            this.radioButtonDbePaymentsPerCounty.Location = new System.Drawing.Point(34, 120);
            this.radioButtonDbePaymentsPerCounty.Name = "radioButtonDbePaymentsPerCounty";
            this.radioButtonDbePaymentsPerCounty.Size = new System.Drawing.Size(178, 17);
            this.radioButtonDbePaymentsPerCounty.TabIndex = 2;
            this.radioButtonDbePaymentsPerCounty.Text = "Total DBE Payments Per County";
            this.radioButtonDbePaymentsPerCounty.UseVisualStyleBackColor = true;
            // 
            // radioButtonDbePaymentsPerPrimeVendor
            // 
            this.radioButtonDbePaymentsPerPrimeVendor.AutoSize = true;
            this.radioButtonDbePaymentsPerPrimeVendor.Location = new System.Drawing.Point(34, 90);
            this.radioButtonDbePaymentsPerPrimeVendor.Name = "radioButtonDbePaymentsPerPrimeVendor";
            this.radioButtonDbePaymentsPerPrimeVendor.Size = new System.Drawing.Size(208, 17);
            this.radioButtonDbePaymentsPerPrimeVendor.TabIndex = 1;
            this.radioButtonDbePaymentsPerPrimeVendor.TabStop = true;
            this.radioButtonDbePaymentsPerPrimeVendor.Text = "Total DBE Payments Per Prime Vendor";
            this.radioButtonDbePaymentsPerPrimeVendor.UseVisualStyleBackColor = true;
            // 
            // radioButtonDbePaymentsPerContract
            // 
            this.radioButtonDbePaymentsPerContract.AutoSize = true;
            this.radioButtonDbePaymentsPerContract.Location = new System.Drawing.Point(34, 60);
            this.radioButtonDbePaymentsPerContract.Name = "radioButtonDbePaymentsPerContract";
            this.radioButtonDbePaymentsPerContract.Size = new System.Drawing.Size(185, 17);
            this.radioButtonDbePaymentsPerContract.TabIndex = 0;
            this.radioButtonDbePaymentsPerContract.Text = "Total DBE Payments Per Contract";
            this.radioButtonDbePaymentsPerContract.UseVisualStyleBackColor = true;
            // 
            // saveFileDialogAnalysis
            // 
            this.saveFileDialogAnalysis.DefaultExt = "csv";
            this.saveFileDialogAnalysis.Filter = "Comma delimited |*.csv|Excel file |*.xlsx";
            // 
            // groupBoxDateRange
            // 
            this.groupBoxDateRange.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxDateRange.Controls.Add(this.numericUpDownEndYear);
            this.groupBoxDateRange.Controls.Add(this.labelEndYear);
            this.groupBoxDateRange.Controls.Add(this.labelEndMonth);
            this.groupBoxDateRange.Controls.Add(this.numericUpDownEndMonth);
            this.groupBoxDateRange.Controls.Add(this.numericUpDownStartYear);
            this.groupBoxDateRange.Controls.Add(this.labelStartYear);
            this.groupBoxDateRange.Controls.Add(this.labelStartMonth);
            this.groupBoxDateRange.Controls.Add(this.numericUpDownStartMonth);
            this.groupBoxDateRange.Location = new System.Drawing.Point(24, 228);
            this.groupBoxDateRange.Name = "groupBoxDateRange";
            this.groupBoxDateRange.Size = new System.Drawing.Size(289, 109);
            this.groupBoxDateRange.TabIndex = 6;
            this.groupBoxDateRange.TabStop = false;
            this.groupBoxDateRange.Text = "Date Range";
            // 
            // numericUpDownEndYear
            // 
            this.numericUpDownEndYear.Location = new System.Drawing.Point(171, 79);
            this.numericUpDownEndYear.Maximum = new decimal(new int[] {
            2999,
            0,
            0,
            0});
            this.numericUpDownEndYear.Minimum = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.numericUpDownEndYear.Name = "numericUpDownEndYear";
            this.numericUpDownEndYear.Size = new System.Drawing.Size(75, 20);
            this.numericUpDownEndYear.TabIndex = 7;
            this.numericUpDownEndYear.Value = new decimal(new int[] {
            2100,
            0,
            0,
            0});
            // 
            // labelEndYear
            // 
            this.labelEndYear.AutoSize = true;
            this.labelEndYear.Location = new System.Drawing.Point(169, 63);
            this.labelEndYear.Name = "labelEndYear";
            this.labelEndYear.Size = new System.Drawing.Size(51, 13);
            this.labelEndYear.TabIndex = 6;
            this.labelEndYear.Text = "End Year";
            // 
            // labelEndMonth
            // 
            this.labelEndMonth.AutoSize = true;
            this.labelEndMonth.Location = new System.Drawing.Point(169, 24);
            this.labelEndMonth.Name = "labelEndMonth";
            this.labelEndMonth.Size = new System.Drawing.Size(59, 13);
            this.labelEndMonth.TabIndex = 5;
            this.labelEndMonth.Text = "End Month";
            // 
            // numericUpDownEndMonth
            // 
            this.numericUpDownEndMonth.Location = new System.Drawing.Point(171, 40);
            this.numericUpDownEndMonth.Maximum = new decimal(new int[] {
            12,
            0,
            0,
            0});
            this.numericUpDownEndMonth.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownEndMonth.Name = "numericUpDownEndMonth";
            this.numericUpDownEndMonth.Size = new System.Drawing.Size(75, 20);
            this.numericUpDownEndMonth.TabIndex = 4;
            this.numericUpDownEndMonth.Value = new decimal(new int[] {
            12,
            0,
            0,
            0});
            // 
            // numericUpDownStartYear
            // 
            this.numericUpDownStartYear.Location = new System.Drawing.Point(47, 79);
            this.numericUpDownStartYear.Maximum = new decimal(new int[] {
            2999,
            0,
            0,
            0});
            this.numericUpDownStartYear.Minimum = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.numericUpDownStartYear.Name = "numericUpDownStartYear";
            this.numericUpDownStartYear.Size = new System.Drawing.Size(75, 20);
            this.numericUpDownStartYear.TabIndex = 3;
            this.numericUpDownStartYear.Value = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            // 
            // labelStartYear
            // 
            this.labelStartYear.AutoSize = true;
            this.labelStartYear.Location = new System.Drawing.Point(45, 63);
            this.labelStartYear.Name = "labelStartYear";
            this.labelStartYear.Size = new System.Drawing.Size(54, 13);
            this.labelStartYear.TabIndex = 2;
            this.labelStartYear.Text = "Start Year";
            // 
            // labelStartMonth
            // 
            this.labelStartMonth.AutoSize = true;
            this.labelStartMonth.Location = new System.Drawing.Point(45, 24);
            this.labelStartMonth.Name = "labelStartMonth";
            this.labelStartMonth.Size = new System.Drawing.Size(62, 13);
            this.labelStartMonth.TabIndex = 1;
            this.labelStartMonth.Text = "Start Month";
            // 
            // numericUpDownStartMonth
            // 
            this.numericUpDownStartMonth.Location = new System.Drawing.Point(47, 40);
            this.numericUpDownStartMonth.Maximum = new decimal(new int[] {
            12,
            0,
            0,
            0});
            this.numericUpDownStartMonth.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownStartMonth.Name = "numericUpDownStartMonth";
            this.numericUpDownStartMonth.Size = new System.Drawing.Size(75, 20);
            this.numericUpDownStartMonth.TabIndex = 0;
            this.numericUpDownStartMonth.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // radioButtonDbePaymentsPerItemCodePerCounty
            // 
            this.radioButtonDbePaymentsPerItemCodePerCounty.AutoSize = true;
            this.radioButtonDbePaymentsPerItemCodePerCounty.Location = new System.Drawing.Point(34, 180);
            this.radioButtonDbePaymentsPerItemCodePerCounty.Name = "radioButtonDbePaymentsPerItemCodePerCounty";
            this.radioButtonDbePaymentsPerItemCodePerCounty.Size = new System.Drawing.Size(248, 17);
            this.radioButtonDbePaymentsPerItemCodePerCounty.TabIndex = 7;
            this.radioButtonDbePaymentsPerItemCodePerCounty.Text = "Total DBE Payments Per Item Code Per County";
            this.radioButtonDbePaymentsPerItemCodePerCounty.UseVisualStyleBackColor = true;
            // 
            // ReportsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(336, 397);
            this.Controls.Add(this.groupBoxDateRange);
            this.Controls.Add(this.groupBoxReportType);
            this.Controls.Add(this.buttonSave);
            this.MaximumSize = new System.Drawing.Size(352, 436);
            this.MinimumSize = new System.Drawing.Size(352, 436);
            this.Name = "ReportsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Reports";
            this.Load += new System.EventHandler(this.ReportForm_Load);
            this.groupBoxReportType.ResumeLayout(false);
            this.groupBoxReportType.PerformLayout();
            this.groupBoxDateRange.ResumeLayout(false);
            this.groupBoxDateRange.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownEndYear)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownEndMonth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownStartYear)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownStartMonth)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Button buttonSave;
        private System.ComponentModel.BackgroundWorker backgroundWorkerAnalyze;
        private GroupBox groupBoxReportType;
        private SaveFileDialog saveFileDialogAnalysis;
        private RadioButton radioButtonDbePaymentsPerCounty;
        private RadioButton radioButtonDbePaymentsPerPrimeVendor;
        private RadioButton radioButtonDbePaymentsPerContract;
        private RadioButton radioButtonDbePayments;
        private GroupBox groupBoxDateRange;
        private Label labelStartMonth;
        private NumericUpDown numericUpDownStartMonth;
        private Label labelStartYear;
        private NumericUpDown numericUpDownStartYear;
        private NumericUpDown numericUpDownEndYear;
        private Label labelEndYear;
        private Label labelEndMonth;
        private NumericUpDown numericUpDownEndMonth;
        private RadioButton radioButtonDbePaymentsPerCountyPerItemCode;
        private RadioButton radioButtonDbePaymentsPerItemCodePerCounty;

        #endregion

    }
}
