/*
 * Computes the withholdings of a sales document and checks the document before it is saved. Income
 * withholding is written either as itimptorete rows per item or as the header value vrretef. VAT,
 * ICA and CREE withholdings are written to header fields. Each Calcular method can end with
 * CalculoVerticalItart. CalcularRetenciones runs all four calculations and then totals once. The
 * Add and Remove helpers keep the Documento collections, the repository and the OnDetailChanged
 * notifications in step, and Validate stops at the first check that throws.
 */
using ERP.Constants;
using ERP.Core;
using ERP.Core.DatosExtra;
using ERP.Core.Extensions;
using ERP.Core.Helpers;
using ERP.Core.Taxes;
using Fennetix.Common.Serialization;
using ERP.CuentasPor;
using ERP.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ERP.DAL.Repositories;
using ERP.Core.Exceptions;

namespace ERP.Sales
{
    public partial class SalesDocument : DocumentBuilderItartBase
    {
        #region CALCULO DE RETENCIONES

        /// <summary>
        /// Works in one of two modes. When the per-item extension is on and the client has retefte,
        /// it builds one itimptorete per item and matching rule, plus negated twins under autorete.
        /// Otherwise it computes the single header value vrretef. The old rows are cleared first in
        /// both modes, so repeated calls do not pile up rows and a switch to header mode leaves no
        /// stale item rows.
        /// </summary>
        public void CalcularReteFte(bool totalizar = false)
        {
            // ToList takes a snapshot, so removing rows does not change the collection being
            // enumerated.
            foreach (var itImpto in Documento.itimptoretes.ToList())
                RemoveItImptoRete(itImpto);

            if (ParametrosFiscales.ExtensionParaCalculoRetencionRentaPorItemActivada.Value && Cliente.retefte)
            {
                foreach (var it in Documento.itarts)
                {
                    if (!string.IsNullOrEmpty(it.tareterentaID))
                    {
                        List<string> applicableTaxWithholdingIds = new List<string>();
                        applicableTaxWithholdingIds.Add(it.tareterentaID);

                        // Loads the rules whose codigo equals this item's tareterentaID.
                        var lista = this.TareteRep.GetQuery(t => applicableTaxWithholdingIds.Contains(t.codigo)).ToList();
                        // The minimum is tested against the sum of every item's vrtotal, not
                        // against this item alone. For example, an item of 100 in a document
                        // totalling 1,000 is withheld when baseminima is 800.
                        var compraSuperoBase = Documento.itarts.Sum(t => t.vrtotal);
                        foreach (var tarete in lista)
                        {
                            var baseMin = tarete.baseminima;
                            if (compraSuperoBase >= baseMin)
                            {
                                var uvt = 1;
                                var impto = new itimptorete();
                                AddItImptoRete(impto);
                                impto.itart = it;
                                impto.tarete = tarete;
                                impto.tareteID = tarete.codigo;
                                impto.porcevalor = tarete.porcentaje;
                                // The base is only this item's total. The amount is base ×
                                // porcentaje / 100, rounded to 2 places, so 200,000 at 2.5 gives
                                // 5,000.00.
                                impto.vrbaseimponible = it.vrtotal;
                                if (uvt > 0)
                                    impto.vrimpuesto = Math.Round((impto.vrbaseimponible * (tarete.porcentaje / 100)), 2);
                            }
                        }
                    }
                }

                // Crear retención en negativo
                if (Empresa.autorete)
                {
                    // The snapshot keeps the clones added inside the loop from being cloned again.
                    // Each positive row gets one negated twin on the same item, so each pair nets
                    // to zero.
                    foreach (var ir in ItImptoRetes.ToList())
                    {
                        var cloneitir = CloneHelper.Clone(ir, null, null, true);

                        cloneitir.vrimpuesto = decimal.Negate(ir.vrimpuesto);

                        AddItImptoRete(cloneitir);
                        cloneitir.itart = ir.itart;
                    }
                }
            }
            else
            {
                if (Documento.tarete != null)
                {
                    decimal vrBaseDoc = Documento.vrsubtotal;
                    tercero terceroPrinc = TerceroPrincipal;

                    // For monthly service invoices, a principal party in the simple regime gets a
                    // zero base when it is a natural person or not retefte. The calculation then
                    // receives nothing to withhold on.
                    if (InfoClaseDoc.Codigo == ClasesComprobante.FacturaServiciosMensuales.Codigo && terceroPrinc != null)
                    {
                        if (!terceroPrinc.perjuridic || !TerceroPrincipal.retefte)
                        {
                            // Si es persona natural o no aplica retencion (no debe tener cobros de retencion)
                            if (TerceroPrincipal.regimensimpletributacion)
                            {
                                // No calcular retencion
                                vrBaseDoc = 0;
                            }
                        }
                    }

                    // With no tarete the value is set to 0 instead.
                    Documento.vrretef = TaxesUtilities.GetVrTarete(Documento.tarete, vrBaseDoc, RetenersiempreACliente, VrBaseDocrela);
                }
                else
                {
                    Documento.vrretef = 0m;
                }
            }

            if (totalizar)
                CalculoVerticalItart();
        }

        /// <summary>
        /// The withholding base is the document's VAT. The fourth argument is the gravado value
        /// taken from the related document when VrGravadoDocrela has a value, and otherwise from
        /// this document.
        /// </summary>
        public void CalcularReteIva(bool totalizar = false)
        {
            if (Documento.tareteiva != null)
            {
                var vriva = VrGravadoDocrela.HasValue ? VrGravadoDocrela.Value : Documento.vrgravado;

                Documento.vrretei = TaxesUtilities.GetVrTarete(Documento.tareteiva, Documento.vriva, RetenersiempreACliente, vriva);
            }
            else
            {
                Documento.vrretei = 0m;
            }

            if (totalizar)
                CalculoVerticalItart();
        }

        public void CalcularReteIca(bool totalizar = false)
        {
            if (Documento.tarica != null)
            {
                var terceroPrinc = TerceroPrincipal;

                // ICA is computed on the subtotal.
                Documento.vrreteic = TaxesUtilities.GetVrTarete(Documento.tarica, Documento.vrsubtotal, RetenersiempreACliente, VrBaseDocrela);

                // vrbomberil is computed on the ICA amount itself using tarica.tarbomb. A result
                // of zero or less forces both values to 0 and skips that second calculation.
                if (Documento.vrreteic > 0)
                {
                    Documento.vrbomberil = TaxesUtilities.GetVrTarete(Documento.tarica.tarbomb, Documento.vrreteic, RetenersiempreACliente);
                }
                else
                {
                    Documento.vrreteic = 0;
                    Documento.vrbomberil = 0;
                }

            }
            else
            {
                // Without a tarica, both values are reset, so no stale amount survives when the
                // rate is cleared.
                Documento.vrreteic = 0m;
                Documento.vrbomberil = 0;
            }

            if (totalizar)
                CalculoVerticalItart();
        }

        /// <summary>
        /// Finds the first tax detail of the item's tax group that joins to a tarete of
        /// claseimpuesto 6. If the article or its group is missing, info stays null and only the
        /// removal below happens.
        /// </summary>
        private void AplicarImptoBolsa(itart it)
        {
            var info = it.articulo?.grupoimpto?.grupoimptodetalles
                .Join(OC.tarete.Where(t => t.impuestoID.HasValue), gd => gd.imptoimpuestoID, t => t.impuestoID.Value, (gd, t) => new { gd, t })
                .Where(a => a.t.impuestoID.HasValue && a.t.claseimpuesto == 6)
                .Select(a => new { a.gd.imptoimpuestoID, a.t.porcentaje, a.t.baseminima, a.t.claseimpuesto })
                .FirstOrDefault();

            // Quitar los impuestos anteriores del artículo
            var itaimpto = Documento.itartimptos.Where(t => t.itart == it).ToList();
            // Every existing itartimpto of this item is removed, not only rows of this tax.
            foreach (var ia in itaimpto)
                RemoveItartImpto(ia);

            if (info != null)
            {
                var impto = new itartimpto();
                impto.itart = it;
                impto.imptoimpuestoID = info.imptoimpuestoID;
                impto.vrbase = it.vrtotal;
                impto.imptoundcantidad = it.cantidadpres;
                impto.imptoundvalor = info.porcentaje;
                // porcentaje is used as a value per unit, not as a percentage. For example, 3
                // units at 50 give 150.00.
                impto.vrimpuesto = decimal.Round((it.cantidadpres * info.porcentaje), 2);
                // The whole-number check runs after the old rows are removed but before anything
                // is added or bolsas is set. A quantity of 2.5 therefore leaves the item with no
                // tax rows and throws.
                if (it.cantidadpres != Convert.ToInt32(it.cantidadpres))
                    throw new InvalidOperationException("La cantidad para el impuesto a la bolsa tiene que ser un número ENTERO, no puede tener decimales");
                // bolsas is overwritten with this item's quantity, not added to.
                Documento.bolsas = Convert.ToInt32(it.cantidadpres);
                AddItartImpto(impto);
            }
        }

        public virtual void RemoveItartImpto(itartimpto itartimpto, bool totalizar = false)
        {
            // Null or detached rows are ignored, so removing the same row twice is harmless.
            if (itartimpto == null) return;
            if (ItartImptoRep.GetRepositoryEntityState(itartimpto) == Fennetix.Common.Data.Core.Repositories.RepositoryEntityState.Detached)
                return;

            Documento.itartimptos.Remove(itartimpto);
            // documentID is set to -1 once the row leaves Documento.itartimptos.
            itartimpto.documentID = -1;

            // A row that was added but never saved is detached, so no delete is issued for it. A
            // saved row is marked for removal in the repository.
            if (ItartImptoRep.GetRepositoryEntityState(itartimpto) == Fennetix.Common.Data.Core.Repositories.RepositoryEntityState.Added)
                ItartImptoRep.Detach(itartimpto);
            else
                ItartImptoRep.Remove(itartimpto);

            OnDetailChanged(DetailChangeType.Deleting, itartimpto);

            if (totalizar)
                CalculoVerticalItart();
        }

        public void AddItartImpto(itartimpto itImpto)
        {
            // The Contains guard makes adding idempotent. A row already in the list is not
            // registered in the repository again and raises no second Adding notification.
            if (Documento.itartimptos.Contains(itImpto))
                return;

            Documento.itartimptos.Add(itImpto);

            this.ItartImptoRep.Add(itImpto);
            itImpto.documento = Documento;

            OnDetailChanged(DetailChangeType.Adding, itImpto);
        }

        public void CalcularReteCREE(bool totalizar = false)
        {
            // Same pattern as the other header withholdings: the base is vrsubtotal, and the value
            // is 0 when no taretecree is set.
            if (Documento.taretecree != null)
            {
                Documento.vrretecree = TaxesUtilities.GetVrTarete(Documento.taretecree, Documento.vrsubtotal,
                    RetenersiempreACliente, VrBaseDocrela);
            }
            else
            {
                Documento.vrretecree = 0m;
            }

            if (totalizar)
                CalculoVerticalItart();
        }

        public void CalcularRetenciones(bool totalizar)
        {
            // Remissions for dispatch and their returns skip every calculation, so their existing
            // withholding values stay as they are.
            if (InfoClaseDoc.Codigo == ClasesComprobante.RemisionParaDespachoPedidoVenta.Codigo
                || InfoClaseDoc.Codigo == ClasesComprobante.DevolucionDeRemisionParaDespacho.Codigo)
                return;

            // Each calculation runs without totalizar, so CalculoVerticalItart runs at most once,
            // at the end.
            CalcularReteFte();
            CalcularReteCREE();
            CalcularReteIva();
            CalcularReteIca();

            if (totalizar)
                CalculoVerticalItart();
        }

        #endregion CALCULO DE RETENCIONES

        #region Set Retenciones
        public void SetReteCREE(string taretecreeID)
        {
            // A null or empty id clears both the id and the navigation, keeping the pair
            // consistent.
            if (!string.IsNullOrEmpty(taretecreeID))
            {
                var rete = TareteRep.GetById(taretecreeID);
                Documento.taretecreeID = taretecreeID;
                Documento.taretecree = rete;
            }
            else
            {
                Documento.taretecreeID = null;
                Documento.taretecree = null;
            }
        }

        public void SetCREEempresa()
        {
            // Only fills a missing CREE rate. A rate that is already set is never replaced here.
            if (Documento.taretecree != null)
                return;

            // Documents of a noiva type have their CREE cleared instead.
            if (TipDoc.noiva)
            {
                //En la exportación no necesitamos rete CREE en los documentos (FC,NC,Recibo caja)
                this.SetReteCREE(null);
                return;
            }

            if (Documento.taretecree == null)
            {
                // These are the classes that receive the company's default CREE rate.
                var clasesPedido = new List<string> { ClasesComprobante.FacturaDeVenta.Codigo, ClasesComprobante.NotaDebitoVenta.Codigo, ClasesComprobante.DevolucionesEnVenta.Codigo, ClasesComprobante.FacturaPOS.Codigo, ClasesComprobante.DevolucionEnVentaPOS.Codigo };

                // An order counts as an invoice-like class only while it is pending scheduled invoicing.
                if (TipDoc.clasedoc == ClasesComprobante.Pedido.Codigo && Documento.estadofactuprog == (int)EstadoFactuProg.POR_PROCESAR)
                    clasesPedido.Add(TipDoc.clasedoc);

                if (clasesPedido.Contains(InfoClaseDoc.Codigo))
                {
                    // The id follows the loaded object, so it becomes null when the company has no
                    // CREE rate.
                    Documento.taretecree = ((UnitOfWorkEF)UOW).TaReteRepo.ReteCreeEmpresa();
                    Documento.taretecreeID = Documento.taretecree?.codigo;
                }
            }
        }
        #endregion

        #region VALIDACIONES

        /// <summary>
        /// Valida las retenciones del documento
        /// </summary>
        public bool ValidarRetenciones()
        {
            // The checks run in this order and the first failure throws. The method returns true
            // only when none of them throws.
            ValidarReteFte();

            ValidarReteIva();

            ValidarReteICA();

            ValidarAutoRentaEspecial();

            return true;
        }

        /// <summary>
        /// Valida que el rete fuente no aplique en caso de la exportación al exterior
        /// </summary>
        public void ValidarReteFte()
        {
            // For noiva documents, any income withholding is rejected.
            if (TipDoc.noiva)
            {
                // No hay retenciones lógicos en la exportación por lo cual se notificar al usuario
                if (!string.IsNullOrEmpty(Documento.tareteID))
                    throw new ValidationException("Quíte este impuesto. El documento es una exportación al exterior");

                return;
            }
            else
            {
                //Si tiene definida retención en la fuente y el documento no la permite eliminar, valida que el tercero sea agente
                if (!string.IsNullOrEmpty(Documento.tareteID))
                {
                    var asumeRetencion = false;
                    var AutoRetenciones = false;

                    asumeRetencion = TipDoc.retefuenteasumida;
                    AutoRetenciones = ParametrosFiscales.AutoRetenerEnVentaRegSimple.Value;

                    // Throws only when the principal party is known, the regime parameter is off,
                    // the party is not retefte and the document type does not assume the
                    // withholding. Without a principal party, nothing is checked.
                    if (TerceroPrincipal != null && !AutoRetenciones && !TerceroPrincipal.retefte && !asumeRetencion)
                        throw new ValidationException("El cliente no es agente retenedor. Quite la retención");
                }
            }
        }

        /// <summary>
        /// Valida que el rete iva no aplique en caso de la exportación al exterior
        /// </summary>
        public void ValidarReteIva()
        {
            if (TipDoc.noiva)
            {
                // No hay retenciones lógicos en la exportación por lo cual se notificar al usuario
                if (!string.IsNullOrEmpty(Documento.tarete_ivaID))
                    throw new ValidationException("Quíte este impuesto. El documento es una exportación al exterior");

                return;
            }
            else
            {
                //Si tiene definida retención en el iva y el documento no la permite eliminar, valida que el tercero sea agente
                if (!string.IsNullOrEmpty(Documento.tarete_ivaID))
                {
                    // The company check runs first. A gran contribuyente company cannot carry
                    // reteIva, whatever the client's status.
                    if (Empresa.grancontr)
                        throw new ValidationException(Empresa.nombre + " esta clasificada como gran contribuyente. Quite el reteIva");

                    // When the company is not a gran contribuyente, reteIva also needs a principal
                    // party that is one.
                    if (TerceroPrincipal != null && !TerceroPrincipal.grancontr)
                        throw new ValidationException(string.Format("{0} NO esta clasificada como gran contribuyente. Quite el reteIva", TerceroPrincipal.nombrecompleto));
                }
            }
        }

        /// <summary>
        /// Valida que el rete ICA no aplique en caso de la exportación al exterior
        /// </summary>
        public void ValidarReteICA()
        {
            if (TipDoc.noiva)
            {
                // No hay retenciones lógicos en la exportación por lo cual se notificar al usuario
                if (!string.IsNullOrEmpty(Documento.taricaID))
                    throw new ValidationException("Quíte este impuesto. El documento es una exportación al exterior");

                return;
            }
            else
            {
                //Si tiene definida retención en el ica y el documento no la permite eliminar, valida que el tercero sea agente
                if (!string.IsNullOrEmpty(Documento.taricaID))
                {
                    ERP.Core.DatosExtra.TerceroFiscales tdatosextraTx = null;
                    // Reads the party's extra data as JSON and keeps the single NIT entry.
                    // SingleOrDefault throws when more than one NIT entry exists.
                    if (!string.IsNullOrEmpty(TerceroPrincipal.datosextra))
                    {
                        tdatosextraTx = (ERP.Core.DatosExtra.TerceroFiscales)DatosExtraHelper.GetObjectsFromJSON(TerceroPrincipal.datosextra)
                                        .SingleOrDefault(t => t.TipoId == TipoDocIdentDatosExtra.NIT);
                    }

                    // In both checks below, reteICA is still allowed when the NIT entry has
                    // AgenteRetenedorIca set.
                    if (Empresa.grancontr)
                    {
                        if (tdatosextraTx == null || !tdatosextraTx.AgenteRetenedorIca)
                            throw new ValidationException(Empresa.nombre + " esta clasificada como gran contribuyente. Quite el reteICA");
                    }

                    if (TerceroPrincipal != null && !TerceroPrincipal.grancontr)
                    {
                        if (tdatosextraTx == null || !tdatosextraTx.AgenteRetenedorIca)
                            throw new ValidationException(string.Format("{0} NO esta clasificada como gran contribuyente. Quite el reteICA", Documento.tercero.nombrecompleto));
                    }
                }
            }
        }

        public void ValidarAutoRentaEspecial()
        {
            // In a simplified-regime company, a noiva document has its CREE cleared before the
            // check, so it passes. Any other noiva document with CREE throws.
            if (TipDoc.noiva)
            {
                if (Empresa.regimen == ClasesRegimen.Simplificado.Codigo)
                {
                    Documento.taretecree = null;
                    Documento.taretecreeID = null;
                }

                if (!string.IsNullOrEmpty(Documento.taretecreeID))
                {
                    throw new ValidationException("Quíte este impuesto. El documento es una exportación al exterior");
                }
            }
            else
            {
                // When CREE is not optional, a legal-entity company must have a CREE rate on
                // invoices, POS invoices, debit notes and sales returns.
                if (!ParametrosContables.ReteCREEOpcional.Value)
                {
                    if (TipDoc.clasedoc == ClasesComprobante.FacturaDeVenta.Codigo || TipDoc.clasedoc == ClasesComprobante.FacturaPOS.Codigo || TipDoc.clasedoc == ClasesComprobante.NotaDebitoVenta.Codigo || TipDoc.clasedoc == ClasesComprobante.DevolucionesEnVenta.Codigo)
                    {
                        if (Empresa.perjuridica && string.IsNullOrEmpty(Documento.taretecreeID))
                        {
                            throw new ValidationException("Impuesto requerido");
                        }
                    }
                }
            }
        }

        #endregion VALIDACIONES

        public void ValidarItem(itart it)
        {
            #region CANTIDAD

            // Both quantity and price must be strictly positive.
            if (it.cantidadpres <= 0)
                throw new ValidationException("La cantidad no puede ser cero");

            if (it.vrprecio <= 0)
                throw new ValidationException("El artículo debe tener un precio mayor a cero");

            var numDecimales = Empresa.NumDecimalesCant;
            // decimal.ToString follows the current culture, so both '.' and ',' are searched as
            // the separator.
            var strCant = it.cantidadpres.ToString();
            char[] separadores = { '.', ',' };
            // The +1 turns the -1 of "no separator" into 0, so whole quantities skip the decimal
            // check.
            var indicesep = strCant.IndexOfAny(separadores) + 1;
            // For example, a quantity of 2.125 with two decimals allowed gives a suffix "125" of
            // length 3, which is rejected. Trailing zeros kept by the decimal value do not count
            // toward the length.
            if (indicesep != 0 && strCant.Substring(indicesep).TrimEnd('0').Length > numDecimales)
            {
                // The message changes when no decimals are allowed at all.
                if (numDecimales == 0)
                    throw new ValidationException("La cantidad no puede tener decimales");

                throw new ValidationException($"La cantidad sólo permite hasta {numDecimales} decimales");
            }

            #endregion CANTIDAD

            #region VALIDAR DESCUENTO MAXIMO

            // The discount cap applies only to users who cannot change prices.
            if (!PuedeCambiarPrecios)
            {
                if (it.pdto > 0 && it.pdto > SalesCompanySett.PDtoMaxCliente.Value)
                {
                    // A discount of exactly 100 is still accepted as a manual bonus when
                    // BonificacionManual is on.
                    if (!(SalesCompanySett.BonificacionManual.Value && it.pdto == 100))
                    {
                        throw new ValidationException(string.Format("Superó el máximo de descuento permitido: {0}%", SalesCompanySett.PDtoMaxCliente.Value.ToString()));
                    }
                }
            }

            #endregion VALIDAR DESCUENTO MAXIMO
        }

        #region VALIDACIONES AL VALIDATE

        public override async Task Validate(bool isCopied = false)
        {
            // Base validation runs first. Each check below throws, so a document stops at the
            // first failure.
            await base.Validate(isCopied);

            #region TERCEROS
            // Validar tercero principal en encabezado
            if (string.IsNullOrEmpty(Documento.terceroID1))
                throw new ValidationException("No ha establecido el cliente");
            #endregion
            #region ITEMS

            if (!Itarts.Any())
            {
                // An empty item list is only an error when there are no accounting lines either: a
                // document of accounting lines alone passes this check.
                if (!Itcontabs.Any())
                    throw new ValidationException("No ha agregado ningún artículo al carrito de compra");
            }

            #endregion
            #region VALIDAR RETENCIONES
            // Withholding validation runs only for invoices, POS invoices and debit notes.
            if (TipDoc.clasedoc == ClasesComprobante.FacturaDeVenta.Codigo | TipDoc.clasedoc == ClasesComprobante.FacturaPOS.Codigo | TipDoc.clasedoc == ClasesComprobante.NotaDebitoVenta.Codigo)
            {
                ValidarRetenciones();
            }

            #endregion
            #region VALOR TOTAL

            // A zero total is rejected only when ValidarVrTotalCero is set.
            if (ValidarVrTotalCero & Documento.vrtotal == 0)
                throw new ValidationException("El valor total del documento de venta es cero, debe tener un valor mayor a cero. Revise los precios de venta, que existan para los artículos, o los valores totales de cada uno de los items, que sean mayores a cero.");

            #endregion
            #region FORMAS DE PAGO

            // Every class except remissions for dispatch needs at least one payment method.
            if (!Itfpagos.Any() && TipDoc.clasedoc != ClasesComprobante.RemisionParaDespachoPedidoVenta.Codigo)
            {
                throw new ValidationException("Debe establecer como mínimo una forma de pago para el pedido");
            }

            foreach (var fp in Itfpagos)
            {
                // A zero payment line is tolerated only when the document total is itself zero or
                // less.
                if (Documento.vrtotal > 0 && fp.vrfpago <= 0)
                {
                    throw new ValidationException("El valor de una forma de pago no puede ser cero");
                }
            }

            // Payments must add up exactly to the total. The difference is shown with thousands
            // grouping and up to two decimals.
            var dif = DiferenciaVrfpago;
            if (dif != 0 && TipDoc.clasedoc != ClasesComprobante.RemisionParaDespachoPedidoVenta.Codigo)
            {
                throw new ValidationException(string.Format("El total de las formas de pago es diferente al total del documento. La diferencia es de {0}", dif.ToString("#,0.##")));
            }

            #endregion
            #region NUMERO EXTERNO

            // Copied documents are exempt from the required external number.
            if (!isCopied && SalesCompanySett.NumExternoObligatorio.Value && string.IsNullOrEmpty(Documento.numexterno))
            {
                throw new ValidationException("Debe especificar un número externo para la venta");
            }

            #endregion
            #region CUANTIA MENOR

            // For invoices and POS invoices outside an independent cash desk, the two
            // generic-client ids are capped at maxfacturarclientesv. A cap of 0 or less disables
            // the limit.
            if ((TipDoc.clasedoc == ClasesComprobante.FacturaDeVenta.Codigo | TipDoc.clasedoc == ClasesComprobante.FacturaPOS.Codigo) && !EsCajaIndependiente)
            {
                if (Documento.tercero != null)
                {
                    if (Documento.tercero.id == IdClientesVarios || Documento.tercero.id == IdClientesVarios2)
                    {
                        if (Empresa.maxfacturarclientesv > 0)
                        {
                            if (Documento.vrtotal > Empresa.maxfacturarclientesv)
                            {
                                throw new MontoCuantiaMenorException("El monto de la factura sobrepasa el permitido para el tercero 'Cuantías menores'");
                            }
                        }
                    }
                }
            }

            #endregion
            #region VALIDAR CARTERA Y CUOTAS DE CRÉDITO
            // Credit and portfolio checks run only after every check above has passed.
            ValidarCarteraYCupo();
            #endregion

            #region VALIDAR TOPES DE DESCUENTO
            // The discount-limit check is awaited last, so the returned task completes only after
            // it finishes.
            await ValidarTopesDescuento();
            #endregion
        }

        #endregion VALIDACIONES AL VALIDATE 
    }
}
