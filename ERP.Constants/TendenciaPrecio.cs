namespace ERP.Constants;

/// <summary>Tendencia de un precio frente al anterior.</summary>
public enum TendenciaPrecio
{
    Nuevo = 0,
    Sube = 1,
    Baja = 2,
    Igual = 3,
}
