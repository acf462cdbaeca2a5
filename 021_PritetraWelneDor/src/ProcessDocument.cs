/*
 * Runs one queued document through its processing pipeline: optional stock validation and
 * correction, resetting and presetting the imputed/inventoried flags, inventory registration
 * through a stored procedure, accounting imputation, regeneration of article cost and purchase
 * history, automatic costing, and a final step that marks lines processed and runs an optional
 * configured SQL command. ProcessDocument holds the unit of work, its context OC, the queue entry
 * DocQueue and the process configuration. Every step reads and mutates the same tracked
 * DocQueue.documento entity and saves it, so Process depends on its call order. Server-relative
 * timestamps come from a base time read at construction plus a running stopwatch.
 */
using Fennetix.Common.Core.Extensions;
using Fennetix.Common.Data.Core.Repositories;
using ERP.Constants;
using ERP.Core;
using ERP.Core.DatosExtra;
using ERP.Core.ImputacIO;
using ERP.Core.WMS;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Documentos;
using ERP.Entities.Results.Document;
using ERP.Entities.Results.Inventory;
using ERP.EB.Parametros;
using ERP.EB.Procesos;
using ERP.EB.Utiles;
using ERP.Sales;
using Pritetra.WelneDor.InventoryBalanceControl;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace Pritetra.WelneDor
{
    public class ProcessDocument
    {
        #region Attributes
        /// <summary>
        /// Compared with documento.estadofactuprog. A match is treated as a draft: Preparar marks
        /// the document as inventoried, and CostearDocumento turns off costing and inventory
        /// registration.
        /// </summary>
        private const short EstadoFactuprogBorrador = 38;
        private const short EstadoDocumentoBorrador = 35;
        /// <summary>
        /// Values compared with estadoproceso on the queue entry and its lines when stock
        /// validation picks lines. CompleteOperation sets every line to 1 once processing ends.
        /// </summary>
        private const short EstadoProcesoSinProcesar = 0;
        private const short EstadoProcesoDesmarcado = 2;

        protected ERP.DAL.Core.ERPContext OC;
        protected UnitOfWorkEF UOW;
        protected Func<UnitOfWorkEF> DelegateCreateUoW;
        protected QueueDocument DocQueue;
        /// <summary>
        /// Read once from InventoryCompanySettings in InitializeUoW. A settings change made later
        /// is not seen by this instance.
        /// </summary>
        protected bool controlExistenciasActivado;
        protected bool SeparaInvenPediven;
        protected proceso ProcesoDocumento;
        protected ConfiguracionProcesoDocumentoBase ConfiguracionProceso;
        protected ERP.Core.InventoryCompanySettings ParametrosInventario;
        /// <summary>
        /// Cronómetro a partir de la fecha de inicio del procesamiento, útil para generar fechas al milisegundo de acuerdo a la fecha de inicio
        /// </summary>
        private Stopwatch Watch { get; set; } 
        /// <summary>
        /// Base server time read from the context at construction. GetNewServerDateWithElapsedTime
        /// adds the stopwatch's elapsed time to it, and can shift it permanently.
        /// </summary>
        private DateTime FechaServidor;
        /// <summary>
        /// Método para reportar progreso (por ejemplo de contabilización, en el log de auditoria)
        /// </summary>
        public Action<string> NotifyProgress;
        #endregion Attributes

        #region Constructors

        /// <summary>
        /// InitializeUoW must run first because it assigns OC, which the next line uses to read the
        /// server time. The stopwatch starts right after that read, so elapsed time counts from the
        /// same instant.
        /// </summary>
        public ProcessDocument(UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW, QueueDocument docQueue,
            proceso procesoDocumento, ConfiguracionProcesoDocumentoBase configuracionProceso, Action<string> notifyProgress = null)
        {
            InitializeUoW(UoW);
            this.DelegateCreateUoW = delegateCreateUoW;
            FechaServidor = OC.GetDateTimeWithElapsedTime();
            Watch = Stopwatch.StartNew();
            DocQueue = docQueue;
            ProcesoDocumento = procesoDocumento;
            ConfiguracionProceso = configuracionProceso;
            this.NotifyProgress = notifyProgress;
        }

        /// <summary>
        /// Inicializar OC
        /// </summary>
        private void InitializeUoW(UnitOfWorkEF UoW)
        {
            UOW = UoW;
            OC = UoW.DC;
            //Efecto de los parámetros en el documento
            ParametrosInventario = new InventoryCompanySettings(UoW);
            controlExistenciasActivado = ParametrosInventario.ControlExistenciasActivado.Value;
            SeparaInvenPediven = ParametrosInventario.SeparaInvenPediven.Value;
        }

        #endregion Constructors

        /// <summary>
        /// The default of -1 means "no shift". Any other value, including 0 or a negative number,
        /// is added to FechaServidor permanently, so shifts accumulate. For example, with base
        /// 10:00:00.000, a call with 100 after 250 ms of elapsed time moves the base to
        /// 10:00:00.100 and returns 10:00:00.350. A later call with no argument after 300 ms
        /// returns 10:00:00.400.
        /// </summary>
        public DateTime GetNewServerDateWithElapsedTime(int millisecondsToAdd = -1)
        {
            if (millisecondsToAdd != -1)
            {
                FechaServidor = FechaServidor.AddMilliseconds(millisecondsToAdd);
            }
            return FechaServidor.AddMilliseconds(Watch.Elapsed.TotalMilliseconds);
        }

        /// <summary>
        /// Prepara el documento que se va a contabilizar e inventariar 
        /// </summary>
        protected virtual void PrepararDocumentoParaContabilizarYInventariar()
        {
            tipodoc tipoDoc = DocQueue.TipoDoc;
            //Si el documento está activo y es de facturas de compra las cuales están en estado
            //EnLegalización, no se realiza el desmarque ya que durante la legalización,
            //el estado cambia a LegalizaciónEnCurso
            if (!(tipoDoc.clasedoc == ClasesComprobante.Compras.Codigo && DocQueue.estadofludoc != null && DocQueue.estadofludoc == EstadosFludoc.LegalizacionEnCurso.Codigo))
            {
                //Anular imputacion en el documento
                contabUtil.MarcarDocComoNoImputado(OC, DocQueue.documentoID);
                // After the database-side unmark and removal, the in-memory flags are set to false
                // so the tracked entity matches the database.
                contabUtil.EliminarImputacionAuto(OC, DocQueue.documentoID);
                DocQueue.documento.imputado = false;
                contabUtil.MarcarDocComoNoInventariado(OC, DocQueue.documentoID);
                DocQueue.documento.inventariado = false;

                // Actualizar los valores el documento.
                OC.Entry(DocQueue.documento).OriginalValues.SetValues(OC.Entry(DocQueue.documento).GetDatabaseValues());
            }

            // Marcar documentos que no se imputan como imputados y los que no inventarían como inventariados.
            // Esto se hace para que todos los documentos procesados aparezcan en los Gets de procesado sin necesidad de un filtro
            // por clase del documento (haciéndolo más óptimo).
            if (!ClasesComprobante.Coleccion[tipoDoc.clasedoc].Contabilizable)
            {
                DocQueue.documento.imputado = true;
                if (tipoDoc.clasedoc != ClasesComprobante.TrasladoEntreBodegas.Codigo)
                {
                    DocQueue.documento.inventariado = true;
                }
            }

            // En los documentos programados y en los pedidos no queremos inventariar al registrar un borrador (cotización)
            if (DocQueue.documento.estadofactuprog == EstadoFactuprogBorrador || DocQueue.documento.estado == EstadoDocumentoBorrador)
            {
                DocQueue.documento.inventariado = true;
            }

            //En las devoluciones en compra con despachodirecto, no hay transaccion de inventario por lo cual se marca el documento como inventariado siempre. 
            if (IsDirectPurchaseReturn())
            {
                DocQueue.documento.inventariado = true;
            }

            // Persists the flags set above before any inventory or accounting step reads them.
            UOW.BulkSaveChanges(false);
        }

        /// <summary>
        /// Flujo de procesamiento normal del documento
        /// </summary>
        public virtual async Task Process()
        {
            // Step order matters. Stock is validated and corrected first, flags are prepared next,
            // and inventory and accounting follow. Cost and purchase history are generated before
            // costing, then the operation is completed.
            tipodoc TipDoc = DocQueue.TipoDoc;
            
            await ValidarExistenciasYGuardarCambios();
            PrepararDocumentoParaContabilizarYInventariar();
            // For inventory notes, a line is flagged for cost readjustment when other documents of
            // an automatically costable class move the same article on or after the note's date.
            // For example, a note dated day 10 for article A is flagged when another auto-costable
            // document moves A on day 12; a movement only on day 9 flags nothing.
            if (TipDoc.clasedoc == ClasesComprobante.NotaDeInventarios.Codigo)
            {
                var artNotasIds = DocQueue.documento.itarts.Select(t => t.articuloID).ToList();
                var claseDocsRecosteables = ClasesComprobante.Coleccion.Where(t => t.InventCosteableAutomatico).Select(t => t.Codigo).ToList();

                // Uses >= on the date, so movements on the same day also count. The note's own
                // movements are excluded through documentID.
                var articulosNecesitanRecosteo = OC.itinvent.Where(it => it.fecha >= DocQueue.documento.fecha &&
                              claseDocsRecosteables.Contains(it.clasedoc) &&
                              it.documentID != DocQueue.documentoID &&
                              artNotasIds.Contains(it.articuloID))
                          .GroupBy(it => it.articuloID)
                          .Select(Group => Group.Key)
                          .ToList();

                if (articulosNecesitanRecosteo.Any())
                {
                    foreach (itart tItaIterator in DocQueue.documento.itarts)
                    {
                        if (articulosNecesitanRecosteo.Contains(tItaIterator.articuloID))
                        {
                            tItaIterator.origenreajustecosto = true;
                        }
                    }
                    // Saves only when at least one line was flagged, so nothing extra is written
                    // otherwise.
                    await OC.SaveChangesAsync();
                }
            }
            await SaveChangesRegistrarInventarioYContabilizar();
            await GenerarArtCostoArticulo();
            await GenerarArtHistoCompra();
            await CostearDocumento();
            // For the two interad supply classes, cost and purchase history are generated a second
            // time, after CostearDocumento, so these classes also get records built from the state
            // left by costing.
            if (DocQueue.TipoDoc.clasedoc == ClasesComprobante.AbastecimientoInterad.Codigo ||
                DocQueue.TipoDoc.clasedoc == ClasesComprobante.DevolAbastecimientoInterad.Codigo)
            {
                await GenerarArtCostoArticulo();
                await GenerarArtHistoCompra();
            }
            await CompleteOperation();
        }

        protected async Task CompleteOperation()

        {
            // Pending tracked changes are saved first. The lines are then marked with
            // estadoproceso 1 and written with a bulk save.
            await OC.SaveChangesAsync();

            foreach (itart returnObject in DocQueue.documento.itarts)
            {
                if (returnObject.estadoproceso != 1)
                {
                    returnObject.estadoproceso = 1;
                }
            }
            await UOW.BulkSaveChangesAsync(false);

            // se ejecuta comando sql adicional en caso de existir
            if (ConfiguracionProceso.ConfiguracionComandSQL != null)
            {
                var cmdSQLParams = ConfiguracionProceso.ConfiguracionComandSQL;
                if (!String.IsNullOrEmpty(cmdSQLParams.SentenciaSQL))
                {
                    try
                    {
#pragma warning disable EF1000 // Possible SQL injection vulnerability.
                        OC.Database.ExecuteSqlRaw(cmdSQLParams.SentenciaSQL, cmdSQLParams.SentenciaSQLParametros ?? Array.Empty<object>());
#pragma warning restore EF1000 // Possible SQL injection vulnerability.
                    }
                    catch (Exception e)
                    {
                        // Builds the parameter list for the error message. Each value is prefixed
                        // with ", ", so parameters 5 and "A" produce ", 5, A", and no parameters
                        // produce an empty string.
                        string strParametros = "";
                        if(cmdSQLParams.SentenciaSQLParametros != null)
                        {
                            foreach (var param in cmdSQLParams.SentenciaSQLParametros)
                            {
                                strParametros = strParametros + ", " + param.ToString();
                            }
                        }

                        throw new ApplicationException($"Error ejecutando sentencia SQL {cmdSQLParams.SentenciaSQL} con los parametros: {strParametros} ", e);
                    }
                }
            }
        }

        /// <summary>
        /// There are three phases, save, register inventory and impute. Each is wrapped so that a
        /// failure surfaces as an ApplicationException whose message names the phase, with the
        /// original exception as inner.
        /// </summary>
        protected async Task SaveChangesRegistrarInventarioYContabilizar()
        {
            bool contabilizar = true;
            //Guardar cambios en itart y bodcomp
            try
            {
                await UOW.BulkSaveChangesAsync(false);
            }
            catch (Exception e)
            {
                throw new ApplicationException("Error guardando los cambios realizados en el proceso", e);
            }

            //Registrar Inventario
            try
            {
                // Runs only for inventory classes not yet marked inventoried. GetValueOrDefault
                // treats a null flag as false, so a null flag also triggers registration.
                if (ClasesComprobante.Coleccion[DocQueue.TipoDoc.clasedoc].Inventariable && !DocQueue.documento.inventariado.GetValueOrDefault())
                {
#pragma warning disable EF1000 // Possible SQL injection vulnerability.
                    // The document id is passed as the positional parameter @p0.
                    await OC.Database.ExecuteSqlRawAsync("EXEC [spInventCrearItinvent] @p0", DocQueue.documentoID);
#pragma warning restore EF1000 // Possible SQL injection vulnerability.
                    // For automatically costable classes, accounting is deferred here.
                    // CostearDocumento imputes the document after it has costed it.
                    if (ClasesComprobante.Coleccion[DocQueue.TipoDoc.clasedoc].InventCosteableAutomatico)
                    {
                        contabilizar = false;
                    }
                    // Reloads the document so the entity reflects whatever the stored procedure
                    // wrote to its row.
                    await OC.Entry(DocQueue.documento).ReloadAsync();
                }
            }
            catch (Exception e)
            {
                throw new ApplicationException("Error registrando el inventario", e);
            }

            //Contabilizar
            try
            {
                if (contabilizar)
                {
                        // The synchronous imputation runs on the thread pool. Exceptions thrown
                        // inside it propagate through the await and are wrapped by the outer
                        // catch, so the final message nests the inner one.
                        await Task.Run(() =>
                        {
                            // Payroll documents and documents already imputed are skipped.
                            if (!(new string[] { ClasesComprobante.Nomina.Codigo }).Contains(DocQueue.TipoDoc.clasedoc) && !DocQueue.documento.imputado.GetValueOrDefault())
                            {
                                // The inventory-only mode is handled only for purchases. Any other
                                // class throws, naming the document by type and number.
                                if (ConfiguracionProceso.ImputarSoloInventario)
                                {
                                    if (DocQueue.TipoDoc.clasedoc == ClasesComprobante.Compras.Codigo)
                                    {
                                        try
                                        {
                                            ImpuFacompra.ImputarInventario(DocQueue.documentoID, DelegateCreateUoW, UOW);
                                        }
                                        catch (Exception e)
                                        {
                                            throw new ApplicationException("Error contabilizando sólo inventario de la compra", e);
                                        }
                                    }
                                    else
                                    {
                                        throw new ApplicationException("No hay codigo para procesar contabilización de sólo inventario para el documento " + DocQueue.tipo + "-" + DocQueue.numero);
                                    }
                                }
                                else if (!contabUtil.Imputar(DocQueue.documentoID, DocQueue.TipoDoc.clasedoc, DocQueue.documento.id != 0, DelegateCreateUoW, UOW, null))
                                {
                                    throw new ApplicationException("No se pudo imputar el documento, puede intentarlo nuevamente en utilidades para comprobantes");
                                }
                            }
                        });
                }
            }
            catch (Exception e)
            {
                throw new ApplicationException("Error contabilizando el documento", e);
            }
        }

        /// <summary>
        /// Cuando el proceso es asincrono es muy probable que el costeo tenga que confirmar algo con el usuario
        /// De manera que ese proceso toca guardarlo hasta que se tenga la respuestas
        /// </summary>
        protected async Task CostearDocumento()
        {
            bool costearInventario = ClasesComprobante.Coleccion[DocQueue.TipoDoc.clasedoc].InventCosteableAutomatico;
            bool docEsInventariable = ClasesComprobante.Coleccion[DocQueue.TipoDoc.clasedoc].Inventariable;
            // Drafts and documents with facturaobsequio set are neither costed nor registered in
            // inventory, whatever their class.
            if (DocQueue.documento.estadofactuprog == EstadoFactuprogBorrador || DocQueue.documento.facturaobsequio
                 || DocQueue.documento.estado == EstadoDocumentoBorrador)
            {
                costearInventario = false;
                docEsInventariable = false;
            }
            if (costearInventario)
            {
                // Stock is checked during costing only when company stock control is on, the
                // process configuration asks for it, and the context is not a local POS.
                bool validarExistencia = controlExistenciasActivado && ConfiguracionProceso.ValidarExistenciaInventario && !OC.IsLocalPOS;
                await Costeo.AnalizarYCostearDoc(DocQueue.documento, UOW, validarExistencia);
                if (ClasesComprobante.Coleccion[DocQueue.TipoDoc.clasedoc].Contabilizable)
                {
                    // Imputation follows costing for accountable classes. Unlike the earlier
                    // imputation step, a false result here is not checked.
                    contabUtil.Imputar(DocQueue.documentoID, DocQueue.TipoDoc.clasedoc, DocQueue.documento.id != 0, DelegateCreateUoW, UOW, null);
                }

            }
            // The document is marked inventoried in every case, including drafts and classes that
            // are not costed.
            DocQueue.documento.inventariado = true;
            if (docEsInventariable)
            {
#pragma warning disable EF1000 // Possible SQL injection vulnerability.
                await OC.Database.ExecuteSqlRawAsync("EXEC [spInventCrearItinvent] @p0", DocQueue.documentoID);
#pragma warning restore EF1000 // Possible SQL injection vulnerability.
                // After the stored procedure, the original values are resynced with the database
                // row, so the final SaveChanges compares against the current row instead of the
                // values loaded earlier.
                var originalValues = OC.Entry(DocQueue.documento).OriginalValues;
                var databaseValues = await OC.Entry(DocQueue.documento).GetDatabaseValuesAsync();
                originalValues.SetValues(databaseValues);
            }
            await OC.SaveChangesAsync();
        }

        protected bool IsDirectPurchaseReturn()
        {
            // Reads the class from the document's own tipodoc navigation rather than
            // DocQueue.TipoDoc.
            return (DocQueue.documento.tipodoc.clasedoc == ClasesComprobante.DevolucionEnCompra.Codigo && DocQueue.documento.despachodirecto);
        }

        protected async Task GenerarArtCostoArticulo()
        {
            if (ClasesComprobante.Coleccion[DocQueue.TipoDoc.clasedoc].Inventariable)
            {
                //Si es una documento que no genera actualización de costo del artículo con la fecha más reciente, no continua.
                if (IsDirectPurchaseReturn())
                {
                    return;
                }

                // Only these inventory classes refresh article cost. Each line whose article is of
                // the Articulo type becomes a selected recost item from the document date, with
                // the company taken from the line's warehouse.
                if (new string[] { ClasesComprobante.Compras.Codigo, ClasesComprobante.DevolucionEnCompra.Codigo, ClasesComprobante.RemisionRecepcionOrdenDeCompra.Codigo, ClasesComprobante.NotaDeInventarios.Codigo, ClasesComprobante.NotaDeEntradaProduccion.Codigo, ClasesComprobante.AbastecimientoInterad.Codigo, ClasesComprobante.DevolAbastecimientoInterad.Codigo, ClasesComprobante.SaldosIniciales.Codigo }.Contains(DocQueue.TipoDoc.clasedoc))
                {
                    Costeo tmpRecosteo = new Costeo(OC);
                    List<ArticuloRecosteoResult> items = DocQueue.documento.itarts.Where(it => it.articulo.tipo == TiposArticulo.Articulo.Codigo).Select(it => new ArticuloRecosteoResult() { Seleccionado = true, ArticuloID = it.articuloID, FechaDesdeRecosteo = DocQueue.documento.fecha, EmpresaID = it.bodega.empresaID }).ToList();
                    await tmpRecosteo.GenerarArtCostoArticuloAsync(items, DocQueue.documento.fecha);
                }
            }
        }

        protected async Task GenerarArtHistoCompra()
        {
            if (ClasesComprobante.Coleccion[DocQueue.TipoDoc.clasedoc].Inventariable)
            {
                //Si es una documento que no genera actualización de costo del artículo con la fecha más reciente, no continua.
                if (IsDirectPurchaseReturn())
                {
                    return;
                }

                // Compared with the cost list, purchase returns are not included and only lines
                // with a positive quantity are used, so history gets incoming stock only.
                if (new string[] { ClasesComprobante.Compras.Codigo, ClasesComprobante.RemisionRecepcionOrdenDeCompra.Codigo, ClasesComprobante.NotaDeEntradaProduccion.Codigo, ClasesComprobante.AbastecimientoInterad.Codigo, ClasesComprobante.SaldosIniciales.Codigo, ClasesComprobante.NotaDeInventarios.Codigo }.Contains(DocQueue.TipoDoc.clasedoc))
                {
                    Costeo tmpRecosteoHistorico = new Costeo(OC);
                    List<ArticuloRecosteoResult> items = DocQueue.documento.itarts.Where(it => it.articulo.tipo == TiposArticulo.Articulo.Codigo && it.cantidad > 0).Select(it => new ArticuloRecosteoResult() { Seleccionado = true, ArticuloID = it.articuloID, FechaDesdeRecosteo = DocQueue.documento.fecha, EmpresaID = it.bodega.empresaID }).ToList();
                    await tmpRecosteoHistorico.GenerarArtHistoCompraAsync(items, DocQueue.documento.fecha);
                }
            }
        }

        protected async Task ValidarExistenciasYGuardarCambios()
        {
            if (!ClasesComprobante.Coleccion[DocQueue.TipoDoc.clasedoc].Inventariable)
            {
                return;
            }

            // Validation runs only when company stock control and the process configuration both
            // require it. Corrections are saved before Process continues.
            if (controlExistenciasActivado && ConfiguracionProceso.ValidarExistenciaInventario)
            {
                ValidarExistenciasAutocorregirYEvitarNegativos();
                await OC.SaveChangesAsync();
            }
        }

        protected void ValidarExistenciasAutocorregirYEvitarNegativos()
        {
            tipodoc TipDoc = DocQueue.TipoDoc;
            // Only purchases, sales returns, warehouse transfers, both kinds of inventory notes
            // and inventory exits are validated. Other classes return without changes.
            if (!(new string[] { ClasesComprobante.Compras.Codigo, ClasesComprobante.DevolucionesEnVenta.Codigo, ClasesComprobante.TrasladoEntreBodegas.Codigo, ClasesComprobante.NotaDeInventarios.Codigo, ClasesComprobante.NotaDeInventariosRecosteable.Codigo, ClasesComprobante.SalidaDeInventarios.Codigo }).Contains(TipDoc.clasedoc))
            {
                return;
            }
            // An unmarked document whose history contains "Anulado" is not checked for reduced
            // entries.
            if (DocQueue.estadoproceso == EstadoProcesoDesmarcado &&
                DocQueue.estadoshistoricos.Contains("Anulado"))
            {
                Trace.TraceInformation("El estado anterior del documento es 'Anulado' y por lo tanto no se realizarán validaciones de entradas disminuídas");
                return;
            }
            // Candidate lines have tipoit 0, are unmarked, and now hold less than their original
            // quantity. A null original counts as 0, so with cantidadoriginal 10 and cantidad 7
            // the line is kept, while with cantidadoriginal null and cantidad 3 it is dropped.
            List<itart> itarts = DocQueue.documento.itarts.Where((itart it) => it.tipoit == 0 && it.estadoproceso == EstadoProcesoDesmarcado).ToList();
            itarts = itarts.Where((itart it) => it.cantidad < (it.cantidadoriginal ?? 0)).ToList();
            if (TipDoc.clasedoc == ClasesComprobante.DevolucionesEnVenta.Codigo)
            {
                // Each branch runs at most one correction routine, passing null, and then returns.
                if (itarts.Any())
                {
                    Trace.TraceInformation("Se detectó que la devolución en venta fue modificada y la cantidad de algunos productos fue disminuída comparada con la original");
                    SalesDocument tDocumentoVenta = SalesDocumentFactory.Create(DocQueue.documento, UOW, ERPApplication.Current.DelegateCreateNewUnitOfworkWithERPContext, OC.IsLocalPOS);
                    SalesInventoryBalanceControl tControlBalanceInventario = new SalesInventoryBalanceControl(UOW, tDocumentoVenta.Documento, tDocumentoVenta);
                    tControlBalanceInventario.ValidarYCorregirInventarioNegativoDevolucionesEnVenta(null);
                    return;
                }
            }
            else if (TipDoc.clasedoc == ClasesComprobante.TrasladoEntreBodegas.Codigo)
            {
                // For transfers not in the Entregado flow state, every line is considered,
                // ignoring the reduced-quantity filter above.
                if (!(DocQueue.documento.estadofludoc == EstadosFludoc.Entregado.Codigo))
                {
                    itarts = DocQueue.documento.itarts.ToList();
                    if (itarts.Any())
                    {
                        DocNotinv conNotInv = new DocNotinv(UOW, DocQueue.documento, ERPApplication.Current.DelegateCreateNewUnitOfworkWithERPContext);
                        conNotInv.ValidarExistenciaTrasladosEntreBodegasYCorregir(null);
                        return;
                    }
                }
            }
            else if (TipDoc.clasedoc == ClasesComprobante.NotaDeInventarios.Codigo || TipDoc.clasedoc == ClasesComprobante.NotaDeInventariosRecosteable.Codigo)
            {
                if (itarts.Any())
                {
                    DocNotinv conNotInv = new DocNotinv(UOW, DocQueue.documento, ERPApplication.Current.DelegateCreateNewUnitOfworkWithERPContext);
                    conNotInv.ValidarExistenciaNotaInventarioAutoYCorregir(null);
                    return;
                }
            }
            else if (TipDoc.clasedoc == ClasesComprobante.Compras.Codigo)
            {
                if (itarts.Any())
                {
                    Trace.TraceInformation("Se detectó que la compra fue modificada y la cantidad de algunos productos fue disminuída comparada con la original");
                    DocCompra tDocCompra = new DocCompra(DocQueue.documento, UOW, ERPApplication.Current.DelegateCreateNewUnitOfworkWithERPContext);
                    tDocCompra.ValidarExistenciaComprasYCorregir(null);
                    return;
                }
            }
            else if (TipDoc.clasedoc == ClasesComprobante.SalidaDeInventarios.Codigo)
            {
                // For inventory exits, lines that are unprocessed or unmarked are selected, with
                // no quantity or tipoit filter.
                itarts = DocQueue.documento.itarts.Where((itart it) => it.estadoproceso == EstadoProcesoSinProcesar
                                                                    || it.estadoproceso == EstadoProcesoDesmarcado).ToList();
                if (itarts.Any())
                {
                    DocNotinv conSalInv = new DocNotinv(UOW, DocQueue.documento, ERPApplication.Current.DelegateCreateNewUnitOfworkWithERPContext);
                    conSalInv.ValidarExistenciaSalidaInventarioYCorregir(null);
                    return;
                }
            }
        }
    }
}
