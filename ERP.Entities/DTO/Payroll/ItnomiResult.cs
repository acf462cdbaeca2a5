namespace ERP.Entities.DTO.Payroll;

public partial class ItnomiResult
{
    public decimal @base { get; set; }
    public decimal cantdiaslab { get; set; }
    public string clasecn { get; set; }
    public string claseretecodigoid { get; set; }
    public int conceptoID { get; set; }
    public int contratoID { get; set; }
    public string detalle { get; set; }
    public decimal dias { get; set; }
    public int documentID { get; set; }
    public object documento { get; set; }
    public int empresaID { get; set; }
    public DateTime? fecha { get; set; }
    public DateTime FechaInicioPeriodonomi { get; set; }
    public string NombreConcepto { get; set; }
    public string Numero { get; set; }
    public int orden { get; set; }
    public decimal porcen { get; set; }
    public short procedimiento { get; set; }
    public string subclasecn { get; set; }
    public int terceroID { get; set; }
    public string Tipo { get; set; }
    public decimal valor { get; set; }
}
