namespace ERP.Constants;

/// <summary>Código de tipo de los datos extra (DatosExtra.TipoId); los mismos números que ERP.Core.DatosExtra.TiposDatosExtra.</summary>
public static class TipoDatosExtra
{
    public const int Ajuste_Documento = 26;
    public const int ConfiguracionProcesoOrdenCompra = 22;
}
