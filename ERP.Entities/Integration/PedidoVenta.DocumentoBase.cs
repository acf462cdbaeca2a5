namespace ERP.Entities.Integration;

public partial class PedidoVenta : DocumentoBase
{
}
