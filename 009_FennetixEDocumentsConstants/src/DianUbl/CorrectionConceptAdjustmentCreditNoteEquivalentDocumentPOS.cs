namespace Fennetix.EDocuments.Constants.DianUbl
{
    /// <summary>
    /// Codes for the list of credit note correction concepts.
    /// Note: Only one correction concept is allowed per credit note.
    /// </summary>
    public enum CorrectionConceptAdjustmentCreditNoteEquivalentDocumentPOS
    {
        /// <summary>
        /// None=0 means no concept was chosen. Only one concept applies per note.
        /// </summary>
        None = 0,
        [System.ComponentModel.Description("Devolución parcial de los bienes y/o no aceptación parcial del servicio")]
        DevolucionParcial=1,
        [System.ComponentModel.Description("Anulación del documento equivalente electrónico")]
        AnulacionDocumentoEquivalenteElectronico=2,
        [System.ComponentModel.Description("Rebaja  o descuento parcial o total ")]
        RebajaTotalAplicada=3,
        [System.ComponentModel.Description("Ajuste de precio")]
        AjusteDePrecio=4,
        [System.ComponentModel.Description("Otros")]
        Otros =5
    }
}
