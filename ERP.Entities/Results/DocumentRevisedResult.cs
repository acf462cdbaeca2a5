namespace ERP.Entities.Results;

public partial class DocumentRevisedResult
{
    public bool anulado { get; set; }
    public int bodega2ID { get; set; }
    public int bodegaID { get; set; }
    public string clasedoc { get; set; }
    public int cobradorID { get; set; }
    public string estado { get; set; }
    public bool estadoadicional { get; set; }
    public bool estadofludoc { get; set; }
    public DateTime fecha { get; set; }
    public DateTime fecha1 { get; set; }
    public int id { get; set; }
    public List<object> Itarts { get; set; }
    public List<object> Itcontabs { get; set; }
    public List<object> Itfpagos { get; set; }
    public DateTime logfecreo { get; set; }
    public string logfecreopkt { get; set; }
    public string msjreqaprobcomer { get; set; }
    public string numero { get; set; }
    public string observac { get; set; }
    public string observac2 { get; set; }
    public bool revisado { get; set; }
    public string terceroID1 { get; set; }
    public bool tipo { get; set; }
    public int vendedorID { get; set; }
    public string versionfila { get; set; }
    public decimal vriva { get; set; }
    public decimal vrsubtotal { get; set; }
    public decimal vrtotal { get; set; }
}
