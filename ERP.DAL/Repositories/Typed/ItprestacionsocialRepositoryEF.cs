using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;
using C = ERP.Constants.ClaseConceptoNomina;

namespace ERP.DAL
{
    /// <summary>
    /// Repository of the social benefit entries of the contracts (itprestacionsocial): the concept
    /// classes of each benefit, and the balances and consolidations up to a date (procedures named
    /// as the methods).
    /// </summary>
    public partial class ItprestacionsocialRepositoryEF : RepositoryEF<itprestacionsocial>
    {
        public ItprestacionsocialRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        private static string[] Codes(params ERP.Constants.CodNom[] classes) => classes.Select(c => c.Codigo).ToArray();

        /// <summary>Classes of the service bonus.</summary>
        public string[] ClasesConceptoPrimasPrestacionSocial => Codes(C.PrimaCausada, C.PrimaLiquidada, C.PrimaLiquidadaNoSalarial);

        /// <summary>Classes of the severance and its interest.</summary>
        public string[] ClaseConceptoCesantiasEIntereses => Codes(C.CesantiasCausadas, C.CesantiasLiquidadas, C.InteresesCesantiasCausados,
            C.InteresesCesantiasLiquidados, C.CesantiasConsolidadasAnosAnteriores, C.InteresesCesantiasConsolidadosAnosAnteriores,
            C.CesantiasLiquidadasPagadasEfectivamenteAlEmpleado);

        /// <summary>Classes of the vacations.</summary>
        public string[] ClasesConceptoVacacionesPrestacionSocial => Codes(C.VacacionesCausadas, C.VacacionesLiquidadas,
            C.VacacionesLiquidadasPagadasEnDinero, C.VacacionesLiquidadasFactorPrestacional);

        /// <summary>Classes of the monthly provision (accrual) of the benefits.</summary>
        public string[] ClaseProvisionPrestaciones => Codes(C.PrimaCausada, C.CesantiasCausadas, C.InteresesCesantiasCausados, C.VacacionesCausadas);

        private Task<List<PrestacionSocialResult>> Run(string procedureName, DateTime fechaCorte) =>
            DC.ExecuteProcedureAsync<PrestacionSocialResult>(procedureName, ("fechaCorte", fechaCorte));

        /// <summary>Severance and interest balances of the contracts up to the date.</summary>
        public Task<List<PrestacionSocialResult>> GetItprestacionsocialCeIcAsync(DateTime fechaCorte) => Run("GetItprestacionsocialCeIcAsync", fechaCorte);

        /// <summary>Bonus balances of the contracts up to the date.</summary>
        public Task<List<PrestacionSocialResult>> GetItprestacionsocialPrAsync(DateTime fechaCorte) => Run("GetItprestacionsocialPrAsync", fechaCorte);

        /// <summary>Vacation balances of the contracts up to the date.</summary>
        public Task<List<PrestacionSocialResult>> GetItprestacionsocialVaAsync(DateTime fechaCorte) => Run("GetItprestacionsocialVaAsync", fechaCorte);

        /// <summary>Severance and interest accrued by the payroll up to the date, to consolidate.</summary>
        public Task<List<PrestacionSocialResult>> GetConsolidadoCeIcAsync(DateTime fechaCorte) => Run("GetConsolidadoCeIcAsync", fechaCorte);

        public Task<List<PrestacionSocialResult>> GetConsolidadoPrAsync(DateTime fechaCorte) => Run("GetConsolidadoPrAsync", fechaCorte);

        public Task<List<PrestacionSocialResult>> GetConsolidadoVaAsync(DateTime fechaCorte) => Run("GetConsolidadoVaAsync", fechaCorte);
    }
}
