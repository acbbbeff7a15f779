/*
 * Implements the import interface with no worksheet reading. The header is never valid and Read
 * always returns false with no error. CsvHelper Name attributes map two CSV headers onto the
 * properties.
 */
using ELTEMEX.Code.Data;
using CsvHelper.Configuration.Attributes;
using OfficeOpenXml;

namespace ELTEMEX.Code.ExcelHelper
{
    public class DbeCertificateNumber : IImportNorverioExcelFile
    {
        /// <summary>
        /// CsvHelper uses this attribute to bind the property to the REFVENDOR_NM column when
        /// reading CSV records.
        /// </summary>
        [Name("REFVENDOR_NM")]
        public string VendorId { get; set; }

        [Name("DBECERTNUM")]
        public string CertificateNumber { get; set; }

        public bool IsHeaderValid() {
            return false;
        }

        public int CurrentRowCount {
            get { return 0; }
        }

        public int ColumnSize {
            get { return 2; }
        }

        public bool Read(out Error error) {
            error = null;
            return false;
        }
    }
}
