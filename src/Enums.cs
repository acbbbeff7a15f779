/*
 * Enumerations of the program's options: contract status filters, sum periods, analysis, import
 * and report kinds, pay item filters and chart kinds. Each enum numbers its members from 0 in
 * declaration order, so inserting a member shifts every later value wherever numbers are stored or
 * compared.
 */
namespace ELTEMEX
{
    /// <summary>
    /// Names are shown with '_' as ' ' and parsed back by name, so they must stay as they are.
    /// </summary>
    public enum ContractStatusFilter
    {
        /// <summary>
        /// In_Progress and Complete are spelled as in ContractStatus, which also has Proposal; All
        /// has no counterpart there.
        /// </summary>
        In_Progress,
        Complete,
        All
    }

    /// <summary>
    /// All is 4, after the four period members.
    /// </summary>
    public enum SumMethod
    {
        Two_Weeks,
        Three_Months,
        Six_Months,
        One_Year,
        All
    }

    /// <summary>
    /// Twenty-six members, numbered 0 to 25 in the order listed.
    /// </summary>
    public enum AnalysisType
    {
        Total_DBE_Expenditure,
        DBE_Expenditure_Per_Prime_Vendor,
        DBE_Expenditure_Per_Prime_Vendor_Per_Contracts,
        DBE_Expenditure_Per_Category,
        DBE_Expenditure_Per_Contract_Type,
        DBE_Expenditure_Per_County,
        DBE_Item_Expenditure_Per_County_on_Map,
        DBE_Expenditure_Per_Division,
        DBE_Expenditure_Per_Contract,
        DBE_Expenditure_Per_Contract_Item,
        DBE_Expenditure_Per_Contract_Items,
        Top_Prime_Vendor_Based_on_DBE_Expenditure,
        Top_DBE_Subcontractor_Based_on_DBE_Expenditure,
        Top_Category_Based_on_Frequency_in_Contracts,
        Top_Contract_Type_Based_on_DBE_Expenditure,
        Top_County_Based_on_DBE_Expenditure,
        Top_Division_Based_on_DBE_Expenditure,
        Top_Contract_Based_on_DBE_Expenditure,
        Top_Item_Based_on_DBE_Expenditure,
        DBE_Item_Expenditure_Histogram,
        DBE_Vendors_Distribution_Per_State,
        DBE_Vendors_Distribution_Per_Oklahoma_Counties,
        DBE_Vendors_as_Prime_Vendor,
        DBE_Vendor_Correlation_With_County,
        DBE_Vendor_Correlation_With_Prime_Vendor,
        DBE_Vendor_Correlation_With_Contract_Type
    }

    /// <summary>
    /// In the order the files are imported.
    /// </summary>
    public enum ImportType
    {
        /// <summary>
        /// Item_Code is 0 and DBE_Certificates_Numbers is 11; a new file type placed mid-list moves
        /// the numbers of the ones after it.
        /// </summary>
        Item_Code,
        Proposal,
        Winning_Bid,
        Category,
        Subcontract,
        Subcontract_Item,
        Prime_Payment,
        Subcontract_Payment,
        Item_Payment,
        Close_Out_Contract,
        DBE_Vendor,
        DBE_Certificates_Numbers
    }

    public enum ReportType
    {
        Total_DBE_Payments,
        Total_DBE_Payments_Per_Contract,
        Total_DBE_Payments_Per_Prime_Vendor,
        Total_DBE_Payments_Per_County,
        Total_DBE_Payments_Per_County_Per_Item_Code,
        Total_DBE_Payments_Per_Item_Code_Per_County
    }

    public enum PayItemFilter
    {
        /// <summary>
        /// Total_Pay_Items is 0, the default value of any PayItemFilter field.
        /// </summary>
        Total_Pay_Items,
        Unmet_Race_Conscious,
        Race_Neutral
    }

    public enum ChartType
    {
        Cartesian_Line,
        Cartesian_Column,
        Cartesian_Row,
        SolidGauge,
        Pie,
        GeoMap
    }
}
