/*
 * Holds two payroll enums. The first is the XML document kind: individual is 102 and adjustment is
 * 103, each with a Spanish description. The second is the adjustment note action: replace or
 * delete.
 */
namespace Fennetix.EDocuments.Constants.DianPayRoll
{
    /// <summary>
    /// Table 27. 
    /// </summary>
   public enum PayRollTypeXML
    {
        None = 0,
        [System.ComponentModel.Description("Desprendible nómina individual electrónica")]
        IndividualPayroll = 102,
        [System.ComponentModel.Description("Desprendible nómina individual electrónica de ajuste")]
        IndividualPayrollAdjustment = 103
    }

    public enum PayrollAdjustmentTypeAccountingNote
    { 
        Replace=1,
        Delete =2
    }


}
