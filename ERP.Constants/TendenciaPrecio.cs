namespace ERP.Constants;

public enum TendenciaPrecio
{
    Nuevo = 0,
    Sube = 1,
    Baja = 2,
    Igual = 3,
}
