/*
 * Three BSON-mapped shapes describe contract data as it is embedded in contractor and
 * subcontractor documents: a contractor's contract summary, a per-vendor subcontract total, and a
 * subcontractor's view of a contract. Most element names come from Contract's constants, so a
 * field carries the same stored name here as in Contract. The few string literals are declared
 * only in this file, and any query or update that targets them must match them exactly. No class
 * sets defaults, so unset strings and Categories read back as null.
 */
using System;
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace ELTEMEX.Code.Data {
    /// <summary>
    /// A contract as kept in a contractor's contracts list
    /// </summary>
    public class ContractorContract {
        [BsonElement(Contract.ContractIdFieldName)]
        public int ContractId { get; set; }

        /// <summary>
        /// Status has no representation attribute, so the driver's default stores the
        /// ContractStatus member's number; reordering that enum would change what stored values
        /// mean.
        /// </summary>
        [BsonElement(Contract.ContractStatusFieldName)]
        public ContractStatus Status { get; set; }

        /// <summary>
        /// DateOnly makes the driver store only the date part, and it refuses to serialize a value
        /// whose time of day is not midnight, so dates must already be truncated when written.
        /// </summary>
        [BsonElement(Contract.AwardDateFieldName)]
        [BsonDateTimeOptions(DateOnly = true)]
        public DateTime AwardDate { get; set; }

        [BsonElement(Contract.StartDateFieldName)]
        [BsonDateTimeOptions(DateOnly = true)]
        public DateTime StartDate { get; set; }

        [BsonElement(Contract.CloseOutDateFieldName)]
        [BsonDateTimeOptions(DateOnly = true)]
        public DateTime CloseOutDate { get; set; }

        [BsonElement(Contract.BidDaysFieldName)]
        public int BidDays { get; set; }

        [BsonElement(Contract.DbeCommitmentFieldName)]
        public double DbeCommitment { get; set; }

        [BsonElement(Contract.TotalBidFieldName)]
        public double TotalBidAmount { get; set; }

        [BsonElement(Contract.TotalPaidFieldName)]
        public double TotalPaid { get; set; }

        /// <summary>
        /// A literal element name rather than a Contract constant, so renaming it means changing
        /// this string directly.
        /// </summary>
        [BsonElement("total_dbe_paid")]
        public double TotalDbePaid { get; set; }

        [BsonElement("total_dbe_item_paid")]
        public double TotalDbeItemPaid { get; set; }

        [BsonElement(Contract.FundIndicatorFieldName)]
        public string FundingIndicator { get; set; }

        [BsonElement(Contract.CategoriesFieldName)]
        public List<Category> Categories { get; set; }
    }

    /// <summary>
    /// A subcontract as kept in a contractor's subcontracts list, totalled per subcontract vendor
    /// </summary>
    public class ContractorSubcontract {
        /// <summary>
        /// The same string as Item.SubcontractVendorIdFieldName, written out as a literal.
        /// </summary>
        [BsonElement("subcontract_vendor_id")]
        public string SubcontractVendorId { get; set; }

        [BsonElement(Contract.TotalPaidFieldName)]
        public double TotalPaid { get; set; }
    }

    /// <summary>
    /// A contract as kept in a subcontractor's contracts list
    /// </summary>
    public class SubcontractorContract {
        [BsonElement(Contract.ContractIdFieldName)]
        public int ContractId { get; set; }

        /// <summary>
        /// Vendor id of the prime contractor
        /// </summary>
        [BsonElement(Contract.VendorIdFieldName)]
        public string VendorId { get; set; }

        [BsonElement(Contract.ContractStatusFieldName)]
        public ContractStatus Status { get; set; }

        [BsonElement(Contract.FundIndicatorFieldName)]
        public string FundingIndicator { get; set; }

        [BsonElement(Contract.AwardDateFieldName)]
        [BsonDateTimeOptions(DateOnly = true)]
        public DateTime AwardDate { get; set; }

        [BsonElement(Contract.StartDateFieldName)]
        [BsonDateTimeOptions(DateOnly = true)]
        public DateTime StartDate { get; set; }

        [BsonElement(Contract.CloseOutDateFieldName)]
        [BsonDateTimeOptions(DateOnly = true)]
        public DateTime CloseOutDate { get; set; }

        [BsonElement(Contract.BidDaysFieldName)]
        public int BidDays { get; set; }

        [BsonElement(Contract.DbeCommitmentFieldName)]
        public double DbeCommitment { get; set; }

        [BsonElement(Contract.TotalBidFieldName)]
        public double TotalBidAmount { get; set; }

        [BsonElement(Contract.TotalPaidFieldName)]
        public double TotalPaid { get; set; }

        /// <summary>
        /// Kept beside TotalPaid as a separate figure; nothing in this class derives one from the
        /// other.
        /// </summary>
        [BsonElement(Contract.TotalSubcontractPaymentsFieldName)]
        public double TotalSubcontractPaid { get; set; }

        [BsonElement("subcontractor_paid")]
        public double SubcontractorPaid { get; set; }
    }
}
