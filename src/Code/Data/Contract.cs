/*
 * Maps one contract document of the "contract" MongoDB collection and computes DBE (disadvantaged
 * business) spending figures from it. GetInstance gives sentinel defaults, and BindFields fills
 * selected properties from text values keyed by element name. UpdateDailyDbeAmount spreads the
 * committed DBE amount over working days, using the same conditions that ActiveContractsFilter
 * expresses as a query. GetDbeItemPaymentPercentage turns the Items list into a DBE share per item
 * number, and three aggregators apply that share to ItemPayments as one total, per period end
 * date, and per month. GetMonthlyDbeTarget spreads the committed amount evenly over calendar days
 * and sums it by month.
 */
using System.Collections.Generic;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using ELTEMEX.Code.Extension;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ELTEMEX.Code.Data {
	/// <summary>
	/// Lets stored documents carry elements with no matching property without failing
	/// deserialization.
	/// </summary>
	[BsonIgnoreExtraElements]
	public class Contract {
		#region Fields
		/// <summary>
		/// The element-name constants below are used both by the BsonElement attributes and by
		/// BindFields and ActiveContractsFilter, so changing one renames the stored element and
		/// changes which input key and query field it matches.
		/// </summary>
		public static readonly string CollectionName = "contract";
        public const string ContractIdFieldName = "contract_id";
        public const string VendorIdFieldName = "vendor_id";
        public const string ProposalStatusFieldName = "proposal_status";
        public const string ContractStatusFieldName = "contract_status";
        public const string ContractTypeFieldName = "contract_type";
        public const string FundTypeFieldName = "fund_type";
        public const string FundIndicatorFieldName = "fund_indicator";
        public const string CountyFieldName = "county";
        public const string DivisionFieldName = "division";
        public const string LocationFieldName = "location";
        public const string TotalBidFieldName = "total_bid_amount";
        public const string TotalPaidFieldName = "total_paid";
        public const string DailyDbeAmountFieldName = "daily_dbe_amount";
        public const string AwardDateFieldName = "award_date";
		public const string StartDateFieldName = "start_date";
		public const string CloseOutDateFieldName = "close_out_date";
		public const string DbeCommitmentFieldName = "dbe_commitment";
        public const string BidDaysFieldName = "bid_days";
        public const string CategoriesFieldName = "categories";
        public const string ItemsFieldName = "items";
        public const string ItemPaymentsFieldName = "item_payments";
        public const string PrimePaymentsFieldName = "prime_payments";
        public const string SubcontractsFieldName = "subcontracts";
        public const string TotalItemPaymentsFieldName = "total_item_payments";
        public const string TotalPrimePaymentsFieldName = "total_prime_payments";
        public const string TotalSubcontractPaymentsFieldName = "total_subcontract_payments";
        #endregion

        #region Properties
        /// <summary>
        /// BsonIgnoreIfDefault leaves an empty ObjectId out of the written document, so MongoDB
        /// assigns the id on insert.
        /// </summary>
        [BsonId]
		[BsonIgnoreIfDefault]
		public ObjectId Id { get; set; }
        
        [BsonElement(ContractIdFieldName)]
		public int ContractId { get; set; }
		
        [BsonElement(VendorIdFieldName)]
        public string VendorId { get; set; }

		[BsonElement(ProposalStatusFieldName)]
		public ProposalStatus ProposalStatus { get; set; }

        [BsonElement(ContractStatusFieldName)]
        public ContractStatus Status { get; set; }

        [BsonElement(ContractTypeFieldName)]
        public string ContractType { get; set; }

        [BsonElement(FundTypeFieldName)]
        public string FundType { get; set; }

        [BsonElement(FundIndicatorFieldName)]
        public string FundIndicator { get; set; }
        
        [BsonElement(CountyFieldName)]
        public string County { get; set; }

        [BsonElement(DivisionFieldName)]
        public string Division { get; set; }

        [BsonElement(LocationFieldName)]
        public string Location { get; set; }

        /// <summary>
        /// The total bidding amount of the contract
        /// </summary>
        [BsonElement(TotalBidFieldName)]
        public double TotalBidAmount { get; set; }

        /// <summary>
        /// The total paid amount of the contract
        /// </summary>
        [BsonElement(TotalPaidFieldName)]
        public double TotalPaid { get; set; }

        /// <summary>
        /// Daily DBE amount list
        /// </summary>
        [BsonElement(DailyDbeAmountFieldName)]
        public List<DailyDbeAmount> DailyDbeAmount { get; set; }

        /// <summary>
        /// Date awarded
        /// </summary>
        [BsonElement(AwardDateFieldName)]
        [BsonDateTimeOptions(DateOnly = true)]
		public DateTime AwardDate { get; set; }

        [BsonElement(StartDateFieldName)]
        [BsonDateTimeOptions(DateOnly = true)]
		public DateTime StartDate { get; set; }

		[BsonElement(CloseOutDateFieldName)]
		[BsonDateTimeOptions(DateOnly = true)]
		public DateTime CloseOutDate { get; set; }

		/// <summary>
		/// DBE commitment percentage for the contract
		/// </summary>
		[BsonElement(DbeCommitmentFieldName)]
        public double DbeCommitment { get; set; }

        [BsonElement(BidDaysFieldName)]
        public int BidDays { get; set; }
        #endregion

        #region Collections
        /// <summary>
        /// List of categories
        /// </summary>
        [BsonElement(CategoriesFieldName)]
        public List<Category> Categories { get; set; }

        /// <summary>
        /// List of items
        /// </summary>
        [BsonElement(ItemsFieldName)]
        public List<Item> Items { get; set; }

        [BsonElement(ItemPaymentsFieldName)]
        public List<ItemPayment> ItemPayments { get; set; }

        /// <summary>
        /// List of prime payments
        /// </summary>
        [BsonElement(PrimePaymentsFieldName)]
		public List<PrimePayment> PrimePayments { get; set; }

		/// <summary>
		/// List of subcontracts
		/// </summary>
		[BsonElement(SubcontractsFieldName)]
		public List<Subcontract> Subcontracts { get; set; }
		#endregion

		/// <summary>
		/// Total item payments
		/// </summary>
		[BsonElement(TotalItemPaymentsFieldName)]
		public double TotalItemPayments { get; set; }

		/// <summary>
		/// Total prime payments
		/// </summary>
		[BsonElement(TotalPrimePaymentsFieldName)]
		public double TotalPrimePayments { get; set; }

        /// <summary>
        /// Total subcontract payments
        /// </summary>
        [BsonElement(TotalSubcontractPaymentsFieldName)]
		public double TotalSubcontractPayments { get; set; }

		#region Methods
		/// <summary>
		/// Return a default instance
		/// </summary>
		public static Contract GetInstance() {
            // Fills every property so that no string or list is left null; -1 and
            // DateTime.MinValue serve as "not set" markers.
            Contract contract = new Contract();
            contract.ContractId = -1;
            contract.VendorId = "";
            contract.ProposalStatus = ProposalStatus.NONE;
            contract.Status = ContractStatus.Proposal;
            contract.ContractType = "";
            contract.FundType = "";
            contract.FundIndicator = "";
            contract.County = "";
            contract.Division = "";
            contract.Location = "";
            contract.TotalBidAmount = 0.0;
            contract.TotalPaid = 0.0;
            contract.DailyDbeAmount = new List<DailyDbeAmount>();
            // DateTime.MinValue is the start-date marker that both UpdateDailyDbeAmount and
            // ActiveContractsFilter test with not-equal, so a contract with no start date is left
            // out of both.
            contract.AwardDate = DateTime.MinValue.Date;
            contract.StartDate = DateTime.MinValue.Date;
            contract.CloseOutDate = DateTime.MinValue.Date;
            contract.DbeCommitment = 0.0;
            // A BidDays of -1 fails the "greater than zero" checks in UpdateDailyDbeAmount and
            // ActiveContractsFilter and sends GetMonthlyDbeTarget to its single-entry branch when
            // there are no payments.
            contract.BidDays = -1;
            contract.Categories = new List<Category>();
            contract.Items = new List<Item>();
			contract.ItemPayments = new List<ItemPayment>();
			contract.PrimePayments = new List<PrimePayment>();
			contract.Subcontracts = new List<Subcontract>();
			contract.TotalItemPayments = 0.0;
			contract.TotalPrimePayments = 0.0;
			contract.TotalSubcontractPayments = 0.0;

            return contract;
		}

		/// <summary>
		/// Each read returns a new array, so a caller that changes it does not affect later reads.
		/// </summary>
		public static string[] ValidProposalStatusValues {
			get { return new string[] { "A", "R", "W" }; }
		}

		/// <summary>
		/// Shared by ActiveContractsFilter and UpdateDailyDbeAmount; a fund type counts as federal
		/// only on an exact, case-sensitive match with one of these strings.
		/// </summary>
		public static string[] FederalFundTypes {
			get {
				return new string[] {"FED", "0FED", "FED2", };
			}
		}

		/// <summary>
		/// Web Portal's definition of active contracts
		/// </summary>
		public static List<BsonElement> ActiveContractsFilter {
			// Returns the filter elements for awarded contracts with a positive DBE commitment, a
			// federal fund type, a start date that is set and positive bid days, which are the
			// same conditions UpdateDailyDbeAmount checks before it builds its list.
			get {
				return new List<BsonElement>() {
					new BsonElement(ProposalStatusFieldName, ProposalStatus.AWARD),
					new BsonElement(DbeCommitmentFieldName, new BsonDocument("$gt", 0)),
					new BsonElement(FundTypeFieldName, new BsonDocument("$in", new BsonArray(FederalFundTypes))),
					new BsonElement(StartDateFieldName, new BsonDocument("$ne", DateTime.MinValue)),
					new BsonElement(BidDaysFieldName, new BsonDocument("$gt", 0))
				};
			}
		}

        /// <summary>
        /// Only keys that equal one of the listed element names are applied and any other key is
        /// ignored, so ContractId, Status and CloseOutDate can never be set here; the order of the
        /// keys does not matter.
        /// </summary>
        public void BindFields(Dictionary<string, string> values) {
            foreach (var column in values.Keys) {
                switch (column) {
                    case VendorIdFieldName:
                        VendorId = values[column];
                        break;
                    case ContractTypeFieldName:
                        ContractType = values[column];
                        break;
                    case ProposalStatusFieldName:
                        ProposalStatus = values[column].toProposalStatus();
                        break;
                    case FundTypeFieldName:
                        FundType = values[column];
                        break;
                    case DbeCommitmentFieldName:
                        DbeCommitment = Convert.ToDouble(values[column]);
                        break;
                    case TotalBidFieldName:
                        TotalBidAmount = Convert.ToDouble(values[column]);
                        break;
                    case LocationFieldName:
                        Location = values[column];
                        break;
                    case CountyFieldName:
                        County = values[column];
                        break;
                    case DivisionFieldName:
                        Division = values[column];
                        break;
                    case AwardDateFieldName:
                        AwardDate = DateTime.Parse(values[column]);
                        break;
                    case StartDateFieldName:
                        StartDate = DateTime.Parse(values[column]);
                        break;
                    case BidDaysFieldName:
                        BidDays = Convert.ToInt32(values[column]);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Update the Daily DBE amount
        /// </summary>
        public void UpdateDailyDbeAmount() {
            // The list is replaced on every call, so a contract that no longer meets the
            // conditions ends up with an empty list rather than keeping old entries.
            DailyDbeAmount = new List<DailyDbeAmount>();
            if (ProposalStatus == ProposalStatus.AWARD
                && DbeCommitment > 0
                && StartDate != DateTime.MinValue
                && BidDays > 0
                && Array.Exists(FederalFundTypes, p => p == FundType)) {
                int workingDays = BidDays;
                // DbeCommitment is a percentage, so the committed amount is TotalBidAmount *
                // DbeCommitment / 100, split evenly over BidDays; for example 100000 at 10 over 20
                // days gives 500 per day and 20 entries summing to 10000.
                double dailyAmount = (this.TotalBidAmount * this.DbeCommitment) / (BidDays * 100);
                DateTime currentDate = StartDate;
                while (workingDays > 0) {
                    // Weekend days are skipped without counting down workingDays, so a contract
                    // that starts on a Saturday gets its first entry on the following Monday and
                    // always receives exactly BidDays entries.
                    if (currentDate.DayOfWeek == DayOfWeek.Saturday
                        || currentDate.DayOfWeek == DayOfWeek.Sunday) {
                        currentDate = currentDate.AddDays(1);
                        continue;
                    } else {
                        this.DailyDbeAmount.Add(new DailyDbeAmount() {
                            Date = currentDate,
                            Amount = dailyAmount
                        });
                        currentDate = currentDate.AddDays(1);
                        workingDays--;
                    }
                }
            }
        }

        /// <summary>
        /// Returns, for each item number that has at least one DBE item, the share of its total
        /// quantity that is DBE; for example 30 DBE and 70 non-DBE units give 0.3, while DBE-only
        /// items give 1.0.
        /// </summary>
        public Dictionary<int, double> GetDbeItemPaymentPercentage() {
            Dictionary<int, double> dbeQuantities = new Dictionary<int, double>();
            Dictionary<int, double> nonDbeQuantities = new Dictionary<int, double>();
            Dictionary<int, double> ratio = new Dictionary<int, double>();

            // Quantities are summed per item number first, because the same item number can appear
            // on several Item rows.
            foreach (Item item in this.Items) {
                if (item.DbeType) {
                    if (dbeQuantities.ContainsKey(item.ItemNumber))
                        dbeQuantities[item.ItemNumber] += item.ItemQuantity;
                    else
                        dbeQuantities.Add(item.ItemNumber, item.ItemQuantity);
                } else {
                    if (nonDbeQuantities.ContainsKey(item.ItemNumber))
                        nonDbeQuantities[item.ItemNumber] += item.ItemQuantity;
                    else
                        nonDbeQuantities.Add(item.ItemNumber, item.ItemQuantity);
                }
            }

            // Item numbers that occur only on non-DBE rows get no entry, and the payment methods
            // below skip those numbers, which counts them as zero DBE.
            foreach (int itemNumber in dbeQuantities.Keys) {
                if (nonDbeQuantities.ContainsKey(itemNumber))
                    ratio.Add(itemNumber, dbeQuantities[itemNumber] / (dbeQuantities[itemNumber] + nonDbeQuantities[itemNumber]));
                else
                    ratio.Add(itemNumber, 1.0);
            }

            return ratio;
        }

        /// <summary>
        /// Multiplies each paid amount in every payment period by its item's DBE share and sums the
        /// results; a payment of 1000 on an item with share 0.3 adds 300.
        /// </summary>
        public double GetTotalDbeItemPayments() {
            double dbePayment = 0;

            Dictionary<int, double> ratio = this.GetDbeItemPaymentPercentage();

            foreach (ItemPayment paymentPeriod in this.ItemPayments) {
                foreach (ItemPaymentDetail detail in paymentPeriod.Payments) {
                    // Items without any DBE quantity are not in the ratio map, so their payments
                    // contribute nothing.
                    if (!ratio.ContainsKey(detail.ItemNumber)) continue;

                    dbePayment += detail.CurrentPaidAmount * ratio[detail.ItemNumber];
                }
            }

            return dbePayment;
		}

        /// <summary>
        /// Gives the DBE share of item payments per period end date, summing all details of periods
        /// whose end dates are equal.
        /// </summary>
        public Dictionary<DateTime, double> GetDbeItemPayments(DateTime startDate, DateTime endDate) {
            Dictionary<DateTime, double> dbePayment = new Dictionary<DateTime, double>();
            Dictionary<int, double> ratio = this.GetDbeItemPaymentPercentage();

            foreach (ItemPayment paymentPeriod in this.ItemPayments) {
                foreach (ItemPaymentDetail detail in paymentPeriod.Payments) {
                    if (!ratio.ContainsKey(detail.ItemNumber)) continue;
                    // Both bounds are inclusive and are compared with the full PeriodEndDate
                    // value, including any time of day.
                    if (paymentPeriod.PeriodEndDate < startDate
                        || paymentPeriod.PeriodEndDate > endDate) continue;

                    if (dbePayment.ContainsKey(paymentPeriod.PeriodEndDate))
                        dbePayment[paymentPeriod.PeriodEndDate] += detail.CurrentPaidAmount * ratio[detail.ItemNumber];
                    else
                        dbePayment.Add(paymentPeriod.PeriodEndDate, detail.CurrentPaidAmount * ratio[detail.ItemNumber]);
                }
            }

            return dbePayment;
        }

        /// <summary>
        /// Same weighting as GetTotalDbeItemPayments, but grouped under the first day of the month
        /// in which each period ends, so a period ending on the 17th is counted under the 1st of
        /// that month.
        /// </summary>
        public Dictionary<DateTime, double> GetMonthlyDbeItemPayments() {
            Dictionary<DateTime, double> monthlyPayment = new Dictionary<DateTime, double>();
            Dictionary<int, double> ratio = this.GetDbeItemPaymentPercentage();
            DateTime monthStart;

            foreach (ItemPayment paymentPeriod in this.ItemPayments) {
                foreach (ItemPaymentDetail detail in paymentPeriod.Payments) {
                    if (!ratio.ContainsKey(detail.ItemNumber)) continue;

                    monthStart = new DateTime(paymentPeriod.PeriodEndDate.Year, paymentPeriod.PeriodEndDate.Month, 1);
                    if (monthlyPayment.ContainsKey(monthStart))
                        monthlyPayment[monthStart] += detail.CurrentPaidAmount * ratio[detail.ItemNumber];
                    else
                        monthlyPayment.Add(monthStart, detail.CurrentPaidAmount * ratio[detail.ItemNumber]);
                }
            }

            return monthlyPayment;
        }

        /// <summary>
        /// Return the monthly DBE targets
        /// </summary>
        /// <returns>Monthly DBE targets distribution</returns>
        public Dictionary<DateTime, double> GetMonthlyDbeTarget() {
            // Unlike UpdateDailyDbeAmount, this counts every calendar day, weekends included, and
            // does not check the award, fund type or commitment conditions.
            Dictionary<DateTime, double> monthlyAmount = new Dictionary<DateTime, double>();
            DateTime monthStart, startDate, endDate;

            // project's target DBE spend
            double projectTarget = this.DbeCommitment * this.TotalBidAmount / 100;

            // no item payments, not much that we can work with
            if (this.ItemPayments.Count == 0) {
                // Without payments the period runs from StartDate to StartDate plus BidDays, both
                // ends included, so BidDays of 30 gives 31 days and a daily target of one 31st of
                // the committed amount.
                if (this.BidDays > 0) {
                    startDate = this.StartDate;
                    endDate = this.StartDate.AddDays(this.BidDays);

                } else {
                    // insufficient information
                    // just record the start date
                    monthlyAmount.Add(this.StartDate, projectTarget);
                    // With no payments and no positive BidDays, the whole committed amount goes
                    // under StartDate itself, which is not moved to the first of its month as the
                    // other keys are.
                    return monthlyAmount;
                }
             }else {
                // With payments, the period is taken from the earliest to the latest
                // PeriodEndDate; a single payment period gives one day, putting the whole target
                // into that month.
                startDate = this.ItemPayments.Min(p => p.PeriodEndDate);
                endDate = this.ItemPayments.Max(p => p.PeriodEndDate);
            }

            // total number of days in the active period of the project
            int totalDays = (endDate - startDate).Days + 1;

            // daily DBE target spend
            double dailyTarget = projectTarget / totalDays;
            
            // add the daily amount of every day
            // to the current month target spend
            for (DateTime date = startDate; date <= endDate; date = date.AddDays(1.0)) {
                // Each day adds an equal share to its month, so a 31-day period of 10000 with 10
                // days in one month and 21 in the next gives about 3225.81 and 6774.19.
                monthStart = new DateTime(date.Year, date.Month, 1);
                if (monthlyAmount.ContainsKey(monthStart)) monthlyAmount[monthStart] += dailyTarget;
                else monthlyAmount.Add(monthStart, dailyTarget);
            }

            return monthlyAmount;
        }
		#endregion
	}
}
