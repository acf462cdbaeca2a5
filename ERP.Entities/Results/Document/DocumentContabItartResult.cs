/*
 * All values are plain settable properties with no logic. Any choice between the cost-centre
 * fields (ccostoID, CcostoIDItem, CcostoFinalID), or among the many VAT account fields, is made by
 * the code that reads them. GrupoCtasResult is a nested object with no initializer, so it is null
 * until assigned.
 */
namespace ERP.Entities.Results.Document;

/// <summary>
/// A detail line (itart) of a document as its posting reads it: article and type, account group,
/// VAT rate and its accounts, cost centre, amounts.
/// </summary>
public partial class DocumentContabItartResult
{
    public int AreadatosEmpresaID { get; set; }
    public int AreaDatosID { get; set; }
    public int? AreaDatosBodegaID { get; set; }
    public string ArticuloID { get; set; }
    public string NomArticulo { get; set; }
    public string TipoArt { get; set; }
    public string TipoServArt { get; set; }
    /// <summary>
    /// Especial is bool?, so null is a third state that must be handled apart from false.
    /// </summary>
    public bool? Especial { get; set; }
    public decimal Cantidad { get; set; }
    public string ccostoID { get; set; }
    public string CcostoIDItem { get; set; }
    public string CcostoFinalID { get; set; }
    public string CostError { get; set; }
    public string CtaInvenArtID { get; set; }
    public string CtaSalidaID { get; set; }
    public string CtaIvaVentaID { get; set; }
    public string CtaIvaDevVentaID { get; set; }
    public string CtaIvaRedencionID { get; set; }
    public string CtaIvaAsumidoID { get; set; }
    public string CtaIvaCompraID { get; set; }
    public string CtaIvaDevCompraID { get; set; }
    /// <summary>
    /// esIVAAsumido is a per-line flag, separate from the TipodocAplicaIvaAsumido flag on
    /// DocumentContabResult.
    /// </summary>
    public bool esIVAAsumido { get; set; }
    public string Detalle { get; set; }
    public GrupoCtasResult GrupoCtasResult { get; set; }
    public int? GrupoImptoID { get; set; }
    /// <summary>
    /// Id and ItartRId are separate ints; nothing here ties one to the other.
    /// </summary>
    public int Id { get; set; }
    public int ItartRId { get; set; }
    public string ItartPadreTarivaID { get; set; }
    public int Orden { get; set; }
    public decimal PIva { get; set; }
    public string Ref1 { get; set; }
    public string Ref2 { get; set; }
    public string Ref3 { get; set; }
    public string TarIvaCtaGastoIvaConsumoID { get; set; }
    public string TarIvaCtaIvaConsumoID { get; set; }
    public string TarIvaID { get; set; }
    public string NombreTarIva { get; set; }
    public bool TarIvaEsInc { get; set; }
    public string TerceroID1 { get; set; }
    public string TipoImpExogena { get; set; }
    public decimal VrCostoTotal { get; set; }
    public decimal VrDto { get; set; }
    public decimal VrIbuaIcui { get; set; }
    public decimal VrIco { get; set; }
    public decimal VrIva { get; set; }
    public decimal VrReteIva { get; set; }
    public decimal VrTotal { get; set; }
    /// <summary>
    /// VrValor1 to VrValor3 are nullable, unlike the other amounts, so sums over them need a null
    /// check or a default.
    /// </summary>
    public decimal? VrValor1 { get; set; }
    public decimal? VrValor2 { get; set; }
    public decimal? VrValor3 { get; set; }
}
