namespace Fennetix.EDocuments.Constants.DianUbl
{
    /// <summary>
    /// Codes for the list of credit note correction concepts.
    /// Note: Only one correction concept is allowed per credit note.
    /// </summary>
    public enum CorrectionConceptCreditNote
    {
        /// <summary>
        /// None=0 marks an unset concept. The Description attributes hold the display text for
        /// codes 1-6.
        /// </summary>
        None=0,
        [System.ComponentModel.Description("Devolución parcial de los bienes y/o no aceptación parcial del servicio")]
        DevolucionParcial=1,
        [System.ComponentModel.Description("Anulación de factura electrónica")]
        AnulacionFacturaElectronica=2,
        [System.ComponentModel.Description("Rebaja  o descuento parcial o total ")]
        RebajaTotalAplicada=3,
        [System.ComponentModel.Description("Ajuste de precio")]
        AjusteDePrecio=4,
        [System.ComponentModel.Description("Descuento comercial por pronto pago")]
        DescuentoComercialPorProntoPago=5,
        [System.ComponentModel.Description("Descuento comercial por volumen de ventas")]
        DescuentoComercialPorVolumenDeVentas=6
    }

    /// <summary>
    /// Credit note operation codes 20, 22 and 23. There is no 21.
    /// </summary>
    public enum CreditNoteOperationType
    {
        /// <summary>
        /// De conformidad con la normatividad vigente establecida por el decreto 2242 de 2015 y Resolución 0012 del 9 de febrero de 2016 
        /// </summary>
        NotaCreditoQueReferenciaUnaFacturaElectronica =20,
        /// <summary>
        /// De conformidad con la normatividad vigente establecida por el decreto 2242 de 2015 y Resolución 0012 del 9 de febrero de 2016 
        ///</summary>
        NotaCreditoSinReferenciaAFacturas =22,
        /// <summary>
        /// De conformidad con la normatividad vigente establecida por el decreto 2242 de 2015 y Resolución 0012 del 9 de febrero de 2016 
        ///</summary>
        NotaCreditoParaFacturaciónElectrónicaV1Decreto2242 = 23
    }
}
