namespace Pritetra.WelneDor
{
    /// <summary>
    /// Holds one import problem, with its message and the cell address it concerns. The address is
    /// null for file-level problems such as a column-count mismatch. CellImportValidation and
    /// Import fill the list of these, and Import returns false when the list isn't empty.
    /// </summary>
    public class ExcelFileIntegrationErrorValidation
    {
        /// <summary>
        /// Mensaje de validación de celda
        /// </summary>
        public string Message
        {
            get; set;
        }

        /// <summary>
        /// Dirección de la celda
        /// </summary>
        public string CellAddress
        {
            get; set;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ExcelFileIntegrationErrorValidation(string message, string cellAddress)
        {
            Message = message;
            CellAddress = cellAddress;
        }
    }
}
