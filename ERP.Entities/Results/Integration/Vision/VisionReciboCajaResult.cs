namespace ERP.Entities.Results.Integration.Vision;

public partial class VisionReciboCajaResult
{
    public string CCODIGO { get; set; }
    public string clasedoc { get; set; }
    public int cobradorID { get; set; }
    public string detalle { get; set; }
    public int docrelaID { get; set; }
    public int documentID { get; set; }
    public DateTime fecha { get; set; }
    public DateTime fechaven { get; set; }
    public string MCCONCP { get; set; }
    public string MCDOCAFE { get; set; }
    public string MCDOCUM { get; set; }
    public string MCENTRY { get; set; }
    public int MCFCHVEN { get; set; }
    public DateTime MCFECHA { get; set; }
    public string MCODRET1 { get; set; }
    public string MCODRET2 { get; set; }
    public string MCODRET3 { get; set; }
    public decimal MCRETEN1 { get; set; }
    public decimal MCRETEN2 { get; set; }
    public decimal MCRETEN3 { get; set; }
    public string MCTIPO { get; set; }
    public decimal MCVALOR { get; set; }
    public string MCVENDED { get; set; }
    public decimal MCVLRBRU { get; set; }
    public decimal MCVLRDES { get; set; }
    public string numero { get; set; }
    public string numerodocrela { get; set; }
    public int terceroID { get; set; }
    public string tipo { get; set; }
    public string tipodocrela { get; set; }
    public decimal vrDto { get; set; }
    public decimal vrfpago { get; set; }
}
