namespace ERP.Entities.Mobile;

public partial class fpago
{
    public string codigo { get; set; }
    public string cuentaID { get; set; }
    public string detalle { get; set; }
    public string encompegr { get; set; }
    public string enfapos { get; set; }
    public string enfaventa { get; set; }
    public string enpedido { get; set; }
    public string enrbopag { get; set; }
    public string tipo { get; set; }
    public string tipopago { get; set; }
}
