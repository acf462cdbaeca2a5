// Compiled only while ERP.Constants (branch constants) is not merged: the two ERP.Constants names
// that ERP.Core itself uses. ERP.Core.csproj drops this folder as soon as ../ERP.Constants exists.
namespace ERP.Constants
{
    public enum EstadoDocumento { Activo = 0, Anulado = 1, Separado, EnCompraParaAtender, Despachado, PorAutorizar, CerradoParcialmente }

    public class TipoNumeroDoc
    {
        public string TipoDoc { get; set; }
        public string NumDoc { get; set; }
    }
}
