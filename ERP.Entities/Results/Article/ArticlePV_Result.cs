/*
 * Flat result with many text fields, a few decimal amounts, two dates and an int TerceroID.
 * Several members named like view models or lists are typed as string: bodegaMultipleViewModel,
 * empresasHijasViewModel, ModelItems and tiposcontroles. Any structure in them has to be parsed by
 * the caller. TerceroID is an int here, whereas other results in this set hold terceroID as a
 * string.
 */
namespace ERP.Entities.Results.Article;

public partial class ArticlePV_Result
{
    public string _PedidoP { get; set; }
    public string _PedidoV { get; set; }
    public string alma01 { get; set; }
    public string asignacionividadPedido { get; set; }
    public string BodegaID { get; set; }
    public string bodegaMultipleViewModel { get; set; }
    public decimal CargeIVA { get; set; }
    public string ConsecutivoItemPedido { get; set; }
    public decimal ctrlbase { get; set; }
    public string Doc { get; set; }
    public string empresasHijasViewModel { get; set; }
    public DateTime FechaCreacionInicial_DT { get; set; }
    public DateTime FechaEntrega { get; set; }
    public decimal IvaProveedor { get; set; }
    public decimal Minimosmaximosconsumo { get; set; }
    public string ModelItems { get; set; }
    public string MonedaCod { get; set; }
    public string ProveedorID { get; set; }
    public string RemisionV { get; set; }
    public string sinexistencias { get; set; }
    public int TerceroID { get; set; }
    public string tiposcontroles { get; set; }
}
