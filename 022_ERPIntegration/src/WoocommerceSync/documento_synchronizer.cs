/*
 * Imports WooCommerce orders in processing status as local sales order documents. It creates or
 * completes the customer's tercero and cliente records and their postal and contact addresses as
 * it goes. SynchronizeAsync reads the JSON integration settings, fetches orders and tax rates from
 * the store, and handles each order in one of two ways. A new order is built through SalesDocument
 * with item, shipping, fee, payment and total data. An order that already exists and has an
 * invoice gets its workflow states and store notes recorded. CrearTercero runs once per new order
 * and calls CrearDireccion, which attaches addresses to that same document before it is saved; a
 * separate update method rewrites an existing tercero from the store and saves on its own, and all
 * of them share the inherited UOW and State.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Data;
using System.Linq;
using ERP.Integration.WoocommerceIntegration;
using Fennetix.Common.Synchronization;
using ERP.Entities;
using ERP.Core;
using ERP.Sales;
using Fennetix.Common.Data.Core;
using ERP.DAL;
using WooCommerceNET;
using WooCommerceNET.WooCommerce.v3;
using Newtonsoft.Json;
using ERP.Core.DatosExtra.WooCommerce;
using ERP.Core.DatosExtra;
using ERP.Integration.EntitiesTrack;
using Fennetix.Common.Core;
using ERP.Constants;
using System.Xml.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;

namespace ERP.Integration.WoocommerceSync
{
    /// <summary>
    /// Specializes the generic Synchronizer for documento. Every read and write goes through the
    /// inherited UOW. Failures inside the order loop and inside the tercero methods are caught and
    /// turned into State instead of being thrown, so State is what callers must check.
    /// </summary>
    public class documento_synchronizer : Synchronizer<documento, documentoTrack>
    {
        #region "PROPIEDADES"
        /// <summary>
        /// Rebuilt from UOW at the start of each SynchronizeAsync call. Its
        /// ConfiguracionWoocommerce value holds the JSON text that is deserialized into
        /// pConfiguracionWoocommerce.
        /// </summary>
        private WoocommerceSettings WoocommerceSettings { get; set; }
        /// <summary>
        /// Integration parameters read once per run: shipping service, generic article, payment
        /// method, cash-on-delivery service, guest tercero, warehouse, document type and seller
        /// IDs. An empty stored value yields a new default instance, so any of these IDs may be
        /// null.
        /// </summary>
        private ERP.Core.ConfiguracionWoocommerce pConfiguracionWoocommerce { get; set; }
        #endregion //Propiedades




        #region Constructors and Destructor

        public documento_synchronizer() : base()
        {
        }

        #endregion //Constructors and Destructors

        /// <summary>
        /// Feeds the base class exclusion lists. id is never sent on insert, and id, tipo and
        /// numero are left out of the fields used for updates.
        /// </summary>
        protected override void SetupFieldsDontUpdate()
        {
            this.FieldsToNotInsert.Add("id");
            this.FieldsToNotUpdate.Add("id");
            this.FieldsToNotUpdate.Add("tipo");
            this.FieldsToNotUpdate.Add("numero");
        }
        #region "Importación pedidos desde woocommerce"

        
        /// <summary>
        /// Runs one import pass. Everything before the try block throws straight to the caller: the
        /// cast, the settings, the order and tax fetch, and the JSON parse. Inside the try, the
        /// first failing order stops the loop and State ends as Failed. Orders earlier in the list
        /// have already gone through their own SaveAsync by then.
        /// </summary>
        public override async Task SynchronizeAsync()
        {
            // IntegrationModel must be a WooCommerceIntegrationModel; any other type throws
            // InvalidCastException before any work is done.
            var IntegraWC = (WooCommerceIntegrationModel)IntegrationModel;

            WoocommerceSettings = new WoocommerceSettings(UOW);

            // These three queries stay IQueryable, so each FirstOrDefault or Single on them below
            // runs as a separate database query per order line. fpagos, by contrast, is loaded
            // into memory once for the whole run.
            IQueryable<tariva> tarivas = UOW.TarIvaRepo.GetQuery();
            IQueryable<articulo> articulos = UOW.ArticuloRepo.GetQuery();
            var docRepo = UOW.DocumentoRepo.GetQuery();
            IQueryable<documento> DocumentosExistentes = from d in docRepo select d;
            List<ERP.Entities.fpago> fpagos = await UOW.FPagoRepo.GetQuery().ToListAsync();
            // Only orders carrying the Woocommerce_Processing status code are requested. taxes is
            // the store's tax rate list, used below to map each line's tax_class to a local
            // tariva.
            List<WooCommerceNET.WooCommerce.v3.Order> orders = await IntegraWC.GetOrdersCustom(null, null, ERP.Constants.EstadosFludoc.Woocommerce_Processing.Codigo);
            List<WooCommerceNET.WooCommerce.v3.TaxRate> taxes = await IntegraWC.GetTaxes();

            // No stored configuration means a default ConfiguracionWoocommerce. Otherwise the JSON
            // text is deserialized, and malformed JSON throws here, outside the try.
            if (string.IsNullOrEmpty(WoocommerceSettings.ConfiguracionWoocommerce.Value))
            {
                pConfiguracionWoocommerce = new ERP.Core.ConfiguracionWoocommerce();
            }
            else
            {
                pConfiguracionWoocommerce = JsonConvert.DeserializeObject<ERP.Core.ConfiguracionWoocommerce>(WoocommerceSettings.ConfiguracionWoocommerce.Value);
            }
            
            string? articuloIDServicioEnvio = pConfiguracionWoocommerce.ServicioID;
            string? articuloIDGenerico = pConfiguracionWoocommerce.ArticuloGenericoID;
            string? fpagoIDGenerico = pConfiguracionWoocommerce.FPagoID;
            string? ServicioContraentregaID = pConfiguracionWoocommerce.ServicioContraentregaID;
            string? TerceroVariosID = pConfiguracionWoocommerce.TerceroVariosID;
            string? BodegaID = pConfiguracionWoocommerce.BodegaID;
            string? tipodocID = pConfiguracionWoocommerce.TipodocID;
            string? VendedorID = pConfiguracionWoocommerce.VendedorID;
            // Shared across loop iterations and replaced for every order handled, so it always
            // refers to the document of the current order.
            SalesDocument SalesDoc = null;

            try
            {
                tipodoc TipodocFound = null;
                // A configured document type code wins; without one, a document type of class 'PE'
                // is looked up. Either way tipodocID is then overwritten with the found code, so
                // the configured value serves only as a lookup key.
                if (!string.IsNullOrEmpty(tipodocID))
                {
                    TipodocFound = UOW.TipoDocRepo.Get(f => f.codigo == tipodocID);
                }
                else
                {
                    TipodocFound = UOW.TipoDocRepo.Get(f => f.clasedoc == "PE");
                }
                // If neither lookup finds a document type, the whole run fails before any order is
                // read.
                if (TipodocFound == null)
                    throw new Exception("No existe un tipo de documento de la clase 'PE' en la base de datos actual");
                tipodocID = TipodocFound.codigo;

                foreach (var Order in orders)
                {
                    // The store order id becomes the external number that links the local order to
                    // the store; for example, order id 1234 gives numexterno "1234".
                    var NumExterno = Order.id.ToString().Trim();
                    // Matches only documents of the Pedido class with this external number.
                    // SingleOrDefault throws if two such documents exist, which lands in the catch
                    // and ends the run. A null result means the order is new.
                    var DocumentoAddedModified = UOW.DC.documento.Where(doc => doc.tipodoc.clasedoc == ERP.Constants.ClasesComprobante.Pedido.Codigo && doc.numexterno == NumExterno).SingleOrDefault();
                    //Crearmos el pedido
                    if (DocumentoAddedModified == null)
                    {
                        System.Diagnostics.Trace.WriteLine($"Importando pedido: {NumExterno}");
                        // Creates the new order document with the resolved type and the machine
                        // name. Its Documento entity is then filled directly, while the customer,
                        // warehouse and external number go through SalesDocument setters.
                        SalesDoc = new SalesDocument(UOW, tipodocID, System.Environment.MachineName, IntegrationModel.DelegateCreateUoWEFDC);
                        SalesDoc.NoCalcularDiferenciaFpago = true;
                        SalesDoc.PromocionesActivadas = true;
                        DocumentoAddedModified = SalesDoc.Documento;

                        // Stores the same trimmed id used in the lookup above, which is what lets
                        // later runs find this order again instead of importing it twice.
                        SalesDoc.SetNumexterno(NumExterno);
                        // BodegaID is passed as is and may be null when it is not configured.
                        SalesDoc.SetBodegaDocumento(BodegaID);
                        // date_created is read with .Value, so an order without a creation date
                        // throws and ends the run. The completed and modified dates may be null.
                        DocumentoAddedModified.fecha = Order.date_created.Value;
                        DocumentoAddedModified.fecha1 = Order.date_completed;
                        DocumentoAddedModified.fecha2 = Order.date_modified;
                        DocumentoAddedModified.anulado = false;
                        DocumentoAddedModified.sincronizado = true;
                        DocumentoAddedModified.estadoproceso = 1;
                        DocumentoAddedModified.estado = 1;
                        DocumentoAddedModified.observalegaliza = "PedidoICommerce";
                        DocumentoAddedModified.vendedorID = VendedorID;
                        // customer_id 0 marks a guest checkout. For guests with a configured
                        // VendedorID, that ID is used as the tercero key instead, so it must be
                        // numeric text for Convert.ToInt64. Without VendedorID, the guest is
                        // stored under key 0.
                        var cusIDString = Order.customer_id.ToString().Trim();
                        var EsTerceroInvitado = cusIDString == "0" ? true : false;
                        if (cusIDString == "0" && !string.IsNullOrEmpty(VendedorID))
                        {
                            cusIDString = VendedorID;
                        }
                        // CrearTercero also creates the shipping and billing addresses and assigns
                        // them to this document. It therefore has to run after
                        // DocumentoAddedModified exists and before SaveAsync.
                        var terceroCreado = await CrearTercero(Convert.ToInt64(cusIDString), EsTerceroInvitado, Order, DocumentoAddedModified);
                        SalesDoc.SetCliente(terceroCreado);
                        // New orders start in the SeparacionConfirmada workflow state. A matching
                        // flujodoc history row, dated at the order's creation, is added alongside
                        // it.
                        DocumentoAddedModified.estadofludoc = EstadosFludoc.SeparacionConfirmada.Codigo;
                        flujodoc flujodocadd = new() { documento = DocumentoAddedModified, estado = DocumentoAddedModified.estadofludoc, fechahora = Order.date_created.Value };
                        UOW.FlujoDocRepo.Add(flujodocadd);

                        // datosextra holds a JSON array with a single
                        // ConfiguracionDireccionPedidoWoocommerce entry. The address, city,
                        // postcode, state and country come from the shipping block, while the
                        // name, email and phone come from billing.
                        List<DatosExtra> DE1 = new List<DatosExtra>();
                        ConfiguracionDireccionPedidoWoocommerce DocumentoExtraWC = new ConfiguracionDireccionPedidoWoocommerce();
                        DE1.Add(DocumentoExtraWC);
                        DocumentoExtraWC.address_1 = Order.shipping.address_1;
                        DocumentoExtraWC.address_2 = Order.shipping.address_2;
                        DocumentoExtraWC.city = Order.shipping.city;
                        DocumentoExtraWC.company = Order.shipping.company;
                        DocumentoExtraWC.country = Order.shipping.country;
                        DocumentoExtraWC.email = Order.billing.email;
                        DocumentoExtraWC.first_name = Order.billing.first_name;
                        DocumentoExtraWC.last_name = Order.billing.last_name;
                        DocumentoExtraWC.phone = Order.billing.phone;
                        DocumentoExtraWC.postcode = Order.shipping.postcode;
                        DocumentoExtraWC.state = Order.shipping.state;
                        // GetValueOrDefault means a missing order id is stored here as "0".
                        DocumentoExtraWC.num_externo = Order.id.GetValueOrDefault().ToString();
                        DocumentoAddedModified.datosextra = JsonConvert.SerializeObject(DE1);

                        //Importamos los articulos de la orden
                        foreach (var lineItem in Order.line_items)
                        {
                            // Picks the local article code. It uses product_id when there is no
                            // SKU and no variation (variation null or 0), the SKU when it is
                            // non-empty, and otherwise the variation id. Examples: sku null,
                            // variation_id 0 and product_id 57 give "57". Sku "AB 12" with
                            // variation 9 gives "AB 12", which becomes "AB12" once spaces are
                            // removed. Sku "" with variation_id null gives an empty string, from
                            // the null nullable's ToString.
                            var xarticuloID = lineItem.sku == null && (lineItem.variation_id == null || (lineItem.variation_id != null && lineItem.variation_id == 0)) ? (lineItem.product_id.ToString().Trim()) : (lineItem.sku != null && !string.IsNullOrEmpty(lineItem.sku)) ? lineItem.sku : lineItem.variation_id.ToString().Trim();
                            articulo art = null;
                            xarticuloID = xarticuloID.Replace(" ", "");
                            // Si el articuloID es nulo o vacio se busca por nombre o el artículo genérico; si no existe no se puede guardar la venta
                            if (xarticuloID == null || string.IsNullOrEmpty(xarticuloID) | xarticuloID == "0")
                            {
                                art = articulos.FirstOrDefault(a => a.detalle == lineItem.name);
                                if (art == null && articuloIDGenerico != null)
                                {
                                    art = articulos.FirstOrDefault(a => a.codigo == articuloIDGenerico);
                                }
                                if (art == null)
                                {
                                    throw new Exception($"No esta lleno el SKU en la tienda ' {xarticuloID} {lineItem.quantity} {lineItem.name}, ni está definido el parámetro para el artículo genérico {articuloIDGenerico} ' ");
                                }
                            }
                            // Normal path: an exact match on articulo.codigo, falling back to the
                            // generic article when one is configured. For example, code "AB12"
                            // missing from the catalogue with generic "GEN" set imports the line
                            // as article GEN, while detalle still keeps the store's product name.
                            if (art == null)
                            {
                                art = articulos.FirstOrDefault(a => a.codigo == xarticuloID);   // Articulo del detalle
                            }
                            if (art == null && articuloIDGenerico != null)
                            {
                                art = articulos.FirstOrDefault(a => a.codigo == articuloIDGenerico);   // Articulo del detalle
                            }

                            if (art == null)
                            {
                                throw new Exception($"No existe el artículo en PRITELOR '{xarticuloID}' en la base de datos");
                            }
                    
                            var tariva = tarivas.FirstOrDefault(f => f.codigo == art.tarivaID);

                            // AddItart is called with quantity one, and the line's fields are then
                            // overwritten. The real quantity is carried in cantidadpres with
                            // factorpres 1.
                            itart itartadd = SalesDoc.AddItart(art, decimal.One);
                            // ref1, ref2 and ref3 keep the store product id, the variation id
                            // (only when non-zero) and the order line id. This lets a line be
                            // traced back even when the generic article stood in for it.
                            if (lineItem.product_id != null)
                                itartadd.ref1 = lineItem.product_id.ToString().Trim();
                            if (lineItem.variation_id != null && lineItem.variation_id != 0)
                                itartadd.ref2 = lineItem.variation_id.ToString().Trim();
                            itartadd.ref3 = lineItem.id.ToString();
                            itartadd.detalle = lineItem.name;
                            // quantity.Value throws if the store sends no quantity, and the same
                            // value divides the price sums below, so a quantity of 0 would divide
                            // by zero.
                            itartadd.cantidadpres = lineItem.quantity.Value;
                            itartadd.factorpres = 1;
                            itartadd.vrcosto = 0;
                            // vrprecio is the tax-inclusive unit price before discounts, rounded
                            // to whole units. For example, subtotal 100000 plus subtotal_tax
                            // 19000, over quantity 2, gives 59500. Math.Round without a mode
                            // rounds exact halves to the even neighbour.
                            itartadd.vrprecio = Math.Round((lineItem.subtotal.Value + lineItem.subtotal_tax.Value) / lineItem.quantity.Value, 0);
                            // vrunit and vrtotal take the store's price and line total rounded to
                            // whole units. They fall back to vrprecio only when those values round
                            // to 0, so a line with price 0 gets vrunit equal to vrprecio.
                            itartadd.vrunit = (Math.Round(lineItem.price.Value,0) == 0) ? Math.Round(itartadd.vrprecio,0) : Math.Round( lineItem.price.Value,0 );
                            itartadd.vrtotal = (Math.Round(lineItem.total.Value,0) == 0) ? Math.Round(itartadd.vrprecio,0) : Math.Round( lineItem.total.Value,0 );

                            // A discount is recorded only when the rounded unit price is below the
                            // rounded subtotal per unit. With price 45000, quantity 2, subtotal
                            // 100000 and total 90000, pdto = 100 - 45000*2/100000*100 = 10.00
                            // percent and vrdto = 100000 - 90000 = 10000.
                            if (lineItem.price != null && Math.Round(lineItem.price.Value, 0) < Math.Round(lineItem.subtotal.Value / lineItem.quantity.Value, 0))
                            {
                                itartadd.pdto = Math.Round(new decimal(100) - lineItem.price.Value * lineItem.quantity.Value / lineItem.subtotal.Value * 100, 2);
                                itartadd.vrdto = Convert.ToDecimal(Math.Round(NumericHelper.Val(lineItem.subtotal) - NumericHelper.Val(lineItem.total), 0));
                            }
                            else
                            {
                                // No discount: both the percentage and the value are set to zero
                                // explicitly.
                                itartadd.pdto = 0;
                                itartadd.vrdto = 0;
                            }
                            // The line tax value is the store's total_tax, rounded to whole units.
                            // It is assigned again inside the taxes branch with the same
                            // expression.
                            itartadd.vriva = Math.Round(lineItem.total_tax.Value);

                            // Recopilacion Datos de impuestos por cada producto.
                            tariva tariva2 = null;
                            // Maps the store tax to a local tariva by codigo_externo. It tries, in
                            // order: the store rate whose class equals the line's tax_class, the
                            // line tax entry with a positive total, and finally the tariva with
                            // piva 0. Each Single needs exactly one local match or it throws and
                            // stops the run. SingleOrDefault also throws when more than one store
                            // entry qualifies.
                            if (lineItem.taxes.Any())
                            {
                                var idTaxLineItem = taxes.SingleOrDefault(r => r._class == lineItem.tax_class);

                                //Si el impuesto por producto es diferente a cero
                                itartadd.vriva = Math.Round(lineItem.total_tax.Value);
                                if (idTaxLineItem != null)
                                {
                                    // The store rate's numeric id, as text, must equal exactly one
                                    // tariva.codigo_externo.
                                    tariva2 = tarivas.Single(t => t.codigo_externo == idTaxLineItem.id.ToString());
                                }
                                else
                                {
                                    var idTaxLineItemPorValorConTaxDifCero = lineItem.taxes.SingleOrDefault(r => r.total > 0);
                                    if (idTaxLineItemPorValorConTaxDifCero != null)
                                    {
                                        tariva2 = tarivas.Single(t => t.codigo_externo == idTaxLineItemPorValorConTaxDifCero.id.ToString());
                                    }
                                    else
                                    {
                                        tariva2 = tarivas.Single(t => t.piva == 0);
                                    }
                                }
                            }
                            else
                            {
                                // Lines without tax entries get the zero-rate tariva.
                                tariva2 = tarivas.Single(t => t.piva == 0);
                            }
                            // Only tarivaID and piva come from the mapped rate. vriva keeps the
                            // store amount, so the local rate is not used to recompute the tax.
                            itartadd.tarivaID = tariva2.codigo;
                            itartadd.piva = tariva2.piva;
                        }

                        //Recopilacion del servicio de envio de orden del cliente.
                        if (Order.shipping_total != null && Order.shipping_total != 0)
                        {
                            // A non-zero shipping_total adds one service line using the configured
                            // ServicioID article. Single throws unless exactly one article has
                            // that code.
                            var articulo = articulos.Single(t => t.codigo == articuloIDServicioEnvio);
                            if (articulo == null)
                            {
                                throw new ApplicationException("No se encontró parametrizado un articulo de tipo servicio para el envío de pedidos woocommerce " + articuloIDServicioEnvio);
                            }
                            tariva tariva2 = null;
                            // The shipping tax rate comes from the order tax line with a positive
                            // shipping_tax_total, matched by rate_id to codigo_externo. If there
                            // is no such line, the zero-rate tariva is used.
                            var idTaxEnvio = Order.tax_lines.SingleOrDefault(t2 => t2.shipping_tax_total > 0);
                            if (idTaxEnvio != null)
                                tariva2 = tarivas.Single(t3 => t3.codigo_externo == idTaxEnvio.rate_id);
                            else
                                tariva2 = tarivas.Single(t3 => t3.piva == 0);

                            // Built as a plain itart and added straight to itarts, not through
                            // AddItart. It has quantity 1 and warehouse "0", with shipping_total
                            // as its price, unit and total and shipping_tax as vriva. For example,
                            // shipping 8000 with tax 1520 gives vrtotal 8000 and vriva 1520.
                            var itartAdd = new ERP.Entities.itart() { articuloID = articulo.codigo, cantidad = 1 };
                            itartAdd.vrprecio = Order.shipping_total.GetValueOrDefault(0);
                            itartAdd.tarivaID = tariva2.codigo;
                            itartAdd.piva = tariva2.piva;
                            itartAdd.vriva = Order.shipping_tax.GetValueOrDefault(0);
                            itartAdd.vrtotal = Order.shipping_total.GetValueOrDefault(0);
                            itartAdd.vrunit = Order.shipping_total.GetValueOrDefault(0);
                            itartAdd.bodegaID = "0";
                            itartAdd.detalle = articulo.detalle;
                            DocumentoAddedModified.itarts.Add(itartAdd);

                        }

                        // Each fee line becomes one service line, using the configured
                        // ServicioContraentregaID article with the fee total as its price.
                        if (Order.fee_lines.Count > 0)
                        {
                            foreach (var FeeLine in Order.fee_lines)
                            {
                                var articulo = articulos.Single(t => t.codigo == ServicioContraentregaID);
                                if (articulo == null)
                                {
                                    throw new ApplicationException("No se encontró parametrizado un servicio de pago contra entrega woocommerce " + ServicioContraentregaID);
                                }

                                tariva tariva2 = null;
                                // The fee tax rate is resolved from the order's fee lines as a
                                // whole rather than from FeeLine, so every fee item of an order
                                // gets the same tariva. More than one taxed fee line makes
                                // SingleOrDefault throw.
                                var idTaxContraEntrega = Order.fee_lines.SingleOrDefault(t2 => t2.total_tax > 0);
                                if (idTaxContraEntrega != null)
                                    tariva2 = tarivas.Single(t3 => t3.codigo_externo == idTaxContraEntrega.taxes.SingleOrDefault().id.ToString());
                                else
                                    tariva2 = tarivas.Single(t3 => t3.piva == 0);

                                var itartAdd = new ERP.Entities.itart() { articuloID = articulo.codigo, cantidad = 1 };
                                // A missing fee total or fee tax becomes 0 through
                                // GetValueOrDefault.
                                itartAdd.vrprecio = FeeLine.total.GetValueOrDefault(0);
                                itartAdd.tarivaID = tariva2.codigo;
                                itartAdd.piva = tariva2.piva;
                                itartAdd.vriva = FeeLine.total_tax.GetValueOrDefault(0);
                                itartAdd.vrtotal = FeeLine.total.GetValueOrDefault(0);
                                itartAdd.vrunit = FeeLine.total.GetValueOrDefault(0);
                                itartAdd.bodegaID = "0";
                                itartAdd.detalle = articulo.detalle;
                                DocumentoAddedModified.itarts.Add(itartAdd);
                            }
                        }

                        // Chooses the payment method. It first looks for an exact match of
                        // fpago.detalle with the store's payment_method_title, then the configured
                        // FPagoID when one is set, then the fpago with code "002". The result can
                        // still be null if none of these exists.
                        var fpago = fpagos.FirstOrDefault(f => f.detalle == Order.payment_method_title);
                        if (fpagoIDGenerico != null)
                        {
                            fpago = fpago == null ? fpagos.SingleOrDefault(t => t.codigo == fpagoIDGenerico) : fpago;
                        }
                        else
                        {
                            fpago = fpago != null ? fpago : fpagos.SingleOrDefault(t => t.codigo == "002");
                        }


                        ERP.Entities.itfpago itfpago = null;
                        // A fresh SalesDocument may have no payment line yet, in which case one is
                        // added with amount 0. Otherwise the first existing payment line is
                        // switched to this method. The amount is set just below.
                        if (SalesDoc.Itfpagos.Count() == 0)
                        {
                            itfpago = SalesDoc.AddItfpago(fpago, 0);
                        }
                        else
                        {
                            itfpago = SalesDoc.Itfpagos.First();
                            SalesDoc.SetFpago(fpago, itfpago);
                        }

                        // The payment amount is the order total, or the rounded discount_total
                        // when the total is 0. For example, total 0 with discount_total 50000 pays
                        // 50000.
                        itfpago.vrfpago = Convert.ToDecimal(Order.total == 0 ? Math.Round(Order.discount_total.Value, 0) : Order.total);
                        // Document totals use the same zero fallback. With total 119000 and
                        // total_tax 19000, vrtotal is 119000 and vrsubtotal is 100000, while vrdto
                        // and vriva are the rounded discount and tax totals. total and total_tax
                        // are read with .Value, so missing values throw.
                        DocumentoAddedModified.vrtotal = Math.Round(Order.total.Value, 0) == 0 ? Math.Round(Order.discount_total.Value, 0) : Math.Round(Order.total.Value, 0);
                        DocumentoAddedModified.vrsubtotal = Math.Round(Order.total.Value - Order.total_tax.Value, 0) == 0 ? Math.Round(Order.discount_total.Value, 0) : Math.Round(Order.total.Value - Order.total_tax.Value, 0);
                        DocumentoAddedModified.vrdto = Math.Round(Convert.ToDecimal(Order.discount_total), 0);
                        DocumentoAddedModified.vriva = Math.Round(Convert.ToDecimal(Order.total_tax), 0);
                        // Shipping is carried as an item line above, so the freight field stays 0.
                        DocumentoAddedModified.vrfletes = 0;  // Costo envio
                        // observac starts as the store status text. On later runs it may be
                        // replaced by the joined store notes.
                        DocumentoAddedModified.observac = Order.status;
                        DocumentoAddedModified.observac2 = Order.customer_note;
                        DocumentoAddedModified.imputado = true;
                        DocumentoAddedModified.revisado = true;
                        DocumentoAddedModified.monedaext = Order.currency;


                        // Each new order is saved on its own, so orders earlier in the list stay
                        // stored even if a later one fails.
                        await SalesDoc.SaveAsync(false);
                        System.Diagnostics.Trace.WriteLine($"Pedido {NumExterno} grabado correctamente...");
                    }
                    else
                    {
                        #region "CONDICION ESTADO"
                        // Solo se actualiza el estado si el pedido ya tiene una factura de venta relacionada
                        var FacturaRelacionada = DocumentosExistentes.FirstOrDefault(f => f.anulado == false & f.numexterno == DocumentoAddedModified.numexterno & f.docrela1ID == DocumentoAddedModified.id & f.tipodoc.clasedoc == ERP.Constants.ClasesComprobante.FacturaDeVenta.Codigo);
                        // Existing orders are touched only when a non-voided sales invoice points
                        // back to them through docrela1ID and shares their external number.
                        // Otherwise the order is left as it is for this run.
                        if (FacturaRelacionada != null)
                        {
                            // Reloads the existing document by id. PromocionesActivadas is false
                            // here, unlike for new orders.
                            SalesDoc = new ERP.Sales.SalesDocument(UOW, DocumentoAddedModified.id, IntegrationModel.DelegateCreateUoWEFDC);
                            SalesDoc.PromocionesActivadas = false;

                            // The store status text, cast to string, is the key into
                            // EstadosFludoc.Coleccion that yields the local workflow code.
                            var EstadoOrden = ERP.Constants.EstadosFludoc.Coleccion[(string)Order.status].Codigo;
                            string EstadoCompletado = ERP.Constants.EstadosFludoc.Woocommerce_Completed.Codigo;

                            // fechafludoc follows the store's last modification time.
                            DocumentoAddedModified.fechafludoc = Order.date_modified;

                            // Buscamos si existe el estado que llega, si no se crea
                            ERP.Entities.flujodoc flujodocFindStateOrder = await UOW.FlujoDocRepo.GetAsync(f => f.documentID == DocumentoAddedModified.id && f.estado == EstadoOrden);
                            // History rows are added only if absent, so repeated runs do not
                            // duplicate either the mapped state or the completed state.
                            if (flujodocFindStateOrder == null)
                            {
                                // The mapped-state row is dated with date_modified, read with
                                // .Value.
                                ERP.Entities.flujodoc flujodocaddOrden = new ERP.Entities.flujodoc() { documentID = DocumentoAddedModified.id, estado = EstadoOrden, fechahora = Order.date_modified.Value };
                                UOW.FlujoDocRepo.Add(flujodocaddOrden);
                            }

                            // Buscamos si existe el estado completado
                            ERP.Entities.flujodoc flujodocFindCompletado = await UOW.FlujoDocRepo.GetAsync(f => f.documentID == DocumentoAddedModified.id && f.estado == EstadoCompletado);

                            if (flujodocFindCompletado == null) // Si no lo tiene el documento creamos el estado completado
                            {
                                // The completed row is dated with date_completed when the store
                                // has one, and with today's date otherwise.
                                if (Order.date_completed != null)
                                {
                                    ERP.Entities.flujodoc flujodocadd5 = new ERP.Entities.flujodoc() { documentID = DocumentoAddedModified.id, estado = EstadoCompletado, fechahora = Order.date_completed.Value };
                                    UOW.FlujoDocRepo.Add(flujodocadd5);
                                }
                                else
                                {
                                    ERP.Entities.flujodoc flujodocadd6 = new ERP.Entities.flujodoc() { documentID = DocumentoAddedModified.id, estado = EstadoCompletado, fechahora = DateTime.Now.Date };
                                    UOW.FlujoDocRepo.Add(flujodocadd6);
                                }
                                int intNumeroExterno = Convert.ToInt32(DocumentoAddedModified.numexterno);
                                Order.status = EstadoCompletado;
                            }

                            // Once an invoice exists, the local workflow always ends as completed,
                            // whatever store status was mapped above.
                            DocumentoAddedModified.estadofludoc = EstadoCompletado;

                            // Fetches all store notes for the order by its external number and
                            // joins them, one per line, as "ID: … Fecha: … Nota: …". With no
                            // notes, RespuestaWoo stays null and observac is left unchanged.
                            var orderNote = await IntegraWC.WC.Order.Notes.GetAll(DocumentoAddedModified.numexterno);
                            string RespuestaWoo = null;
                            foreach (var note in orderNote)
                            {
                                // In C#, appending to a null string starts from empty, so the
                                // first note needs no special case.
                                RespuestaWoo += $"ID: {note.id} Fecha: {note.date_created} Nota: {note.note} " + "\r\n";
                            }
                            if (RespuestaWoo != null)
                            {
                                DocumentoAddedModified.observac = RespuestaWoo;
                            }
                            await SalesDoc.SaveAsync(false);
                        }
                        #endregion
                    }
                }

                // Reached only when every order went through without an exception.
                State = SyncState.Completed;
            }
            catch (Exception ex)
            {
                // Collects the message chain: an exception "A" wrapping "B" gives "A B". ex ends
                // as the innermost exception, so the detail text shows that one's ToString.
                var msgerr = ex.Message;
                while (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                    msgerr = msgerr + " " + ex.Message;
                }

                string errorMsg = $"Error sincronizando datos de tabla{EntityName} ------- ESTADO: {State.ToString()}  ------->>> {msgerr}. Detalle de excepción: {ex.ToString()} ";
                State = SyncState.Failed;
                // The error is traced but not rethrown; callers learn of it only from State.
                System.Diagnostics.Trace.WriteLine(errorMsg);
            }


        }
        #endregion

        #region "Importar tercero"
        // API Importamos tercero desde Woocommerce.
        public async Task<tercero> CrearTercero(long terID, bool Invitado, WooCommerceNET.WooCommerce.v3.Order order, ERP.Entities.documento pedido)
        {
            // Returns the tercero for an order's customer, creating the tercero and its cliente
            // record when they are missing, then creates the order's addresses through
            // CrearDireccion. Guests are built from the order's own billing and shipping blocks,
            // and registered customers are fetched from the store by terID. Exceptions are caught:
            // State becomes Failed, and the method returns whatever tercero it had reached, which
            // is null when the failure happened before the lookup.
            var IntegraWC = (WooCommerceIntegrationModel)IntegrationModel;

            tercero terceroAddedModified = null;

            try
            {
                // For a guest, Customer is assembled from the order so that the code below reads
                // billing and shipping the same way in both cases. Its names and email come from
                // billing.
                WooCommerceNET.WooCommerce.v3.Customer Customer = new WooCommerceNET.WooCommerce.v3.Customer();
                if (Invitado)
                {
                    Customer = new WooCommerceNET.WooCommerce.v3.Customer();
                    WooCommerceNET.WooCommerce.v3.CustomerBilling customerBilling = new()
                    {
                        address_1 = order.billing.address_1,
                        address_2 = order.billing.address_2,
                        city = order.billing.city,
                        company = order.billing.company,
                        country = order.billing.country,
                        email = order.billing.email,
                        first_name = order.billing.first_name,
                        last_name = order.billing.last_name,
                        phone = order.billing.phone,
                        postcode = order.billing.postcode,
                        state = order.billing.state
                    };
                    WooCommerceNET.WooCommerce.v3.CustomerShipping CustomerShipping = new()
                    {
                        address_1 = order.shipping.address_1,
                        address_2 = order.shipping.address_2,
                        city = order.shipping.city,
                        company = order.shipping.company,
                        country = order.shipping.country,
                        first_name = order.shipping.first_name,
                        last_name = order.shipping.last_name,
                        postcode = order.shipping.postcode,
                        state = order.shipping.state
                    };
                    Customer.billing = customerBilling;
                    Customer.shipping = CustomerShipping;
                    Customer.first_name = order.billing.first_name;
                    Customer.last_name = order.billing.last_name;
                    Customer.email = order.billing.email;
                }
                else
                {
                    // terID is cast to int here, and registered customers are fetched from the
                    // store for every new order.
                    Customer = await IntegraWC.GetCustomer((int)terID);
                }


                // Strips acute and grave accents from lowercase vowels only, so local cities can
                // match by plain name. "Bogotá" becomes "Bogota", while "Á" or "ñ" are kept. A
                // null city throws here.
                string nomciucobro = Customer.billing.city.Replace("é", "e").Replace("è", "e").Replace("í", "i").Replace("ì", "i").Replace("ó", "o").Replace("ò", "o").Replace("ú", "u").Replace("ù", "u").Replace("á", "a").Replace("à", "a");
                string nomciuenvio = Customer.shipping.city.Replace("é", "e").Replace("è", "e").Replace("í", "i").Replace("ì", "i").Replace("ó", "o").Replace("ò", "o").Replace("ú", "u").Replace("ù", "u").Replace("á", "a").Replace("à", "a");

                // Both city lookups filter by the billing country, defaulting to "CO" when it is
                // empty. A null result means the city is unknown locally, and its name is then
                // kept in the address text instead.
                ERP.Entities.ciudad ciuCobro = UOW.CiudadRepo.Get(c => c.nombre == nomciucobro & c.dpto.pais.codigo == (string.IsNullOrEmpty(Customer.billing.country) | Customer.billing.country == null ? "CO" : Customer.billing.country));
                ERP.Entities.ciudad ciuEnvio = UOW.CiudadRepo.Get(c => c.nombre == nomciuenvio & c.dpto.pais.codigo == (string.IsNullOrEmpty(Customer.billing.country) | Customer.billing.country == null ? "CO" : Customer.billing.country));

                // The tercero key is the store customer id as text; for example, customer 42 is
                // tercero "42".
                terceroAddedModified = UOW.TerceroRepo.GetById(terID.ToString().Trim());

                if (terceroAddedModified == null) //Si no existe tercero en la base de datos, agregado en Entidad tercero
                {
                    terceroAddedModified = new ERP.Entities.tercero();
                    var TerceroBase = new tercerobase();

                    terceroAddedModified.id = terID.ToString().Trim();
                    terceroAddedModified.claseid = "X";
                    terceroAddedModified.escliente = true;
                    // Guests get a fixed placeholder name and no surname. Registered customers use
                    // their account names, falling back to the shipping names when those are
                    // empty.
                    terceroAddedModified.nombre = Invitado ? "Tercero Ivitado" : Customer.first_name;
                    terceroAddedModified.apellido1 = Invitado ? null : Customer.last_name;
                    terceroAddedModified.tipoctabanco = "A";   // Cuenta normal

                    if (Invitado == false)
                    {
                        if (Customer.first_name == null | string.IsNullOrEmpty(Customer.first_name))
                        {
                            terceroAddedModified.nombre = Customer.shipping.first_name;
                        }
                    }

                    if (Invitado == false)
                    {
                        if (Customer.last_name == null | string.IsNullOrEmpty(Customer.last_name))
                        {
                            terceroAddedModified.apellido1 = Customer.shipping.last_name;
                        }
                    }

                    // Unknown city: the city name is appended to the address. For example, "Calle
                    // 5", "Apto 3" and city "Cali" give "CALLE 5 APTO 3-CALI", and ciudadID stays
                    // unset. Known city: the plain address is used and ciudadID is set. Guests get
                    // placeholders pointing to the postal address and contact records that
                    // CrearDireccion creates.
                    if (ciuEnvio == null)
                    {
                        terceroAddedModified.direccion = Invitado ? "<Ver dirección en direccionpostal>" : $"{Customer.billing.address_1} {Customer.billing.address_2}-{nomciuenvio}".ToUpper();
                        terceroAddedModified.direccion2 = Invitado ? null : Customer.billing.address_2;
                    }
                    else
                    {
                        terceroAddedModified.direccion = Invitado ? "<Ver dirección en direccionpostal>" : Customer.billing.address_1 + " " + Customer.billing.address_2;
                        terceroAddedModified.direccion2 = Invitado ? null : Customer.billing.address_2;
                        terceroAddedModified.ciudadID = ciuEnvio.codigo;
                    }

                    terceroAddedModified.telefono = Invitado ? "<Ver infocontacto>" : Customer.billing.phone;
                    terceroAddedModified.email = Invitado ? "<Ver infocontacto>" : Customer.email;

                    terceroAddedModified.tercerobase = TerceroBase;
                    UOW.TerceroRepo.Add(terceroAddedModified);

                    // A new cliente gets fixed defaults: plazo 30, 1000000 on both cupo fields,
                    // and price list "001".
                    cliente cliNew = new cliente();
                    cliNew.tercero = terceroAddedModified;
                    cliNew.plazo = 30;
                    cliNew.cupo = 1000000;
                    cliNew.cupo2 = 1000000;
                    cliNew.listprecioID = "001";

                    UOW.clienteRepo.Add(cliNew);
                }
                else // Si existe tercero validamos si es cliente, si no lo creamos
                {
                    // An existing tercero that is not yet a cliente gets the same default cliente
                    // record. An existing cliente is left untouched, and the tercero's own fields
                    // are not updated here.
                    var clienteExistente = UOW.clienteRepo.GetQuery().Where(r => r.id == terceroAddedModified.id).FirstOrDefault();
                    if (clienteExistente == null)
                    {
                        cliente cliNew = new cliente();
                        cliNew.tercero = terceroAddedModified;
                        cliNew.plazo = 30;
                        cliNew.cupo = 1000000;
                        cliNew.cupo2 = 1000000;
                        cliNew.listprecioID = "001";

                        UOW.clienteRepo.Add(cliNew);
                    }
                }


                //Tercero DireccionesEnvio
                string ciudadenvioID = ciuEnvio?.codigo;

                //Tercero DireccionesCobro
                string ciudadcobroID = ciuCobro?.codigo;

                // Order is passed as null, so CrearDireccion uses the Customer built above.
                // Unresolved cities pass null IDs together with the plain names.
                CrearDireccion(terceroAddedModified, Customer, pedido, ciudadenvioID, ciudadcobroID, null, nomciuenvio, nomciucobro);
            }

            catch (Exception ex)
            {
                // Only the first inner message is taken. Nothing is rethrown, so the caller
                // carries on with the returned value.
                string texterror = string.Empty;
                if (ex.InnerException != null)
                {
                    texterror = ex.InnerException.Message;
                }

                string errorMsg = $"Error creando tercero con sus direcciones para el pedido {order.id}, tabla {EntityName} ------- ESTADO: {State.ToString()}  ------->>> {texterror}. Detalle de excepción: {ex.ToString()} ";
                State = SyncState.Failed;


            }
            return terceroAddedModified;

        }

        #endregion

        #region "Actualizar tercero"
        /// <summary>
        /// Overwrites an existing tercero from the store customer, or from the order for guests,
        /// covering its names, main address, phone, email and postcode plus its two linked postal
        /// addresses and contact entries. It then saves the whole unit of work itself. When no
        /// tercero has terID as its id nothing is changed, but SaveChangesAsync still runs. It
        /// returns true in every case, so State and the error email carry the outcome.
        /// </summary>
        public async Task<bool> ActualizarTerceroEnPritelorDesdeWooCommerce(long terID, bool Invitado, WooCommerceNET.WooCommerce.v3.Order order)
        {
            var IntegraWC = (WooCommerceIntegrationModel)IntegrationModel;

            // All dircontactbase rows are loaded into memory so the shared "Dirección de envío"
            // and "Dirección de cobro" records can be found by description.
            var Dircontactbases = await UOW.dircontactbaseRepo.GetQuery().ToListAsync();

            List<dircontactbase> dircontactbaseAddLis = new();

            WooCommerceNET.WooCommerce.v3.Customer Customer = new WooCommerceNET.WooCommerce.v3.Customer();
            if (Invitado)
            {
                Customer = new WooCommerceNET.WooCommerce.v3.Customer();
                // Same guest customer assembly as in CrearTercero.
                WooCommerceNET.WooCommerce.v3.CustomerBilling customerBilling = new()
                {
                    address_1 = order.billing.address_1,
                    address_2 = order.billing.address_2,
                    city = order.billing.city,
                    company = order.billing.company,
                    country = order.billing.country,
                    email = order.billing.email,
                    first_name = order.billing.first_name,
                    last_name = order.billing.last_name,
                    phone = order.billing.phone,
                    postcode = order.billing.postcode,
                    state = order.billing.state
                };
                WooCommerceNET.WooCommerce.v3.CustomerShipping CustomerShipping = new()
                {
                    address_1 = order.shipping.address_1,
                    address_2 = order.shipping.address_2,
                    city = order.shipping.city,
                    company = order.shipping.company,
                    country = order.shipping.country,
                    first_name = order.shipping.first_name,
                    last_name = order.shipping.last_name,
                    postcode = order.shipping.postcode,
                    state = order.shipping.state
                };
                Customer.billing = customerBilling;
                Customer.shipping = CustomerShipping;
                Customer.first_name = order.billing.first_name;
                Customer.last_name = order.billing.last_name;
                Customer.email = order.billing.email;
            }
            else
            {
                // Unlike CrearTercero, registered customers are read directly through
                // IntegraWC.WC.Customer.Get.
                Customer = await IntegraWC.WC.Customer.Get((int)terID);
            }

            // Looked up by id text; a missing tercero skips every update below.
            tercero terceroUpdate = UOW.TerceroRepo.Get(t => t.id == terID.ToString().Trim());

            //Validar la dirección
            string nomciucobro = Customer.billing.city.Replace("é", "e").Replace("è", "e").Replace("í", "i").Replace("ì", "i").Replace("ó", "o").Replace("ò", "o").Replace("ú", "u").Replace("ù", "u").Replace("á", "a").Replace("à", "a");
            string nomciuenvio = Customer.billing.city.Replace("é", "e").Replace("è", "e").Replace("í", "i").Replace("ì", "i").Replace("ó", "o").Replace("ò", "o").Replace("ú", "u").Replace("ù", "u").Replace("á", "a").Replace("à", "a");

            // As in CrearTercero, the country filter uses the billing country and defaults to "CO"
            // when it is empty.
            ERP.Entities.ciudad ciuCobro = UOW.CiudadRepo.Get(c => c.nombre == nomciucobro & c.dpto.pais.codigo == (string.IsNullOrEmpty(Customer.billing.country) | Customer.billing.country == null ? "CO" : Customer.billing.country));
            ERP.Entities.ciudad ciuEnvio = UOW.CiudadRepo.Get(c => c.nombre == nomciuenvio & c.dpto.pais.codigo == (string.IsNullOrEmpty(Customer.billing.country) | Customer.billing.country == null ? "CO" : Customer.billing.country));

            if (terceroUpdate != null)
            {
                //Validamos si existen los datos del tercero o sino creamos
                terceroUpdate.nombre = Customer.first_name;
                terceroUpdate.apellido1 = Customer.last_name;
                terceroUpdate.direccion = Customer.billing.address_1 + " " + Customer.billing.address_2;
                terceroUpdate.direccion2 = Customer.billing.address_2;
                terceroUpdate.telefono = Customer.billing.phone;
                terceroUpdate.email = Customer.email;
                terceroUpdate.telefono = Customer.billing.phone;
                terceroUpdate.postcode = Customer.billing.postcode;
                // With no city match, ciudadID becomes null.
                terceroUpdate.ciudadID = ciuEnvio?.codigo;

                var DireccionEnvioRelaATercero = Dircontactbases.Find(f => f.descripcion == "Dirección de envío");
                dircontactbase DireccionEnvioRela = new dircontactbase();
                if (DireccionEnvioRelaATercero == null)
                {
                    DireccionEnvioRela.descripcion = "Dirección de envío";
                    DireccionEnvioRela.esdireccion = true;
                    DireccionEnvioRela.creadopor = "dba";
                    DireccionEnvioRela.fechacreacion = Convert.ToDateTime(DateTime.Now.Date);
                    DireccionEnvioRela.fechamodifica = Convert.ToDateTime(DateTime.Now.Date);
                    DireccionEnvioRela.modificadopor = "dba";
                    dircontactbaseAddLis.Add(DireccionEnvioRela);
                }
                else
                {
                    DireccionEnvioRela = DireccionEnvioRelaATercero;
                }

                var DireccionCobroRelaATercero = Dircontactbases.Find(f => f.descripcion == "Dirección de cobro");
                dircontactbase DireccionCobroRela = new dircontactbase();
                if (DireccionCobroRelaATercero == null)
                {
                    DireccionCobroRela.descripcion = "Dirección de cobro";
                    DireccionCobroRela.esdireccion = true;
                    DireccionCobroRela.creadopor = "dba";
                    DireccionCobroRela.fechacreacion = Convert.ToDateTime(DateTime.Now.Date);
                    DireccionCobroRela.fechamodifica = Convert.ToDateTime(DateTime.Now.Date);
                    DireccionCobroRela.modificadopor = "dba";
                    dircontactbaseAddLis.Add(DireccionCobroRela);
                }
                else
                {
                    DireccionCobroRela = DireccionCobroRelaATercero;
                }



                //Actualización Direcciones
                //Direccion de envio
                terdircontactrela terdircontactrelaFound = await UOW.terdircontactrelaRepo.GetAsync(td => td.tercerobaseID == terceroUpdate.tercerobaseID && td.esdireccion == true && td.esprincipal == false);
                direccionpostal direccionpostalUpdate = await UOW.direccionpostalRepo.GetAsync(dp => dp.dircontactbaseID == terdircontactrelaFound.dircontactbaseID);
                direccionpostalUpdate.codigopostal = Customer.shipping.postcode;
                direccionpostalUpdate.direccion = Customer.shipping.address_1;
                if (ciuEnvio != null)
                {
                    direccionpostalUpdate.ciudadID = ciuEnvio.codigo;
                }


                //Direccion de cobro/facturacion
                terdircontactrela terdircontactrelaUpdate2 = await UOW.terdircontactrelaRepo.GetAsync(td => td.tercerobaseID == terceroUpdate.tercerobaseID && td.esdireccion == true && td.esprincipal == true);
                direccionpostal direccionpostalUpdate2 = await UOW.direccionpostalRepo.GetAsync(dp => dp.dircontactbaseID == terdircontactrelaUpdate2.dircontactbaseID);
                // An empty billing postcode is stored as null rather than as an empty string.
                direccionpostalUpdate2.codigopostal = string.IsNullOrEmpty(Customer.billing.postcode) ? null : Customer.billing.postcode;
                direccionpostalUpdate2.direccion = Customer.billing.address_1 + " " + Customer.billing.address_2;
                if (ciuCobro != null)
                {
                    direccionpostalUpdate2.ciudadID = ciuCobro.codigo;
                }

                //Actualizar Telefono celular
                infocontacto InfoContactoUpdate = await UOW.infocontactoRepo.GetAsync(ic => ic.dircontactbaseID == terdircontactrelaFound.dircontactbaseID && ic.tipo == 1 && ic.esprincipal == false);
                if (InfoContactoUpdate != null)
                {
                    InfoContactoUpdate.descripcion = Customer.billing.phone;
                }

                //Actualizar email
                infocontacto InfoContactoEmailUpdate = await UOW.infocontactoRepo.GetAsync(ic => ic.dircontactbaseID == terdircontactrelaFound.dircontactbaseID && ic.tipo == 2 && ic.esprincipal == false);
                if (InfoContactoEmailUpdate != null)
                {
                    InfoContactoEmailUpdate.descripcion = Customer.billing.email;
                }

                // Marks every changed entity for update; nothing reaches the database until
                // SaveChangesAsync below.
                UOW.TerceroRepo.Update(terceroUpdate);
                UOW.direccionpostalRepo.Update(direccionpostalUpdate);
                UOW.direccionpostalRepo.Update(direccionpostalUpdate2);
                UOW.infocontactoRepo.Update(InfoContactoUpdate);
                UOW.infocontactoRepo.Update(InfoContactoEmailUpdate);
            }

            string messageError = string.Empty;

            try
            {
                // Saves every pending change tracked by the shared unit of work's context, not
                // only the entities touched in this method.
                await UOW.DC.SaveChangesAsync();

                State = SyncState.Completed;

            }
            catch (Exception ex)
            {
                var msgerr = ex.Message;
                while (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                    msgerr = msgerr + " " + ex.Message;
                }

                messageError = $"Error sincronizando datos de tabla {EntityName} ------- ESTADO: {State.ToString()}  ------->>> {msgerr}. Detalle de excepción: {ex.ToString()} ";
                State = SyncState.Failed;

            }
            finally
            {
                // FinishTracking runs whether or not the save succeeded.
                FinishTracking();
            }

            // A failure is reported by email along with the current database name; a successful
            // save sends nothing.
            if (!string.IsNullOrEmpty(messageError))
                await new ERP.Core.EmailService(UOW).ReportIntegrationError(null, UOW.DC.Database.GetDbConnection().Database, messageError);

            return true;

        }

        #endregion


        #region "Crear Direccion"
        // API Importamos direccion tercero desde Woocommerce.
        private object CrearDireccion(tercero TerceroNew, WooCommerceNET.WooCommerce.v3.Customer Customer, ERP.Entities.documento pedido, string ciudadenvioID, string ciudadcobroID, WooCommerceNET.WooCommerce.v3.Order Order = null, string nomciuenvio = null, string nomciucobro = null)
        {
            // Creates up to three records for a new order and links them to pedido: a shipping
            // postal address, a billing postal address and a billing contact entry. When an Order
            // is passed, Customer is replaced by one assembled from that order's billing and
            // shipping blocks. CrearTercero passes none, so its Customer is used as is.
            if (Order != null)
            {
                Customer = new WooCommerceNET.WooCommerce.v3.Customer();
                WooCommerceNET.WooCommerce.v3.CustomerBilling customerBilling = new()
                {
                    address_1 = Order.billing.address_1,
                    address_2 = Order.billing.address_2,
                    city = Order.billing.city,
                    company = Order.billing.company,
                    country = Order.billing.country,
                    email = Order.billing.email,
                    first_name = Order.billing.first_name,
                    last_name = Order.billing.last_name,
                    phone = Order.billing.phone,
                    postcode = Order.billing.postcode,
                    state = Order.billing.state
                };
                WooCommerceNET.WooCommerce.v3.CustomerShipping CustomerShipping = new()
                {
                    address_1 = Order.shipping.address_1,
                    address_2 = Order.shipping.address_2,
                    city = Order.shipping.city,
                    company = Order.shipping.company,
                    country = Order.shipping.country,
                    first_name = Order.shipping.first_name,
                    last_name = Order.shipping.last_name,
                    postcode = Order.shipping.postcode,
                    state = Order.shipping.state
                };
                Customer.billing = customerBilling;
                Customer.shipping = CustomerShipping;
                Customer.first_name = Order.billing.first_name;
                Customer.last_name = Order.billing.last_name;
                Customer.email = Order.billing.email;
            }

            // A shipping address is made only when the shipping city is non-empty. Its contact
            // base is described as "Sr(a) FIRST LAST)", passed through StringHelper.Left with 60.
            // Names are uppercased, so a null first or last name throws.
            if (!string.IsNullOrEmpty(Customer.shipping.city))
            {
                dircontactbase dcContactoEnvio = new();
                dcContactoEnvio.descripcion = StringHelper.Left($"Sr(a) {Customer.first_name.ToUpper()} {Customer.last_name.ToUpper()})", 60);
                dcContactoEnvio.esdireccion = true;
                dcContactoEnvio.creadopor = "user";
                dcContactoEnvio.fechacreacion = DateTime.Now.Date;
                dcContactoEnvio.fechamodifica = DateTime.Now.Date;
                dcContactoEnvio.modificadopor = "user";

                direccionpostal direccionEnvio = new();
                direccionEnvio.dircontactbase = dcContactoEnvio;

                // An empty postcode becomes null before StringHelper.Left with 20 is applied.
                direccionEnvio.codigopostal = StringHelper.Left(!string.IsNullOrEmpty(Customer.shipping.postcode) ? Customer.shipping.postcode : null, 20);

                // With no city ID but a known name, the name is appended to the uppercased address
                // text, giving for example "CALLE 5 APTO 3-CALI ". Otherwise ciudadID is set from
                // ciudadenvioID, which is itself null when no name is given either.
                if (ciudadenvioID == null && nomciuenvio != null)
                {
                    direccionEnvio.direccion = $"{Customer.shipping.address_1} {Customer.shipping.address_2}-{nomciuenvio} ".ToUpper();
                }
                else
                {

                    direccionEnvio.direccion = (Customer.shipping.address_1 + " " + Customer.shipping.address_2).ToUpper();
                    direccionEnvio.ciudadID = ciudadenvioID;

                }

                // Fixed values: calle "0" and zero latitude and longitude. Validity starts now and
                // runs to 100 years from today's date.
                direccionEnvio.calle = "0";
                direccionEnvio.latitud = 0;
                direccionEnvio.longitud = 0;
                direccionEnvio.validodesde = DateTime.Now;
                direccionEnvio.validohasta = DateTime.Now.Date.AddYears(100);

                UOW.direccionpostalRepo.Add(direccionEnvio);

                // The new address is added to the repository and linked to the order as its
                // shipping address.
                pedido.direccionpostalenvio = direccionEnvio;
            }

            // The billing address follows the same rules using the billing fields, except that its
            // contact base stores full timestamps rather than dates.
            if (!string.IsNullOrEmpty(Customer.billing.city))
            {
                dircontactbase dcContacto = new();
                dcContacto.descripcion = StringHelper.Left($"Sr(a) {Customer.first_name.ToUpper()} {Customer.last_name.ToUpper()})", 60);
                dcContacto.esdireccion = true;
                dcContacto.creadopor = "user";
                dcContacto.fechacreacion = DateTime.Now;
                dcContacto.fechamodifica = DateTime.Now;
                dcContacto.modificadopor = "user";

                direccionpostal direccionEnvio = new();
                direccionEnvio.dircontactbase = dcContacto;

                direccionEnvio.codigopostal = StringHelper.Left(!string.IsNullOrEmpty(Customer.billing.postcode) ? Customer.billing.postcode : null, 20);
                if (ciudadcobroID == null && nomciucobro != null)
                {
                    direccionEnvio.direccion = $"{Customer.billing.address_1} {Customer.billing.address_2}-{nomciucobro}".ToUpper();
                }
                else
                {
                    direccionEnvio.direccion = (Customer.billing.address_1 + " " + Customer.billing.address_2).ToUpper();
                    direccionEnvio.ciudadID = ciudadcobroID;
                }
                direccionEnvio.calle = "0";
                direccionEnvio.latitud = 0;
                direccionEnvio.longitud = 0;
                direccionEnvio.validodesde = DateTime.Now;
                direccionEnvio.validohasta = DateTime.Now.Date.AddYears(100);


                UOW.direccionpostalRepo.Add(direccionEnvio);
                pedido.direccionpostalcobro = direccionEnvio;

                // When a billing phone exists, a separate non-address contact base holds one
                // principal entry of tipo 1 with "Tel: … Email: …", passed through
                // StringHelper.Left with 60. That entry becomes the document's billing contact,
                // and the shipping contact is set to null. A null email still yields the text,
                // with an empty email part.
                if (Customer.billing.phone != null)
                {
                    dcContacto = new();
                    dcContacto.descripcion = "Datos de contacto";
                    dcContacto.esdireccion = false;
                    dcContacto.creadopor = "user";
                    dcContacto.fechacreacion = DateTime.Now.Date;
                    dcContacto.fechamodifica = DateTime.Now.Date;
                    dcContacto.modificadopor = "user";

                    infocontacto infocontactoEnvio = new()
                    {
                        dircontactbase = dcContacto,
                        descripcion = StringHelper.Left("Tel: " + Customer.billing.phone + " Email: " + Customer.billing.email, 60),
                        esprincipal = true,
                        tipo = 1
                    };
                    UOW.infocontactoRepo.Add(infocontactoEnvio);
                    pedido.infocontactocobro = infocontactoEnvio;
                    pedido.infocontactoenvio = null;


                }
            }

            // Always returns true, and CrearTercero ignores the value.
            return true;
        }
        #endregion
    }
}
