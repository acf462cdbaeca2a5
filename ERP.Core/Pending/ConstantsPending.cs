// Compiled only where ../ERP.Constants is missing: the two ERP.Constants names that ERP.Core itself
// uses. ERP.Core.csproj leaves this folder out when ../ERP.Constants exists.
namespace ERP.Constants
{
    public enum EstadoDocumento { Activo = 0, Anulado = 1, Separado, EnCompraParaAtender, Despachado, PorAutorizar, CerradoParcialmente }

    public class TipoNumeroDoc
    {
        public string TipoDoc { get; set; }
        public string NumDoc { get; set; }
    }
}
