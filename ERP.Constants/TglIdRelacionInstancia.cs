namespace ERP.Constants;

/// <summary>Relación de instancia de un artículo (relacioninstanciatipo).</summary>
public enum TglIdRelacionInstancia
{
    ENDATA = 0,
    ENMAESTRO = 1,
    ENHIJO = 2,
}
