using System.Reflection;

namespace Pritetra.WelneDor
{
    /// <summary>
    /// Describes one mapped field of T: its reflection handle, the 1-based column it occupies, the
    /// header text and cell comment, the Excel number format, and whether a blank cell is an error.
    /// The constructor of ExcelFileIntegration creates one per public field. Export uses them to
    /// lay out and format columns, and Import uses them to find, validate and set each cell's
    /// field.
    /// </summary>
    public class ExcelFileIntegrationFieldInfo
    {
        /// <summary>
        /// Nombre del campo
        /// </summary>
        public string Name
        {
            get; set;
        }

        /// <summary>
        /// Descripción del campo
        /// </summary>
        public string NameDescription
        {
            get; set;
        }

        /// <summary>
        /// Referencia del campo
        /// </summary>
        public FieldInfo FieldInfo
        {
            get; set;
        }
        /// <summary>
        /// Posición de campo
        /// </summary>
        public int Position
        {
            get; set;
        }


        /// <summary>
        /// Formato
        /// </summary>
        public string Format
        {
            get; set;
        }

        /// <summary>
        /// Comentario en celda
        /// </summary>
        public string Comment
        {
            get; set;
        }

        /// <summary>
        /// Celda Obligatoria
        /// </summary>
        public bool NotNull
        {
            get; set;
        }

    }
}
