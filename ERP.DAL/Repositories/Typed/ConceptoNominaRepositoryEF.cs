using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results.Payroll;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;
using C = ERP.Constants.ClaseConceptoNomina;

namespace ERP.DAL
{
    /// <summary>
    /// Repository of the payroll concepts, with the groups of concept classes (conceptonomina.clase,
    /// ClaseConceptoNomina codes) the payroll, PILA and electronic payroll calculations select by.
    /// </summary>
    public partial class ConceptoNominaRepositoryEF : RepositoryEF<conceptonomina>
    {
        public ConceptoNominaRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        private static string[] Codes(params ERP.Constants.CodNom[] classes) => classes.Select(c => c.Codigo).ToArray();

        /// <summary>Classes of the health contributions (worker and employer).</summary>
        public string[] ConceptosSalud => Codes(C.SaludTrabajador, C.SaludEmpleador);

        /// <summary>Classes of the pension contributions (worker and employer).</summary>
        public string[] ConceptosPension => Codes(C.PensionTrabajador, C.PensionEmpleador);

        /// <summary>Classes of the occupational risk contributions.</summary>
        public string[] ConceptosRiesgos => Codes(C.RiesgosProfesionales);

        /// <summary>Classes of the family compensation fund contributions.</summary>
        public string[] ConceptosCaja => Codes(C.CajaCompensacion);

        /// <summary>Classes of the voluntary pension and AFC contributions.</summary>
        public string[] ConceptosAportesVoluntarios => Codes(C.AportesVoluntariosAFondosAFC, C.BeneficioPensionVoluntariaEmpleadoNOSalarial);

        /// <summary>Classes of the social security and payroll-tax contributions.</summary>
        public string[] ConceptosAportesSeguridadSocialYParafiscales => Codes(C.SaludTrabajador, C.SaludEmpleador, C.PensionTrabajador, C.PensionEmpleador, C.FondoSolidaridadPensional, C.FondoSubsistenciaSolidaridadPensionalTrabajador, C.RiesgosProfesionales, C.CajaCompensacion, C.SENA, C.BienestarFamiliar, C.ESAP, C.MinEducacion);

        /// <summary>Classes of the general-illness incapacities and their extensions.</summary>
        public string[] ConceptosIncapacidadEnfermedadGral => Codes(C.IncapacidadEnfermedadGeneral, C.IncapacidadEnfermedadGeneralEmpresa, C.IncapacidadEnfermedadGeneralEPS, C.ProrrogaIncapacidadEnfermedadGeneralEmpresa, C.ProrrogaIncapacidadEnfermedadGeneralEPS);

        /// <summary>Classes of the occupational incapacities.</summary>
        public string[] ConceptosIncapacidadRiesgosLaborales => Codes(C.IncapacidadEnfermedadProfesionalARP, C.IncapacidadEnfermedadProfesionalEmpresa);

        /// <summary>Classes of the every incapacity.</summary>
        public string[] ConceptosIncapacidades => Codes(C.IncapacidadLaboral, C.IncapacidadEnfermedadGeneral, C.IncapacidadEnfermedadGeneralEmpresa, C.IncapacidadEnfermedadGeneralEPS, C.ProrrogaIncapacidadEnfermedadGeneralEmpresa, C.ProrrogaIncapacidadEnfermedadGeneralEPS, C.IncapacidadEnfermedadProfesionalARP, C.IncapacidadEnfermedadProfesionalEmpresa);

        /// <summary>Classes of the vacations taken as time off.</summary>
        public string[] ConceptosVacaciones => Codes(C.VacacionesLiquidadas, C.VacacionesLiquidadasFactorPrestacional);

        /// <summary>Classes of the absences (incapacities, leaves, strikes, vacations taken).</summary>
        public string[] ClasesConceptoNomiAusencias => Codes(C.IncapacidadLaboral, C.IncapacidadEnfermedadGeneral, C.IncapacidadEnfermedadGeneralEmpresa, C.IncapacidadEnfermedadGeneralEPS, C.ProrrogaIncapacidadEnfermedadGeneralEmpresa, C.ProrrogaIncapacidadEnfermedadGeneralEPS, C.IncapacidadEnfermedadProfesionalARP, C.IncapacidadEnfermedadProfesionalEmpresa, C.IncapacidadNoRemunerada, C.LicenciaMaternidadPaternidad, C.LicenciaOComisionRemunerada, C.LicenciaSuspensionOComisionNoRemunerada, C.HuelgasLegales, C.SuspensionTemporalContratoTrabajo, C.VacacionesLiquidadas, C.VacacionesLiquidadasFactorPrestacional);

        /// <summary>Classes of the paid absences, which still count as time worked.</summary>
        public string[] ClasesConceptosAusentismosNoAfectanTiempoLaboral => Codes(C.IncapacidadLaboral, C.IncapacidadEnfermedadGeneral, C.IncapacidadEnfermedadGeneralEmpresa, C.IncapacidadEnfermedadGeneralEPS, C.ProrrogaIncapacidadEnfermedadGeneralEmpresa, C.ProrrogaIncapacidadEnfermedadGeneralEPS, C.IncapacidadEnfermedadProfesionalARP, C.IncapacidadEnfermedadProfesionalEmpresa, C.LicenciaMaternidadPaternidad, C.LicenciaOComisionRemunerada, C.VacacionesLiquidadas, C.VacacionesLiquidadasFactorPrestacional);

        /// <summary>Classes of the salary items.</summary>
        public string[] ClasesConceptoNomiSalario => Codes(C.Salario, C.HorasExtra, C.Comisiones, C.BonificacionesSalariales, C.AuxilioSalarial, C.BonoSalarial, C.BonoAlimentacionSalarial, C.ViaticosSalario, C.CompensacionOrdinaria, C.CompensacionExtraOrdinaria);

        /// <summary>Classes of the social benefits (bonus, severance and its interest) and vacations.</summary>
        public string[] ClasesConceptoPrestacionesYVacaciones => Codes(C.PrimaLiquidada, C.PrimaCausada, C.PrimaLiquidadaNoSalarial, C.CesantiasLiquidadas, C.CesantiasCausadas, C.InteresesCesantiasLiquidados, C.InteresesCesantiasCausados, C.CesantiasConsolidadasAnosAnteriores, C.InteresesCesantiasConsolidadosAnosAnteriores, C.CesantiasLiquidadasPagadasEfectivamenteAlEmpleado, C.VacacionesLiquidadas, C.VacacionesCausadas, C.VacacionesLiquidadasPagadasEnDinero, C.VacacionesLiquidadasFactorPrestacional);

        /// <summary>Classes of the accrued (provisioned) social benefits.</summary>
        public string[] ClasePrestacionesCausadas => Codes(C.PrimaCausada, C.CesantiasCausadas, C.InteresesCesantiasCausados, C.VacacionesCausadas);

        /// <summary>Classes of the salary variation novelties.</summary>
        public string[] NovedadesConceptosSalariales => Codes(C.VariacionPermanenteDeSalario, C.VariacionTransitoriaDeSalario);

        /// <summary>Classes of the other income from the employment.</summary>
        public string[] OtrosIngresosRelacionLaboral => Codes(C.OtrosIngresosOriginadosRelacionLaboral);

        /// <summary>Classes of the other income not from the employment.</summary>
        public string[] OtrosIngresosNoRelacionLaboral => Codes(C.OtrosNOOriginadosRelacionLaboral);

        /// <summary>Classes of the items paid only in the final settlement of a contract.</summary>
        public string[] conceptosLiquidablesFinales => Codes(C.PrimaLiquidada, C.CesantiasLiquidadas, C.InteresesCesantiasLiquidados, C.CesantiasLiquidadasPagadasEfectivamenteAlEmpleado, C.VacacionesLiquidadasPagadasEnDinero, C.Indemnizacion, C.BonoDeRetiro);

        /// <summary>
        /// The payroll concepts (optionally only those computed, or not, within the payroll run; or
        /// only one), each with its row and formula (conceptonomina, codigoformula: the code of the
        /// formula the payroll evaluates for it, nomformula: that formula's name) and the concepts
        /// that depend on it (the codes listed in its conceptosdependientes, separated by commas or
        /// semicolons).
        /// </summary>
        public List<ConceptonominaResult> GetConceptosnomiResult(bool? enTiempoNomina = null, string conceptoId = null)
        {
            IQueryable<conceptonomina> query = DbSet.Include(c => c.formula);
            if (conceptoId != null)
                query = query.Where(c => c.codigo == conceptoId);
            if (enTiempoNomina != null)
                query = query.Where(c => EF.Property<bool?>(c, "entiemponomina") == enTiempoNomina);
            var rows = query.ToList();
            var conDependientes = rows.Where(c => !string.IsNullOrWhiteSpace(c.conceptosdependientes)).ToList();
            var codigos = conDependientes.SelectMany(c => CodigosDependientes(c.conceptosdependientes)).Distinct().ToList();
            var dependientes = codigos.Count == 0 ? new List<conceptonomina>() : DbSet.Where(c => codigos.Contains(c.codigo)).ToList();
            return rows.Select(c =>
            {
                var r = ProjectionExtensions.CopyByName<conceptonomina, ConceptonominaResult>(c);
                r.conceptonomina = c;
                r.codigoformula = c.formula?.codigo;
                r.nomformula = c.formula?.nombre;
                r.ConceptosDependientes = string.IsNullOrWhiteSpace(c.conceptosdependientes) ? null
                    : CodigosDependientes(c.conceptosdependientes).Select(cod => dependientes.FirstOrDefault(d => d.codigo == cod)).Where(d => d != null).ToList();
                return r;
            }).ToList();
        }

        /// <summary>The concept codes listed in conceptosdependientes (none for an empty list).</summary>
        internal static IEnumerable<string> CodigosDependientes(string lista) =>
            string.IsNullOrWhiteSpace(lista) ? Enumerable.Empty<string>()
                : lista.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
    }
}
