namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;

/// <summary>
/// NoveltiesOfAdjustment
/// PayrollAdjustmentsNovelty
/// </summary>
public class PayRollNovelty
{
    /// <summary>
    /// Nota DIAN: Cune de la novedad, es decir que el documento electrónico de nómina tiene dentro de su nota ajuste ADJUNTANDO EN UNO O VARIOS SEGMENTOS XML EL(LOS) ENVÍO(S) DE LA(S) NOVEDAD(ES) QUE ESTARÁ REFLEJANDO
    /// </summary>
    public string CuneNov { get; set; }

}
