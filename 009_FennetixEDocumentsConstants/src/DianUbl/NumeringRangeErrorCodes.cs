namespace Fennetix.EDocuments.Constants.DianUbl;

/// <summary>
/// NumeringRangeErrorCode
/// </summary>
public static class NumeringRangeErrorCodes
{
    /// <summary>
    /// Response codes that mean a numbering range error. "303" appears twice, which gives the same
    /// result for membership checks.
    /// </summary>
    public static readonly string[] NumeringRangeErrorCode =
    {
        //401 ERROR: El rango de numeración autorizado ha caducado               
        //301 ERROR: Rango de numeración no autorizado              
        //302 ERROR: La secuencia de la numeración según el atributo “Prefix” y el número”        
        //303 ERROR: Rango de numeración vencido, caídas de secuencia anteriores        
        //303 ERROR: Rango de numeración vencido
        "401", "301", "302", "303", "303"
    };
}
