using ERP.Entities.Extended;

namespace ERP.Entities
{
    /// <summary>
    /// What a document upload takes from its document type (013 DocumentServices.CreateDocumentFromDocMobileV3):
    /// the numbering (<see cref="consecObj"/>), the default warehouse, whether the type is electronic,
    /// and the process to queue for the stored document.
    /// </summary>
    public class TipoDocExtensions
    {
        private readonly tipodoc tipodoc;

        /// <param name="tipodoc">The document type (null when no type matched: the type's values then read as unset).</param>
        /// <param name="exist">Whether the document already exists on the server; the type's values are the same either way.</param>
        public TipoDocExtensions(tipodoc tipodoc, bool exist)
        {
            this.tipodoc = tipodoc;
        }

        /// <summary>The numbering of the type.</summary>
        public tipodocExtended consecObj { get; set; }

        /// <summary>The type's default warehouse (tipodoc.bodegaID).</summary>
        public string bodegaID => tipodoc?.bodegaID;

        /// <summary>Whether the type issues electronic documents (tipodoc.eselectronica; unset counts as no).</summary>
        public bool EsElectronica => tipodoc?.eselectronica ?? false;

        /// <summary>The process to run for the stored document; null when none is set (the type records none).</summary>
        public proceso proceso { get; set; }
    }
}
