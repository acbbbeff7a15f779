/*
 * Shows contractor confidence data read from a MongoDB database, and lets the user chart it or
 * export it to Excel. On load the form gets the database, computes the confidence records into
 * _confidence, and fills the contract list with ids tied to those contractors. The Update button
 * re-syncs data through a Loader background run and replaces _confidence. GetComputingOption
 * reduces the combo box and radio buttons to one option number from 0 to 5, which both chart
 * handlers use to pick a confidence field. The histogram buckets all contractors' values; the
 * forecast chart compares one contract's monthly payments with its monthly target scaled by the
 * chosen confidence.
 */
using ELTEMEX.Code.Data;
using LiveCharts;
using LiveCharts.Wpf;
using MongoDB.Driver;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace ELTEMEX
{
	public partial class ForecastForm : Form
	{
		/// <summary>
		/// Assigned only in ForecastForm_Load, so every handler relies on the form having loaded
		/// first.
		/// </summary>
		private IMongoDatabase _database;
		private Loader _loader;

		/// <summary>
		/// Shared by the chart handlers and the export, and replaced by the Update work lambda. A
		/// field value of -1 marks a confidence that is not defined; the export writes it as "In
		/// Progress".
		/// </summary>
		private List<Confidence> _confidence;

		public ForecastForm()
		{
			InitializeComponent();
			_loader = new Loader(this);
		}

		private void ForecastForm_Load(object sender, EventArgs e)
		{
			_database = DataProvider.GetDatabase();

			_confidence = ContractorForecastHelper.ComputeConfidence(_database);
			// Contractor ids taken from the confidence records select which contract ids the list
			// shows. With no records, an empty contractor list is passed.
			listBoxContracts.DataSource = DataProvider.GetContractIdsForContractorForecast(_database, _confidence.Count == 0 ? new List<string>() : _confidence.Select(c => c.Contractor).ToList());

			labelLastUpdateDate.Text = Properties.Settings.Default.ForecastLastUpdate;
			// Before this the combo has no selection (-1), for which GetComputingOption would
			// return 5. Setting index 0 also raises SelectedIndexChanged, which shows the radio
			// buttons.
			comboBoxComputingOption.SelectedIndex = 0;
		}

		private void buttonUpdate_Click(object sender, EventArgs e)
		{
			// The work lambda returns "" on success or the first error's message. The completion
			// lambda receives that string as comArgs and reports it.
			_loader.Run(true, "", "Updating data for forecast...", null, (object doArgs) =>
			{
				List<Error> errors = ContractorForecastHelper.Sync(_database, _loader);
				// Runs whether or not Sync returned errors, so _confidence reflects whatever data
				// is in the database afterwards.
				_confidence = ContractorForecastHelper.ComputeConfidence(_database);
				return errors.Count == 0 ? "" : errors.First().Message;
			}, (object comArgs) =>
			{
				string result = comArgs.ToString();
				if (result == "")
				{
					// Stored as text in yyyy-MM-dd form and shown as is; Load later reads this
					// same setting back into the label.
					Properties.Settings.Default.ForecastLastUpdate = DateTime.Now.ToString("yyyy-MM-dd");
					Properties.Settings.Default.Save();
					labelLastUpdateDate.Text = Properties.Settings.Default.ForecastLastUpdate;

					MessageBox.Show("The data has been updated successfully", "Succeed", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else
				{
					MessageBox.Show("Error: " + result);
				}
				return "";
			});
		}

		/// <summary>
		/// Mapping: 0 Average, 1 Last Contract, 2 fifty-fifty, 3 Max, 4 Min (the fallback when none
		/// of the first four is checked), 5 Total Contract (any combo index other than 0). Both
		/// chart handlers switch on these numbers, so the order must stay in step with them.
		/// </summary>
		private int GetComputingOption()
		{
			int computingOption;
			if (comboBoxComputingOption.SelectedIndex == 0)
			{
				if (radioButtonAverageComputingOption.Checked)
					computingOption = 0;
				else if (radioButtonLastContractComputingOption.Checked)
					computingOption = 1;
				else if (radioButtonFiftyFityComputingOption.Checked)
					computingOption = 2;
				else if (radioButtonMaxComputingOption.Checked)
					computingOption = 3;
				else
					computingOption = 4;
			}
			else
			{
				computingOption = 5;
			}

			return computingOption;
		}

		private void buttonChartHistogram_Click(object sender, EventArgs e)
		{
			cartesianChart.Series.Clear();
			cartesianChart.Visible = false;
			panelForecastSummary.Visible = false;

			int computingOption = GetComputingOption();

			// Ten buckets keyed 0 to 9, each ten percentage points wide. They are pre-filled with
			// zero so every bucket shows on the chart, even when empty.
			Dictionary<int, int> histogram = new Dictionary<int, int>();
			double confidenceValue;

			for (int i = 0; i < 10; i++)
				histogram.Add(i, 0);

			foreach (var item in _confidence)
			{
				// Fractions become percentages rounded to two decimals, so 0.375 becomes 37.5.
				if (computingOption == 0)
					confidenceValue = Math.Round(item.ConfidenceAverage * 100, 2);
				else if (computingOption == 1)
					confidenceValue = Math.Round(item.ConfidenceLastContract * 100, 2);
				else if (computingOption == 2)
					confidenceValue = Math.Round(item.ConfidenceFiftyFifty * 100, 2);
				else if (computingOption == 3)
					confidenceValue = Math.Round(item.ConfidenceMax * 100, 2);
				else if (computingOption == 4)
					confidenceValue = Math.Round(item.ConfidenceMin * 100, 2);
				else
					confidenceValue = Math.Round(item.ConfidenceTotal * 100, 2);

				// A stored -1 scales to -100, so records with an undefined confidence are left out
				// of the histogram.
				if (confidenceValue == -100)
					continue;
				// Exactly 100 would index bucket 10, so it is folded into bucket 9. Otherwise 37.5
				// casts to 37, and 37 / 10 gives bucket 3.
				if (confidenceValue == 100)
					histogram[9]++;
				else
					histogram[(int)confidenceValue / 10]++;
			}

			if (histogram.Count > 0)
			{
				cartesianChart.Visible = true;
				cartesianChart.Series.Add(new ColumnSeries { Values = new ChartValues<int>(histogram.Values), DataLabels = true, Title = "# Contractors" });
				cartesianChart.AxisY.Clear();
				cartesianChart.AxisY.Add(new Axis { Title = "# Contractors" });
				cartesianChart.AxisX.Clear();
				// Labels show each bucket's upper bound: key 0 is "10%" and key 3 is "40%".
				cartesianChart.AxisX.Add(new Axis { Title = "Confidence Histogram", Labels = histogram.Select(h => ((h.Key + 1) * 10).ToString() + "%").ToList() });
				cartesianChart.LegendLocation = LegendLocation.None;
			}
		}

		private void buttonChartForecast_Click(object sender, EventArgs e)
		{
			cartesianChart.Series.Clear();
			cartesianChart.Visible = false;
			panelForecastSummary.Visible = false;

			if (listBoxContracts.SelectedItem == null)
			{
				MessageBox.Show("You need to choose at least one contract.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			// The selected contract id leads to its prime vendor id, which is matched against
			// Confidence.Contractor.
			int contractId = Convert.ToInt32(listBoxContracts.SelectedItem);
			string contractor = DataProvider.GetPrimeVendorId(_database, contractId);
			Confidence confidence = _confidence.Find(c => c.Contractor == contractor);

			// Stays -1 when no record matches the contractor or when the chosen field itself holds
			// -1. Both cases end at the warning below.
			double confidenceValue = -1;
			if (confidence != null)
			{
				int computingOption = GetComputingOption();

				switch (computingOption)
				{
					case 0:
						confidenceValue = confidence.ConfidenceAverage;
						break;
					case 1:
						confidenceValue = confidence.ConfidenceLastContract;
						break;
					case 2:
						confidenceValue = confidence.ConfidenceFiftyFifty;
						break;
					case 3:
						confidenceValue = confidence.ConfidenceMax;
						break;
					case 4:
						confidenceValue = confidence.ConfidenceMin;
						break;
					case 5:
						confidenceValue = confidence.ConfidenceTotal;
						break;
					default:
						break;
				}
			}

			if (confidenceValue == -1)
			{
				MessageBox.Show("The confidence value of the contract you choose is not defined.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			Contract contract = DataProvider.GetContract(_database, contractId);
			Dictionary<DateTime, double> totalPayment = contract.GetMonthlyDbeItemPayments();
			Dictionary<DateTime, double> targetPayment = contract.GetMonthlyDbeTarget();
			// Months come from the target dictionary only. Payment months without a target are
			// ignored, and target months with no payment count as zero paid.
			List<DateTime> monthTimestamp = targetPayment.Select(d => d.Key).ToList();
			List<double> paymentError = new List<double>();
			List<double> forecastError = new List<double>();

			foreach (var timestamp in monthTimestamp)
			{
				if (totalPayment.ContainsKey(timestamp))
				{
					// Example: paid 800, target 1000 and confidence 0.9 give a payment error of
					// -200 and a forecast error of 800 - 900 = -100.
					paymentError.Add(Math.Round(totalPayment[timestamp] - targetPayment[timestamp], 2));
					forecastError.Add(Math.Round(totalPayment[timestamp] - targetPayment[timestamp] * confidenceValue, 2));
				}
				else
				{
					paymentError.Add(Math.Round(0 - targetPayment[timestamp], 2));
					forecastError.Add(Math.Round(0 - targetPayment[timestamp] * confidenceValue, 2));
				}
			}

			// Enable forecast summary panel
			labelTotalValue.Text = targetPayment.Sum(d => d.Value).ToString("N");
			// The forecast is the sum of all monthly targets times the confidence, so a 10,000
			// target at 0.9 shows 9,000.00.
			labelForecastValue.Text = (targetPayment.Sum(d => d.Value) * confidenceValue).ToString("N");
			// An empty payment dictionary shows a literal "0.00" instead of a formatted sum.
			labelPaidValue.Text = totalPayment.Count == 0 ? "0.00" : totalPayment.Sum(d => d.Value).ToString("N");
			// The "P" format multiplies by 100, so 0.9 displays as about 90 percent in the current
			// culture's style.
			labelConfidenceValue.Text = confidenceValue.ToString("P");
			panelForecastSummary.Visible = true;

			// Enable and draw the charts
			cartesianChart.Visible = true;
			cartesianChart.Series.Add(new LineSeries { Values = new ChartValues<double>(paymentError), PointGeometry = null, Title = "Total Error" });
			cartesianChart.Series.Add(new LineSeries { Values = new ChartValues<double>(forecastError), PointGeometry = null, Title = "Forecast Error" });
			cartesianChart.AxisY.Clear();
			cartesianChart.AxisY.Add(new Axis { Title = "Payment Error" });
			cartesianChart.AxisX.Clear();
			cartesianChart.AxisX.Add(new Axis { Title = "Date", Labels = monthTimestamp.Select(d => d.ToShortDateString()).ToList() });
			cartesianChart.LegendLocation = LegendLocation.Right;
		}

		private void buttonExport_Click(object sender, EventArgs e)
		{
			// The path is read on the UI thread before the background run, and the work lambda
			// captures it.
			if (saveFileDialogItems.ShowDialog() != DialogResult.OK)
				return;
			string filePath = saveFileDialogItems.FileName;

			_loader.Run(false, "", "Exporting contractors' confidence list...", null, (object doArgs) =>
			{
				// 1) Delete the previous exported, if available
				if (File.Exists(filePath))
					File.Delete(filePath);
				
				// 2) Insert the aggregated item into excel
				int rowNum;
				int colNum;

				// EPPlus opens an existing file at this path as a workbook. Deleting it first
				// means the package starts empty, so adding the "Confidence" sheet cannot collide
				// with a sheet from an earlier export.
				using (ExcelPackage excel = new ExcelPackage(new FileInfo(filePath)))
				{
					colNum = 1;
					ExcelWorksheet worksheet_agg = excel.Workbook.Worksheets.Add("Confidence");
					// The header order must match the order in which each row's cells are written
					// below, because both rely on colNum counting up from 1.
					worksheet_agg.Cells[1, colNum++].Value = "Contractor ID";
					worksheet_agg.Cells[1, colNum++].Value = "Total Contracts";
					worksheet_agg.Cells[1, colNum++].Value = "Valid Contracts";
					worksheet_agg.Cells[1, colNum++].Value = "Confidence (Average %)";
					worksheet_agg.Cells[1, colNum++].Value = "Confidence (Last Contract %)";
					worksheet_agg.Cells[1, colNum++].Value = "Confidence (Last Fifty, Rest Fifty %)";
					worksheet_agg.Cells[1, colNum++].Value = "Confidence (Max %)";
					worksheet_agg.Cells[1, colNum++].Value = "Confidence (Min %)";
					worksheet_agg.Cells[1, colNum++].Value = "Confidence (Total Contracts %)";

					rowNum = 2;
					foreach (var item in _confidence)
					{
						colNum = 1;
						worksheet_agg.Cells[rowNum, colNum++].Value = item.Contractor;
						worksheet_agg.Cells[rowNum, colNum++].Value = item.TotalContracts.Count;
						worksheet_agg.Cells[rowNum, colNum++].Value = item.ValidContracts.Count;
						
						// Each undefined (-1) confidence is written as the text "In Progress"
						// instead of the -100 that scaling would give. Defined values are written
						// as percentages.
						if (item.ConfidenceAverage == -1)
							worksheet_agg.Cells[rowNum, colNum++].Value = "In Progress";
						else
							worksheet_agg.Cells[rowNum, colNum++].Value = Math.Round(item.ConfidenceAverage * 100, 2);
						
						if (item.ConfidenceLastContract == -1)
							worksheet_agg.Cells[rowNum, colNum++].Value = "In Progress";
						else
							worksheet_agg.Cells[rowNum, colNum++].Value = Math.Round(item.ConfidenceLastContract * 100, 2);
						
						if (item.ConfidenceFiftyFifty == -1)
							worksheet_agg.Cells[rowNum, colNum++].Value = "In Progress";
						else
							worksheet_agg.Cells[rowNum, colNum++].Value = Math.Round(item.ConfidenceFiftyFifty * 100, 2);
						
						if (item.ConfidenceMax == -1)
							worksheet_agg.Cells[rowNum, colNum++].Value = "In Progress";
						else
							worksheet_agg.Cells[rowNum, colNum++].Value = Math.Round(item.ConfidenceMax * 100, 2);

						if (item.ConfidenceMin == -1)
							worksheet_agg.Cells[rowNum, colNum++].Value = "In Progress";
						else
							worksheet_agg.Cells[rowNum, colNum++].Value = Math.Round(item.ConfidenceMin * 100, 2);
						
						if (item.ConfidenceTotal == -1)
							worksheet_agg.Cells[rowNum, colNum++].Value = "In Progress";
						else
							worksheet_agg.Cells[rowNum, colNum++].Value = Math.Round(item.ConfidenceTotal * 100, 2);

						rowNum++;
					}

					// The header row always exists, so Dimension is set even when _confidence is
					// empty.
					worksheet_agg.Cells[worksheet_agg.Dimension.Address].AutoFitColumns();

					excel.Save();
				}

				return "";
			}, (object comArgs) =>
			{
				string result = comArgs.ToString();
				if (result == "")
				{
					MessageBox.Show("The data has been exported successfully", "Succeed", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else
				{
					MessageBox.Show("Error: " + result);
				}
				return "";
			});
		}

		/// <summary>
		/// Hidden radio buttons keep their checked state. GetComputingOption ignores them whenever
		/// the combo index is not 0.
		/// </summary>
		private void comboBoxComputingOption_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Confidence computing options are visible only when the Per Contract option is selected
			if (comboBoxComputingOption.SelectedIndex == 0)
			{
				radioButtonAverageComputingOption.Visible = true;
				radioButtonLastContractComputingOption.Visible = true;
				radioButtonFiftyFityComputingOption.Visible = true;
				radioButtonMaxComputingOption.Visible = true;
				radioButtonMinComputingOption.Visible = true;
			}
			else
			{
				radioButtonAverageComputingOption.Visible = false;
				radioButtonLastContractComputingOption.Visible = false;
				radioButtonFiftyFityComputingOption.Visible = false;
				radioButtonMaxComputingOption.Visible = false;
				radioButtonMinComputingOption.Visible = false;
			}
		}
	}
}
