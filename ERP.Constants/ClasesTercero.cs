namespace ERP.Constants;

/// <summary>Clases de tercero (filtro de búsqueda).</summary>
public enum ClasesTercero
{
}
