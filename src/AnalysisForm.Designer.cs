namespace ELTEMEX
{
    partial class AnalysisForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.comboBoxAnalysisType = new System.Windows.Forms.ComboBox();
            this.cartesianChart = new LiveCharts.WinForms.CartesianChart();
            this.buttonAnalyze = new System.Windows.Forms.Button();
            this.backgroundWorkerAnalyze = new System.ComponentModel.BackgroundWorker();
            this.groupBoxAnalysisType = new System.Windows.Forms.GroupBox();
            this.radioVendor = new System.Windows.Forms.RadioButton();
            this.radioStatistic = new System.Windows.Forms.RadioButton();
            this.radioAnalysis = new System.Windows.Forms.RadioButton();
            this.groupBoxPrimeVendorId = new System.Windows.Forms.GroupBox();
            this.comboBoxPrimeVendorId = new System.Windows.Forms.ComboBox();
            this.groupBoxStatus = new System.Windows.Forms.GroupBox();
            this.comboBoxStatus = new System.Windows.Forms.ComboBox();
            this.groupBoxSumMethod = new System.Windows.Forms.GroupBox();
            this.comboBoxSumMethod = new System.Windows.Forms.ComboBox();
            this.groupBoxAccumulative = new System.Windows.Forms.GroupBox();
            this.checkBoxAccumulativeEnable = new System.Windows.Forms.CheckBox();
            this.groupBoxStartMonth = new System.Windows.Forms.GroupBox();
            this.comboBoxStartMonth = new System.Windows.Forms.ComboBox();
            this.groupBoxCategory = new System.Windows.Forms.GroupBox();
            this.comboBoxCategory = new System.Windows.Forms.ComboBox();
            this.groupBoxCounty = new System.Windows.Forms.GroupBox();
            this.comboBoxCounty = new System.Windows.Forms.ComboBox();
            this.groupBoxContractId = new System.Windows.Forms.GroupBox();
            this.comboBoxContractId = new System.Windows.Forms.ComboBox();
            this.groupBoxItem = new System.Windows.Forms.GroupBox();
            this.comboBoxItem = new System.Windows.Forms.ComboBox();
            this.labelChartTitle = new System.Windows.Forms.Label();
            this.buttonExport = new System.Windows.Forms.Button();
            this.saveFileDialogAnalysis = new System.Windows.Forms.SaveFileDialog();
            this.flowLayoutPanelParameters = new System.Windows.Forms.FlowLayoutPanel();
            this.groupBoxStartAnalysisDate = new System.Windows.Forms.GroupBox();
            this.numericUpDownStartAnalysisYear = new System.Windows.Forms.NumericUpDown();
            this.labelStartAnalysisYear = new System.Windows.Forms.Label();
            this.labelStartAnalysisMonth = new System.Windows.Forms.Label();
            this.numericUpDownStartAnalysisMonth = new System.Windows.Forms.NumericUpDown();
            this.groupBoxEndAnalysisDate = new System.Windows.Forms.GroupBox();
            this.numericUpDownEndAnalysisYear = new System.Windows.Forms.NumericUpDown();
            this.labelEndAnalysisYear = new System.Windows.Forms.Label();
            this.labelEndAnalysisMonth = new System.Windows.Forms.Label();
            this.numericUpDownEndAnalysisMonth = new System.Windows.Forms.NumericUpDown();
            this.groupBoxContractType = new System.Windows.Forms.GroupBox();
            this.comboBoxContractType = new System.Windows.Forms.ComboBox();
            this.groupBoxDivision = new System.Windows.Forms.GroupBox();
            this.comboBoxDivision = new System.Windows.Forms.ComboBox();
            this.groupBoxPayItemFilter = new System.Windows.Forms.GroupBox();
            this.radioButtonNeutralConscious = new System.Windows.Forms.RadioButton();
            this.radioButtonUnmetRaceConscious = new System.Windows.Forms.RadioButton();
            this.radioButtonTotalPayItems = new System.Windows.Forms.RadioButton();
            this.groupBoxDbeVendor = new System.Windows.Forms.GroupBox();
            this.comboBoxDbeVendor = new System.Windows.Forms.ComboBox();
            this.labelRaceConsious = new System.Windows.Forms.Label();
            this.gradientPanelMapScale = new ELTEMEX.Code.Control.GradientPanel();
            this.panelMapScale = new System.Windows.Forms.Panel();
            this.labelMapScaleHigh = new System.Windows.Forms.Label();
            this.labelMapScaleLow = new System.Windows.Forms.Label();
            this.labelMapScaleHighValue = new System.Windows.Forms.Label();
            this.labelMapScaleLowValue = new System.Windows.Forms.Label();
            this.groupBoxAnalysisType.SuspendLayout();
            this.groupBoxPrimeVendorId.SuspendLayout();
            this.groupBoxStatus.SuspendLayout();
            this.groupBoxSumMethod.SuspendLayout();
            this.groupBoxAccumulative.SuspendLayout();
            this.groupBoxStartMonth.SuspendLayout();
            this.groupBoxCategory.SuspendLayout();
            this.groupBoxCounty.SuspendLayout();
            this.groupBoxContractId.SuspendLayout();
            this.groupBoxItem.SuspendLayout();
            this.flowLayoutPanelParameters.SuspendLayout();
            this.groupBoxStartAnalysisDate.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownStartAnalysisYear)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownStartAnalysisMonth)).BeginInit();
            this.groupBoxEndAnalysisDate.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownEndAnalysisYear)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownEndAnalysisMonth)).BeginInit();
            this.groupBoxContractType.SuspendLayout();
            this.groupBoxDivision.SuspendLayout();
            this.groupBoxPayItemFilter.SuspendLayout();
            this.groupBoxDbeVendor.SuspendLayout();
            this.panelMapScale.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBoxAnalysisType
            // 
            this.comboBoxAnalysisType.DropDownWidth = 200;
            this.comboBoxAnalysisType.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.comboBoxAnalysisType.FormattingEnabled = true;
            this.comboBoxAnalysisType.Location = new System.Drawing.Point(6, 82);
            this.comboBoxAnalysisType.Name = "comboBoxAnalysisType";
            this.comboBoxAnalysisType.Size = new System.Drawing.Size(125, 21);
            this.comboBoxAnalysisType.TabIndex = 0;
            this.comboBoxAnalysisType.DropDown += new System.EventHandler(this.comboBoxAnalysisType_DropDown);
            this.comboBoxAnalysisType.SelectedIndexChanged += new System.EventHandler(this.comboBoxAnalysisType_SelectedIndexChanged);
            // 
            // cartesianChart
            // 
            this.cartesianChart.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cartesianChart.Location = new System.Drawing.Point(167, 32);
            this.cartesianChart.Name = "cartesianChart";
            this.cartesianChart.Size = new System.Drawing.Size(605, 517);
            this.cartesianChart.TabIndex = 1;
            this.cartesianChart.Text = "Chart";
            this.cartesianChart.Visible = false;
            // 
            // buttonAnalyze
            // 
            this.buttonAnalyze.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonAnalyze.BackColor = System.Drawing.SystemColors.Window;
            this.buttonAnalyze.FlatAppearance.BorderSize = 0;
            this.buttonAnalyze.FlatAppearance.MouseDownBackColor = System.Drawing.Color.IndianRed;
            this.buttonAnalyze.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightCoral;
            this.buttonAnalyze.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonAnalyze.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonAnalyze.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonAnalyze.Location = new System.Drawing.Point(3, 514);
            this.buttonAnalyze.Name = "buttonAnalyze";
            this.buttonAnalyze.Size = new System.Drawing.Size(137, 39);
            this.buttonAnalyze.TabIndex = 2;
            this.buttonAnalyze.Text = "Analyze";
            this.buttonAnalyze.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.buttonAnalyze.UseVisualStyleBackColor = false;
            this.buttonAnalyze.Click += new System.EventHandler(this.buttonAnalyze_Click);
            // 
            // backgroundWorkerAnalyze
            // 
            this.backgroundWorkerAnalyze.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerAnalyze_DoWork);
            this.backgroundWorkerAnalyze.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerAnalyze_RunWorkerCompleted);
            // 
            // groupBoxAnalysisType
            // 
            this.groupBoxAnalysisType.Controls.Add(this.radioVendor);
            this.groupBoxAnalysisType.Controls.Add(this.radioStatistic);
            this.groupBoxAnalysisType.Controls.Add(this.radioAnalysis);
            this.groupBoxAnalysisType.Controls.Add(this.comboBoxAnalysisType);
            this.groupBoxAnalysisType.Location = new System.Drawing.Point(3, 3);
            this.groupBoxAnalysisType.Name = "groupBoxAnalysisType";
            this.groupBoxAnalysisType.Size = new System.Drawing.Size(137, 111);
            this.groupBoxAnalysisType.TabIndex = 5;
            this.groupBoxAnalysisType.TabStop = false;
            this.groupBoxAnalysisType.Text = "Analysis Type";
            // 
            // radioVendor
            // 
            this.radioVendor.AutoSize = true;
            this.radioVendor.Location = new System.Drawing.Point(13, 59);
            this.radioVendor.Name = "radioVendor";
            this.radioVendor.Size = new System.Drawing.Size(84, 17);
            this.radioVendor.TabIndex = 3;
            this.radioVendor.Text = "DBE Vendor";
            this.radioVendor.UseVisualStyleBackColor = true;
            this.radioVendor.CheckedChanged += new System.EventHandler(this.radioVendor_CheckedChanged);
            // 
            // radioStatistic
            // 
            this.radioStatistic.AutoSize = true;
            this.radioStatistic.Location = new System.Drawing.Point(13, 39);
            this.radioStatistic.Name = "radioStatistic";
            this.radioStatistic.Size = new System.Drawing.Size(62, 17);
            this.radioStatistic.TabIndex = 2;
            this.radioStatistic.Text = "Statistic";
            this.radioStatistic.UseVisualStyleBackColor = true;
            this.radioStatistic.CheckedChanged += new System.EventHandler(this.radioStatistic_CheckedChanged);
            // 
            // radioAnalysis
            // 
            this.radioAnalysis.AutoSize = true;
            this.radioAnalysis.Location = new System.Drawing.Point(13, 19);
            this.radioAnalysis.Name = "radioAnalysis";
            this.radioAnalysis.Size = new System.Drawing.Size(63, 17);
            this.radioAnalysis.TabIndex = 1;
            this.radioAnalysis.Text = "Analysis";
            this.radioAnalysis.UseVisualStyleBackColor = true;
            this.radioAnalysis.CheckedChanged += new System.EventHandler(this.radioAnalysis_CheckedChanged);
            // 
            // groupBoxPrimeVendorId
            // 
            this.groupBoxPrimeVendorId.Controls.Add(this.comboBoxPrimeVendorId);
            this.groupBoxPrimeVendorId.Location = new System.Drawing.Point(3, 407);
            this.groupBoxPrimeVendorId.Name = "groupBoxPrimeVendorId";
            this.groupBoxPrimeVendorId.Size = new System.Drawing.Size(137, 52);
            this.groupBoxPrimeVendorId.TabIndex = 6;
            this.groupBoxPrimeVendorId.TabStop = false;
            this.groupBoxPrimeVendorId.Text = "Prime Vendor ID";
            this.groupBoxPrimeVendorId.Visible = false;
            // 
            // comboBoxPrimeVendorId
            // 
            this.comboBoxPrimeVendorId.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboBoxPrimeVendorId.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBoxPrimeVendorId.DropDownWidth = 125;
            this.comboBoxPrimeVendorId.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.comboBoxPrimeVendorId.FormattingEnabled = true;
            this.comboBoxPrimeVendorId.Location = new System.Drawing.Point(6, 25);
            this.comboBoxPrimeVendorId.Name = "comboBoxPrimeVendorId";
            this.comboBoxPrimeVendorId.Size = new System.Drawing.Size(125, 21);
            this.comboBoxPrimeVendorId.TabIndex = 0;
            this.comboBoxPrimeVendorId.DropDown += new System.EventHandler(this.comboBoxPrimeVendorId_DropDown);
            // 
            // groupBoxStatus
            // 
            this.groupBoxStatus.Controls.Add(this.comboBoxStatus);
            this.groupBoxStatus.Location = new System.Drawing.Point(3, 177);
            this.groupBoxStatus.Name = "groupBoxStatus";
            this.groupBoxStatus.Size = new System.Drawing.Size(137, 53);
            this.groupBoxStatus.TabIndex = 12;
            this.groupBoxStatus.TabStop = false;
            this.groupBoxStatus.Text = "Status Filter";
            // 
            // comboBoxStatus
            // 
            this.comboBoxStatus.DropDownWidth = 125;
            this.comboBoxStatus.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.comboBoxStatus.FormattingEnabled = true;
            this.comboBoxStatus.Location = new System.Drawing.Point(6, 26);
            this.comboBoxStatus.Name = "comboBoxStatus";
            this.comboBoxStatus.Size = new System.Drawing.Size(125, 21);
            this.comboBoxStatus.TabIndex = 0;
            // 
            // groupBoxSumMethod
            // 
            this.groupBoxSumMethod.Controls.Add(this.comboBoxSumMethod);
            this.groupBoxSumMethod.Location = new System.Drawing.Point(3, 236);
            this.groupBoxSumMethod.Name = "groupBoxSumMethod";
            this.groupBoxSumMethod.Size = new System.Drawing.Size(137, 53);
            this.groupBoxSumMethod.TabIndex = 13;
            this.groupBoxSumMethod.TabStop = false;
            this.groupBoxSumMethod.Text = "Sum Method";
            // 
            // comboBoxSumMethod
            // 
            this.comboBoxSumMethod.DropDownWidth = 125;
            this.comboBoxSumMethod.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.comboBoxSumMethod.FormattingEnabled = true;
            this.comboBoxSumMethod.Location = new System.Drawing.Point(6, 26);
            this.comboBoxSumMethod.Name = "comboBoxSumMethod";
            this.comboBoxSumMethod.Size = new System.Drawing.Size(125, 21);
            this.comboBoxSumMethod.TabIndex = 0;
            // 
            // groupBoxAccumulative
            // 
            this.groupBoxAccumulative.Controls.Add(this.checkBoxAccumulativeEnable);
            this.groupBoxAccumulative.Location = new System.Drawing.Point(3, 295);
            this.groupBoxAccumulative.Name = "groupBoxAccumulative";
            this.groupBoxAccumulative.Size = new System.Drawing.Size(137, 47);
            this.groupBoxAccumulative.TabIndex = 11;
            this.groupBoxAccumulative.TabStop = false;
            this.groupBoxAccumulative.Text = "Accumulative";
            // 
            // checkBoxAccumulativeEnable
            // 
            this.checkBoxAccumulativeEnable.AutoSize = true;
            this.checkBoxAccumulativeEnable.Location = new System.Drawing.Point(9, 22);
            this.checkBoxAccumulativeEnable.Name = "checkBoxAccumulativeEnable";
            this.checkBoxAccumulativeEnable.Size = new System.Drawing.Size(59, 17);
            this.checkBoxAccumulativeEnable.TabIndex = 10;
            this.checkBoxAccumulativeEnable.Text = "Enable";
            this.checkBoxAccumulativeEnable.UseVisualStyleBackColor = true;
            this.checkBoxAccumulativeEnable.CheckedChanged += new System.EventHandler(this.checkBoxAccumulativeEnable_CheckedChanged);
            // 
            // groupBoxStartMonth
            // 
            this.groupBoxStartMonth.Controls.Add(this.comboBoxStartMonth);
            this.groupBoxStartMonth.Location = new System.Drawing.Point(3, 348);
            this.groupBoxStartMonth.Name = "groupBoxStartMonth";
            this.groupBoxStartMonth.Size = new System.Drawing.Size(137, 53);
            this.groupBoxStartMonth.TabIndex = 13;
            this.groupBoxStartMonth.TabStop = false;
            this.groupBoxStartMonth.Text = "Start Month";
            this.groupBoxStartMonth.Visible = false;
            // 
            // comboBoxStartMonth
            // 
            this.comboBoxStartMonth.DropDownWidth = 125;
            this.comboBoxStartMonth.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.comboBoxStartMonth.FormattingEnabled = true;
            this.comboBoxStartMonth.Location = new System.Drawing.Point(6, 26);
            this.comboBoxStartMonth.Name = "comboBoxStartMonth";
            this.comboBoxStartMonth.Size = new System.Drawing.Size(125, 21);
            this.comboBoxStartMonth.TabIndex = 0;
            // 
            // groupBoxCategory
            // 
            this.groupBoxCategory.Controls.Add(this.comboBoxCategory);
            this.groupBoxCategory.Location = new System.Drawing.Point(3, 465);
            this.groupBoxCategory.Name = "groupBoxCategory";
            this.groupBoxCategory.Size = new System.Drawing.Size(137, 53);
            this.groupBoxCategory.TabIndex = 8;
            this.groupBoxCategory.TabStop = false;
            this.groupBoxCategory.Text = "Category";
            this.groupBoxCategory.Visible = false;
            // 
            // comboBoxCategory
            // 
            this.comboBoxCategory.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboBoxCategory.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBoxCategory.DropDownWidth = 125;
            this.comboBoxCategory.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.comboBoxCategory.FormattingEnabled = true;
            this.comboBoxCategory.Location = new System.Drawing.Point(6, 26);
            this.comboBoxCategory.Name = "comboBoxCategory";
            this.comboBoxCategory.Size = new System.Drawing.Size(125, 21);
            this.comboBoxCategory.TabIndex = 0;
            this.comboBoxCategory.DropDown += new System.EventHandler(this.comboBoxCategory_DropDown);
            // 
            // groupBoxCounty
            // 
            this.groupBoxCounty.Controls.Add(this.comboBoxCounty);
            this.groupBoxCounty.Location = new System.Drawing.Point(3, 583);
            this.groupBoxCounty.Name = "groupBoxCounty";
            this.groupBoxCounty.Size = new System.Drawing.Size(137, 53);
            this.groupBoxCounty.TabIndex = 9;
            this.groupBoxCounty.TabStop = false;
            this.groupBoxCounty.Text = "County";
            this.groupBoxCounty.Visible = false;
            // 
            // comboBoxCounty
            // 
            this.comboBoxCounty.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboBoxCounty.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBoxCounty.DropDownWidth = 125;
            this.comboBoxCounty.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.comboBoxCounty.FormattingEnabled = true;
            this.comboBoxCounty.Location = new System.Drawing.Point(6, 26);
            this.comboBoxCounty.Name = "comboBoxCounty";
            this.comboBoxCounty.Size = new System.Drawing.Size(125, 21);
            this.comboBoxCounty.TabIndex = 0;
            this.comboBoxCounty.DropDown += new System.EventHandler(this.comboBoxCounty_DropDown);
            // 
            // groupBoxContractId
            // 
            this.groupBoxContractId.Controls.Add(this.comboBoxContractId);
            this.groupBoxContractId.Location = new System.Drawing.Point(3, 701);
            this.groupBoxContractId.Name = "groupBoxContractId";
            this.groupBoxContractId.Size = new System.Drawing.Size(137, 53);
            this.groupBoxContractId.TabIndex = 14;
            this.groupBoxContractId.TabStop = false;
            this.groupBoxContractId.Text = "Contract ID";
            this.groupBoxContractId.Visible = false;
            // 
            // comboBoxContractId
            // 
            this.comboBoxContractId.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboBoxContractId.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBoxContractId.DropDownWidth = 125;
            this.comboBoxContractId.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.comboBoxContractId.FormattingEnabled = true;
            this.comboBoxContractId.Location = new System.Drawing.Point(6, 26);
            this.comboBoxContractId.Name = "comboBoxContractId";
            this.comboBoxContractId.Size = new System.Drawing.Size(125, 21);
            this.comboBoxContractId.TabIndex = 0;
            this.comboBoxContractId.SelectedIndexChanged += new System.EventHandler(this.comboBoxContractId_SelectedIndexChanged);
            // 
            // groupBoxItem
            // 
            this.groupBoxItem.Controls.Add(this.comboBoxItem);
            this.groupBoxItem.Location = new System.Drawing.Point(3, 760);
            this.groupBoxItem.Name = "groupBoxItem";
            this.groupBoxItem.Size = new System.Drawing.Size(137, 53);
            this.groupBoxItem.TabIndex = 15;
            this.groupBoxItem.TabStop = false;
            this.groupBoxItem.Text = "Item";
            this.groupBoxItem.Visible = false;
            // 
            // comboBoxItem
            // 
            this.comboBoxItem.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboBoxItem.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBoxItem.DropDownWidth = 125;
            this.comboBoxItem.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.comboBoxItem.FormattingEnabled = true;
            this.comboBoxItem.Location = new System.Drawing.Point(6, 26);
            this.comboBoxItem.Name = "comboBoxItem";
            this.comboBoxItem.Size = new System.Drawing.Size(125, 21);
            this.comboBoxItem.TabIndex = 0;
            this.comboBoxItem.DropDown += new System.EventHandler(this.comboBoxItem_DropDown);
            // 
            // labelChartTitle
            // 
            this.labelChartTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelChartTitle.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.labelChartTitle.Location = new System.Drawing.Point(167, 3);
            this.labelChartTitle.Name = "labelChartTitle";
            this.labelChartTitle.Size = new System.Drawing.Size(571, 13);
            this.labelChartTitle.TabIndex = 8;
            this.labelChartTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // buttonExport
            // 
            this.buttonExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonExport.BackColor = System.Drawing.SystemColors.Control;
            this.buttonExport.FlatAppearance.BorderSize = 0;
            this.buttonExport.FlatAppearance.MouseDownBackColor = System.Drawing.Color.IndianRed;
            this.buttonExport.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightCoral;
            this.buttonExport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonExport.Image = global::ELTEMEX.Properties.Resources.export;
            this.buttonExport.Location = new System.Drawing.Point(744, 3);
            this.buttonExport.Name = "buttonExport";
            this.buttonExport.Size = new System.Drawing.Size(28, 23);
            this.buttonExport.TabIndex = 23;
            this.buttonExport.UseVisualStyleBackColor = false;
            this.buttonExport.Click += new System.EventHandler(this.buttonExport_Click);
            // 
            // saveFileDialogAnalysis
            // 
            this.saveFileDialogAnalysis.DefaultExt = "csv";
            this.saveFileDialogAnalysis.Filter = "Comma delimited |*.csv|Excel file |*.xlsx|PNG |*.png";
            // 
            // flowLayoutPanelParameters
            // 
            this.flowLayoutPanelParameters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.flowLayoutPanelParameters.AutoScroll = true;
            this.flowLayoutPanelParameters.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanelParameters.Controls.Add(this.groupBoxStartAnalysisDate);
            this.flowLayoutPanelParameters.Controls.Add(this.groupBoxEndAnalysisDate);
            this.flowLayoutPanelParameters.Controls.Add(this.groupBoxStatus);
            this.flowLayoutPanelParameters.Controls.Add(this.groupBoxSumMethod);
            this.flowLayoutPanelParameters.Controls.Add(this.groupBoxAccumulative);
            this.flowLayoutPanelParameters.Controls.Add(this.groupBoxStartMonth);
            this.flowLayoutPanelParameters.Controls.Add(this.groupBoxPrimeVendorId);
            this.flowLayoutPanelParameters.Controls.Add(this.groupBoxCategory);
            this.flowLayoutPanelParameters.Controls.Add(this.groupBoxContractType);
            this.flowLayoutPanelParameters.Controls.Add(this.groupBoxCounty);
            this.flowLayoutPanelParameters.Controls.Add(this.groupBoxDivision);
            this.flowLayoutPanelParameters.Controls.Add(this.groupBoxContractId);
            this.flowLayoutPanelParameters.Controls.Add(this.groupBoxItem);
            this.flowLayoutPanelParameters.Controls.Add(this.groupBoxPayItemFilter);
            this.flowLayoutPanelParameters.Controls.Add(this.groupBoxDbeVendor);
            this.flowLayoutPanelParameters.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanelParameters.Location = new System.Drawing.Point(0, 120);
            this.flowLayoutPanelParameters.Name = "flowLayoutPanelParameters";
            this.flowLayoutPanelParameters.Size = new System.Drawing.Size(160, 383);
            this.flowLayoutPanelParameters.TabIndex = 25;
            this.flowLayoutPanelParameters.WrapContents = false;
            // 
            // groupBoxStartAnalysisDate
            // 
            this.groupBoxStartAnalysisDate.Controls.Add(this.numericUpDownStartAnalysisYear);
            this.groupBoxStartAnalysisDate.Controls.Add(this.labelStartAnalysisYear);
            this.groupBoxStartAnalysisDate.Controls.Add(this.labelStartAnalysisMonth);
            this.groupBoxStartAnalysisDate.Controls.Add(this.numericUpDownStartAnalysisMonth);
            this.groupBoxStartAnalysisDate.Location = new System.Drawing.Point(3, 3);
            this.groupBoxStartAnalysisDate.Name = "groupBoxStartAnalysisDate";
            this.groupBoxStartAnalysisDate.Size = new System.Drawing.Size(137, 81);
            this.groupBoxStartAnalysisDate.TabIndex = 26;
            this.groupBoxStartAnalysisDate.TabStop = false;
            this.groupBoxStartAnalysisDate.Text = "Start Analysis Date";
            // 
            // numericUpDownStartAnalysisYear
            // 
            this.numericUpDownStartAnalysisYear.Location = new System.Drawing.Point(62, 55);
            this.numericUpDownStartAnalysisYear.Maximum = new decimal(new int[] {
            2999,
            0,
            0,
            0});
            this.numericUpDownStartAnalysisYear.Minimum = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.numericUpDownStartAnalysisYear.Name = "numericUpDownStartAnalysisYear";
            this.numericUpDownStartAnalysisYear.Size = new System.Drawing.Size(69, 20);
            this.numericUpDownStartAnalysisYear.TabIndex = 3;
            this.numericUpDownStartAnalysisYear.Value = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            // 
            // labelStartAnalysisYear
            // 
            this.labelStartAnalysisYear.AutoSize = true;
            this.labelStartAnalysisYear.Location = new System.Drawing.Point(10, 57);
            this.labelStartAnalysisYear.Name = "labelStartAnalysisYear";
            this.labelStartAnalysisYear.Size = new System.Drawing.Size(29, 13);
            this.labelStartAnalysisYear.TabIndex = 2;
            this.labelStartAnalysisYear.Text = "Year";
            // 
            // labelStartAnalysisMonth
            // 
            this.labelStartAnalysisMonth.AutoSize = true;
            this.labelStartAnalysisMonth.Location = new System.Drawing.Point(10, 29);
            this.labelStartAnalysisMonth.Name = "labelStartAnalysisMonth";
            this.labelStartAnalysisMonth.Size = new System.Drawing.Size(37, 13);
            this.labelStartAnalysisMonth.TabIndex = 1;
            this.labelStartAnalysisMonth.Text = "Month";
            // 
            // numericUpDownStartAnalysisMonth
            // 
            this.numericUpDownStartAnalysisMonth.Location = new System.Drawing.Point(62, 27);
            this.numericUpDownStartAnalysisMonth.Maximum = new decimal(new int[] {
            12,
            0,
            0,
            0});
            this.numericUpDownStartAnalysisMonth.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownStartAnalysisMonth.Name = "numericUpDownStartAnalysisMonth";
            this.numericUpDownStartAnalysisMonth.Size = new System.Drawing.Size(69, 20);
            this.numericUpDownStartAnalysisMonth.TabIndex = 0;
            this.numericUpDownStartAnalysisMonth.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // groupBoxEndAnalysisDate
            // 
            this.groupBoxEndAnalysisDate.Controls.Add(this.numericUpDownEndAnalysisYear);
            this.groupBoxEndAnalysisDate.Controls.Add(this.labelEndAnalysisYear);
            this.groupBoxEndAnalysisDate.Controls.Add(this.labelEndAnalysisMonth);
            this.groupBoxEndAnalysisDate.Controls.Add(this.numericUpDownEndAnalysisMonth);
            this.groupBoxEndAnalysisDate.Location = new System.Drawing.Point(3, 90);
            this.groupBoxEndAnalysisDate.Name = "groupBoxEndAnalysisDate";
            this.groupBoxEndAnalysisDate.Size = new System.Drawing.Size(137, 81);
            this.groupBoxEndAnalysisDate.TabIndex = 27;
            this.groupBoxEndAnalysisDate.TabStop = false;
            this.groupBoxEndAnalysisDate.Text = "End Analysis Date";
            // 
            // numericUpDownEndAnalysisYear
            // 
            this.numericUpDownEndAnalysisYear.Location = new System.Drawing.Point(62, 55);
            this.numericUpDownEndAnalysisYear.Maximum = new decimal(new int[] {
            2999,
            0,
            0,
            0});
            this.numericUpDownEndAnalysisYear.Minimum = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.numericUpDownEndAnalysisYear.Name = "numericUpDownEndAnalysisYear";
            this.numericUpDownEndAnalysisYear.Size = new System.Drawing.Size(69, 20);
            this.numericUpDownEndAnalysisYear.TabIndex = 3;
            this.numericUpDownEndAnalysisYear.Value = new decimal(new int[] {
            2999,
            0,
            0,
            0});
            // 
            // labelEndAnalysisYear
            // 
            this.labelEndAnalysisYear.AutoSize = true;
            this.labelEndAnalysisYear.Location = new System.Drawing.Point(10, 57);
            this.labelEndAnalysisYear.Name = "labelEndAnalysisYear";
            this.labelEndAnalysisYear.Size = new System.Drawing.Size(29, 13);
            this.labelEndAnalysisYear.TabIndex = 2;
            this.labelEndAnalysisYear.Text = "Year";
            // 
            // labelEndAnalysisMonth
            // 
            this.labelEndAnalysisMonth.AutoSize = true;
            this.labelEndAnalysisMonth.Location = new System.Drawing.Point(10, 29);
            this.labelEndAnalysisMonth.Name = "labelEndAnalysisMonth";
            this.labelEndAnalysisMonth.Size = new System.Drawing.Size(37, 13);
            this.labelEndAnalysisMonth.TabIndex = 1;
            this.labelEndAnalysisMonth.Text = "Month";
            // 
            // numericUpDownEndAnalysisMonth
            // 
            this.numericUpDownEndAnalysisMonth.Location = new System.Drawing.Point(62, 27);
            this.numericUpDownEndAnalysisMonth.Maximum = new decimal(new int[] {
            12,
            0,
            0,
            0});
            this.numericUpDownEndAnalysisMonth.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownEndAnalysisMonth.Name = "numericUpDownEndAnalysisMonth";
            this.numericUpDownEndAnalysisMonth.Size = new System.Drawing.Size(69, 20);
            this.numericUpDownEndAnalysisMonth.TabIndex = 0;
            this.numericUpDownEndAnalysisMonth.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // groupBoxContractType
            // 
            this.groupBoxContractType.Controls.Add(this.comboBoxContractType);
            this.groupBoxContractType.Location = new System.Drawing.Point(3, 524);
            this.groupBoxContractType.Name = "groupBoxContractType";
            this.groupBoxContractType.Size = new System.Drawing.Size(137, 53);
            this.groupBoxContractType.TabIndex = 26;
            this.groupBoxContractType.TabStop = false;
            this.groupBoxContractType.Text = "Contract Type";
            this.groupBoxContractType.Visible = false;
            // 
            // comboBoxContractType
            // 
            this.comboBoxContractType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboBoxContractType.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBoxContractType.DropDownWidth = 125;
            this.comboBoxContractType.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.comboBoxContractType.FormattingEnabled = true;
            this.comboBoxContractType.Location = new System.Drawing.Point(6, 26);
            this.comboBoxContractType.Name = "comboBoxContractType";
            this.comboBoxContractType.Size = new System.Drawing.Size(125, 21);
            this.comboBoxContractType.TabIndex = 0;
            this.comboBoxContractType.DropDown += new System.EventHandler(this.comboBoxContractType_DropDown);
            // 
            // groupBoxDivision
            // 
            this.groupBoxDivision.Controls.Add(this.comboBoxDivision);
            this.groupBoxDivision.Location = new System.Drawing.Point(3, 642);
            this.groupBoxDivision.Name = "groupBoxDivision";
            this.groupBoxDivision.Size = new System.Drawing.Size(137, 53);
            this.groupBoxDivision.TabIndex = 26;
            this.groupBoxDivision.TabStop = false;
            this.groupBoxDivision.Text = "Division";
            this.groupBoxDivision.Visible = false;
            // 
            // comboBoxDivision
            // 
            this.comboBoxDivision.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboBoxDivision.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBoxDivision.DropDownWidth = 125;
            this.comboBoxDivision.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.comboBoxDivision.FormattingEnabled = true;
            this.comboBoxDivision.Location = new System.Drawing.Point(6, 26);
            this.comboBoxDivision.Name = "comboBoxDivision";
            this.comboBoxDivision.Size = new System.Drawing.Size(125, 21);
            this.comboBoxDivision.TabIndex = 0;
            // 
            // groupBoxPayItemFilter
            // 
            this.groupBoxPayItemFilter.Controls.Add(this.radioButtonNeutralConscious);
            this.groupBoxPayItemFilter.Controls.Add(this.radioButtonUnmetRaceConscious);
            this.groupBoxPayItemFilter.Controls.Add(this.radioButtonTotalPayItems);
            this.groupBoxPayItemFilter.Location = new System.Drawing.Point(3, 819);
            this.groupBoxPayItemFilter.Name = "groupBoxPayItemFilter";
            this.groupBoxPayItemFilter.Size = new System.Drawing.Size(137, 83);
            this.groupBoxPayItemFilter.TabIndex = 28;
            this.groupBoxPayItemFilter.TabStop = false;
            this.groupBoxPayItemFilter.Text = "Filter";
            this.groupBoxPayItemFilter.Visible = false;
            // 
            // radioButtonNeutralConscious
            // 
            this.radioButtonNeutralConscious.AutoSize = true;
            this.radioButtonNeutralConscious.Location = new System.Drawing.Point(5, 59);
            this.radioButtonNeutralConscious.Name = "radioButtonNeutralConscious";
            this.radioButtonNeutralConscious.Size = new System.Drawing.Size(111, 17);
            this.radioButtonNeutralConscious.TabIndex = 3;
            this.radioButtonNeutralConscious.Text = "Neutral Conscious";
            this.radioButtonNeutralConscious.UseVisualStyleBackColor = true;
            // 
            // radioButtonUnmetRaceConscious
            // 
            this.radioButtonUnmetRaceConscious.AutoSize = true;
            this.radioButtonUnmetRaceConscious.Location = new System.Drawing.Point(5, 39);
            this.radioButtonUnmetRaceConscious.Name = "radioButtonUnmetRaceConscious";
            this.radioButtonUnmetRaceConscious.Size = new System.Drawing.Size(137, 17);
            this.radioButtonUnmetRaceConscious.TabIndex = 2;
            this.radioButtonUnmetRaceConscious.Text = "Unmet Race Conscious";
            this.radioButtonUnmetRaceConscious.UseVisualStyleBackColor = true;
            // 
            // radioButtonTotalPayItems
            // 
            this.radioButtonTotalPayItems.AutoSize = true;
            this.radioButtonTotalPayItems.Checked = true;
            this.radioButtonTotalPayItems.Location = new System.Drawing.Point(5, 19);
            this.radioButtonTotalPayItems.Name = "radioButtonTotalPayItems";
            this.radioButtonTotalPayItems.Size = new System.Drawing.Size(98, 17);
            this.radioButtonTotalPayItems.TabIndex = 1;
            this.radioButtonTotalPayItems.TabStop = true;
            this.radioButtonTotalPayItems.Text = "Total Pay Items";
            this.radioButtonTotalPayItems.UseVisualStyleBackColor = true;
            // 
            // groupBoxDbeVendor
            // 
            this.groupBoxDbeVendor.Controls.Add(this.comboBoxDbeVendor);
            this.groupBoxDbeVendor.Location = new System.Drawing.Point(3, 908);
            this.groupBoxDbeVendor.Name = "groupBoxDbeVendor";
            this.groupBoxDbeVendor.Size = new System.Drawing.Size(137, 52);
            this.groupBoxDbeVendor.TabIndex = 26;
            this.groupBoxDbeVendor.TabStop = false;
            this.groupBoxDbeVendor.Text = "DBE Vendor ID";
            this.groupBoxDbeVendor.Visible = false;
            // 
            // comboBoxDbeVendor
            // 
            this.comboBoxDbeVendor.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboBoxDbeVendor.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBoxDbeVendor.DropDownWidth = 125;
            this.comboBoxDbeVendor.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.comboBoxDbeVendor.FormattingEnabled = true;
            this.comboBoxDbeVendor.Location = new System.Drawing.Point(6, 25);
            this.comboBoxDbeVendor.Name = "comboBoxDbeVendor";
            this.comboBoxDbeVendor.Size = new System.Drawing.Size(125, 21);
            this.comboBoxDbeVendor.TabIndex = 0;
            this.comboBoxDbeVendor.DropDown += new System.EventHandler(this.comboBoxDbeVendor_DropDown);
            // 
            // labelRaceConsious
            // 
            this.labelRaceConsious.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelRaceConsious.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.labelRaceConsious.Location = new System.Drawing.Point(167, 16);
            this.labelRaceConsious.Name = "labelRaceConsious";
            this.labelRaceConsious.Size = new System.Drawing.Size(571, 13);
            this.labelRaceConsious.TabIndex = 26;
            this.labelRaceConsious.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // gradientPanelMapScale
            // 
            this.gradientPanelMapScale.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.gradientPanelMapScale.Angle = 270F;
            this.gradientPanelMapScale.BottomColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(41)))), ((int)(((byte)(41)))));
            this.gradientPanelMapScale.Location = new System.Drawing.Point(27, 22);
            this.gradientPanelMapScale.Name = "gradientPanelMapScale";
            this.gradientPanelMapScale.Size = new System.Drawing.Size(23, 145);
            this.gradientPanelMapScale.TabIndex = 27;
            this.gradientPanelMapScale.TopColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(41)))));
            // 
            // panelMapScale
            // 
            this.panelMapScale.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.panelMapScale.Controls.Add(this.labelMapScaleLowValue);
            this.panelMapScale.Controls.Add(this.labelMapScaleHighValue);
            this.panelMapScale.Controls.Add(this.labelMapScaleHigh);
            this.panelMapScale.Controls.Add(this.labelMapScaleLow);
            this.panelMapScale.Controls.Add(this.gradientPanelMapScale);
            this.panelMapScale.Location = new System.Drawing.Point(686, 169);
            this.panelMapScale.Name = "panelMapScale";
            this.panelMapScale.Size = new System.Drawing.Size(86, 191);
            this.panelMapScale.TabIndex = 28;
            this.panelMapScale.Visible = false;
            // 
            // labelMapScaleHigh
            // 
            this.labelMapScaleHigh.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.labelMapScaleHigh.AutoSize = true;
            this.labelMapScaleHigh.Location = new System.Drawing.Point(56, 22);
            this.labelMapScaleHigh.Name = "labelMapScaleHigh";
            this.labelMapScaleHigh.Size = new System.Drawing.Size(29, 13);
            this.labelMapScaleHigh.TabIndex = 29;
            this.labelMapScaleHigh.Text = "High";
            // 
            // labelMapScaleLow
            // 
            this.labelMapScaleLow.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.labelMapScaleLow.AutoSize = true;
            this.labelMapScaleLow.Location = new System.Drawing.Point(56, 154);
            this.labelMapScaleLow.Name = "labelMapScaleLow";
            this.labelMapScaleLow.Size = new System.Drawing.Size(27, 13);
            this.labelMapScaleLow.TabIndex = 28;
            this.labelMapScaleLow.Text = "Low";
            // 
            // labelMapScaleHighValue
            // 
            this.labelMapScaleHighValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelMapScaleHighValue.Location = new System.Drawing.Point(3, 5);
            this.labelMapScaleHighValue.Name = "labelMapScaleHighValue";
            this.labelMapScaleHighValue.Size = new System.Drawing.Size(80, 14);
            this.labelMapScaleHighValue.TabIndex = 30;
            this.labelMapScaleHighValue.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelMapScaleLowValue
            // 
            this.labelMapScaleLowValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelMapScaleLowValue.Location = new System.Drawing.Point(3, 170);
            this.labelMapScaleLowValue.Name = "labelMapScaleLowValue";
            this.labelMapScaleLowValue.Size = new System.Drawing.Size(80, 14);
            this.labelMapScaleLowValue.TabIndex = 31;
            this.labelMapScaleLowValue.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // AnalysisForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(784, 561);
            this.Controls.Add(this.panelMapScale);
            this.Controls.Add(this.labelRaceConsious);
            this.Controls.Add(this.groupBoxAnalysisType);
            this.Controls.Add(this.flowLayoutPanelParameters);
            this.Controls.Add(this.buttonExport);
            this.Controls.Add(this.labelChartTitle);
            this.Controls.Add(this.cartesianChart);
            this.Controls.Add(this.buttonAnalyze);
            this.MinimumSize = new System.Drawing.Size(600, 400);
            this.Name = "AnalysisForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Analysis";
            this.Load += new System.EventHandler(this.AnalysisForm_Load);
            this.groupBoxAnalysisType.ResumeLayout(false);
            this.groupBoxAnalysisType.PerformLayout();
            this.groupBoxPrimeVendorId.ResumeLayout(false);
            this.groupBoxStatus.ResumeLayout(false);
            this.groupBoxSumMethod.ResumeLayout(false);
            this.groupBoxAccumulative.ResumeLayout(false);
            this.groupBoxAccumulative.PerformLayout();
            this.groupBoxStartMonth.ResumeLayout(false);
            this.groupBoxCategory.ResumeLayout(false);
            this.groupBoxCounty.ResumeLayout(false);
            this.groupBoxContractId.ResumeLayout(false);
            this.groupBoxItem.ResumeLayout(false);
            this.flowLayoutPanelParameters.ResumeLayout(false);
            this.groupBoxStartAnalysisDate.ResumeLayout(false);
            this.groupBoxStartAnalysisDate.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownStartAnalysisYear)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownStartAnalysisMonth)).EndInit();
            this.groupBoxEndAnalysisDate.ResumeLayout(false);
            this.groupBoxEndAnalysisDate.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownEndAnalysisYear)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownEndAnalysisMonth)).EndInit();
            this.groupBoxContractType.ResumeLayout(false);
            this.groupBoxDivision.ResumeLayout(false);
            this.groupBoxPayItemFilter.ResumeLayout(false);
            this.groupBoxPayItemFilter.PerformLayout();
            this.groupBoxDbeVendor.ResumeLayout(false);
            this.panelMapScale.ResumeLayout(false);
            this.panelMapScale.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ComboBox comboBoxAnalysisType;
        private LiveCharts.WinForms.CartesianChart cartesianChart;
        private System.Windows.Forms.Button buttonAnalyze;
        private System.ComponentModel.BackgroundWorker backgroundWorkerAnalyze;
        private System.Windows.Forms.GroupBox groupBoxAnalysisType;
        private System.Windows.Forms.GroupBox groupBoxPrimeVendorId;
        private System.Windows.Forms.ComboBox comboBoxPrimeVendorId;
        private System.Windows.Forms.GroupBox groupBoxCategory;
        private System.Windows.Forms.ComboBox comboBoxCategory;
        private System.Windows.Forms.GroupBox groupBoxCounty;
        private System.Windows.Forms.ComboBox comboBoxCounty;
        private System.Windows.Forms.GroupBox groupBoxAccumulative;
        private System.Windows.Forms.CheckBox checkBoxAccumulativeEnable;
        private System.Windows.Forms.GroupBox groupBoxStatus;
        private System.Windows.Forms.ComboBox comboBoxStatus;
        private System.Windows.Forms.GroupBox groupBoxStartMonth;
        private System.Windows.Forms.ComboBox comboBoxStartMonth;
        private System.Windows.Forms.Label labelChartTitle;
        private System.Windows.Forms.GroupBox groupBoxContractId;
        private System.Windows.Forms.ComboBox comboBoxContractId;
        private System.Windows.Forms.GroupBox groupBoxItem;
        private System.Windows.Forms.ComboBox comboBoxItem;
        private System.Windows.Forms.GroupBox groupBoxSumMethod;
        private System.Windows.Forms.ComboBox comboBoxSumMethod;
        private System.Windows.Forms.Button buttonExport;
        private System.Windows.Forms.SaveFileDialog saveFileDialogAnalysis;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelParameters;
        private System.Windows.Forms.GroupBox groupBoxContractType;
        private System.Windows.Forms.ComboBox comboBoxContractType;
        private System.Windows.Forms.GroupBox groupBoxDbeVendor;
        private System.Windows.Forms.ComboBox comboBoxDbeVendor;
        private System.Windows.Forms.GroupBox groupBoxStartAnalysisDate;
        private System.Windows.Forms.NumericUpDown numericUpDownStartAnalysisYear;
        private System.Windows.Forms.Label labelStartAnalysisYear;
        private System.Windows.Forms.Label labelStartAnalysisMonth;
        private System.Windows.Forms.NumericUpDown numericUpDownStartAnalysisMonth;
        private System.Windows.Forms.GroupBox groupBoxEndAnalysisDate;
        private System.Windows.Forms.NumericUpDown numericUpDownEndAnalysisYear;
        private System.Windows.Forms.Label labelEndAnalysisYear;
        private System.Windows.Forms.Label labelEndAnalysisMonth;
        private System.Windows.Forms.NumericUpDown numericUpDownEndAnalysisMonth;
        private System.Windows.Forms.GroupBox groupBoxDivision;
        private System.Windows.Forms.ComboBox comboBoxDivision;
        private System.Windows.Forms.RadioButton radioVendor;
        private System.Windows.Forms.RadioButton radioStatistic;
        private System.Windows.Forms.RadioButton radioAnalysis;
        private System.Windows.Forms.Label labelRaceConsious;
        private System.Windows.Forms.GroupBox groupBoxPayItemFilter;
        private System.Windows.Forms.RadioButton radioButtonNeutralConscious;
        private System.Windows.Forms.RadioButton radioButtonUnmetRaceConscious;
        private System.Windows.Forms.RadioButton radioButtonTotalPayItems;
        private ELTEMEX.Code.Control.GradientPanel gradientPanelMapScale;
        private System.Windows.Forms.Panel panelMapScale;
        private System.Windows.Forms.Label labelMapScaleHigh;
        private System.Windows.Forms.Label labelMapScaleLow;
        private System.Windows.Forms.Label labelMapScaleLowValue;
        private System.Windows.Forms.Label labelMapScaleHighValue;
    }
}
