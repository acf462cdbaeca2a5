using Fennetix.EDocuments.Constants.DianPayRoll;

namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;

/// <summary>
/// PredecessorEliminaNomina
/// </summary>
public class PayRollDeletingPredecessor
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
    /// Nota DIAN: Corresponde a la fecha de generación del documento electrónico de nómina individual predecesor.
    /// ---Tipo------------------------
    /// Fecha
    /// ---Longitud Mínima---
    /// No tiene
    /// ---Longitud Máxima---
    /// No tiene
    /// </summary>
    public DateTime PredecessorGenerationDate { get; set; }
    /// <summary>
    /// Nota DIAN: Periodo del documento electrónico de nómina individual predecesor.
    /// ---PeriodoNomina---
    /// Tipo:(s) - Longitud Mínima: 1 - Longitud Máxima: No tiene
    /// </summary>
    public PayRollPeriod PayRollPeriod { get; set; }
    /// <summary>
    /// Nota DIAN: Número de documento del documento electrónico de nómina individual predecesor.
    /// ---NumeroSecuenciaNomina---
    /// Tipo:(s) - Longitud Mínima: 1 - Longitud Máxima: No tiene
    /// </summary>
    public PayRollSequenceNumber PayRollSequenceNumber { get; set; }
    /// <summary>
    /// Nota DIAN: Información del empleador para el documento electrónico de nómina individual predecesor.
    /// ---Empleador---
    /// Tipo:(s) - Longitud Mínima: 1 - Longitud Máxima: No tiene
    /// </summary>
    public PayRollEmployer PayRollEmployer { get; set; }
    /// <summary>
    /// Nota DIAN: Se debe informar el código de la ciudad o municipio de donde se genera la nómina, según códigos establecidos por el DANE.
    /// Tipo:(s) - Longitud Mínima: 5 - Longitud Máxima: 5
    /// </summary>
    public string PayRollGenerationCityCode { get; set; }
    /// <summary>
    /// Nota DIAN: Atributo para identificar la nómina como tipo individual
    /// ---Tipo------------------------
    /// String
    /// ---Longitud Mínima---
    /// 2
    /// ---Longitud Máxima---
    /// 3
    /// </summary>
    public PayRollTypeXML PayRollType { get; set; }
    /// <summary>
    /// Nota DIAN: Corresponde a una nota en particular para el documento electrónico de nómina individual predecesor.
    /// ---Tipo------------------------
    /// String
    /// ---Longitud Mínima---
    /// No tiene
    /// ---Longitud Máxima---
    /// No tiene
    /// </summary>
    public string? Notes { get; set; }
}
