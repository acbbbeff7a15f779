namespace ELTEMEX
{
	partial class ForecastForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.buttonUpdate = new System.Windows.Forms.Button();
			this.buttonExport = new System.Windows.Forms.Button();
			this.cartesianChart = new LiveCharts.WinForms.CartesianChart();
			this.groupBoxUpdate = new System.Windows.Forms.GroupBox();
			this.labelLastUpdateDate = new System.Windows.Forms.Label();
			this.labelLastUpdate = new System.Windows.Forms.Label();
			this.groupBoxComputingOption = new System.Windows.Forms.GroupBox();
			this.radioButtonFiftyFityComputingOption = new System.Windows.Forms.RadioButton();
			this.radioButtonLastContractComputingOption = new System.Windows.Forms.RadioButton();
			this.radioButtonAverageComputingOption = new System.Windows.Forms.RadioButton();
			this.buttonChartHistogram = new System.Windows.Forms.Button();
			this.saveFileDialogItems = new System.Windows.Forms.SaveFileDialog();
			this.groupBoxContract = new System.Windows.Forms.GroupBox();
			this.listBoxContracts = new System.Windows.Forms.ListBox();
			this.buttonChartForecast = new System.Windows.Forms.Button();
			this.panelForecastSummary = new System.Windows.Forms.Panel();
			this.labelPaidValue = new System.Windows.Forms.Label();
			this.labelForecastValue = new System.Windows.Forms.Label();
			this.labelTotalValue = new System.Windows.Forms.Label();
			this.labelPaid = new System.Windows.Forms.Label();
			this.labelForecast = new System.Windows.Forms.Label();
			this.labelTotal = new System.Windows.Forms.Label();
			this.labelConfidenceValue = new System.Windows.Forms.Label();
			this.labelConfidence = new System.Windows.Forms.Label();
			this.radioButtonMaxComputingOption = new System.Windows.Forms.RadioButton();
			this.radioButtonMinComputingOption = new System.Windows.Forms.RadioButton();
			this.comboBoxComputingOption = new System.Windows.Forms.ComboBox();
			this.groupBoxUpdate.SuspendLayout();
			this.groupBoxComputingOption.SuspendLayout();
			this.groupBoxContract.SuspendLayout();
			this.panelForecastSummary.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonUpdate
			// 
			this.buttonUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonUpdate.BackColor = System.Drawing.SystemColors.Window;
			this.buttonUpdate.FlatAppearance.BorderSize = 0;
			this.buttonUpdate.FlatAppearance.MouseDownBackColor = System.Drawing.Color.IndianRed;
			this.buttonUpdate.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightCoral;
			this.buttonUpdate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonUpdate.Location = new System.Drawing.Point(6, 23);
			this.buttonUpdate.Name = "buttonUpdate";
			this.buttonUpdate.Size = new System.Drawing.Size(134, 24);
			this.buttonUpdate.TabIndex = 6;
			this.buttonUpdate.Text = "Update";
			this.buttonUpdate.UseVisualStyleBackColor = false;
			this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdate_Click);
			// 
			// buttonExport
			// 
			this.buttonExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonExport.BackColor = System.Drawing.SystemColors.Window;
			this.buttonExport.FlatAppearance.BorderSize = 0;
			this.buttonExport.FlatAppearance.MouseDownBackColor = System.Drawing.Color.IndianRed;
			this.buttonExport.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightCoral;
			this.buttonExport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonExport.Location = new System.Drawing.Point(18, 485);
			this.buttonExport.Name = "buttonExport";
			this.buttonExport.Size = new System.Drawing.Size(134, 24);
			this.buttonExport.TabIndex = 7;
			this.buttonExport.Text = "Export";
			this.buttonExport.UseVisualStyleBackColor = false;
			this.buttonExport.Click += new System.EventHandler(this.buttonExport_Click);
			// 
			// cartesianChart
			// 
			this.cartesianChart.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cartesianChart.Location = new System.Drawing.Point(164, 12);
			this.cartesianChart.Name = "cartesianChart";
			this.cartesianChart.Size = new System.Drawing.Size(728, 497);
			this.cartesianChart.TabIndex = 1;
			this.cartesianChart.Text = "Chart";
			this.cartesianChart.Visible = false;
			// 
			// groupBoxUpdate
			// 
			this.groupBoxUpdate.Controls.Add(this.labelLastUpdateDate);
			this.groupBoxUpdate.Controls.Add(this.labelLastUpdate);
			this.groupBoxUpdate.Controls.Add(this.buttonUpdate);
			this.groupBoxUpdate.Location = new System.Drawing.Point(12, 12);
			this.groupBoxUpdate.Name = "groupBoxUpdate";
			this.groupBoxUpdate.Size = new System.Drawing.Size(146, 75);
			this.groupBoxUpdate.TabIndex = 8;
			this.groupBoxUpdate.TabStop = false;
			this.groupBoxUpdate.Text = "Update Forecast Data";
			// 
			// labelLastUpdateDate
			// 
			this.labelLastUpdateDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.labelLastUpdateDate.Location = new System.Drawing.Point(75, 53);
			this.labelLastUpdateDate.Name = "labelLastUpdateDate";
			this.labelLastUpdateDate.Size = new System.Drawing.Size(65, 13);
			this.labelLastUpdateDate.TabIndex = 8;
			this.labelLastUpdateDate.Text = "12/12/2020";
			this.labelLastUpdateDate.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// labelLastUpdate
			// 
			this.labelLastUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.labelLastUpdate.AutoSize = true;
			this.labelLastUpdate.Location = new System.Drawing.Point(6, 53);
			this.labelLastUpdate.Name = "labelLastUpdate";
			this.labelLastUpdate.Size = new System.Drawing.Size(65, 13);
			this.labelLastUpdate.TabIndex = 7;
			this.labelLastUpdate.Text = "Last Update";
			// 
			// groupBoxComputingOption
			// 
			this.groupBoxComputingOption.Controls.Add(this.comboBoxComputingOption);
			this.groupBoxComputingOption.Controls.Add(this.radioButtonMinComputingOption);
			this.groupBoxComputingOption.Controls.Add(this.radioButtonMaxComputingOption);
			this.groupBoxComputingOption.Controls.Add(this.radioButtonFiftyFityComputingOption);
			this.groupBoxComputingOption.Controls.Add(this.radioButtonLastContractComputingOption);
			this.groupBoxComputingOption.Controls.Add(this.radioButtonAverageComputingOption);
			this.groupBoxComputingOption.Location = new System.Drawing.Point(12, 93);
			this.groupBoxComputingOption.Name = "groupBoxComputingOption";
			this.groupBoxComputingOption.Size = new System.Drawing.Size(146, 160);
			this.groupBoxComputingOption.TabIndex = 9;
			this.groupBoxComputingOption.TabStop = false;
			this.groupBoxComputingOption.Text = "Computing Options";
			// 
			// radioButtonFiftyFityComputingOption
			// 
			this.radioButtonFiftyFityComputingOption.AutoSize = true;
			this.radioButtonFiftyFityComputingOption.Location = new System.Drawing.Point(6, 92);
			this.radioButtonFiftyFityComputingOption.Name = "radioButtonFiftyFityComputingOption";
			this.radioButtonFiftyFityComputingOption.Size = new System.Drawing.Size(116, 17);
			this.radioButtonFiftyFityComputingOption.TabIndex = 2;
			this.radioButtonFiftyFityComputingOption.Text = "50% Last 50% Rest";
			this.radioButtonFiftyFityComputingOption.UseVisualStyleBackColor = true;
			// 
			// radioButtonLastContractComputingOption
			// 
			this.radioButtonLastContractComputingOption.AutoSize = true;
			this.radioButtonLastContractComputingOption.Location = new System.Drawing.Point(6, 69);
			this.radioButtonLastContractComputingOption.Name = "radioButtonLastContractComputingOption";
			this.radioButtonLastContractComputingOption.Size = new System.Drawing.Size(88, 17);
			this.radioButtonLastContractComputingOption.TabIndex = 1;
			this.radioButtonLastContractComputingOption.Text = "Last Contract";
			this.radioButtonLastContractComputingOption.UseVisualStyleBackColor = true;
			// 
			// radioButtonAverageComputingOption
			// 
			this.radioButtonAverageComputingOption.AutoSize = true;
			this.radioButtonAverageComputingOption.Checked = true;
			this.radioButtonAverageComputingOption.Location = new System.Drawing.Point(6, 46);
			this.radioButtonAverageComputingOption.Name = "radioButtonAverageComputingOption";
			this.radioButtonAverageComputingOption.Size = new System.Drawing.Size(65, 17);
			this.radioButtonAverageComputingOption.TabIndex = 0;
			this.radioButtonAverageComputingOption.TabStop = true;
			this.radioButtonAverageComputingOption.Text = "Average";
			this.radioButtonAverageComputingOption.UseVisualStyleBackColor = true;
			// 
			// buttonChartHistogram
			// 
			this.buttonChartHistogram.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonChartHistogram.BackColor = System.Drawing.SystemColors.Window;
			this.buttonChartHistogram.FlatAppearance.BorderSize = 0;
			this.buttonChartHistogram.FlatAppearance.MouseDownBackColor = System.Drawing.Color.IndianRed;
			this.buttonChartHistogram.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightCoral;
			this.buttonChartHistogram.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonChartHistogram.Location = new System.Drawing.Point(18, 425);
			this.buttonChartHistogram.Name = "buttonChartHistogram";
			this.buttonChartHistogram.Size = new System.Drawing.Size(134, 24);
			this.buttonChartHistogram.TabIndex = 10;
			this.buttonChartHistogram.Text = "Confidence Histogram";
			this.buttonChartHistogram.UseVisualStyleBackColor = false;
			this.buttonChartHistogram.Click += new System.EventHandler(this.buttonChartHistogram_Click);
			// 
			// saveFileDialogItems
			// 
			this.saveFileDialogItems.DefaultExt = "xlsx";
			this.saveFileDialogItems.Filter = "Excel file |*.xlsx";
			// 
			// groupBoxContract
			// 
			this.groupBoxContract.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
			this.groupBoxContract.Controls.Add(this.listBoxContracts);
			this.groupBoxContract.Location = new System.Drawing.Point(12, 259);
			this.groupBoxContract.Name = "groupBoxContract";
			this.groupBoxContract.Size = new System.Drawing.Size(146, 160);
			this.groupBoxContract.TabIndex = 11;
			this.groupBoxContract.TabStop = false;
			this.groupBoxContract.Text = "Contracts";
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
			this.listBoxContracts.Size = new System.Drawing.Size(134, 130);
			this.listBoxContracts.TabIndex = 12;
			// 
			// buttonChartForecast
			// 
			this.buttonChartForecast.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonChartForecast.BackColor = System.Drawing.SystemColors.Window;
			this.buttonChartForecast.FlatAppearance.BorderSize = 0;
			this.buttonChartForecast.FlatAppearance.MouseDownBackColor = System.Drawing.Color.IndianRed;
			this.buttonChartForecast.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightCoral;
			this.buttonChartForecast.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonChartForecast.Location = new System.Drawing.Point(18, 455);
			this.buttonChartForecast.Name = "buttonChartForecast";
			this.buttonChartForecast.Size = new System.Drawing.Size(134, 24);
			this.buttonChartForecast.TabIndex = 11;
			this.buttonChartForecast.Text = "Contract Forecast";
			this.buttonChartForecast.UseVisualStyleBackColor = false;
			this.buttonChartForecast.Click += new System.EventHandler(this.buttonChartForecast_Click);
			// 
			// panelForecastSummary
			// 
			this.panelForecastSummary.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.panelForecastSummary.Controls.Add(this.labelConfidenceValue);
			this.panelForecastSummary.Controls.Add(this.labelConfidence);
			this.panelForecastSummary.Controls.Add(this.labelPaidValue);
			this.panelForecastSummary.Controls.Add(this.labelForecastValue);
			this.panelForecastSummary.Controls.Add(this.labelTotalValue);
			this.panelForecastSummary.Controls.Add(this.labelPaid);
			this.panelForecastSummary.Controls.Add(this.labelForecast);
			this.panelForecastSummary.Controls.Add(this.labelTotal);
			this.panelForecastSummary.Location = new System.Drawing.Point(729, 10);
			this.panelForecastSummary.Name = "panelForecastSummary";
			this.panelForecastSummary.Size = new System.Drawing.Size(162, 82);
			this.panelForecastSummary.TabIndex = 12;
			this.panelForecastSummary.Visible = false;
			// 
			// labelPaidValue
			// 
			this.labelPaidValue.Location = new System.Drawing.Point(64, 44);
			this.labelPaidValue.Name = "labelPaidValue";
			this.labelPaidValue.Size = new System.Drawing.Size(95, 13);
			this.labelPaidValue.TabIndex = 5;
			this.labelPaidValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelForecastValue
			// 
			this.labelForecastValue.Location = new System.Drawing.Point(64, 24);
			this.labelForecastValue.Name = "labelForecastValue";
			this.labelForecastValue.Size = new System.Drawing.Size(95, 13);
			this.labelForecastValue.TabIndex = 4;
			this.labelForecastValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelTotalValue
			// 
			this.labelTotalValue.Location = new System.Drawing.Point(64, 4);
			this.labelTotalValue.Name = "labelTotalValue";
			this.labelTotalValue.Size = new System.Drawing.Size(95, 13);
			this.labelTotalValue.TabIndex = 3;
			this.labelTotalValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelPaid
			// 
			this.labelPaid.AutoSize = true;
			this.labelPaid.Location = new System.Drawing.Point(4, 44);
			this.labelPaid.Name = "labelPaid";
			this.labelPaid.Size = new System.Drawing.Size(34, 13);
			this.labelPaid.TabIndex = 2;
			this.labelPaid.Text = "Paid: ";
			// 
			// labelForecast
			// 
			this.labelForecast.AutoSize = true;
			this.labelForecast.Location = new System.Drawing.Point(4, 24);
			this.labelForecast.Name = "labelForecast";
			this.labelForecast.Size = new System.Drawing.Size(54, 13);
			this.labelForecast.TabIndex = 1;
			this.labelForecast.Text = "Forecast: ";
			// 
			// labelTotal
			// 
			this.labelTotal.AutoSize = true;
			this.labelTotal.Location = new System.Drawing.Point(4, 4);
			this.labelTotal.Name = "labelTotal";
			this.labelTotal.Size = new System.Drawing.Size(37, 13);
			this.labelTotal.TabIndex = 0;
			this.labelTotal.Text = "Total: ";
			// 
			// labelConfidenceValue
			// 
			this.labelConfidenceValue.Location = new System.Drawing.Point(64, 64);
			this.labelConfidenceValue.Name = "labelConfidenceValue";
			this.labelConfidenceValue.Size = new System.Drawing.Size(95, 13);
			this.labelConfidenceValue.TabIndex = 7;
			this.labelConfidenceValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelConfidence
			// 
			this.labelConfidence.AutoSize = true;
			this.labelConfidence.Location = new System.Drawing.Point(4, 64);
			this.labelConfidence.Name = "labelConfidence";
			this.labelConfidence.Size = new System.Drawing.Size(67, 13);
			this.labelConfidence.TabIndex = 6;
			this.labelConfidence.Text = "Confidence: ";
			// 
			// radioButtonMaxComputingOption
			// 
			this.radioButtonMaxComputingOption.AutoSize = true;
			this.radioButtonMaxComputingOption.Location = new System.Drawing.Point(6, 115);
			this.radioButtonMaxComputingOption.Name = "radioButtonMaxComputingOption";
			this.radioButtonMaxComputingOption.Size = new System.Drawing.Size(45, 17);
			this.radioButtonMaxComputingOption.TabIndex = 3;
			this.radioButtonMaxComputingOption.Text = "Max";
			this.radioButtonMaxComputingOption.UseVisualStyleBackColor = true;
			// 
			// radioButtonMinComputingOption
			// 
			this.radioButtonMinComputingOption.AutoSize = true;
			this.radioButtonMinComputingOption.Location = new System.Drawing.Point(6, 138);
			this.radioButtonMinComputingOption.Name = "radioButtonMinComputingOption";
			this.radioButtonMinComputingOption.Size = new System.Drawing.Size(42, 17);
			this.radioButtonMinComputingOption.TabIndex = 4;
			this.radioButtonMinComputingOption.Text = "Min";
			this.radioButtonMinComputingOption.UseVisualStyleBackColor = true;
			// 
			// comboBoxComputingOption
			// 
			this.comboBoxComputingOption.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxComputingOption.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.comboBoxComputingOption.FormattingEnabled = true;
			this.comboBoxComputingOption.Items.AddRange(new object[] {
            "Per Contract",
            "Total Contract"});
			this.comboBoxComputingOption.Location = new System.Drawing.Point(6, 19);
			this.comboBoxComputingOption.Name = "comboBoxComputingOption";
			this.comboBoxComputingOption.Size = new System.Drawing.Size(134, 21);
			this.comboBoxComputingOption.TabIndex = 5;
			this.comboBoxComputingOption.SelectedIndexChanged += new System.EventHandler(this.comboBoxComputingOption_SelectedIndexChanged);
			// 
			// ForecastForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(904, 521);
			this.Controls.Add(this.panelForecastSummary);
			this.Controls.Add(this.groupBoxContract);
			this.Controls.Add(this.buttonChartForecast);
			this.Controls.Add(this.buttonChartHistogram);
			this.Controls.Add(this.groupBoxComputingOption);
			this.Controls.Add(this.groupBoxUpdate);
			this.Controls.Add(this.buttonExport);
			this.Controls.Add(this.cartesianChart);
			this.MinimumSize = new System.Drawing.Size(920, 560);
			this.Name = "ForecastForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Forecast";
			this.Load += new System.EventHandler(this.ForecastForm_Load);
			this.groupBoxUpdate.ResumeLayout(false);
			this.groupBoxUpdate.PerformLayout();
			this.groupBoxComputingOption.ResumeLayout(false);
			this.groupBoxComputingOption.PerformLayout();
			this.groupBoxContract.ResumeLayout(false);
			this.panelForecastSummary.ResumeLayout(false);
			this.panelForecastSummary.PerformLayout();
			this.ResumeLayout(false);
		}

		private LiveCharts.WinForms.CartesianChart cartesianChart;
		private System.Windows.Forms.Button buttonUpdate;
		private System.Windows.Forms.Button buttonExport;
		private System.Windows.Forms.GroupBox groupBoxUpdate;
		private System.Windows.Forms.Label labelLastUpdateDate;
		private System.Windows.Forms.Label labelLastUpdate;
		private System.Windows.Forms.GroupBox groupBoxComputingOption;
		private System.Windows.Forms.RadioButton radioButtonFiftyFityComputingOption;
		private System.Windows.Forms.RadioButton radioButtonLastContractComputingOption;
		private System.Windows.Forms.RadioButton radioButtonAverageComputingOption;
		private System.Windows.Forms.SaveFileDialog saveFileDialogItems;
		private System.Windows.Forms.Button buttonChartHistogram;
		private System.Windows.Forms.GroupBox groupBoxContract;
		private System.Windows.Forms.Button buttonChartForecast;
		private System.Windows.Forms.ListBox listBoxContracts;
		private System.Windows.Forms.Panel panelForecastSummary;
		private System.Windows.Forms.Label labelTotalValue;
		private System.Windows.Forms.Label labelPaid;
		private System.Windows.Forms.Label labelForecast;
		private System.Windows.Forms.Label labelTotal;
		private System.Windows.Forms.Label labelPaidValue;
		private System.Windows.Forms.Label labelForecastValue;
		private System.Windows.Forms.Label labelConfidenceValue;
		private System.Windows.Forms.Label labelConfidence;
		private System.Windows.Forms.RadioButton radioButtonMinComputingOption;
		private System.Windows.Forms.RadioButton radioButtonMaxComputingOption;
		private System.Windows.Forms.ComboBox comboBoxComputingOption;
	}
}
