using ELTEMEX.Code.Data;

namespace ELTEMEX.Code.ExcelHelper
{
    /// <summary>
    /// An import file read one row per Read call
    /// </summary>
    public interface IImportNorverioExcelFile
    {
        bool IsHeaderValid();

        bool Read(out Error error);

        int CurrentRowCount { get; }

        int ColumnSize { get; }
    }
}
