/*
 * Builds a fixed grouping of AnalysisType values under three display labels: "Analysis",
 * "Statistic" and "DBE Vendor". Each call allocates a new dictionary and new lists, so a caller
 * can change its copy without affecting later calls. No value appears in more than one group.
 */
using System.Collections.Generic;

namespace ELTEMEX
{
    public static class AnalysisCategory
    {
        /// <summary>
        /// Returns 11 types under "Analysis", 9 under "Statistic" and 6 under "DBE Vendor". Lookups
        /// use the default ordinal, case-sensitive string comparer, so "statistic" finds nothing.
        /// </summary>
        public static Dictionary<string, List<AnalysisType>> GetCategories()
        {
            // The initializer uses indexer assignment, so a repeated key would silently replace
            // the earlier list rather than throw. Any AnalysisType left out of every list will not
            // appear in any category.
            return new Dictionary<string, List<AnalysisType>>
            {
                ["Analysis"] = new List<AnalysisType>
                {
                    AnalysisType.Total_DBE_Expenditure,
                    AnalysisType.DBE_Expenditure_Per_Prime_Vendor,
                    AnalysisType.DBE_Expenditure_Per_Prime_Vendor_Per_Contracts,
                    AnalysisType.DBE_Expenditure_Per_Category,
                    AnalysisType.DBE_Expenditure_Per_Contract_Type,
                    AnalysisType.DBE_Expenditure_Per_County,
                    AnalysisType.DBE_Item_Expenditure_Per_County_on_Map,
                    AnalysisType.DBE_Expenditure_Per_Division,
                    AnalysisType.DBE_Expenditure_Per_Contract,
                    AnalysisType.DBE_Expenditure_Per_Contract_Item,
                    AnalysisType.DBE_Expenditure_Per_Contract_Items
                },
                ["Statistic"] = new List<AnalysisType>
                {
                    AnalysisType.Top_Prime_Vendor_Based_on_DBE_Expenditure,
                    AnalysisType.Top_DBE_Subcontractor_Based_on_DBE_Expenditure,
                    AnalysisType.Top_Category_Based_on_Frequency_in_Contracts,
                    AnalysisType.Top_Contract_Type_Based_on_DBE_Expenditure,
                    AnalysisType.Top_County_Based_on_DBE_Expenditure,
                    AnalysisType.Top_Division_Based_on_DBE_Expenditure,
                    AnalysisType.Top_Contract_Based_on_DBE_Expenditure,
                    AnalysisType.Top_Item_Based_on_DBE_Expenditure,
                    AnalysisType.DBE_Item_Expenditure_Histogram
                },
                ["DBE Vendor"] = new List<AnalysisType>
                {
                    AnalysisType.DBE_Vendors_Distribution_Per_State,
                    AnalysisType.DBE_Vendors_Distribution_Per_Oklahoma_Counties,
                    AnalysisType.DBE_Vendors_as_Prime_Vendor,
                    AnalysisType.DBE_Vendor_Correlation_With_County,
                    AnalysisType.DBE_Vendor_Correlation_With_Prime_Vendor,
                    AnalysisType.DBE_Vendor_Correlation_With_Contract_Type
                },

            };
        }
    }
}
