using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ERP.Core.Exceptions;
using ERP.Entities;
using ERP.Entities.Results.Document;
using System.Transactions;
using ERP.Entities.Results.Accounting;
using ERP.Core;
using ERP.Core.DatosExtra;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Fennetix.Common.Core;
using Fennetix.Common.Serialization;
using ERP.Core.Utils;
using ERP.Constants;
using ERP.BasesGestion;
using ERP.DAL.Repositories;
using ERP.DAL;
using ERP.DAL.Core;
namespace Pritetra.WelneDor
{
    /// <summary>
    /// Clase que contiene metodos para colocar imputaciones contables a los documentos
    /// </summary>
    public partial class contabUtil
    {
        #region Generales

        /// <summary>
        /// Imputa un documento, segun su clase de transacción
        /// </summary>
        /// <param name="documentoID">Id del documento a imputar</param>
        /// <param name="clasedoc">Clase del documento</param>
        /// <param name="inventariado">Indica si el documento está inventariado o no</param>
        /// <param name="delegateCreateUoW"></param>
        /// <param name="UoWex"></param>
        /// <param name="notificador"></param>
        /// <returns></returns>
        public static bool Imputar(int documentoID, string clasedoc, bool inventariado, Func<UnitOfWorkEF> delegateCreateUoW, UnitOfWorkEF UoWex = null, INotificaImpu notificador = null)
        {
            // When no unit of work is passed in, a new one is created from the delegate. Each
            // posting routine below applies the same rule and disposes only what it created.
            UnitOfWorkEF UoW = UoWex ?? delegateCreateUoW();
            ERPContext oc = UoW.DC;
            try
            {

            // Classes flagged as inventoriable cannot be posted until the document is inventoried.
            // Other classes are posted regardless of the inventariado flag.
            if (!inventariado && ClasesComprobante.Coleccion[clasedoc].Inventariable)
            {
                throw new ValidationException($"El documento con el Id: {documentoID} aún no está inventariado, " +
                                               "por lo tanto no se puede realizar la contabilización");
            }
            else if (string.IsNullOrEmpty(clasedoc))
            {
                throw new ArgumentNullException("clasedoc", "No se especificó la clase de transacción");
            }

            //verificar que exista la clase del documento y obtener el codigo de la clase 
            ClaseComprobanteEnum clase = ClasesComprobante.Coleccion[clasedoc].Enumeracion;
            // The document class decides which posting routine runs. Each routine receives the
            // same delegate and optional unit of work, so the caller's transaction scope and
            // context are reused when given.
            switch (clase)
            {
                case ClaseComprobanteEnum.FacturaServiciosPrecinc:
                    return ImpuTorvivik.Imputar(documentoID, delegateCreateUoW, UoWex);
                case ClaseComprobanteEnum.NotaCredito:
                case ClaseComprobanteEnum.NotaCreditoCausacionCxP:
                case ClaseComprobanteEnum.NotaDebitoCausacionCxP:
                case ClaseComprobanteEnum.NotaCreditoCausacionCxC:
                case ClaseComprobanteEnum.NotaDebitoCausacionCxC:
                case ClaseComprobanteEnum.OrdenRetencionFte:
                case ClaseComprobanteEnum.OrdenRetencionIva:
                case ClaseComprobanteEnum.OrdenRetencionIca:
                case ClaseComprobanteEnum.RecibosParciales:
                case ClaseComprobanteEnum.CierreCxCCams:
                case ClaseComprobanteEnum.NotasEspeciales:
                case ClaseComprobanteEnum.LiquidacionDeducciones:
                    return ImpuNotaCont(documentoID, delegateCreateUoW, UoWex);
                case ClaseComprobanteEnum.TrasladoDeCuentas:
                    return ImpuTrasladoCuentas(documentoID, delegateCreateUoW, UoWex);
                case ClaseComprobanteEnum.Nomina:
                    return ImpuNomina.Imputar(documentoID, delegateCreateUoW, UoWex);
                case ClaseComprobanteEnum.ComprobanteDeEgreso:
                case ClaseComprobanteEnum.ComprobanteDeEgresoTarjeta:
                    // Payment and receipt vouchers are loaded into a DocumentContabResult here.
                    // The posting routine throws when the repository returns null for the id.
                    return ImpuCompEgreso(UoW.DocumentoRepo.GetDocumentForContabResult(documentoID), delegateCreateUoW, UoWex);
                case ClaseComprobanteEnum.ReciboDeCaja:
                case ClaseComprobanteEnum.ReciboDeCajaTarjeta:
                    return ImpuReciboCaja(UoW.DocumentoRepo.GetDocumentForContabResult(documentoID), delegateCreateUoW, UoWex);
                case ClaseComprobanteEnum.TrasladoDeBodega:
                case ClaseComprobanteEnum.TrasladoDeBodegaSalidaPorConsumo:
                    return ImpuNotaInventario.TrasladoBodega(documentoID, delegateCreateUoW, UoWex);
                case ClaseComprobanteEnum.EntradaDeInventarios:
                case ClaseComprobanteEnum.SalidaDeInventarios:
                case ClaseComprobanteEnum.AjusteDeInventarios:
                case ClaseComprobanteEnum.EntradaPorProduccion:
                case ClaseComprobanteEnum.SalidaPorAjusteAutomaticoNegativoDeBienes:
                    // The boolean distinguishes plain inventory notes (true) from fabrication
                    // vouchers (false), which post both the consumption and the produced goods.
                    return ImpuNotaInventario.Imputar(documentoID, delegateCreateUoW, UoWex, true, notificador);
                case ClaseComprobanteEnum.ComprobanteDeFabricacion:
                    return ImpuNotaInventario.Imputar(documentoID, delegateCreateUoW, UoWex, false, notificador);
                case ClaseComprobanteEnum.Compras:
                case ClaseComprobanteEnum.DevolucionEnCompra:
                    return ImpuFacompra.Imputar(documentoID, delegateCreateUoW, UoWex);
                case ClaseComprobanteEnum.RemisionRecepcionOrdenDeCompra:
                    return ImpuFacompra.ImputarRemisionRecepcionCompra(documentoID, delegateCreateUoW, UoWex);
                case ClaseComprobanteEnum.Ventas:
                case ClaseComprobanteEnum.FacturaVenta:
                case ClaseComprobanteEnum.Cotizacion:
                case ClaseComprobanteEnum.NotaFaltanteRechazo:
                case ClaseComprobanteEnum.DevolucionEnVentaRechazoMercancia:
                    return ImpuFaventa.Imputar(documentoID, delegateCreateUoW, UoWex);
                case ClaseComprobanteEnum.RemisionPorVentaRealizada:
                case ClaseComprobanteEnum.RemisionMercanciaEntregadaACliente:
                    return ImpuFaventa.ImputarRemisionParaDespachoPedidoDeVenta(documentoID, delegateCreateUoW, UoWex);
                case ClaseComprobanteEnum.Servicio:
                    return ImpuFaventa.ImputarServicios(documentoID, delegateCreateUoW, UoWex);
                case ClaseComprobanteEnum.ActivoFijo:
                    return ImpuActivosFijos.ImpuActivoFijo(documentoID, delegateCreateUoW, UoWex);
                // Any class not listed has no posting routine and makes the call fail, instead of
                // silently leaving the document unposted.
                default:
                    throw new ApplicationException("No hay una imputación para la clase del documento");
            }
            }
            finally
            {
                if (UoWex == null)
                {
                    oc.Dispose();
                    UoW.Dispose();
                }
            }


        }

        /// <summary>
        /// Elimina la imputacion contable de un documento 
        /// </summary>
        /// <param name="documentoID">Id del documento a imputar</param>
        /// <param name="delegateCreateUoW"></param>
        /// <param name="UoWex"></param>
        public static void EliminarImputacion(int documentoID, Func<UnitOfWorkEF> delegateCreateUoW, UnitOfWorkEF UoWex = null)
        {
            UnitOfWorkEF UoW = UoWex ?? delegateCreateUoW();
            ERPContext oc = UoW.DC;

            // Marking the document as not posted and deleting its automatic lines commit together.
            // A failure in either leaves both unchanged.
            using (TransactionScope tran = TransactionUtil.CrearTransactionScope(IsolationLevel.ReadCommitted))
            {
                MarcarDocComoNoImputado(oc, documentoID); //marca el documento como no imputado
                EliminarImputacionAuto(oc, documentoID);  //Elimina la imputacion automatica

                tran.Complete();
            }

            // The context is disposed only when this method created the unit of work.
            if (UoWex == null)
            {
                oc.Dispose();
                UoW.Dispose();
            }
        }

        /// <summary>
        /// Only automatic lines are deleted, and only those whose account belongs to the primary
        /// enterprise's inventory or cost-of-sales account sets. Manual lines and other automatic
        /// lines of the document stay. An unknown costing type deletes nothing and returns 0.
        /// </summary>
        public static int EliminarImputacionCosteo(ERPContext DC, int docID, TipoImpuCosteoEnum tipocosteo = TipoImpuCosteoEnum.InventarioMasCostoVentas)
        {
            switch (tipocosteo)
            {
                case TipoImpuCosteoEnum.InventarioMasCostoVentas:
                    return DC.Database.ExecuteSqlRaw("delete from itcontab where documentID = {0} and auto = 1 " +
                    " AND ( cuentaid in(SELECT cuentaid FROM dbo.fn_CtasInventario({1}) UNION ALL SELECT cuentaid From dbo.fn_CtasCostoVenta({1}) ) )  "
                    , docID, DC.PrimaryEnterpriseID);
                case TipoImpuCosteoEnum.SoloCostoVentas:
                    return DC.Database.ExecuteSqlRaw("delete from itcontab where documentID = {0} and auto = 1 " +
                    " AND ( cuentaid in(select cuentaid From dbo.fn_CtasCostoVenta({1})) ) ", docID, DC.PrimaryEnterpriseID);
                default:
                    return 0;
            }


        }

        /// <summary>
        /// Elimina la imputacion autmática de un documento
        /// </summary>
        /// <param name="oc"></param>
        /// <param name="docID"></param>
        /// <returns></returns>
        public static int EliminarImputacionAuto(ERPContext oc, int docID)
        {
            // Manual lines (auto = 0) are kept. Only lines generated by the posting routines are
            // removed.
            return oc.Database.ExecuteSqlRaw("delete from itcontab where documentID = {0} and auto = 1", docID);
        }

        /// <summary>
        /// Marca el documento como imputado
        /// </summary>
        /// <param name="oc"></param>
        /// <param name="documentoID"></param>
        /// <returns></returns>
        public static int MarcarDocComoImputado(ERPContext oc, int documentoID)
        {
            // The entity built here is never attached. Only the SQL update changes the stored row.
            documento doc = new documento();
            doc.imputado = true;
            return oc.Database.ExecuteSqlRaw("update documento set imputado = 1 where id = {0}", documentoID);
        }
        /// <summary>
        /// Marcar un docuemnto como imputado y costeado 
        /// </summary>
        /// <param name="oc"></param>
        /// <param name="docID"></param>
        /// <param name="MarcaComoCosteado"></param>
        /// <returns></returns>
        public static int MarcarDocComoImputado(ERPContext oc, int docID, bool MarcaComoCosteado = false)
        {
            // costeado is set only on request. Without the flag an existing costeado value is left
            // as it was.
            if (MarcaComoCosteado)
            { return oc.Database.ExecuteSqlRaw("UPDATE documento set imputado = 1, costeado=1  WHERE id = {0}", docID); }

            return oc.Database.ExecuteSqlRaw("UPDATE documento set imputado = 1  WHERE id = {0}", docID);
        }

        /// <summary>
        /// Calcula las sumas (Vr total debito, Vrtotal Crédito) de un documento imputado
        /// </summary>
        /// <param name="DC"></param>
        /// <param name="docID"></param>
        /// <returns></returns>
        public static int CalcularSumasIguales(ERPContext DC, int docID)
        {
            // ISNULL makes a document with no accounting lines get totals of 0 rather than NULL.
            // Both sums cover every line of the document, automatic and manual.
            return DC.Database.ExecuteSqlRaw(@"UPDATE documento SET vrtotaldebito = ISNULL((SELECT SUM(itc.debito) as totdebito FROM itcontab itc WHERE itc.documentID=documento.id),0),
					                vrtotalcredito = ISNULL((SELECT SUM(itc.credito) as totcredito FROM itcontab itc WHERE itc.documentID=documento.id),0)
                                        WHERE documento.id={0}", docID);
        }
        /// <summary>
        /// Marca un documento como NO imputado
        /// </summary>
        /// <param name="oc"></param>
        /// <param name="tip"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        public static int MarcarDocComoNoImputado(ERPContext oc, string tip, string num)
        {
            // All documents matching the type and number pair are affected, so the pair must
            // identify a single document for this to touch only one row.
            return oc.Database.ExecuteSqlRaw("update documento set imputado = 0 where tipo = {0} and numero = {1}", tip, num);
        }
        /// <summary>
        /// Marca un documento como NO imputado
        /// </summary>
        /// <param name="oc"></param>
        /// <param name="docID"></param>
        /// <returns></returns>
        public static int MarcarDocComoNoImputado(ERPContext oc, int docID)
        {
            return oc.Database.ExecuteSqlRaw("update documento set imputado = 0 where id = {0}", docID);
        }
        /// <summary>
        /// Marca el Doc Como NO Reprocesado
        /// </summary>
        /// <param name="oc"></param>
        /// <param name="docID"></param>
        public static Task<int> MarcarDocumentoComoNoReprocesadoAsync(ERPContext oc, int docID)
        {
            // Parameter {0} is the id and {1} the process state. The SQL order is the reverse of
            // the argument names.
            return oc.Database.ExecuteSqlRawAsync("UPDATE documento SET estadoproceso={1} WHERE id = {0}", docID, EstadoProcesoSistema.NoProcesado);
        }
        public static int MarcarDocumentoComoNoReprocesado(ERPContext oc, int docID)
        {
            return oc.Database.ExecuteSqlRaw("UPDATE documento SET estadoproceso={1} WHERE id = {0}", docID, EstadoProcesoSistema.NoProcesado);
        }
        /// <summary>
        /// Marca un documento como no inventariado
        /// </summary>
        /// <param name="oc"></param>
        /// <param name="docID"></param>
        /// <returns></returns>
        public static int MarcarDocComoNoInventariado(ERPContext oc, int docID)
        {
            return oc.Database.ExecuteSqlRaw("update documento set inventariado = 0 where id = {0}", docID);
        }

        /// <summary>
        /// Valida que el grupo de cuentas tenga cuenta de inventario y genera la excepcion de no validarse
        /// </summary>
        /// <param name="GrupoCta"></param>
        /// <param name="articuloID"></param>
        /// <param name="NoGeneraExcep"></param>
        /// <returns></returns>
        public static bool ValidaCuentaInventario(GrupoCtasResult GrupoCta, string articuloID, bool NoGeneraExcep = false)
        {
            // A null or empty inventory account fails the check. With NoGeneraExcep the caller
            // gets false instead of an exception.
            if (string.IsNullOrEmpty(GrupoCta.ctainventID))
            {
                if (!NoGeneraExcep)
                    throw new ApplicationException($"EL grupo de cuentas '{GrupoCta.nombre}' asociado al artículo '{articuloID}' no tiene cuenta de inventarios, ");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Valida que el grupo de cuentas tenga cuenta de impoconsumo y genera la excepcion de no validarse la cuenta
        /// </summary>
        /// <param name="grupoCtaResult"></param>
        /// <param name="articuloID"></param>
        /// <param name="NoGeneraExcep"></param>
        /// <returns></returns>
        public static bool ValidaCuentaImpoconsumo(GrupoCtasResult grupoCtaResult, string articuloID, bool NoGeneraExcep = false)
        {
            // With NoGeneraExcep set, a missing consumption tax account returns false. Otherwise
            // posting stops with an exception.
            if (string.IsNullOrEmpty(grupoCtaResult.ctaipoconID))
            {
                if (!NoGeneraExcep)
                    throw new ApplicationException($"EL grupo de cuentas '{grupoCtaResult.nombre}' asociado al artículo '{articuloID}' no tiene asignada la cuenta de IMPOCONSUMO, " +
                        "por lo tanto no se creará la imputación del documento.");else return false;
             }

            return true;
        }

        /// <summary>
        /// Valida que el grupo de cuentas tenga cuenta de ingresos y genera la excepcion de no validarse la cuenta
        /// </summary>
        /// <param name="gc"></param>
        /// <param name="tarivaID"></param>
        /// <param name="artID"></param>
        /// <param name="piva"></param>
        /// <param name="NoGeneraExcep"></param>
        /// <returns></returns>
        public static bool ValidaCuentaIngreso(GrupoCtasResult gc, string tarivaID, string artID, decimal piva, bool NoGeneraExcep = false)
        {
            // An account entry with a null tax rate acts as a wildcard and matches any rate. The
            // check fails when the group has no income or return accounts at all. It also fails
            // when the item carries VAT (piva not 0) and no entry matches its rate or the
            // wildcard. A zero-VAT item passes as soon as the group has any entry.
            bool hasTarifaIva = piva != 0 && !gc.CtasIngreDevResults.Where(ctain => ctain.TarIvaID == tarivaID || ctain.TarIvaID == null).Any();
            if (!gc.CtasIngreDevResults.Any() || hasTarifaIva)
            {
                if (!NoGeneraExcep)
                    throw new ApplicationException(string.Format("No se establecieron las cuentas de ingresos ó devoluciones válidas para el modelo de contabilización " +
                        "'{0}'. Éste no contiene la cuenta correspondiente a la tarifa de iva establecida para el artículo '{1}', por lo tanto " +
                        "NO se creará la imputación del documento. Esto pudo ocurrir porque el artículo es excento, pero tiene un valor de IVA para imputar. Quite el elemento y agreguelo nuevamente a la factura", gc.nombre, artID));
                else
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Metodo que imputa el impoconsumo por documento
        /// </summary>
        /// <param name="docResult"></param>
        /// <param name="its"></param>
        /// <param name="oc"></param>
        public static void ImputarImpoconsumo(DocumentContabResult docResult, List<Tuple<string, decimal,int>> its, ERPContext oc)
        {
            //el caso de compras y notas de egreso maneja un trato diferente con la cuenta del impoconsumo
            ClaseComprobanteEnum tipoclase = ClasesComprobante.Coleccion[docResult.ClaseDoc].Enumeracion;
            // The consumption tax is summed per account and data area. Example: items (A, area 1,
            // 10), (A, area 1, 5) and (A, area 2, 7) yield one line of 15 for area 1 and one of 7
            // for area 2.
            var grp = its.Select(i => new { ctaipoconID = i.Item1, vrico = i.Item2, areadatosID = i.Item3 }).GroupBy(it => new { it.ctaipoconID, it.areadatosID }).
                Select(g => new { g, g.Key.ctaipoconID }).
                Select(a => new { grupo = a, a.g.Key.areadatosID }).
                Select(a => new { grupoArea = a, sumVrIco = a.grupo.g.Sum(it => it.vrico) }).
                Select(a => new { ctaipoconID = a.grupoArea.grupo.ctaipoconID, areadatosID = a.grupoArea.areadatosID, sumVrIco = a.sumVrIco });
            //agrupo otra vez por cuenta
            foreach (var imp in grp.ToList())
            {
                // Groups whose total is zero produce no line, so items without consumption tax add
                // nothing.
                if (imp.sumVrIco != 0)
                {
                    var itcCab = new itcontab();
                    itcCab.auto = true;
                    itcCab.areadatosID = imp.areadatosID;
                    itcCab.cuentaID = imp.ctaipoconID;
                    itcCab.detalle = "IMPOCONSUMO";

                    // Sales invoices, sales returns and purchases debit the consumption tax
                    // account. Every other class credits it.
                    switch (tipoclase)
                    {
                        case ClaseComprobanteEnum.FacturaVenta:
                        case ClaseComprobanteEnum.DevolucionEnVentaRechazoMercancia:
                        case ClaseComprobanteEnum.Compras:
                            {
                                itcCab.debito = imp.sumVrIco;
                                itcCab.credito = 0; break;
                            }
                        default:
                            {
                                itcCab.debito = 0;
                                itcCab.credito = imp.sumVrIco; break;
                            }
                    }
                    // The line always uses the document's first third party, whatever third party
                    // the items carry.
                    itcCab.terceroID = docResult.TerceroID1;
                    itcCab.documentID = docResult.Id;
                    oc.itcontab.Add(itcCab);
                }
            }
        }
        /// <summary>
        /// Metodo que imputa el impoconsumo por documento
        /// </summary>
        /// <param name="docResult"></param>
        /// <param name="oc"></param>
        public static void ImputarImpoconsumoOld(DocumentContabResult docResult, ERPContext oc)
        {
            //el caso de compras y notas de egreso maneja un trato diferente con la cuenta del impoconsumo
            ClaseComprobanteEnum tipoclase = ClasesComprobante.Coleccion[docResult.ClaseDoc].Enumeracion;
            // The items are projected to account, value and area tuples and then grouped exactly
            // like the list-based overload. Only the source of the values differs.
            var grp = docResult.ItartsForContabResults.Select(i => Tuple.Create(i.GrupoCtasResult.ctaipoconID, i.VrIco, i.AreaDatosID)).ToList()
                .Select(i => new { ctaipoconID = i.Item1, vrico = i.Item2, areadatosID = i.Item3 }).GroupBy(it => new { it.ctaipoconID, it.areadatosID }).
                Select(g => new { g, g.Key.ctaipoconID }).
                Select(a => new { grupo = a, a.g.Key.areadatosID }).
                Select(a => new { grupoArea = a, sumVrIco = a.grupo.g.Sum(it => it.vrico) }).
                Select(a => new { ctaipoconID = a.grupoArea.grupo.ctaipoconID, areadatosID = a.grupoArea.areadatosID, sumVrIco = a.sumVrIco });
            //agrupo otra vez por cuenta
            foreach (var imp in grp.ToList())
            {
                if (imp.sumVrIco != 0)
                {
                    var itcCab = new itcontab();
                    itcCab.auto = true;
                    itcCab.areadatosID = imp.areadatosID;
                    itcCab.cuentaID = imp.ctaipoconID;
                    itcCab.detalle = "IMPOCONSUMO";

                    switch (tipoclase)
                    {
                        case ClaseComprobanteEnum.FacturaVenta:
                        case ClaseComprobanteEnum.DevolucionEnVentaRechazoMercancia:
                        case ClaseComprobanteEnum.Compras:
                            {
                                itcCab.debito = imp.sumVrIco;
                                itcCab.credito = 0; break;
                            }
                        default:
                            {
                                itcCab.debito = 0;
                                itcCab.credito = imp.sumVrIco; break;
                            }
                    }
                    itcCab.terceroID = docResult.TerceroID1;
                    itcCab.documentID = docResult.Id;
                    oc.itcontab.Add(itcCab);
                }
            }
        }
        /// <summary>
        /// Metodo que imputa el impoconsumo por documento
        /// </summary>
        /// <param name="docResult"></param>
        /// <param name="litItContab"></param>
        public static void ImputarImpoconsumoOld(DocumentContabResult docResult, List<itcontab> litItContab)
        {
            //el caso de compras y notas de egreso maneja un trato diferente con la cuenta del impoconsumo
            ClaseComprobanteEnum tipoclase = ClasesComprobante.Coleccion[docResult.ClaseDoc].Enumeracion;
            // This overload appends to the caller's list instead of the context, so the lines are
            // saved only if the caller adds that list.
            var grp = docResult.ItartsForContabResults.Select(i => Tuple.Create(i.GrupoCtasResult.ctaipoconID, i.VrIco, i.AreaDatosID)).ToList()
                .Select(i => new { ctaipoconID = i.Item1, vrico = i.Item2, areadatosID = i.Item3 }).GroupBy(it => new { it.ctaipoconID, it.areadatosID }).
                Select(g => new { g, g.Key.ctaipoconID }).
                Select(a => new { grupo = a, a.g.Key.areadatosID }).
                Select(a => new { grupoArea = a, sumVrIco = a.grupo.g.Sum(it => it.vrico) }).
                Select(a => new { ctaipoconID = a.grupoArea.grupo.ctaipoconID, areadatosID = a.grupoArea.areadatosID, sumVrIco = a.sumVrIco });
            //agrupo otra vez por cuenta
            foreach (var imp in grp.ToList())
            {
                if (imp.sumVrIco != 0)
                {
                    var itcCab = new itcontab();
                    itcCab.auto = true;
                    itcCab.areadatosID = imp.areadatosID;
                    itcCab.cuentaID = imp.ctaipoconID;
                    itcCab.detalle = "IMPOCONSUMO";

                    switch (tipoclase)
                    {
                        case ClaseComprobanteEnum.FacturaVenta:
                        case ClaseComprobanteEnum.DevolucionEnVentaRechazoMercancia:
                        case ClaseComprobanteEnum.Compras:
                            {
                                itcCab.debito = imp.sumVrIco;
                                itcCab.credito = 0; break;
                            }
                        default:
                            {
                                itcCab.debito = 0;
                                itcCab.credito = imp.sumVrIco; break;
                            }
                    }
                    itcCab.terceroID = docResult.TerceroID1;
                    itcCab.documentID = docResult.Id;
                    litItContab.Add(itcCab);
                }
            }
        }
        /// <summary>
        /// Setea los datos a un itcontab asociado a una forma de pago (itfpago)
        /// 
        /// * Detalle: Dependiendo de la clase de documento setea el detalle con el nro del documento y la observacion
        /// * CcostoID: prioridad -> primero del itfpagoInfoResult, segundo del doc, tercero del tipodoc
        /// * DocrelaID: doc.Id
        /// * CuotaDocr: itfp.Num
        /// * TerceroID:
        /// <example>
        /// * ejemplo1: si el documentoID es factura de venta, el imputarSucursalCon terceroPadre = false y el                  its.TerceroID = 1144 (un cliente hijo) el tercero que imputa es el its.TerceroID
        /// * ejemplo2: si el documentoID es factura de venta, el imputarSucursalCon terceroPadre = false y el                  its.TerceroID != 1144 (NO un cliente hijo) el tercero que imputa es el doc.TerceroID1
        /// * ejemplo3: si el documentoID es factura de venta, el imputarSucursalCon terceroPadre = true y el                   its.TerceroID = 1144 (un cliente hijo) el tercero que imputa es el its.TerceroPadreID
        /// * ejemplo4: si el documentoID es factura de venta, el imputarSucursalCon terceroPadre = true y el                   its.TerceroID != 1144 (NO un cliente hijo) el tercero que imputa es el doc.TerceroID1
        /// <example>  
        /// </summary>
        /// <param name="UoW"></param>
        /// <param name="itfpResult"></param>
        /// <param name="itcon"></param>
        /// <param name="docResult"></param>
        /// <param name="imputarSucursalConTerceroPadre"></param>
        /// <param name="DocIDAlterno"></param>
        /// <returns></returns>
        private static itcontab SetDatItfpago(UnitOfWorkEF UoW, ItFpagoInfoResult itfpResult, itcontab itcon, DocumentContabResult docResult, bool imputarSucursalConTerceroPadre, int? DocIDAlterno = null)
        {
            ERPContext oc = UoW.DC;

            itcon.itfpagoID = itfpResult.id;
            string Observa = null;
            //si la clase de documento es un cruce de cuentas por pagar (egreso, Nota Cred o Deb Causación) así que ponga al comienzo del detalle la observación
            if (docResult.ClaseDoc == ClasesComprobante.ComprobanteDeEgreso.Codigo
                || docResult.ClaseDoc == ClasesComprobante.ReciboDeCaja.Codigo
                || docResult.ClaseDoc == ClasesComprobante.NotaCreditoCausacionCxP.Codigo
                || docResult.ClaseDoc == ClasesComprobante.NotaDebitoCausacionCxC.Codigo)
            {
                Observa = StringHelper.Left(docResult.Observac, 200);
            }
            // long.Parse drops leading zeros from the number. Example: type "CE" and number
            // "000123" give "F.pago CE-123". A non-numeric number throws FormatException.
            itcon.detalle = string.Format("F.pago {0}-{1} {2}", docResult.Tipo, (long.Parse(docResult.Numero)).ToString().Trim(), !string.IsNullOrEmpty(Observa) ? ", " + Observa : null);
            // The cost center is taken from the payment line first, then the document, then the
            // document type. When all are empty, the cost center already on itcon is kept.
            if (!string.IsNullOrEmpty(itfpResult.ccostoID))
                itcon.ccostoID = itfpResult.ccostoID;
            else if (!string.IsNullOrEmpty(docResult.CcostoID))
                itcon.ccostoID = docResult.CcostoID;
            else if (!string.IsNullOrEmpty(docResult.TipodocCcostoID))
                itcon.ccostoID = docResult.TipodocCcostoID;
            itcon.docrelaID = docResult.Id;
            itcon.cuotadocr = itfpResult.num;
            // The payment line's third party wins. The parent third party is used only when it
            // exists and the flag asks for it. Otherwise the document's first third party is used.
            if (!string.IsNullOrEmpty(itfpResult.terceroID))
                itcon.terceroID = itfpResult.terceroID;
            else if (!string.IsNullOrEmpty(docResult.Tercero1PadreID) & imputarSucursalConTerceroPadre)
                itcon.terceroID = docResult.Tercero1PadreID;
            else itcon.terceroID = docResult.TerceroID1;
            // DocIDAlterno lets the line be stored under another document while docrelaID still
            // points to this one.
            if (DocIDAlterno == null)
            {
                itcon.documentID = docResult.Id;
            }
            else
            {
                itcon.documentID = DocIDAlterno.Value;
            }
            return itcon;
        }

        /// <summary>
        /// Setea los datos a un itcontab asociado a una forma de pago (itfpago)
        /// 
        /// * Detalle: Dependiendo de la clase de documento setea el detalle con el nro del documento y la observacion
        /// * CcostoID: prioridad -> primero del itfpagoInfoResult, segundo del doc, tercero del tipodoc
        /// * DocrelaID: doc.Id
        /// * CuotaDocr: itfp.Num
        /// * TerceroID:
        /// <example>
        /// * ejemplo1: si el documentoID es factura de venta, el imputarSucursalCon terceroPadre = false y el                  its.TerceroID = 1144 (un cliente hijo) el tercero que imputa es el its.TerceroID
        /// * ejemplo2: si el documentoID es factura de venta, el imputarSucursalCon terceroPadre = false y el                  its.TerceroID != 1144 (NO un cliente hijo) el tercero que imputa es el doc.TerceroID1
        /// * ejemplo3: si el documentoID es factura de venta, el imputarSucursalCon terceroPadre = true y el                   its.TerceroID = 1144 (un cliente hijo) el tercero que imputa es el its.TerceroPadreID
        /// * ejemplo4: si el documentoID es factura de venta, el imputarSucursalCon terceroPadre = true y el                   its.TerceroID != 1144 (NO un cliente hijo) el tercero que imputa es el doc.TerceroID1
        /// <example>  
        /// </summary>
        /// <param name="oc"></param>
        /// <param name="itfp"></param>
        /// <param name="itcon"></param>
        /// <param name="doc"></param>
        /// <param name="imputarSucursalConTerceroPadre"></param>
        /// <param name="DocIDAlterno"></param>
        /// <returns></returns>
        private static itcontab SetDatItfpagoOld(ERPContext oc, ItFpagoInfoResult itfp, itcontab itcon, DocumentContabResult doc, bool imputarSucursalConTerceroPadre, int? DocIDAlterno = null)
        {
            itcon.itfpagoID = itfp.id;
            string Observa = null;
            //si la clase de documento es un cruce de cuentas por pagar (egreso, Nota Cred o Deb Causación) así que ponga al comienzo del detalle la observación
            if (doc.ClaseDoc == ClasesComprobante.ComprobanteDeEgreso.Codigo
                || doc.ClaseDoc == ClasesComprobante.ReciboDeCaja.Codigo
                || doc.ClaseDoc == ClasesComprobante.NotaCreditoCausacionCxP.Codigo
                || doc.ClaseDoc == ClasesComprobante.NotaDebitoCausacionCxC.Codigo)
            {
                Observa = StringHelper.Left(doc.Observac, 200);
            }
            itcon.detalle = string.Format("F.pago {0}-{1} {2}", doc.Tipo, (long.Parse(doc.Numero)).ToString().Trim(), !string.IsNullOrEmpty(Observa) ? ", " + Observa : null);
            if (!string.IsNullOrEmpty(itfp.ccostoID))
                itcon.ccostoID = itfp.ccostoID;
            else if (!string.IsNullOrEmpty(doc.CcostoID))
                itcon.ccostoID = doc.CcostoID;
            else if (!string.IsNullOrEmpty(doc.TipodocCcostoID))
                itcon.ccostoID = doc.TipodocCcostoID;
            itcon.docrelaID = doc.Id;
            itcon.cuotadocr = itfp.num;
            if (!string.IsNullOrEmpty(itfp.terceroID))
                itcon.terceroID = itfp.terceroID;
            else if (!string.IsNullOrEmpty(doc.Tercero1PadreID) & imputarSucursalConTerceroPadre)
                itcon.terceroID = doc.Tercero1PadreID;
            else itcon.terceroID = doc.TerceroID1;
            if (DocIDAlterno == null)
            {
                itcon.documentID = doc.Id;
            }
            else
            {
                itcon.documentID = DocIDAlterno.Value;
            }

            return itcon;

        }

        /// <summary>
        /// Imputa las formas de pago (itfpago) del documento: una línea automática por forma de pago
        /// con valor, en la cuenta de la forma de pago. Entradas (ventas, recibos de caja, notas
        /// débito de cartera) debitan esa cuenta; las demás clases (egresos, compras, devoluciones,
        /// notas crédito) la acreditan. El resto de los datos (detalle, centro de costo, tercero,
        /// documento) los pone SetDatItfpago. DocIDAlterno guarda las líneas bajo otro documento
        /// (el padre, para los documentos hijos).
        /// </summary>
        public static void ImputarFormaPago(UnitOfWorkEF UoW, DocumentContabResult docResult, SalesCompanySettings salesSettings = null, int? DocIDAlterno = null)
        {
            foreach (var itcon in LineasFormaPago(docResult, salesSettings, (itfp, itcon, padre) => SetDatItfpago(UoW, itfp, itcon, docResult, padre, DocIDAlterno)))
                UoW.DC.itcontab.Add(itcon);
        }

        /// <summary>
        /// Como ImputarFormaPago, con SetDatItfpagoOld; las líneas se agregan al contexto.
        /// </summary>
        public static void ImputarFormaPagoOld(UnitOfWorkEF UoW, DocumentContabResult docResult, SalesCompanySettings salesSettings = null, int? DocIDAlterno = null)
        {
            foreach (var itcon in LineasFormaPago(docResult, salesSettings, (itfp, itcon, padre) => SetDatItfpagoOld(UoW.DC, itfp, itcon, docResult, padre, DocIDAlterno)))
                UoW.DC.itcontab.Add(itcon);
        }

        /// <summary>
        /// Como ImputarFormaPago, pero las líneas se agregan a la lista del llamador y no al contexto.
        /// </summary>
        public static void ImputarFormaPagoOld(List<itcontab> litItContab, DocumentContabResult docResult, SalesCompanySettings salesSettings = null)
        {
            litItContab.AddRange(LineasFormaPago(docResult, salesSettings, (itfp, itcon, padre) => SetDatItfpagoOld(null, itfp, itcon, docResult, padre)));
        }

        private static List<itcontab> LineasFormaPago(DocumentContabResult docResult, SalesCompanySettings salesSettings, Func<ItFpagoInfoResult, itcontab, bool, itcontab> setDatos)
        {
            var lineas = new List<itcontab>();
            if (docResult.ItFpagoInfoResults == null)
                return lineas;
            bool imputarSucursalConTerceroPadre = salesSettings != null && salesSettings.ImputarSucursalConTerceroPadre.Value == true;
            ClaseComprobanteEnum tipoclase = ClasesComprobante.Coleccion[docResult.ClaseDoc].Enumeracion;
            bool debita = tipoclase == ClaseComprobanteEnum.FacturaVenta || tipoclase == ClaseComprobanteEnum.Ventas
                || tipoclase == ClaseComprobanteEnum.RemisionPorVentaRealizada || tipoclase == ClaseComprobanteEnum.ReciboDeCaja
                || tipoclase == ClaseComprobanteEnum.ReciboDeCajaTarjeta || tipoclase == ClaseComprobanteEnum.RecibosParciales
                || tipoclase == ClaseComprobanteEnum.NotaDebitoCausacionCxC;
            foreach (var itfp in docResult.ItFpagoInfoResults)
            {
                if (itfp.vrfpago == 0)
                    continue;
                if (string.IsNullOrEmpty(itfp.cuentaID))
                    throw new ApplicationException($"La forma de pago '{itfp.fpagoID}' del documento {docResult.Tipo}-{docResult.Numero} no tiene cuenta contable");
                var itcon = new itcontab
                {
                    auto = true,
                    areadatosID = docResult.AreadatosID,
                    cuentaID = itfp.cuentaID,
                    debito = debita ? itfp.vrfpago : 0,
                    credito = debita ? 0 : itfp.vrfpago
                };
                lineas.Add(setDatos(itfp, itcon, imputarSucursalConTerceroPadre));
            }
            return lineas;
        }
        /// <summary>
        /// Retorna el ctainventID inicial de itart o el valor configurado en el grupo de cuentas a nivel de producto.
        /// </summary>
        /// <param name="itartForContabResult"></param>
        /// <returns></returns>
        public static string GetCtaInventID(DocumentContabItartResult itartForContabResult)
        {
            var grupo = itartForContabResult.GrupoCtasResult;
            string ctainventID = itartForContabResult.GrupoCtasResult.ctainventID;
            // The parent item's VAT rate, when present, takes precedence over the item's own rate.
            string TarIvaID = !string.IsNullOrEmpty(itartForContabResult.ItartPadreTarivaID) ? itartForContabResult.ItartPadreTarivaID : itartForContabResult.TarIvaID;
            if (!string.IsNullOrEmpty(TarIvaID) && !string.IsNullOrEmpty(grupo.datosextra))
            {
                var listadatosextra = DatosExtraHelper.GetObjectsFromJSON(grupo.datosextra);
                if (listadatosextra.Any(t => (int)t.TipoId == TiposDatosExtra.GrupoCtasCuentaInventarioPorImpuestoIva))
                {
                    // A group can override its inventory account per VAT rate through its extra
                    // data. SingleOrDefault throws if two entries share the same rate. With no
                    // match, the group's plain inventory account stays.
                    var ctapor = listadatosextra.OfType<GrupoCtasCuentaInventarioPorImpuestoIva>().ToList().SingleOrDefault(t => t.TarivaID == TarIvaID);
                    if (ctapor != null)
                        ctainventID = ctapor.CtaInventID;
                }
            }
            return ctainventID;
        }

        #region Imputacion por Inventario
        /// <summary>
        /// Genera la imputación en inventarios: items propios cuya clase sea salida, entrada, transformacion,
        /// ajuste, prefacpedv2, facturaventa, facturaserviciosprecin, facturaventaexportacion
        /// itart.Especial = true > va sin costo
        /// </summary>
        /// <param name="docResult"></param>
        /// <param name="oc"></param>
        /// <param name="notificador"></param>
        public static void GenerarImpuInventario(DocumentContabResult docResult, ERPContext oc, INotificaImpu notificador = null)
        {

            // Progress is reported through the optional notifier. A null notifier is passed
            // through to the helper unchanged.
            ImpuNotaInventario.NotifiCambiopaso(notificador,"Imputando costo de inventario",true);
            ClaseComprobanteEnum claseDocenum = ClasesComprobante.Coleccion[docResult.ClaseDoc].Enumeracion;
            string subclase = SubClasesComprobante.Coleccion[docResult.SubTipoDoc].Codigo;//no se usa, pero no borrar
            
            int totalItems = docResult.ItartsForContabResults.Count();
            int counter = 1;
            List<itcontab> litItContab = new List<itcontab>();
            ImpuNotaInventario.NotifiCambiopaso(notificador, "Imputando costo de inventario");
            foreach (var it in docResult.ItartsForContabResults)
            {
                if (it.TipoArt != TiposArticulo.Articulo.Codigo || docResult.Estado != 69 || docResult.ClaseDoc == ClasesComprobante.RemisionRecepcionOrdenDeCompra.Codigo)
                {
                    // Items with both zero cost and zero quantity produce no line.
                    if (it.VrCostoTotal != 0 || it.Cantidad != 0)
                    {
                        //si es un comprobante de fabricacion y el grupo de cuentas es de uno de estos tipos se exige la cuenta de productos en proceso
                        if (claseDocenum == ClaseComprobanteEnum.ComprobanteDeFabricacion
                            && (it.GrupoCtasResult.clase == ClaseGrupoCtas.MateriasPrimas.Codigo || it.GrupoCtasResult.clase == ClaseGrupoCtas.ArticuloNoinventariable.Codigo
                                || it.GrupoCtasResult.clase == ClaseGrupoCtas.MercanciasNoFabricadasEmpresa.Codigo))
                        {
                            if (string.IsNullOrEmpty(it.GrupoCtasResult.ctaproduprocesoID))
                                throw new ApplicationException($"No se especificó la cuenta para productos en proceso para el grupo de cuentas {it.GrupoCtasResult.nombre}");
                        }
                        else if (it.TipoArt == TiposArticulo.Articulo.Codigo)
                            ValidaCuentaInventario(it.GrupoCtasResult, it.ArticuloID, false);
                        

                        itcontab itcCab = new itcontab();
                        itcCab.auto = true;
                        itcCab.documentID = docResult.Id;
                        itcCab.itemsID = it.Id;
                        itcCab.areadatosID = it.AreaDatosID;
                        itcCab.costerror = it.CostError;
                        // The item's own third party wins over the document's.
                        if (!string.IsNullOrEmpty(it.TerceroID1))
                            itcCab.terceroID = it.TerceroID1;
                        else itcCab.terceroID = docResult.TerceroID1;

                        itcCab.ccostoID = it.CcostoFinalID;
                        itcCab.ref1 = it.Ref1;
                        itcCab.ref2 = it.Ref2;
                        itcCab.ref3 = it.Ref3;
                        bool validaCostoEnCero = true;

                        if (claseDocenum == ClaseComprobanteEnum.ComprobanteDeFabricacion)
                        {
                            //si el grupo de cuentas es productos manufacturados se toma la cuenta de inventario,
                            //si el grupo de cuentas es de otra clase se toma la cuenta de productos en proceso
                            if (it.GrupoCtasResult.clase == ClaseGrupoCtas.ProductosManufacturadosEmpresa.Codigo)
                            {
                                if (it.GrupoCtasResult.ctainventID == null)
                                    throw new ApplicationException($"Falta la cuenta de inventarios para el producto manufacturado: {it.NomArticulo}, asociado al grupo de cuentas: {it.GrupoCtasResult.nombre}");
                                itcCab.cuentaID = GetCtaInventID(it);
                            }
                            else
                            {
                                if (it.GrupoCtasResult.ctaproduprocesoID == null)
                                    throw new ApplicationException($"Falta la cuenta de inventarios para productos en proceso. Articulo: {it.NomArticulo}, asociado al grupo de cuentas: {it.GrupoCtasResult.nombre}");
                                itcCab.cuentaID = it.GrupoCtasResult.ctaproduprocesoID;
                            }
                        }
                        else
                        {
                            // Purchase-type services post to the article's inventory account in
                            // the warehouse's data area. Their detail is built from code, name and
                            // item detail.
                            if (it.TipoArt == TiposArticulo.Servicio.Codigo && it.TipoServArt == TiposServicioArt.Compra.Codigo)
                            {
                                itcCab.cuentaID = it.CtaInvenArtID;
                                itcCab.areadatosID = it.AreaDatosBodegaID;
                                itcCab.detalle = $"{it.ArticuloID} - {it.NomArticulo} {it.Detalle}";
                                validaCostoEnCero = false;
                            }

                            // Only lines still without an account reach this point. Under periodic
                            // inventory, set at company, group or document type level, the line
                            // goes to the group's cost account instead of inventory. Purchase
                            // returns use the return cost account.
                            if (string.IsNullOrEmpty(itcCab.cuentaID))
                            {
                                if (!docResult.EmpresaInveperio && !it.GrupoCtasResult.inveperio.GetValueOrDefault() && !docResult.TipodocInvePerio)
                                {
                                    if (it.GrupoCtasResult.ctainventID == null)
                                        throw new ApplicationException($"Falta la cuenta de inventarios para el artículo: {it.NomArticulo}, asociado al grupo de cuentas: {it.GrupoCtasResult.nombre}");
                                    itcCab.cuentaID = GetCtaInventID(it);
                                }
                                else 
                                {
                                    var grupo = it.GrupoCtasResult;
                                    if(claseDocenum != ClaseComprobanteEnum.DevolucionEnCompra)
                                    { //inveperio
                                        if (string.IsNullOrEmpty(grupo.ctacostocomID))
                                            throw new ApplicationException($"El grupo de cuenta '{grupo.id}' asociado al artículo '{it.ArticuloID}' no tiene asignada una cuenta de costos para inventario periodico");

                                        itcCab.cuentaID = grupo.ctacostocomID;
                                    }
                                    else
                                    {
                                        if (string.IsNullOrEmpty(grupo.ctadevcompID))
                                            throw new ApplicationException($"El grupo de cuenta '{grupo.id}' asociado al artículo '{it.ArticuloID}' no tiene asignada una cuenta de costos para inventario periodico para devolucion en compra");
                                        itcCab.cuentaID = grupo.ctadevcompID;
                                    }
                                }
                            }
                        }

                        // When no detail has been set, the item detail is used, cut to 300
                        // characters.
                        if (string.IsNullOrEmpty(itcCab.detalle))
                        {
                            itcCab.detalle = it.Detalle;
                        }

                        if (!string.IsNullOrEmpty(itcCab.detalle))
                        {
                            itcCab.detalle = StringHelper.Left(itcCab.detalle, 300);
                        }

                        decimal valorImputarTotal = 0;
                        switch (claseDocenum)
                        {
                            // A purchase return takes the quantity out with a negative sign. A
                            // positive total, including the consumption tax, is credited. Example:
                            // cost 800 plus tax 80 gives a credit of 880, while a total of -50
                            // gives a debit of 50.
                            case ClaseComprobanteEnum.DevolucionEnCompra:
                                itcCab.cantidad = decimal.Negate(it.Cantidad);
                                if (it.VrDto != 0)
                                {
                                    valorImputarTotal = it.VrCostoTotal;
                                }
                                else
                                    valorImputarTotal = it.VrCostoTotal;
                                //se suma el vr impoconsumo si lo hay
                                valorImputarTotal += it.VrIbuaIcui;
                                itcCab.debito = valorImputarTotal < 0 ? Math.Abs(valorImputarTotal) : 0;
                                itcCab.credito = valorImputarTotal > 0 ? valorImputarTotal : 0;
                                break;
                            case ClaseComprobanteEnum.EntradaDeInventarios:
                            case ClaseComprobanteEnum.EntradaPorProduccion:
                            case ClaseComprobanteEnum.SalidaDeInventarios:
                            case ClaseComprobanteEnum.SalidaPorAjusteAutomaticoNegativoDeBienes:
                                {
                                    // Outflows credit inventory for a positive cost and negate the
                                    // quantity. Entries debit inventory and keep the quantity
                                    // positive.
                                    if (claseDocenum == ClaseComprobanteEnum.SalidaDeInventarios ||
                                        claseDocenum == ClaseComprobanteEnum.SalidaPorAjusteAutomaticoNegativoDeBienes)
                                    {
                                        itcCab.cantidad = decimal.Negate(it.Cantidad);
                                        itcCab.debito = it.VrCostoTotal < 0 ? Math.Abs(it.VrCostoTotal) : 0;
                                        itcCab.credito = it.VrCostoTotal > 0 ? it.VrCostoTotal : 0;
                                    }
                                    else
                                    {
                                        itcCab.cantidad = it.Cantidad;
                                        itcCab.debito = it.VrCostoTotal > 0 ? it.VrCostoTotal : 0;
                                        itcCab.credito = it.VrCostoTotal < 0 ? Math.Abs(it.VrCostoTotal) : 0;
                                    }
                                    break;
                                }
                            case ClaseComprobanteEnum.ComprobanteDeFabricacion:
                                //los comprobantes de fabricacion el mismo saca los inventarios en salida y entrada
                                {
                                    // In fabrication, manufactured products are entries (debit,
                                    // positive quantity). Everything else is consumption (credit,
                                    // negative quantity).
                                    if (it.GrupoCtasResult.clase == ClaseGrupoCtas.ProductosManufacturadosEmpresa.Codigo)
                                    {
                                        itcCab.cantidad = it.Cantidad;
                                        itcCab.debito = it.VrCostoTotal > 0 ? it.VrCostoTotal : 0;
                                        itcCab.credito = it.VrCostoTotal < 0 ? Math.Abs(it.VrCostoTotal) : 0;
                                    }
                                    else
                                    {
                                        itcCab.cantidad = decimal.Negate(it.Cantidad);
                                        itcCab.debito = it.VrCostoTotal < 0 ? Math.Abs(it.VrCostoTotal) : 0;
                                        itcCab.credito = it.VrCostoTotal > 0 ? it.VrCostoTotal : 0;
                                    }
                                    break;
                                }
                            // The remaining classes add the consumption tax to the cost and debit
                            // positive totals. Example: cost 1,000 plus tax 50 gives a debit of
                            // 1,050.
                            default:
                            {
                                itcCab.cantidad = it.Cantidad;
                                valorImputarTotal = it.VrCostoTotal;
                                //se suma el vr impoconsumo si lo hay
                                valorImputarTotal += it.VrIbuaIcui;
                                itcCab.debito = valorImputarTotal > 0 ? valorImputarTotal : 0;
                                itcCab.credito = valorImputarTotal < 0 ? Math.Abs(valorImputarTotal) : 0;
                                break;
                            }
                        }
                        
                        // For purchases, inventory outflows and purchase returns, the tax bases
                        // and exogenous tax type are copied only when both values are present.
                        // Special items keep their line but with zero amounts.
                        if (docResult.ClaseDoc == ClasesComprobante.Compras.Codigo || docResult.ClaseDoc == ClasesComprobante.SalidaDeInventarios.Codigo || docResult.ClaseDoc == ClasesComprobante.DevolucionEnCompra.Codigo)
                        {
                            if (it.VrValor2 != null)
                            {
                                if (it.VrValor3 != null)
                                {
                                    itcCab.@base = it.VrValor2.Value;
                                    itcCab.base2 = it.VrValor3;
                                    itcCab.tipoimpexogena = it.TipoImpExogena;
                                    itcCab.nodeduc = false;
                                }
                            }
                            if(it.Especial.GetValueOrDefault(false))
                            {
                                itcCab.debito = 0;
                                itcCab.credito = 0;
                            }
                            
                        }

                        litItContab.Add(itcCab);

                        //en la devolucion en compra con descuento se reconoce el ingreso o gasto del proveedor
                        if (docResult.ClaseDoc == ClasesComprobante.DevolucionEnCompra.Codigo && it.VrDto != 0)
                        {
                            if (oc.Database.GetDbConnection().Database == "brirotix" || oc.Database.GetDbConnection().Database == "pruebabrirotix")
                            {
                                var grupoDev = it.GrupoCtasResult;
                                if (grupoDev.ctaingredevcompID == null)
                                    throw new ApplicationException($"Falta configurar la cuenta Devol. Compras ajuste x dcto (CR). En el modelo de contabilización '{grupoDev.nombre}'.");
                                if (grupoDev.ctagastodevcompID == null)
                                    throw new ApplicationException($"Falta configurar la cuenta Devol. Compras ajuste x dcto (DB). En el modelo de contabilización '{grupoDev.nombre}'.");

                                itcontab itcDto = new itcontab();
                                itcDto.auto = true;
                                itcDto.areadatosID = it.AreaDatosID;
                                itcDto.documentID = docResult.Id;
                                itcDto.terceroID = docResult.TerceroID1;
                                itcDto.ccostoID = it.CcostoFinalID;
                                itcDto.cuentaID = it.VrDto < 0 ? grupoDev.ctagastodevcompID : grupoDev.ctaingredevcompID;
                                itcDto.debito = it.VrDto < 0 ? Math.Abs(it.VrDto) : 0;
                                itcDto.credito = it.VrDto > 0 ? it.VrDto : 0;
                                itcDto.detalle = "Reconocimiento ingreso/gasto proveedor";
                                docResult.Itcontabsauto.Add(itcDto);
                            }
                        }
                    }
                    //agregamos el notificador
                    ImpuNotaInventario.NotifiProgreso(notificador, totalItems, counter);
                    counter++;
                }
            }

            // Lines are summarised before they are added to the document's automatic lines. Equal
            // account, area, cost center, detail and third party become one line.
            foreach (var itc in GetContabilizacionInventarioResumida(docResult.Id, litItContab))
            {
                docResult.Itcontabsauto.Add(itc);
            }
            
        } //fin del Imputar Inventario

        
        #endregion

        #region Imputación Cuentas
        /// <summary>
        /// Aplica el Métdo Imputar para el tipo Traslado de Cuentas
        /// </summary>
        /// <param name="documentoID"></param>
        /// <param name="delegateCreateUoW"></param>
        /// <param name="UoWex"></param>
        /// <returns></returns>
        private static bool ImpuTrasladoCuentas(int documentoID, Func<UnitOfWorkEF> delegateCreateUoW, UnitOfWorkEF UoWex = null)
        {
            UnitOfWorkEF UoW = UoWex ?? delegateCreateUoW();
            ERPContext oc = UoW.DC;
            bool blnEjecutado = true;
            List<itcontab> itcsAjustes = null;
            try
            {
                // The adjustments are built from the manual lines before anything is deleted. The
                // delete below runs as raw SQL against rows already stored. It does not touch
                // these new entities, which are still only in the change tracker.
                itcsAjustes = HacerAjusteInterareas(UoW, documentoID);

                // A zero row count means no document row with this id exists. The method stops
                // before any automatic lines are deleted or saved.
                if (MarcarDocComoImputado(oc, documentoID, false) == 0) //marca el documento como imputado
                    throw new ApplicationException("La nota de contabilidad no se marcó como imputada, es posible que el documento no exista");
                // Old automatic lines must be gone before the save below. Otherwise a reposting
                // would leave the previous adjustments next to the new ones and double them.
                EliminarImputacionAuto(oc, documentoID);  //Elimina la imputacion automatica

                UoW.BulkSaveChanges(false);


                // The totals are recalculated only after the save, so the debit and credit sums
                // include the lines written just above.
                CalcularSumasIguales(oc, documentoID);

                // The raw SQL updates change the document row behind the context's back. A tracked
                // copy is reloaded so later code in the same unit of work sees imputado and the
                // new totals.
                var documentoDetached = oc.documento.Local.SingleOrDefault(t => t.id == documentoID);
                if (documentoDetached != null)
                    oc.Entry(documentoDetached).Reload();
            }
            catch (Exception e)
            {
                // Rethrowing this way replaces the exception's stack trace with this frame.
                throw e;
            }
            finally
            {
                // The context and unit of work are disposed only when they were created here. A
                // unit of work passed in by the caller stays open for the caller's own steps.
                if (UoWex == null)
                {
                    oc.Dispose();
                    UoW.Dispose();
                }
            }
            return blnEjecutado;
        }

        /// <summary>
        /// Aplica el Métdo Imputar para el tipo NC - ND - OCR - RP
        /// </summary>
        /// <param name="documentoID"></param>
        /// <param name="delegateCreateUoW"></param>
        /// <param name="UoWex"></param>
        /// <returns></returns>
        private static bool ImpuNotaCont(int documentoID, Func<UnitOfWorkEF> delegateCreateUoW, UnitOfWorkEF UoWex = null)
        {
            UnitOfWorkEF UoW = UoWex ?? delegateCreateUoW();
            ERPContext oc = UoW.DC;
            bool blnEjecutado = true;

            try
            {
                // Notes of these classes carry only manually entered lines. Posting here therefore
                // marks the document and recalculates its totals. It does not delete or generate
                // automatic lines.
                if (MarcarDocComoImputado(oc, documentoID, false) == 0) //marca el documento como imputado
                    throw new ApplicationException("La nota de contabilidad no se marcó como imputada, es posible que el documento no exista");

                CalcularSumasIguales(oc, documentoID);
                var documentoDetached = oc.documento.Local.SingleOrDefault(t => t.id == documentoID);
                if (documentoDetached != null)
                    oc.Entry(documentoDetached).Reload();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (UoWex == null)
                {
                    oc.Dispose();
                    UoW.Dispose();
                }
            }

            return blnEjecutado;
        }

        private static List<itcontab> HacerAjusteInterareas(UnitOfWorkEF UoW, int documentoID)
        {
            ERPContext oc = UoW.DC;

            var localitcons = from itc in oc.itcontab where itc.documentID == documentoID && itc.auto == false select itc;
            // Only the manual lines (auto = false) of the document are grouped by data area and
            // account. Groups whose debits and credits already cancel are dropped, so only
            // unbalanced area/account pairs produce an adjustment.
            var groupdebcre = from itc in localitcons
                              group itc by new { itc.areadatosID, itc.cuentaID } into g
                              where g.Sum(t => t.debito - t.credito) != 0
                              select new { g.Key.areadatosID, g.Key.cuentaID, debito = g.Sum(t => t.debito), credito = g.Sum(t => t.credito) };

            // valajuste is the group's debit minus credit. Example: debit 1,000 and credit 400
            // give 600, which is posted as a credit of 600 to the balancing account in the same
            // area.
            var ajustes = (from gp in groupdebcre
                           where gp.debito - gp.credito != 0
                           select new { gp.cuentaID, valajuste = gp.debito - gp.credito, gp.areadatosID }).ToList();

            List<itcontab> itcsAjustes = new List<itcontab>();


            if (ajustes.Any())
            {
                // The balancing account comes from the accounting company settings. When it is
                // null, no adjustment lines are created and an empty list is returned. The
                // document is still marked and totalled by the caller.
                var cta = new ERP.Core.AccountingCompanySettings(UoW).CtaBalanceoInterad.Value;
                if (cta != null)
                {
                    foreach (var aju in ajustes)
                    {
                        // A positive net is offset with a credit and a negative net with a debit,
                        // always as an absolute value. Each area and account then nets to zero
                        // once the adjustment is saved.
                        if (aju.valajuste > 0)
                        {
                            var itc = new itcontab { cuentaID = cta, auto = true, documentID = documentoID,
                                credito = Math.Abs(aju.valajuste), areadatosID = aju.areadatosID };
                            itcsAjustes.Add(itc);
                        }
                        else
                        {
                            var itc = new itcontab
                            {
                                cuentaID =                      cta,
                                auto = true,
                                documentID = documentoID,
                                debito = System.Math.Abs(aju.valajuste),
                                areadatosID = aju.areadatosID
                            };
                            itcsAjustes.Add(itc);
                        }
                    }
                    foreach (var itc in itcsAjustes)
                    {
                        // The adjustments are only added to the context here. They reach the
                        // database in the caller's BulkSaveChanges, after the old automatic lines
                        // have been deleted.
                        oc.itcontab.Add(itc);
                    }
                }
            }
            return itcsAjustes;
        }

        /// <summary>
        /// Aplica el Métdo Imputar para el tipo comprobante de egreso
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="delegateCreateUoW"></param>
        /// <param name="UoWex"></param>
        /// <returns></returns>
        private static bool ImpuCompEgreso(DocumentContabResult doc, Func<UnitOfWorkEF> delegateCreateUoW, UnitOfWorkEF UoWex = null)


        {
            UnitOfWorkEF UoW = UoWex ?? delegateCreateUoW();
            ERPContext oc = UoW.DC;

            if (doc == null)
                throw new ApplicationException("No se encontró el documento");

            //aqui se aplica la imputacion para el comprobante de egreso
            ImputarFormaPagoOld(UoW, doc);

            MarcarDocComoImputado(oc, doc.Id, false); //marca el documento como imputado
            EliminarImputacionAuto(oc, doc.Id);  //Elimina la imputacion automatica
            UoW.BulkSaveChanges(false);
            CalcularSumasIguales(oc, doc.Id);
            var documentoDetached = oc.documento.Local.SingleOrDefault(t => t.id == doc.Id);
            if (documentoDetached != null)
                oc.Entry(documentoDetached).Reload();
            if (UoWex == null)
            {
                oc.Dispose();
                UoW.Dispose();
            }

            return true;
        }

        /// <summary>
        /// Aplica el Métdo Imputar para el tipo Recibo de caja
        /// </summary>
        /// <param name="docResult">Documento contable</param>
        /// <param name="delegateCreateUoW"></param>
        /// <param name="UoWex"></param>
        /// <returns></returns>
        private static bool ImpuReciboCaja(DocumentContabResult docResult, Func<UnitOfWorkEF> delegateCreateUoW, UnitOfWorkEF UoWex = null)
        {
            UnitOfWorkEF UoW = UoWex ?? delegateCreateUoW();
            ERPContext oc = UoW.DC;

            if (docResult == null)
                throw new ApplicationException("No se encontró el documento");
            //aqui se aplica la imputacion para el recibo de caja
            ImputarFormaPagoOld(UoW, docResult);

            MarcarDocComoImputado(oc, docResult.Id); //marca el documento como imputado
            EliminarImputacionAuto(oc, docResult.Id);  //Elimina la imputacion automatica
            UoW.BulkSaveChanges(false);
            CalcularSumasIguales(oc, docResult.Id);
            var documentoDetached = oc.documento.Local.SingleOrDefault(t => t.id == docResult.Id);
            if (documentoDetached != null)
                oc.Entry(documentoDetached).Reload();
            if (UoWex == null)
            {
                oc.Dispose();
                UoW.Dispose();
            }
            return true;
        }

        #endregion
        /// <summary>
        /// Genera Imputación en inventarios y costo de ventas: Items clase venta, costo: itart.Especial = true > no se manda a contabilizar
        /// </summary>                 
        /// <param name="oc"></param>
        /// <param name="docResult"></param>
        /// <param name="tipocosteo"></param>
        /// <param name="paramVenta"></param>
        public static void GenerarImpuInvenCostoVenta(ERPContext oc, DocumentContabResult docResult, TipoImpuCosteoEnum tipocosteo = TipoImpuCosteoEnum.InventarioMasCostoVentas, SalesCompanySettings paramVenta = null)
        {
            ClaseComprobanteEnum claseDocemun = ClasesComprobante.Coleccion[docResult.ClaseDoc].Enumeracion;
            // When the sales settings treat bonus items as gifts, special items use the gift cost
            // account. The filter still requires the group's own cost-of-sales account. Cost is
            // summed per data area, account and cost center.
            var itcontabsauto = docResult.ItartsForContabResults.Select(it => new { it, ctacostovenID = paramVenta != null && paramVenta.AplicarProductosBonificadosComoObsequio.Value && it.Especial.GetValueOrDefault(false) ? paramVenta.CtaIDCostoProductosObsequios.Value : it.GrupoCtasResult.ctacostovenID })
                .Where(a => !string.IsNullOrEmpty(a.it.GrupoCtasResult.ctacostovenID) && a.it.TipoArt == TiposArticulo.Articulo.Codigo)
                .GroupBy(a => new { a.it.AreaDatosID, a.ctacostovenID, ccostoID = GetCcosto(docResult, a.it) }, a => a.it)
                .Select(it => new { it.Key.AreaDatosID, it.Key.ctacostovenID, it.Key.ccostoID, vrcostototal = it.Sum(t => t.VrCostoTotal) }).ToList();
            if (tipocosteo == TipoImpuCosteoEnum.InventarioMasCostoVentas)
            {
                List<itcontab> listItContab = new List<itcontab>();
                foreach (var it in docResult.ItartsForContabResults)
                {
                    var grupocta = it.GrupoCtasResult;
                    // Inventory lines are produced only for stock articles under perpetual
                    // inventory, with no periodic flag on company, group or document type.
                    // Cost-of-sales lines below are produced in either case.
                    if (it.TipoArt == TiposArticulo.Articulo.Codigo && !docResult.EmpresaInveperio &&
                        !grupocta.inveperio.GetValueOrDefault() && !docResult.TipodocInvePerio)
                    {
                        {
                            if ((it.VrCostoTotal != 0 || it.Cantidad != 0))
                            {
                                ValidaCuentaInventario(grupocta, it.ArticuloID, false);

                                // A perpetual-inventory article without a cost-of-sales account
                                // stops the posting, because its inventory movement would
                                // otherwise have no counterpart.
                                if (string.IsNullOrEmpty(grupocta.ctacostovenID))
                                    throw new Exception(string.Format("EL grupo de cuentas '{0}' asociado al artículo '{1}' no tiene cuenta de costo de ventas, por lo tanto no se generará la imputación del documento.", grupocta.nombre, it.ArticuloID));

                                var itcCab = new itcontab();
                                itcCab.areadatosID = it.AreaDatosID;
                                itcCab.auto = true;
                                itcCab.documentID = docResult.Id;
                                itcCab.cuentaID = GetCtaInventID(it);

                                itcCab.detalle = it.Detalle;
                                itcCab.ref1 = it.Ref1;
                                itcCab.ref2 = it.Ref2;
                                itcCab.ref3 = it.Ref3;
                                // For sales invoices, sales remisiones and sales returns, a
                                // positive cost debits inventory and the cost line below takes the
                                // opposite side. Other classes use the reverse signs.
                                switch (claseDocemun)
                                {
                                    case ClaseComprobanteEnum.FacturaVenta:
                                    case ClaseComprobanteEnum.RemisionPorVentaRealizada:
                                    case ClaseComprobanteEnum.DevolucionEnVentaRechazoMercancia:
                                        {
                                            itcCab.debito = it.VrCostoTotal > 0 ? it.VrCostoTotal : 0;
                                            itcCab.credito = it.VrCostoTotal < 0 ? Math.Abs(it.VrCostoTotal) : 0;
                                            break;
                                        }

                                    default:
                                        {
                                            itcCab.debito = it.VrCostoTotal < 0 ? Math.Abs(it.VrCostoTotal) : 0;
                                            itcCab.credito = it.VrCostoTotal > 0 ? it.VrCostoTotal : 0;
                                            break;
                                        }
                                }
                                SetCcosto(docResult, itcCab, it);
                                listItContab.Add(itcCab);
                            }
                        }
                    }
                }

                foreach (var itc in GetContabilizacionInventarioResumida(docResult.Id, listItContab))
                {
                    oc.itcontab.Add(itc);
                }
            }

            // Groups that sum to zero produce no cost line.
            foreach (var it in itcontabsauto)
            {
                if (it.vrcostototal != 0)
                {
                    itcontab itcCabCosto = new itcontab();

                    itcCabCosto.areadatosID = it.AreaDatosID;
                    itcCabCosto.auto = true;
                    itcCabCosto.cuentaID = it.ctacostovenID;
                    switch (claseDocemun)
                    {
                        case ClaseComprobanteEnum.FacturaVenta:
                        case ClaseComprobanteEnum.RemisionPorVentaRealizada:
                        case ClaseComprobanteEnum.DevolucionEnVentaRechazoMercancia:
                        {
                            itcCabCosto.debito = it.vrcostototal < 0 ? Math.Abs(it.vrcostototal) : 0;
                            itcCabCosto.credito = it.vrcostototal > 0 ? it.vrcostototal : 0;
                            break;
                        }
                        default:
                            {
                                itcCabCosto.debito = it.vrcostototal > 0 ? it.vrcostototal : 0;
                                itcCabCosto.credito = it.vrcostototal < 0 ? Math.Abs(it.vrcostototal) : 0;
                                break;
                            }
                    }
                    itcCabCosto.documentID = docResult.Id;
                    // A program cost center on the document overrides the cost center computed per
                    // item.
                    itcCabCosto.ccostoID = !string.IsNullOrEmpty(docResult.ProgramaCcostoID) ? docResult.ProgramaCcostoID : it.ccostoID;
                    itcCabCosto.terceroID = docResult.TerceroID1;
                    oc.itcontab.Add(itcCabCosto);
                }
            }
        }
        /// <summary>
        /// Imputacion a costo de ventas, aplica para documentos que son FACTURAVENTA y FACTURAVENTAEXP
        /// y que es un producto manufacturado o una mercancia no fabricada por la empresa
        /// </summary>
        /// <param name="listItContab"></param>
        /// <param name="docResult"></param>
        /// <param name="tipocosteo"></param>
        /// <param name="paramVenta"></param>
        public static void GenerarImpuInvenCostoVenta(List<itcontab> listItContab, DocumentContabResult docResult, 
            TipoImpuCosteoEnum tipocosteo = TipoImpuCosteoEnum.InventarioMasCostoVentas, SalesCompanySettings paramVenta = null)
        {
            ClaseComprobanteEnum claseDocemun = ClasesComprobante.Coleccion[docResult.ClaseDoc].Enumeracion;

            // This overload fills the caller's list instead of the context. It follows the same
            // rules as the overload above.
            var its = docResult.ItartsForContabResults;

            var itcontabsauto = its.Select(it => new { it, ctacostovenID = paramVenta != null && paramVenta.AplicarProductosBonificadosComoObsequio.Value && it.Especial.GetValueOrDefault(false) ? paramVenta.CtaIDCostoProductosObsequios.Value : it.GrupoCtasResult.ctacostovenID })
                .Where(a => !string.IsNullOrEmpty(a.it.GrupoCtasResult.ctacostovenID) && a.it.TipoArt == TiposArticulo.Articulo.Codigo).
                GroupBy(a => new { a.it.AreaDatosID, a.ctacostovenID, ccostoID = GetCcosto(docResult, a.it) }, a => a.it).
                Select(it => new { it.Key.AreaDatosID, it.Key.ctacostovenID, it.Key.ccostoID, vrcostototal = it.Sum(t => t.VrCostoTotal) }).ToList();

            if (tipocosteo == TipoImpuCosteoEnum.InventarioMasCostoVentas)
            {
                List<itcontab> listItContabDetalle = new List<itcontab>();
                foreach (var it in docResult.ItartsForContabResults)
                {
                    var grupocta = it.GrupoCtasResult;
                    //se tiene presente la tarifa iva del padre por medio de GetCtaInventID
                    if (it.TipoArt == TiposArticulo.Articulo.Codigo && !docResult.EmpresaInveperio &&
                        !grupocta.inveperio.GetValueOrDefault() && !docResult.TipodocInvePerio)
                    {
                        {
                            if ((it.VrCostoTotal != 0 || it.Cantidad != 0))
                            {
                                ValidaCuentaInventario(grupocta, it.ArticuloID, false);

                                if (string.IsNullOrEmpty(grupocta.ctacostovenID))
                                    throw new Exception(string.Format("EL grupo de cuentas '{0}' asociado al artículo '{1}' no tiene cuenta de costo de ventas, por lo tanto no se generará la imputación del documento.", grupocta.nombre, it.ArticuloID));

                                var itcCab = new itcontab();
                                itcCab.areadatosID = it.AreaDatosID;
                                itcCab.auto = true;
                                itcCab.documentID = docResult.Id;
                                itcCab.cuentaID = GetCtaInventID(it);

                                itcCab.detalle = it.Detalle;
                                itcCab.ref1 = it.Ref1;
                                itcCab.ref2 = it.Ref2;
                                itcCab.ref3 = it.Ref3;
                                switch (claseDocemun)
                                {
                                    case ClaseComprobanteEnum.FacturaVenta:
                                    case ClaseComprobanteEnum.RemisionPorVentaRealizada:
                                    case ClaseComprobanteEnum.DevolucionEnVentaRechazoMercancia:
                                        {
                                            itcCab.debito = it.VrCostoTotal > 0 ? it.VrCostoTotal : 0;
                                            itcCab.credito = it.VrCostoTotal < 0 ? Math.Abs(it.VrCostoTotal) : 0;
                                            break;
                                        }

                                    default:
                                        {
                                            itcCab.debito = it.VrCostoTotal < 0 ? Math.Abs(it.VrCostoTotal) : 0;
                                            itcCab.credito = it.VrCostoTotal > 0 ? it.VrCostoTotal : 0;
                                            break;
                                        }
                                }
                                SetCcosto(docResult, itcCab, it);
                                listItContabDetalle.Add(itcCab);
                            }
                        }
                    }

                }
                foreach (var itc in GetContabilizacionInventarioResumida(docResult.Id, listItContabDetalle))
                {
                    listItContab.Add(itc);
                }
            }

            foreach (var it in itcontabsauto)
            {
                if (it.vrcostototal != 0)
                {
                    itcontab itcCabCosto = new itcontab();

                    itcCabCosto.areadatosID = it.AreaDatosID;
                    itcCabCosto.auto = true;
                    itcCabCosto.cuentaID = it.ctacostovenID;
                    switch (claseDocemun)
                    {
                        case ClaseComprobanteEnum.FacturaVenta:
                        case ClaseComprobanteEnum.RemisionPorVentaRealizada:
                        case ClaseComprobanteEnum.DevolucionEnVentaRechazoMercancia:
                        {
                            itcCabCosto.debito = it.vrcostototal < 0 ? Math.Abs(it.vrcostototal) : 0;
                            itcCabCosto.credito = it.vrcostototal > 0 ? it.vrcostototal : 0;
                            break;
                        }
                        default:
                            {
                                itcCabCosto.debito = it.vrcostototal > 0 ? it.vrcostototal : 0;
                                itcCabCosto.credito = it.vrcostototal < 0 ? Math.Abs(it.vrcostototal) : 0;
                                break;
                            }
                    }
                    itcCabCosto.documentID = docResult.Id;
                    itcCabCosto.ccostoID = !string.IsNullOrEmpty(docResult.ProgramaCcostoID) ? docResult.ProgramaCcostoID : it.ccostoID;
                    itcCabCosto.terceroID = docResult.TerceroID1;
                    listItContab.Add(itcCabCosto);
                }
            }


        }
        /// <summary>
        /// Metodo que asigna la propiedad ccosto de itcontab siempre y cuando no sea una cuenta Multi CCosto
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="itcont"></param>
        /// <param name="it"></param>
        public static void SetCcosto(DocumentContabResult doc, itcontab itcont,DocumentContabItartResult it)
        {
            //Asignamos el centro de costo de las cuenta Multi CCosto dependiendo del centro de costo de la planta.
            itcont.ccostoID = GetCcosto(doc, it);
        }
        /// <summary>
        /// Metodo que obtiene el centro de costo para un itcontab: primero el del item, luego el del grupo de cuentas y por último el del documento
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="it"></param>
        public static string GetCcosto(DocumentContabResult doc, DocumentContabItartResult it)
        {
            // The cost center is taken from the item first, then the account group, then the
            // document. It is null when none of them is set.
            if (!string.IsNullOrEmpty(it.ccostoID))
                return it.ccostoID;
            else if (it.GrupoCtasResult != null && !string.IsNullOrEmpty(it.GrupoCtasResult.ccostoID))
                return it.GrupoCtasResult.ccostoID;
            else  if (!string.IsNullOrEmpty(doc.CcostoID))
                return doc.CcostoID;

            return null;
           
        }
        /// <summary>
        /// Metodo que asigna la propiedad ccosto de itcontab con el centro de costo del documento
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="itcont"></param>
        public static void SetCcostoTodo(DocumentInfoResult doc,  itcontab itcont)
        {
            itcont.ccostoID =doc.ccostoID;

        }
        /// <summary>
        /// Metodo encargado de la Imputación en Inventarios y costo de ventas en las ventas FacturaVenta, RemisionPorVentaRealizada,
        /// VentasExpo, DevolucionEnVentaRechazoMercancia, DevolucionMuestrasNoVendidas, FacturaPrecinServicios
        /// </summary>
        /// <param name="documentoID"></param>
        /// <param name="delegateCreateUoW"></param>
        /// <param name="UoWex"></param>
        /// <param name="tipocosteo"></param>
        public static void ImputarInventarioEnVentas(int documentoID, Func<UnitOfWorkEF> delegateCreateUoW, UnitOfWorkEF UoWex = null,
            TipoImpuCosteoEnum tipocosteo = TipoImpuCosteoEnum.InventarioMasCostoVentas)
		{
            UnitOfWorkEF UoW = UoWex ?? delegateCreateUoW();
            ERPContext oc = UoW.DC;
            List<itcontab> ls = new List<itcontab>();
            var docinfo = UoW.DocumentoRepo.GetDocumentForContabResult(documentoID);           

            if (docinfo == null) throw new System.ApplicationException("No se encontró el documento");            
            
            // No sales settings are passed, so the gift cost account is never used from this entry
            // point.
            GenerarImpuInvenCostoVenta(ls, docinfo, tipocosteo);

            // Lines already added to the context by earlier steps in the same unit of work get the
            // document's third party and cost center where they lack them.
            var lsdebitos = oc.ChangeTracker.Entries<itcontab>().Where(t => t.State == EntityState.Added).Select(t => t.Entity).ToList();
            foreach (var itc in lsdebitos)
            {
                if (string.IsNullOrEmpty(itc.terceroID)) itc.terceroID = docinfo.TerceroID1;
                if (string.IsNullOrEmpty(itc.ccostoID)) itc.ccostoID = docinfo.CcostoID;
            }

            try
            {
                foreach (var itc in ls)
                {
                    itc.documentID = docinfo.Id;
                    itc.auto = true;
                    // The document's parent third party, when present, replaces the third party of
                    // every generated line.
                    itc.terceroID = !string.IsNullOrEmpty(docinfo.Tercero1PadreID) ? docinfo.Tercero1PadreID : docinfo.TerceroID1;
                    if (string.IsNullOrEmpty(itc.ccostoID)) itc.ccostoID = docinfo.CcostoID;

                    var claseDocEnum = ClasesComprobante.Coleccion[docinfo.ClaseDoc].Enumeracion;
                    // Sales invoices and returns relate their lines to the first related document
                    // when there is one. Other classes relate them to the document itself.
                    if (claseDocEnum == ClaseComprobanteEnum.FacturaVenta || claseDocEnum == ClaseComprobanteEnum.DevolucionEnVentaRechazoMercancia) //si es fac de venta o dev venta
                        itc.docrelaID = docinfo.DocRela1ID ?? docinfo.Id;
                    else
                        itc.docrelaID = docinfo.Id;
                    oc.itcontab.Add(itc);

                }
                
                // The old costing lines are deleted by SQL before the save, so the new lines,
                // which are still only tracked, are not removed.
                MarcarDocComoImputado(oc, docinfo.Id, true); //marca el documento como imputado
                EliminarImputacionCosteo(oc, docinfo.Id, tipocosteo);

                UoW.BulkSaveChanges(false);
                
                CalcularSumasIguales(oc, docinfo.Id);
                
                var documentoDetached = oc.documento.Local.SingleOrDefault(t => t.id == docinfo.Id);
                if (documentoDetached != null)
                    oc.Entry(documentoDetached).Reload();

                // The owned context is disposed only on success. When an exception occurs it is
                // wrapped and rethrown without disposing.
                if (UoWex == null)
                {
                    oc.Dispose();
                    UoW.Dispose();
                }
            }
            catch (Exception e)
            {
                throw new Exception("Error generando imputación de inventarios y costo de ventas para el documento.", e);
            }
        }

        #endregion

		/// <summary>
		/// Metodo que resume los itcontab con igualdad en las propiedades suministradas.
		/// </summary>
		/// <param name="documentoID"></param>
		/// <param name="itcontabsDetallados"></param>
		/// <returns></returns>
		public static List<itcontab> GetContabilizacionInventarioResumida(int documentoID, List<itcontab> itcontabsDetallados)
		{
			// Lines merge only when every key field matches, including detalle, terceroID and
			// auto. Two items with different detail text therefore stay as separate lines. Debit,
			// credit, base and base2 are summed, with a null base2 counted as 0.
			var its = from i in itcontabsDetallados
					  group i by new
					  {
						  i.cuentaID,
						  i.ccostoID,
						  i.areadatosID,
						  i.empresaID,
						  i.detalle,
						  i.terceroID,
						  i.tipoimpexogena,
						  i.nodeduc,
						  i.auto
					  } into g
					  select new
					  {
						  g.Key.cuentaID,
						  g.Key.ccostoID,
						  g.Key.areadatosID,
						  g.Key.empresaID,
						  g.Key.detalle,
						  g.Key.terceroID,
						  g.Key.tipoimpexogena,
						  g.Key.nodeduc,
						  g.Key.auto,
						  debito = g.Sum(i => i.debito),
						  credito = g.Sum(i => i.credito),
						  @base = g.Sum(i => i.@base),
						  base2 = g.Sum(i => i.base2 ?? 0)
					  };

			List<itcontab> listItc = new List<itcontab>();

			foreach (var it in its)
			{
				itcontab itCont = new itcontab();
				itCont.areadatosID = it.areadatosID;
				itCont.empresaID = it.empresaID;
				itCont.auto = it.auto;
				// documentID comes from the argument, not from the detailed lines, so all output
				// lines belong to the given document.
				itCont.documentID = documentoID;
				itCont.cuentaID = it.cuentaID;
				itCont.debito = it.debito;
				itCont.credito = it.credito;
				itCont.ccostoID = it.ccostoID;
				itCont.terceroID = it.terceroID;
				itCont.detalle = it.detalle;
				itCont.@base = it.@base;
				itCont.base2 = it.base2;
				itCont.tipoimpexogena = it.tipoimpexogena;
				itCont.nodeduc = it.nodeduc;
				// Every summarised line gets ref1 "(INV)". Any ref1 to ref3 on the detailed lines
				// is dropped because those fields are not part of the key.
				itCont.ref1 = "(INV)";
				// A summarised line can carry both a debit and a credit when its group mixes
				// signs. It is split in two, a credit-only clone and a debit-only original, so no
				// posted line holds both sides. Example: debit 500 and credit 200 in one group
				// give one line with credit 200 and another with debit 500. The net of 300 is not
				// collapsed into one line.
				if (itCont.debito > 0 && itCont.credito > 0)
				{
					//si hay débito y crédito en el mismo asiento se debe separar.
					var itContBis = itCont.Clone();
					itContBis.debito = 0;
					listItc.Add(itContBis);
					itCont.credito = 0;
				}
				listItc.Add(itCont);
			}

			return listItc;
		}
		#region classes
		/// <summary>
		/// The costing type selects which automatic lines are regenerated and deleted.
		/// </summary>
		public enum TipoImpuCosteoEnum
        {
            InventarioMasCostoVentas,//en las ventas funciona para mover cantidades y costos del inventario de items y servicios tipo compra
            SoloCostoVentas, //en las ventas se realiza para no mover inventarios de items y servicios tipo compra
            CostoCompras, //en las compras aplica para recalcular el costo y las cantidades de items tipo compra ya inventariados
        }
        #endregion
    }
}
