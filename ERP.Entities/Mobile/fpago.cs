/*
 * Flat holder keyed by string codigo, with one bool flag for each en... field and an int tipo
 * beside a nullable tipopago.
 */
namespace ERP.Entities.Mobile;

public partial class fpago
{
    public string codigo { get; set; }
    public string cuentaID { get; set; }
    public string detalle { get; set; }
    public int empresaID { get; set; }
    public bool encompegr { get; set; }
    public bool enfacompra { get; set; }
    public bool enfapos { get; set; }
    public bool enfaventa { get; set; }
    public bool ennotacreditocxp { get; set; }
    public bool ennotadebitocxc { get; set; }
    public bool enpedido { get; set; }
    public bool enrbopag { get; set; }
    public DateTime fcreo { get; set; }
    public DateTime fupdate { get; set; }
    /// <summary>
    /// redondefectifpago is a string, not a number, so it is not parsed or validated here.
    /// </summary>
    public string redondefectifpago { get; set; }
    public int tipo { get; set; }
    public int? tipopago { get; set; }
}
