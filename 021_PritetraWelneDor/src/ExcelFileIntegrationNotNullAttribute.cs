using System;

namespace Pritetra.WelneDor
{
    /// <summary>
    /// Marker with no data; on a field, it makes a blank cell an import error.
    /// </summary>
    public class ExcelFileIntegrationNotNullAttribute: Attribute
    {
    }
}
