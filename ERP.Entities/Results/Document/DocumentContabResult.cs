namespace ERP.Entities.Results.Document;

public partial class DocumentContabResult
{
    public int AreadatosID { get; set; }
    public string CcostoID { get; set; }
    public string ClaseDoc { get; set; }
    public string ConceptoID { get; set; }
    public bool EmpresaInveperio { get; set; }
    public int Estado { get; set; }
    public bool EstadoFludoc { get; set; }
    public int Id { get; set; }
    public string ImptoTarResult { get; set; }
    public List<DocumentContabItartResult> ItartsForContabResults { get; set; } = new List<DocumentContabItartResult>();
    public List<object> Itcontabsauto { get; set; } = new List<object>();
    public List<ItFpagoInfoResult> ItFpagoInfoResults { get; set; } = new List<ItFpagoInfoResult>();
    public string NombreConcepto { get; set; }
    public bool Numero { get; set; }
    public string Observac { get; set; }
    public string ProgramaCcostoID { get; set; }
    public string SubTipoDoc { get; set; }
    public string Tercero1PadreID { get; set; }
    public int Tercero2ID { get; set; }
    public string TerceroID1 { get; set; }
    public string Tipo { get; set; }
    public string TipoContabilizacion { get; set; }
    public string TipodocCcostoID { get; set; }
    public bool TipodocInvePerio { get; set; }
    public decimal VrFletes { get; set; }
    public decimal VrSubtotal { get; set; }
    public decimal VrTotal { get; set; }
}
