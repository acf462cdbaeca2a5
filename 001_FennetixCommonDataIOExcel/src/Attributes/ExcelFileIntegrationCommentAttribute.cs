using System.ComponentModel;

namespace Fennetix.Common.DataIO.Excel.Attributes
{
    /// <summary>
    /// Atributo que provee la apertura a comentarios adicionales en el header de una columna de excel,
    /// generalmente en la descripción de la columna que se ha hereado del atributo <see cref="DescriptionAttribute"/>
    /// </summary>
    public class ExcelFileIntegrationCommentAttribute : DescriptionAttribute
    {
        /// <summary>
        /// The text is stored as Description and SetupFields uses it as the header cell comment.
        /// </summary>
        public ExcelFileIntegrationCommentAttribute(string comment)
            : base(comment)
        {

        }
    }
}
