namespace ERP.Constants;

/// <summary>Código de error de costeo (itart.costerror).</summary>
public enum CodigoErrorCosto : short
{
    FaltanMovimientosPorVersionar = 1,
}
