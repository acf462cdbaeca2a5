namespace ERP.Entities.Results.CEDI;

/// <summary>
/// An item of a sales order with its document's type, number, third party and state, as the distribution
/// center lists it (GetItartGeneralResults): its extra data and the purchase-order item it is tied to.
/// </summary>
public partial class ItartGeneralResult
{
    public int id { get; set; }
    public int documentID { get; set; }
    public int orden { get; set; }
    public int? ordenpadre { get; set; }
    public string articuloID { get; set; }
    public string nomarticulo { get; set; }
    public int estado { get; set; }
    public string NomEstado { get; set; }
    public string TipoDocumento { get; set; }
    public string NumeroDocumento { get; set; }
    public string NomTerceroDoc { get; set; }
    public bool? despachodirecto { get; set; }
    public string DatosExtra { get; set; }
    public string DatosExtraDoc { get; set; }
    public int? ItPedRelaDocCediItOrdCompraID { get; set; }
}
