/*
 * Holds a document header together with its detail, payment and tax lines as collections. Every
 * list, and ImptoTarResult, starts as a new empty object, so a freshly built instance can be
 * iterated or added to without null checks. Only reassigning them can make them null.
 */
using ERP.Entities.Results.Taxes;

namespace ERP.Entities.Results.Document;

/// <summary>
/// A document with what its posting (contabUtil, ImpuFaventa, ImpuFacompra, ImpuNotaInventario ...) reads:
/// header, document type and third-party flags, totals, taxes, payment lines and detail lines.
/// Itcontabsauto collects the automatic ledger lines the posting builds.
/// </summary>
public partial class DocumentContabResult
{
    public int AreadatosID { get; set; }
    public string CcostoID { get; set; }
    public string ClaseDoc { get; set; }
    public string ConceptoID { get; set; }
    public bool EmpresaInveperio { get; set; }
    public int Estado { get; set; }
    /// <summary>
    /// EstadoFactuProg is int? and can be null, while Estado is a plain int.
    /// </summary>
    public int? EstadoFactuProg { get; set; }
    public string EstadoFludoc { get; set; }
    public bool EsFacturaObsequio { get; set; }
    public int Id { get; set; }
    public int? DocRela1ID { get; set; }
    public string DocRela1Tipo { get; set; }
    /// <summary>
    /// ImptoTarResult is a single instance, kept apart from the ItImptoReteResults list even though
    /// both use the DocumentImptoTareteResult type.
    /// </summary>
    public DocumentImptoTareteResult ImptoTarResult { get; set; } = new DocumentImptoTareteResult();
    public List<DocumentImptoTareteResult> ItImptoReteResults { get; set; } = new List<DocumentImptoTareteResult>();
    public List<DocumentContabItartResult> ItartsForContabResults { get; set; } = new List<DocumentContabItartResult>();
    public List<itcontab> Itcontabsauto { get; set; } = new List<itcontab>();
    public List<ItFpagoInfoResult> ItFpagoInfoResults { get; set; } = new List<ItFpagoInfoResult>();
    public string NombreConcepto { get; set; }
    public string Numero { get; set; }
    public string Observac { get; set; }
    public string ProgramaCcostoID { get; set; }
    public string SubTipoDoc { get; set; }
    public string Tercero1PadreID { get; set; }
    public string Tercero2ID { get; set; }
    public string TerceroID1 { get; set; }
    /// <summary>
    /// TerRegimenSimpleTributacion is bool?, so null is a third state apart from true and false.
    /// </summary>
    public bool? TerRegimenSimpleTributacion { get; set; }
    public string Tipo { get; set; }
    /// <summary>
    /// TipoContabilizacion is a plain int rather than an enum, so its meaning rests on the values
    /// its readers test for.
    /// </summary>
    public int TipoContabilizacion { get; set; }
    public bool TipodocAplicaIvaAsumido { get; set; }
    public bool TipodocAplicaTasaCambio { get; set; }
    public bool TipodocReteFuenteAsumida { get; set; }
    public string TipodocCcostoID { get; set; }
    public bool TipodocInvePerio { get; set; }
    public decimal Bolsas { get; set; }
    public decimal VrBono { get; set; }
    public decimal VrDtoGlobal { get; set; }
    public decimal VrFletes { get; set; }
    public decimal VrIbuaIcui { get; set; }
    public decimal VrIngresoRedePunto { get; set; }
    public decimal VrSubtotal { get; set; }
    public decimal VrTotal { get; set; }
}
