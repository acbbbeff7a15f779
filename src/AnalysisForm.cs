/*
 * Lets the user choose an analysis and its filters, runs it on a BackgroundWorker through
 * AnalysisHelper, and draws the result in one of four LiveCharts views. On load, the first
 * callback given to the Loader fetches the lookup lists into an array, and the second binds them
 * to the combo boxes and sets the default dates. The radio buttons choose which analysis list
 * fills comboBoxAnalysisType, and each choice shows or hides the filter group boxes. Analyze
 * copies every control value into the one shared AnalysisHelper before starting the worker, and
 * the completion handler reads that helper's Result to pick a chart. Export and map clicks read
 * the same Result afterwards.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Func = System.Func<object, object>;
using LiveCharts.Wpf;
using LiveCharts.WinForms;
using LiveCharts;
using LiveCharts.Maps;
using System.Windows.Media;
using ELTEMEX.Code.Control;
using MongoDB.Driver;

namespace ELTEMEX
{
    /// <summary>
    /// Analysis report form
    /// </summary>
    public partial class AnalysisForm : Form
    {
        /// <summary>
        /// Database handle set inside the Load callbacks. It is used later for the first start date
        /// and for the item list of each contract.
        /// </summary>
        private IMongoDatabase _database;
        /// <summary>
        /// Created in the constructor with this form. It is used once, in Load, to run the initial
        /// data fetch.
        /// </summary>
        private Loader _loader;
        /// <summary>
        /// Holds the analysis inputs, which buttonAnalyze_Click sets, and the Result, which the
        /// completion handler, export and map clicks read. One instance serves every run.
        /// </summary>
        private AnalysisHelper _analysisHelper;
        /// <summary>
        /// Lists of analysis types keyed by the radio buttons' Text ("Analysis", "Statistic", "DBE
        /// Vendor"). Renaming a radio button's Text without changing the keys makes the dictionary
        /// indexer throw KeyNotFoundException.
        /// </summary>
        private Dictionary<string, List<AnalysisType>> _analysisCategories;
        /// <summary>
        /// Maps each category group number to its description. The category combo is built from
        /// this dictionary in its enumeration order, and ElementAt(SelectedIndex) later maps the
        /// chosen row back to its key. Both steps rely on that order staying the same.
        /// </summary>
        private Dictionary<int, string> _categoryGroup;
        /// <summary>
        /// This control and the next two are built in code rather than in the designer. Each is
        /// added to Controls only when a result of its kind is shown, and removed again at the
        /// start of the next analysis.
        /// </summary>
        private LiveCharts.WinForms.SolidGauge _solidGauge;
        private LiveCharts.WinForms.PieChart _pieChart;
        private LiveCharts.WinForms.GeoMap _geoMap;
        /// <summary>
        /// the initial method of analysis form
        /// </summary>
        public AnalysisForm()
        {
            // Designer controls must exist before anything below touches the form.
            InitializeComponent();
            _loader = new Loader(this);

            // The window opens at half the primary screen's size. For example, a 1920x1080 screen
            // gives 960x540.
            int width = Screen.PrimaryScreen.Bounds.Width;
            int height = Screen.PrimaryScreen.Bounds.Height;
            this.Size = new System.Drawing.Size(width / 2, height / 2);
        }

        /// <summary>
        /// the load method of analysis form
        /// </summary>
        private void AnalysisForm_Load(object sender, EventArgs e)
        {
            // The three chart controls are sized from this.Width and this.Height, so they take the
            // size the constructor set, before any data arrives.
            InitSolidGauge();
            InitPieChart();
            InitGeoMap();

            // The helper is created before Run so that both callbacks can use it.
            _analysisHelper = new AnalysisHelper();
            _loader.Run(false, "", "Loading...", null,
                doArgs =>
                {
                    // Init runs before ContractTypes is read below and before the contract and
                    // vendor counts are shown in the title.
                    _analysisHelper.Init();
                    _database = DataProvider.GetDatabase();
                    _categoryGroup = DataProvider.GetAllCategoriesGroupAndDesc(_database);
                    // The seven slots line up with the seven DataSource assignments in the second
                    // callback. Adding a lookup list means changing both the index here and the
                    // index there.
                    object[] result = new object[7];
                    result[0] = DataProvider.GetAllPrimeVendorIds(_database);
                    // Each group becomes "key-[key*100-key*100+99] description". For example, key
                    // 7 with description Bridges gives "7-[700-799] Bridges".
                    result[1] = _categoryGroup.Select(r => r.Key.ToString() + "-[" + (r.Key * 100).ToString() + "-" + (r.Key * 100 + 99).ToString() + "] " + r.Value).ToList();
                    result[2] = _analysisHelper.ContractTypes.Keys.ToList();
                    result[3] = DataProvider.GetAllCounties(_database);
                    result[4] = DataProvider.GetAllDivisions(_database);
                    result[5] = DataProvider.GetAllContractIds(_database);
                    result[6] = DataProvider.GetDbeIds(_database);
                    return result;
                },
                comArgs =>
                {
                    // The array built by the first callback arrives here, and its indices are read
                    // below.
                    var result = (object[])comArgs; // get the result from 'doArgs'
                    // DateTime.MinValue is treated as meaning no start date was found.
                    DateTime startAt = DataProvider.GetFirstStartDate(_database);
                    // The start month is always set to October, whatever the year turns out to be.
                    numericUpDownStartAnalysisMonth.Value = 10;
                    if (!startAt.Equals(DateTime.MinValue))
                    {
                        // Start defaults to October of the year whose October precedes the first
                        // contract start; a start in March 2015 gives October 2014, and one in
                        // November 2015 gives October 2015. When no start date is found the
                        // designer default year is kept. A year below the control's minimum is
                        // raised to it.
                        numericUpDownStartAnalysisYear.Value = Math.Max(numericUpDownStartAnalysisYear.Minimum, startAt.Month < 10 ? startAt.Year - 1 : startAt.Year);
                    }

                    // End date default: a current month before September is raised to 9. A run in
                    // March gives September of this year, and a run in November gives November.
                    DateTime endAt = DateTime.Now;
                    numericUpDownEndAnalysisMonth.Value = endAt.Month < 9 ? 9 : endAt.Month;
                    numericUpDownEndAnalysisYear.Value = endAt.Year;

                    // The categories must be loaded before radioAnalysis.Checked is set on the
                    // next line. That assignment raises radioAnalysis_CheckedChanged, which
                    // indexes this dictionary.
                    _analysisCategories = AnalysisCategory.GetCategories();

                    // Checking the radio fills comboBoxAnalysisType. That raises its
                    // SelectedIndexChanged, which sets the first type's filter visibility.
                    radioAnalysis.Checked = true;

                    // The displayed names swap underscores for spaces. buttonAnalyze_Click
                    // converts SelectedIndex back with Enum.Parse, so row i must stand for enum
                    // value i, which holds only while the values run 0, 1, 2 and so on.
                    comboBoxSumMethod.DataSource = Enum.GetNames(typeof(SumMethod)).Select(s => s.Replace('_', ' ')).ToList();

                    // The year 2000 is only a base for formatting. The twelve rows read "1 -
                    // January" through "12 - December", with month names from the current culture,
                    // and the selected index plus one gives the month number.
                    DateTime date = new DateTime(2000, 1, 1, 0, 0, 0);
                    List<string> items = new List<string>();
                    for (int i = 0; i < 12; i++)
                    {
                        items.Add(date.AddMonths(i).ToString("M - MMMM"));
                    }
                    comboBoxStartMonth.DataSource = items;

                    // Same index-to-value rule as the sum method list above.
                    comboBoxStatus.DataSource = Enum.GetNames(typeof(ContractStatusFilter)).Select(s => s.Replace('_', ' ')).ToList();
                    comboBoxPrimeVendorId.DataSource = result[0]; // loaded from 'doArgs'

                    comboBoxCategory.DataSource = result[1]; // loaded from 'doArgs'

                    comboBoxContractType.DataSource = result[2]; // loaded from 'doArgs'

                    comboBoxCounty.DataSource = result[3]; // loaded from 'doArgs'

                    comboBoxDivision.DataSource = result[4]; // loaded from 'doArgs'

                    // Binding the contract list selects its first row and raises
                    // comboBoxContractId_SelectedIndexChanged, which fills the item list from
                    // _database, already set at this point.
                    comboBoxContractId.DataSource = result[5]; // loaded from 'doArgs'

                    comboBoxDbeVendor.DataSource = result[6]; // loaded from 'doArgs'

                    // The chart is reset to hidden, with zoom and pan on the X axis only and one Y
                    // axis that formats values as currency. Each analysis replaces these axes.
                    cartesianChart.Visible = false;
                    cartesianChart.Zoom = ZoomingOptions.X;
                    cartesianChart.Pan = PanningOptions.X;
                    cartesianChart.Series.Clear();
                    cartesianChart.AxisX.Clear();
                    cartesianChart.AxisY.Clear();
                    cartesianChart.AxisY.Add(
                        new Axis
                        {
                            Title = "Expenditure",
                            LabelFormatter = value => value.ToString("C")
                        });

                    // initial map
                    panelMapScale.Visible = false;

                    // initial other
                    checkBoxAccumulativeEnable.Checked = true;
                    // The title shows the helper's active and total contract counts and its DBE
                    // vendor count, all available once Init has run.
                    labelChartTitle.Text = "Number of Contracts: " + _analysisHelper.NumberOfActiveContracts.ToString() + "/" + _analysisHelper.NumberOfContracts.ToString() +
                                                ", Number of DBE Vendors: " + _analysisHelper.NumberOfDbeVendors.ToString();
                    return "";
                }
            );
        }

        /// <summary>
        /// to init solid gauge
        /// </summary>
        private void InitSolidGauge()
        {
            // The gauge takes the same location as the designer's cartesianChart, so all views
            // share one area. The size formula is width - 195 by height - 83; a 960x540 form gives
            // 765x457.
            _solidGauge = new LiveCharts.WinForms.SolidGauge();
            _solidGauge.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _solidGauge.Location = new System.Drawing.Point(167, 32);
            _solidGauge.Name = "solidGauge";
            _solidGauge.Padding = new System.Windows.Forms.Padding(64);
            _solidGauge.Size = new System.Drawing.Size(this.Width - 31 - 149 - 15, this.Height - 54 - 12 - 17);
            _solidGauge.Text = "Chart";
            _solidGauge.HighFontSize = 20;
            _solidGauge.FontSize = 16;
            _solidGauge.InnerRadius = 0;
        }

        /// <summary>
        /// to init pie chart
        /// </summary>
        private void InitPieChart()
        {
            // Placed and sized like the gauge. It gets its series only when a pie result is drawn.
            _pieChart = new LiveCharts.WinForms.PieChart();
            _pieChart.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _pieChart.Location = new System.Drawing.Point(167, 32);
            _pieChart.Name = "pieChart";
            _pieChart.Padding = new System.Windows.Forms.Padding(64);
            _pieChart.Size = new System.Drawing.Size(this.Width - 31 - 149 - 15, this.Height - 54 - 12 - 17);
            _pieChart.Text = "Chart";
        }

        /// <summary>
        /// to init geo map
        /// </summary>
        private void InitGeoMap()
        {
            // Transparent base and dark blue borders. Hovering is enabled, and clicks go to
            // GeoMap_LandClick.
            _geoMap = new LiveCharts.WinForms.GeoMap();
            _geoMap.LandStroke = System.Windows.Media.Brushes.DarkBlue;
            _geoMap.Base.Background = System.Windows.Media.Brushes.Transparent;
            _geoMap.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _geoMap.Location = new System.Drawing.Point(167, 32);
            _geoMap.Size = new System.Drawing.Size(this.Width - 31 - 149 - 15, this.Height - 54 - 12 - 17);
            _geoMap.Hoverable = true;
            // The county shapes are read from a file beside the executable. Land ids in this file
            // are the keys used in the heat map dictionaries.
            _geoMap.Source = Application.StartupPath + @"\OklahomaCounties.xml";
            _geoMap.LandClick += GeoMap_LandClick;

            // conf color
            _geoMap.GradientStopCollection.Clear();
            // The colour stops from 0 to 1 match the TopColor and BottomColor of
            // gradientPanelMapScale in the designer, so the legend beside the map uses the same
            // scale.
            _geoMap.GradientStopCollection.Add(new GradientStop(System.Windows.Media.Color.FromArgb(100, 230, 230, 41), 0.0));
            _geoMap.GradientStopCollection.Add(new GradientStop(System.Windows.Media.Color.FromArgb(255, 230, 41, 41), 1.0));
        }

        /// <summary>
        /// combox analysis type selected index changed event
        /// </summary>
        private void comboBoxAnalysisType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Turns the displayed text back into an enum name by putting underscores where spaces
            // are, reversing the replacement made when the list was bound.
            AnalysisType selectedType = (AnalysisType)Enum.Parse(typeof(AnalysisType), comboBoxAnalysisType.SelectedItem.ToString().Replace(' ', '_'));
            // Each case sets the visibility of all thirteen optional group boxes, so nothing is
            // left over from the previous type. The date group boxes are never hidden. A new
            // filter group box must be added to every case, and a type matching no case leaves
            // visibility unchanged.
            switch (selectedType)
            {
                // Time-series types show the status, sum method and accumulative filters. Start
                // month follows the accumulative checkbox.
                case AnalysisType.Total_DBE_Expenditure:
                    groupBoxStatus.Visible = true;
                    groupBoxSumMethod.Visible = true;
                    groupBoxAccumulative.Visible = true;
                    groupBoxStartMonth.Visible = checkBoxAccumulativeEnable.Checked;

                    groupBoxPrimeVendorId.Visible = false;
                    groupBoxCategory.Visible = false;
                    groupBoxContractType.Visible = false;
                    groupBoxCounty.Visible = false;
                    groupBoxDivision.Visible = false;
                    groupBoxContractId.Visible = false;
                    groupBoxItem.Visible = false;
                    groupBoxDbeVendor.Visible = false;
                    groupBoxPayItemFilter.Visible = false;
                    break;
                // This type and the next one add the prime vendor selector to the time-series
                // filters.
                case AnalysisType.DBE_Expenditure_Per_Prime_Vendor:
                    groupBoxStatus.Visible = true;
                    groupBoxSumMethod.Visible = true;
                    groupBoxAccumulative.Visible = true;
                    groupBoxStartMonth.Visible = checkBoxAccumulativeEnable.Checked;

                    groupBoxPrimeVendorId.Visible = true;
                    groupBoxCategory.Visible = false;
                    groupBoxContractType.Visible = false;
                    groupBoxCounty.Visible = false;
                    groupBoxDivision.Visible = false;
                    groupBoxContractId.Visible = false;
                    groupBoxItem.Visible = false;
                    groupBoxDbeVendor.Visible = false;
                    groupBoxPayItemFilter.Visible = false;
                    break;
                case AnalysisType.DBE_Expenditure_Per_Prime_Vendor_Per_Contracts:
                    groupBoxStatus.Visible = true;
                    groupBoxSumMethod.Visible = true;
                    groupBoxAccumulative.Visible = true;
                    groupBoxStartMonth.Visible = checkBoxAccumulativeEnable.Checked;

                    groupBoxPrimeVendorId.Visible = true;
                    groupBoxCategory.Visible = false;
                    groupBoxContractType.Visible = false;
                    groupBoxCounty.Visible = false;
                    groupBoxDivision.Visible = false;
                    groupBoxContractId.Visible = false;
                    groupBoxItem.Visible = false;
                    groupBoxDbeVendor.Visible = false;
                    groupBoxPayItemFilter.Visible = false;
                    break;
                // Category filter: the chosen row is mapped back to a group number by index in
                // buttonAnalyze_Click.
                case AnalysisType.DBE_Expenditure_Per_Category:
                    groupBoxStatus.Visible = true;
                    groupBoxSumMethod.Visible = true;
                    groupBoxAccumulative.Visible = true;
                    groupBoxStartMonth.Visible = checkBoxAccumulativeEnable.Checked;

                    groupBoxPrimeVendorId.Visible = false;
                    groupBoxCategory.Visible = true;
                    groupBoxContractType.Visible = false;
                    groupBoxCounty.Visible = false;
                    groupBoxDivision.Visible = false;
                    groupBoxContractId.Visible = false;
                    groupBoxItem.Visible = false;
                    groupBoxDbeVendor.Visible = false;
                    groupBoxPayItemFilter.Visible = false;
                    break;
                case AnalysisType.DBE_Expenditure_Per_Contract_Type:
                    groupBoxStatus.Visible = true;
                    groupBoxSumMethod.Visible = true;
                    groupBoxAccumulative.Visible = true;
                    groupBoxStartMonth.Visible = checkBoxAccumulativeEnable.Checked;

                    groupBoxPrimeVendorId.Visible = false;
                    groupBoxCategory.Visible = false;
                    groupBoxContractType.Visible = true;
                    groupBoxCounty.Visible = false;
                    groupBoxDivision.Visible = false;
                    groupBoxContractId.Visible = false;
                    groupBoxItem.Visible = false;
                    groupBoxDbeVendor.Visible = false;
                    groupBoxPayItemFilter.Visible = false;
                    break;
                case AnalysisType.DBE_Expenditure_Per_County:
                    groupBoxStatus.Visible = true;
                    groupBoxSumMethod.Visible = true;
                    groupBoxAccumulative.Visible = true;
                    groupBoxStartMonth.Visible = checkBoxAccumulativeEnable.Checked;

                    groupBoxPrimeVendorId.Visible = false;
                    groupBoxCategory.Visible = false;
                    groupBoxContractType.Visible = false;
                    groupBoxCounty.Visible = true;
                    groupBoxDivision.Visible = false;
                    groupBoxContractId.Visible = false;
                    groupBoxItem.Visible = false;
                    groupBoxDbeVendor.Visible = false;
                    groupBoxPayItemFilter.Visible = false;
                    break;
                case AnalysisType.DBE_Expenditure_Per_Division:
                    groupBoxStatus.Visible = true;
                    groupBoxSumMethod.Visible = true;
                    groupBoxAccumulative.Visible = true;
                    groupBoxStartMonth.Visible = checkBoxAccumulativeEnable.Checked;

                    groupBoxPrimeVendorId.Visible = false;
                    groupBoxCategory.Visible = false;
                    groupBoxContractType.Visible = false;
                    groupBoxCounty.Visible = false;
                    groupBoxDivision.Visible = true;
                    groupBoxContractId.Visible = false;
                    groupBoxItem.Visible = false;
                    groupBoxDbeVendor.Visible = false;
                    groupBoxPayItemFilter.Visible = false;
                    break;
                case AnalysisType.DBE_Expenditure_Per_Contract:
                    groupBoxStatus.Visible = true;
                    groupBoxSumMethod.Visible = true;
                    groupBoxAccumulative.Visible = true;
                    groupBoxStartMonth.Visible = checkBoxAccumulativeEnable.Checked;

                    groupBoxPrimeVendorId.Visible = false;
                    groupBoxCategory.Visible = false;
                    groupBoxContractType.Visible = false;
                    groupBoxCounty.Visible = false;
                    groupBoxDivision.Visible = false;
                    groupBoxContractId.Visible = true;
                    groupBoxItem.Visible = false;
                    groupBoxDbeVendor.Visible = false;
                    groupBoxPayItemFilter.Visible = false;
                    break;
                // The single-item analysis needs both the contract and one of its items. The
                // plural form below shows only the contract.
                case AnalysisType.DBE_Expenditure_Per_Contract_Item:
                    groupBoxStatus.Visible = true;
                    groupBoxSumMethod.Visible = true;
                    groupBoxAccumulative.Visible = true;
                    groupBoxStartMonth.Visible = checkBoxAccumulativeEnable.Checked;

                    groupBoxPrimeVendorId.Visible = false;
                    groupBoxCategory.Visible = false;
                    groupBoxContractType.Visible = false;
                    groupBoxCounty.Visible = false;
                    groupBoxDivision.Visible = false;
                    groupBoxContractId.Visible = true;
                    groupBoxItem.Visible = true;
                    groupBoxDbeVendor.Visible = false;
                    groupBoxPayItemFilter.Visible = false;
                    break;
                case AnalysisType.DBE_Expenditure_Per_Contract_Items:
                    groupBoxStatus.Visible = true;
                    groupBoxSumMethod.Visible = true;
                    groupBoxAccumulative.Visible = true;
                    groupBoxStartMonth.Visible = checkBoxAccumulativeEnable.Checked;

                    groupBoxPrimeVendorId.Visible = false;
                    groupBoxCategory.Visible = false;
                    groupBoxContractType.Visible = false;
                    groupBoxCounty.Visible = false;
                    groupBoxDivision.Visible = false;
                    groupBoxContractId.Visible = true;
                    groupBoxItem.Visible = false;
                    groupBoxDbeVendor.Visible = false;
                    groupBoxPayItemFilter.Visible = false;
                    break;
                // Rankings, histograms and distributions take no optional filter, only the date
                // range.
                case AnalysisType.Top_Prime_Vendor_Based_on_DBE_Expenditure:
                case AnalysisType.Top_Category_Based_on_Frequency_in_Contracts:
                case AnalysisType.Top_Contract_Type_Based_on_DBE_Expenditure:
                case AnalysisType.Top_County_Based_on_DBE_Expenditure:
                case AnalysisType.Top_Division_Based_on_DBE_Expenditure:
                case AnalysisType.Top_Contract_Based_on_DBE_Expenditure:
                case AnalysisType.Top_Item_Based_on_DBE_Expenditure:
                case AnalysisType.DBE_Item_Expenditure_Histogram:
                case AnalysisType.DBE_Vendors_Distribution_Per_State:
                case AnalysisType.DBE_Vendors_Distribution_Per_Oklahoma_Counties:
                case AnalysisType.DBE_Vendors_as_Prime_Vendor:
                    groupBoxStatus.Visible = false;
                    groupBoxSumMethod.Visible = false;
                    groupBoxAccumulative.Visible = false;
                    groupBoxStartMonth.Visible = false;

                    groupBoxPrimeVendorId.Visible = false;
                    groupBoxCategory.Visible = false;
                    groupBoxContractType.Visible = false;
                    groupBoxCounty.Visible = false;
                    groupBoxDivision.Visible = false;
                    groupBoxContractId.Visible = false;
                    groupBoxItem.Visible = false;
                    groupBoxDbeVendor.Visible = false;
                    groupBoxPayItemFilter.Visible = false;
                    break;
                // Correlations with county or contract type need only a DBE vendor.
                case AnalysisType.DBE_Vendor_Correlation_With_County:
                case AnalysisType.DBE_Vendor_Correlation_With_Contract_Type:
                    groupBoxStatus.Visible = false;
                    groupBoxSumMethod.Visible = false;
                    groupBoxAccumulative.Visible = false;
                    groupBoxStartMonth.Visible = false;

                    groupBoxPrimeVendorId.Visible = false;
                    groupBoxCategory.Visible = false;
                    groupBoxContractType.Visible = false;
                    groupBoxCounty.Visible = false;
                    groupBoxDivision.Visible = false;
                    groupBoxContractId.Visible = false;
                    groupBoxItem.Visible = false;
                    groupBoxDbeVendor.Visible = true;
                    groupBoxPayItemFilter.Visible = false;
                    break;
                // Correlation with a prime vendor needs only the prime vendor id.
                case AnalysisType.DBE_Vendor_Correlation_With_Prime_Vendor:
                    groupBoxStatus.Visible = false;
                    groupBoxSumMethod.Visible = false;
                    groupBoxAccumulative.Visible = false;
                    groupBoxStartMonth.Visible = false;

                    groupBoxPrimeVendorId.Visible = true;
                    groupBoxCategory.Visible = false;
                    groupBoxContractType.Visible = false;
                    groupBoxCounty.Visible = false;
                    groupBoxDivision.Visible = false;
                    groupBoxContractId.Visible = false;
                    groupBoxItem.Visible = false;
                    groupBoxDbeVendor.Visible = false;
                    groupBoxPayItemFilter.Visible = false;
                    break;
                // The county map shows only the pay item filter, which picks the map's data set.
                case AnalysisType.DBE_Item_Expenditure_Per_County_on_Map:
                    groupBoxStatus.Visible = false;
                    groupBoxSumMethod.Visible = false;
                    groupBoxAccumulative.Visible = false;
                    groupBoxStartMonth.Visible = false;

                    groupBoxPrimeVendorId.Visible = false;
                    groupBoxCategory.Visible = false;
                    groupBoxContractType.Visible = false;
                    groupBoxCounty.Visible = false;
                    groupBoxDivision.Visible = false;
                    groupBoxContractId.Visible = false;
                    groupBoxItem.Visible = false;
                    groupBoxDbeVendor.Visible = false;
                    groupBoxPayItemFilter.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// to adjust the width of combo box drop down items
        /// </summary>
        private void adjustDropDownWidth(ComboBox comboBox)
        {
            // Starts from the current DropDownWidth, so the width only grows. For example, at 125
            // with a widest item of 180, the result is 180, plus the scroll bar width when there
            // are more items than MaxDropDownItems.
            int width = comboBox.DropDownWidth;
            Graphics g = comboBox.CreateGraphics();
            Font font = comboBox.Font;
            int vertScrollBarWidth = (comboBox.Items.Count > comboBox.MaxDropDownItems) ? SystemInformation.VerticalScrollBarWidth : 0;

            int newWidth;
            // Each item must be a string at run time, or the cast in this loop throws.
            foreach (string s in comboBox.Items)
            {
                newWidth = (int)g.MeasureString(s, font).Width + vertScrollBarWidth;
                if (width < newWidth)
                {
                    width = newWidth;
                }
            }
            // The Graphics from CreateGraphics is released once every item has been measured.
            g.Dispose();
            comboBox.DropDownWidth = width;
        }

        /// <summary>
        /// combo box invoke events
        /// </summary>
        private void comboBoxAnalysisType_DropDown(object sender, EventArgs e)
        {
            // The handlers below all share this helper. The status, sum method, start month,
            // division and contract id combos have no DropDown handler and keep their designer
            // width.
            this.adjustDropDownWidth((ComboBox)sender);
        }

        private void comboBoxCategory_DropDown(object sender, EventArgs e)
        {
            this.adjustDropDownWidth((ComboBox)sender);
        }

        private void comboBoxPrimeVendorId_DropDown(object sender, EventArgs e)
        {
            this.adjustDropDownWidth((ComboBox)sender);
        }

        private void comboBoxContractType_DropDown(object sender, EventArgs e)
        {
            this.adjustDropDownWidth((ComboBox)sender);
        }

        private void comboBoxCounty_DropDown(object sender, EventArgs e)
        {
            this.adjustDropDownWidth((ComboBox)sender);
        }

        private void comboBoxItem_DropDown(object sender, EventArgs e)
        {
            this.adjustDropDownWidth((ComboBox)sender);
        }

        private void comboBoxDbeVendor_DropDown(object sender, EventArgs e)
        {
            this.adjustDropDownWidth((ComboBox)sender);
        }

        /// <summary>
        /// enable start month for accumulative
        /// </summary>
        private void checkBoxAccumulativeEnable_CheckedChanged(object sender, EventArgs e)
        {
            // Start month only matters for accumulative sums. The group box is shown whenever the
            // box is checked, whatever the selected type.
            groupBoxStartMonth.Visible = checkBoxAccumulativeEnable.Checked;
        }

        /// <summary>
        /// combox contract id selected index changed event
        /// </summary>
        private void comboBoxContractId_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reloads the item list for the selected contract, whose text must parse as an
            // integer. buttonAnalyze_Click later takes each item's number from the text before its
            // first '-'.
            comboBoxItem.DataSource = DataProvider.GetContractItems(_database, Convert.ToInt32(comboBoxContractId.SelectedItem.ToString()));
        }

        /// <summary>
        /// radio button analysis event
        /// </summary>
        private void radioAnalysis_CheckedChanged(object sender, EventArgs e)
        {
            // Replacing the DataSource re-raises comboBoxAnalysisType_SelectedIndexChanged, so the
            // filter boxes follow the new list's first type.
            comboBoxAnalysisType.DataSource = _analysisCategories[radioAnalysis.Text].Select(s => s.ToString().Replace('_', ' ')).ToList();
        }

        /// <summary>
        /// radio button statistic event
        /// </summary>
        private void radioStatistic_CheckedChanged(object sender, EventArgs e)
        {
            // Same as the Analysis handler, keyed by this radio button's Text.
            comboBoxAnalysisType.DataSource = _analysisCategories[radioStatistic.Text].Select(s => s.ToString().Replace('_', ' ')).ToList();
        }

        /// <summary>
        /// radio button vendor event
        /// </summary>
        private void radioVendor_CheckedChanged(object sender, EventArgs e)
        {
            // Same as the Analysis handler, keyed by this radio button's Text.
            comboBoxAnalysisType.DataSource = _analysisCategories[radioVendor.Text].Select(s => s.ToString().Replace('_', ' ')).ToList();
        }

        /// <summary>
        /// button export event
        /// </summary>
        private void buttonExport_Click(object sender, EventArgs e)
        {
            // Nothing is offered for saving until the helper reports data to export.
            if (!_analysisHelper.CanSave)
            {
                MessageBox.Show("There is no data to export.", "No Data", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            saveFileDialogAnalysis.FilterIndex = 0;
            // The suggested name is the current date as yyyy-MM-dd, an underscore, the analysis
            // name with spaces, and a .csv extension.
            saveFileDialogAnalysis.FileName = DateTime.Now.ToString("yyyy-MM-dd") + "_" + _analysisHelper.AnalysisType.ToString().Replace('_', ' ') + ".csv";
            if (saveFileDialogAnalysis.ShowDialog() == DialogResult.OK)
            {
                string filePath = saveFileDialogAnalysis.FileName;
                // An empty string means success; any other text is the error message shown to the
                // user.
                string result = _analysisHelper.Save(filePath, this);
                if (result == "")
                {
                    MessageBox.Show("Analysis result has exported successfully.", "Succeed", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show(result, "Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// to doing analysis
        /// </summary>
        private void buttonAnalyze_Click(object sender, EventArgs e)
        {
            // The button's image acts as a busy flag. It is set below and cleared in the
            // completion handler, so clicks during a run are ignored and RunWorkerAsync is never
            // called while the worker is busy.
            if (buttonAnalyze.Image != null)
                return;

            // clear last result
            labelRaceConsious.Text = "";
            // Every view from the previous result is cleared or detached, and the map gets an
            // empty heat map, so only the new result's view is shown.
            cartesianChart.Series.Clear();
            cartesianChart.Visible = false;
            this.Controls.Remove(_solidGauge);
            _pieChart.Series.Clear();
            this.Controls.Remove(_pieChart);
            _geoMap.HeatMap = new Dictionary<string, double>();
            this.Controls.Remove(_geoMap);
            panelMapScale.Visible = false;

            // doing analysis
            groupBoxAnalysisType.Enabled = false;
            // The inputs are locked until the worker finishes, so parameters cannot change
            // mid-run.
            flowLayoutPanelParameters.Enabled = false;
            buttonAnalyze.Image = Properties.Resources.loading_circle_24;
            AnalysisType selectedType = (AnalysisType)Enum.Parse(typeof(AnalysisType), comboBoxAnalysisType.SelectedItem.ToString().Replace(' ', '_'));
            // The start is midnight on the first of the chosen month.
            DateTime startAnalysisDate = new DateTime((int)numericUpDownStartAnalysisYear.Value, (int)numericUpDownStartAnalysisMonth.Value, 1, 0, 0, 0);
            // The end is the last day of the chosen month. February of a leap year gives the 29th.
            DateTime endAnalysisDate = new DateTime((int)numericUpDownEndAnalysisYear.Value, (int)numericUpDownEndAnalysisMonth.Value, DateTime.DaysInMonth((int)numericUpDownEndAnalysisYear.Value, (int)numericUpDownEndAnalysisMonth.Value), 0, 0, 0);
            // Enum.Parse of a numeric string yields that underlying value, so combo row i becomes
            // value i.
            SumMethod selectedSumMethod = (SumMethod)Enum.Parse(typeof(SumMethod), comboBoxSumMethod.SelectedIndex.ToString());
            // The zero-based index becomes a month number from 1 to 12.
            int startMonth = comboBoxStartMonth.SelectedIndex + 1;
            ContractStatusFilter filterStatus = (ContractStatusFilter)Enum.Parse(typeof(ContractStatusFilter), comboBoxStatus.SelectedIndex.ToString());
            bool isAccumulative = checkBoxAccumulativeEnable.Checked;

            _analysisHelper.AnalysisType = selectedType;
            _analysisHelper.StartAnalysisDate = startAnalysisDate;
            _analysisHelper.EndAnalysisDate = endAnalysisDate;
            _analysisHelper.SumMethod = selectedSumMethod;
            _analysisHelper.StartMonth = startMonth;
            _analysisHelper.StatusFilter = filterStatus;
            _analysisHelper.Accumulative = isAccumulative;
            _analysisHelper.PrimeVendorId = comboBoxPrimeVendorId.SelectedItem == null ? "" : comboBoxPrimeVendorId.SelectedItem.ToString();
            // An empty dictionary gives group 0. Otherwise the selected row's position picks the
            // key in dictionary order.
            _analysisHelper.CategoryGroup = _categoryGroup.Count == 0 ? 0 : _categoryGroup.ElementAt(comboBoxCategory.SelectedIndex).Key;
            _analysisHelper.CategoryGroupName = comboBoxCategory.SelectedItem == null ? "" : comboBoxCategory.SelectedItem.ToString();
            _analysisHelper.ContractType = comboBoxContractType.SelectedItem == null ? "" : comboBoxContractType.SelectedItem.ToString();
            _analysisHelper.County = comboBoxCounty.SelectedItem == null ? "" : comboBoxCounty.SelectedItem.ToString();
            _analysisHelper.Division = comboBoxDivision.SelectedItem == null ? "" : comboBoxDivision.SelectedItem.ToString();
            _analysisHelper.ContractId = comboBoxContractId.SelectedItem == null ? 0 : Convert.ToInt32(comboBoxContractId.SelectedItem.ToString());
            // Takes the item number from the text before the first '-', so an item shown as
            // "123-Name" gives 123.
            _analysisHelper.ItemNumber = comboBoxItem.SelectedItem == null ? 0 : Convert.ToInt32(comboBoxItem.SelectedItem.ToString().Split('-').First());
            _analysisHelper.ItemName = comboBoxItem.SelectedItem == null ? "" : comboBoxItem.SelectedItem.ToString();
            _analysisHelper.DbeVendorId = comboBoxDbeVendor.SelectedItem == null ? "" : comboBoxDbeVendor.SelectedItem.ToString();
            // The three radio buttons are checked in order, with race neutral as the fallback.
            if (radioButtonTotalPayItems.Checked)
                _analysisHelper.PayItemFilter = PayItemFilter.Total_Pay_Items;
            else if (radioButtonUnmetRaceConscious.Checked)
                _analysisHelper.PayItemFilter = PayItemFilter.Unmet_Race_Conscious;
            else
                _analysisHelper.PayItemFilter = PayItemFilter.Race_Neutral;
            // All helper inputs are set above, because DoWork reads them from the worker thread.
            backgroundWorkerAnalyze.RunWorkerAsync();
        }

        /// <summary>
        /// background worker work something
        /// </summary>
        private void backgroundWorkerAnalyze_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs off the UI thread, so Analyze must not touch controls. Any exception it throws
            // reaches RunWorkerCompleted as e.Error.
            _analysisHelper.Analyze();
        }

        /// <summary>
        /// background worker done something
        /// </summary>
        private void backgroundWorkerAnalyze_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Inputs are unlocked and the busy image cleared before the error check, so a failed
            // run still frees the form.
            groupBoxAnalysisType.Enabled = true;
            flowLayoutPanelParameters.Enabled = true;
            buttonAnalyze.Image = null;

            // A failed analysis leaves no result to draw, so only its error is shown.
            if (e.Error != null)
            {
                Console.WriteLine(e.Error.ToString());
                MessageBox.Show("Error: " + e.Error.GetBaseException().Message);
                return;
            }

            // race conscious tip
            if (_analysisHelper.RaceConsious == -1)
            {
                // A RaceConsious value of -1 is the signal that there are no race figures to show.
                labelRaceConsious.Text = "";
            }
            else
            {
                // The "N" format prints the three amounts with group separators and two decimals.
                labelRaceConsious.Text = "Race Consious = " + _analysisHelper.RaceConsious.ToString("N") + ", Race Neutral = " + _analysisHelper.RaceNeutral.ToString("N") + ", Missing = " + _analysisHelper.MissingRaceConsious.ToString("N");
            }

            // The helper's ChartType picks which single view receives the result.
            switch (_analysisHelper.Result.ChartType)
            {
                case ChartType.Cartesian_Line:
                    cartesianChart.Visible = true;

                    // Each AxisYData entry gets its own Y axis starting at 0. Its series use
                    // ScalesYAt = i to draw against that axis.
                    cartesianChart.AxisY.Clear();
                    for (int i = 0; i < _analysisHelper.Result.Cartesian.AxisYData.Count; i++)
                    {
                        cartesianChart.AxisY.Add(new Axis
                        {
                            Title = _analysisHelper.Result.Cartesian.AxisYData[i].Title,
                            LabelFormatter = (_analysisHelper.Result.Cartesian.AxisYData[i].LabelFormatter),
                            Position = _analysisHelper.Result.Cartesian.AxisYData[i].Position,
                            MinValue = 0
                        });

                        // add series
                        for (int j = 0; j < _analysisHelper.Result.Cartesian.AxisYData[i].Values.Count; j++)
                        {
                            // Series with no values are skipped.
                            if (_analysisHelper.Result.Cartesian.AxisYData[i].Values[j].Values.Count == 0)
                                continue;

                            // Straight segments with no point markers. A custom LabelPoint
                            // replaces the default only when the result supplies one.
                            var series = new LineSeries
                            {
                                Title = _analysisHelper.Result.Cartesian.AxisYData[i].Values[j].Title,
                                Values = new ChartValues<double>(_analysisHelper.Result.Cartesian.AxisYData[i].Values[j].Values),
                                LineSmoothness = 0,
                                DataLabels = _analysisHelper.Result.Cartesian.AxisYData[i].Values[j].DataLabels,

                                ScalesYAt = i,
                                PointGeometry = null
                            };
                            if (_analysisHelper.Result.Cartesian.AxisYData[i].Values[j].LabelPoint != null)
                                series.LabelPoint = _analysisHelper.Result.Cartesian.AxisYData[i].Values[j].LabelPoint;
                            cartesianChart.Series.Add(series);
                        }
                    }

                    // x axis values
                    cartesianChart.AxisX.Clear();
                    // X axis labels come from the result as one text label per point.
                    cartesianChart.AxisX.Add(new Axis
                    {
                        Title = _analysisHelper.Result.Cartesian.AxisX.Title,
                        Labels = _analysisHelper.Result.Cartesian.AxisX.Labels
                    });
                    cartesianChart.LegendLocation = LegendLocation.Right;
                    break;
                case ChartType.Cartesian_Column:
                    cartesianChart.Visible = true;

                    // y axis datas
                    cartesianChart.AxisY.Clear();
                    for (int i = 0; i < _analysisHelper.Result.Cartesian.AxisYData.Count; i++)
                    {
                        // Same axis-per-entry layout as the line chart, drawn as columns.
                        cartesianChart.AxisY.Add(new Axis
                        {
                            Title = _analysisHelper.Result.Cartesian.AxisYData[i].Title,
                            LabelFormatter = (_analysisHelper.Result.Cartesian.AxisYData[i].LabelFormatter),
                            Position = _analysisHelper.Result.Cartesian.AxisYData[i].Position,
                            MinValue = 0
                        });

                        // add series
                        for (int j = 0; j < _analysisHelper.Result.Cartesian.AxisYData[i].Values.Count; j++)
                        {
                            if (_analysisHelper.Result.Cartesian.AxisYData[i].Values[j].Values.Count == 0)
                                continue;

                            var series = new ColumnSeries
                            {
                                Title = _analysisHelper.Result.Cartesian.AxisYData[i].Values[j].Title,
                                Values = new ChartValues<double>(_analysisHelper.Result.Cartesian.AxisYData[i].Values[j].Values),
                                DataLabels = _analysisHelper.Result.Cartesian.AxisYData[i].Values[j].DataLabels,

                                ScalesYAt = i
                            };
                            if (_analysisHelper.Result.Cartesian.AxisYData[i].Values[j].LabelPoint != null)
                                series.LabelPoint = _analysisHelper.Result.Cartesian.AxisYData[i].Values[j].LabelPoint;
                            cartesianChart.Series.Add(series);
                        }
                    }

                    // x axis values
                    cartesianChart.AxisX.Clear();
                    cartesianChart.AxisX.Add(new Axis
                    {
                        Title = _analysisHelper.Result.Cartesian.AxisX.Title,
                        Labels = _analysisHelper.Result.Cartesian.AxisX.Labels
                    });
                    cartesianChart.LegendLocation = LegendLocation.Right;
                    break;
                case ChartType.Cartesian_Row:
                    cartesianChart.Visible = true;

                    // x axis datas
                    cartesianChart.AxisY.Clear();
                    // A row chart is horizontal, so the category labels go on the Y axis and the
                    // values on the X axis. Only the first series of the first axis entry is
                    // drawn, so the result needs at least one of each.
                    cartesianChart.AxisY.Add(new Axis
                    {
                        Title = _analysisHelper.Result.Cartesian.AxisX.Title,
                        Labels = _analysisHelper.Result.Cartesian.AxisX.Labels
                    });

                    // y axis values
                    cartesianChart.AxisX.Clear();
                    cartesianChart.AxisX.Add(new Axis
                    {
                        Title = _analysisHelper.Result.Cartesian.AxisYData[0].Title
                    });
                    cartesianChart.Series.Add(new RowSeries
                    {
                        Title = _analysisHelper.Result.Cartesian.AxisYData[0].Values[0].Title,
                        Values = new ChartValues<double>(_analysisHelper.Result.Cartesian.AxisYData[0].Values[0].Values),
                        LabelPoint = _analysisHelper.Result.Cartesian.AxisYData[0].Values[0].LabelPoint,
                        DataLabels = _analysisHelper.Result.Cartesian.AxisYData[0].Values[0].DataLabels
                    });
                    cartesianChart.LegendLocation = LegendLocation.Right;
                    break;
                case ChartType.SolidGauge:
                    // When To is not zero, the label equal to the gauge value also shows its share
                    // of To. For example, Value 250 with To 1000 prints the currency text followed
                    // by (%25).
                    _solidGauge.LabelFormatter = value =>
                    {
                        if (value == _analysisHelper.Result.SolidGauge.Value && _analysisHelper.Result.SolidGauge.To != 0)
                        {
                            return value.ToString("C") + " (%" + Math.Round((_analysisHelper.Result.SolidGauge.Value / _analysisHelper.Result.SolidGauge.To) * 100, 2) + ")";
                        }
                        return value.ToString("C");
                    };
                    _solidGauge.From = _analysisHelper.Result.SolidGauge.From;
                    _solidGauge.To = _analysisHelper.Result.SolidGauge.To;
                    _solidGauge.Value = _analysisHelper.Result.SolidGauge.Value;
                    // Resized to the form's current size, since the gauge was built at the size
                    // the window had during Load.
                    _solidGauge.Size = new System.Drawing.Size(this.Width - 31 - 149 - 15, this.Height - 54 - 12 - 17);
                    // The Contains check stops the same control from being added twice.
                    if (!this.Controls.Contains(_solidGauge))
                        this.Controls.Add(_solidGauge);
                    // Growing the form by one pixel and shrinking it back forces a new layout pass
                    // with the added control; the net size is unchanged.
                    this.Size = new System.Drawing.Size(this.Size.Width + 1, this.Size.Height + 1); // trick to fix
                    this.Size = new System.Drawing.Size(this.Size.Width - 1, this.Size.Height - 1);
                    break;
                case ChartType.Pie:
                    // One pie series per data entry, each holding a single value as its slice.
                    for (int i = 0; i < _analysisHelper.Result.Pie.Data.Count; i++)
                    {
                        _pieChart.Series.Add(new PieSeries
                        {
                            Title = _analysisHelper.Result.Pie.Data[i].Title,
                            Values = new ChartValues<double> {
                        _analysisHelper.Result.Pie.Data[i].Value
                    },
                            DataLabels = _analysisHelper.Result.Pie.Data[i].DataLabels,
                            LabelPoint = _analysisHelper.Result.Pie.Data[i].LabelPoint
                        });
                    }
                    _pieChart.LegendLocation = LegendLocation.Right;
                    // Same sizing, add-once and one-pixel relayout steps as the gauge.
                    _pieChart.Size = new System.Drawing.Size(this.Width - 31 - 149 - 15, this.Height - 54 - 12 - 17);
                    if (!this.Controls.Contains(_pieChart))
                        this.Controls.Add(_pieChart);
                    this.Size = new System.Drawing.Size(this.Size.Width + 1, this.Size.Height + 1); // trick to fix
                    this.Size = new System.Drawing.Size(this.Size.Width - 1, this.Size.Height - 1);
                    break;
                case ChartType.GeoMap:
                    // The scale legend is shown, and its high and low labels are set from the data
                    // set chosen below.
                    panelMapScale.Visible = true;
                    // The pay item filter picks which of the three county dictionaries colours the
                    // map. Max and Min need a non-empty dictionary, or they throw.
                    switch (_analysisHelper.PayItemFilter)
                    {
                        case PayItemFilter.Total_Pay_Items:
                            _geoMap.HeatMap = _analysisHelper.Result.GeoMap.Data;
                            labelMapScaleHighValue.Text = _analysisHelper.Result.GeoMap.Data.Values.Max<double>().ToString("N");
                            labelMapScaleLowValue.Text = _analysisHelper.Result.GeoMap.Data.Values.Min<double>().ToString("N");
                            break;
                        case PayItemFilter.Unmet_Race_Conscious:
                            _geoMap.HeatMap = _analysisHelper.Result.GeoMap.UnmetRaceConscious;
                            labelMapScaleHighValue.Text = _analysisHelper.Result.GeoMap.UnmetRaceConscious.Values.Max<double>().ToString("N");
                            labelMapScaleLowValue.Text = _analysisHelper.Result.GeoMap.UnmetRaceConscious.Values.Min<double>().ToString("N");
                            break;
                        case PayItemFilter.Race_Neutral:
                            _geoMap.HeatMap = _analysisHelper.Result.GeoMap.RaceNeutral;
                            labelMapScaleHighValue.Text = _analysisHelper.Result.GeoMap.RaceNeutral.Values.Max<double>().ToString("N");
                            labelMapScaleLowValue.Text = _analysisHelper.Result.GeoMap.RaceNeutral.Values.Min<double>().ToString("N");
                            break;
                    }
                    // Same sizing, add-once and one-pixel relayout steps as the other code-built
                    // views.
                    _geoMap.Size = new System.Drawing.Size(this.Width - 31 - 149 - 15, this.Height - 54 - 12 - 17);
                    if (!this.Controls.Contains(_geoMap))
                        this.Controls.Add(_geoMap);
                    this.Size = new System.Drawing.Size(this.Size.Width + 1, this.Size.Height + 1); // trick to fix
                    this.Size = new System.Drawing.Size(this.Size.Width - 1, this.Size.Height - 1);
                    break;
            }
        }

        /// <summary>
        /// on click on land event
        /// </summary>
        private void GeoMap_LandClick(object sender, MapData land)
        {
            // Shows all three figures for the clicked county, whatever filter is drawn. Each of
            // the three dictionaries must contain the land's Id, or the indexer throws
            // KeyNotFoundException.
            string summary = land.Name + "\r\n" +
                    PayItemFilter.Total_Pay_Items.ToString().Replace('_', ' ') + ": " + _analysisHelper.Result.GeoMap.Data[land.Id].ToString("N") + "\r\n" +
                    PayItemFilter.Unmet_Race_Conscious.ToString().Replace('_', ' ') + ": " + _analysisHelper.Result.GeoMap.UnmetRaceConscious[land.Id].ToString("N") + "\r\n" +
                    PayItemFilter.Race_Neutral.ToString().Replace('_', ' ') + ": " + _analysisHelper.Result.GeoMap.RaceNeutral[land.Id].ToString("N") + "\r\n";
            MessageBox.Show(summary);
            // The message box is modal, so the summary reaches the clipboard only after the user
            // closes it.
            Clipboard.SetText(summary, TextDataFormat.UnicodeText);
        }
    }
}
