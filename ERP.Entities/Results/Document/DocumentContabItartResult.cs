namespace ERP.Entities.Results.Document;

public partial class DocumentContabItartResult
{
    public int AreaDatosBodegaID { get; set; }
    public int AreadatosEmpresaID { get; set; }
    public int AreaDatosID { get; set; }
    public int areadatosID { get; set; }
    public int ArticuloID { get; set; }
    public string auto { get; set; }
    public decimal base2 { get; set; }
    public decimal Cantidad { get; set; }
    public int CcostoFinalID { get; set; }
    public string ccostoID { get; set; }
    public string CostError { get; set; }
    public decimal credito { get; set; }
    public int ctacostovenID { get; set; }
    public int CtaInvenArtID { get; set; }
    public int ctaipoconID { get; set; }
    public int? CtaIvaCompraID { get; set; }
    public int? CtaIvaDevCompraID { get; set; }
    public string CtaSalidaID { get; set; }
    public int cuentaID { get; set; }
    public decimal debito { get; set; }
    public string Detalle { get; set; }
    public string detalle { get; set; }
    public int empresaID { get; set; }
    public bool? Especial { get; set; }
    public string GrupoCtasResult { get; set; }
    public int Id { get; set; }
    public string ItartPadreTarivaID { get; set; }
    public string Key { get; set; }
    public string nodeduc { get; set; }
    public string NomArticulo { get; set; }
    public string NombreTarIva { get; set; }
    public decimal PIva { get; set; }
    public string Ref1 { get; set; }
    public string Ref2 { get; set; }
    public string Ref3 { get; set; }
    public string TarIvaCtaGastoIvaConsumoID { get; set; }
    public string TarIvaCtaIvaConsumoID { get; set; }
    public string TarIvaID { get; set; }
    public int terceroID { get; set; }
    public string TerceroID1 { get; set; }
    public string TipoArt { get; set; }
    public string TipoImpExogena { get; set; }
    public string tipoimpexogena { get; set; }
    public string TipoServArt { get; set; }
    public decimal VrCostoTotal { get; set; }
    public decimal vrcostototal { get; set; }
    public decimal VrDto { get; set; }
    public decimal VrIbuaIcui { get; set; }
    public decimal VrIco { get; set; }
    public decimal vrico { get; set; }
    public decimal VrIva { get; set; }
    public decimal? VrValor2 { get; set; }
    public decimal? VrValor3 { get; set; }
}
