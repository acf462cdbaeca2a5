namespace ERP.Constants;

public enum TipoItart
{
    PADRE = 0,
}
