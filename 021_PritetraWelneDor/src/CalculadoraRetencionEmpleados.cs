/*
 * Gathers one employee's payroll items and the tax reference tables (minimum salary formulas, UVT
 * values, limits, retention codes, monthly deductions) through the unit of work's repositories
 * into a DatosFNomi bundle. The calculation reads that bundle once, converts UVT-based limits into
 * currency, and sums payroll values by retention class over the accumulation window. It then
 * deletes any stored monthly result for the same employee and application period with raw SQL on
 * the same context.
 */
using System;
using System.Linq;
using Fennetix.Common.Core.Extensions;
using Fennetix.Common.Core.Services;
using ERP.Constants;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.DTO.Payroll;
using ERP.Entities.Results.Payroll.Taxes;
using ERP.RRHH.Helpers;
using ERP.RRHH.Models;
using Microsoft.EntityFrameworkCore;
using ERP.Sales;

namespace Pritetra.WelneDor
{
    public class CalculadoraRetencionEmpleados
    {
        private UnitOfWorkEF UoW;
        private ERP.DAL.Core.ERPContext DC;

        /// <summary>
        /// The context is taken from the unit of work, so the raw SQL delete runs on the same
        /// context the repositories use.
        /// </summary>
        public CalculadoraRetencionEmpleados( UnitOfWorkEF UoW ) {
            this.UoW = UoW;
            this.DC = UoW.DC;
        }

        /// <summary>
        /// The employee ID filters both payroll-item lists and the monthly deductions. The dates
        /// filter only the deductions. The other repository calls pass null or no filter.
        /// </summary>
        private DatosFNomi GetDatosFNomi(string terceroID, DateTime FechaAcumuladosDesde, DateTime FechaAcumuladosHasta)
        {
            DatosFNomi datonomi = new DatosFNomi()
            {
                DC = UoW.DC,
                UoW = UoW,
                ItformulaTodoDTO = UoW.ItFormulaRepo.GetItformulasDTO(),
            };
            datonomi.ItnomisContratosTodoDTO = UoW.ItNomiRepo.GetItNomiTodo(terceroID);
            datonomi.LimiteResults = UoW.LimiteRepo.GetLimiteResults(null);
            datonomi.uvtDTO=UoW.UvtRepo.GetUvtResults(null);
            datonomi.reteporcefijoDTO= UoW.RetePorceFijoRepo.GetRetePorceFijoResults(null);
            datonomi.conceptoretecodDTO= UoW.ConceptoReteCodRepo.GetConceptoReteCodResults();
            UoW.ReteCodigoRepo.GetReteCodigosResults();
            // The null is cast to PeriodoNomiDTO so the call binds to the overload that takes a
            // period object.
            datonomi.retededucmensualContratoDTO = UoW.ReteDeducMensualRepo.GetReteDeducMensualResults(terceroID, (PeriodoNomiDTO)null, FechaAcumuladosDesde, FechaAcumuladosHasta);
            datonomi.retecodigoDTO = UoW.ReteCodigoRepo.GetReteCodigosResults();
            datonomi.itnomiContratoTodoDTO = UoW.ItNomiRepo.GetItNomiTodo(terceroID, null);

            return datonomi;
        }
        /// <summary>
        /// The accumulation dates bound the sums. The application dates and the monthly procedure
        /// identify which stored rows in th.reteresultado are deleted.
        /// </summary>
        public decimal fnProc2CalculoReteporceAplicaFijoMetodo2016(
         string terceroID, DateTime FechaAcumuladosDesde, DateTime FechaAcumuladosHasta, int Tipo, DateTime FechaIniAplicacion, DateTime FechaFinAplicacion)
        {
            DateTime? Fechaini = default(DateTime?);
            DateTime Fechafin = default(DateTime);
            var anioanterior = FechaAcumuladosHasta.Date.Month;
            decimal smvld = default(decimal);

            DatosFNomi datonomi = GetDatosFNomi(terceroID, FechaAcumuladosDesde, FechaAcumuladosHasta);

            // Salario minimo del año siguiente.
            string smvalor2016 = datonomi.ItformulaTodoDTO.Where(r => r.formula.codigo == "SMLV" && r.itformula.año == FechaAcumuladosHasta.Year + 1).Select(r => r.itformula.expresion).FirstOrDefault();

            // A missing or empty expression leaves smvld at zero. Non-numeric text makes
            // Convert.ToDecimal throw, and it parses with the current culture.
            if (!String.IsNullOrEmpty(smvalor2016))
                smvld = Convert.ToDecimal(smvalor2016);

            // A year with no UVT row yields 0 from FirstOrDefault. For example, with
            // FechaAcumuladosHasta in 2015, valoruvt and uvt come from 2016, and
            // valoruvtultimaperio comes from 2015.
            decimal valoruvt = datonomi.uvtDTO.Where(r => r.uvt.año == FechaAcumuladosHasta.Date.Year + 1).Select(r => r.uvt.valor).FirstOrDefault();
            decimal valoruvtultima = datonomi.uvtDTO.Where(r => r.uvt.año == FechaAcumuladosDesde.Date.Year).Select(r => r.uvt.valor).FirstOrDefault();
            decimal valoruvtultimaperio = datonomi.uvtDTO.Where(r => r.uvt.año == FechaAcumuladosHasta.Date.Year).Select(r => r.uvt.valor).FirstOrDefault();
            decimal uvt = datonomi.uvtDTO.Where(r => r.uvt.año == FechaAcumuladosHasta.Date.Year + 1).Select(r => r.uvt.valor).FirstOrDefault();

            // Each limit is resolved from the LimiteResults already loaded in the bundle. The
            // numeric code is passed in either the second or the third argument.
            decimal limite13 = UoW.LimiteRepo.fnReteLimite(datonomi.LimiteResults, null, 9);
            decimal limiteporceren = UoW.LimiteRepo.fnReteLimite(datonomi.LimiteResults, null, 10);
            decimal limcon2 = UoW.LimiteRepo.fnReteLimite(datonomi.LimiteResults, 11, null);
            decimal limcon3 = UoW.LimiteRepo.fnReteLimite(datonomi.LimiteResults, null, 11);
            decimal limcon4 = UoW.LimiteRepo.fnReteLimite(datonomi.LimiteResults, 12, null);
            decimal limcon5 = UoW.LimiteRepo.fnReteLimite(datonomi.LimiteResults, 4, null);
            decimal limcon6 = UoW.LimiteRepo.fnReteLimite(datonomi.LimiteResults, 3, null);
            decimal limcon7 = UoW.LimiteRepo.fnReteLimite(datonomi.LimiteResults, 13, null);

            // These lines turn UVT counts into currency using the closing year's UVT. For example,
            // a limit of 95 with a UVT of 30,000 gives 2,850,000. limcon4Uvt is also multiplied by
            // 12.
            decimal UvtLimiteSueldodivisionUvt = limite13 * valoruvtultimaperio;
            decimal limiteporcenUvt = limiteporceren * valoruvtultimaperio;
            decimal limcon2Uvt = limcon3 * valoruvtultimaperio;
            decimal limcon4Uvt = limcon4 * valoruvtultimaperio * 12;

            Fechaini = FechaAcumuladosDesde.Date;
            Fechafin = FechaAcumuladosHasta.Date;
            // These calendar-year bounds are derived from FechaAcumuladosHasta and are used only
            // by the health contribution sum.
            var FechaIniAcumAño = FechaAcumuladosHasta.Date.FechaConMesEneroPrimerDia().Date;
            var FechaFinAcumAño = FechaAcumuladosHasta.Date.FechaUltimoDiaDelAño().Date;

            // The join keeps only items whose concept has a retention-code row. A concept mapped
            // to two rows is counted twice. An empty match sums to 0. This sum keeps class 1
            // subclass 1 within Fechaini to Fechafin.
            decimal retenciones = datonomi.ItnomisContratosTodoDTO.Join(datonomi.conceptoretecodDTO, r => r.itnomi.conceptoID, r2 => r2.conceptoretecod.conceptonominaID, (r, r2) => new { r, r2 })
                .Where(a => a.r2.conceptoretecod.claseid == 1 && a.r2.conceptoretecod.subclaseid == 1
                    && (a.r.itnomi.documento.fecha >= Fechaini && a.r.itnomi.documento.fecha <= Fechafin)
                    && (a.r.itnomi.contrato.terceroID == terceroID))
                .Select(a => a.r).Sum(r => r.itnomi.valor);

            decimal rentas = datonomi.ItnomisContratosTodoDTO.Join(datonomi.conceptoretecodDTO, r => r.itnomi.conceptoID, r2 => r2.conceptoretecod.conceptonominaID, (r, r2) => new { r, r2 })
                .Where(a => a.r2.conceptoretecod.claseid == 2
                    && (a.r.itnomi.documento.fecha >= Fechaini && a.r.itnomi.documento.fecha <= Fechafin)
                    && (a.r.itnomi.contrato.terceroID == terceroID))
                .Select(a => a.r).Sum(r => r.itnomi.valor);

            decimal aportespension = datonomi.ItnomisContratosTodoDTO.Join(datonomi.conceptoretecodDTO, r => r.itnomi.conceptoID, r2 => r2.conceptoretecod.conceptonominaID, (r, r2) => new { r, r2 })
                .Where(a => a.r2.conceptoretecod.claseid == 4
                    && (a.r.itnomi.documento.fecha >= Fechaini && a.r.itnomi.documento.fecha <= Fechafin)
                    && (a.r.itnomi.contrato.terceroID == terceroID))
                .Select(a => a.r).Sum(r => r.itnomi.valor);

            // Unlike the other sums, health contributions use the calendar-year window rather than
            // the accumulation dates.
            decimal aportessalud = datonomi.ItnomisContratosTodoDTO.Join(datonomi.conceptoretecodDTO, r => r.itnomi.conceptoID, r2 => r2.conceptoretecod.conceptonominaID, (r, r2) => new { r, r2 })
                .Where(a => a.r2.conceptoretecod.claseid == 3
                    && (a.r.itnomi.documento.fecha >= FechaIniAcumAño && a.r.itnomi.documento.fecha <= FechaFinAcumAño)
                    && (a.r.itnomi.contrato.terceroID == terceroID))
                .Select(a => a.r).Sum(r => r.itnomi.valor);

                // The {0} to {3} placeholders are sent as parameters. The delete runs immediately
                // against the database and does not wait for SaveChanges.
                DC.Database.ExecuteSqlRaw("Delete from th.reteresultado where terceroID={0} and fechainiaplica={1} and fechafinaplica={2} "
                                    + " and procedimiento = {3}", terceroID, FechaIniAplicacion, FechaFinAplicacion, ReteProcedimiento.Mensualmente);

                // For example, Fechaini 2015-12-01 and Fechafin 2016-11-30 produce "diciembre 2015
                // a noviembre de 2016".
                string impuestosbrutos = "Pagos brutos laborales efectuados al trabajador durante los 12 meses anteriores (diciembre "
                                         + Fechaini.Value.Year + " a noviembre de " + Fechafin.Date.Year + " ):";

			return Decimal.Zero;
        }
}
}
