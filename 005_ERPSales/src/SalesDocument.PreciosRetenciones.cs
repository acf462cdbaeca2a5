/*
 * Sets up prices, discounts and tax withholdings on the lines (itart) and header of a sales
 * document. Each line setter writes one field and then calls CalculoHorzItart with that field's
 * identifier, so the line is recalculated from the value just entered and, when totalizar is true,
 * the document totals are updated as well. RecalculePrecioBase finds a line's base price from kit
 * component data or from the price list, and always stores it through SetVrprecio.
 * SetImpuestosCliente checks the document class, applies the default CREE, retefuente, reteIVA and
 * reteICA settings in that order, and then runs the vertical recalculation.
 * CalcularVrImptoUltraPro rebuilds a line's itartimpto rows from the tax group values that are in
 * force today.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using ERP.Constants;
using ERP.Core;
using ERP.Core.Exceptions;
using ERP.Core.DatosExtra;
using ERP.Entities;
using Microsoft.EntityFrameworkCore;

namespace ERP.Sales
{
    public partial class SalesDocument : ERP.Core.DocumentBuilderItartBase
    {
        #region Calculo y calculaos
        /// <summary>
        /// Este impuesto es el que sale de la tabla itartinpto asociado con la clase de impuesto "8" que asocia los productos a este impuesto
        /// + El impuesto que sale de la tabla itartinpto asociado con la clase de impuesto "7" para los vacios de información
        /// </summary>
        public void CalcularVrImptoUltraPro(itart itsel)
        {
            var grupoimptodetRep = this.OC.grupoimptodetalle;
            var imptovaloresRep = this.OC.imptovalorimpuesto;
            // The query below is deferred and only runs in the loop further down, after the line's
            // old tax rows are removed. A value counts only if it started on or before today and
            // either has no end date or ends today or later.
            var hoy = DateTime.Today;
            var imptos =
                (from t in grupoimptodetRep
                    join imptoval in imptovaloresRep on t.imptoimpuestoID equals imptoval.impuestoID
                    where t.grupoimptoID == itsel.grupoimptoID
                        && imptoval.fechadesde <= hoy
                        && (imptoval.fechahasta == null || imptoval.fechahasta >= hoy)
                    select new
                    {
                        imptoimpuestoID = t.imptoimpuestoID,
                        claseimpuesto = imptoval.imptoimpuesto.claseimpuesto,
                        fechadesde = imptoval.fechadesde,
                        fechahasta = imptoval.fechahasta,
                        valor = imptoval.valor,
                        limiteminimo = imptoval.limiteminimo

                    });
                        


            //Debe borrar los topos que estén asociadas al item actual
            var listimptos = Documento.itartimptos.Where(t => t.itart == itsel).ToList();

            foreach (var it in listimptos)
            {
                RemoveItartImpto(it, false);
            }

            foreach (var impto in imptos)
            {
                // Only tax classes 7 and 8 produce rows. Values of any other class are skipped.
                if (!(impto.claseimpuesto == 7
                    || impto.claseimpuesto == 8))
                {
                    continue;
                }
                var newitimp = new itartimpto();
                newitimp.itart = itsel;
                newitimp.imptoimpuestoID = impto.imptoimpuestoID;
                newitimp.vrbase = itsel.vrtotal;
                // Class 8 is a per-unit amount: cantidad (null counts as 0) times the article's
                // vrunitibua, rounded to 2 places. For example, 3 × 1.50 = 4.50. The stored unit
                // quantity comes from cantidadpres, but the amount is computed from cantidad.
                if (impto.claseimpuesto == 8)
                {
                    newitimp.imptoundcantidad = itsel.cantidadpres;
                    newitimp.imptoundvalor = itsel.articulo.vrunitibua;
                    decimal cant = itsel.cantidad ?? 0;
                    newitimp.vrimpuesto = Decimal.Round(cant * itsel.articulo.vrunitibua, 2);
                }
                // Class 7 is a percentage of the line total. For example, vrtotal 10000 with valor
                // 8 gives 800.00.
                if (impto.claseimpuesto == 7)
                {
                    newitimp.tasa = impto.valor;
                    newitimp.vrimpuesto = Decimal.Round(itsel.vrtotal * (impto.valor / 100), 2);
                }
                // vribuaicui is overwritten for each row added, so it ends up holding the amount
                // of the last qualifying row.
                itsel.vribuaicui = newitimp.vrimpuesto;
                AddItartImpto(newitimp);
            }
        }
        #endregion
        #region metodos para calculos

        public override void ProcesarCantidadPres(itart it, bool totalizar = false)
        {
            // The base processing runs before the horizontal recalculation that is keyed on
            // cantidadpres.
            base.ProcesarCantidadPres(it, totalizar);
            CalculoHorzItart(it, DocumentFields.ItartFields.cantidadpres, totalizar);

            // In sales returns, when the line entity is tracked as Modified, cantidadsugerida
            // takes the cantidadpres value originally loaded, that is, the value before this edit.
            // Convert.ToDecimal turns a null original into 0.
            if (TipDoc.clasedoc == ClasesComprobante.DevolucionesEnVenta.Codigo && OC.Entry(it).State == EntityState.Modified)
            {
                it.cantidadsugerida = Convert.ToDecimal(OC.Entry(it).OriginalValues["cantidadpres"]);                
            }
        }

        public override void ProcesarFactorpres(itart it, bool totalizar = true)
        {

            // The base method is always called with true. The caller's totalizar flag only reaches
            // CalculoHorzItart.
            base.ProcesarFactorpres(it, true);
            // The base price is refreshed before the recalculation, because the price list lookup
            // depends on presentation and quantity.
            RecalculePrecioBase(it);
            CalculoHorzItart(it, DocumentFields.ItartFields.factorpres, totalizar);

        }

        public void RecalculePrecioBase(itart it)
        {
            // If the line has no article or no price list, precio stays 0 and the line price is
            // set to 0.
            decimal precio = default(decimal);

            if (it.articulo != null && !String.IsNullOrEmpty(it.listprecioID))
            {
                bool calcular = true;
                string codigo = null;
                string kitID;
                string artcomponeID;

                // A line counts as standalone when ref1 or ref2 is empty and it has no parent
                // order. In that case the parent base article's code, if there is one, is passed
                // to the price lookup. Every other line is treated as a kit component.
                if ((string.IsNullOrEmpty(it.ref1)
                     || string.IsNullOrEmpty(it.ref2))
                     && !it.ordenpadre.HasValue)
                {
                    if (it.articulo.articulobase.articulobasepadreID.HasValue)
                    {
                        codigo = it.articulo.articulobase.articulobasepadre.codigo;
                    }
                }
                else
                {
                    //si es diferente a cocina (artkit not null) y no tiene componente modificado
                    var act = Itarts.Single(t => t.orden == it.ordenpadre).articulo;
                    kitID = act.codigo;
                    artcomponeID = it.articuloID;
                    artkit art = null;
                    // The component row comes from the in-memory list of modified kits when that
                    // list has entries, and otherwise from the repository. First throws if the
                    // list has entries but none of them match.
                    if (ArtsKitModificado != null && ArtsKitModificado.Any())
                    {
                        art = ArtsKitModificado.First(a => a.kitID == kitID && a.articuloID == artcomponeID);
                    }
                    else
                    {
                        var artkitRep = UOW.GetRepository<artkit>();
                        art = artkitRep.Get(t => t.kitID.Equals(kitID) && t.articuloID == artcomponeID);
                    }
                    // If the kit is billed at kit price, the component price lookup is skipped and
                    // its price stays 0.
                    if (act.facturarconpreciokit)
                    {
                        calcular = false;
                    }
                    else
                    {
                        // A nonzero component value from the kit row is used as the price. A zero
                        // or missing value falls through to the price list lookup.
                        precio = art != null ? art.valor ?? 0 : 0;
                        if (precio != 0)
                        {
                            calcular = false;
                        }
                    }
                }

                if (calcular)
                {
                    // The price list lookup uses the article, whether prices include IVA, the
                    // list, presentation, seller, quantity and the optional base article code.
                    precio = articuloRep.GetSalesPrice(it.articuloID, PrecioConIVA, it.listprecioID, it.presentacion, Documento.vendedorID, it.cantidadpres, codigo);
                }
            }

            // The price is rounded to 2 decimals and stored without totalizing the document.
            SetVrprecio(Math.Round(precio, 2), it, false);
        }

        public void SetVrprecio(decimal valor, itart it, bool totalizar = true)
        {
            // vrprecio is left unchanged for kit articles while the modified kit list has entries,
            // but the line is recalculated in every case.
            if (ArtsKitModificado == null
                  || !ArtsKitModificado.Any()
                  || it.articulo.tipo != TiposArticulo.Kit.Codigo)
            {
                it.vrprecio = valor;
            }
            CalculoHorzItart(it, DocumentFields.ItartFields.vrprecio, totalizar);
        }

        public void SetVrUnit(decimal valor, itart it, bool totalizar = true)
        {
			// For POS invoices, quotes and orders, the discount implied by the unit value is
			// checked. For example, vrprecio 200 and valor 150 give (1 − 0.75) × 100 = 25.00. The
			// check is skipped when vrprecio is 0, which would otherwise divide by zero.
			if (TipDoc.clasedoc == ClasesComprobante.FacturaPOS.Codigo
                || TipDoc.clasedoc == ClasesComprobante.CotizacionPOS.Codigo
                || TipDoc.clasedoc == ClasesComprobante.PedidoPOS.Codigo)
			{
				if(it.vrprecio != 0)		
				{
					decimal desc = Decimal.Round((1 - (valor / it.vrprecio)) * 100, 2);
					EsDescuentoValido(desc);
				}
			}
			it.vrunit = valor;
            CalculoHorzItart(it, DocumentFields.ItartFields.vrunit, totalizar);
        }

        public void SetVrUnitDtoEspecial(decimal valor, itart it, bool totalizar = true)
        {
            // This writes the same vrunit field, but it is recalculated under the vrunitdtoe
            // identifier and skips the POS discount check.
            it.vrunit = valor;
            CalculoHorzItart(it, DocumentFields.ItartFields.vrunitdtoe, totalizar);
        }

        public void SetPdto(decimal pdto, itart it, bool totalizar = true)
        {
			if (TipDoc.clasedoc == ClasesComprobante.FacturaPOS.Codigo
                || TipDoc.clasedoc == ClasesComprobante.CotizacionPOS.Codigo
                || TipDoc.clasedoc == ClasesComprobante.PedidoPOS.Codigo)
			{
				// The check is made on the value as typed, before the range adjustment below.
				EsDescuentoValido(pdto);
			}
            //Ajuste cuando digitan valores fuera del parámetro
            if (pdto > 100)
            {
                pdto = 0;
            }
            if (pdto < -100)
            {
                pdto = 0;
            }

            it.pdto = pdto;
            // Setting the ordinary discount always clears the special discount.
            it.pdtoe = 0;

            // A zero percentage also clears the discount amount, so no stale value is carried into
            // the recalculation.
            if (it.pdto == 0)
            {
                it.vrdto = 0;
            }
            CalculoHorzItart(it, DocumentFields.ItartFields.pdto, totalizar);
        }

        public void SetPdtoEspecial(decimal pdtoespecial, itart it, bool totalizar = true)
        {
            // A special discount of exactly 100 is ignored: pdtoe keeps its previous value, but
            // the recalculation still runs.
            if (pdtoespecial != 100)
            {
                it.pdtoe = pdtoespecial;
            }

            CalculoHorzItart(it, DocumentFields.ItartFields.pdtoe, totalizar);
        }

        public async Task<decimal> ValidacionTopeDescuentoManual(itart it)
        {
            // Runs the promotion pass limited to the manual discount cap. The returned pdto is the
            // value after that pass, which may differ from the one entered.
            await AplicarPromosyPuntosAsync(it, ERP.Constants.TipoPromocion.TopeDtoManual.Codigo);
            return it.pdto;
        }

        public void SetVrdto(decimal vrdto, itart it, bool totalizar = true)
        {
            it.vrdto = vrdto;
            CalculoHorzItart(it, DocumentFields.ItartFields.vrdto, totalizar);
        }

        #region Iva condicionado
        public void SetpIva(decimal pIva, itart it, bool totalizar = true)
        {
            // Like the other setters, this stores the value and lets CalculoHorzItart recalculate
            // the line from that field.
            it.piva = pIva;
            CalculoHorzItart(it, DocumentFields.ItartFields.pIva, totalizar);
        }
        #endregion Iva condicionado

        public void SetVrTotal(decimal vr, itart it, bool totalizar = true)
        {
            it.vrtotal = vr;
            CalculoHorzItart(it, DocumentFields.ItartFields.vrtotal, totalizar);
        }
        #endregion

        #region Establecer impuestos predeterminados
        /// <summary>
        /// Establece la lista de precios del documento marcada como predeterminada según los siguientes criterios:
        ///     I.  Lista del cliente
        ///     II. Lista de precios predeterminda del tipo de documento
        /// </summary>
        public void SetListPrecioPredeterminada()
        {
            // The document type's list is applied first. A list on the client replaces it, and
            // ListPredetCliente records whether the client's list was used.
            SetListPrecioDoc(TipDoc.listprecioID);
            
            string listpre = null;
            cliente cliente = clienteRep.GetById(Documento.terceroID1);
            if (cliente != null)
            {
                listpre = cliente.listprecioID;
            }
            if (!string.IsNullOrEmpty(listpre)) 
            {
                SetListPrecioDoc(listpre);
                ListPredetCliente = true;
            }
            else
            {   ListPredetCliente = false;  }
        }
        
        public void SetListPrecioItem(itart it, listprecio listprecio)
        {
            SetListPrecioItem(it, listprecio != null ? listprecio.codigo : null);
        }

        public void SetListPrecioItem(itart it, string listprecioID)
        {
            // After the list changes, the base price is looked up again. A null list leads to a
            // price of 0 in RecalculePrecioBase.
            it.listprecioID = listprecioID != null ? listprecioID : default(string);
            RecalculePrecioBase(it);
        }
        public void SetListPrecioDoc(string listpreID)
        {
            // An empty code is stored as null.
            Documento.listprecioID = !String.IsNullOrEmpty(listpreID) ? listpreID : default(string);
        }

        public void SetListPrecioDoc(listprecio listpre)
        {
            SetListPrecioDoc(listpre != null ? listpre.codigo : null);
        }

        /// <summary>
        /// Este método está preparado para usar sólo en creación y de manera automática
        /// </summary>
        public void SetReteFuentePredet()
        {
            // Order of precedence: company self-withholding, then a common-regime company selling
            // to a simple-regime client with the auto-withholding parameter on, then the client's
            // own sales retefuente (only when per-item calculation is off), then the document
            // type's default. When none applies, the retefuente is cleared.
            string tarReteRen = null;
            /*ReteRenta predeterminada*/
            if (EsValidoAplicarReteFte())
            {
                if (Empresa.autorete)
                {
                    // The check is on the reteftedescon navigation, but the value assigned is its
                    // reteftedescontID code.
                    if (Empresa.reteftedescon != null)
                    {
                        tarReteRen = Empresa.reteftedescontID;
                    }
                    else
                    {
                        //Cuando la empresa es autorete siempre se debe lanzar error porque es una condición requerida de la empresa
                        throw new ValidationException("Debe especificar en la configuración fiscal de la empresa la retefuente descontable y por pagar para la autoretención en renta");
                    }
                }
                else if (ParametrosFiscales.AutoRetenerEnVentaRegSimple.Value && !ParametrosFiscales.RegimenSimpleTributacion.Value && TerceroPrincipal.regimensimpletributacion)
                {
                    if (!String.IsNullOrEmpty(ParametrosFiscales.ReteFteAnticipadaAutoAplicadaVenta.Value))
                    {
                        tarReteRen = ParametrosFiscales.ReteFteAnticipadaAutoAplicadaVenta.Value;
                        // This flag records that the retention came from the simple-regime rule.
                        AplicoReteFuenteARegSimple = true;
                    }
                    else
                    {
                        //Cuando la empresa está como régimen común y el cliente es regimen simple y el parámetro está activo, siempre se debe lanzar error porque es una condición requerida del parámetro
                        throw new ValidationException("Debe especificar en la configuración fiscal de la empresa la retefuente descontable y por pagar para la autoretención en renta");
                    }
                }
                else if (!ParametrosFiscales.ExtensionParaCalculoRetencionRentaPorItemActivada.Value && TerceroPrincipal.retefteventaID != null)
                {
                    tarReteRen = TerceroPrincipal.retefteventaID;
                }
                else if (TipDoc.tareteID != null)
                {
                    tarReteRen = TipDoc.tareteID;
                }
            }
            SetReteFuente(tarReteRen);
        }

        public void SetReteFuente(string tareteID)
        {
            // The code is stored as given. The tarete entity is looked up by code and is null when
            // the code is empty or nothing matches.
            Documento.tareteID = tareteID;
            tarete tar = !string.IsNullOrEmpty(tareteID) ? TareteRep.Get(tar => tar.codigo.Equals(tareteID)) : null;
            Documento.tarete = tar;
        }

        public bool EsValidoAplicarReteFte()
        {
            // No withholding on document types marked noiva or when there is no main third party.
            // Otherwise it applies when the client withholds retefuente, or when the client is in
            // the simple regime and auto-withholding is on.
            if (TipDoc.noiva)
                return false;
            if (TerceroPrincipal == null)
                return false;
            if (TerceroPrincipal.retefte)
                return true;
            if (ParametrosFiscales.AutoRetenerEnVentaRegSimple.Value && TerceroPrincipal.regimensimpletributacion)
                return true;
            return false;
        }

        public void SetReteIva(string tareteID)
        {
            Documento.tarete_ivaID = tareteID;
            tarete tar = !string.IsNullOrEmpty(tareteID) ? TareteRep.Get(tar => tar.codigo.Equals(tareteID)) : null;
            Documento.tareteiva = tar;
        }

        public void setReteIvaPredet()
        {
            string tarReteIva = null;
            // The only reteIVA source used is the company's descontable code, and only when the
            // client is a large taxpayer and the company is not.
            if (EsValidoAplicarReteIVA())
            {
                if (!string.IsNullOrEmpty(Empresa.reteivadescontID))
                {
                    tarReteIva = Empresa.reteivadescontID;
                }                
            }
            SetReteIva(tarReteIva);
        }

        public bool EsValidoAplicarReteIVA()
        {
            if (TipDoc.noiva)
                return false;

            if (TerceroPrincipal == null)
                return false;

            if ((TerceroPrincipal.grancontr) & !Empresa.grancontr)
                return true;

            return false;
        }
        #endregion establecer impuestos predeterminados

        #region Reteica
        public bool EsValidoAplicarReteICA()
        {
            // Independent cash registers and noiva document types never get reteICA.
            if (EsCajaIndependiente)
                return false;

            if (TipDoc.noiva)
                return false;
            
            if (TerceroPrincipal == null)
                return false;

            bool tieneRetIca = false;
            // datosextra holds JSON. If it is missing or has no AgenteRetenedorIca flag, the
            // client is not treated as an ICA withholder.
            if (!string.IsNullOrEmpty(TerceroPrincipal.datosextra))
            {
                //Se trata de deserializar json
                var deJSO = DatosExtraHelper.FindObject<TerceroFiscales>(TerceroPrincipal.datosextra);
                tieneRetIca = deJSO?.AgenteRetenedorIca ?? false;
            }

            if ((TerceroPrincipal.grancontr && !Empresa.grancontr) || tieneRetIca)
                return true;

            // With UsaAutoICA on, reteICA is valid no matter what the client's attributes are.
            if (ParametrosFiscales.UsaAutoICA.Value)
                return true;

            return false;
        }

        public void SetReteICA(string taricaID)
        {
            if (EsCajaIndependiente)
                return;

            // A non-empty code that is not found throws. An empty code clears the tariff. The
            // related tarbomb is loaded onto the tariff entity before it is assigned.
            tarica taric = !string.IsNullOrEmpty(taricaID) ? TaricaRep.Get(tar => tar.codigo.Equals(taricaID)) : null;
            if (!string.IsNullOrEmpty(taricaID) && taric == null)
                throw new ValidationException($"No se encontró en la base de datos local la tarifa de ica '{taricaID}' que se intenta establecer.");

            if (taric != null)
                taric.tarbomb = tarbomRep.Get(t => t.codigo.Equals(taric.tarbombID));

            Documento.taricaID  = taricaID;
            Documento.tarica    = taric;
        }

        public void setReteIcaPredet()
        {
            if (EsCajaIndependiente)
                return;
            string tarReteICA = null;
            if (EsValidoAplicarReteICA())
            {
                // The AutoReteICA parameter (only when the company is not in the simple regime) is
                // replaced by the company's descontable code, or failing that by the client's
                // tariff. So it survives only when both of those are empty.
                if (!string.IsNullOrEmpty(ParametrosFiscales.AutoReteICA.Value) && !ParametrosFiscales.RegimenSimpleTributacion.Value)
                {
                    tarReteICA = ParametrosFiscales.AutoReteICA.Value;
                }

                if (!string.IsNullOrEmpty(Empresa.reteicadescontID))
                {
                    tarReteICA = Empresa.reteicadescontID;
                }
                else if (!string.IsNullOrEmpty(TerceroPrincipal.taricaID))
                {
                    tarReteICA = TerceroPrincipal.taricaID;
                }
            }
            SetReteICA(tarReteICA);
        }
        #endregion reteica

        #region vendedor predet
        /// <summary>
        /// Establece el vendedor predeterminado y cotniene los validadores necesario para la lógica de vendedor predeterminado
        /// </summary>
        private void SetVendedorPredeterminadoCliente(tercero cliente)
        {
            // Only POS invoices outside independent cash registers take the client's default
            // seller. The first tervend marked predet is used.
            if (Documento.tipodoc.clasedoc == ClasesComprobante.FacturaPOS.Codigo
                        && !EsCajaIndependiente)
            {
                tervend tervend = UOW.GetRepository<tervend>().GetQuery(tv => tv.clienteID == cliente.id && tv.predet).FirstOrDefault();
                if (tervend != null)
                {
                    SetVendedor(tervend.vendedorID);                    
                }
            }
        }
        #endregion vendedor predet
        
        /// <summary>
        /// Establece en el comprobante los impuestos y configuraciones predeterminadas según el cliente seleccionado
        /// </summary>
        public void SetImpuestosCliente()
        {
            if (string.IsNullOrEmpty(Documento.terceroID1))
                return;
            
            // Withholdings are applied only to sales invoices, POS invoices and sales debit notes,
            // plus orders whose programmed invoicing state is POR_PROCESAR.
            List<string> clasesComprobantesConImpuestos = new List<string>()
            {
                ClasesComprobante.FacturaDeVenta.Codigo,
                ClasesComprobante.FacturaPOS.Codigo,
                ClasesComprobante.NotaDebitoVenta.Codigo
            };
            if (TipDoc.clasedoc == ClasesComprobante.Pedido.Codigo && Documento.estadofactuprog == (int)EstadoFactuProg.POR_PROCESAR)
            {
                clasesComprobantesConImpuestos.Add(TipDoc.clasedoc);
            }
            if (!clasesComprobantesConImpuestos.Contains(TipDoc.clasedoc))
                return;

            // The header withholdings are set first and the vertical recalculation runs last, so
            // the line taxes and totals reflect the new tariffs.
            SetCREEempresa();
            SetReteFuentePredet();
            setReteIvaPredet();
            setReteIcaPredet();

            CalculoVerticalItart();
        }
    }
}
