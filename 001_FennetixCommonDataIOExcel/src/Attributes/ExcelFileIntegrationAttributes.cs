using System;
using System.ComponentModel;

namespace Fennetix.Common.DataIO.Excel.Attributes
{
    /// <summary>The column must have a value (ExcelFileManager.SetupFields sets NotNull).</summary>
    public class ExcelFileIntegrationNotNullAttribute : Attribute
    {
    }

    /// <summary>The property gets no column in the sheet (SetupFields sets Ignore).</summary>
    public class ExcelFileIntegrationIgnoreAttribute : Attribute
    {
    }

    /// <summary>
    /// Names the property of the same type that receives the key found beside the cell's value in
    /// the validation list (read as Description).
    /// </summary>
    public class ExcelFileIntegrationFKValueAttribute : DescriptionAttribute
    {
        public ExcelFileIntegrationFKValueAttribute(string fkValuePropertyName)
            : base(fkValuePropertyName)
        {
        }
    }

    /// <summary>
    /// The column's written values become the named range RangeName; IncrementColumnPosition empty
    /// columns are left before it.
    /// </summary>
    public class ExcelFileIntegrationRangeNameAttribute : Attribute
    {
        public ExcelFileIntegrationRangeNameAttribute(string rangeName, int incrementColumnPosition = 0)
        {
            RangeName = rangeName;
            IncrementColumnPosition = incrementColumnPosition;
        }

        public string RangeName { get; }

        public int IncrementColumnPosition { get; }
    }

    /// <summary>The column's cells take their allowed values from the named range ListOverNameRange.</summary>
    public class ExcelFileIntegrationValidationListAttribute : Attribute
    {
        public ExcelFileIntegrationValidationListAttribute(string listOverNameRange)
        {
            ListOverNameRange = listOverNameRange;
        }

        public string ListOverNameRange { get; }
    }
}
