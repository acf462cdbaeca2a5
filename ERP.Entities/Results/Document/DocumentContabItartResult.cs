namespace ERP.Entities.Results.Document;

public partial class DocumentContabItartResult
{
    public int AreadatosEmpresaID { get; set; }
    public int AreaDatosID { get; set; }
    public string ArticuloID { get; set; }
    public decimal Cantidad { get; set; }
    public string ccostoID { get; set; }
    public string CtaSalidaID { get; set; }
    public string Detalle { get; set; }
    public GrupoCtasResult GrupoCtasResult { get; set; }
    public int Id { get; set; }
    public string ItartPadreTarivaID { get; set; }
    public decimal PIva { get; set; }
    public string Ref1 { get; set; }
    public string Ref2 { get; set; }
    public string Ref3 { get; set; }
    public string TarIvaCtaGastoIvaConsumoID { get; set; }
    public string TarIvaCtaIvaConsumoID { get; set; }
    public string TarIvaID { get; set; }
    public string TerceroID1 { get; set; }
    public decimal VrCostoTotal { get; set; }
    public decimal VrIco { get; set; }
    public decimal VrIva { get; set; }
    public decimal? VrValor2 { get; set; }
    public decimal? VrValor3 { get; set; }
}
