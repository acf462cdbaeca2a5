namespace Fennetix.EDocuments.Constants.DianPayRoll
{
    /// <summary>
    /// Tipo de incapacidad de trabajo
    /// </summary>
    public enum PayrollIncapacityToWorkType
    {
        /// <summary>
        /// Enfermedad General
        /// </summary>
        Common =1,
        /// <summary>
        /// Enfermedad Profesional
        /// </summary>
        IndividualPayrollAdjustmentProfessional=2,
        /// <summary>
        /// Enfermedad Laboral
        /// </summary>
        Labour=3
    }  
}
