/*
 * Walks month by month from one month before a chosen date up to the current month, running one of
 * three stored procedures each month to rebuild account, document or inventory balances, and
 * suggests a start date for such a run. The three public Actualizar methods differ only in the
 * selector they pass to ActualizarCicloSaldos, which raises ProgresoProceso messages, checks
 * IsCancelPending between months and adds up the counts the database returns. The
 * GetFechaDesdeSugerida methods read periodos rows whose flag is false and return the earliest
 * such month's FechaUltimoDia, or the earliest document date when there are none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Pritetra.WelneDor;
using Fennetix.Common.Core.Extensions;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.Data.SqlClient;

namespace Pritetra.WelneDor
{
    public class ProcesaSaldos
    {
        /// <summary>
        /// Every call shares this one context, and the constructor changes its command timeout, so
        /// any other code using the same context instance also gets that timeout.
        /// </summary>
        private ERPContext OC;

        public ProcesaSaldos(ERPContext OC)
        {
            this.OC = OC;
            // The timeout is in seconds, so 2400 is forty minutes, and each monthly procedure call
            // may run that long before the provider aborts it.
            OC.Database.SetCommandTimeout(2400);
        }

        public delegate void ProgresoProcesoEventHandler(string mensaje);
        /// <summary>
        /// Raised synchronously with plain progress text, and the null checks skip it when there is
        /// no subscriber.
        /// </summary>
        public event ProgresoProcesoEventHandler ProgresoProceso;


        /// <summary>
        /// Recalcula saldos de cuenta dejando la nueva columna [saldoactual] actualizada
        /// </summary>
        /// <returns>Cantidad de registros actualizados</returns>
        public async Task<int> ActualizarSaldosCuenta(DateTime fechadesde)
        {
            var result = await ActualizarCicloSaldos(0, fechadesde);
            return result;
        }

         /// <summary>
        /// Recalcula saldos de documentosdejando la nueva columna [saldoactual] actualizada
        /// </summary>
        /// <returns>Cantidad de registros actualizados</returns>
        public async Task<int> ActualizarSaldosDocumento(DateTime fechadesde)
        {
            var result = await ActualizarCicloSaldos(1, fechadesde);
            return result;
        }

        /// <summary>
        /// Recalcula saldos de inventario dejando la nueva columna [saldoactual] actualizada
        /// </summary>
        /// <returns>Cantidad de registros actualizados</returns>
        public async Task<int> ActualizarSaldosInventario(DateTime fechadesde)
        {
            var result = await ActualizarCicloSaldos(2, fechadesde);
            return result;
        }

        /// <summary>
        /// Read only at the top of each monthly pass, so a procedure that is already running
        /// finishes before the loop stops. Nothing here clears the flag, so it stays set for later
        /// runs until the caller resets it.
        /// </summary>
        public bool IsCancelPending;
        /// <summary>
        /// Set at the start and end of ActualizarCicloSaldos. If a procedure call throws, the
        /// method exits before the reset and the flag stays true.
        /// </summary>
        public bool IsBusy;

        /// <summary>
        /// Comunes para esperar ciclo.
        /// </summary>
        /// <param name="tablaSaldos">indica la tabla de saldos a actualizar.
        /// <para>0=saldos cuenta, 1=saldos documento, 2=saldos inventario</para></param> 
        /// <returns>Cantidad de registros actualizados</returns>
        private async Task<int> ActualizarCicloSaldos(int tablaSaldos, DateTime fechadesde) {
            DateTime fechaIniSaldo, fechaIniMov, fechaFinMov, fechaFinProceso;

            IsBusy = true;
            fechaFinProceso = DateTime.Now.Date.FechaUltimoDia();
            // Starting one month back means the first pass takes its balance date from the month
            // before fechadesde and processes the movement window that follows that date.
            fechaIniSaldo = fechadesde.AddMonths(-1);
            fechaIniMov = fechaIniSaldo;
            fechaFinMov = fechaIniSaldo;

            switch (tablaSaldos) {
                case 0:
                    if (ProgresoProceso != null)
                        ProgresoProceso("Procesando saldos de cuentas");
                    break;
                case 1:
                    if (ProgresoProceso != null)
                        ProgresoProceso("Procesando saldos de documento");
                    break;
                case 2:
                    if (ProgresoProceso != null)
                        ProgresoProceso("Procesando saldos de inventario");
                    break;
            }

            int lang;
            lang = 0;
            // fechaFinMov starts equal to fechaIniSaldo. When fechadesde minus one month is
            // already on or after fechaFinProceso, no pass runs and the method returns 0.
            while (fechaFinMov < fechaFinProceso)
            {
                if (IsCancelPending)
                    break;
                // Each pass recomputes the balance date from fechaIniSaldo. The movement window
                // starts the day after that date and ends at FechaUltimoDia of that start, and
                // only its end date is passed to the procedure.
                fechaIniSaldo = fechaIniSaldo.FechaUltimoDia();
                fechaIniMov = fechaIniSaldo.AddDays(1);
                fechaFinMov = fechaIniMov.FechaUltimoDia();

                if (ProgresoProceso != null)
                    ProgresoProceso(String.Format("Procesando saldos periodo: {0}, acumulando saldos {1} + movimiento entre {2} y {3}", fechaFinMov.ToString("MMM-yyyy"), fechaIniSaldo.ToString("dd MMM yyyy"),
                        fechaIniMov.ToString("dd MMM yyyy"), fechaFinMov.ToString("dd MMM yyyy")));

                // A selector other than 0, 1 or 2 runs the loop without calling any procedure,
                // returns 0 and still reports completion.
                switch (tablaSaldos)
                {
                    case 0:
                        // The {0} placeholder becomes a DbParameter carrying fechaFinMov rather
                        // than text inserted into the command, and the count the call returns is
                        // added to the running total.
                        lang += await OC.Database.ExecuteSqlRawAsync("EXEC [spContabSaldosCuentaProcesar] {0}", fechaFinMov);
                        break;
                    case 1:
                        lang += await OC.Database.ExecuteSqlRawAsync("EXEC [spContabSaldosDocumentoProcesar] {0}", fechaFinMov);
                        break;
                    case 2:
                        lang += await OC.Database.ExecuteSqlRawAsync("EXEC [spInventProcesaSaldosInventario] {0}", fechaFinMov);
                        break;
                }

                // Moves the balance date forward one month, and FechaUltimoDia at the top of the
                // next pass recomputes it from this value.
                fechaIniSaldo = fechaIniSaldo.AddMonths(1);
            }
            // If cancellation is requested during the last pass, the run is still reported as
            // cancelled, even though every month was processed.
            if (IsCancelPending)
            {
                if (ProgresoProceso != null)
                    ProgresoProceso("Proceso cancelado");
            } else { 
                if (ProgresoProceso != null)
                    ProgresoProceso("Procesamiento de saldos completado");
            }

            IsBusy = false;
            return lang;
        }

        // Cuando isSaldoCuentaActualizado = false, saldos cuenta
        // Cuando isSaldoDocumentoActualizado = false, saldos documento
        // Cuando isSaldoInventarioActualizado = false, saldos inventario
        // Todos los periodos con ano < 0 no califican, deben ser ignorados.

        public DateTime GetFechaDesdeSugerida()
        {
            DateTime fecha;

            fecha = DateTime.MinValue;

            // ToList brings the year and month pairs into memory, so new DateTime and
            // FechaUltimoDia run on the client. A mes outside 1 to 12 makes the DateTime
            // constructor throw.
            var periodosNoActualizados = (from t in OC.periodos where ((t.saldoactualizado == false) && (t.ano > 0))
                                      select new { t.ano, t.mes }).ToList();
            if (periodosNoActualizados.Any())
                fecha = (from t in periodosNoActualizados select new DateTime(t.ano, t.mes, 1).FechaUltimoDia()).Min();
            else
                fecha = (from t in OC.documento select t.fecha).Min();

            
            return fecha;
        }
          /// <summary>
        /// Saldos de Cuenta previos a una fecha
        /// </summary>
        /// <returns></returns>
        public DateTime GetFechaDesdeSugeridaSaldosCuenta()
        {
            DateTime fecha;

            fecha = DateTime.MinValue;

            // Same rule as GetFechaDesdeSugerida, filtered on the account balance flag.
            var periodosNoActualizados = (from t in OC.periodos where ((t.saldocuentaactualizado == false) && (t.ano > 0))
                                      select new { t.ano, t.mes }).ToList();
            if (periodosNoActualizados.Any())
                fecha = (from t in periodosNoActualizados select new DateTime(t.ano, t.mes, 1).FechaUltimoDia()).Min();
            else
                fecha = (from t in OC.documento select t.fecha).Min();

            
            return fecha;
        }

        /// <summary>
        /// Saldos de documento previos a una fecha
        /// </summary>
        /// <returns></returns>
        public DateTime GetFechaDesdeSugeridaSaldosDocumento()
        {
            DateTime fecha;

            fecha = DateTime.MinValue;

            // Same rule, filtered on the document balance flag.
            var periodosNoActualizados = (from t in OC.periodos where ((t.saldodocumentoactualizado == false) && (t.ano > 0))
                                      select new { t.ano, t.mes }).ToList();
            if (periodosNoActualizados.Any())
                fecha = (from t in periodosNoActualizados select new DateTime(t.ano, t.mes, 1).FechaUltimoDia()).Min();
            else
                fecha = (from t in OC.documento select t.fecha).Min();

            
            return fecha;
        }

        /// <summary>
        /// Obtiene fecha base de la cual se deben procesar saldos.
        /// </summary>
        /// <returns></returns>
        public DateTime GetFechaDesdeSugeridaSaldosInventario()
        {
            DateTime fecha;

            fecha = DateTime.MinValue;

            // Same rule, filtered on the inventory balance flag. The fallback still reads
            // documento dates, not an inventory table.
            var periodosNoActualizados = (from t in OC.periodos where ((t.saldoinventarioactualizado == false) && (t.ano > 0))
                                      select new { t.ano, t.mes }).ToList();
            if (periodosNoActualizados.Any())
                fecha = (from t in periodosNoActualizados select new DateTime(t.ano, t.mes, 1).FechaUltimoDia()).Min();
            else
                fecha = (from t in OC.documento select t.fecha).Min();


            return fecha;
        }
    }
}
