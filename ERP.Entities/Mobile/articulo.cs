namespace ERP.Entities.Mobile;

public partial class articulo
{
    public string anexo { get; set; }
    public int articulobaseID { get; set; }
    public decimal cantpeso { get; set; }
    public string ccostoID { get; set; }
    public string codigo { get; set; }
    public string codigo2 { get; set; }
    public string color { get; set; }
    public string detalle { get; set; }
    public decimal factorpeso { get; set; }
    public string grupoID { get; set; }
    public string impoconsumo { get; set; }
    public bool inactivo { get; set; }
    public string lineaID { get; set; }
    public string marcaID { get; set; }
    public string nombrepres { get; set; }
    public decimal? peso { get; set; }
    public int tareterentaID { get; set; }
    public string tarivaID { get; set; }
    public string tipo { get; set; }
}
