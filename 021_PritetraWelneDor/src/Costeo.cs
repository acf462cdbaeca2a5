/*
 * Keeps a moving-average inventory cost for articles. Costear walks one article's kardex rows in
 * the order given. Rows without a document seed the value and quantity balances. Each later
 * movement adds its signed quantity and is checked against the running average within one cent;
 * when it falls outside that band and its period is open, its item, inventory and document rows
 * are rewritten with raw SQL inside a transaction. The average is then recomputed, a step-by-step
 * trace is stored on the row, ProcesaRegistro is raised, and after the loop stored procedures
 * rebuild the consolidated cost and purchase history tables. AnalizarYCostearDoc and
 * AnalizarYCostearItart instead price one document's lines in memory and save them through the
 * unit of work, while the batch methods send comma-joined article ids to the same stored
 * procedures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ERP.Entities;
using System.Text;
using System.Threading.Tasks;
using System.Transactions;
using ERP.Core.Utils;
using ERP.Core;
using ERP.Constants;
using Microsoft.EntityFrameworkCore;
using ERP.Entities.Results;
using ERP.Entities.Results.Inventory;
using ERP.DAL.Repositories;
using ERP.DAL.Core;
using System.Security;
using ERP.Core.Taxes;

namespace Pritetra.WelneDor
{
    /// <summary>
    /// Instance members work on the context given to the constructor. The static members take a
    /// unit of work instead, so they can run inside a caller's save cycle without an instance.
    /// </summary>
    public class Costeo
    {
        #region Instancias

        /// <summary>
        /// Context set by the constructor. Every instance method queries and executes SQL through
        /// it, and its CurrentTransactionEnterpriseID decides which enterprise the recosting and
        /// consolidation act on.
        /// </summary>
        private ERPContext OC;

        #endregion


        #region Constructores

        /// <summary>
        /// Stores the context as given. Nothing is queried until a method is called.
        /// </summary>
        public Costeo(ERPContext OC)
        {
            this.OC = OC;
        }

        #endregion


        #region Propiedades

        /// <summary>
        /// Signature of the progress callback. It receives the counters and identifiers of the
        /// kardex row just processed.
        /// </summary>
        public delegate void ProcesaRegistroDeleg(CosteoEventArgs eve);
        /// <summary>
        /// Raised once per document row at the end of each loop pass in Costear, after that row's
        /// new average and trace are set. It is not raised for opening-balance rows.
        /// </summary>
        public event ProcesaRegistroDeleg ProcesaRegistro;

        #endregion

        #region Arrays

        private static string[] clasesDEntradas = new string[]
        {
            ClasesComprobante.Compras.Codigo
            , ClasesComprobante.NotaDeEntradaProduccion.Codigo
            , ClasesComprobante.NotaDeInventarios.Codigo
        };
        /// <summary>
        /// Classes whose item update also overwrites vrunit, and whose document vrtotal and
        /// vrsubtotal are summed again from the lines after the update.
        /// </summary>
        private static string[] clasedoc_NJ_SC = new string[] { ClasesComprobante.NotaDeInventariosRecosteable.Codigo, ClasesComprobante.SalidaDeInventarios.Codigo };
        /// <summary>
        /// Holds only the warehouse-transfer class. It selects the transfer branch of the item
        /// update and also triggers the document total recalculation after the update.
        /// </summary>
        private static string[] claseD_NTRecostOpc = new string[] { ClasesComprobante.TrasladoEntreBodegas.Codigo };

        #endregion

        /// <summary>
        /// Metodo de costo.
        /// </summary>
        /// <param name="Perini"></param>
        /// <param name="Perfin"></param>
        /// <param name="articuloID"></param>
        /// <param name="empresasCluster">Empresas del mismo cluster para recalcular costos de articulos.</param>
        public void Costear(DateTime Perini, DateTime Perfin, string articuloID, List<Tuple<int, int?>> empresasCluster, bool novalidarseguridad = false, string areadatosID = null)
        {
            // Only the date parts of the period bounds are passed. The rows come for the current
            // enterprise and the given area, and the second overload then runs as a full recost,
            // never as verification.
            List<Kardex_Result> lstMovItcontab = OC.GetKardex(Perini.Date, Perfin.Date, null, articuloID, null, areadatosID, OC.CurrentTransactionStrEnterpriseID).ToList();
            Costear(lstMovItcontab, Perini, Perfin, empresasCluster, false, novalidarseguridad, areadatosID);
        }

        public static bool RecostNP = false;
        /// <summary>
        /// Costeo de las transacciones
        /// </summary>
        /// <param name="lstMovItcontab"></param>
        /// <param name="fechaini"></param>
        /// <param name="fechafin"></param>
        /// <param name="SoloVerificacion"></param>
        /// <param name="empresasCluster">Empresas del mismo cluster para recalcular costos de articulos.</param>
        public void Costear(List<Kardex_Result> lstMovItcontab, DateTime? fechaini, DateTime? fechafin, List<Tuple<int, int?>> empresasCluster, bool SoloVerificacion = false, bool novalidarseguridad = false, string areadatosID = null)
        {
            #region comentarios de costeo

            //       Costo de inventario, al valorar el inventario por el costo promedio las 
            //       entradas tienen que tener el costo ingresado y las salidas implicitamente 
            //       toman el costo del saldo costo dividido entre la cantidad en la misma transaccion, 
            //       de esta forma se le asegura a las salidas retirar el inventario a 
            //       un costo exacto 

            //       se contempla un rango de 1 centavo por encima o por debajo para establecer 
            //       una salida a un costo aceptable 

            //       los costeos de notas de inventario con cantidad 0 y valor diferente de 0 
            //       tienen efecto en el saldo costo
            #endregion

            #region carga parametros

            if (!lstMovItcontab.Any())
            {
                // An empty list returns before the permission check, so nothing throws and no
                // stored procedure runs.
                return;
            }

            // The role check applies only to runs that can write. Verification runs, and callers
            // that pass novalidarseguridad, skip it.
            if (!SoloVerificacion && !novalidarseguridad && OC.CurrentUserIsMemberRoleDenied(RolesPermiso.Admin_ModuloBasesG_MenuCosto_OpcRecosteo))
            {
                throw new SecurityException("Se denegó el permiso para ejecutar este proceso de recosteo");
            }

            int cons = 1;
            StringBuilder cadena = new StringBuilder();
            // The whole run is treated as one article: this id is used for every consolidation
            // call and for the origenreajustecosto reset, while the first row's date is where the
            // balance starts.
            string _artid = lstMovItcontab.First().articuloID;
            DateTime? fecha = lstMovItcontab.First().fecha;
            // Running state for the whole list. _vrcosto is the unrounded average unit cost,
            // Saldocosto the cumulative value and SaldoCant the cumulative quantity; each row's
            // checks read these values as the previous rows left them.
            decimal _vrcosto = 0, Saldocosto = 0, SaldoCant = 0;
            var mayorIgualArea = lstMovItcontab.Any(p => !p.documentID.HasValue);
            #endregion carga parametros

            #region saldo inicial

            // Opening rows are those without documentID. Each adds its own saldocosto plus valores
            // to the value balance, and its prior quantity plus entries minus exits to the
            // quantity balance, and gets the cumulative figures written back. For example, rows
            // with saldocosto 100 and 50 and quantities 10 and 5 leave 150 and 15. The .Value
            // reads throw if a quantity column is null.
            foreach (var saldoini in lstMovItcontab.Where(p => !p.documentID.HasValue))
            {
                Saldocosto += saldoini.saldocosto.GetValueOrDefault(0) + saldoini.valores.GetValueOrDefault(0);
                saldoini.saldocosto = Saldocosto;
                SaldoCant += saldoini.SaldoCant.Value + saldoini.cantentradaReal.Value - saldoini.cantsalidaReal.Value;
                saldoini.SaldoCant = SaldoCant;
            }

            // cadena gathers the readable trace for the current row, numbered by cons. It is not
            // cleared until the first movement is finished, so the opening steps become the start
            // of that row's trace.
            cadena.AppendLine(string.Format("Paso {0}", cons));
            cadena.AppendLine(string.Format("SaldoCosto:{0}, SaldoCantidad={1}, ", Saldocosto.ToString("N2"), SaldoCant.ToString("N2")));
            cadena.AppendLine("");

            // With no opening quantity the average stays 0, which makes the first costable
            // movement fall back to the last purchase cost. With 150 over 15 the starting average
            // is 10.
            if (SaldoCant != 0)
            {
                _vrcosto = CalCostoPromSinRedond(Saldocosto, SaldoCant);
                cons++;
                cadena.AppendLine(string.Format("Paso {0}, nuevo calculo de costo promedio", cons));
                cadena.AppendLine(string.Format("SaldoCantidad es diferente de cero, entonces se halla promedio nuevo;"));
                cadena.AppendLine(string.Format("CostoPromNuevo=SaldoCosto/SaldoCantidad, entonces CostoPromNuevo={0}, ", _vrcosto.ToString("N2")));
                cadena.AppendLine("");
            }

            decimal ultCostoCompraManual = 0;
            ultCostoCompraManual = InventoryUtility.GetUltcostcompraManual(OC, _artid);
            if ((ultCostoCompraManual != 0 ? ultCostoCompraManual : _vrcosto) == (decimal)0.0)
            {

                decimal ultcostocompra = InventoryUtility.GetUltcostcompra(OC, areadatosID, TipoCostoCompra.CXA, _artid, fecha.Value, 1);

            }

            // Total used by the progress event. It counts rows with a document anywhere in the
            // list.
            int count = lstMovItcontab.Count(m => m.documentID.HasValue);
            // countProce counts rows handled by the loop. countReal counts only rows whose
            // corrections were actually written to the database.
            int countProce = 0;
            int countReal = 0;
            // Carries the average taken by the outgoing side of a transfer or supply document to
            // its incoming side. _doc remembers which document that cost belongs to.
            decimal _vrcostoParaPadres = 0;
            int? _doc = null;
            // Parameters for the stored procedure calls after the loop. fechaini.Value throws if
            // no start date was given.
            ArticuloRecosteoResult articuloAProcesar = new ArticuloRecosteoResult { Seleccionado = true, ArticuloID = _artid, FechaDesdeRecosteo = fechaini.Value };
                
            // Set when an outgoing supply row is rewritten. Because that rewrite also touches
            // another enterprise's inventory row, the other cluster enterprises are then rebuilt
            // at the end.
            var mar = false;
            // Only the leading run of rows without documentID is skipped. The list is therefore
            // expected to hold its opening rows first, followed by the movements in kardex order.
            foreach (Kardex_Result itconK in lstMovItcontab.SkipWhile(p => !p.documentID.HasValue))
            {
                // Whether the class is recosted automatically comes from the class registry,
                // looked up by the row's class code.
                bool costeable = ClasesComprobante.Coleccion[itconK.clasedoc].InventCosteableAutomatico;

                // Production entry lines without ordenpadre are the finished-product lines. They
                // are not costed from the average; their total is rebuilt from the child lines by
                // the SQL added for this class below.
                if (itconK.clasedoc == ClasesComprobante.NotaDeEntradaProduccion.Codigo && !itconK.ordenpadre.HasValue)
                {
                    costeable = false;
                }

                // The quantity balance is updated before any cost work. The zero-balance and
                // negative-stock checks below therefore see the balance after this movement.
                decimal cantTransac = itconK.cantentradaReal.Value - itconK.cantsalidaReal.Value;
                SaldoCant += cantTransac;
                cons++;

                cadena.AppendLine(string.Format("Paso {0}", cons));
                cadena.AppendLine(string.Format("se asigna SaldoCantidad=SaldoCantidad+(CantidadEntra-CantidadSale), entonces SaldoCantidad={0}", SaldoCant.ToString("N2")));
                cadena.AppendLine("");
                #region clase permitida
                    
                if (costeable)
                {
                    #region Entrada
                    // A zero or negative average can't price an exit, so the last purchase cost of
                    // the row's article at the row's date is used instead.
                    if (_vrcosto <= 0)
                    {
                        decimal costoOriginal = _vrcosto;  
                        _vrcosto = InventoryUtility.GetUltcostcompra(OC, areadatosID, TipoCostoCompra.CXA, itconK.articuloID, itconK.fecha, 1);
                        cons++;

                        cadena.AppendLine(string.Format("Paso {0}, Nuevo costo promedio es negativo o cero", cons));
                        cadena.AppendLine(string.Format("CostoPromNuevo={0}", costoOriginal));
                        cadena.AppendLine(string.Format("se obtiene UltimoCostoCompraNeto={0}", _vrcosto.ToString("N2")));
                        cadena.AppendLine(string.Format("se asigna CostoPromNuevo=UltimoCostoCompraNeto, CostoPromNuevo={0}", _vrcosto.ToString("N2")));
                        cadena.AppendLine("");
                    }
                    
                    // For transfers and supplies, only the incoming side (positive cantidad)
                    // replaces the average with the cost taken by the outgoing side. The outgoing
                    // side is priced at the running average like any exit.
                    if (itconK.clasedoc == ClasesComprobante.TrasladoEntreBodegas.Codigo || itconK.clasedoc == ClasesComprobante.AbastecimientoInterad.Codigo)
                    {
                        #region Entrada por Traslado o Abast
                        if (itconK.cantidad > 0)
                        {
                            #region verifica si traslado entre bodega es en la misma area de datos o entre areas de datos
                            if (itconK.clasedoc == ClasesComprobante.TrasladoEntreBodegas.Codigo)
                            {
                                // When both area ids are present and differ, the cost is read from
                                // the linked item row (itemsID) of the source area.
                                // SingleOrDefault yields 0 if that row is missing and throws if
                                // more than one matches.
                                if (itconK.areadatosoriID != null && itconK.areadatosID != null && itconK.areadatosoriID != itconK.areadatosID)
                                {
                                    //Traslado en diferentes areas de datos
                                    decimal costoOriginal = _vrcosto;
                                    decimal vrcostoTrasladoDifArea = OC.itart.Where(t => t.id == itconK.itemsID).Select(t => t.vrcosto).SingleOrDefault();
                                    _vrcosto = vrcostoTrasladoDifArea;
                                    cons++;
                                    cadena.AppendLine(string.Format("Paso {0}, Entrada por traslado entre bodegas pero a una area de datos diferente", cons));
                                    cadena.AppendLine(string.Format("se obtiene el costo de la salida del area de datos origen, CostoPromSalida={0}", vrcostoTrasladoDifArea.ToString("N2")));
                                    cadena.AppendLine(string.Format("se asigna CostoPromNuevo=CostoPromSalida, CostoPromNuevo={0}", _vrcosto.ToString("N2")));
                                    cadena.AppendLine("");
                                }
                                else
                                {
                                    //Traslado en la misma área de datos
                                    decimal costoOriginal = _vrcosto;
                                    // Same-area transfers reuse the average saved when this
                                    // document's outgoing row was processed. That row must come
                                    // earlier in the list, or the value left from a previous
                                    // document is used.
                                    _vrcosto = _vrcostoParaPadres;
                                    cons++;
                                    cadena.AppendLine(string.Format("Paso {0}, Entrada por traslado entre bodegas dentro de la misma area de datos", cons));
                                    cadena.AppendLine(string.Format("se obtiene el costo de la salida, CostoPromSalida={0}", _vrcostoParaPadres.ToString("N2")));
                                    cadena.AppendLine(string.Format("se asigna CostoPromNuevo=CostoPromSalida, CostoPromNuevo={0}", _vrcosto.ToString("N2")));
                                    cadena.AppendLine("");
                                }
                            }
                            else
                            {
                                //abastecimiento entre áreas de datos
                                
                                decimal vrcostoAbasDifArea = OC.itart.Where(t => t.id == itconK.itemsID).Select(t => t.vrcosto).SingleOrDefault();
                                // Supply entries always take the unit cost stored on the linked
                                // item row. They take 0 if that row is not found.
                                _vrcosto = vrcostoAbasDifArea;
                                cons++;
                                cadena.AppendLine(string.Format("Paso {0}, Entrada por Abastecimiento o devolucion abastecimiento entre areas de datos", cons));
                                cadena.AppendLine(string.Format("se obtiene el costo de la salida de abastecimiento, CostoPromSalida={0}", vrcostoAbasDifArea.ToString("N2")));
                                cadena.AppendLine(string.Format("Se asigna CostoPromNuevo=CostoPromSalida, CostoPromNuevo={0}", _vrcosto.ToString("N2")));
                                cadena.AppendLine("");
                            }
                            #endregion verifica traslado entre bodega es en la misma area de datos o entre areas de datos
                        }
                        #endregion Entrada por Traslado o Abast
                    }
                    #endregion Entrada

                    #region aplica el costo a la pocision y calculo de valores - Asignacion de costo de salida
                    // The value this movement should carry at the current average, rounded to
                    // cents and signed like the quantity. For example, 10.456 × -3 = -31.368,
                    // which becomes -31.37.
                    decimal nuevoCosto = decimal.Round(_vrcosto * cantTransac, 2);
                    bool MalCostoMayorACero = false;
                    // The movement empties the stock exactly but the value balance would not reach
                    // zero. The row is then repriced to take whatever value is left, so that
                    // quantity and value reach zero together.
                    if (SaldoCant == 0 && nuevoCosto != 0)
                    {
                        decimal SaldoCostoTemporal = Saldocosto + nuevoCosto;
                        if (SaldoCostoTemporal != 0
                            || (itconK.valores.Value != nuevoCosto))
                        {
                            if (SaldoCostoTemporal != 0)
                            {
                                // Trace: 30.05 of value is left, the movement is -3 priced at
                                // -30.00, so the residue is 0.05. The unit cost becomes
                                // round(30.05 / -3, 2) = -10.02 and the value becomes -30.05,
                                // which brings the value balance to zero.
                                _vrcosto = decimal.Round(Saldocosto / (cantTransac != 0 ? cantTransac : 1), 2);
                                nuevoCosto = nuevoCosto < 0 ? Saldocosto * -1 : Saldocosto;
                            }
                            // The flag forces the tolerance check below to fail, so the repriced
                            // value is applied and written even if the stored value happened to
                            // fall inside the one-cent band.
                            MalCostoMayorACero = true;
                            cons++;
                            cadena.AppendLine(string.Format("Paso {0}, Costo mayor a cero pero sin existencia", cons));
                            cadena.AppendLine(string.Format("SaldoCantidad={0}", SaldoCant.ToString("N2")));
                            cadena.AppendLine(string.Format("CostoSobrante={0}", SaldoCostoTemporal.ToString("N2")));
                            cadena.AppendLine(string.Format("CostoPromNuevo={0}", _vrcosto.ToString("N2")));
                            cadena.AppendLine(string.Format("ValorTransaccion={0}", nuevoCosto.ToString("N2")));
                            cadena.AppendLine("");
                        }
                    }
                    
                    // Exits of transfers and supplies record their document and average for the
                    // matching entry. An entry from a different document clears the saved cost
                    // after it has already been used above.
                    if(itconK.clasedoc == ClasesComprobante.TrasladoEntreBodegas.Codigo || itconK.clasedoc == ClasesComprobante.AbastecimientoInterad.Codigo)
                    {
                        if (itconK.cantidad > 0)
                        {
                            if (_doc != itconK.documentID)
                            {
                                _vrcostoParaPadres = 0;
                                _doc = null;
                            }
                        }
                        else
                        {
                            //se guarda el costo de la salida del traslado para usar en la entrada
                            _doc = itconK.documentID;
                            _vrcostoParaPadres = _vrcosto;
                        }                        
                    }
                    
                    decimal itconK_valorab = itconK.valores.Value;
                    // Unit cost actually stored on the row: the value divided by the signed
                    // quantity. With quantity zero it is divided by 1 or -1, following the sign of
                    // the value, so value-only rows compare their whole value. valores.Value
                    // throws if the value is null.
                    decimal divCantidad = (cantTransac != 0 ? cantTransac : (itconK.valores >= 0 ? (decimal)1 : (decimal)-1));
                    decimal nuevoCostoAbso = itconK_valorab / divCantidad;
                    nuevoCostoAbso = decimal.Round(nuevoCostoAbso, 2);
                    // The row is accepted when its stored unit cost, rounded, lies within 0.01 of
                    // the rounded average. For example, -31.37 / -3 = 10.4567, which rounds to
                    // 10.46; that lies inside 10.45 to 10.47 for an average of 10.456, so the
                    // stored value stays.
                    bool dominio = (nuevoCostoAbso >= (decimal.Round(_vrcosto, 2) - (decimal)0.01) && nuevoCostoAbso <= (decimal.Round(_vrcosto, 2) + (decimal)0.01)) && (!MalCostoMayorACero);
                    // Rejected rows add the recomputed value to the balance, and accepted rows add
                    // their stored value. Either way, the balance reflects what the row will hold
                    // after this run.
                    if (!dominio)
                    {
                        decimal SaldoCostoAnterior = Saldocosto;
                        Saldocosto += nuevoCosto;
                        cons++;
                        cadena.AppendLine(string.Format("Paso {0}, Costo promedio aplicado es INACEPTABLE", cons));
                        cadena.AppendLine(string.Format("CostoPromAplicado={0}", nuevoCostoAbso.ToString("N2")));
                        cadena.AppendLine(string.Format("CostoPromNuevo={0}", _vrcosto.ToString("N2")));
                        cadena.AppendLine(string.Format("se recalcula el valor de la transacción con el CostoPromNuevo"));
                        cadena.AppendLine(string.Format("SaldoCosto={0}", SaldoCostoAnterior.ToString("N2")));
                        cadena.AppendLine(string.Format("ValorTransaccion={0}", nuevoCosto.ToString("N2")));
                        cadena.AppendLine(string.Format("se asigna SaldoCosto=SaldoCosto+ValorTransaccion, entonces SaldoCosto={0}", Saldocosto.ToString("N2")));
                        cadena.AppendLine("");
                    }
                    else
                    {
                        decimal SaldoCostoAnterior = Saldocosto;
                        Saldocosto = Saldocosto + itconK.valores.Value;
                        cons++;
                        cadena.AppendLine(string.Format("Paso {0}, Costo promedio aplicado es aceptable y no se alterará", cons));
                        cadena.AppendLine(string.Format("CostoPromAplicado={0}", nuevoCostoAbso.ToString("N2")));
                        cadena.AppendLine(string.Format("SaldoCosto={0}", SaldoCostoAnterior.ToString("N2")));
                        cadena.AppendLine(string.Format("ValorTransaccion={0}", Convert.ToDecimal(itconK.valores.Value).ToString("N2")));
                        cadena.AppendLine(string.Format("se asigna SaldoCosto=SaldoCosto+ValorTransaccion, entonces SaldoCosto={0}", Saldocosto.ToString("N2")));
                        cadena.AppendLine("");
                    }

                    #endregion aplica el costo a la pocision y calculo de valores - Asignacion de costo de salida

                    #region Advertencia en el costo - existencia en negativo
                    CostErrorEnum? cot = null;

                    #region advierte en el costo cuando la unidades saldo quedan en negativo
                    // Negative stock only marks the row. Any other outcome clears costerror, and
                    // this happens only for costable rows.
                    if (SaldoCant < 0)
                    {
                        cot = CostErrorEnum.NegativeStock;
                        cons++;
                        cadena.AppendLine(string.Format("Paso {0}, Existencia en negativo, se pone marca de error", cons));
                        cadena.AppendLine("");
                    }
                    #endregion advierte en el costo cuando la unidades saldo quedan en negativo

                    #region asigna error al costo
                    itconK.costerror = cot != null ? (short?)cot : null;
                    #endregion
                    #endregion Advertencia en el costo - existencia en negativo
                    
                    #region proceso de guardado en base de datos del costo
                    // Rows outside the tolerance are written only on a real run and in an open
                    // period. In both skip cases the in-memory row still gets costear and the
                    // recomputed value, so its trace and the following averages use the corrected
                    // figures.
                    if (!dominio)
                    {
                        if (SoloVerificacion)
                        {
                            cons++;
                            cadena.AppendLine(string.Format("Paso {0}, No se alteró el costo porque es solo verificación", cons));
                            cadena.AppendLine("");
                        }
                        if (itconK.percerrado.GetValueOrDefault(false))
                        {
                            cons++;
                            cadena.AppendLine(string.Format("Paso {0}, No se alteró el costo porque el periodo está cerrado", cons));
                            cadena.AppendLine("");
                        }
                        if (!SoloVerificacion && !itconK.percerrado.GetValueOrDefault(false))//los documentos son costeables cuando el periodo esta abierto
                        {
                            // All statements for one row share a ReadCommitted scope. If any
                            // statement throws before Complete, none of the row's updates are
                            // kept.
                            using (TransactionScope tran2 = TransactionUtil.CrearTransactionScope(IsolationLevel.ReadCommitted))
                            {

                                int? ita = itconK.itcontabID;
                                int? it = itconK.itemsID;
                                int? doci = itconK.documentID;
                                StringBuilder q1ser = new StringBuilder();
                                // @vrcostototal takes the total assigned by the item update. The
                                // discount expression appended for supply lines reads that new
                                // total.
                                q1ser.AppendLine("DECLARE @vrcostototal numeric(15,2)=0; ");
                                // Placeholders map to the arguments of ExecuteSqlRaw: {0}
                                // itcontabID, {1} itemsID, {2} rounded average, {3} new value, {5}
                                // documentID, {6} costerror, {7} ordenpadre, {8} empresaID. The
                                // total keeps {3} when the line quantity is zero; otherwise it
                                // takes the magnitude of {3} with the sign of the quantity, so
                                // -31.40 stays -31.40 on a quantity of -3.
                                if (clasedoc_NJ_SC.Contains(itconK.clasedoc))
                                {
                                    //Filtro para notas de inventario recosteables y salidas de inventario
                                    q1ser.AppendLine(" Update dbo.itart SET itart.costerror={6}, itart.vrcosto = {2}, itart.vrunit = {2}, @vrcostototal = itart.vrcostototal = CASE WHEN itart.cantidad=0 THEN {3} ELSE CASE WHEN itart.cantidad>0 THEN ABS({3})*1 ELSE ABS({3})*-1 END END " +
                                                 "WHERE itart.id = {1} and itart.documentID = {5}; ");
                                }
                                else if (claseD_NTRecostOpc.Contains(itconK.clasedoc))
                                {
                                    if (itconK.clasedoc == ClasesComprobante.TrasladoEntreBodegas.Codigo)
                                    {
                                        //Filtro Traslado entre bodegas
                                        q1ser.AppendLine(" Update dbo.itart SET itart.costerror={6}, itart.vrcosto = {2}, itart.vrunit = {2}, @vrcostototal = itart.vrcostototal=CASE WHEN itart.cantidad=0 THEN {3} ELSE CASE WHEN itart.cantidad>0 THEN ABS({3})*1 ELSE ABS({3})*-1 END END " +
                                                "WHERE itart.id = {1} and itart.documentID = {5}; ");
                                    }
                                    else
                                    {
                                        q1ser.AppendLine(" Update dbo.itart SET itart.costerror={6}, itart.vrcosto = {2}, itart.vrunit = {2}, @vrcostototal = itart.vrcostototal = CASE WHEN itart.cantidad=0 THEN {3} ELSE CASE WHEN itart.cantidad>0 THEN ABS({3})*1 ELSE ABS({3})*-1 END END " +
                                                "WHERE itart.id = {1} and itart.documentID = {5}; ");
                                    }
                                }
                                else if (itconK.clasedoc == ClasesComprobante.NotaDeEntradaProduccion.Codigo)
                                {
                                    q1ser.AppendLine(" Update dbo.itart SET itart.costerror={6}, itart.vrcosto = {2}, itart.vrunit = {2}, @vrcostototal = itart.vrcostototal = CASE WHEN itart.cantidad=0 THEN {3} ELSE CASE WHEN itart.cantidad>0 THEN ABS({3})*1 ELSE ABS({3})*-1 END END " +
                                                 "WHERE itart.id = {1} and itart.documentID = {5}; ");
                                }
                                else
                                {
                                    // This branch updates vrcosto and the total but, unlike the
                                    // branches above, leaves vrunit as stored.
                                    string my_dto = String.Empty;
                                    if (itconK.clasedoc == ClasesComprobante.AbastecimientoInterad.Codigo || itconK.clasedoc == ClasesComprobante.DevolAbastecimientoInterad.Codigo)
                                    {
                                        // The discount is rebuilt so that the new total stays net
                                        // of pdto. For a total of 90 and pdto 10: 90 / 0.9 - 90 =
                                        // 10.
                                        my_dto = ",vrdto=ROUND(@vrcostototal / (1 - (itart.pdto / 100)) - @vrcostototal, 2)";
                                    }
                                    //Filtros restantes
                                    q1ser.AppendLine(" Update dbo.itart SET itart.costerror={6}, itart.vrcosto = {2}, @vrcostototal = itart.vrcostototal = CASE WHEN itart.cantidad=0 THEN {3} ELSE CASE WHEN itart.cantidad>0 THEN ABS({3})*1 ELSE ABS({3})*-1 END END " +
                                                     my_dto +
                                                 " WHERE itart.id = {1} and itart.documentID = {5}; ");
                                }
                                //Actualiza itinvent
                                q1ser.AppendLine(" UPDATE dbo.itinvent  SET itinvent.vrcostototal= {3}   , itinvent.estadocosto={6} " +
                                                 ", itinvent.vrcosto=({2}) " +
                                                 "WHERE itinvent.id = {0} and itinvent.documentID = {5}; ");

                                /*Notas de entrada Produccion, actualizar el costo de la transacción padre, según la suma de los itarts*/
                                if (itconK.clasedoc == ClasesComprobante.NotaDeEntradaProduccion.Codigo)
                                {
                                    // For a production entry, the finished-product line is the one
                                    // with no ordenpadre whose ref1 equals the children's
                                    // ordenpadre. It gets the sum of those child totals and a unit
                                    // cost equal to that sum divided by its quantity, rounded to
                                    // cents. Its inventory row, found through the captured item
                                    // id, receives the same total.
                                    q1ser.AppendLine(@"
                                    DECLARE @itartPadreId int=0
                                    DECLARE @vrcostototalPadreNP numeric(15,2)=0
                                    UPDATE itart SET @itartPadreId=itart.id, @vrcostototalPadreNP = vrcostototal = t.vrcostototalrecalc, vrcosto=Round(t.vrcostototalrecalc/itart.cantidad,2),vrunit=Round(t.vrcostototalrecalc/itart.cantidad,2) FROM itart INNER JOIN (select documentID, ordenpadre, sum(it.vrcostototal) as vrcostototalrecalc from itart it inner join documento d ON it.documentID=d.id
															        where D.id={5} AND it.ordenpadre={7}
	 													        GROUP BY documentID, ordenpadre ) t ON itart.documentID=t.documentID and itart.ref1=t.ordenpadre and itart.ordenpadre is null
                                                
                                    UPDATE itinvent SET vrcostototal = @vrcostototalPadreNP WHERE documentID={5} AND itartrid=@itartPadreId

                                                ");
                                }

                                /*Abastecimiento o devolución de abastecimiento, actualizar el costo del itinvent de la otra empresa.*/
                                if (itconK.clasedoc == ClasesComprobante.AbastecimientoInterad.Codigo || itconK.clasedoc == ClasesComprobante.DevolAbastecimientoInterad.Codigo)
                                {
                                    // Only the outgoing supply line reaches into the other
                                    // enterprise. That enterprise's inventory row linked to this
                                    // item takes the negated total, so the receiving side is
                                    // valued at the sender's cost.
                                    if (itconK.cantidad < 0)
                                    {
                                        mar = true;
                                        q1ser.AppendLine(@" UPDATE dbo.itinvent
                                                        SET itinvent.vrcostototal= {3}*-1, itinvent.vrcosto=({2}) 
                                                        WHERE itinvent.itartrID = {1} AND itinvent.documentID = {5} AND itinvent.empresaID <> {8} ;");
                                    }
                                }
                                // One round trip sends every statement built above. The arguments
                                // are passed in the placeholder order used by those statements.
                                OC.Database.ExecuteSqlRaw(q1ser.ToString(), ita, it, decimal.Round(_vrcosto, 2), nuevoCosto, itconK.clasedoc, doci, itconK.costerror, itconK.ordenpadre, itconK.empresaID);
                                q1ser = null;

                                /*Salida de inventario o nota de doc de inventario recosteable, actualizar el item*/
                                if (clasedoc_NJ_SC.Contains(itconK.clasedoc) || claseD_NTRecostOpc.Contains(itconK.clasedoc))
                                {
                                    // Inventory notes, exits and transfers get vrtotal summed
                                    // again as line cost plus VAT, and vrsubtotal is set to that
                                    // same sum.
                                    OC.Database.ExecuteSqlRaw("DECLARE @vrtotal numeric(15,2)=0; UPDATE dbo.documento SET @vrtotal = vrtotal = (SELECT SUM(itart.vrcostototal+itart.vriva) FROM dbo.itart where documentID = documento.id), vrsubtotal = @vrtotal WHERE documento.id={0} ", itconK.documentID);
                                }

                                /*Notas de entrada Produccion, actualizar la transacción padre */
                                if (itconK.clasedoc == ClasesComprobante.NotaDeEntradaProduccion.Codigo)
                                {
                                    // Production entries get the subtotal summed from every line's
                                    // cost total, and vrtotal is set equal to it.
                                    OC.Database.ExecuteSqlRaw(@"DECLARE @vrsubtotal numeric(15,2)=0;
                                                       UPDATE dbo.documento SET @vrsubtotal = vrsubtotal = (SELECT SUM(itart.vrcostototal) FROM dbo.itart WHERE documentID = documento.id), vrtotal = @vrsubtotal
                                                       WHERE documento.id={0} ", itconK.documentID);
                                }

                                // Every class except warehouse transfers gets its costeado flag
                                // cleared on the document.
                                if (itconK.clasedoc != ClasesComprobante.TrasladoEntreBodegas.Codigo)
                                {
                                    OC.Database.ExecuteSqlRaw("UPDATE dbo.documento SET costeado=0 WHERE id={0} ", itconK.documentID);
                                }

                                // Without Complete, disposing the scope discards the row's
                                // updates.
                                tran2.Complete();
                            }

                            countReal++;
                        }
                        // Marks the row as recosted, whether or not it was written, so that
                        // costoparcial below uses the average.
                        itconK.costear = true;
                        itconK.valores = nuevoCosto;
                    }
                    #endregion proceso de guardado en base de datos del costo

                }
                else
                {
                    // Non-costable rows keep their stored value and error mark; the value only
                    // moves the balance.
                    decimal SaldoCostoAnterior = Saldocosto;
                    Saldocosto = Saldocosto + itconK.valores.Value;
                    cons++;
                    cadena.AppendLine(string.Format("Paso {0}, la transacción no es costeable o no es permitido", cons));
                    cadena.AppendLine("No se modifica el costo para este registro");
                    cadena.AppendLine(string.Format("SaldoCosto={0}", Saldocosto.ToString("N2")));
                    cadena.AppendLine(string.Format("ValorTransaccion={0}", Convert.ToDecimal(itconK.valores).ToString("N2")));
                    cadena.AppendLine(string.Format("se asigna SaldoCosto=SaldoCosto+ValorTransaccion"));
                    cadena.AppendLine(string.Format("SaldoCosto={0}", Saldocosto.ToString("N2")));
                    cadena.AppendLine("");
                }



                // Recosted rows report the rounded average as the applied cost. Other rows report
                // value divided by quantity, or the raw value when the quantity is zero or null.
                if (itconK.costear.HasValue && itconK.costear.Value == true)
                {
                    itconK.costoparcial = decimal.Round(_vrcosto, 2);
                    cons++;
                    cadena.AppendLine(string.Format("Paso {0} registro recosteado", cons));
                    cadena.AppendLine(string.Format("CostoAplicado=CostoPromNuevo"));
                    cadena.AppendLine(string.Format("CostoAplicado={0}", Convert.ToDecimal(itconK.costoparcial).ToString("N2")));
                    cadena.AppendLine("");
                }
                else
                {
                    itconK.costoparcial = (itconK.cantidad == 0 || itconK.cantidad == null) ? itconK.valores : decimal.Round(itconK.valores.Value / itconK.cantidad.Value, 2); ;
                    cons++;
                    cadena.AppendLine(string.Format("Paso {0}, registro no modificado", cons));
                    cadena.AppendLine(string.Format("CostoAplicado={0}", Convert.ToDecimal(itconK.costoparcial).ToString("N2")));
                    cadena.AppendLine("");
                }
                #endregion clase permitida
                
                #region Calculo de nuevo costo promedio

                // Recomputed after every row, without rounding, so each next check and exit uses
                // full precision. A zero balance divides by 1, which makes the average equal to
                // any leftover value, and 0 after an exact clearance.
                _vrcosto = CalCostoPromSinRedond(Saldocosto, SaldoCant);
                cons++;
                cadena.AppendLine(string.Format("Paso {0}, Obtiene el nuevo costo promedio", cons));
                cadena.AppendLine(string.Format("SaldoCosto={0}", Saldocosto.ToString("N2")));
                cadena.AppendLine(string.Format("SaldoCantidad={0}", SaldoCant.ToString("N2")));
                cadena.AppendLine(string.Format("se asigna CostoPromNuevo=SaldoCosto/SI(SaldoCantidad<>0,SaldoCantidad,1)"));
                cadena.AppendLine(string.Format("CostoPromNuevo={0}", _vrcosto.ToString("N2")));
                cadena.AppendLine("");

                itconK.saldocosto = Saldocosto;
                cons++;
                cadena.AppendLine(string.Format("Paso {0}", cons));
                cadena.AppendLine(string.Format("asigna registro.saldocosto={0}", Convert.ToDecimal(itconK.saldocosto).ToString("N2"))); cadena.AppendLine("");

                // Rounded copy of the same average stored on the row for display.
                itconK.costopromedio = decimal.Round((Saldocosto / (SaldoCant != 0 ? SaldoCant : 1)), 2);
                cons++;
                cadena.AppendLine(string.Format("Paso {0}", cons));
                cadena.AppendLine(string.Format("asigna registro.costopromedio={0}", Convert.ToDecimal(itconK.costopromedio).ToString("N2"))); cadena.AppendLine("");

                // The finished trace is stored on the row. The builder then restarts with a
                // summary of the balances this row leaves, which opens the next row's trace.
                itconK.operadescrip = cadena.ToString();
                cadena.Clear();

                cons = 1;
                cadena.AppendLine(string.Format("Paso {0}", cons));
                cadena.AppendLine(string.Format("SaldoCosto:{0}, SaldoCantidad={1}, CostoPromNuevo={2}", Saldocosto.ToString("N2"), SaldoCant.ToString("N2"), Convert.ToDecimal(itconK.costopromedio).ToString("N2")));
                cadena.AppendLine("");

                #endregion Calculo de nuevo costo promedio               
                countProce++;
                // Carries the total document rows, the rows handled, the rows written and the
                // identifiers of the current row.
                CosteoEventArgs eve = new CosteoEventArgs(count, countProce, countReal, itconK.tipo, itconK.numero, itconK.articuloID);
                if (ProcesaRegistro != null)
                    ProcesaRegistro(eve);
            }

            #endregion            

            #region Actualización de tablas de consolidado articulocosto y historico de costos Módulo Compras
            // Verification runs never touch the database here. Real runs clear the
            // origenreajustecosto marks for the article's lines in the inclusive date range of the
            // current enterprise, then rebuild the consolidated cost from the start date.
            if (!SoloVerificacion)
            {
                this.OC.Database.ExecuteSqlRaw("UPDATE itart SET origenreajustecosto=0 " +
                                "FROM documento d INNER JOIN itart ON d.id=itart.documentID WHERE itart.articuloID={0} AND d.fecha BETWEEN {1} AND {2} AND itart.origenreajustecosto=1 AND itart.empresaID={3} ", _artid, fechaini, fechafin, OC.CurrentTransactionEnterpriseID);
                // The same parameter object is reused and only its EmpresaID changes. Each call
                // must therefore finish before the next change.
                articuloAProcesar.EmpresaID = OC.CurrentTransactionEnterpriseID;
                GenerarArtCostoArticulo(articuloAProcesar);
                if (mar)
                {
                    // When an outgoing supply rewrote another enterprise's inventory, every other
                    // cluster enterprise gets its consolidated cost rebuilt. Only those other
                    // enterprises also get purchase history rebuilt here.
                    foreach (Tuple<int, int?> oi in empresasCluster)
                    {
                        if (oi.Item1 != OC.CurrentTransactionEnterpriseID)
                        {
                            articuloAProcesar.EmpresaID = oi.Item1;
                            this.GenerarArtCostoArticulo(articuloAProcesar);
                            this.GenerarArtHistoCompra(articuloAProcesar);
                        }
                    }
                 }
            }
            #endregion Actualización de tablas de consolidado articulocosto y historico de costos Módulo Compras
        }

        #region Calculo costo promedio
        /// <summary>
        /// Unrounded average. A zero quantity divides by 1, so 150 over 15 gives 10 while 0.03 over
        /// 0 gives 0.03.
        /// </summary>
        private static decimal CalCostoPromSinRedond(decimal SaldoCosto, decimal SaldoCantidad)
        {
            return SaldoCosto / (SaldoCantidad != 0 ? SaldoCantidad : 1);
        }
        #endregion Calculo costo promedio

        /// <summary>
        /// Multiplies at full precision and rounds only the product. decimal.Round with no mode
        /// rounds half to even, so 2.5 × 0.05 = 0.125 gives 0.12, and 10.456 × 3 = 31.368 gives
        /// 31.37.
        /// </summary>
        public static decimal CalcularCostoVenta(decimal vrcostounitario, decimal cantidadreal)
        {
            //Costos se deben calcular con decimales completos de precisión
            return decimal.Round(vrcostounitario * cantidadreal, 2);
        }

        /// <summary>
        /// Prices every line of a document in memory and saves once at the end. The document's
        /// tipodoc, its itarts and each line's articulo must be loaded; the other lines in the
        /// document also use empresa and grupoctas. Any failure is rethrown wrapped in an
        /// ApplicationException.
        /// </summary>
        public static async Task AnalizarYCostearDoc(documento docWithItartsLoaded, UnitOfWorkEF UoW, bool validarExistencias = true)
        {
            try
            {
                var DC = UoW.DC;
                var tipDoc = docWithItartsLoaded.tipodoc;

                var itartIds = docWithItartsLoaded.itarts.Select(t => t.id).ToList();
                List<string> bodegasIds = docWithItartsLoaded.itarts.Select(t => t.bodegaID).Distinct().ToList();
                // Only lines of article type Articulo take part in the balance and
                // consolidated-cost lookups. Other types are skipped later by
                // AnalizarYCostearItart.
                List<string> artIds = docWithItartsLoaded.itarts.Where(t => t.articulo.tipo == TiposArticulo.Articulo.Codigo).Select(t => t.articuloID).Distinct().ToList();
                // Supplies, transfers and supply returns are checked against the document's own
                // warehouse instead of each line's. This matches the warehouse
                // AnalizarYCostearItart uses for them.
                if (docWithItartsLoaded.tipodoc.clasedoc == ClasesComprobante.AbastecimientoInterad.Codigo || docWithItartsLoaded.tipodoc.clasedoc == ClasesComprobante.TrasladoEntreBodegas.Codigo || docWithItartsLoaded.tipodoc.clasedoc == ClasesComprobante.DevolAbastecimientoInterad.Codigo)
                {
                    bodegasIds.Clear();
                    bodegasIds.Add(docWithItartsLoaded.bodegaID);
                }
                var idsBodegas = String.Join(",", bodegasIds.ToArray());
                var idsArticulos = String.Join(",", artIds.ToArray());

                List<BloquearExistencias_Result> saldosInventarioArt = new List<BloquearExistencias_Result>();

                // Without validation the list stays empty, so every line sees a balance of 0 and
                // no negative-stock mark.
                if (validarExistencias)
                {
                    saldosInventarioArt = DC.GetBloquearExistencias(docWithItartsLoaded.fecha, idsArticulos, idsBodegas, null, DC.CurrentTransactionStrEnterpriseID).ToList();
                }

                // Consolidated cost rows that cover the document date for the current enterprise,
                // read without tracking. Each line picks its own row from this list.
                List<artcostoarticulo> artCostoArticulos = DC.artcostoarticulo.AsNoTracking()
                    .Where(arc => artIds.Contains(arc.articuloID)
                        && (docWithItartsLoaded.fecha >= arc.fechadesde && docWithItartsLoaded.fecha <= arc.fechahasta)
                        && arc.empresaID == DC.CurrentTransactionEnterpriseID)
                    .ToList();

                // Negative balances are raised to zero. For those articles the per-line check then
                // sees 0 and leaves costerror empty.
                foreach (var saldo in saldosInventarioArt)
                {
                    if (saldo.cantidad.HasValue && saldo.cantidad < 0)
                    {
                        saldo.cantidad = 0;
                    }
                }

                var items = docWithItartsLoaded.itarts.Where(t => itartIds.Contains(t.id)).ToList();

                foreach (var it in docWithItartsLoaded.itarts)
                {
                    var itcost = it;
                    // Looked up by id in the filtered list. SingleOrDefault throws if two lines
                    // share an id.
                    var ita = items.SingleOrDefault(t => t.id == itcost.id);
                    await AnalizarYCostearItart(UoW, ita, docWithItartsLoaded, saldosInventarioArt, artCostoArticulos, validarExistencias);
                    itcost.vrcostototal = ita.vrcostototal;
                    itcost.costerror = ita.costerror;
                    // Inventory exits with consumption VAT get their VAT recomputed from the new
                    // cost total.
                    if (tipDoc.clasedoc == ClasesComprobante.SalidaDeInventarios.Codigo && tipDoc.ivaconsumo)
                    {
                        ita.vriva = ImpuestosUtil.CalcularVrIvaCosto(ita.vrcostototal, ita.piva, true);
                    }
                }

                foreach (var itcost in docWithItartsLoaded.itarts)
                {
                    // Runs after every line is priced, so each title line can take the sum of its
                    // child lines (ordenpadre equal to its orden). Orders also copy that sum into
                    // vrvalor1.
                    if (itcost.tipoit == (int)TipoItartEnum.Titulo)
                    {
                        var itartsTitulo = docWithItartsLoaded.itarts.Where(t => t.ordenpadre == itcost.orden).ToList();
                        if (itartsTitulo.Any())
                        {
                            itcost.vrcostototal = itartsTitulo.Sum(t => t.vrcostototal);
                            if (tipDoc.clasedoc == ClasesComprobante.Pedido.Codigo) { itcost.vrvalor1 = itcost.vrcostototal; }
                        }
                    }
                }

                /*Asignación de costos totales para notas de entrada de producción.*/
                if (tipDoc.clasedoc == ClasesComprobante.NotaDeEntradaProduccion.Codigo)
                {

                    // Finished-product lines are those without productoID. Each takes the sum of
                    // the rounded totals of its component lines, matched by productoID and ref1;
                    // for example, 20.004 and 15.50 give 35.50.
                    foreach (var itartCostProduTermi in docWithItartsLoaded.itarts.Where(it => String.IsNullOrEmpty(it.productoID)).ToList())
                    {
                        decimal sumaCosTotIA = 0;
                        foreach (var ita in docWithItartsLoaded.itarts.Where(i => i.productoID == itartCostProduTermi.articuloID && i.ref1 == itartCostProduTermi.ref1))
                        {
                            sumaCosTotIA += decimal.Round(ita.vrcostototal, 2);
                        }
                        // Single throws if the finished-product line is not in the filtered list.
                        var itart = items.Single(T => T.id == itartCostProduTermi.id);
                        itart.vrcostototal = sumaCosTotIA;
                        itartCostProduTermi.vrcostototal = itart.vrcostototal;
                        decimal vrcost = itart.vrcostototal;
                        // The unit cost is total over quantity and is not rounded, so 35.50 over 5
                        // gives 7.10. With zero quantity the divisor is 1 and the sign is made
                        // positive, so -12 gives 12.
                        decimal? cantidad = itart.cantidad == 0 ? 1 : itart.cantidad;
                        decimal? costoTot = cantidad == null ? null : vrcost / (cantidad.GetValueOrDefault());
                        if (itart.cantidad == 0)
                        {
                            if (costoTot < 0)
                                costoTot = -costoTot;
                        }
                        itart.vrcosto = costoTot.Value;
                        itart.vrunit = itart.vrcosto;
                    }
                }
               

                /*Calcular y almacenar subtotal e iva de la transaccion*/
                if (new string[] { ClasesComprobante.NotaDeInventariosRecosteable.Codigo
                    , ClasesComprobante.SalidaDeInventarios.Codigo
                    , ClasesComprobante.NotaDeEntradaProduccion.Codigo }.Contains(tipDoc.clasedoc))
                {
                    documento docBD = null;
                    // Find returns the tracked document, so the totals set below are saved by the
                    // bulk save.
                    docBD = DC.documento.Find(docWithItartsLoaded.id);

                    if (tipDoc.clasedoc == ClasesComprobante.NotaDeEntradaProduccion.Codigo)
                    {
                        // Production entries sum only the lines with a null productoID, which
                        // keeps component costs from being counted twice.
                        docBD.vrsubtotal = docWithItartsLoaded.itarts.Where(t => t.productoID == null).Sum(it => it.vrcostototal);
                    }
                    else
                    {
                        docBD.vrsubtotal = docWithItartsLoaded.itarts.Sum(it => it.vrcostototal);
                    }

                    if (tipDoc.clasedoc == ClasesComprobante.SalidaDeInventarios.Codigo)
                    {
                        // Only exits refresh the VAT total; the other two classes keep the stored
                        // vriva when vrtotal is summed.
                        docBD.vriva = docWithItartsLoaded.itarts.Sum(it => it.vriva);
                    }

                    docBD.vrtotal = docBD.vrsubtotal + docBD.vriva;
                }

                // The costs set above, the document totals and any origin line changed for
                // dispatches are persisted by this one call on the unit of work.
                UoW.BulkSaveChanges(false);
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error analizando y costeando la transacción", ex);
            }
        }

        /// <summary>
        /// Prices one line and leaves it unchanged when it is null, has no article, is not of type
        /// Articulo, or is under periodic inventory for its enterprise, document type or account
        /// group. Articles marked nocosteauto only have costerror cleared.
        /// </summary>
        public static async Task AnalizarYCostearItart(UnitOfWorkEF UoW, itart it, documento docWithItartsLoaded, List<BloquearExistencias_Result> saldosInventarioArt, List<artcostoarticulo> artCostoArticulos, bool validarExistencias)
        {
            ERPContext DC = UoW.DC;
            tipodoc tipDoc = docWithItartsLoaded.tipodoc;
            
            if(it == null)
            {
                return;
            }

            var articu = it.articulo;

            if(articu == null)
            {
                return;
            }
            else
            {
                if(articu.tipo != TiposArticulo.Articulo.Codigo)
                {
                    return;
                }
            }

            if (articu.nocosteauto)
            {
                it.costerror = null;
                return;
            }

            if(docWithItartsLoaded.empresa.inveperio || docWithItartsLoaded.tipodoc.inveperio)
            {
                return;
            }

            // Loads the account group on demand so its periodic-inventory flag can be read.
            if (!DC.Entry(articu).Reference("grupoctas").IsLoaded)
            {
                DC.Entry(articu).Reference("grupoctas").Load();
            }
            if (articu.grupoctas.inveperio) return;

            int? areadatosID = it.areadatosID;
            string bodegaID = it.bodegaID;
            if (tipDoc.clasedoc == ClasesComprobante.AbastecimientoInterad.Codigo || tipDoc.clasedoc == ClasesComprobante.TrasladoEntreBodegas.Codigo || tipDoc.clasedoc == ClasesComprobante.DevolAbastecimientoInterad.Codigo)
            {
                // Transfers and supplies read stock and the last purchase cost for the document's
                // area and warehouse, not the line's.
                areadatosID = docWithItartsLoaded.areadatosID;//necesario para que averigua el existencial de forma correcta
                bodegaID = docWithItartsLoaded.bodegaID;//necesario para que averigua el existencial de forma correcta
            }

            //saldo en cantidades del artículo en la bodega
            decimal saldocant;
            try
            {
                // More than one balance row for the article and warehouse makes SingleOrDefault
                // throw, which is wrapped. No row, or a null quantity, counts as 0.
                saldocant = saldosInventarioArt.Where(t => t.articuloID == it.articuloID && t.bodegaID == bodegaID).Select(t => t.cantidad).SingleOrDefault() ?? 0;

            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error obteniendo saldo en cantidades", ex);
            }

            decimal costopromedio;
            artcostoarticulo infoArtCostoPromedio;
            try
            {
                var negativo = saldocant < 0;

                // The consolidated row covering the document date gives the average. No row gives
                // 0, and more than one row throws.
                infoArtCostoPromedio = artCostoArticulos.Where(arc => arc.articuloID == it.articuloID && (docWithItartsLoaded.fecha >= arc.fechadesde && docWithItartsLoaded.fecha <= arc.fechahasta)).SingleOrDefault();
                costopromedio = infoArtCostoPromedio?.vrcostopromedio ?? 0;
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error obteniendo costo promedio", ex);
            }

            try
            {
                //Obtenemos e valor de costo de la última cotización del proveedor con menor precio
                if (tipDoc.clasedoc == ClasesComprobante.Pedido.Codigo)
                {
                    // For purchase orders, the best current supplier cost for the article's code
                    // may replace the average.
                    var finder = new ERP.Core.Purchase.PurchaseOrderSupplierUtility(UoW, ERPApplication.Current.DelegateCreateNewUnitOfworkWithERPContext);
                    List<ERP.Entities.Results.Article.ProvArtResult> provArtResult = await finder.GetBestProductCostAmongMultipleSupplierAsync(new List<string> { articu.codigo }, null, false);
                    if (provArtResult.Any())
                        {
                        //Solo se cambia si el proveedor existe y es mejor que la ultima vez que se verifico
                            ERP.Entities.Results.Article.ProvArtResult resultProven = provArtResult.First();
                        // The supplier cost is used only when no consolidated row exists or the
                        // supplier row starts no earlier than it, and only if that cost is not
                        // zero.
                        if (infoArtCostoPromedio == null || resultProven.fechadesde >= infoArtCostoPromedio.fechadesde)
                        {
                            if (resultProven.vrcosto.GetValueOrDefault() != 0)
                            {
                                costopromedio = resultProven.vrcosto.GetValueOrDefault();
                            }
                        }
                    
                    }
                }

                //Se obtiene el costo utltimo de compra sino da el costo 
                if (costopromedio <= 0)
                {
                    // A cost still at zero or below falls back to the last purchase cost for the
                    // area at the document date.
                    costopromedio = InventoryUtility.GetUltcostcompra(DC, areadatosID.ToString(), TipoCostoCompra.CXA, it.articuloID, docWithItartsLoaded.fecha, 1);
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error obteniendo ultimo costo de compra", ex);
            }
            //Costo de donde se obtiene el costo promedio
            it.vrcosto = costopromedio;

            // A null quantity prices the line at zero total.
            decimal cantidad = it.cantidad.GetValueOrDefault(0);

            //Cantidad absoluta para salida por traslado entre bodegas
            if (tipDoc.clasedoc == ClasesComprobante.TrasladoEntreBodegas.Codigo) cantidad = Math.Abs(cantidad);

            //Valor unitario se quema el costo original en el itart
            if (tipDoc.clasedoc == ClasesComprobante.SalidaDeInventarios.Codigo || tipDoc.clasedoc == ClasesComprobante.NotaDeInventariosRecosteable.Codigo)
            {
                // Exits and recosteable notes also show the cost as their unit value.
                it.vrunit = it.vrcosto;
            }
            if (tipDoc.clasedoc == ClasesComprobante.DevolucionDeRemisionParaDespacho.Codigo)
            {
                // Returns of dispatch remissions take the unit cost of the origin line (0 if it is
                // not found), replacing the average set above.
                it.vrcosto = DC.itart.Where(itremiorigen => itremiorigen.id == it.itartrID).Select(itremiorigen => itremiorigen.vrcosto).SingleOrDefault();
            }

            //Costo de inventario
            if (saldocant >= 0 || !validarExistencias)
            {
                // Without validation, or with a non-negative balance, the error mark is cleared.
                it.costerror = default(short?);
            }
            else
            {
                it.costerror = (short)CostErrorEnum.NegativeStock;
            }
            // The total is the rounded product of unit cost and quantity. Transfers use the
            // absolute quantity, so their total is positive.
            it.vrcostototal = CalcularCostoVenta(it.vrcosto, cantidad);

            /*Valor Neto para facturación de pedidos del áreas de ventas, desde la orden  de compra*/
            if (tipDoc.clasedoc == ClasesComprobante.Pedido.Codigo) { it.vrvalor1 = it.vrcostototal; }

            /*Actualiza el costo de salida de una transacción de despacho*/
            if (tipDoc.clasedoc == ClasesComprobante.RemisionParaDespachoPedidoVenta.Codigo)
            {
                // A dispatch remission pushes its new total back to the origin line. That line's
                // vrvalor1 is zeroed when its estadofactuprog is not 0; the change is saved with
                // the unit of work.
                var itremiorigen = DC.itart.SingleOrDefault(t => t.id == it.itartrID);
                if (itremiorigen != null)
                {
                    itremiorigen.vrcostototal = it.vrcostototal;
                    if (itremiorigen.estadofactuprog != 0)
                    {
                        itremiorigen.vrvalor1 = decimal.Zero;
                    }
                }
            }

            if (tipDoc.clasedoc == ClasesComprobante.AbastecimientoInterad.Codigo)
            {
                // Same discount rule as the SQL in Costear. For a total of 90 and pdto 10 it gives
                // 10.
                it.vrdto = decimal.Round(it.vrcostototal / (1 - (it.pdto / 100)) - it.vrcostototal, 2);
            }
        }

        public async Task GenerarArtCostoArticuloAsync(ArticuloRecosteoResult articuloAProcesar)
        {
            if (articuloAProcesar == null)
            {
                return;
            }
            await OC.Database.ExecuteSqlRawAsync("EXEC dbo.spInventGeneraArtCostoArticulo @p0,@p1,@p2", articuloAProcesar.ArticuloID, articuloAProcesar.FechaDesdeRecosteo, articuloAProcesar.EmpresaID);
        }

        /// <summary>
        /// Blocking form of the single-article rebuild, used by Costear after the loop.
        /// </summary>
        public void GenerarArtCostoArticulo(ArticuloRecosteoResult articuloAProcesar)
        {
            if (articuloAProcesar == null)
            {
                return;
            }
            OC.Database.ExecuteSqlRaw("EXEC dbo.spInventGeneraArtCostoArticulo @p0,@p1,@p2", articuloAProcesar.ArticuloID, articuloAProcesar.FechaDesdeRecosteo, articuloAProcesar.EmpresaID);
        }

        /// <summary>
        /// Groups articles by enterprise and calls the procedure once per batch of 50 comma-joined
        /// ids. For 120 ids, calls fire at rows 50 and 100 for ids 1-50 and 51-100; at row 101 only
        /// 20 remain, so ids 101-120 are sent in one last call and the loop stops.
        /// </summary>
        public async Task GenerarArtCostoArticuloAsync(List<ArticuloRecosteoResult> articulosAProcesar, DateTime fechaDesde)
        {
            if (articulosAProcesar == null || !articulosAProcesar.Any())
            {
                return;
            }

            var artGroupedByEmpresa = from artEmp in articulosAProcesar group artEmp by artEmp.EmpresaID into Group select new { EmpresaID = Group.Key, Group };

            foreach (var artEmpre in artGroupedByEmpresa)
            {
                List<ArticuloRecosteoResult> articulosAProcesarPorEmpresa = artEmpre.Group.ToList();

                int totalCount = articulosAProcesarPorEmpresa.Count;
                int totalMissingRows = totalCount;
                int rowNumber = 0;
                int percentProgressInteger = 0;
                int limitRows = 50;//Se resume de 100 a 50 porque falla la generación de consolidado de artcosto en SP spInventGeneraArtCostoArticulo que debe ser muy consumidor de tiempo.
                List<string> artIdsToGenCosto = new List<string>();



                foreach (var artProc in articulosAProcesarPorEmpresa)
                {
                    rowNumber += 1;
                    artIdsToGenCosto.Add(artProc.ArticuloID);

                    decimal percentProgressDecimal = Convert.ToDecimal(((decimal)rowNumber / (decimal)totalCount) * 100);

                    percentProgressInteger = Convert.ToInt32(Math.Floor(percentProgressDecimal));

                    try
                    {
                        // A call fires each time a full batch is reached, or as soon as the
                        // remaining count is below the batch size. With fewer than 50 ids the
                        // first row already sends them all.
                        if (rowNumber % limitRows == 0 || totalMissingRows < limitRows)
                        {
                            if (totalMissingRows < limitRows)
                            {
                                totalMissingRows = 0;

                                artIdsToGenCosto.Clear();

                                foreach (var artProc2 in articulosAProcesarPorEmpresa)
                                {
                                    // Collects the current item and every later one by position.
                                    // IndexOf finds the first equal item, so the position test
                                    // relies on each object appearing once.
                                    if (articulosAProcesarPorEmpresa.IndexOf(artProc2) >= rowNumber - 1)
                                    {
                                        artIdsToGenCosto.Add(artProc2.ArticuloID);
                                    }
                                }
                            }
                            else
                            {
                                // After a full batch is sent, the remainder drops by the batch
                                // size, which decides when the final partial batch is taken.
                                totalMissingRows = totalMissingRows - limitRows;
                            }

                            string articulosIdsParaGenCosto = String.Join(",", artIdsToGenCosto.ToArray());

                            await OC.Database.ExecuteSqlRawAsync("EXEC dbo.spInventGeneraArtCostoArticulo @p0,@p1,@p2", articulosIdsParaGenCosto, fechaDesde, artEmpre.EmpresaID);

                            artIdsToGenCosto.Clear();

                            // The final call has covered every remaining id, so the rest of the
                            // loop is skipped.
                            if (totalMissingRows == 0)
                            {
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Clears the pending ids, then lets the error reach the caller; batches
                        // already sent stay applied.
                        artIdsToGenCosto.Clear();
                        throw ex;
                    }

                }
            }

        }

        /// <summary>
        /// Same batching with 100 ids per call but without grouping. Every call uses the context's
        /// current enterprise rather than each item's EmpresaID. progress is called directly after
        /// each call, so it must not be null.
        /// </summary>
        public static async Task GenerarArtCostoArticuloAsync(UnitOfWorkEF UoWEF, Action<string> progress, List<ArticuloRecosteoResult> articulosAProcesar, DateTime fechaDesde)
        {
            if (articulosAProcesar == null || !articulosAProcesar.Any())
            {
                return;
            }

                int totalCount = articulosAProcesar.Count;
                int totalMissingRows = totalCount;
                int rowNumber = 0;
                int percentProgressInteger = 0;
                int limitRows = 100;
                List<string> artIdsToGenCosto = new List<string>();


                foreach (var artProc in articulosAProcesar)
                {
                    rowNumber += 1;
                    artIdsToGenCosto.Add(artProc.ArticuloID);

                    decimal percentProgressDecimal = Convert.ToDecimal(((decimal)rowNumber / (decimal)totalCount) * 100);

                    percentProgressInteger = Convert.ToInt32(Math.Floor(percentProgressDecimal));

                    try
                    {
                        if (rowNumber % limitRows == 0 || totalMissingRows < limitRows)
                        {
                            if (totalMissingRows < limitRows)
                            {
                                totalMissingRows = 0;

                                artIdsToGenCosto.Clear();

                                foreach (var artProc2 in articulosAProcesar)
                                {
                                    if (articulosAProcesar.IndexOf(artProc2) >= rowNumber - 1)
                                    {
                                        artIdsToGenCosto.Add(artProc2.ArticuloID);
                                    }
                                }
                            }
                            else
                            {
                                totalMissingRows = totalMissingRows - limitRows;
                            }

                            string articulosIdsParaGenCosto = String.Join(",", artIdsToGenCosto.ToArray());

                            await UoWEF.DC.Database.ExecuteSqlRawAsync("EXEC dbo.spInventGeneraArtCostoArticulo @p0,@p1,@p2", articulosIdsParaGenCosto, fechaDesde, UoWEF.DC.CurrentTransactionEnterpriseID);

                            artIdsToGenCosto.Clear();

                            // Reports the percentage of the row at which the call fired. For 250
                            // ids the first two messages read 40 and 80.
                            progress($"Espere.. Completado el {percentProgressInteger}% ");

                            if (totalMissingRows == 0)
                            {
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        artIdsToGenCosto.Clear();
                        throw ex;
                    }
            }
        }


        //HISTORICO DE COMPRAS

        public async Task GenerarArtHistoCompraAsync(ArticuloRecosteoResult articuloAProcesar)

        {

            // Rebuilds purchase history for one article from FechaDesdeRecosteo for its
            // enterprise. A null argument returns without calling.
            if (articuloAProcesar == null)

            {

                return;

            }

            await OC.Database.ExecuteSqlRawAsync("EXEC dbo.[spInventGeneraArtHistoCompra] @p0,@p1,@p2", articuloAProcesar.ArticuloID, articuloAProcesar.FechaDesdeRecosteo, articuloAProcesar.EmpresaID);

        }



        /// <summary>
        /// Blocking form, used by Costear for the other cluster enterprises.
        /// </summary>
        public void GenerarArtHistoCompra(ArticuloRecosteoResult articuloAProcesar)

        {

            if (articuloAProcesar == null)

            {

                return;

            }

            OC.Database.ExecuteSqlRaw("EXEC dbo.[spInventGeneraArtHistoCompra] @p0,@p1,@p2", articuloAProcesar.ArticuloID, articuloAProcesar.FechaDesdeRecosteo, articuloAProcesar.EmpresaID);

        }



        /// <summary>
        /// Groups articles by enterprise and sends batches of 15 ids to the purchase history
        /// procedure. For 20 ids, row 15 sends ids 1-15, and row 16 finds 5 left and sends ids
        /// 16-20 before stopping.
        /// </summary>
        public async Task GenerarArtHistoCompraAsync(List<ArticuloRecosteoResult> articulosAProcesar, DateTime fechaDesde)

        {

            if (articulosAProcesar == null || !articulosAProcesar.Any())

            {

                return;

            }

            var artGroupedByEmpresa = from artEmp in articulosAProcesar group artEmp by artEmp.EmpresaID into Group select new { EmpresaID = Group.Key, Group };



            foreach (var artEmpre in artGroupedByEmpresa)

            {

                List<ArticuloRecosteoResult> articulosAProcesarPorEmpresa = artEmpre.Group.ToList();



                int totalCount = articulosAProcesarPorEmpresa.Count;

                int totalMissingRows = totalCount;
                int rowNumber = 0;

                int percentProgressInteger = 0;
                int limitRows = 15;

                List<string> artIdsToGenCosto = new List<string>();

                foreach (var artProc in articulosAProcesarPorEmpresa)
                {
                    rowNumber += 1;

                    artIdsToGenCosto.Add(artProc.ArticuloID);

                    decimal percentProgressDecimal = Convert.ToDecimal(((decimal)rowNumber / (decimal)totalCount) * 100);

                    percentProgressInteger = Convert.ToInt32(Math.Floor(percentProgressDecimal));



                    try
                    {
                        // Same trigger as the cost batches: a full batch, or fewer than a batch
                        // remaining.
                        if (rowNumber % limitRows == 0 || totalMissingRows < limitRows)
                        {
                            if (totalMissingRows < limitRows)
                            {
                                totalMissingRows = 0;

                                artIdsToGenCosto.Clear();

                                foreach (var artProc2 in articulosAProcesarPorEmpresa)
                                {
                                    if (articulosAProcesarPorEmpresa.IndexOf(artProc2) >= rowNumber - 1)
                                    {
                                        artIdsToGenCosto.Add(artProc2.ArticuloID);
                                    }
                                }
                            }
                            else
                            {
                                totalMissingRows = totalMissingRows - limitRows;
                            }



                            string articulosIdsParaGenCosto = String.Join(",", artIdsToGenCosto.ToArray());



                            await OC.Database.ExecuteSqlRawAsync("EXEC dbo.[spInventGeneraArtHistoCompra] @p0,@p1,@p2", articulosIdsParaGenCosto, fechaDesde, artEmpre.EmpresaID);



                            artIdsToGenCosto.Clear();



                            if (totalMissingRows == 0)

                            {

                                break;

                            }

                        }

                    }

                    catch (Exception ex)

                    {

                        // Pending ids are cleared and the error propagates; earlier batches remain
                        // applied.
                        artIdsToGenCosto.Clear();

                        throw ex;

                    }



                }

            }
        }
        /// <summary>
        /// Batches of 100 ids for the context's current enterprise. Any failure clears the pending
        /// ids and returns normally, so later batches are not sent and the caller is not told.
        /// </summary>
        public void GenerarArtHistoCompra(List<ArticuloRecosteoResult> articulosAProcesar, DateTime fechaDesde)
        {
            if (articulosAProcesar == null || !articulosAProcesar.Any())
            {
                return;
            }
            int totalCount = articulosAProcesar.Count;

            int totalMissingRows = totalCount;
            int rowNumber = 0;

            int percentProgressInteger = 0;
            int limitRows = 100;
            List<string> artIdsToGenCosto = new List<string>();
            foreach (var artProc in articulosAProcesar)
            {
                rowNumber += 1;
                artIdsToGenCosto.Add(artProc.ArticuloID);
                percentProgressInteger = Convert.ToInt32(Math.Floor(Convert.ToDecimal(((decimal)rowNumber / (decimal)totalCount) * 100)));



                try
                {
                    if (rowNumber % limitRows == 0 || totalMissingRows < limitRows)
                    {
                        if (totalMissingRows < limitRows)
                        {
                            totalMissingRows = 0;
                            artIdsToGenCosto.Clear();
                            foreach (var artProc2 in articulosAProcesar)
                            {
                                if (articulosAProcesar.IndexOf(artProc2) >= rowNumber - 1)
                                {
                                    artIdsToGenCosto.Add(artProc2.ArticuloID);
                                }
                            }
                        }
                        else
                        {
                            totalMissingRows = totalMissingRows - limitRows;
                        }
                        string articulosIdsParaGenCosto = String.Join(",", artIdsToGenCosto.ToArray());
                        OC.Database.ExecuteSqlRaw("EXEC dbo.[spInventGeneraArtHistoCompra] @p0,@p1,@p2", articulosIdsParaGenCosto, fechaDesde, OC.CurrentTransactionEnterpriseID);
                        artIdsToGenCosto.Clear();
                        if (totalMissingRows == 0)
                        {
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                    artIdsToGenCosto.Clear();
                    return;
                }


            }

        }

        /// <summary>
        /// Static form that sends batches of 100 ids using the unit of work's current enterprise,
        /// and reports progress after each call. progress must not be null.
        /// </summary>
        public static async Task GenerarArtHistoCompraAsync(UnitOfWorkEF UoWEF, Action<string> progress, List<ArticuloRecosteoResult> articulosAProcesar, DateTime fechaDesde)
        {
            if (articulosAProcesar == null || !articulosAProcesar.Any())
            {
                return;
            }

            int totalCount = articulosAProcesar.Count;

            int totalMissingRows = totalCount;
            int rowNumber = 0;

            int percentProgressInteger = 0;
            int limitRows = 100;

            List<string> artIdsToGenCosto = new List<string>();

            foreach (var artProc in articulosAProcesar)
            {
                rowNumber += 1;
                artIdsToGenCosto.Add(artProc.ArticuloID);
                percentProgressInteger = Convert.ToInt32(Math.Floor(Convert.ToDecimal(((decimal)rowNumber / (decimal)totalCount) * 100)));

                try
                {
                    if (rowNumber % limitRows == 0 || totalMissingRows < limitRows)
                    {
                        if (totalMissingRows < limitRows)
                        {
                            totalMissingRows = 0;
                            artIdsToGenCosto.Clear();
                            foreach (var artProc2 in articulosAProcesar)
                            {
                                if (articulosAProcesar.IndexOf(artProc2) >= rowNumber - 1)
                                {
                                    artIdsToGenCosto.Add(artProc2.ArticuloID);
                                }
                            }
                        }
                        else
                        {
                            totalMissingRows = totalMissingRows - limitRows;
                        }

                        string articulosIdsParaGenCosto = String.Join(",", artIdsToGenCosto.ToArray());



                        await UoWEF.DC.Database.ExecuteSqlRawAsync("EXEC dbo.[spInventGeneraArtHistoCompra] @p0,@p1,@p2", articulosIdsParaGenCosto, fechaDesde, UoWEF.DC.CurrentTransactionEnterpriseID);

                        artIdsToGenCosto.Clear();
                        // The message carries the percentage of the row that triggered the call,
                        // for example 40 at row 100 of 250.
                        progress($"Espere..HistCompra {percentProgressInteger}% ");

                        if (totalMissingRows == 0)
                        {
                            break;
                        }
                    }
                }

                catch (Exception ex)
                {
                    artIdsToGenCosto.Clear();
                    throw ex;
                }
            }
        }


    }
}
