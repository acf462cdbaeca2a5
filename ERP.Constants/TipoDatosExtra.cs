namespace ERP.Constants;

public enum TipoDatosExtra
{
    Ajuste_Documento = 0,
    ConfiguracionProcesoOrdenCompra = 1,
}
