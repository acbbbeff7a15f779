/*
 * Holds one row of a US cities CSV file, with CsvHelper Name attributes binding each property to a
 * column header.
 */
using CsvHelper.Configuration.Attributes;
using MongoDB.Bson;

namespace ELTEMEX
{
    public class UsCity
    {
        [Name("city")]
        public string City
        {
            get;
            set;
        }

        [Name("county_name")]
        public string County
        {
            get;
            set;
        }

        /// <summary>
        /// This is typed int, so a non-numeric county_fips cell cannot be converted when the row is
        /// read.
        /// </summary>
        [Name("county_fips")]
        public int CountyFips
        {
            get;
            set;
        }

        [Name("state_id")]
        public string StateId
        {
            get;
            set;
        }

        [Name("state_name")]
        public string StateName
        {
            get;
            set;
        }
    }
}
