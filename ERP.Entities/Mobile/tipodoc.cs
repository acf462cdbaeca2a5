namespace ERP.Entities.Mobile;

public partial class tipodoc
{
    public bool aplicatasacambio { get; set; }
    public string areadatosID { get; set; }
    public string bodegaID { get; set; }
    public string bodegaitem { get; set; }
    public string ccostoID { get; set; }
    public string clasedoc { get; set; }
    public string codigo { get; set; }
    public string consec { get; set; }
    public string consecman { get; set; }
    public string encabe1 { get; set; }
    public string encabe2 { get; set; }
    public string encabe3 { get; set; }
    public string encabe4 { get; set; }
    public bool eselectronica { get; set; }
    public DateTime fechresol { get; set; }
    public bool inactivo { get; set; }
    public object listprecioID { get; set; }
    public string noimpdoc { get; set; }
    public decimal noiva { get; set; }
    public string nombre { get; set; }
    public decimal preconiva { get; set; }
    public string tareteID { get; set; }
    public int tareteIvaID { get; set; }
    public string terceroID { get; set; }
    public string vendedorID { get; set; }
}
