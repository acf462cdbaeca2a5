using Fennetix.EDocuments.Constants;
using Fennetix.EDocuments.Constants.DianPayRoll;

namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;
/// <summary>
/// PayRollDocument
/// </summary>
public class PayRollDocument
{
    /// <summary>
    /// Obligatorio: Aplicación producutora del documento
    /// </summary>
    public OriginClientApplication OriginClientApp { get; set; }
    /// <summary>
    /// Obligatorio: Identificador del documento
    /// </summary>
    public int DocumentID { get; set; }
    /// <summary>
    /// En caso de uno de estos documentos, indicar el ID del documento al que se esta heredando la configuración 
    /// </summary>
    public int? RelatedDocumentID { get; set; }
    /// <summary>
    /// Nota DIAN: Atributo para identificar si el documento electrónico de nómina individual es de tipo de nota de ajuste o no. 
    /// </summary>
    public PayrollAdjustmentTypeAccountingNote NoteType { get; set; }
    /// <summary>
    /// Nota DIAN: Grupo de entidades novedad
    /// </summary>
    public PayRollNovelty? PayRollNovelty { get; set; }
    /// <summary>
    /// Nota DIAN: Grupo de entidades PayRollPeriod
    /// </summary>
    public PayRollPeriod PayRollPeriod { get; set; }
    /// <summary>
    /// Nota DIAN: Grupo entidades PayRollSequenceNumber
    /// </summary>
    public PayRollSequenceNumber PayRollSequenceNumber { get; set; }
    /// <summary>
    /// Nota DIAN: Se debe informar el código de la ciudad o municipio de donde se genera la nómina, según códigos establecidos por el DANE.
    /// </summary>
    public string PayRollGenerationCityCode { get; set; }
    /// <summary>
    /// Nota DIAN: Atributo para identificar la nómina como tipo individual
    /// </summary>
    public PayRollTypeXML PayRollType { get; set; }
    /// <summary>
    /// Nota DIAN: Corresponde a una nota en particular para el documento electrónico de nómina individual.
    /// </summary>
    public string? Notes { get; set; }
    /// <summary>
    /// Grupo de entidades PayRollEmployer
    /// </summary>
    public PayRollEmployer PayRollEmployer { get; set; }
    /// <summary>
    /// Grupo de entidades PayrollWorker
    /// </summary>
    public PayRollWorker PayrollWorker { get; set; }
    /// <summary>
    /// Grupo de entidades PayRollPayment
    /// </summary>
    public PayRollPayment PayRollPayment { get; set; }
    /// <summary>
    /// Nota DIAN: Corresponde a la Fecha de pago del documento electrónico de nómina individual. 
    /// </summary>
    public DateTime PaymentDate { get; set; }
    /// <summary>
    /// Grupo de entidades PayRollAccruals
    /// </summary>
    public PayRollAccruals Accruals { get; set; }
    /// <summary>
    /// Grupo de entidades PayRollDeductions
    /// </summary>
    public PayRollDeductions Deductions { get; set; }
    /// <summary>
    /// Nota DIAN: Corresponde a un valor de ajuste o de redondeo para el documento electrónico de nómina individual.
    /// </summary>
    public decimal Rounding { get; set; }
    /// <summary>
    /// Nota DIAN: Corresponde al total de los devengados que corresponden al documento electrónico de nómina individual.
    /// </summary>
    public decimal TotalAccrued { get; set; }
    /// <summary>
    /// Nota DIAN: Corresponde al total de las deducciones que corresponden al documento electrónico de nómina individual.
    /// </summary>
    public decimal TotalDeductions { get; set; }
    /// <summary>
    /// Nota DIAN: Corresponde al total del documento electrónico de nómina individual que se le pagará al empleado. Este valor corresponde al valor total devengado – valor total deducido +/- redondeo.
    /// </summary>
    public decimal TotalDocument { get; set; }
    /// <summary>
    /// Nota DIAN: Documento electrónico de nómina individual del reemplazado.
    /// </summary>
    public PayRollReplacingPredecessor? ReplacingPredecessor { get; set; }
    /// <summary>
    /// Nota DIAN: Documento electrónico de nómina individual del eliminado.
    /// </summary>
    public PayRollDeletingPredecessor? DeletingPredecessor { get; set; }
    /// <summary>
    /// Jornada laboral del empleador
    /// </summary>
    public int WorkingShiftHours { get; set; } = 8;
}
