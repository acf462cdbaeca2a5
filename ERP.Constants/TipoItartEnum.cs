namespace ERP.Constants;

public enum TipoItartEnum
{
    Itart = 0,
    Agrupacion = 1,
    Titulo = 2,
}
