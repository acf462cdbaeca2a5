namespace Fennetix.EDocuments.Constants.DianUbl
{
    /// <summary>
    /// Codes for a list of references to additional documents.
    /// </summary>
    public enum AdditionalDocumentReferenceTypeCode
    {
        /// <summary>
        /// Orden de Entrega-Remisión
        /// </summary>
        OrdenDeEntregaRemision =0,
        /// <summary>
        /// Referencias internas R1
        /// </summary>        
        ReferenciasInternasR1 =1,
        /// <summary>
        /// Referencias internas R2
        /// </summary>
        ReferenciasInternasR2 =2,

        /// <summary>
        /// Factura por talonario/Contingencia
        /// </summary>
        FacturaTalonarioContingencia =3 

    }

}
