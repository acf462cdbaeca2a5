namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;

/// <summary>
/// PredecessorReemplazaNomina
/// </summary>
public class PayRollReplacingPredecessor
{
    /// <summary>
    /// Nota DIAN: Prefijo seguido del consecutivo del documento electrónico de nómina individual predecesor.
    /// ---Tipo------------------------
    /// String
    /// ---Longitud Mínima---
    /// 1
    /// ---Longitud Máxima---
    /// No tiene
    /// </summary>
    public string PredecessorNumber { get; set; }
    /// <summary>
    /// Nota DIAN: Atributo con el valor del cune del documento electrónico de nómina individual predecesor.
    /// ---Tipo------------------------
    /// String
    /// ---Longitud Mínima---
    /// 96
    /// ---Longitud Máxima---
    /// 96
    /// </summary>
    public string PredecessorCUNE { get; set; }
    /// <summary>
    /// Nota DIAN: Corresponde a la fecha de generación del documento electrónico de nómina individual predecesor.(AAAAA-MM-DD NOTA: La fecha no puede ser posterior a la actual
    /// ---Tipo------------------------
    /// Fecha
    /// ---Longitud Mínima---
    /// No tiene
    /// ---Longitud Máxima---
    /// No tiene
    /// </summary>
    public DateTime PredecessorGenerationDate { get; set; }
}
