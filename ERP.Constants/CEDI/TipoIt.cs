namespace ERP.Constants.CEDI;

public enum TipoIt
{
    Normal = 0,
}
