/*
 * Manages one delivery sheet (planientrega) and its detail rows on a shared EF context. Documents
 * are added or removed, the sheet totals and row order are recomputed, and saving moves each
 * document to a new workflow state. An instance holds the current sheet, the list of its documents
 * (DocsLista) and a per-row cache of client and city data (InstantaneaPlanientregadt); the add and
 * remove methods keep these three in step. Guardar saves the context and then folds each row's
 * order into the per-client delivery route master. ConvertirPedidoAFactura is separate from the
 * sheet: it clones an order into a sales invoice and saves it together with follow-up processes.
 */
using ERP.DAL.Core;
using ERP.Entities.Model;
using System.Linq;
using System.Linq.Expressions;
using ERP.Entities;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using TrackDocument;
using System.Threading.Tasks;
using ERP.Core;
using ERP.Constants;
using ERP.DAL.Repositories;
using Microsoft.EntityFrameworkCore;
using Lote = ERP.Entities.Lote;
using ERP.Core.BaseTableValidators;
using ERP.Core.Documents.Clone;
using ERP.Core.WorkFlow;
using ERP.Sales;
using ERP.Core.DatosExtra;
using FactusHelper;
using Fennetix.Common.Data.Core.Repositories;
using ERP.DAL.Repositories.EF;

namespace Pritetra.WelneDor.CEDI
{
    public class Despachos
    {
        #region Propiedades
        /// <summary>
        /// Documents of the current sheet's rows. OrdenarPlanillaConCiudadRutaEntrega joins against
        /// this list, so a row whose document is missing here drops to the end of the order.
        /// </summary>
        public List<ERP.Entities.documento> DocsLista { get; set; }
        public planientrega planientregaActual { get; set; }
        /// <summary>
        /// Collects the route rows that ActualizarRutaEntrega creates in this instance; existing
        /// routes whose average changed are not added here.
        /// </summary>
        private List<rutaentrega> RutaentregaActualizadaList { get; set; } = new List<rutaentrega>();
        /// <summary>
        /// Per-row cache keyed by documentID. It is filled by the add methods or
        /// CargarInstantaneaPlanilla, and GuardarOrdenRutaEntrega reads its route order.
        /// </summary>
        public List<CachePlanilla> InstantaneaPlanientregadt { get; set; }
        public ERPContext DC;
        private UnitOfWorkEF UoW;
        /// <summary>
        /// Creates another unit of work. AgregarClienteARutaMaestra saves through the context of
        /// that unit rather than through DC.
        /// </summary>
        private Func<UnitOfWorkEF> DelegateCreateUoW;
        /// <summary>
        /// Supplies the default invoice document types that ConvertirPedidoAFactura uses.
        /// </summary>
        private LogisticsDistributionCenterSettings ParametrosCEDI;
        #endregion
        #region Calculos
        /// <summary>
        /// Weight above the vehicle capacity, or 0 when the load fits. For example, capacity 1000
        /// and pesofacturas 1200 give 200, while 900 gives 0. It reads the stored sheet total, so
        /// it is current only after CalculoVertical has run.
        /// </summary>
        public decimal PesoSobrepasado
        {
            get
            {
                decimal sobrante = (decimal)CapaciCargaVehiculo - TotalPesoFacturas;
                if (sobrante < 0) return Math.Abs(sobrante);
                return 0;
            }
        }

        #endregion

        /// <summary>
        /// Starts with no current sheet, so CrearPlanilla or an assignment to planientregaActual
        /// must come before any sheet method.
        /// </summary>
        public Despachos(UnitOfWorkEF UoW,Func<UnitOfWorkEF> delegateCreateUoW)
        {
            this.InitializeUoW(UoW, delegateCreateUoW);
            this.DocsLista = new List<ERP.Entities.documento>();
            this.InstantaneaPlanientregadt = new List<CachePlanilla>();
        }


        /// <summary>
        /// Wraps an existing sheet and fills DocsLista from its rows' documento navigations. The
        /// cache stays empty until CargarInstantaneaPlanilla is called.
        /// </summary>
        public Despachos(UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW, planientrega planientrega)
        {
            this.InitializeUoW(UoW, delegateCreateUoW);
            this.planientregaActual = planientrega;
            this.DocsLista = planientregaActual.planientregadts.Select(it=>it.documento).ToList();
            this.InstantaneaPlanientregadt = new List<CachePlanilla>();
        }

        /// <summary>
        /// DC is taken from the given unit of work, so repository calls on UoW and direct DC
        /// queries share the same context and change tracker.
        /// </summary>
        private void InitializeUoW(UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW)
        {
            this.UoW = UoW;
            this.DC = UoW.DC;
            this.DelegateCreateUoW = delegateCreateUoW;
            this.ParametrosCEDI = new LogisticsDistributionCenterSettings(UoW, (Dictionary<string, string>)null, false);
        }


        #region Metodos

        /// <summary>
        /// Crea una nuevo registro de planilla, que después debe pasar a la colección
        /// de la tabla de planillas y guardar.
        /// </summary>
        public planientrega CrearPlanilla(string tipoplanilla=null)
        {
            // A null type falls back to the billing sheet type; the new sheet starts open and
            // dated now.
            if (tipoplanilla==null) tipoplanilla = TipoPlaniEntrega.Facturacion.Codigo;
            var planientregaNew = new ERP.Entities.planientrega();
            planientregaNew.tipo = tipoplanilla;
            planientregaNew.fecha = DateTime.Now;
            planientregaNew.estado = EstadosPlaniEntrega.Abierta.Codigo;
            // Adding the sheet to DC marks it as Added, and Guardar checks that state to decide
            // whether a stored flow record can exist yet.
            DC.planientrega.Add(planientregaNew);
            planientregaActual = planientregaNew;
            var planiEntregaEstado = DC.Entry(planientregaActual).State;
            return planientregaNew;
        }

        /// <summary>
        /// Applies workflow changes for every row and saves everything with one SaveChanges, then
        /// updates the route master. Any failure before or during the save is rethrown as
        /// ApplicationException with the original as inner exception.
        /// </summary>
        public void Guardar()
        {
            try
            {
                // Any row whose document has legaliza1 set has both legaliza1 and fechaentrega
                // cleared before the state changes below.
                foreach (var planiDt in planientregaActual.planientregadts)
                {
                    if (!string.IsNullOrEmpty(planiDt.documento.legaliza1))
                    {
                        planiDt.documento.legaliza1 = null;
                        planiDt.documento.fechaentrega = null;
                    }
                }
                // On a voided sheet, only invoices, debit notes and acta documents are reset;
                // documents of any other class keep their state.
                if (planientregaActual.estado == EstadosPlaniEntrega.Anulada.Codigo)
                {
                    foreach (var planidt in planientregaActual.planientregadts)
                    {
                        var docClasecod = planidt.documento.tipodoc.clasedoc;
                        if (docClasecod == ClasesComprobante.FacturaDeVenta.Codigo || docClasecod == ClasesComprobante.NotaDebitoVenta.Codigo)
                        {
                            // Invoices and debit notes go back to the PorEnviar workflow state so
                            // they can be put on another sheet.
                            WorkFlowHelper.ChangeStatusDocument(DC, planidt.documento, EstadoDocumento.PorEnviar, DC.CurrentUser, null,
                                DC.GetDateTimeWithElapsedTime(-1));
                        }
                        else if (planidt.documento.tipodoc.clasedoc == ClasesComprobante.Acta.Codigo)
                        {
                            // Acta documents skip the workflow helper; their flow state is cleared
                            // and estado is set to 0 directly.
                            planidt.documento.estadofludoc = null;
                            planidt.documento.estado = 0;
                        }
                    }
                }
                else
                {
                    foreach (var planiDt in planientregaActual.planientregadts)
                    {
                        // The trace text reads the carrier and vehicle of the sheet. When the
                        // carrier is null this line throws, and the throw ends up wrapped as the
                        // save error.
                        string traza = $"Transportador: {planientregaActual.transportador.id} - {NombreTransportador}, Vehiculo: {PlacaVehiculo}";                        
                        // Documents not yet routed are linked to this sheet and moved to Rutado.
                        // The flow record returned by the helper is tied to this row and sheet and
                        // gets the trace as its note.
                        if (planiDt.documento.estadofludoc != EstadosFludoc.EnRutado.Codigo)
                        {
                            planiDt.documento.planientrega = planientregaActual;
                            ERP.Entities.flujodoc DocFlujo = WorkFlowHelper.ChangeStatusDocument(DC, planiDt.documento, EstadoDocumento.Rutado, DC.CurrentUser, null, 
                                DC.GetDateTimeWithElapsedTime(-1));
                            DocFlujo.planientregadt = planiDt;
                            DocFlujo.planientrega = planientregaActual;
                            DocFlujo.observac = traza;
                        }
                        else
                        {
                            // Already routed documents only get their note refreshed. For a sheet
                            // still in the Added state the query is skipped, because such a sheet
                            // has no stored flow rows to match.
                            if (DC.Entry(planientregaActual).State != EntityState.Added)
                            {
                                var flujodoc = DC.flujodoc.Where(fl => fl.documentID == planiDt.documentID && fl.planientregaID == planientregaActual.id).FirstOrDefault();
                                if (flujodoc != null) flujodoc.observac = traza;
                            }
                        }                        
                    }
                }
                DC.SaveChanges();
            }
            catch (Exception e)
            {
                throw new ApplicationException("Error grabando planilla", e);
            }
            // Runs after the save and outside the try, so route-master failures surface with their
            // own message and the sheet changes are already saved.
            ActualizarRutaEntrega();
        }

        /// <summary>
        /// Voiding goes through Guardar, so the voided branch runs and ActualizarRutaEntrega still
        /// processes the sheet's rows.
        /// </summary>
        public void AnularPlanilla()
        {
            planientregaActual.estado = EstadosPlaniEntrega.Anulada.Codigo;
            Guardar();
        }

        /// <summary>
        /// Only assigns the state in memory when it differs; nothing is saved here, so the caller
        /// must save the context that tracks the sheet.
        /// </summary>
        public static void CambiarEstadoPlanilla(ERPContext OC, planientrega planilla, string estado)
        {
            if (planilla.estado!= estado)
            {
                planilla.estado = estado;                
            }
        }

        /// <summary>
        /// Row orders continue after the current maximum. With a maximum of 3 and ids [10, 11], the
        /// rows get 4 and 5. An id that is already on the sheet still uses up its number, which
        /// leaves a gap. Totals are recomputed once at the end instead of once per document.
        /// </summary>
        public void AgregarDocumentosAPlanilla(List<int> docsID)
        {
            decimal ordenActual = 0;
            if (planientregaActual.planientregadts.Any())
            {
                ordenActual = planientregaActual.planientregadts.Max(t => t.orden);
            }
            foreach (var docID in docsID)
            {
                ordenActual++;
                var doc = DC.documento.SingleOrDefault(d => d.id == docID);
                AgregarDocumentoAPlanilla(doc, ordenActual,false);
            }
            this.CalculoVertical();
        }

        /// <summary>
        /// Adds one document as a new row and returns false, with no other change, when the
        /// document is already on the sheet.
        /// </summary>
        public bool AgregarDocumentoAPlanilla(ERP.Entities.documento doc, decimal? ordensugerido = null,bool Totalizar=true)
        {
            int incremento = 1;
            if (!this.planientregaActual.planientregadts.Any(d => d.documentID == doc.id))
            {
                // Without a suggested order, the row goes after the current maximum. An empty
                // sheet gives 1; orders 2 and 7 give 8.
                if (ordensugerido == null)
                {
                    ordensugerido = 0;
                    if (this.planientregaActual.planientregadts.Any())
                    {
                        ordensugerido = (decimal)this.planientregaActual.planientregadts.Max(t => t.orden);
                    }
                    ordensugerido = ordensugerido + incremento;
                }
                ERP.Entities.planientregadt planiDtnew = new ERP.Entities.planientregadt();
                // The order is stored as an int, so a fractional suggestion such as 4.6 is
                // truncated to 4.
                planiDtnew.orden = (int)ordensugerido;
                planiDtnew.documentID = doc.id;
                planiDtnew.documento = doc;
                planiDtnew.vrtotaldoc = doc.vrtotal;
                planiDtnew.pesodoc = doc.peso ?? 0;
                // The row is added to the sheet's collection and also registered in the
                // repository, so it is inserted on the next save.
                planientregaActual.planientregadts.Add(planiDtnew);
                UoW.planientregadtRepo.Add(planiDtnew);
                var estado = DC.Entry(planiDtnew).State;
                // DocsLista is extended only when the document is missing from it; the document is
                // fetched again from DC by id.
                if (!this.DocsLista.Any(f => f.id == planiDtnew.documentID))
                {
                    var docsrela = DC.documento.SingleOrDefault(d => d.id == planiDtnew.documentID);
                    this.DocsLista.Add(docsrela);
                }
                // The cached route order starts as the row order; CargarInstantaneaPlanilla
                // instead takes it from the stored route.
                CachePlanilla cacheplanidt = new CachePlanilla()
                {
                    ordenrutaentregacliente = (int)ordensugerido,
                    documentID = planiDtnew.documentID,
                    terceroID = planiDtnew.documento.terceroID1,
                    nomtercero = planiDtnew.documento.tercero.nombrecompleto,
                    ciudadID = planiDtnew.documento.tercero.ciudad != null ? planiDtnew.documento.tercero.ciudad.codigo : null,
                    nomciudad = planiDtnew.documento.tercero.ciudad != null ? planiDtnew.documento.tercero.ciudad.nombre : null,
                    posicionCiudad = planiDtnew.documento.tercero.ciudadID != null ? planiDtnew.documento.tercero.ciudad.posicion : 0
                };
                this.InstantaneaPlanientregadt.Add(cacheplanidt);
            }
            else
            {
                return false;
            }
            // Callers that add many rows pass false and run CalculoVertical once afterwards.
            if (Totalizar)
            {
                this.CalculoVertical();
            }
            return true;
        }

        /// <summary>
        /// Looks a document up by type and number. It returns false when the document is already on
        /// some sheet (only if validation is requested) or on this sheet, and throws
        /// DocumentoNoEncontradoException when no document matches.
        /// </summary>
        public bool AgregarDocumentoAPlanilla(String tipo, String numero, bool validarSiYaEstaPlanillado)
        {
            // Stored numbers are 10 characters wide, so "123" is searched as "0000000123".
            string numerointerno = numero.PadLeft(10, '0');
            ERP.Entities.documento doc = null;
            try
            {
                if (validarSiYaEstaPlanillado)
                {
                    // DocumentoEstaPlanillado pads the number itself, so the raw number is passed
                    // here.
                    int planiID = DocumentoEstaPlanillado(tipo, numero);
                    if (planiID != 0)
                    {
                        return false;
                    }
                }
                doc = DC.documento.Where(d => d.tipo == tipo && d.numero == numerointerno).FirstOrDefault();
            }
            catch (Exception e)
            {
                throw new ApplicationException("Error buscando documento", e);
            }
            if (doc == null)
            {
                throw new DocumentoNoEncontradoException(String.Format("Documento {0}-{1} no encontrado", tipo, numero));
            }
            else
            {
                if (this.planientregaActual.planientregadts.Any(d => d.documentID == doc.id)) return false;
                // A null order appends the row after the current maximum and recomputes the
                // totals.
                this.AgregarDocumentoAPlanilla(doc, null);
                return true;
            }
        }

        /// <summary>
        /// Detaches the document from the sheet, moves it back to PorEnviar and removes the row
        /// from both the collection and the repository. Failures are rethrown as
        /// ApplicationException.
        /// </summary>
        public void QuitarPlanientregadt(planientregadt planidt, bool Totalizar=true)
        {
            try
            {
                planidt.documento.planientrega = null;
                this.planientregaActual.planientregadts.Remove(planidt);
                WorkFlowHelper.ChangeStatusDocument(DC, planidt.documento, EstadoDocumento.PorEnviar, DC.CurrentUser, null, 
                    DC.GetDateTimeWithElapsedTime(-1));
                UoW.planientregadtRepo.Remove(planidt);
                // With totals on, the remaining rows are also renumbered from 1, so removing order
                // 2 of 1,2,3 leaves 1,2.
                if (Totalizar)
                {
                    this.CalculoVertical();
                    this.OrdenarNormalPlanilla();
                }
                // The cache entry is removed only when the document was found in DocsLista.
                var docEnCache = DocsLista.SingleOrDefault(docl => docl.id == planidt.documentID);
                if (docEnCache != null)
                {
                    DocsLista.Remove(docEnCache);
                    var planidtCacheEliminar = InstantaneaPlanientregadt.SingleOrDefault(dcat => dcat.documentID == planidt.documentID);                   
                    if (planidtCacheEliminar != null)
                    {
                        InstantaneaPlanientregadt.Remove(planidtCacheEliminar);
                    }

                }
            }
            catch (Exception e)
            {
                throw new ApplicationException("Error quitando item de planilla", e);
            }
        }

        /// <summary>
        /// Removes every row with totals off and recomputes once at the end, which leaves the sheet
        /// counts at 0.
        /// </summary>
        public void LimpiarPlanilla()
        {
            // Iterates over a copy, because QuitarPlanientregadt removes rows from the collection
            // being looped.
            foreach (var planiDt in this.planientregaActual.planientregadts.ToList())
            {
                this.QuitarPlanientregadt(planiDt,false);
            }
            this.CalculoVertical();
        }

        #region Calculos

        /// <summary>
        /// Recomputes the sheet's box count, row count, weight and value from its rows, which every
        /// total property then reads.
        /// </summary>
        private void CalculoVertical()
        {
            decimal sumaCantidad = 0;
            int numCant = 0;
            decimal suma = 0;
            decimal sumaValor = 0;
            foreach (var planidt in this.planientregaActual.planientregadts)
            {
                // Boxes are totalcajas plus totalvarios of each document, with a null value
                // counting as 0.
                sumaCantidad += planidt.documento.totalcajas.GetValueOrDefault(0) + planidt.documento.totalvarios.GetValueOrDefault(0);
                numCant++;
                suma += planidt.pesodoc;
                sumaValor += planidt.vrtotaldoc;
            }
            // Convert.ToInt32 and Decimal.Round both round halves to even, so a weight of 12.5 is
            // stored as 12 and 13.5 as 14.
            this.planientregaActual.ncajastotal = Convert.ToInt32(sumaCantidad);
            this.planientregaActual.numfacturas = numCant;
            this.planientregaActual.pesofacturas = Decimal.Round(suma,0);
            this.planientregaActual.vrtotalfacturas = Decimal.Round(sumaValor, 0);
        }

        #endregion

        #region Ordenacion

        /// <summary>
        /// Renumbers the rows 1..n in their current order, so orders 2, 5, 9 become 1, 2, 3. Ties
        /// keep their collection order.
        /// </summary>
        public void OrdenarNormalPlanilla()
        {
            try
            {
                var planidtordenada = this.planientregaActual.planientregadts.OrderBy(planidt => planidt.orden)
                                            .Select(planidt => new { planidt, planidt.documentID, planidt.orden })
                                            .ToList();
                {
                    decimal ordenconsec = 0;
                    foreach (var planidt in planidtordenada)
                    {
                        ordenconsec++;
                        // Only rows whose number actually changes are written, which avoids
                        // marking unchanged rows as modified.
                        if (ordenconsec!= planidt.orden)
                        {
                            planidt.planidt.orden = (int)ordenconsec;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new ApplicationException("Error realizando ordenación final de la lista de facturas para la planilla", e);
            }
        }

        /// <summary>
        /// Orders the rows by the position of the client's city and then by the client's stored
        /// route order. Rows that cannot be matched follow in collection order. Throws when
        /// DocsLista is null.
        /// </summary>
        public void OrdenarPlanillaConCiudadRutaEntrega()
        {
            if (this.DocsLista == null)
            {
                throw new ApplicationException("No se especificó una lista de facturas para realizar la ordenación");
            }
            try
            {
                List<planientregadt> planientregadetOrdenadaRuta;
                // Cities and routes are loaded into memory first, so the joins below run in memory
                // on these lists.
                var ciudadlist = DC.ciudad
                    .Select(c => new
                    {
                        codigo = c.codigo,
                        posicion = c.posicion

                    }).ToList();
                var rutalist = DC.rutaentrega
                    .Select(p => new
                    {
                        clienteID = p.clienteID,
                        orden = p.orden
                    })
                    .ToList();
                // All three joins are inner joins: a row is ranked only if its document is in
                // DocsLista, its client's city is in ciudad and its client has a route. For
                // example, client B (city position 1) ranks before client A (city position 2)
                // whatever their route orders, and a client with no route goes last.
                planientregadetOrdenadaRuta = planientregaActual.planientregadts.Join(DocsLista, planidt => planidt.documentID, d => d.id, (planidt, d) => new { planidt = planidt, d = d })
                                                .Join(ciudadlist, a => a.d.tercero.ciudadID, ciu => ciu.codigo, (a, ciu) => new { a = a, ciu = ciu })
                                                .Join(rutalist, a => a.a.d.terceroID1, rut => rut.clienteID, (a, rut) => new { a, rut })
                                                .OrderBy(a => a.a.ciu.posicion)
                                                .ThenBy(a => a.rut.orden)
                                                .Select(a => a.a.a.planidt)
                                                .ToList();
                // The reset is skipped when no row matched, but the loop below renumbers every row
                // anyway.
                if (planientregadetOrdenadaRuta.Any())
                {
                    foreach (var planidt in this.planientregaActual.planientregadts)
                    {
                        planidt.orden = 0;
                    }
                }

                int ordenfinal = 0;
                foreach (var planidt in planientregadetOrdenadaRuta)
                {
                    ordenfinal++;
                    planidt.orden = ordenfinal;
                }

                // Unranked rows are numbered after the ranked ones, keeping their collection
                // order.
                foreach (var planidt in this.planientregaActual.planientregadts.Where(t => !planientregadetOrdenadaRuta.Contains(t)).ToList())
                {
                    ordenfinal++;
                    planidt.orden = ordenfinal;
                }
            }
            catch (Exception e)
            {
                throw new ApplicationException("Error ordenando la colección de facturas para la planilla", e);
            }
        }

        #endregion

        #region Rutaentrega
        /// <summary>
        /// Route master rows, loaded from DC the first time ActualizarRutaEntrega runs and kept for
        /// the life of this instance.
        /// </summary>
        private List<rutaentrega> RutaentregaList { get; set; }
        /// <summary>
        /// For each row, updates the client's route order as the mean of all orders seen so far and
        /// raises its sheet count by one. A client without a route gets a new one with the row's
        /// order. Every call counts each row again.
        /// </summary>
        public void ActualizarRutaEntrega()
        {
            if (RutaentregaList==null)
            {
                RutaentregaList = DC.rutaentrega.ToList();
            }
            foreach (var planiDt in this.planientregaActual.planientregadts)
            {
                int cantPlanillasNuevas = 1;
                var clienteID = planiDt.documento.terceroID1;
                decimal ordennuevo = planiDt.orden;
                // SingleOrDefault throws when a client has more than one route row.
                var rteCapturada = RutaentregaList.SingleOrDefault(ct => ct.clienteID == clienteID);
                if (rteCapturada!=null)
                {
                    // Running average example: order 4 over 3 sheets and a new row order of 8 give
                    // sum 12, count 4 and order (12 + 8) / 4 = 5, rounded to 10 decimals.
                    decimal ordensum = rteCapturada.orden * rteCapturada.planillas;
                    rteCapturada.planillas = rteCapturada.planillas + cantPlanillasNuevas;
                    ordennuevo = decimal.Round((ordensum + planiDt.orden) / rteCapturada.planillas, 10);
                    rteCapturada.orden = ordennuevo;
                }
                else
                {
                    // New routes go into DC for saving and into the cached list, so a second row
                    // for the same client in this loop updates this route instead of adding
                    // another.
                    var rte = new rutaentrega()
                    {
                        orden = ordennuevo,
                        clienteID = clienteID,
                        planillas = cantPlanillasNuevas,
                        fcrea = DateTime.Now
                    };
                    DC.rutaentrega.Add(rte);
                    this.RutaentregaList.Add(rte);
                    RutaentregaActualizadaList.Add(rte);
                }
            }
            try
            {
                DC.SaveChanges();
            }
            catch (Exception e)
            {
                throw new ApplicationException("Error actualizando maestro de rutas de entrega", e);
            }
        }

        /// <summary>
        /// Writes each row's cached route order straight to the client's rutaentrega row with SQL.
        /// This bypasses the change tracker, so tracked route entities, such as those in
        /// RutaentregaList, keep their old order in memory.
        /// </summary>
        public void GuardarOrdenRutaEntrega()
        {
            foreach (var planiDt in this.planientregaActual.planientregadts)
            {
                CachePlanilla cplan = InstantaneaPlanientregadt.SingleOrDefault(ct => ct.documentID == planiDt.documentID);
                var clienteID = planiDt.documento.terceroID1;
                var orden = cplan.ordenrutaentregacliente;
                // The placeholders become database parameters: {0} is the client id and {1} the
                // order.
                DC.Database.ExecuteSqlRaw("UPDATE dbo.rutaentrega SET orden={1} WHERE clienteID={0} ", clienteID, orden);
            }
        }

        #endregion

        /// <summary>
        /// Swaps the orders of the two rows. MoverPosicionAbajo does the same swap, so the
        /// direction depends only on which rows the caller passes.
        /// </summary>
        public void MoverPosicionArriba(planientregadt row1,planientregadt row2)
        {
            var ordenrow1 = row1.orden;
            var ordenrow2 = row2.orden;
            row1.orden = Convert.ToInt32(ordenrow2);
            row2.orden = Convert.ToInt32(ordenrow1);
        }

        public void MoverPosicionAbajo(planientregadt row1, planientregadt row2)
        {
            var ordenrow1 = row1.orden;
            var ordenrow2 = row2.orden;
            row1.orden = Convert.ToInt32(ordenrow2);
            row2.orden = Convert.ToInt32(ordenrow1);
        }
       
        /// <summary>
        /// Variant of adding a row that weighs invoices and debit notes from their item lines
        /// instead of the document weight, and does not register the row in the repository.
        /// </summary>
        private void AgregarDocumentoAPlanilla_Old(ERP.Entities.documento doc, decimal ordensugerido)
        {
            ERP.Entities.planientregadt planiDtnew = new ERP.Entities.planientregadt();
            planiDtnew.orden = Convert.ToInt32(ordensugerido);
            planiDtnew.documentID = doc.id;
            planiDtnew.vrtotaldoc = doc.vrtotal;
            if (doc.tipodoc.clasedoc == ClasesComprobante.FacturaDeVenta.Codigo || doc.tipodoc.clasedoc == ClasesComprobante.NotaDebitoVenta.Codigo)
            {
                // Weight is the sum of article weight times quantity over the document's items.
                // For example, 2 × 3 plus 1.5 × 4 gives 12. The nullable cast makes an item-less
                // document weigh 0 instead of throwing.
                planiDtnew.pesodoc = (from it in DC.itart
                                      join ax in DC.articulo on it.articuloID equals ax.codigo
                                      where it.documentID == doc.id
                                      select new { ax.peso, it.cantidad }).Sum(itg => (decimal?)(itg.peso * itg.cantidad)) ?? 0;
            }
            else
            {
                planiDtnew.pesodoc = doc.peso ?? 0;
            }
            
            this.planientregaActual.planientregadts.Add(planiDtnew);
            if (!this.DocsLista.Any(f => f.id == planiDtnew.documentID))
            {                
                var docsrela = DC.documento.SingleOrDefault(d => d.id == planiDtnew.documentID);
                this.DocsLista.Add(docsrela);
            }
            CachePlanilla cacheplanidt = new CachePlanilla()
            {
                ordenrutaentregacliente = ordensugerido,
                documentID = planiDtnew.documentID,
                terceroID = planiDtnew.documento.terceroID1,
                nomtercero = planiDtnew.documento.tercero.nombrecompleto,
                ciudadID = planiDtnew.documento.tercero.ciudad != null ? planiDtnew.documento.tercero.ciudad.codigo : null,
                nomciudad = planiDtnew.documento.tercero.ciudad != null ? planiDtnew.documento.tercero.ciudad.nombre : null,
                posicionCiudad = planiDtnew.documento.tercero.ciudadID  != null ? planiDtnew.documento.tercero.ciudad.posicion : 0
            };
            this.InstantaneaPlanientregadt.Add(cacheplanidt);
        }

        /// <summary>
        /// Returns the sheet id of the first document with this type and padded number that is on a
        /// sheet, or 0 when there is none. Callers treat 0 as "not on a sheet".
        /// </summary>
        public int DocumentoEstaPlanillado(String tipo, String numero)
        {
            var numerointerno = numero.PadLeft(10, '0');
            try
            {
                var openDocWithPlaniEntrega = DC.documento.Where(d => d.tipo == tipo && d.numero == numerointerno && d.planientregaID != null)
                    .Select(d => new { d.id, d.planientregaID })
                    .FirstOrDefault();
                if (openDocWithPlaniEntrega != null)
                {
                    return openDocWithPlaniEntrega.planientregaID.Value; //si es encontrado retorna el id de la planilla
                }
            }
            catch (Exception e)
            {
                throw new ApplicationException("Error buscando documento planillado", e);
            }
            return 0;
        }

        /// <summary>
        /// Adds a client to the route master right after the clients of its city. It does nothing
        /// for sheets that are not of the billing type, for the carrier id tested below, or when
        /// the client already has a route.
        /// </summary>
        public void AgregarClienteARutaMaestra(String clientenuevorutaentregaID, string ciudadID)
        {
            if (this.planientregaActual.tipo != TipoPlaniEntrega.Facturacion.Codigo) return;
            if (this.planientregaActual.transportaID == "999888") return;            
            if (DC.rutaentrega.Any(rut => rut.clienteID == clientenuevorutaentregaID)) return;
            // The route is saved through a context from the delegate's own unit of work, and that
            // context is disposed here.
            using (var UoWTarea = this.DelegateCreateUoW())
            {
                using var tareaDC = UoWTarea.DC;
                try
                {
                    // The new order is the highest route order among clients of the same city plus
                    // 1, so 7.5 gives 8.5 and a city with no routes gives 1. Max runs in memory on
                    // the nullable values, so an empty list yields null instead of throwing.
                    var Ordeninsertar = tareaDC.rutaentrega.Join(tareaDC.tercero, rut => rut.clienteID, ter => ter.id, (rut, ter) => new { rut, ter })
                        .Where(a => a.ter.ciudadID == ciudadID).Select(a => a.rut.orden).ToList()
                        .Max(ordenins => (Decimal?)ordenins);

                    ERP.Entities.rutaentrega rte = new ERP.Entities.rutaentrega();
                    rte.orden = (Ordeninsertar ?? 0) + 1;
                    rte.clienteID = clientenuevorutaentregaID;
                    rte.fcrea = DateTime.Now;
                    rte.planillas = 1;
                    tareaDC.rutaentrega.Add(rte);
                    tareaDC.SaveChanges();
                }
                catch (Exception)
                {
                    throw new ApplicationException("Error guardando nueva ruta de entrega");
                }
            }
        }

        /// <summary>
        /// A null sheet or carrier surfaces as ApplicationException instead of a null reference
        /// error; the plate and capacity properties below follow the same rule.
        /// </summary>
        public string NombreTransportador
        {
            get
            {
                try
                {
                    return this.planientregaActual.transportador.nombrecompleto;
                }
                catch (Exception e)
                {
                    throw new ApplicationException("Error obteniendo el nombre del tercero transportador", e);
                }
            }
        }

        public string PlacaVehiculo
        {
            get
            {
                try
                {
                    return this.planientregaActual.vehiculo.placa;
                }
                catch (Exception e)
                {
                    throw new ApplicationException("Error obteniendo la placa del vehículo", e);
                }
            }
        }

        public int CapaciCargaVehiculo
        {
            get
            {
                try
                {
                    return this.planientregaActual.vehiculo.capacicarga;
                }
                catch (Exception e)
                {
                    throw new ApplicationException("Error obteniendo capacidad de carga del vehículo", e);
                }
            }
        }

        /// <summary>
        /// This and the next three properties return the stored sheet totals, as last set by
        /// CalculoVertical or loaded with the sheet.
        /// </summary>
        public int NumFacturasPlanilla
        {
            get
            {
                return this.planientregaActual.numfacturas;
            }
        }

        public decimal VrTotalFacturas
        {
            get
            {
                return this.planientregaActual.vrtotalfacturas;
            }
        }

        public decimal TotalPesoFacturas
        {
            get
            {
                return this.planientregaActual.pesofacturas;
            }
        }

        public int TotalCajasPlanilla
        {
            get
            {
                return this.planientregaActual.ncajastotal;
            }
        }

        /// <summary>
        /// Rebuilds DocsLista from the rows' documento navigations, for use after rows change
        /// outside this class.
        /// </summary>
        public void CargarDocsRela()
        {
            this.DocsLista = this.planientregaActual.planientregadts.Select(it => it.documento).ToList();
        }

        /// <summary>
        /// Replaces the cache. With a null list it stays empty; otherwise each row gets client and
        /// city data from its navigations, and its route order comes from the stored route master.
        /// </summary>
        public void CargarInstantaneaPlanilla(List<planientregadt> listaOrigen = null)
        {
            InstantaneaPlanientregadt = new List<CachePlanilla>();
            if (listaOrigen != null)
            {
                var PlanientregaIns = listaOrigen
                .Select(inf => new
                {
                    inf = inf,
                    ciud = inf.documento.tercero.ciudad
                })
                .Select(a => new CachePlanilla()
                {
                    documentID = a.inf.documentID,
                    terceroID = a.inf.documento.terceroID1,
                    nomtercero = a.inf.documento.tercero.nombrecompleto,
                    ciudadID = a.ciud != null ? a.ciud.codigo : null,
                    nomciudad = a.ciud != null ? a.ciud.nombre : null,
                    posicionCiudad = a.ciud != null ? a.ciud.posicion : 0
                })
                .ToList();
                var rutaBD = DC.rutaentrega.Select(t => new { clienteID = t.clienteID, orden = t.orden }).ToList();
               
                foreach (var dt in PlanientregaIns)
                {
                    // A client without a route gets order 0, and SingleOrDefault throws when a
                    // client has more than one route row.
                    var ordennuevo = rutaBD.Where(rte => rte.clienteID == dt.terceroID).Select(rte => rte.orden).SingleOrDefault();
                    dt.ordenrutaentregacliente = ordennuevo;
                }
                
                InstantaneaPlanientregadt.AddRange(PlanientregaIns);
            }   
        }

        /// <summary>
        /// Returns false only when the id belongs to a voided sheet; an unknown id counts as
        /// editable.
        /// </summary>
        public static bool EsValidaPlanillaParaEditar(ERPContext OC,int planillaID)
        {
            return !OC.planientrega.Where(pla => pla.id == planillaID && pla.estado == EstadosPlaniEntrega.Anulada.Codigo).Any();
        }

        /// <summary>
        /// Convierte un pedido (documento) a una factura aplicando los ajustes necesarios en el proceso
        /// </summary>
        /// <param name="pedidoID">el id del documento que se empleara la conversión</param>
        /// <returns>la factura creada</returns>
        public async Task<ERP.Entities.documento> ConvertirPedidoAFactura(int pedidoID,bool EstadoCotizacion, ConfiguracionComandoSQL taskCommandParam=null)
        {
            // If the order already has a live sales invoice linked through docrela1ID, that
            // invoice is returned and nothing new is created, so repeated calls produce one
            // invoice per order.
            bool yaTieneDocumentoRelacionado = false;
            ERP.Entities.documento docClonado;
            try
            {
                // SingleOrDefault makes two live invoices for the same order an error, which is
                // rethrown with the order id.
                docClonado = DC.documento.Where(d => d.anulado == false && d.docrela1ID == pedidoID && d.id != pedidoID && d.tipodoc.clasedoc == ClasesComprobante.FacturaDeVenta.Codigo).SingleOrDefault();
                yaTieneDocumentoRelacionado = docClonado != null;
            }
            catch (Exception e)
            {
                throw new ApplicationException(String.Format("Error consultando si el documento ya tiene una factura. Id.pedido {0}", pedidoID),e);
            }
            if (yaTieneDocumentoRelacionado)
            {
                return docClonado;
            }
            try
            {
                // Syncs the tracker with edits to tracked entities before the queries and the
                // clone below.
                DC.ChangeTracker.DetectChanges();
                string tipdocfvID = null;
                // Quotations and orders use separate default invoice types from the CEDI settings,
                // and a missing setting stops the conversion.
                if (EstadoCotizacion)
                {
                    tipdocfvID = ParametrosCEDI.Tipodocpredetcotizaafactura.Value;
                    if (string.IsNullOrEmpty(tipdocfvID))
                    {
                        throw new ApplicationException("No se ha definido un tipo de documento predeterminado para la conversión de cotización a factura. Configúrelo en parametros CEDI");
                    }
                }
                else
                {
                    tipdocfvID = ParametrosCEDI.Tipodocpredetpediafactura.Value;
                    if (string.IsNullOrEmpty(tipdocfvID))
                    {
                        throw new ApplicationException("No se ha definido un tipo de documento predeterminado para la conversión de pedido a factura. Configúrelo en parametros CEDI");
                    }
                }
                // The configured code must belong to a document type of the sales-invoice class.
                var TipoDocFV = DC.tipodoc
                    .Where(td => td.clasedoc == ClasesComprobante.FacturaDeVenta.Codigo && td.codigo == tipdocfvID)
                    .FirstOrDefault();
                if (TipoDocFV == null)
                {
                    throw new ApplicationException($"No se encontró la factura de venta '{tipdocfvID}' en la base de datos ");
                }
                // Primero Cargar el documento y realizar las actividades de ClonAsync que requieren consultar la base de datos, para evitar el error de concurrencia en DC
                var Pedido = await UoW.DocumentoRepo.GetWithDetailsAsync(pedidoID, true, detpagos:true,separados:true,flujodocs:true);
                int RelacionarPedidoDocAFactura = Pedido.id;

                // The clone copies dates, flow records and payment lines and keeps the number; the
                // lines below then overwrite the type, number, dates and log fields for the
                // invoice.
                var result = DocumentCloneHelper.GetClonedDocument(Pedido, 
                    UoW, 
                    copiarFlujoDocs:true, 
                    limpiarLogFechasUsuariosEstadosYFlujo:true,
                    copiarFechas: true,
                    limpiarFechaCreaPktDetalle: false,
                    borrarNumeroDoc: false, 
                    copiarMediosPago: true
                    );
                docClonado = result.DocClonado;
                UoW.DocumentoRepo.Add(docClonado);
                docClonado.tipo = TipoDocFV.codigo;
                // The number is the invoice type's consec padded to 10 digits, so consec 57
                // becomes "0000000057".
                docClonado.numero = TipoDocFV.consec.ToString().PadLeft(10, '0');
                docClonado.docrela1ID = RelacionarPedidoDocAFactura;
                var dt = DC.GetDateTime();
                docClonado.fecha = dt.Date;
                docClonado.logfecreo = dt;
                docClonado.logusucreo = DC.CurrentUser;
                docClonado.logusumodi = null;
                docClonado.logfemodi = null;
                docClonado.logfecreopkt = null;
                docClonado.logpcname = OSUtil.GetComputerName();
                docClonado.logpcnamemodi = null;

                // The print count restarts at 0 for the new invoice.
                docClonado.numimpre = 0;
                docClonado.imputado = false; // Antes de imputar otro documento al pedido, verificar si puede usar todo su saldo o no
                foreach (var i in result.ItartsClonados)
                {
                    docClonado.itarts.Add(i);
                    i.separado = null; //En el detalle no se debe tener separado de lo contrario no deja separar después
                }
                foreach (var d in result.ItfpagosClonados)
                {
                    docClonado.itfpagos.Add(d);
                    // Due dates are recomputed from each payment term and the invoice date, not
                    // copied from the order.
                    d.fechaven = fpagoUtil.CalcularFechaVen(d.plazo, docClonado.fecha);
                }
                foreach (var f in result.FlujodocsClonados)
                {
                    docClonado.flujodocs.Add(f);
                }                
                // A quotation becomes a scheduled invoice (ProgramadoPorEnviar); an order becomes
                // one ready to send (PorEnviar).
                EstadoDocumento estado = EstadoCotizacion ? EstadoDocumento.ProgramadoPorEnviar : EstadoDocumento.PorEnviar;
                WorkFlowHelper.ChangeStatusDocument(DC, docClonado, estado, DC.CurrentUser, null, 
                    DC.GetDateTimeWithElapsedTime(-1));
                // The sales document sets the client's taxes before the save; box calculation is
                // turned off for it.
                using (var docvent = SalesDocumentFactory.Create(docClonado,UoW,DelegateCreateUoW,false))
                {
                    docvent.PermiteCalcularCajas = false;
                    docvent.SetImpuestosCliente();
                    List<proceso> procesos = new List<proceso>();
                    // The process carries the order-side work of the conversion and is handed to
                    // the save below together with the invoice.
                    var proceso = ProcessTaskManager.CreateProcessBussines(new ConfiguracionProcesoFacturaVenta
                    {
                        TipoDocID = docClonado.tipo,
                        NumeroDoc = docClonado.numero,
                        NuevoEstadoFludoc = WorkFlowHelper.GetEquivalentStateForEstadofludoc(estado),
                        NuevoEstadoFludocDocumentID = RelacionarPedidoDocAFactura, // el id del pedido que se relaciona con la nueva factura
                        LiberarSeparadoDocRela = true, // quitar las cantidades separadas en el pedido
                        LiberarSeparadoDocRelaID = RelacionarPedidoDocAFactura // el id del pedido que se relaciona con la nueva factura
                    }, DC.CurrentUser);
                    procesos.Add(proceso);

                    DocSaveManager DocSaveMng = new DocSaveManager(UoW, docClonado);
                    // Saves the invoice and runs the listed processes; taskCommandParam is passed
                    // through unchanged.
                    await DocSaveMng.SaveDocumentAsync(docvent.IsNewDocument, TipoConsecNuevoDoc.Doc, true, false, procesos, taskCommandParam);
                }
                // Every unchanged document entry is detached after the save, so later reads
                // through DC load them again from the database.
                foreach (var doc in DC.ChangeTracker.Entries<ERP.Entities.documento>().Where(t => t.State == EntityState.Unchanged).Select(t=>t.Entity).ToList())
                {
                    DC.Entry(doc).State = EntityState.Detached;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return docClonado;
        }

        #endregion

        #region Nested class
        /// <summary>
        /// Per-row snapshot of client and city data for the sheet grid, plus the client's route
        /// order that GuardarOrdenRutaEntrega writes back.
        /// </summary>
        public class CachePlanilla
        {
            /// <summary>
            /// Decimal, because ActualizarRutaEntrega stores route orders as running averages.
            /// </summary>
            public decimal ordenrutaentregacliente { get; set; }
            /// <summary>
            /// City position, or 0 when the client has no city.
            /// </summary>
            public int posicionCiudad { get; set; }
            public bool? movido { get; set; }
            public int documentID { get; set; }
            #region Campos que se cachean para evitar lentitud de consultas al manejar el datagridview
            public string terceroID { get; set; }
            public string nomtercero { get; set; }
            public string ciudadID { get; set; }
            public string nomciudad { get; set; }
            #endregion
        }
                
        #endregion
    }
}
