/*
 * Builds PILA payroll contribution data for Colombia and maps detail rows into preview records.
 * The constructor stores the unit of work, a cancellation callback, the period bounds, the
 * contributor, branch and economic-activity codes, and the payroll periodicity, and it builds
 * PayRollSettings from that same unit of work. GetPlanoVistaPrevia reads each
 * Plano_nomiaportes_detalles row once and emits one PlanillaIntegradaPlanoResult per row in the
 * same order. Administrator, payroll and contributor-type names are resolved from lists loaded
 * into memory before the mapping starts. The activity codes, SMLV and AuxilioDeTransporte held on
 * the instance are copied into every preview row, and the rows are then numbered from 1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ERP.Constants;
using ERP.Core;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results.Payroll;
using ERP.Entities.Results.Sales;
using ERP.Integration.Dtos.PILAColombia;
using Microsoft.EntityFrameworkCore;

namespace ERP.Integration.Model.ExternalERPs.PILAColombia
{
    public partial class PILAFlatFileGenerator
    {
        /// <summary>
        /// Summarised detail results, a separate list from the full detail results held in
        /// DatosParaElPlano.
        /// </summary>
        private List<ERP.Entities.Results.Payroll.PILAColombia.AuxPlanillaDetalleResumidoResult> PlanoDetalleResumido;

        private List<ERP.Entities.Results.Payroll.PILAColombia.AuxPlanillaDetalleResult> DatosParaElPlano;

        /// <summary>
        /// Same element type as DatosParaElPlano, kept as its own list for the salary-novelty
        /// detail rows.
        /// </summary>
        private List<ERP.Entities.Results.Payroll.PILAColombia.AuxPlanillaDetalleResult> DatosParaElPlanoNovedadesSalariales;

        /// <summary>
        /// Typed as object, so callers must cast it before reading any member.
        /// </summary>
        private object empre { get; set; }

        /// <summary>
        /// Contract, employee and employee-fund entity lists held on the instance;
        /// GetPlanoVistaPrevia builds its own fund list and does not read these.
        /// </summary>
        private List<ERP.Entities.contrato> ListContratos;

        private List<ERP.Entities.empleado> ListEmpleados;

        private List<ERP.Entities.fondoempleado> ListFondoEmpleados;

        /// <summary>
        /// Set only by the constructor; every query in GetPlanoVistaPrevia goes through this unit
        /// of work's DC context.
        /// </summary>
        private UnitOfWorkEF UoW;

        /// <summary>
        /// The value this field holds when GetPlanoVistaPrevia runs is copied unchanged into the
        /// SMLV property of every preview row.
        /// </summary>
        private decimal SMLV;

        /// <summary>
        /// Copied into the auxtrans property of every preview row, in the same way as SMLV.
        /// </summary>
        private decimal AuxilioDeTransporte;

        private int contador;

        /// <summary>
        /// A second field of the same unit-of-work type; the constructor assigns UoW, not this one.
        /// </summary>
        private UnitOfWorkEF UoWEF;

        /// <summary>
        /// Readonly, so the constructor is the only place that can assign it.
        /// </summary>
        private readonly PayRollSettings PayRollSettings;

        private string NomCiudad;

        /// <summary>
        /// Branch code taken straight from the constructor argument, with no validation.
        /// </summary>
        private string codigoSucursal;

        /// <summary>
        /// Appended after the risk class and CodActividadEconomica when ActividadEconomicaNumero is
        /// built for each preview row.
        /// </summary>
        private string CodAdicionalActividadEconomica;

        private string CodActividadEconomica;

        /// <summary>
        /// Payroll periodicity string, stored exactly as the constructor's last argument gives it.
        /// </summary>
        private string _PeriodicidadNomina;

        /// <summary>
        /// Public flag that callers can set; it is separate from the IsCancelRequest callback the
        /// constructor receives.
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// ARL code, filled from the constructor's cARL argument.
        /// </summary>
        private string CodigoARL { get; set; }

        /// <summary>
        /// Kept as a string, unlike PeriodoPagoSalud, which the constructor fills as a DateTime.
        /// </summary>
        private string PeriodoPagoDifSalud { get; set; }

        private DateTime PeriodoPagoSalud { get; set; }

        /// <summary>
        /// Payment date of the planilla, kept as a string; the constructor sets it to null.
        /// </summary>
        private string FechaPagoPlanilla { get; set; }

        private int NumEmpleados { get; set; }

        private string TipoAportante { get; set; }

        /// <summary>
        /// Whole-number total; the preview mapping works in decimals and does not touch this field.
        /// </summary>
        private int VrTotal { get; set; }

        private Stream strStreamW { get; set; }

        private List<Plano_nomiaportes_detalles> PlanoDetalle { get; set; }

        private List<ERP.Entities.Results.Payroll.PILAColombia.AuxPlanillaDetalleResult> PlanoDetalleContrato { get; set; }

        /// <summary>
        /// Cancellation callback supplied by the caller; the constructor stores it without invoking
        /// it.
        /// </summary>
        private Func<bool> IsCancelRequest { get; set; }

        /// <summary>
        /// Start of the period; the constructor does not check that it falls before Perfin.
        /// </summary>
        private DateTime Perini { get; set; }

        private DateTime Perfin { get; set; }

        /// <summary>
        /// Filled from the ExoneradoSENA argument; preview rows take exoneration per row from the
        /// input's CotizanteExoneradoPagoAportesSaludSenaICBF instead.
        /// </summary>
        private bool ExoneradoSENA_SALUD_ICBF { get; set; }

        /// <summary>
        /// Voucher selection stored as one string, exactly as passed in.
        /// </summary>
        private string Comprobantes { get; set; }

        /// <summary>
        /// Only copies its arguments into fields and creates PayRollSettings; it runs no query of
        /// its own besides whatever the PayRollSettings constructor does.
        /// </summary>
        public PILAFlatFileGenerator(UnitOfWorkEF UoW, Func<bool> isCancelRequest, DateTime Perini, DateTime Perfin, string comprobantes, bool ExoneradoSENA, string cARL, string TipoAportante, DateTime PeriodoPagoSalud, string codigoSucursal, string codActiecon, string codAdicional, string periodicidadNomina)
        {
            // Must come before the PayRollSettings line, because that line passes this.UoW and
            // would otherwise receive null.
            this.UoW = UoW;
            IsCancelRequest = isCancelRequest;
            // The settings share this generator's unit of work, and the constructor passes null
            // and false for its other two arguments.
            PayRollSettings = new PayRollSettings(this.UoW, null, false);
            CodigoARL = cARL;
            this.PeriodoPagoSalud = PeriodoPagoSalud;
            // The payment date starts empty on every new generator.
            FechaPagoPlanilla = null;
            this.TipoAportante = TipoAportante;
            this.Perini = Perini;
            this.Perfin = Perfin;
            ExoneradoSENA_SALUD_ICBF = ExoneradoSENA;
            Comprobantes = comprobantes;
            this.codigoSucursal = codigoSucursal;
            // This code and the one on the next line are concatenated after the risk class, e.g.
            // class 1, activity "4711", additional "01" gives ActividadEconomicaNumero "1471101".
            CodActividadEconomica = codActiecon;
            CodAdicionalActividadEconomica = codAdicional;
            _PeriodicidadNomina = periodicidadNomina;
        }

        /// <summary>
        /// Converts the given rows into preview results without changing ListPlano. It queries the
        /// database twice, for employee funds and payrolls, before mapping. An empty ListPlano
        /// still runs both queries and returns an empty list.
        /// </summary>
        public List<PlanillaIntegradaPlanoResult> GetPlanoVistaPrevia(List<Plano_nomiaportes_detalles> ListPlano)
        {
            // Loads every fondoempleado row with both tercero navigations so that
            // tercerofondo.codigo and nombre can be read in memory. nomafp, nomarp, nomeps,
            // nomcaja, nomttae and nomttap each take the first fund whose terceroID equals the
            // row's NIdentificacionCotizante and whose codigo equals the matching code. If no fund
            // matches, ?. leaves the name null. Only the ARL code is trimmed before this
            // comparison.
            List<fondoempleado> ListFondos = UoW.DC.fondoempleado.Include((fondoempleado r) => r.tercero).Include((fondoempleado r) => r.tercerofondo).Select((fondoempleado fe) => fe).ToList();
            // All payrolls are loaded so that nomcentrot can be looked up by matching codigo to
            // CentroTrabajoCT as a trimmed string; it is null when nothing matches.
            List<nomina> ListNominas = UoW.DC.nomina.Select((nomina nom) => nom).ToList();
            // One list answers two lookups, nomtipocotizante and nomsubtipocotizante, each matched
            // by Codigo against the trimmed string of TipoCotizante or SubTipoCotizante.
            List<CodNom> ListEnumeraciones = (from en in TipoCotizante.Coleccion
                                              select en).ToList();
            // Maps rows in memory, one result per input row. Several outputs share one source:
            // bICBF and bSENA both take IBCOtrosParafiscalesDiferentesCCF, and pFonSol and
            // pPension both take TarifaAportesPensiones. numige, numincapacidad and numirp all
            // take the general-illness authorization number, diasirp and diasr both take the risk
            // days, and cantdiaslab takes the health days. empresaID converts the context's
            // enterprise id string once for each row.
            List<PlanillaIntegradaPlanoResult> list = (from r in ListPlano
                                                       select new PlanillaIntegradaPlanoResult
                                                       {
                                                           // Placeholder order that the loop below overwrites.
                                                           // vrcotobliga adds pension, health, CCF, SENA, ESAP,
                                                           // ICBF and risk contributions, e.g.
                                                           // 100+40+30+20+0+30+5 = 225. sln is "X" only when
                                                           // the suspension field is exactly "X", otherwise
                                                           // "NO". tipocontrato is 2 when TipoSalario is
                                                           // non-null, else 1. extranjero is "X" when
                                                           // TipoDocumento is a substring of "CE,PA,CD,PT", so
                                                           // "PA" gives "X" and "CC" gives "NO". nomter joins
                                                           // the two surnames and two names with single spaces,
                                                           // so an empty second name leaves a trailing space.
                                                           orden = 0,
                                                           afpID = r.CodigoAdministradoraFondosPensionesPertenece,
                                                           apellido1 = r.PrimerApellido,
                                                           apellido2 = r.SegundoApellido,
                                                           arpID = r.CodigoAdministradorariesgosLaboralesAfiliado,
                                                           avp = r.AporteVoluntario,
                                                           bCaja = r.IBC_CCF,
                                                           bESAP = 0m,
                                                           bFonSol = 0m,
                                                           bICBF = r.IBCOtrosParafiscalesDiferentesCCF,
                                                           bMinEdu = 0m,
                                                           bPension = r.IBCPension,
                                                           briesgos = r.IBCRiesgosLAborales,
                                                           bsalud = r.IBCSalud,
                                                           bSENA = r.IBCOtrosParafiscalesDiferentesCCF,
                                                           cafp = r.CodigoAdministradoraFondosPensionesPertenece,
                                                           cajaciudadID = r.CodigoMunicipioUbicacionLaboral,
                                                           cajaID = r.CodigoCCFPerteneceAfiliado,
                                                           cantdiaslab = r.NDiasCotizadosSalud,
                                                           cARP = r.CodigoAdministradorariesgosLaboralesAfiliado,
                                                           ccaja = r.CodigoCCFPerteneceAfiliado,
                                                           cCESA = r.CodigoMunicipioUbicacionLaboral,
                                                           centrot = null,
                                                           ceps = r.CodigoEPSPerteneceAfiliado,
                                                           cesaID = null,
                                                           claseid = r.TipoDocumento,
                                                           cor = null,
                                                           cttae = r.codigoEPSTrasladaAfiliado,
                                                           cttap = r.CodigoAdministradoraFondosPensionesSeTraslada,
                                                           ret = r.Retiro,
                                                           diasc = r.NDiasCotisadosCajaCompensacionFamiliar,
                                                           diasige = 0m,
                                                           diasirp = r.NDiasCotizadosRiesgosLAborales,
                                                           diaslma = 0m,
                                                           diasnov = 0m,
                                                           diasp = r.NDiasCotizadosPension,
                                                           diasr = r.NDiasCotizadosRiesgosLAborales,
                                                           diass = r.NDiasCotizadosSalud,
                                                           diassln = 0m,
                                                           diasvac = 0m,
                                                           digverAFP = null,
                                                           digverARP = null,
                                                           digverCAJA = null,
                                                           digverCESA = null,
                                                           digverEPS = null,
                                                           empleadociudad = r.CodigoMunicipioUbicacionLaboral,
                                                           empleadociudadID = r.CodigoMunicipioUbicacionLaboral,
                                                           empresaID = Convert.ToInt32(UoW.DC.CurrentTransactionStrEnterpriseID),
                                                           epsID = r.CodigoEPSPerteneceAfiliado,
                                                           esapID = null,
                                                           fechafincon = r.FechaRetiro,
                                                           fechafinnov = null,
                                                           fechainicon = r.FechaIngreso,
                                                           fechaininov = null,
                                                           ffige = r.FechaFinIGE,
                                                           ffirp = r.FechaFinIRL,
                                                           fflma = r.FechaFinLMA,
                                                           fflrm = r.FechaFinVAC_LR,
                                                           ffsln = r.FechaFinSLN,
                                                           ffvac = r.FechaFinVAC_LR,
                                                           ffvct = r.FechaFinVCT,
                                                           fige = r.FechaInicioIGE,
                                                           firp = r.FechaInicioIRL,
                                                           flma = r.FechaInicioLMA,
                                                           flrm = r.FechaInicioVAC_LR,
                                                           fsln = r.FechaInicioSLN,
                                                           fvac = r.FechaInicioVAC_LR,
                                                           fvct = r.FechaInicioVCT,
                                                           fvsp = r.FechaInicioVSP,
                                                           fvst = null,
                                                           fvte = null,
                                                           horaslab = r.NHorasLaboradas,
                                                           icbfID = null,
                                                           ige = r.IncapacidadTemporalenfermedadGeneral,
                                                           ing = r.Ingreso,
                                                           irp = null,
                                                           lma = r.LicenciaMaternidadPaternidad,
                                                           mineduID = null,
                                                           nivelriesgo = r.ClaseriesgosEncuentraAfiliado,
                                                           nomafp = ListFondos.Where((fondoempleado t) => t.terceroID == r.NIdentificacionCotizante && t.tercerofondo.codigo == r.CodigoAdministradoraFondosPensionesPertenece).FirstOrDefault()?.tercerofondo.nombre,
                                                           nomarp = ListFondos.Where((fondoempleado t) => t.terceroID == r.NIdentificacionCotizante && t.tercerofondo.codigo == r.CodigoAdministradorariesgosLaboralesAfiliado.Trim()).FirstOrDefault()?.tercerofondo.nombre,
                                                           nombre = r.PrimerNombre,
                                                           nombre2 = r.SegundoNombre,
                                                           nomcaja = ListFondos.Where((fondoempleado t) => t.terceroID == r.NIdentificacionCotizante && t.tercerofondo.codigo == r.CodigoCCFPerteneceAfiliado).FirstOrDefault()?.tercerofondo.nombre,
                                                           nomcentrot = ListNominas.Where((nomina t) => t.codigo == r.CentroTrabajoCT.ToString().Trim()).FirstOrDefault()?.nombre,
                                                           nomeps = ListFondos.Where((fondoempleado t) => t.terceroID == r.NIdentificacionCotizante && t.tercerofondo.codigo == r.CodigoEPSPerteneceAfiliado).FirstOrDefault()?.tercerofondo.nombre,
                                                           nomter = r.PrimerApellido + " " + r.SegundoApellido + " " + r.PrimerNombre + " " + r.SegundoNombre,
                                                           nomttae = ListFondos.Where((fondoempleado t) => t.terceroID == r.NIdentificacionCotizante && t.tercerofondo.codigo == r.codigoEPSTrasladaAfiliado).FirstOrDefault()?.tercerofondo.nombre,
                                                           nomttap = ListFondos.Where((fondoempleado t) => t.terceroID == r.NIdentificacionCotizante && t.tercerofondo.codigo == r.CodigoAdministradoraFondosPensionesSeTraslada).FirstOrDefault()?.tercerofondo.nombre,
                                                           numcontrato = r.NIdentificacionCotizante,
                                                           numige = r.NAutorizacionIncapacidadEnfermedadGeneral,
                                                           numincapacidad = r.NAutorizacionIncapacidadEnfermedadGeneral,
                                                           numirp = r.NAutorizacionIncapacidadEnfermedadGeneral,
                                                           numlma = r.NAutorizacionLicenciaMaternidadPaternidad,
                                                           pCaja = r.TarifaAportesCCF,
                                                           pESAP = r.TarifaAportesESAP,
                                                           pFonSol = r.TarifaAportesPensiones,
                                                           pICBF = r.TarifaAportesICBF,
                                                           pMinEdu = r.TarifaAportesMEN,
                                                           pPension = r.TarifaAportesPensiones,
                                                           priesgos = r.TarifaAportesRiesgosLaborales,
                                                           psalud = r.TarifaAportesSalud,
                                                           pSENA = r.TarifaAporteSena,
                                                           salfacprest = 0m,
                                                           senaID = null,
                                                           sln = ((r.SuspenciontemporalContratoTrabajo != null && r.SuspenciontemporalContratoTrabajo == "X") ? "X" : "NO"),
                                                           subtipocotizante = r.SubTipoCotizante.ToString().Trim(),
                                                           sueldobasico = r.SalarioBasicos,
                                                           sueldointegral = 0m,
                                                           tae = r.TrasladoAOtraEPS,
                                                           tde = r.TrasladoDesdeOtraEPS,
                                                           tap = r.TrasladoAAdminPensiones,
                                                           tdp = r.TrasladoDesdeAdminPensiones,
                                                           terceroID = r.NIdentificacionCotizante,
                                                           tipocotizante = r.TipoCotizante.ToString().Trim(),
                                                           vac = r.VacacionesLicenciaRemunerada,
                                                           vavp = ((r.ValorNoRetenidoAportesVoluntarios != null) ? ((decimal?)r.ValorNoRetenidoAportesVoluntarios) : ((decimal?)null)),
                                                           vCaja = r.ValorAporteCCF,
                                                           vct = r.VariacionCentroTrabajo,
                                                           vESAP = r.ValorAportesESAP,
                                                           vFonSol = ((r.AportesFondoSolidaridadPensionalSolidaridad != null) ? ((decimal?)r.AportesFondoSolidaridadPensionalSolidaridad) : ((decimal?)null)),
                                                           vICBF = r.ValorAportanteICBF,
                                                           vincapacidadeg = r.ValorIncapacidadenfermedadGeneral,
                                                           vincapacidadirp = 0m,
                                                           vincapacidadirpOtro = 0m,
                                                           vincapacidadlm = r.ValorLicenciaMaternidad,
                                                           vMinEdu = r.ValorAportesMEN,
                                                           vPension = r.TotalCotizacionGeneralPensiones,
                                                           vrcotobliga = r.TotalCotizacionGeneralPensiones + r.CotizacionObligatoriaSalud + r.ValorAporteCCF + r.ValorAporteSena + r.ValorAportesESAP + r.ValorAportanteICBF + r.CotizacionObligatoriaSistemaRiesgosLaborales,
                                                           vRiesgos = r.CotizacionObligatoriaSistemaRiesgosLaborales,
                                                           vSalario = r.SalarioBasicos,
                                                           vSalud = r.CotizacionObligatoriaSalud,
                                                           vSENA = r.ValorAporteSena,
                                                           vsp = r.VariacionPermanenteSalarios,
                                                           vts = r.VariacionTransitoriaSalario,
                                                           ciudad = r.CodigoMunicipioUbicacionLaboral,
                                                           departamento = r.CodigoDepartamentoUbicacionLaboral,
                                                           indicadorAltoRiesgo = "Sin riesgo",
                                                           cotizacionVoluntariaAfiliado = 0m,
                                                           cotizacionVoluntariaEmpleador = 0m,
                                                           residenteEnElExterior = "NO",
                                                           fechaRadicacionEnElExterior = null,
                                                           valorNoRetenido = 0m,
                                                           totalCotizacionPension = 0m,
                                                           valorUPC = 0m,
                                                           IBCOtrosParafiscales = 0m,
                                                           nomtipocotizante = ListEnumeraciones.Where((CodNom t) => t.Codigo == r.TipoCotizante.ToString().Trim()).FirstOrDefault()?.Nombre,
                                                           nomsubtipocotizante = ListEnumeraciones.Where((CodNom t) => t.Codigo == r.SubTipoCotizante.ToString().Trim()).FirstOrDefault()?.Nombre,
                                                           vtsValor = 0m,
                                                           vip = 0m,
                                                           SMLV = SMLV,
                                                           auxtrans = AuxilioDeTransporte,
                                                           tipocontrato = ((r.TipoSalario != null) ? 2 : 1),
                                                           ExoneradoParafiscalesYSaludLey1607 = r.CotizanteExoneradoPagoAportesSaludSenaICBF,
                                                           extranjero = ("CE,PA,CD,PT".Contains(r.TipoDocumento) ? "X" : "NO"),
                                                           TipoSalario = r.TipoSalario,
                                                           ActividadEconomicaNumero = r.ClaseriesgosEncuentraAfiliado + CodActividadEconomica + CodAdicionalActividadEconomica
                                                       }).ToList();
            // Gives each row a 1-based position in list order, so three rows get orden 1, 2 and 3.
            int num = 0;
            foreach (PlanillaIntegradaPlanoResult item in list)
            {
                num++;
                item.orden = num;
            }
            // The returned list is newly built, and its order matches ListPlano.
            return list;
        }
    }
}
