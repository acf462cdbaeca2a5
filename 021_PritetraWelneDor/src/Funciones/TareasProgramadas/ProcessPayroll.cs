/*
 * Maintains the social-benefit ledger rows (itprestacionsocial) that belong to a queued payroll
 * document. Process runs a fixed sequence. First it deletes and recreates the ledger rows built
 * from the document's payroll lines and saves them at once. Then, only for ConsolidarPrestaciones
 * documents, it adds adjustment rows for severance and its interest, for the bonus and for
 * vacation, so that each group's ledger balance matches its consolidated amount. It saves, and
 * finally runs a stored procedure over the company's balances. When procesarSQL is true, each step
 * instead runs a stored procedure through its own unit of work.
 */
using ERP.Constants;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Extensions;
using ERP.Entities.Results.Document;
using ERP.Entities.Results.Payroll;
using ERP.Entities.Results.Security;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace Pritetra.WelneDor.Funciones.TareasProgramadas
{
    /// <summary>
    /// Procesador de nóminas.
    /// </summary>
    public class ProcessPayroll : ProcessDocument
    {
        private Stopwatch Watch { get; set; }
        /// <summary>
        /// Filled in RegisterItPrestacionSocial and used right after it to pick which payroll lines
        /// produce ledger rows.
        /// </summary>
        private string[] ClasesConceptoTodasPrestacionSocial;
        /// <summary>
        /// Chooses, in every step, between running a stored procedure and the in-memory path built
        /// on the repository queries.
        /// </summary>
        private bool procesarSQL;

        /// <summary>
        /// Inicializa una nueva instancia de la clase.
        /// </summary>
        /// <param name="UoW">Unidad de trabajo.</param>
        /// <param name="delegateCreateUoW">Delegado de creación de unidad de trabajo.</param>
        /// <param name="docQueue">Documento con sus relaciones.</param>
        /// <param name="procesoDocumento">Proceso del documento.</param>
        /// <param name="configuracionProceso">Configuración del proceso.</param>
        public ProcessPayroll(UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW, QueueDocument docQueue, ERP.Entities.proceso procesoDocumento, ERP.Core.DatosExtra.ConfiguracionProcesoDocumentoBase configuracionProceso) :
            base(UoW, delegateCreateUoW, docQueue, procesoDocumento, configuracionProceso, null)
        {
        }

        /// <summary>
        /// Proceso en cola.
        /// </summary>
        /// <returns>Tarea asincrónica.</returns>
        override public async Task Process()
        {
            // Registrar it prestacion social
            await RegisterItPrestacionSocial();
            // The three adjustment steps read ledger balances from the database, which by now
            // include the rows saved by RegisterItPrestacionSocial. The steps add rows to a
            // context but do not save them themselves.
            await AjusteCesantiasEInteresesCesantias();            
            await AjustePrima();            
            await AjusteVacaciones();
            // Saves pending UOW changes before the balances procedure runs, so the tracked
            // adjustment rows are already in the database when ProcesarSaldos executes.
            await UOW.SaveAsync();
            await ProcesarSaldos();
        }

        /// <summary>
        /// Registrar it prestacion social.
        /// </summary>
        /// <returns>Tarea asincrónica.</returns>
        public async Task RegisterItPrestacionSocial()
        {
            // Only documents of the payroll class feed the ledger. Any other document class leaves
            // its rows untouched.
            if (DocQueue.TipoDoc.clasedoc != ClasesComprobante.Nomina.Codigo)
                return;

            // The stored procedure takes the document id and does the whole registration. The
            // separate unit of work is disposed right after the call.
            if (procesarSQL)
            {
                using (UnitOfWorkEF exUoW = ERPApplication.Current.CreateNewUnitOfworkWithERPContext())
                {
                    await exUoW.DC.Database.ExecuteSqlRawAsync("EXECUTE dbo.[spTranRegistrarPrestacionSocial] @p0", DocQueue.documento.id);
                }
            }
            else
            {
                // Eliminar registros previos
                await UOW.DC.Database.ExecuteSqlRawAsync("DELETE FROM th.itprestacionsocial WHERE documentID = @p0", DocQueue.documento.id);

                // No hay nada que hacer si se trata de un documento anulado
                if (DocQueue.documento.anulado)
                    return;

                // Union merges the bonus, severance-and-interest and vacation class sets and drops
                // any code that appears in more than one set.
                ClasesConceptoTodasPrestacionSocial = UOW.ItprestacionsocialRepo.ClasesConceptoPrimasPrestacionSocial.Union(UOW.ItprestacionsocialRepo.ClaseConceptoCesantiasEIntereses).Union(UOW.ItprestacionsocialRepo.ClasesConceptoVacacionesPrestacionSocial).ToArray();
                // Payroll lines whose concept class is in none of the sets are ignored. With no
                // matching lines, nothing is added, but the save below still runs.
                List<itnomi> lItsNomi = DocQueue.documento.itnomis.Where(t => ClasesConceptoTodasPrestacionSocial.Contains(t.conceptonomina.clase)).ToList();
                List<itprestacionsocial> lItsPrestacionSocial = new List<itprestacionsocial> { };
                foreach (itnomi t in lItsNomi)
                {
                    // Liquidated, previous-years and accrued variants are all recorded under the
                    // accrued class of their benefit. For example, InteresesCesantiasLiquidados
                    // becomes InteresesCesantiasCausados and VacacionesLiquidadasPagadasEnDinero
                    // becomes VacacionesCausadas. Any other class is kept as it is. Each row is
                    // dated at the end of the payroll period.
                    var itP = new itprestacionsocial()
                    {
                        contratoID = t.contratoID,
                        fecha = DocQueue.documento.periodonomi.fechafin,
                        claseconcepto = t.conceptonomina.clase == ClaseConceptoNomina.CesantiasLiquidadas.Codigo ? ClaseConceptoNomina.CesantiasCausadas.Codigo :
                        t.conceptonomina.clase == ClaseConceptoNomina.CesantiasConsolidadasAnosAnteriores.Codigo ? ClaseConceptoNomina.CesantiasCausadas.Codigo :
                        t.conceptonomina.clase == ClaseConceptoNomina.CesantiasCausadas.Codigo ? ClaseConceptoNomina.CesantiasCausadas.Codigo :
                        t.conceptonomina.clase == ClaseConceptoNomina.InteresesCesantiasLiquidados.Codigo ? ClaseConceptoNomina.InteresesCesantiasCausados.Codigo :
                        t.conceptonomina.clase == ClaseConceptoNomina.InteresesCesantiasConsolidadosAnosAnteriores.Codigo ? ClaseConceptoNomina.InteresesCesantiasCausados.Codigo :
                        t.conceptonomina.clase == ClaseConceptoNomina.InteresesCesantiasCausados.Codigo ? ClaseConceptoNomina.InteresesCesantiasCausados.Codigo :
                        t.conceptonomina.clase == ClaseConceptoNomina.PrimaLiquidada.Codigo ? ClaseConceptoNomina.PrimaCausada.Codigo :
                        t.conceptonomina.clase == ClaseConceptoNomina.PrimaCausada.Codigo ? ClaseConceptoNomina.PrimaCausada.Codigo :
                        t.conceptonomina.clase == ClaseConceptoNomina.VacacionesCausadas.Codigo ? ClaseConceptoNomina.VacacionesCausadas.Codigo :
                        t.conceptonomina.clase == ClaseConceptoNomina.VacacionesLiquidadas.Codigo ? ClaseConceptoNomina.VacacionesCausadas.Codigo :
                        t.conceptonomina.clase == ClaseConceptoNomina.VacacionesLiquidadasPagadasEnDinero.Codigo ? ClaseConceptoNomina.VacacionesCausadas.Codigo : t.conceptonomina.clase,
                        subclaseconcepto = t.conceptonomina.subclase,
                        itnomiid = (int)t.id,
                        documento = DocQueue.documento,
                        subtipodoc = DocQueue.TipoDoc.subtipodoc,
                    };

                    decimal valor = t.valor;
                    // A line without days counts as zero days, so the inversion and the ledger
                    // field always get a number.
                    decimal dias = t.dias ?? 0;
                    decimal diasFiscal = t.diasfiscal;

                    // Si no se trata de una provisión ni de un documento de tipo Consolidar Prestaciones se deben invertir los valores
                    if (!(DocQueue.TipoDoc.subtipodoc == SubTiposNomina.ConsolidarPrestaciones.Codigo || UOW.ItprestacionsocialRepo.ClaseProvisionPrestaciones.Contains(t.conceptonomina.clase)))
                    {
                        // Example: a PrimaLiquidada line of 500 with 15 days in an ordinary
                        // payroll is stored as -500 and -15 under PrimaCausada. The same line in a
                        // ConsolidarPrestaciones document, or a line of a provision class, keeps
                        // its positive sign.
                        valor *= -1;
                        dias *= -1;
                        diasFiscal *= -1;
                    }

                    itP.valor = valor;
                    itP.dias = dias;
                    itP.diasfiscal = diasFiscal;

                    lItsPrestacionSocial.Add(itP);
                }
                // Rows are saved immediately because the adjustment steps query the saved ledger
                // instead of this context.
                UOW.DC.itprestacionsocial.AddRange(lItsPrestacionSocial);
                await UOW.SaveAsync();
            }
        }

        /// <summary>
        /// Ajuste de cesantías e intereses de cesantías.
        /// </summary>
        /// <returns>Tarea asincrónica.</returns>
        public async Task AjusteCesantiasEInteresesCesantias()
        {
            // Si no se trata de consolidación no se hace nada
            if (DocQueue.TipoDoc.subtipodoc != SubTiposNomina.ConsolidarPrestaciones.Codigo)
                return;

            // Consolidation documents skip the in-memory adjustment entirely when the stored
            // procedure handles it.
            if (procesarSQL)
            {
                using (UnitOfWorkEF exUoW = ERPApplication.Current.CreateNewUnitOfworkWithERPContext())
                {
                    await exUoW.DC.Database.ExecuteSqlRawAsync("EXECUTE dbo.[spTranPrestacionSocialCeIcAjuste] @p0", DocQueue.documento.id);
                }
                return;
            }

            // Calcular ajuste
            var vSaldos = await UOW.ItprestacionsocialRepo.GetItprestacionsocialCeIcAsync(DocQueue.documento.periodonomi.fechafin);
            // Both queries are bounded by the end date of the document's payroll period. vSaldos
            // supplies the current ledger balances and vConsol the consolidated rows to reconcile
            // against.
            var vConsol = await UOW.ItprestacionsocialRepo.GetConsolidadoCeIcAsync(DocQueue.documento.periodonomi.fechafin);
            // Collects the adjustments created in this loop. They are added into later balance
            // sums so the same group is never adjusted twice.
            List<itprestacionsocial> vItNuevos = new List<itprestacionsocial> { };
            foreach (var consol in vConsol)
            {
                // The accumulated consolidated total is taken per contract, company, calendar year
                // and concept class. Every consolidated row of one group therefore computes the
                // same total.
                var valorAcumConsol = vConsol.Where(acumConsol =>
                    acumConsol.ContratoID == consol.ContratoID && acumConsol.EmpresaID == consol.EmpresaID &&
                    acumConsol.Fecha.Year == consol.Fecha.Year && acumConsol.Claseconcepto == consol.Claseconcepto).Sum(t2 => t2.Valor);

                var diasAcumConsol = vConsol.Where(acumConsol =>
                    acumConsol.ContratoID == consol.ContratoID && acumConsol.EmpresaID == consol.EmpresaID &&
                    acumConsol.Fecha.Year == consol.Fecha.Year && acumConsol.Claseconcepto == consol.Claseconcepto).Sum(t2 => t2.Dias);

                var diasFiscalAcumConsol = vConsol.Where(acumConsol =>
                    acumConsol.ContratoID == consol.ContratoID && acumConsol.EmpresaID == consol.EmpresaID &&
                    acumConsol.Fecha.Year == consol.Fecha.Year && acumConsol.Claseconcepto == consol.Claseconcepto).Sum(t2 => t2.Diasfiscal);

                // The balance counts saved ledger rows of that contract, company and class from
                // any year up to the consolidated row's year, plus the adjustments created earlier
                // in this loop. Example: consolidated rows of 300 and 200 in one group give an
                // accumulated total of 500. With a saved balance of 420, the first row adds an
                // adjustment of 80. For the second row the balance is 420 + 80 = 500, so its
                // adjustment is 0.
                var valorSaldo = vSaldos.Where(saldo => saldo.ContratoID == consol.ContratoID && saldo.EmpresaID == consol.EmpresaID &&
                saldo.Ano <= consol.Fecha.Year && saldo.Claseconcepto == consol.Claseconcepto).Sum(t2 => t2.Valor) +
                vItNuevos.Where(itAjuste => itAjuste.contratoID == consol.ContratoID && itAjuste.empresaID == consol.EmpresaID &&
                itAjuste.fecha.Year <= consol.Fecha.Year && itAjuste.claseconcepto == consol.Claseconcepto).Sum(t2 => t2.valor);

                var diasSaldo = vSaldos.Where(saldo => saldo.ContratoID == consol.ContratoID && saldo.EmpresaID == consol.EmpresaID &&
                saldo.Ano <= consol.Fecha.Year && saldo.Claseconcepto == consol.Claseconcepto).Sum(t2 => t2.Dias) +
                vItNuevos.Where(saldo => saldo.contratoID == consol.ContratoID && saldo.empresaID == consol.EmpresaID && saldo.fecha.Year <= consol.Fecha.Year && saldo.claseconcepto == consol.Claseconcepto).Sum(t2 => t2.dias);

                var diasFiscalSaldo = vSaldos.Where(saldo => saldo.ContratoID == consol.ContratoID && saldo.EmpresaID == consol.EmpresaID &&
                saldo.Ano <= consol.Fecha.Year && saldo.Claseconcepto == consol.Claseconcepto).Sum(t2 => t2.Diasfiscal) +
                vItNuevos.Where(saldo => saldo.contratoID == consol.ContratoID && saldo.empresaID == consol.EmpresaID && saldo.fecha.Year <= consol.Fecha.Year && saldo.claseconcepto == consol.Claseconcepto).Sum(t2 => t2.diasfiscal);

                // The adjustment is the accumulated consolidated amount minus the balance, so
                // adding it brings the balance up to, or down to, the consolidated figure.
                var valorAjuste = valorAcumConsol + (valorSaldo * -1);
                var diasAjuste = diasAcumConsol + (diasSaldo * -1);
                var diasFiscalAjuste = diasFiscalAcumConsol + (diasFiscalSaldo * -1);

                // A group that already matches on value, days and fiscal days produces no row.
                if (valorAjuste != 0 || diasAjuste != 0 || diasFiscalAjuste != 0)
                {
                    // The adjustment keeps the consolidated row's document and company IDs and
                    // date. It uses -1 as itnomiid because no payroll line backs it, and it is
                    // recorded with the LiquidacionPeriodica subtype.
                    var valors = new itprestacionsocial
                    {
                        contratoID = consol.ContratoID,
                        documentID = consol.DocumentID,
                        empresaID = consol.EmpresaID,
                        itnomiid = -1,
                        claseconcepto = consol.Claseconcepto,
                        subtipodoc = SubTiposNomina.LiquidacionPeriodica.Codigo,
                        fecha = consol.Fecha,
                        valor = valorAjuste,
                        dias = diasAjuste,
                        diasfiscal = diasFiscalAjuste,
                        documento = DocQueue.documento
                    };
                    vItNuevos.Add(valors);
                }
            }
            // These rows are only added to OC here, with no save in this method.
            OC.itprestacionsocial.AddRange(vItNuevos);
        }

        /// <summary>
        /// Ajuste de primas.
        /// </summary>
        /// <returns>Tarea asincrónica.</returns>
        public async Task AjustePrima()
        {
            //Si no se esta en el contexto de consolidar prima no se hace nada
            if (DocQueue.TipoDoc.subtipodoc != SubTiposNomina.ConsolidarPrestaciones.Codigo)
                return;

            // As in the other adjustments, the stored procedure receives the document id and the
            // method returns without touching the context.
            if (procesarSQL)
            {
                using (UnitOfWorkEF exUoW = ERPApplication.Current.CreateNewUnitOfworkWithERPContext())
                {
                    await exUoW.DC.Database.ExecuteSqlRawAsync("EXECUTE dbo.[spTranPrestacionSocialPrAjuste] @p0", DocQueue.documento.id);
                }
                return;
            }

            var vSaldos = await UOW.ItprestacionsocialRepo.GetItprestacionsocialPrAsync(DocQueue.documento.periodonomi.fechafin);
            var vConsol = await UOW.ItprestacionsocialRepo.GetConsolidadoPrAsync(DocQueue.documento.periodonomi.fechafin);
            List<itprestacionsocial> vItNuevos = new List<itprestacionsocial> { };
            foreach (var consol in vConsol)
            {
                // Consolidated bonus values are grouped per contract and company within a
                // half-year window: January to June, or July to December. The window is computed
                // from the consolidated row's own date.
                var valorAcumConsol = vConsol.Where(t => t.ContratoID == consol.ContratoID && t.EmpresaID == consol.EmpresaID && t.Fecha >= (consol.Fecha.Month < 1 || consol.Fecha.Month > 6 ? new DateTime(consol.Fecha.Year, 7, 1) : new DateTime(consol.Fecha.Year, 1, 1)) && t.Fecha <= (consol.Fecha.Month < 1 || consol.Fecha.Month > 6 ? new DateTime(consol.Fecha.Year, 12, 31) : new DateTime(consol.Fecha.Year, 6, 30))).Sum(t2 => t2.Valor);
                // Example: a consolidated row dated 2023-09-30 sums every consolidated row of its
                // contract and company from 2023-07-01 to 2023-12-31. A row dated 2023-03-31 sums
                // January to June. Unlike severance, no concept class is compared.
                var diasAcumConsol = vConsol.Where(t => t.ContratoID == consol.ContratoID && t.EmpresaID == consol.EmpresaID && t.Fecha >= (consol.Fecha.Month < 1 || consol.Fecha.Month > 6 ? new DateTime(consol.Fecha.Year, 7, 1) : new DateTime(consol.Fecha.Year, 1, 1)) && t.Fecha <= (consol.Fecha.Month < 1 || consol.Fecha.Month > 6 ? new DateTime(consol.Fecha.Year, 12, 31) : new DateTime(consol.Fecha.Year, 6, 30))).Sum(t2 => t2.Dias);

                // The balance is filtered by contract, company and year up to the consolidated
                // year only, not by half-year or class. It includes the bonus adjustments already
                // created in this loop.
                var valorSaldo = vSaldos.Where(saldo => saldo.ContratoID == consol.ContratoID && saldo.EmpresaID == consol.EmpresaID && saldo.Fecha.Year <= consol.Fecha.Year).Sum(t2 => t2.Valor) +
                vItNuevos.Where(saldo => saldo.contratoID == consol.ContratoID && saldo.empresaID == consol.EmpresaID && saldo.fecha.Year <= consol.Fecha.Year).Sum(t2 => t2.valor);
                var diasSaldo = vSaldos.Where(saldo => saldo.ContratoID == consol.ContratoID && saldo.EmpresaID == consol.EmpresaID && saldo.Fecha.Year <= consol.Fecha.Year).Sum(t2 => t2.Dias) +
                    vItNuevos.Where(saldo => saldo.contratoID == consol.ContratoID && saldo.empresaID == consol.EmpresaID && saldo.fecha.Year <= consol.Fecha.Year).Sum(t2 => t2.dias);

                var valorAjuste = valorAcumConsol + (valorSaldo * -1);
                var diasAjuste = diasAcumConsol + (diasSaldo * -1);
                // Bonus adjustments carry no fiscal days, so only value and days decide whether a
                // row is written.
                decimal diasFiscalAjuste = 0;

                if (valorAjuste != 0 || diasAjuste != 0 || diasFiscalAjuste != 0)
                {
                    // The company comes from the document being processed, not from the
                    // consolidated row.
                    var valors = new itprestacionsocial
                    {
                        contratoID = consol.ContratoID,
                        documento = DocQueue.documento,
                        empresaID = DocQueue.documento.empresaID,
                        claseconcepto = consol.Claseconcepto,
                        subtipodoc = SubTiposNomina.LiquidacionPeriodica.Codigo,
                        fecha = consol.Fecha,
                        itnomiid = -1,
                        valor = valorAjuste,
                        dias = diasAjuste,
                        diasfiscal = diasFiscalAjuste,
                    };
                    vItNuevos.Add(valors);
                }
            }
            // Added to UOW and persisted by the save in Process.
            UOW.DC.itprestacionsocial.AddRange(vItNuevos);
        }

        /// <summary>
        /// Ajuste de vacaciones.
        /// </summary>
        /// <returns>Tarea asincrónica.</returns>
        public async Task AjusteVacaciones()
        {
            // Si no se esta en el contexto de consolidar vacaciones no se hace nada
            if (DocQueue.TipoDoc.subtipodoc != SubTiposNomina.ConsolidarPrestaciones.Codigo)
                return;

            // Vacation adjustment is delegated to its own stored procedure when procesarSQL is
            // true.
            if (procesarSQL)
            {
                using (UnitOfWorkEF exUoW = ERPApplication.Current.CreateNewUnitOfworkWithERPContext())
                {
                    await exUoW.DC.Database.ExecuteSqlRawAsync("EXECUTE dbo.[spTranPrestacionSocialVaAjuste] @p0", DocQueue.documento.id);
                }
                return;
            }

            var vSaldos = await UOW.ItprestacionsocialRepo.GetItprestacionsocialVaAsync(DocQueue.documento.periodonomi.fechafin); ;
            var vConsol = await UOW.ItprestacionsocialRepo.GetConsolidadoVaAsync(DocQueue.documento.periodonomi.fechafin);
            List<itprestacionsocial> vItNuevos = new List<itprestacionsocial> { };
            foreach (var consolIt in vConsol)
            {
                // Vacation totals are grouped per contract, company and calendar year, with no
                // class or half-year filter.
                var valorAcumConsol = vConsol.Where(t => t.ContratoID == consolIt.ContratoID && t.EmpresaID == consolIt.EmpresaID && t.Fecha.Year == consolIt.Fecha.Year).Sum(t2 => t2.Valor);
                var diasAcumConsol = vConsol.Where(t => t.ContratoID == consolIt.ContratoID && t.EmpresaID == consolIt.EmpresaID && t.Fecha.Year == consolIt.Fecha.Year).Sum(t2 => t2.Dias);

                // The balance covers every year up to the consolidated row's year and adds
                // vacation adjustments already created for the same contract and company.
                var valorSaldo = vSaldos.Where(t => t.ContratoID == consolIt.ContratoID && t.EmpresaID == consolIt.EmpresaID && t.Fecha.Year <= consolIt.Fecha.Year).Sum(t2 => t2.Valor) +
                    vItNuevos.Where(t => t.contratoID == consolIt.ContratoID && t.empresaID == consolIt.EmpresaID && t.fecha.Year <= consolIt.Fecha.Year).Sum(t2 => t2.valor);
                var diasSaldo = vSaldos.Where(t => t.ContratoID == consolIt.ContratoID && t.EmpresaID == consolIt.EmpresaID && t.Fecha.Year <= consolIt.Fecha.Year).Sum(t2 => t2.Dias) +
                    vItNuevos.Where(t => t.contratoID == consolIt.ContratoID && t.empresaID == consolIt.EmpresaID && t.fecha.Year <= consolIt.Fecha.Year).Sum(t2 => t2.dias);

                var valorAjuste = valorAcumConsol + (valorSaldo * -1);
                var diasAjuste = diasAcumConsol + (diasSaldo * -1);
                decimal diasFiscalAjuste = 0;
                if (valorAjuste != 0 || diasAjuste != 0 || diasFiscalAjuste != 0)
                {
                    // No adjustment is written for the current server year when that contract and
                    // company already has a ConsolidarPrestaciones row this year. A skipped group
                    // adds nothing to vItNuevos, so later rows of the same group see the
                    // unadjusted balance.
                    if (consolIt.Fecha.Year == OC.ServerDateTime.Value.Year && vConsol.Any(t => t.Fecha.Year == OC.ServerDateTime.Value.Year && t.ContratoID == consolIt.ContratoID && t.EmpresaID == consolIt.EmpresaID && t.Subtipodoc == SubTiposNomina.ConsolidarPrestaciones.Codigo))
                        continue;

                    // Like the bonus rows, vacation adjustments take the company from the
                    // document, carry zero fiscal days and use -1 as itnomiid.
                    var valors = new itprestacionsocial
                    {
                        contratoID = consolIt.ContratoID,
                        documento = DocQueue.documento,
                        empresaID = DocQueue.documento.empresaID,
                        itnomiid = -1,
                        claseconcepto = consolIt.Claseconcepto,
                        subtipodoc = SubTiposNomina.LiquidacionPeriodica.Codigo,
                        fecha = consolIt.Fecha,
                        valor = valorAjuste,
                        dias = diasAjuste,
                        diasfiscal = diasFiscalAjuste
                    };
                    vItNuevos.Add(valors);
                }
            }
            // Added to UOW and saved by Process before the balances procedure runs.
            UOW.DC.itprestacionsocial.AddRange(vItNuevos);
        }

        /// <summary>
        /// Proceso de los saldos de prestaciones.
        /// </summary>
        /// <returns>Tarea asincrónica.</returns>
        public async Task ProcesarSaldos()
        {
            // Runs last in Process, after the save, so the balances procedure sees the registered
            // rows. It is called on the document's company.
            await OC.Database.ExecuteSqlRawAsync("EXEC dbo.spTranProcesarSaldosPrestacionSocial @p0, @p1", null, DocQueue.documento.empresaID);
        }
    }
}
