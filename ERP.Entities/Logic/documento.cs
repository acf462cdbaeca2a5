using System.ComponentModel.DataAnnotations.Schema;

namespace ERP.Entities
{
    public partial class documento
    {
        /// <summary>True while the document is being created (not yet stored); not a column.</summary>
        [NotMapped]
        public bool EsNuevoDoc { get; set; }

        /// <summary>
        /// Display form of a document reference, "tipo-numero" (for example "FV-100"), the form the
        /// parts use in their messages.
        /// </summary>
        public static string FormatDoc(string tipo, string numero)
        {
            return $"{tipo}-{numero}";
        }

        /// <summary>
        /// Shallow copy of the document's values (same id and references), a snapshot to compare
        /// against after the document has been changed; the copy is not tracked by the context.
        /// </summary>
        public documento Clone()
        {
            return (documento)MemberwiseClone();
        }
    }
}
