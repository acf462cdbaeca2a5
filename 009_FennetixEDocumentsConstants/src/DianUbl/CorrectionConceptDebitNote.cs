namespace Fennetix.EDocuments.Constants.DianUbl
{
    /// <summary>
    ///  Codes for the list of debit note correction concepts.
    ///  Note: Only one correction concept is allowed per debit note.
    /// </summary>
    public enum CorrectionConceptDebitNote
    {
        /// <summary>
        /// None=0 marks an unset concept. Codes 1-4 carry a Description label.
        /// </summary>
        None =0,
        [System.ComponentModel.Description("Intereses")]
        Intereses=1,
        [System.ComponentModel.Description("Gastos por cobrar")]
        GastosPorCobrar=2,
        [System.ComponentModel.Description("Cambio del valor")]
        CambioDelValor=3,
        [System.ComponentModel.Description("Otros")]
        Otros=4,
    }

    /// <summary>
    /// Debit note operation codes 30, 32 and 33. There is no 31.
    /// </summary>
    public enum DebitNoteOperationType
    {
        /// <summary>
        ///  De conformidad con la normatividad vigente establecida por el decreto 2242 de 2015 y Resolución 0012 del 9 de febrero de 2016
        /// </summary>
        NotaDebitoQueReferenciaUnaFacturaElectronica =30,
        /// <summary>
        /// De conformidad con la normatividad vigente establecida por el decreto 2242 de 2015 y Resolución 0012 del 9 de febrero de 2016
        /// </summary>
        NotaDebitoSinReferenciaAFacturas =32,
        /// <summary>
        /// De conformidad con la normatividad vigente establecida por el decreto 2242 de 2015 y Resolución 0012 del 9 de febrero de 2016
        /// </summary>
        NotaDebitoParaFacturaciónElectrónicaV1Decreto2242 = 33
    }
}
