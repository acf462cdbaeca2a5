namespace ERP.Constants
{
    /// <summary>
    /// Payroll periodicity codes that PILAFlatFileGenerator compares the run's periodicity with (only 022 names it).
    /// Codes as the payroll periodicities are numbered for the electronic payroll (1 weekly,
    /// 2 ten-day, 3 fourteen-day, 4 biweekly, 5 monthly); the generator treats every code but monthly as biweekly.
    /// </summary>
    public static class PeriocidadNominax
    {
        public static readonly CodNom Mensual = new CodNom("5", "Mensual");
    }
}
