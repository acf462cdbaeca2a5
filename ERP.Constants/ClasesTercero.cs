namespace ERP.Constants;

public enum ClasesTercero
{
}
