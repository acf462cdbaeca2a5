using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;
using C = ERP.Constants.ClaseConceptoNomina;

namespace ERP.DAL
{
    /// <summary>
    /// Repository of the social benefit entries of the contracts (itprestacionsocial): the concept
    /// classes of each benefit, the balances (its entries) and what the payroll accrued (its lines)
    /// up to a date.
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

        /// <summary>The benefit entries of the classes dated up to the cut-off.</summary>
        private Task<List<PrestacionSocialResult>> Saldos(DateTime fechaCorte, string[] clases) =>
            DbSet.AsNoTracking().Where(p => p.contratoID != null && p.fecha <= fechaCorte && clases.Contains(p.claseconcepto))
                .Select(p => new PrestacionSocialResult
                {
                    DocumentID = p.documentID, ContratoID = p.contratoID.Value, EmpresaID = p.empresaID, Fecha = p.fecha, Claseconcepto = p.claseconcepto,
                    Subtipodoc = p.subtipodoc, Valor = p.valor, Dias = p.dias, Diasfiscal = p.diasfiscal,
                }).ToListAsync();

        /// <summary>The payroll lines accruing the benefit (its classes among ClaseProvisionPrestaciones) on documents not voided dated up to the cut-off.</summary>
        private Task<List<PrestacionSocialResult>> Consolidado(DateTime fechaCorte, string[] clases)
        {
            var causadas = clases.Intersect(ClaseProvisionPrestaciones).ToArray();
            return DC.itnomi.AsNoTracking().Where(it => !it.documento.anulado && it.documento.fecha <= fechaCorte && causadas.Contains(it.conceptonomina.clase))
                .Select(it => new PrestacionSocialResult
                {
                    DocumentID = it.documentID, ContratoID = it.contratoID, EmpresaID = it.documento.empresaID, Fecha = it.documento.fecha,
                    Claseconcepto = it.conceptonomina.clase, Subtipodoc = it.documento.tipodoc.subtipodoc, Valor = it.valor, Dias = it.dias ?? 0, Diasfiscal = it.diasfiscal,
                }).ToListAsync();
        }

        /// <summary>Severance and interest balances of the contracts up to the date.</summary>
        public Task<List<PrestacionSocialResult>> GetItprestacionsocialCeIcAsync(DateTime fechaCorte) => Saldos(fechaCorte, ClaseConceptoCesantiasEIntereses);

        /// <summary>Bonus balances of the contracts up to the date.</summary>
        public Task<List<PrestacionSocialResult>> GetItprestacionsocialPrAsync(DateTime fechaCorte) => Saldos(fechaCorte, ClasesConceptoPrimasPrestacionSocial);

        /// <summary>Vacation balances of the contracts up to the date.</summary>
        public Task<List<PrestacionSocialResult>> GetItprestacionsocialVaAsync(DateTime fechaCorte) => Saldos(fechaCorte, ClasesConceptoVacacionesPrestacionSocial);

        /// <summary>Severance and interest accrued by the payroll up to the date, to consolidate.</summary>
        public Task<List<PrestacionSocialResult>> GetConsolidadoCeIcAsync(DateTime fechaCorte) => Consolidado(fechaCorte, ClaseConceptoCesantiasEIntereses);

        public Task<List<PrestacionSocialResult>> GetConsolidadoPrAsync(DateTime fechaCorte) => Consolidado(fechaCorte, ClasesConceptoPrimasPrestacionSocial);

        public Task<List<PrestacionSocialResult>> GetConsolidadoVaAsync(DateTime fechaCorte) => Consolidado(fechaCorte, ClasesConceptoVacacionesPrestacionSocial);
    }
}
