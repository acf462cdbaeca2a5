using System;
using System.IO;

namespace Fennetix.Common.DataIO.Excel
{
    /// <summary>
    /// File format of the workbook an <see cref="ExcelFileManager"/> writes and reads.
    /// Xlsx2007: Office Open XML (.xlsx, Excel 2007 and later), the format ClosedXML handles.
    /// </summary>
    public enum ExcelVersion
    {
        Xlsx2007
    }

    public partial class ExcelFileManager
    {
        /// <summary>
        /// Same as the (stream, sheetName) constructor with the header in row 1; the version must be
        /// one ClosedXML handles (only Xlsx2007), otherwise ArgumentOutOfRangeException.
        /// </summary>
        public ExcelFileManager(Stream excelFileStream, string sheetName, ExcelVersion excelVersion)
            : this(excelFileStream, sheetName)
        {
            if (excelVersion != ExcelVersion.Xlsx2007)
            {
                throw new ArgumentOutOfRangeException(nameof(excelVersion), excelVersion, "Solo se manejan libros Excel 2007 (.xlsx)");
            }
        }
    }
}
