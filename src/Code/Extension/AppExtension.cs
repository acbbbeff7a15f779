/*
 * String and enum extension helpers used by the import code. They collapse runs of spaces, parse
 * two fixed date formats, map status codes to ProposalStatus, and expand a contract filter into
 * the statuses it covers.
 */
using ELTEMEX.Code.Data;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace ELTEMEX.Code.Extension {
    public static class AppExtension {
        public static string RemoveExtraSpaces(this string str) {
            RegexOptions options = RegexOptions.None;
            // Only runs of two or more plain spaces are collapsed, so "a   b" becomes "a b".
            // Single spaces and tabs are left as they are.
            Regex regex = new Regex("[ ]{2,}", options);
            return regex.Replace(str, " ");
        }

        /// <summary>
        /// Expects "dd-MON-yy": "05-JAN-18" becomes "05-Jan-2018" and then 5 January 2018. Fewer
        /// than three dash-separated parts throws an IndexOutOfRangeException.
        /// </summary>
        public static DateTime ParseAwardDate(this string str) {
            string[] parts = str.Split('-');
            string month = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(parts[1].ToLower());
            return DateTime.ParseExact(parts[0] + "-" + month + "-20" + parts[2], "dd-MMM-yyyy", CultureInfo.InvariantCulture);
        }

        public static DateTime ParseStartDate(this string str) {
            // The text must match the month/day/year pattern exactly, or ParseExact throws a
            // FormatException.
            return DateTime.ParseExact(str, "MM/dd/yyyy", CultureInfo.InvariantCulture);
        }

        public static ProposalStatus toProposalStatus(this string value) {
            // Both the one-letter code and the full word are accepted. Matching is case-sensitive,
            // so "a" or null maps to NONE.
            switch(value) {
                case "A":
                case "AWARD":
                return ProposalStatus.AWARD;
                case "R":
                case "REJECT":
                return ProposalStatus.REJECT;
                case "W":
                case "WITHDRAWN":
                return ProposalStatus.WITHDRAWN;
                default:
                return ProposalStatus.NONE;
            }
        }

        /// <summary>
        /// A filter value not listed below returns an empty list.
        /// </summary>
        public static List<ContractStatus> toContractStatus(this ContractStatusFilter filter) {
            List<ContractStatus> status = new List<ContractStatus>();
            switch(filter) {
                case ContractStatusFilter.In_Progress:
                status.Add(ContractStatus.In_Progress);
                break;
                case ContractStatusFilter.Complete:
                status.Add(ContractStatus.Complete);
                break;
                case ContractStatusFilter.All:
                status.Add(ContractStatus.In_Progress);
                status.Add(ContractStatus.Complete);
                break;
            }
            return status;
        }
    }
}
