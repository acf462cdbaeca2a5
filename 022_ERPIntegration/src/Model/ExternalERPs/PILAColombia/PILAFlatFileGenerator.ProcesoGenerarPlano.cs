/*
 * Builds the detail rows of a contribution flat file (Plano_nomiaportes_detalles) by walking
 * summarized payroll rows and reading the detailed payroll lines behind each one. Each summary is
 * handled in turn. Its detail lines are narrowed into the class member PlanoDetalleContrato, its
 * contract is found in ListContratos, and its valid funds are found in ListFondoEmpleados. Days,
 * bases, rates, amounts, novelty flags and date ranges are then computed, either from top-level
 * lines (regular rows) or from child lines tied to the summary (novelty rows). The resulting row
 * is either appended to the list passed in or, for incapacity-benefit summaries, merged into a row
 * already in that list. Because that list is also searched to decide the permanent-variation,
 * withdrawal and merge cases, rows added earlier, in this call or in a previous call sharing the
 * list, change what later summaries produce.
 */
using ERP.Constants;
using ERP.DAL;
using ERP.Entities;
using ERP.Entities.Core;
using ERP.Entities.Results.Payroll.PILAColombia;
using ERP.Integration.Core.BaseGenerator;
using ERP.Integration.Dtos;
using ERP.Integration.Dtos.PILAColombia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ERP.Integration.Core.StructureModel;

namespace ERP.Integration.Model.ExternalERPs.PILAColombia
{
    public partial class PILAFlatFileGenerator
    {
        /// <summary>
        /// EsNovedad selects which summaries are processed, and planoNomiAportesDetalles is both
        /// the output and the lookup for earlier rows. Perini and Perfin bound the entry and
        /// withdrawal checks and fund validity, while ExoneradoSENA and cARL feed the exoneration
        /// flag and the risk administrator code. An ApplicationException thrown for a missing caja
        /// city or a missing position ends the call, and rows appended before it stay in the list.
        /// </summary>
        private List<Plano_nomiaportes_detalles> ProcesoGenerarPlano(bool EsNovedad, //las novedades se generan en un plano aparte
            List<AuxPlanillaDetalleResumidoResult> AuxPlanoDetalleResumido, List<AuxPlanillaDetalleResult> AuxPlanoDetalle, List<Plano_nomiaportes_detalles> planoNomiAportesDetalles,
            List<AuxPlanillaDetalleResult> DatosParaElPlanoNovedadesSalariales, DateTime Perini, DateTime Perfin, string ciudad, bool ExoneradoSENA, string cARL,
            int Contador, string periodicidadNomina)
        {
            var hayIncapacidad = true;
            // Only summaries whose EsNovedad matches the flag are visited. They are ordered by
            // contract, then with the incapacity-benefit subclass last, since ordering by a bool
            // puts false before true. Within a contract, the summaries that create new rows
            // therefore come before the benefit summaries that merge into an existing row. ToList
            // takes a snapshot before iterating.
            foreach (var emple in PlanoDetalleResumido
                .Where(t => t.EsNovedad == EsNovedad)
                .OrderBy(t => t.ContratoID)
                .ThenBy(t => t.SubClaseConcepto == SubClaseConceptoNomina.IncapacidadEnfermedadEmpresaBeneficio.Codigo).ToList())
            {
                // A summary with zero days produces no row and does not advance the counter. Any
                // nonzero value, even a fractional one, goes on.
                if (emple.Dias == 0)
                    continue; //la idea no liquidar lo que no tiene dias

                // PlanoDetalleContrato is a class member overwritten on every pass, and every
                // later query reads it. It holds the current contract's detail lines that share
                // this summary's basic salary. A contract whose salary changed in the period
                // therefore has its lines split: lines at two basic salaries form two groups, each
                // read only by the summaries carrying that salary.
                PlanoDetalleContrato = AuxPlanoDetalle.Where(t => t.ContratoID == emple.ContratoID && t.SalarioBasico == emple.SalarioBasico).ToList();


                // Counts distinct basic salaries over all of the contract's detail lines, not only
                // this group. For example, lines at two salary values give 2, which later marks a
                // permanent salary variation and blocks the transitory one.
                var contadorSalarios = AuxPlanoDetalle.Where(t => t.ContratoID == emple.ContratoID).GroupBy(t => t.SalarioBasico).Count();

                // Every summary's ContratoID is expected to be in ListContratos. When it is
                // absent, con is null and the read of con.tipocotizante below throws.
                var con = ListContratos.FirstOrDefault(t => t.id == emple.ContratoID);
                // Keeps the employee's funds whose validity covers the period. The fund's start
                // date is moved to the first of its month before being compared with Perini, so a
                // fund that began mid-month still counts for that month. The end date must reach
                // Perfin. The result may be empty.
                var empleado = ListFondoEmpleados.Where(t => t.terceroID == con.terceroID)
                                                      .Where(t => new DateTime(t.fdesde.Year, t.fdesde.Month, 1) <= @Perini
                                                                  && t.fhasta >= Perfin).ToList();//los fondos de este empleadoID

                // Contracts without a cotizante type produce no row and leave the counter
                // unchanged.
                if (con.tipocotizante != null)
                {
                    // Advances the class-member counter once for each summary that reaches this
                    // point. This includes summaries later dropped for all-zero days or merged
                    // into an earlier row.
                    contador += 1;

                    // Fund codes stay null unless the contract is a dependent or an apprentice, in
                    // which case they are read from the funds found above.
                    string CodigoAdministradoraFondosPensionesPertenece = null;
                    string CodigoEPSPerteneceAfiliado = null;
                    string CodigoCCFPerteneceAfiliado = null;

                    // All amounts, bases and rates are locals reset to zero for every summary, so
                    // nothing carries from one row to the next. Only one of the two branches below
                    // fills them.
                    decimal NdiascotizadasPension = 0;
                    decimal NdiasRiesgosLaborales = 0;
                    decimal NdiascotizadasCajacompensacion = 0;
                    decimal IBCPension = 0;
                    decimal IBCRiesgosLaborales = 0;
                    decimal IBCCajaCompe = 0;
                    decimal TarifaAportesPension = 0;
                    decimal TarifaAportesRiesgosLaborales = 0;
                    decimal TarifaAportesCCF = 0;
                    decimal AporteObligatorioP = 0;
                    decimal AporteObligatorioSalud = 0;
                    decimal IBCSal = 0;
                    decimal TarifaAportesSalud = 0;
                    decimal NdiascotizadasSalud = 0;
                    decimal AporteObligatorioRL = 0;
                    decimal ValorAporteCCF = 0;
                    decimal ValorAporteSena = 0;
                    decimal IBCOtrosP = 0;
                    decimal TarifaAporteSENA = 0;
                    decimal ValorAporteICBF = 0;
                    decimal TarifaAportesICBF = 0;
                    decimal ValorAporteESAP = 0;
                    decimal TarifaAportesESAP = 0;
                    decimal ValorAporteMEN = 0;
                    decimal TarifaAportesMEN = 0;
                    decimal SalarioBasico = 0;


                    // Novelty date ranges are filled only in the novelty branch; regular rows keep
                    // them null.
                    DateTime? FechaInicioVSP = null;
                    DateTime? FechaInicioVacLr = null;
                    DateTime? FechaInicioSLN = null;
                    DateTime? FechaFinSLN = null;
                    DateTime? FechaInicioIGE = null;
                    DateTime? FechaFinIGE = null;
                    DateTime? FechaInicioLMA = null;
                    DateTime? FechaFinLMA = null;
                    DateTime? FechaFinVacLr = null;
                    DateTime? FechaInicioVCT = null;
                    DateTime? FechaFinVCT = null;
                    DateTime? FechaInicioIRL = null;
                    DateTime? FechaFinIRL = null;


                    DateTime? FechaIngreso = null;
                    DateTime? FechaRetiro = null;


                    // Each flag is a one-character field where a single space means not marked.
                    // Code below compares against the space literal, so the blank must stay
                    // exactly one space.
                    string Ingreso = " ";
                    string Retiro = " ";
                    string TrasladoDesdeOtraEPS = " ";
                    string TrasladoAOtraEPS = " ";
                    string CodigoEPSTrasladaAfiliado = null;
                    string TrasladoDesdeAdminPensiones = " ";
                    string TrasladoAAdminPensiones = " ";
                    string CodigoAdministradoraFondosPensionesSeTraslada = null;
                    string VariacionPermanenteSalarios = " ";
                    string Correcciones = " ";
                    string VariacionTransitoriaSalario = " ";
                    string SuspenciontemporalContratoTrabajo = " ";
                    string IncapacidadTemporalenfermedadGeneral = " ";
                    string LicenciaMaternidadPaternidad = " ";
                    string VacacionesLicenciaRemunerada = " ";
                    string AporteVoluntario = " ";
                    string VariacionCentroDeTrabajo = " ";

                    // Days of work-risk incapacity, set only in the novelty branch.
                    decimal DiaIncapacidadAccidenteTrabajo = 0;

                    // Dependents and both apprentice types get their fund codes. Other cotizante
                    // types leave them null.
                    if ((empleado != null && con.tipocotizante == TipoCotizante.Dependiente.Codigo) || (con.tipocotizante == TipoCotizante.AprendSenaLectiva.Codigo || con.tipocotizante == TipoCotizante.AprendiSenaProductiva.Codigo))
                    {
                        // If several valid funds of one type overlap the period, the first in
                        // ListFondoEmpleados order wins. When there is none of that type, the code
                        // stays null through the ?. operator.
                        CodigoAdministradoraFondosPensionesPertenece = empleado.FirstOrDefault(t => t.tipo == TipoFondo.Pension.Codigo)?.tercerofondo.codigo;
                        CodigoEPSPerteneceAfiliado = empleado.FirstOrDefault(t => t.tipo == TipoFondo.Salud.Codigo)?.tercerofondo.codigo;
                        CodigoCCFPerteneceAfiliado = empleado.FirstOrDefault(t => t.tipo == TipoFondo.Caja.Codigo)?.tercerofondo.codigo;

                        // One specific health-fund code is replaced by another before it reaches
                        // the file; any other code passes through unchanged.
                        if (CodigoEPSPerteneceAfiliado == "CCF24")
                        {
                            CodigoEPSPerteneceAfiliado = "EPS008";
                        }
                    }

                    // Regular rows aggregate the top-level detail lines of the group
                    // (ItnomiPadreID null). Novelty rows instead read child lines tied to this
                    // summary.
                    if (!EsNovedad)
                    {
                        // Sums days over top-level earned lines, using CantDiasLab when it is
                        // positive, otherwise Dias for salary-class lines, otherwise zero. For
                        // example, a salary line with CantDiasLab 0 and Dias 30 plus an overtime
                        // line with CantDiasLab 0 give 30 + 0 = 30.
                        NdiascotizadasPension = PlanoDetalleContrato.Where(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                && t.TipoConcepto == TiposConceptoNomina.Devengado.Codigo).Sum(t => (t.CantDiasLab > 0
                                                                       ? t.CantDiasLab
                                                                       : t.ClaseConcepto == ClaseConceptoNomina.Salario.Codigo ? t.Dias : decimal.Zero));

                        // Health, work-risk and family-fund days use the same sum here. The four
                        // counts only diverge in the novelty branch and through the apprentice
                        // rules applied when the row is written.
                        NdiascotizadasSalud = PlanoDetalleContrato.Where(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                && t.TipoConcepto == TiposConceptoNomina.Devengado.Codigo).Sum(t => (t.CantDiasLab > 0
                                                                       ? t.CantDiasLab
                                                                       : t.ClaseConcepto == ClaseConceptoNomina.Salario.Codigo ? t.Dias : decimal.Zero));

                        NdiasRiesgosLaborales = PlanoDetalleContrato.Where(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                && t.TipoConcepto == TiposConceptoNomina.Devengado.Codigo).Sum(t => (t.CantDiasLab > 0
                                                                       ? t.CantDiasLab
                                                                       : t.ClaseConcepto == ClaseConceptoNomina.Salario.Codigo ? t.Dias : decimal.Zero));

                        NdiascotizadasCajacompensacion = PlanoDetalleContrato.Where(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                && t.TipoConcepto == TiposConceptoNomina.Devengado.Codigo).Sum(t => (t.CantDiasLab > 0
                                                                       ? t.CantDiasLab
                                                                       : t.ClaseConcepto == ClaseConceptoNomina.Salario.Codigo ? t.Dias : decimal.Zero));

                        // The pension base is the sum of Base over top-level employer-pension
                        // lines, and zero when there are none.
                        IBCPension = PlanoDetalleContrato.FirstOrDefault(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.PensionEmpleador.Codigo) != null
                                    ? PlanoDetalleContrato.Where(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.PensionEmpleador.Codigo).Sum(t => t.Base) : 0;

                        // The health base comes from the worker health lines, not the employer
                        // ones.
                        IBCSal = PlanoDetalleContrato.FirstOrDefault(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.SaludTrabajador.Codigo) != null
                                    ? PlanoDetalleContrato.Where(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.SaludTrabajador.Codigo).Sum(t => t.Base) : 0;

                        // When the health base is still zero, apprentices take it from the
                        // employer health lines instead. Other cotizantes keep zero.
                        if (IBCSal == 0)
                        {
                            if (con.tipocotizante == TipoCotizante.AprendiSenaProductiva.Codigo || con.tipocotizante == TipoCotizante.AprendSenaLectiva.Codigo)
                            {
                                IBCSal = PlanoDetalleContrato.FirstOrDefault(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.SaludEmpleador.Codigo) != null
                                    ? PlanoDetalleContrato.Where(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.SaludEmpleador.Codigo).Sum(t => t.Base) : 0;
                            }
                        }

                        // The work-risk base comes from top-level risk lines and is zero when
                        // there are none.
                        IBCRiesgosLaborales = PlanoDetalleContrato.FirstOrDefault(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.RiesgosProfesionales.Codigo) != null
                                    ? PlanoDetalleContrato.Where(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.RiesgosProfesionales.Codigo).Sum(t => t.Base) : 0;


                        // The family-fund base is taken from top-level lines only when exactly one
                        // exists. With zero, two or more such lines, the base stays zero before
                        // the vacation adjustment below.
                        var listaCajaCompensacion = PlanoDetalleContrato.Where(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.CajaCompensacion.Codigo).ToList();

                        if (listaCajaCompensacion.Count == 1)
                        {
                            IBCCajaCompe = listaCajaCompensacion.Sum(t => t.Base);
                        }

                        // Vacations paid in money carry their family-fund contribution on a child
                        // line whose parent class is the money-paid vacation concept. The Base of
                        // the first such line is added to the family-fund base. For example, one
                        // top-level line with base 2,000,000 plus such a child with base 500,000
                        // give 2,500,000.
                        decimal _vacacionesLiquidadasEnDineroPagadasCaja = PlanoDetalleContrato.FirstOrDefault(t => t.ItnomiPadreID != null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.CajaCompensacion.Codigo
                                    && t.Clasepadre == ClaseConceptoNomina.VacacionesLiquidadasPagadasEnDinero.Codigo) != null
                                                            ? PlanoDetalleContrato.FirstOrDefault(t => t.ItnomiPadreID != null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.CajaCompensacion.Codigo
                                    && t.Clasepadre == ClaseConceptoNomina.VacacionesLiquidadasPagadasEnDinero.Codigo).Base : decimal.Zero;

                        IBCCajaCompe += _vacacionesLiquidadasEnDineroPagadasCaja;

                        // The base for the other parafiscal contributions is the sum of the SENA
                        // lines' bases. ICBF, ESAP and MEN lines do not feed it.
                        IBCOtrosP = PlanoDetalleContrato.Where(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.SENA.Codigo).ToList().Count > 0 ? PlanoDetalleContrato.Where(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.SENA.Codigo).ToList().Sum(t => t.Base) : decimal.Zero;

                        // The pension rate adds the Porcen of every top-level line whose class is
                        // in the repository's pension set, so several pension lines add up. For
                        // example, lines with 0.12 and 0.04 give 0.16. Rates stay fractions as
                        // stored.
                        TarifaAportesPension = PlanoDetalleContrato.Where(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && UoW.ConceptoNominaRepo.ConceptosPension.Contains(t.ClaseConcepto)).ToList().Count > 0 ? PlanoDetalleContrato.Where(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && UoW.ConceptoNominaRepo.ConceptosPension.Contains(t.ClaseConcepto)).ToList().Sum(t => t.Porcen) : decimal.Zero;

                        // The health rate counts only health lines with a positive value. A health
                        // line whose value is zero adds nothing to the rate, even if it has a
                        // Porcen.
                        TarifaAportesSalud = PlanoDetalleContrato.Where(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                            && UoW.ConceptoNominaRepo.ConceptosSalud.Contains(t.ClaseConcepto)
                                            && t.Valor > 0
                                            ).ToList().Count > 0
                                ? PlanoDetalleContrato.Where(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                            && UoW.ConceptoNominaRepo.ConceptosSalud.Contains(t.ClaseConcepto)
                                            && t.Valor > 0
                                            ).ToList().Sum(t => t.Porcen)
                                : decimal.Zero;

                        // Unlike pension and health, the work-risk rate is taken from the first
                        // top-level risk line alone, not summed.
                        TarifaAportesRiesgosLaborales = PlanoDetalleContrato.FirstOrDefault(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.RiesgosProfesionales.Codigo) != null ? PlanoDetalleContrato.FirstOrDefault(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.RiesgosProfesionales.Codigo).Porcen : decimal.Zero;

                        // The family-fund rate likewise comes from the first top-level caja line
                        // only.
                        TarifaAportesCCF = PlanoDetalleContrato.FirstOrDefault(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.CajaCompensacion.Codigo) != null ? PlanoDetalleContrato.FirstOrDefault(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.CajaCompensacion.Codigo).Porcen : decimal.Zero;

                        // The SENA, ICBF, ESAP and MEN rates each sum Porcen over their own
                        // top-level lines and are zero when the contract has none.
                        TarifaAporteSENA = PlanoDetalleContrato.Where(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.SENA.Codigo).ToList().Count > 0 ? PlanoDetalleContrato.Where(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.SENA.Codigo).Sum(t => t.Porcen) : decimal.Zero;

                        TarifaAportesICBF = PlanoDetalleContrato.Where(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.BienestarFamiliar.Codigo).ToList().Count > 0 ? PlanoDetalleContrato.Where(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.BienestarFamiliar.Codigo).Sum(t => t.Porcen) : decimal.Zero;

                        TarifaAportesESAP = PlanoDetalleContrato.Where(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.ESAP.Codigo).ToList().Count > 0 ? PlanoDetalleContrato.Where(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.ESAP.Codigo).Sum(t => t.Porcen) : decimal.Zero;

                        TarifaAportesMEN = PlanoDetalleContrato.Where(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.MinEducacion.Codigo).ToList().Count > 0 ? PlanoDetalleContrato.Where(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.MinEducacion.Codigo).Sum(t => t.Porcen) : decimal.Zero;

                        // The mandatory amounts sum Valor over the same line sets used for the
                        // rates. Unlike the health rate, the health amount includes zero-valued
                        // lines, which add nothing.
                        AporteObligatorioP = PlanoDetalleContrato.Where(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && UoW.ConceptoNominaRepo.ConceptosPension.Contains(t.ClaseConcepto)).ToList().Count > 0 ? PlanoDetalleContrato.Where(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && UoW.ConceptoNominaRepo.ConceptosPension.Contains(t.ClaseConcepto)).ToList().Sum(t => (t.Valor)) : decimal.Zero;

                        AporteObligatorioSalud = PlanoDetalleContrato.Where(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && UoW.ConceptoNominaRepo.ConceptosSalud.Contains(t.ClaseConcepto)).ToList().Count > 0 ? PlanoDetalleContrato.Where(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && UoW.ConceptoNominaRepo.ConceptosSalud.Contains(t.ClaseConcepto)).ToList().Sum(t => (t.Valor)) : decimal.Zero;

                        AporteObligatorioRL = PlanoDetalleContrato.Where(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.RiesgosProfesionales.Codigo).ToList().Count > 0 ? PlanoDetalleContrato.Where(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.RiesgosProfesionales.Codigo).ToList().Sum(t => (t.Valor)) : decimal.Zero;

                        // The family-fund value sums every top-level caja line, then adds the
                        // Valor of the first money-paid vacation child line, matching the base
                        // adjustment above.
                        ValorAporteCCF = PlanoDetalleContrato.FirstOrDefault(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.CajaCompensacion.Codigo) != null ? PlanoDetalleContrato.Where(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.CajaCompensacion.Codigo).Sum(t => (t.Valor)) : decimal.Zero;

                        decimal _vacacionesLiquidadasEnDineroPagadasCCF = PlanoDetalleContrato.FirstOrDefault(t => t.ItnomiPadreID != null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.CajaCompensacion.Codigo
                                    && t.Clasepadre == ClaseConceptoNomina.VacacionesLiquidadasPagadasEnDinero.Codigo) != null
                                                            ? PlanoDetalleContrato.FirstOrDefault(t => t.ItnomiPadreID != null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.CajaCompensacion.Codigo
                                    && t.Clasepadre == ClaseConceptoNomina.VacacionesLiquidadasPagadasEnDinero.Codigo).Valor : decimal.Zero;

                        ValorAporteCCF += _vacacionesLiquidadasEnDineroPagadasCCF;

                        // The parafiscal values sum Valor directly; an empty set gives zero.
                        ValorAporteSena = PlanoDetalleContrato.Where(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.SENA.Codigo).Sum(t => (t.Valor));

                        ValorAporteICBF = PlanoDetalleContrato.Where(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.BienestarFamiliar.Codigo).Sum(t => (t.Valor));

                        ValorAporteESAP = PlanoDetalleContrato.Where(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.ESAP.Codigo).Sum(t => (t.Valor));

                        ValorAporteMEN = PlanoDetalleContrato.Where(t => t.ItnomiPadreID == null && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.MinEducacion.Codigo).Sum(t => (t.Valor));

                        // The value is read from the first non-novelty salary line; zero when
                        // there is none.
                        SalarioBasico = PlanoDetalleContrato.FirstOrDefault(t => !t.EsNovedad && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.Salario.Codigo) != null
                                    ? PlanoDetalleContrato.FirstOrDefault(t => !t.EsNovedad && t.ContratoID == emple.ContratoID
                                    && t.ClaseConcepto == ClaseConceptoNomina.Salario.Codigo).Base : decimal.Zero;

                        // A contract start or end date inside the period, with both ends
                        // inclusive, becomes the entry or withdrawal date written on the row.
                        if (con.fechaini >= @Perini && con.fechaini <= Perfin)
                        {
                            FechaIngreso = con.fechaini;
                        }

                        if (con.fechafin >= @Perini && con.fechafin <= Perfin)
                        {
                            FechaRetiro = con.fechafin;
                        }

                        // The flags come first from the dates, then are also set when a dedicated
                        // entry or withdrawal concept line exists in the group. Either source
                        // marks the row.
                        Ingreso = FechaIngreso.HasValue ? "X" : " ";
                        Retiro = FechaRetiro.HasValue ? "X" : " ";

                        if (Ingreso != " " || PlanoDetalleContrato.Any(t => t.ContratoID == emple.ContratoID && t.ClaseConcepto == ClaseConceptoNomina.Ingreso.Codigo))
                        {
                            Ingreso = "X";
                        }

                        if (Retiro != " " || PlanoDetalleContrato.Any(t => t.ContratoID == emple.ContratoID && t.ClaseConcepto == ClaseConceptoNomina.Retiro.Codigo))
                        {
                            Retiro = "X";
                        }

                        if (Retiro == " " && con.fechafin >= @Perini && con.fechafin <= Perfin)
                        {
                            Retiro = "X";
                            VariacionCentroDeTrabajo = " ";
                            FechaRetiro = con.fechafin;
                        }

                        // Each transfer flag is set by the presence of its concept line anywhere
                        // in the group, top-level or child.
                        if (PlanoDetalleContrato.Any(t => t.ContratoID == emple.ContratoID && t.ClaseConcepto == ClaseConceptoNomina.TrasladoDesdeOtraEPS.Codigo))
                        {
                            TrasladoDesdeOtraEPS = "X";
                        }

                        if (PlanoDetalleContrato.Any(t => t.ContratoID == emple.ContratoID && t.ClaseConcepto == ClaseConceptoNomina.TrasladoAOtraEPS.Codigo))
                        {
                            TrasladoAOtraEPS = "X";
                            if (empleado != null && con.tipocotizante == TipoCotizante.Dependiente.Codigo)
                            {
                                // For a dependent moving to another health fund, the code stored
                                // is the current health fund's fondoID. The belonging code above
                                // used tercerofondo.codigo instead.
                                CodigoEPSTrasladaAfiliado = empleado.FirstOrDefault(t => t.tipo == TipoFondo.Salud.Codigo)?.fondoID;
                            }
                        }

                        if (PlanoDetalleContrato.Any(t => t.ContratoID == emple.ContratoID && t.ClaseConcepto == ClaseConceptoNomina.TrasladoDesdeOtraAFP.Codigo))
                        {
                            TrasladoDesdeAdminPensiones = "X";
                        }

                        if (PlanoDetalleContrato.Any(t => t.ContratoID == emple.ContratoID && t.ClaseConcepto == ClaseConceptoNomina.TrasladoAOtraAFP.Codigo))
                        {
                            TrasladoAAdminPensiones = "X";
                            if (empleado != null && con.tipocotizante == TipoCotizante.Dependiente.Codigo)
                            {
                                // The pension transfer works the same way, storing the fondoID of
                                // the current pension fund.
                                CodigoAdministradoraFondosPensionesSeTraslada = empleado.FirstOrDefault(t => t.tipo == TipoFondo.Pension.Codigo)?.fondoID;
                            }
                        }

                        // A permanent salary variation is marked when the contract had more than
                        // one basic salary in the detail, or when a dedicated concept line exists.
                        if (contadorSalarios > 1 || PlanoDetalleContrato.Any(t => t.ContratoID == emple.ContratoID && t.ClaseConcepto == ClaseConceptoNomina.VariacionPermanenteDeSalario.Codigo))
                        {
                            // Only the first row of a cotizante gets this flag; rows already in
                            // the list, including those from earlier calls sharing it, block it.
                            // The lookup compares NIdentificacionCotizante, which rows store from
                            // con.terceroID, with the summary's TerceroID.
                            if (!planoNomiAportesDetalles.Any(t => t.NIdentificacionCotizante == emple.TerceroID
                                                                    && t.VariacionPermanenteSalarios == "X"))
                            {
                                VariacionPermanenteSalarios = "X";
                            }
                        }

                        if (PlanoDetalleContrato.Any(t => t.ContratoID == emple.ContratoID && t.ClaseConcepto == ClaseConceptoNomina.Correcciones.Codigo))
                        {
                            Correcciones = "X";
                        }

                        // A transitory variation applies only to dependents. It needs liquidation
                        // type "1", a transitory-variation line in the group, or a salary-novelty
                        // concept for this contract in DatosParaElPlanoNovedadesSalariales. A null
                        // list skips that last test.
                        if (con.tipocotizante == TipoCotizante.Dependiente.Codigo)
                        {
                            if (con.tipoliquidacion == 1.ToString() || PlanoDetalleContrato.Any(t => t.ClaseConcepto == ClaseConceptoNomina.VariacionTransitoriaDeSalario.Codigo
                                                             || (DatosParaElPlanoNovedadesSalariales != null && DatosParaElPlanoNovedadesSalariales.Any(t2 => (t2.ContratoID == emple.ContratoID && UoW.ConceptoNominaRepo.NovedadesConceptosSalariales.Contains(t2.ClaseConcepto))))))
                            {
                                // A cotizante who already has a permanent variation written, or a
                                // contract with several salaries, gets no transitory flag here.
                                if (!planoNomiAportesDetalles.Any(t => t.NIdentificacionCotizante == emple.TerceroID
                                                                        && t.VariacionPermanenteSalarios == "X")
                                                                        && contadorSalarios == 1)
                                {
                                    VariacionTransitoriaSalario = "X";
                                }
                            }
                        }

                        // Voluntary contributions are flagged by any line whose class is in the
                        // voluntary-contribution set.
                        if (PlanoDetalleContrato.Any(t => t.ContratoID == emple.ContratoID && UoW.ConceptoNominaRepo.ConceptosAportesVoluntarios.Contains(t.ClaseConcepto)))
                        {
                            AporteVoluntario = "X";
                        }

                        if (PlanoDetalleContrato.Any(t => t.ContratoID == emple.ContratoID && t.ClaseConcepto == ClaseConceptoNomina.VariacionCentroDeTrabajo.Codigo))
                        {
                            // This flag can still be cleared later when a withdrawal is set for a
                            // novelty row.
                            VariacionCentroDeTrabajo = "X";
                        }
                    }
                    else
                    {
                        // Novelty days come from the summary itself. When
                        // AplicaPorAusentismo_NoReportarHorasEnPlanoParaAportes is set, pension,
                        // health and risk days become zero while family-fund days keep emple.Dias.
                        // For example, 5 days with the flag give 0, 0, 0 and 5.
                        NdiascotizadasPension = emple.AplicaPorAusentismo_NoReportarHorasEnPlanoParaAportes ? 0 : emple.Dias;
                        NdiascotizadasSalud = emple.AplicaPorAusentismo_NoReportarHorasEnPlanoParaAportes ? 0 : emple.Dias;
                        NdiasRiesgosLaborales = emple.AplicaPorAusentismo_NoReportarHorasEnPlanoParaAportes ? 0 : emple.Dias;
                        NdiascotizadasCajacompensacion = emple.Dias;

                        // Unpaid leave takes its bases from child lines of any parent in the
                        // group. Other novelties read only the children whose ItnomiPadreID equals
                        // this summary's ItId.
                        if (emple.ClaseConcepto == ClaseConceptoNomina.LicenciaSuspensionOComisionNoRemunerada.Codigo)
                        {
                            if (IBCPension == 0)
                            {
                                // Sums Base over every child line in the pension set. For example,
                                // two leave segments with child bases 400,000 and 600,000 give
                                // 1,000,000.
                                IBCPension = PlanoDetalleContrato.Where(t => t.ContratoID == emple.ContratoID && t.ItnomiPadreID != null
                                       && UoW.ConceptoNominaRepo.ConceptosPension.Contains(t.ClaseConcepto)).Sum(t => t.Base);
                            }

                            if (IBCSal == 0)
                            {
                                IBCSal = PlanoDetalleContrato.Where(t => t.ContratoID == emple.ContratoID && t.ItnomiPadreID != null
                                       && UoW.ConceptoNominaRepo.ConceptosSalud.Contains(t.ClaseConcepto)).Sum(t => t.Base);
                            }

                            if (IBCCajaCompe == 0)
                            {
                                IBCCajaCompe = PlanoDetalleContrato.Where(t => t.ContratoID == emple.ContratoID && t.ItnomiPadreID != null
                                       && UoW.ConceptoNominaRepo.ConceptosCaja.Contains(t.ClaseConcepto)).Sum(t => t.Base);
                            }

                            if (IBCRiesgosLaborales == 0)
                            {
                                IBCRiesgosLaborales = PlanoDetalleContrato.Where(t => t.ContratoID == emple.ContratoID && t.ItnomiPadreID != null
                                       && UoW.ConceptoNominaRepo.ConceptosRiesgos.Contains(t.ClaseConcepto)).Sum(t => t.Base);
                            }
                        }
                        else
                        {
                            if (IBCPension == 0)
                            {
                                // Takes only the first matching child's Base, not a sum, so one
                                // novelty maps to one base.
                                var lst1 = PlanoDetalleContrato.FirstOrDefault((t => t.ContratoID == emple.ContratoID && t.ItnomiPadreID == emple.ItId
                                            && UoW.ConceptoNominaRepo.ConceptosPension.Contains(t.ClaseConcepto)));

                                if (lst1 is not null)
                                {
                                    IBCPension = lst1.Base;
                                }
                            }

                            if (IBCSal == 0)
                            {
                                var lst1 = PlanoDetalleContrato.FirstOrDefault((t => t.ContratoID == emple.ContratoID && t.ItnomiPadreID == emple.ItId
                                           && UoW.ConceptoNominaRepo.ConceptosSalud.Contains(t.ClaseConcepto)));

                                if (lst1 is not null)
                                {
                                    IBCSal = lst1.Base;
                                }
                            }

                            if (IBCCajaCompe == 0)
                            {
                                var lst1 = PlanoDetalleContrato.FirstOrDefault((t => t.ContratoID == emple.ContratoID && t.ItnomiPadreID == emple.ItId
                                           && UoW.ConceptoNominaRepo.ConceptosCaja.Contains(t.ClaseConcepto)));

                                if (lst1 is not null)
                                {
                                    IBCCajaCompe = lst1.Base;
                                }
                            }

                            if (IBCRiesgosLaborales == 0)
                            {
                                var lst1 = PlanoDetalleContrato.FirstOrDefault((t => t.ContratoID == emple.ContratoID && t.ItnomiPadreID == emple.ItId
                                           && UoW.ConceptoNominaRepo.ConceptosRiesgos.Contains(t.ClaseConcepto)));

                                if (lst1 is not null)
                                {
                                    IBCRiesgosLaborales = lst1.Base;
                                }
                            }

                            // If the novelty has no risk child line, the work-risk base falls back
                            // to the health base.
                            if (IBCRiesgosLaborales == 0)
                            {
                                IBCRiesgosLaborales = IBCSal;
                            }
                        }

                        // Novelty rows carry no base for the other parafiscals; their rates and
                        // values are zeroed below as well.
                        IBCOtrosP = 0;

                        if (emple.ClaseConcepto == ClaseConceptoNomina.LicenciaSuspensionOComisionNoRemunerada.Codigo)
                        {
                            // For unpaid leave, the pension rate is summed over child lines in the
                            // pension set. If that gives zero, it is summed over all pension lines
                            // of the group, top-level lines included.
                            TarifaAportesPension = PlanoDetalleContrato.Where(t => t.ContratoID == emple.ContratoID && t.ItnomiPadreID != null
                                             && UoW.ConceptoNominaRepo.ConceptosPension.Contains(t.ClaseConcepto)).Sum(t => (t.Porcen));

                            if (TarifaAportesPension == 0 && emple.ClaseConcepto == ClaseConceptoNomina.LicenciaSuspensionOComisionNoRemunerada.Codigo)
                            {
                                TarifaAportesPension = PlanoDetalleContrato.Where(t => t.ContratoID == emple.ContratoID
                                                       && UoW.ConceptoNominaRepo.ConceptosPension.Contains(t.ClaseConcepto)).Sum(t => (t.Porcen));
                            }

                            // The health rate sums only child lines with a positive value.
                            TarifaAportesSalud = PlanoDetalleContrato.Where(t => t.ContratoID == emple.ContratoID && t.ItnomiPadreID != null
                                         && UoW.ConceptoNominaRepo.ConceptosSalud.Contains(t.ClaseConcepto)
                                         && t.Valor > 0).Sum(t => (t.Porcen));

                            // The work-risk rate comes from the first child risk line, or zero
                            // when there is none.
                            TarifaAportesRiesgosLaborales = PlanoDetalleContrato.FirstOrDefault(t => t.ContratoID == emple.ContratoID && t.ItnomiPadreID != null
                                         && t.ClaseConcepto == ClaseConceptoNomina.RiesgosProfesionales.Codigo) != null ? PlanoDetalleContrato.FirstOrDefault(t => t.ContratoID == emple.ContratoID && t.ItnomiPadreID != null
                                         && t.ClaseConcepto == ClaseConceptoNomina.RiesgosProfesionales.Codigo).Porcen : decimal.Zero;

                            // The family-fund rate is read only when the summary's concept is in
                            // the vacation set; otherwise it is zero.
                            TarifaAportesCCF = UoW.ConceptoNominaRepo.ConceptosVacaciones.Contains(emple.ClaseConcepto)
                                    ? PlanoDetalleContrato.FirstOrDefault(t => t.ContratoID == emple.ContratoID && t.ItnomiPadreID != null
                                                                                 && t.ClaseConcepto == ClaseConceptoNomina.CajaCompensacion.Codigo) != null
                                        ? PlanoDetalleContrato.FirstOrDefault(t => t.ContratoID == emple.ContratoID && t.ItnomiPadreID != null
                                                                                        && t.ClaseConcepto == ClaseConceptoNomina.CajaCompensacion.Codigo).Porcen
                                        : 0
                                    : 0;
                        }
                        else
                        {
                            // These are the same rates, restricted to the children of this summary
                            // (ItnomiPadreID equal to ItId).
                            TarifaAportesPension = PlanoDetalleContrato.Where(t => t.ContratoID == emple.ContratoID && t.ItnomiPadreID == emple.ItId
                                        && UoW.ConceptoNominaRepo.ConceptosPension.Contains(t.ClaseConcepto)).Sum(t => (t.Porcen));

                            if (TarifaAportesPension == 0 && emple.ClaseConcepto == ClaseConceptoNomina.LicenciaSuspensionOComisionNoRemunerada.Codigo)
                            {
                                TarifaAportesPension = PlanoDetalleContrato.Where(t => t.ContratoID == emple.ContratoID && UoW.ConceptoNominaRepo.ConceptosPension.Contains(t.ClaseConcepto)).Sum(t => (t.Porcen));
                            }

                            TarifaAportesSalud = PlanoDetalleContrato.Where(t => t.ContratoID == emple.ContratoID && t.ItnomiPadreID == emple.ItId
                                        && UoW.ConceptoNominaRepo.ConceptosSalud.Contains(t.ClaseConcepto)
                                        && t.Valor > 0).Sum(t => (t.Porcen));

                            TarifaAportesRiesgosLaborales = PlanoDetalleContrato.FirstOrDefault(t => t.ContratoID == emple.ContratoID && t.ItnomiPadreID == emple.ItId
                                        && t.ClaseConcepto == ClaseConceptoNomina.RiesgosProfesionales.Codigo) != null ? PlanoDetalleContrato.FirstOrDefault(t => t.ContratoID == emple.ContratoID && t.ItnomiPadreID == emple.ItId
                                        && t.ClaseConcepto == ClaseConceptoNomina.RiesgosProfesionales.Codigo).Porcen : decimal.Zero;

                            // Here the family-fund rate is read for vacation or incapacity
                            // concepts, from the first caja child line of this summary. Other
                            // concepts get zero.
                            TarifaAportesCCF = UoW.ConceptoNominaRepo.ConceptosVacaciones.Contains(emple.ClaseConcepto) || UoW.ConceptoNominaRepo.ConceptosIncapacidades.Contains(emple.ClaseConcepto)
                                            ? PlanoDetalleContrato.FirstOrDefault(
                                            t => t.ContratoID == emple.ContratoID && t.ItnomiPadreID == emple.ItId
                                                 && t.ClaseConcepto ==
                                                 ClaseConceptoNomina.CajaCompensacion
                                                     .Codigo) != null
                                                ? PlanoDetalleContrato.FirstOrDefault(
                                                    t =>
                                                        t.ContratoID == emple.ContratoID &&
                                                        t.ItnomiPadreID == emple.ItId &&
                                                        t.ClaseConcepto ==
                                                        ClaseConceptoNomina
                                                            .CajaCompensacion
                                                            .Codigo).Porcen
                                                : decimal.Zero : decimal.Zero;
                        }

                        // Novelty rows carry no SENA, ICBF, ESAP or MEN rate.
                        TarifaAporteSENA = 0;
                        TarifaAportesICBF = 0;
                        TarifaAportesESAP = 0;
                        TarifaAportesMEN = 0;

                        if (emple.ClaseConcepto == ClaseConceptoNomina.LicenciaSuspensionOComisionNoRemunerada.Codigo)
                        {
                            // The amounts follow the same split as the bases: any child line for
                            // unpaid leave, and children of this summary otherwise.
                            AporteObligatorioP = PlanoDetalleContrato.Where(t => t.ContratoID == emple.ContratoID && t.ItnomiPadreID != null
                                        && UoW.ConceptoNominaRepo.ConceptosPension.Contains(t.ClaseConcepto)).Sum(t => (t.Valor));

                            AporteObligatorioSalud = PlanoDetalleContrato.Where(t => t.ContratoID == emple.ContratoID && t.ItnomiPadreID != null
                                        && UoW.ConceptoNominaRepo.ConceptosSalud.Contains(t.ClaseConcepto)).Sum(t => (t.Valor));

                            AporteObligatorioRL = PlanoDetalleContrato.Where(t => t.ContratoID == emple.ContratoID && t.ItnomiPadreID != null
                                        && t.ClaseConcepto == ClaseConceptoNomina.RiesgosProfesionales.Codigo).Sum(t => (t.Valor));

                            // The family-fund value is kept only for vacation concepts or the
                            // IncapacidadEnfLicMPRem subclass; other novelties get zero.
                            ValorAporteCCF = UoW.ConceptoNominaRepo.ConceptosVacaciones.Contains(emple.ClaseConcepto) || emple.SubClaseConcepto == SubClaseConceptoNomina.IncapacidadEnfLicMPRem.Codigo
                                            ? PlanoDetalleContrato.Where(t => t.ContratoID == emple.ContratoID && t.ItnomiPadreID != null
                                        && t.ClaseConcepto == ClaseConceptoNomina.CajaCompensacion.Codigo).Sum(t => (t.Valor))
                                            : 0;
                        }
                        else
                        {
                            AporteObligatorioP = PlanoDetalleContrato.Where(t => t.ContratoID == emple.ContratoID && t.ItnomiPadreID == emple.ItId
                                    && UoW.ConceptoNominaRepo.ConceptosPension.Contains(t.ClaseConcepto))
                                    .Sum(t => (t.Valor));

                            AporteObligatorioSalud = PlanoDetalleContrato.Where(t => t.ContratoID == emple.ContratoID && t.ItnomiPadreID == emple.ItId
                                    && UoW.ConceptoNominaRepo.ConceptosSalud.Contains(t.ClaseConcepto))
                                    .Sum(t => (t.Valor));

                            AporteObligatorioRL = PlanoDetalleContrato.Where(t => t.ContratoID == emple.ContratoID && t.ItnomiPadreID == emple.ItId
                                    && t.ClaseConcepto == ClaseConceptoNomina.RiesgosProfesionales.Codigo)
                                    .Sum(t => (t.Valor));

                            ValorAporteCCF = UoW.ConceptoNominaRepo.ConceptosVacaciones.Contains(emple.ClaseConcepto) || emple.SubClaseConcepto == SubClaseConceptoNomina.IncapacidadEnfLicMPRem.Codigo
                                            ? PlanoDetalleContrato.Where(t => t.ContratoID == emple.ContratoID && t.ItnomiPadreID == emple.ItId
                                        && t.ClaseConcepto == ClaseConceptoNomina.CajaCompensacion.Codigo).Sum(t => (t.Valor))
                                            : decimal.Zero;
                        }

                        // With no family-fund value and no line passing the incapacity test, the
                        // family-fund rate, base and days are all cleared. The test inside Any
                        // checks the summary's own ClaseConcepto, so it passes when that concept
                        // is in the incapacity set and the group has any line for this contract.
                        // For example, a vacation whose caja value is 0 gives rate 0, base 0 and
                        // days 0.
                        if (ValorAporteCCF == 0 && !PlanoDetalleContrato.Any(t => t.ContratoID == emple.ContratoID && UoW.ConceptoNominaRepo.ConceptosIncapacidades.Contains(emple.ClaseConcepto)))
                        {
                            TarifaAportesCCF = 0;
                            IBCCajaCompe = 0;
                            NdiascotizadasCajacompensacion = 0;
                        }

                        // Parafiscal values are zero on novelty rows.
                        ValorAporteSena = 0;
                        ValorAporteICBF = 0;
                        ValorAporteESAP = 0;
                        ValorAporteMEN = 0;

                        // The novelty's own Base is used as the basic salary when it is positive,
                        // otherwise the summary's SalarioBasico.
                        SalarioBasico = emple.Base > 0 ? emple.Base : emple.SalarioBasico;

                        // The permanent-variation start comes from the first such line of the
                        // contract, whichever novelty this row is for.
                        FechaInicioVSP = PlanoDetalleContrato.FirstOrDefault((t =>
                            t.ContratoID == emple.ContratoID &&
                            t.ClaseConcepto == ClaseConceptoNomina.VariacionPermanenteDeSalario.Codigo))?.FechaIniNov;

                        // The SLN dates cover suspension, unpaid leave or unpaid incapacity lines
                        // of this NovedadID. The start and end use separate lookups with the same
                        // filter, so both come from the same first line.
                        FechaInicioSLN = PlanoDetalleContrato.FirstOrDefault((t =>
                            t.ContratoID == emple.ContratoID && t.NovedadID == emple.NovedadID && (
                                t.ClaseConcepto ==
                                ClaseConceptoNomina.SuspensionTemporalContratoTrabajo.Codigo ||
                                t.ClaseConcepto ==
                                ClaseConceptoNomina.LicenciaSuspensionOComisionNoRemunerada
                                    .Codigo ||
                                t.ClaseConcepto ==
                                ClaseConceptoNomina.IncapacidadNoRemunerada.Codigo)))?.FechaIniNov;

                        FechaFinSLN = PlanoDetalleContrato.FirstOrDefault((t =>
                            t.ContratoID == emple.ContratoID && t.NovedadID == emple.NovedadID && (
                                t.ClaseConcepto ==
                                ClaseConceptoNomina.SuspensionTemporalContratoTrabajo.Codigo ||
                                t.ClaseConcepto ==
                                ClaseConceptoNomina.LicenciaSuspensionOComisionNoRemunerada
                                    .Codigo ||
                                t.ClaseConcepto ==
                                ClaseConceptoNomina.IncapacidadNoRemunerada.Codigo)))?.FechaFinNov;

                        // The general-illness incapacity dates are matched by NovedadID and by the
                        // repository's general-illness set.
                        FechaInicioIGE = PlanoDetalleContrato.FirstOrDefault(t =>
                            t.ContratoID == emple.ContratoID && t.NovedadID == emple.NovedadID &&
                            UoW.ConceptoNominaRepo.ConceptosIncapacidadEnfermedadGral.Contains(t.ClaseConcepto))?.FechaIniNov;

                        FechaFinIGE = PlanoDetalleContrato.FirstOrDefault(t =>
                            t.ContratoID == emple.ContratoID && t.NovedadID == emple.NovedadID &&
                            UoW.ConceptoNominaRepo.ConceptosIncapacidadEnfermedadGral.Contains(t.ClaseConcepto))?.FechaFinNov;

                        FechaInicioLMA = PlanoDetalleContrato.FirstOrDefault((t =>
                            t.ContratoID == emple.ContratoID && t.NovedadID == emple.NovedadID &&
                            t.ClaseConcepto == ClaseConceptoNomina.LicenciaMaternidadPaternidad.Codigo))?.FechaIniNov;

                        FechaFinLMA = PlanoDetalleContrato.FirstOrDefault((t =>
                            t.ContratoID == emple.ContratoID && t.NovedadID == emple.NovedadID &&
                            t.ClaseConcepto == ClaseConceptoNomina.LicenciaMaternidadPaternidad.Codigo))?.FechaFinNov;

                        // The vacation dates match either money-paid or enjoyed vacation lines of
                        // this novelty.
                        FechaInicioVacLr = PlanoDetalleContrato.FirstOrDefault((t =>
                            t.ContratoID == emple.ContratoID && t.NovedadID == emple.NovedadID && (t.ClaseConcepto ==
                                                                                                   ClaseConceptoNomina
                                                                                                       .VacacionesLiquidadasPagadasEnDinero
                                                                                                       .Codigo ||
                                                                                                   t.ClaseConcepto ==
                                                                                                   ClaseConceptoNomina
                                                                                                       .VacacionesLiquidadas.Codigo)))
                            ?.FechaIniNov;

                        FechaFinVacLr = PlanoDetalleContrato.FirstOrDefault((t =>
                            t.ContratoID == emple.ContratoID && t.NovedadID == emple.NovedadID && (t.ClaseConcepto ==
                                                                                                   ClaseConceptoNomina
                                                                                                       .VacacionesLiquidadas
                                                                                                       .Codigo ||
                                                                                                   t.ClaseConcepto ==
                                                                                                   ClaseConceptoNomina
                                                                                                       .VacacionesLiquidadasPagadasEnDinero.Codigo)))
                            ?.FechaFinNov;

                        FechaInicioVCT = PlanoDetalleContrato.FirstOrDefault((t =>
                            t.ContratoID == emple.ContratoID &&
                            t.NovedadID == emple.NovedadID &&
                            t.ClaseConcepto == ClaseConceptoNomina.VariacionCentroDeTrabajo.Codigo))?.FechaIniNov;

                        // The VCT end lookup has no NovedadID filter and takes the first VCT line
                        // of the contract.
                        FechaFinVCT = PlanoDetalleContrato.FirstOrDefault((t =>
                            t.ContratoID == emple.ContratoID &&
                            t.ClaseConcepto == ClaseConceptoNomina.VariacionCentroDeTrabajo.Codigo))?.FechaFinNov;

                        // The work-risk incapacity dates come from the first line in that set for
                        // the contract, without a NovedadID filter.
                        FechaInicioIRL = PlanoDetalleContrato.FirstOrDefault((t =>
                            t.ContratoID == emple.ContratoID && UoW.ConceptoNominaRepo.ConceptosIncapacidadRiesgosLaborales
                                                                                   .Contains(t.ClaseConcepto)))?.FechaIniNov;

                        FechaFinIRL = PlanoDetalleContrato.FirstOrDefault((t =>
                            t.ContratoID == emple.ContratoID && UoW.ConceptoNominaRepo.ConceptosIncapacidadRiesgosLaborales
                                                                                   .Contains(t.ClaseConcepto)))?.FechaFinNov;

                        // A withdrawal concept line marks the row. The withdrawal date is set only
                        // when the contract end lies inside the period; otherwise the flag is set
                        // with a null date.
                        if (FechaRetiro == null && PlanoDetalleContrato.Any(t => t.ContratoID == emple.ContratoID && t.ClaseConcepto == ClaseConceptoNomina.Retiro.Codigo))
                        {
                            Retiro = "X";

                            if (con.fechafin >= @Perini && con.fechafin <= Perfin)
                            {
                                FechaRetiro = con.fechafin;
                            }
                        }

                        // Without a withdrawal line, a contract ending inside the period still
                        // marks withdrawal, but only if no earlier row of this cotizante carries
                        // it. Setting it also clears the work-centre variation flag.
                        if (Retiro == " ")
                        {
                            if (con.fechafin >= @Perini && con.fechafin <= Perfin)
                            {
                                if (!planoNomiAportesDetalles.Any(t =>
                                        t.NIdentificacionCotizante == emple.TerceroID && t.Retiro == "X"))
                                {
                                    Retiro = "X";
                                    VariacionCentroDeTrabajo = " ";
                                    FechaRetiro = con.fechafin;
                                }
                            }
                        }

                        if (con.tipocotizante == TipoCotizante.Dependiente.Codigo)
                        {
                            // For dependents on novelty rows, the transitory flag is also
                            // triggered by any earned line in the group. As in the regular branch,
                            // an earlier permanent variation or several salaries suppress it.
                            if (con.tipoliquidacion == 1.ToString() || PlanoDetalleContrato.Any(t => t.ContratoID == emple.ContratoID
                                                         && (t.ClaseConcepto == ClaseConceptoNomina.VariacionTransitoriaDeSalario.Codigo
                                                             || t.TipoConcepto == TiposConceptoNomina.Devengado.Codigo)))
                            {
                                if (!planoNomiAportesDetalles.Any(t => t.NIdentificacionCotizante == emple.TerceroID
                                                                        && t.VariacionPermanenteSalarios == "X")
                                                                        && contadorSalarios == 1)
                                {
                                    // Any absence-class line anywhere in the group, not only in
                                    // this novelty, blocks the flag.
                                    if (!PlanoDetalleContrato.Any(t2 => UoW.ConceptoNominaRepo.ClasesConceptoNomiAusencias.Contains(t2.ClaseConcepto)))
                                    {
                                        VariacionTransitoriaSalario = "X";
                                    }
                                }
                            }
                        }

                        // Suspension-type concepts mark SLN unless the row already carries a
                        // withdrawal.
                        if (emple.ClaseConcepto == ClaseConceptoNomina.LicenciaSuspensionOComisionNoRemunerada.Codigo
                            || emple.ClaseConcepto == ClaseConceptoNomina.SuspensionTemporalContratoTrabajo.Codigo
                            || emple.ClaseConcepto == ClaseConceptoNomina.IncapacidadNoRemunerada.Codigo)
                        {
                            if (Retiro != "X")
                            {
                                SuspenciontemporalContratoTrabajo = "X";
                            }
                        }

                        // The IGE flag depends on the summary's own concept being in the
                        // general-illness set. The Any only requires the group to have a line of
                        // this contract.
                        if (PlanoDetalleContrato.Any(t => t.ContratoID == emple.ContratoID
                                                       && UoW.ConceptoNominaRepo.ConceptosIncapacidadEnfermedadGral.Contains(emple.ClaseConcepto)))
                        {
                            IncapacidadTemporalenfermedadGeneral = "X";
                        }

                        if (emple.ClaseConcepto == ClaseConceptoNomina.LicenciaMaternidadPaternidad.Codigo)
                        {
                            LicenciaMaternidadPaternidad = "X";
                        }

                        // Enjoyed vacations write "X" and remunerated licence writes "L" into the
                        // same field. A summary has one ClaseConcepto, so at most one of the two
                        // applies.
                        if (emple.ClaseConcepto == ClaseConceptoNomina.VacacionesLiquidadas.Codigo)
                        {
                            VacacionesLicenciaRemunerada = "X";
                        }

                        if (emple.ClaseConcepto == ClaseConceptoNomina.LicenciaOComisionRemunerada.Codigo)
                        {
                            VacacionesLicenciaRemunerada = "L";
                        }

                        // Days of the first work-risk incapacity line of the contract; zero when
                        // there is none.
                        DiaIncapacidadAccidenteTrabajo = PlanoDetalleContrato.FirstOrDefault((t => t.ContratoID == emple.ContratoID
                                                                       && UoW.ConceptoNominaRepo.ConceptosIncapacidadRiesgosLaborales.Contains(t.ClaseConcepto))) != null
                                                        ? PlanoDetalleContrato.FirstOrDefault((t => t.ContratoID == emple.ContratoID
                                                                       && UoW.ConceptoNominaRepo.ConceptosIncapacidadRiesgosLaborales.Contains(t.ClaseConcepto))).Dias
                                                        : decimal.Zero;
                    }

                    #region PlanoEconomica
                    // The pension solidarity fund section runs for both regular and novelty rows.
                    // It reads the whole group, top-level and child lines alike.
                    var fondoSolidaridadPensional = PlanoDetalleContrato.Where(t => (t.ContratoID == emple.ContratoID && t.ClaseConcepto == ClaseConceptoNomina.FondoSolidaridadPensional.Codigo)).Sum(t => t.Valor);

                    var lstFondoSolidaridadPensional = PlanoDetalleContrato.FirstOrDefault(t => (t.ContratoID == emple.ContratoID && t.ClaseConcepto == ClaseConceptoNomina.FondoSolidaridadPensional.Codigo));
                    // Porcen is scaled by 100, so a stored 0.01 gives 1 and 0.02 gives 2.
                    var porcentajeFondoSolidaridadPensional = ((lstFondoSolidaridadPensional is not null)
                                                             ? lstFondoSolidaridadPensional.Porcen * 100
                                                             : 0);

                    decimal aporteFondoSoliPensionalSolidaridad = 0;
                    decimal aporteFondoSoliPensionalSubsistencia = 0;

                    // Both parts stay zero when there is no fund value or no rate, which also
                    // keeps the division below from dividing by zero.
                    if (fondoSolidaridadPensional > 0 && porcentajeFondoSolidaridadPensional > 0)
                    {
                        // The solidarity share is 50 / pct / 100 of the total, and the subsistence
                        // part is the remainder. For example, a total of 20,000 at pct 1 gives
                        // 10,000 and 10,000. At pct 2 the share is 0.25, giving 5,000 and 15,000.
                        aporteFondoSoliPensionalSolidaridad = fondoSolidaridadPensional * (50.0m / porcentajeFondoSolidaridadPensional / (decimal)(100));
                        aporteFondoSoliPensionalSubsistencia = fondoSolidaridadPensional - aporteFondoSoliPensionalSolidaridad;
                    }
                    #endregion

                    // item stays null unless a new row is created below, and a null item means
                    // nothing is appended.
                    Plano_nomiaportes_detalles item = null;


                    // hayIncapacidad is set to true at the start and not reassigned in this
                    // method, so every summary goes through this check.
                    if (hayIncapacidad == true)
                    {
                        // A row whose four day counts are all zero is dropped; the counter has
                        // already been advanced.
                        if (NdiascotizadasSalud == 0 && NdiascotizadasPension == 0 && NdiascotizadasCajacompensacion == 0 && NdiasRiesgosLaborales == 0)
                        {
                            continue;
                        }
                        else
                        {
                            // Incapacity-benefit summaries get no row of their own; their amounts
                            // are added to the cotizante's existing general-illness row with the
                            // most health days. The sort above places them after the contract's
                            // other summaries, so that row can already be in the list. Rows from
                            // earlier calls sharing the list also qualify.
                            if (emple.SubClaseConcepto == SubClaseConceptoNomina.IncapacidadEnfermedadEmpresaBeneficio.Codigo)
                            {
                                var item2 = planoNomiAportesDetalles.Where(t => t.NIdentificacionCotizante == emple.TerceroID
                                                && t.IncapacidadTemporalenfermedadGeneral == "X")
                                                .OrderByDescending(t => t.NDiasCotizadosSalud).FirstOrDefault();

                                // With no such row, item stays null and the benefit's amounts are
                                // not written anywhere.
                                if (item2 != null)
                                {
                                    // The family-fund value is recomputed from this summary's own
                                    // caja child lines before merging.
                                    ValorAporteCCF = PlanoDetalleContrato.Where(t => (t.ContratoID == emple.ContratoID
                                                && t.ItnomiPadreID == emple.ItId && t.ClaseConcepto == ClaseConceptoNomina.CajaCompensacion.Codigo)
                                                && (emple.SubClaseConcepto == SubClaseConceptoNomina.IncapacidadEnfermedadEmpresaBeneficio.Codigo)).Sum(t => (t.Valor));

                                    // Each amount is truncated to int before being added, so
                                    // 12,345.9 adds 12,345. The existing row is updated in place.
                                    item2.CotizacionObligatoriaPensiones += (int)AporteObligatorioP;
                                    item2.TotalCotizacionGeneralPensiones += (int)AporteObligatorioP;
                                    item2.CotizacionObligatoriaSalud += (int)AporteObligatorioSalud;
                                    item2.ValorAporteCCF += (int)ValorAporteCCF;
                                    item2.IBCPension += (int)IBCPension;
                                    item2.IBCSalud += (int)IBCPension;
                                    item2.IBC_CCF += (int)IBCCajaCompe;
                                    // The merged row's work-risk base is reset to its updated
                                    // health base.
                                    item2.IBCRiesgosLAborales = item2.IBCSalud;
                                }
                            }
                            else
                            {
                                item = new Plano_nomiaportes_detalles();
                            }
                        }
                    }

                    // Fills in a new row; this is reached only for non-benefit summaries with
                    // nonzero days.
                    if (item != null)
                    {
                        // Identification types whose holders are marked as foreigners not obliged
                        // to contribute to pension.
                        string[] _tiposIdentificacionTercero = new string[] { TiposIdTercero.CedulaExtranjeria.Codigo,
                        TiposIdTercero.Pasaporte.Codigo,
                        TiposIdTercero.CarneDiplomatico.Codigo,
                        TiposIdTercero.PermisoEspecial.Codigo,
                        TiposIdTercero.SalvoConductoPermanencia.Codigo
                        };

                        // Known identification classes map to two-letter codes; any other claseid
                        // is written as stored.
                        item.TipoDocumento = con.tercero1.claseid == TiposIdTercero.CedulaCiudadania.Codigo
                            ? "CC"
                            : con.tercero1.claseid == TiposIdTercero.CedulaExtranjeria.Codigo
                                ? "CE"
                                : con.tercero1.claseid == TiposIdTercero.PermisoProteccionTemporal.Codigo
                                    ? "PT"
                                    : con.tercero1.claseid == TiposIdTercero.TarjetaIdentidad.Codigo
                                        ? "TI"
                                        : con.tercero1.claseid == TiposIdTercero.Pasaporte.Codigo
                                            ? "PA"
                                            : con.tercero1.claseid == TiposIdTercero.CarneDiplomatico.Codigo
                                                ? "CD"
                                                : con.tercero1.claseid == TiposIdTercero.SalvoConductoPermanencia.Codigo
                                                    ? "SC"
                                                    : con.tercero1.claseid == TiposIdTercero.RegistroCivilNacimiento.Codigo
                                                        ? "RC"
                                                        : con.tercero1.claseid;

                        item.NIdentificacionCotizante = con.terceroID;
                        // The cotizante type must be numeric text, or Convert.ToInt32 throws. A
                        // null or empty subtype becomes 0.
                        item.TipoCotizante = Convert.ToInt32(con.tipocotizante);
                        item.SubTipoCotizante = string.IsNullOrEmpty(con.subtipocotizante)
                            ? 0
                            : Convert.ToInt32(con.subtipocotizante);
                        item.ExtranjeroNoObligadoCotizarPension = _tiposIdentificacionTercero.Contains(con.tercero1.claseid) ? "X" : " ";
                        item.ColombianoExterior = " ";
                        // Work location is set only when the employee has at least one valid fund.
                        // With none, the department and municipality fields are left unset.
                        if (empleado != null && empleado.Count > 0)
                        {
                            if (empleado.FirstOrDefault(t => t.tipo == TipoFondo.Caja.Codigo) is not null)
                            {
                                if (empleado.FirstOrDefault(t => t.tipo == TipoFondo.Caja.Codigo).tercerofondo != null)
                                {
                                    var tercerofondo =
                                            empleado.FirstOrDefault(t => t.tipo == TipoFondo.Caja.Codigo)
                                                    .tercerofondo;

                                    // The caja fund's city code gives its first two characters as
                                    // the department and the next three as the municipality, so
                                    // "12345" gives "12" and "345". A code shorter than five
                                    // characters makes Substring throw.
                                    if (tercerofondo != null && tercerofondo.ciudadID != null)
                                    {
                                        item.CodigoDepartamentoUbicacionLaboral =
                                            tercerofondo.ciudadID.Substring(0, 2);

                                        item.CodigoMunicipioUbicacionLaboral = tercerofondo.ciudadID.Substring(2, 3);
                                    }
                                    else
                                    {
                                        // A caja fund whose tercero has no city stops the whole
                                        // generation, with a message naming the contract and
                                        // identification.
                                        if (tercerofondo != null)
                                            throw new ApplicationException($"Revise el contrato {emple.ContratoID} - {emple.TerceroID},  el fondo de caja {tercerofondo.nombrecompleto}  no tiene la ciudad correspondiente en el respectivo tercero");
                                        throw new ApplicationException($"Revise el contrato {emple.ContratoID} - {emple.TerceroID},  el fondo de caja falta no existe o tiene la fecha vencida");
                                    }

                                }
                                else
                                {
                                    // When the caja fund has no linked tercero, or there is no
                                    // caja fund, the company's city is used, split the same way.
                                    var ciudad2 = UoW.EmpresaRepo.CiudadEmpresa();

                                    item.CodigoDepartamentoUbicacionLaboral = ciudad2.codigo.Substring(0, 2);

                                    item.CodigoMunicipioUbicacionLaboral =
                                        ciudad2.codigo.Substring(2, 3);
                                }
                            }
                            else
                            {
                                var ciudad2 = UoW.EmpresaRepo.CiudadEmpresa();

                                item.CodigoDepartamentoUbicacionLaboral = ciudad2.codigo.Substring(0, 2);

                                item.CodigoMunicipioUbicacionLaboral = ciudad2.codigo.Substring(2, 3);
                            }
                        }

                        // enieNeto is fixed to true, so each non-null name part goes through
                        // ReemplazarCaracteresEspeciales. The Trim alternative is reached only if
                        // that local changes. Null parts stay null.
                        var enieNeto = true;
                        item.PrimerApellido = con.tercero1.apellido1 != null
                            ? (enieNeto)
                                ? ReemplazarCaracteresEspeciales(con.tercero1.apellido1)
                                : con.tercero1.apellido1.Trim()
                            : null;

                        item.SegundoApellido = con.tercero1.apellido2 != null
                            ? (enieNeto)
                                ? ReemplazarCaracteresEspeciales(con.tercero1.apellido2)
                                : con.tercero1.apellido2.Trim()
                            : null;

                        item.PrimerNombre = con.tercero1.nombre != null
                            ? (enieNeto)
                                ? ReemplazarCaracteresEspeciales(con.tercero1.nombre)
                                : con.tercero1.nombre.Trim()
                            : null;

                        item.SegundoNombre = con.tercero1.nombre2 != null
                            ? (enieNeto)
                                ? ReemplazarCaracteresEspeciales(con.tercero1.nombre2)
                                : con.tercero1.nombre2.Trim()
                            : null;

                        // Flags computed in either branch are copied onto the row unchanged.
                        item.Ingreso = Ingreso;
                        item.Retiro = Retiro;
                        item.TrasladoDesdeOtraEPS = TrasladoDesdeOtraEPS;
                        item.TrasladoAOtraEPS = TrasladoAOtraEPS;
                        item.TrasladoDesdeAdminPensiones = TrasladoDesdeAdminPensiones;
                        item.TrasladoAAdminPensiones = TrasladoAAdminPensiones;
                        item.VariacionPermanenteSalarios = VariacionPermanenteSalarios;
                        item.Correcciones = Correcciones;
                        item.VariacionTransitoriaSalario = VariacionTransitoriaSalario;
                        item.SuspenciontemporalContratoTrabajo = SuspenciontemporalContratoTrabajo;
                        item.IncapacidadTemporalenfermedadGeneral = IncapacidadTemporalenfermedadGeneral;
                        item.LicenciaMaternidadPaternidad = LicenciaMaternidadPaternidad;
                        item.VacacionesLicenciaRemunerada = VacacionesLicenciaRemunerada;
                        item.AporteVoluntario = AporteVoluntario;
                        item.VariacionCentroTrabajo = VariacionCentroDeTrabajo;
                        item.DiaIncapacidadAccidenteTrabajo =
                                (int)DiaIncapacidadAccidenteTrabajo;
                        // The fund codes are null for cotizante types other than dependents and
                        // apprentices.
                        item.CodigoAdministradoraFondosPensionesPertenece =
                            CodigoAdministradoraFondosPensionesPertenece;
                        item.CodigoAdministradoraFondosPensionesSeTraslada = CodigoAdministradoraFondosPensionesSeTraslada;
                        item.CodigoEPSPerteneceAfiliado = CodigoEPSPerteneceAfiliado;
                        item.codigoEPSTrasladaAfiliado = CodigoEPSTrasladaAfiliado;
                        item.CodigoCCFPerteneceAfiliado = CodigoCCFPerteneceAfiliado;

                        // Both apprentice types report zero pension days. Math.Round uses banker's
                        // rounding, so 29.5 gives 30 and 28.5 gives 28.
                        item.NDiasCotizadosPension = (con.tipocotizante == TipoCotizante.AprendSenaLectiva.Codigo ||
                                                      con.tipocotizante == TipoCotizante.AprendiSenaProductiva.Codigo)
                            ? 0
                            : (int)Math.Round(NdiascotizadasPension, 0);

                        // Only the lectiva apprentice type zeroes risk days, so productive
                        // apprentices keep theirs.
                        item.NDiasCotizadosRiesgosLAborales = (con.tipocotizante == TipoCotizante.AprendSenaLectiva.Codigo)
                            ? 0
                            : (int)Math.Round(NdiasRiesgosLaborales, 0);

                        // Both apprentice types report zero family-fund days.
                        item.NDiasCotisadosCajaCompensacionFamiliar = (con.tipocotizante == TipoCotizante.AprendSenaLectiva.Codigo || con.tipocotizante == TipoCotizante.AprendiSenaProductiva.Codigo)
                            ? 0
                            : (int)Math.Round(NdiascotizadasCajacompensacion, 0);

                        // Health days are written for every cotizante type.
                        item.NDiasCotizadosSalud = (int)Math.Round(NdiascotizadasSalud, 0);
                        // Convert.ToInt32 rounds the salary to the nearest integer, with halves
                        // going to even, whereas the (int) casts on bases and amounts truncate.
                        // For example, 1,000,000.6 becomes 1,000,001 here but 1,000,000 as a base.
                        item.SalarioBasicos = Convert.ToInt32(SalarioBasico);


                        // Liquidation type "1" gives "V" and "0" gives "F". Contract type "2" then
                        // overrides with "X", and apprentices override everything with a blank.
                        // Any other combination leaves TipoSalario at the new object's starting
                        // value.
                        if (con.tipoliquidacion == 1.ToString().TrimEnd())
                        {
                            item.TipoSalario = "V";
                        }

                        if (con.tipoliquidacion == 0.ToString().TrimEnd())
                        {
                            item.TipoSalario = "F";
                        }

                        if (con.tipocontrato == Convert.ToString(2).TrimEnd())
                        {
                            item.TipoSalario = "X";
                        }

                        if (con.tipocotizante == TipoCotizante.AprendSenaLectiva.Codigo ||
                            con.tipocotizante == TipoCotizante.AprendiSenaProductiva.Codigo)
                        {
                            item.TipoSalario = " ";
                        }

                        // Bases and amounts are truncated to int, while rates are copied as
                        // decimals.
                        item.IBCPension = (int)IBCPension;
                        item.IBCSalud = (int)IBCSal;
                        item.IBCRiesgosLAborales = (int)IBCRiesgosLaborales;
                        item.IBC_CCF = (int)IBCCajaCompe;
                        item.IBCOtrosParafiscalesDiferentesCCF = (int)IBCOtrosP;
                        item.TarifaAportesPensiones = TarifaAportesPension;
                        item.CotizacionObligatoriaPensiones = (int)AporteObligatorioP;
                        item.TotalCotizacionGeneralPensiones = (int)AporteObligatorioP;

                        // The two solidarity parts are truncated separately, so their sum can be
                        // one below the total. For example, 10,000.5 and 9,999.5 give 10,000 and
                        // 9,999.
                        item.AportesFondoSolidaridadPensionalSolidaridad = (int)aporteFondoSoliPensionalSolidaridad;
                        item.AportesFondoSolidaridadPensionalSubsistencia = (int)aporteFondoSoliPensionalSubsistencia;

                        item.TarifaAportesSalud = TarifaAportesSalud;
                        item.CotizacionObligatoriaSalud = (int)AporteObligatorioSalud;
                        // The summary's novelty number is written as the general-illness
                        // authorization on every new row.
                        item.NAutorizacionIncapacidadEnfermedadGeneral = emple.NumeroNovedad;

                        if (!hayIncapacidad)
                            item.ValorIncapacidadenfermedadGeneral =
                                (int)emple.Valor;

                        // The licence number and value come from the first licence line with the
                        // same NovedadID. A summary without a NovedadID gets null and 0.
                        item.NAutorizacionLicenciaMaternidadPaternidad =
                            PlanoDetalleContrato.FirstOrDefault(t => (t.ContratoID == emple.ContratoID && (emple.NovedadID.HasValue && t.NovedadID == emple.NovedadID.Value) && t.ClaseConcepto == ClaseConceptoNomina.LicenciaMaternidadPaternidad.Codigo))?.NumeroNovedad;


                        item.ValorLicenciaMaternidad = PlanoDetalleContrato.FirstOrDefault(t => (t.ContratoID == emple.ContratoID && (emple.NovedadID.HasValue && t.NovedadID == emple.NovedadID.Value) && t.ClaseConcepto == ClaseConceptoNomina.LicenciaMaternidadPaternidad.Codigo)) is not null
                                ? (int)PlanoDetalleContrato.FirstOrDefault(t => (t.ContratoID == emple.ContratoID && (emple.NovedadID.HasValue && t.NovedadID == emple.NovedadID.Value) && t.ClaseConcepto == ClaseConceptoNomina.LicenciaMaternidadPaternidad.Codigo)).Valor
                                : 0;

                        item.TarifaAportesRiesgosLaborales = TarifaAportesRiesgosLaborales;

                        item.CentroTrabajoCT = Convert.ToInt32(
                                emple.CentroTrabajoID);

                        item.CotizacionObligatoriaSistemaRiesgosLaborales = (int)AporteObligatorioRL;

                        item.TarifaAportesCCF = TarifaAportesCCF;
                        item.ValorAporteCCF = (int)ValorAporteCCF;

                        item.TarifaAporteSena = TarifaAporteSENA;
                        item.ValorAporteSena = (int)ValorAporteSena;

                        item.TarifaAportesICBF = TarifaAportesICBF;
                        item.ValorAportanteICBF = (int)ValorAporteICBF;

                        item.TarifaAportesESAP = TarifaAportesESAP;
                        item.ValorAportesESAP = (int)ValorAporteESAP;

                        item.TarifaAportesMEN = TarifaAportesMEN;
                        item.ValorAportesMEN = (int)ValorAporteMEN;


                        // Only BeneficiarioUPC cotizantes fill the principal-cotizante fields,
                        // using the contract holder's own id type and number.
                        if (con.tipocotizante != null &&
                            con.tipocotizante == TipoCotizante.BeneficiarioUPC.Codigo)
                        {
                            item.TipoDocCotizantePrincipal = con.tercero1.claseid;
                        }

                        if (con.tipocotizante != null &&
                            con.tipocotizante == TipoCotizante.BeneficiarioUPC.Codigo)
                        {
                            item.NIdentificacionCotizantePrincipal = con.terceroID;
                        }


                        // Exoneration is "S" when the company is exonerated and the health base is
                        // at most ten minimum wages, e.g. SMLV 1,300,000 gives a 13,000,000 limit.
                        // Apprentices are always "N".
                        if (ExoneradoSENA && IBCSal <= (SMLV * 10))
                        {
                            if (con.tipocotizante == TipoCotizante.AprendSenaLectiva.Codigo || con.tipocotizante == TipoCotizante.AprendiSenaProductiva.Codigo)
                            {
                                item.CotizanteExoneradoPagoAportesSaludSenaICBF = "N";
                            }
                            else
                            {
                                item.CotizanteExoneradoPagoAportesSaludSenaICBF = "S";
                            }
                        }
                        else
                        {
                            item.CotizanteExoneradoPagoAportesSaludSenaICBF = "N";
                        }

                        // Lectiva apprentices get six spaces instead of the cARL code.
                        if (con.tipocotizante == TipoCotizante.AprendSenaLectiva.Codigo)
                        {
                            item.CodigoAdministradorariesgosLaboralesAfiliado = "      ";
                        }
                        else
                        {
                            item.CodigoAdministradorariesgosLaboralesAfiliado = cARL;
                        }

                        // The risk class is the single character at index 13 of the position's
                        // risk name. A missing position or risk, or a shorter name, lands in the
                        // catch. The catch rethrows with the contract and identification and keeps
                        // the original as the inner exception.
                        try
                        {
                            item.ClaseriesgosEncuentraAfiliado = con.cargo.riesgo.nombre.ToString().Substring(13, 1);
                        }
                        catch (Exception e)
                        {
                            throw new ApplicationException($"El contrato #{emple.ContratoID}- Identificación: {emple.TerceroID} no tiene cargo, vaya al catálogo de contratos y alimente el cargo correspondiente", e);
                        }
                        // On novelty rows the entry date stays null; the withdrawal date comes
                        // from whichever branch set it.
                        item.FechaIngreso = FechaIngreso;
                        item.FechaRetiro = FechaRetiro;
                        item.FechaInicioVSP = FechaInicioVSP;
                        item.FechaInicioSLN = FechaInicioSLN;
                        item.FechaFinSLN = FechaFinSLN;
                        item.FechaInicioIGE = FechaInicioIGE;
                        item.FechaFinIGE = FechaFinIGE;
                        item.FechaInicioLMA = FechaInicioLMA;
                        item.FechaFinLMA = FechaFinLMA;
                        item.FechaInicioVAC_LR = FechaInicioVacLr;
                        item.FechaFinVAC_LR = FechaFinVacLr;
                        item.FechaInicioVCT = FechaInicioVCT;
                        item.FechaFinVCT = FechaFinVCT;
                        item.FechaInicioIRL = FechaInicioIRL;
                        item.FechaFinIRL = FechaFinIRL;
                        // Hours worked are truncated from the summary's CantHoraslab.
                        item.NHorasLaboradas = (int)emple.CantHoraslab;
                        if (con.tipocotizante == TipoCotizante.AprendSenaLectiva.Codigo)
                        {
                            item.ActividadEconomicaNumero = "0000000";
                        }
                        else
                        {
                            // The economic-activity code joins the same risk character with
                            // CodActividadEconomica and CodAdicionalActividadEconomica. This line
                            // is outside the try, but the same Substring has already succeeded
                            // above.
                            item.ActividadEconomicaNumero = con.cargo.riesgo.nombre.ToString().Substring(13, 1) + CodActividadEconomica + CodAdicionalActividadEconomica;
                        }


                        // Appending makes the row visible to the permanent-variation, withdrawal
                        // and benefit-merge checks of later summaries and later calls that share
                        // the list.
                        planoNomiAportesDetalles.Add(item);
                    }
                }
            }

            // Returns the same list instance that was passed in, now including the rows added or
            // updated here.
            return planoNomiAportesDetalles;

        }
    }
}
