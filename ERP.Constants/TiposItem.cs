namespace ERP.Constants;

public enum TiposItem
{
    Normal = 0,
}
