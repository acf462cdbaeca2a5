/*
 * Supplier-order view-model logic that prices and loads purchase lines. It ranks supplier-article
 * costs, checks the warehouse filter and queries inventory balances, then computes B2B prices with
 * VAT and plan discounts on the current item (Artsel.itemasignado). It imports prices from an
 * Excel sheet into item lines, with currency conversion, and loads an order header and items from
 * an approved sales order. It also groups min/max suggestions and steps suggested quantities in
 * packaging multiples. State is shared through ctrlbase, alma01, ModelItems, Minimosmaximosconsumo
 * and the bodegaMultipleViewModel and ControlFactory singletons. Some calls run in a fixed order:
 * ValideFiltroBodega may call FiltrarBodegas, CargarEncabezado runs CargarEncabezadoInicial before
 * CargarItemsPed, and the Excel import ends in RepartirPrecioItemValMov2.
 */
using Fennetix.Common.Core;
using ClosedXML.Excel;
using ERP.Core;
using ERP.BL;
using ERP.Entities;
using ERP.Entities.Parametros;
using ERP.Entities.Results;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Pritetra.WelneDor.BindApi.Entities;
using Pritetra.WelneDor.BindApi.Entities.Results.Sales;
using Fennetix.Common.WebApi.Client.Wpf.Helpers;
using static ERP.Entities.Results.Article.ArticlePV_Result;
using ERP.DAL;
using ERP.Entities.QryResult.WelneDor;
using ERP.Entities.Results.Inventory;
using ERP.Entities.Results.Article;
using ERP.Entities.Results.Purchase;

namespace Pritetra.WelneDor.ViewModels
{
    public partial class PedidoProveedorViewModel : BindableUI
    {
		#region Metodos

		/// <summary>
		/// Numbers the rows of ProveedorViewModel.Instance.LisProvart that have a cost from 1
		/// upward in ascending cost order. Rows whose vrcosto is null keep their current orden.
		/// Example: costs 5, null, 3 give the 3 row orden 1 and the 5 row orden 2.
		/// </summary>
		public void CargeProveedorArticulo(string proveedorid, string articuloid)
		{
			int orden = 1;
			foreach (ERP.Entities.Results.Article.ProvArtResult PA in ProveedorViewModel.Instance.LisProvart
				.Where(t => t.vrcosto!=null).OrderBy(t => t.vrcosto))
			{
				PA.orden = orden;
				orden++;
			}

		}
		/// <summary>
		/// Returns false when no warehouse filter row is selected; it then shows AVISO_BODEG and
		/// switches to the header tab. Otherwise it may ask the user about the reception warehouse:
		/// answer code 1 returns false, code 2 runs FiltrarBodegas and still returns true, and any
		/// other code returns true.
		/// </summary>
		public bool ValideFiltroBodega()
		{
			bool resul = true;

			if (LisFiltroBodega.Where(t => t.Seleccionado).Count() == 0)
			{
				ctrlbase.manejarMensajesDAL.Mostrar(new ERP.Core.Result(ERPCORE001.AVISO_BODEG), ctrlbase.Returnformulario.tienetab);
				ctrlbase.Returnformulario.Cambiotab(ctrlbase.ERPTabItemEncabezado);
				resul = false;
			}

			else
			{
				// The item counter is reset before the prompt, so it is already 0 even when the
				// user's answer makes the method return false.
				ConsecutivoItemPedido = 0;
				List<string> lbodegfiltro = LisFiltroBodega.Where(t => t.Seleccionado)
					.Select(t => t.BodegaFiltro.Codigo).ToList();
				// BuscarBodegaOrigen is evaluated first; if it returns false the other tests are
				// skipped. A null perenvauto counts as false. The prompt only appears in
				// destination mode when the reception warehouse is not among the selected filters.
				if (BuscarBodegaOrigen() &&
					(bodegaMultipleViewModel.Instance.perfilBodega.perenvauto??false) &&
					bodegaMultipleViewModel.Instance.bodegadestino &&
					!lbodegfiltro.Contains(bodegaMultipleViewModel.Instance.BodegaRecepcionID)
					)
				{
					Fennetix.Common.WPF.Rpta ms = ctrlbase.manejarMensajesDAL.Mostrar(new ERP.Core.Result(WELNEDOR009.AVISO_INVENTARIO));
					switch (ms.codigo)
					{
						case 1:
							resul = false;
							break;
						case 2:
							FiltrarBodegas();
							break;
						default:
							break;
					}
				}
			}

			return resul;
		}
		/// <summary>
		/// Sets Tipoit to 2 and queries balances. Then it prices the current item: VAT lookup, flag
		/// copy, price refresh, band gate, list factor, VAT price and plan discount, in that order.
		/// The item's B2B discount is moved into porcDesMaximo and porcDesxRangoClatAuto and then
		/// cleared. A dialog is shown when no balances came back.
		/// </summary>
		public void FiltrarBodegas()
		{
			asignacionividadPedido.Tipoit = 2;

			List<decimal?> saldos = new List<decimal?>();

		    using (ERP.BL.Inventory.InventSaldosBL.UoWInventSaldosBL _ct =
                   new ERP.BL.Inventory.InventSaldosBL.UoWInventSaldosBL(ctrlbase.DataBase))
		    {
                List<LogicServicios.JsonDiccionary> ldt = new List<LogicServicios.JsonDiccionary>();
                // The query gets two named parameters: the codes from ValideConsigandoSalida and a
                // cut-off date formatted yyyy-MM-dd from the order's creation date.
                ldt.Add(new LogicServicios.JsonDiccionary { Clave = "codigosActuales", Valor = ValideConsigandoSalida() });
                ldt.Add(new LogicServicios.JsonDiccionary { Clave = "fechaCorte", Valor = _PedidoV.feccrea.ToString("yyyy-MM-dd") });

                // In destination mode only the filter row of the reception warehouse is queried,
                // whether or not it is selected. Otherwise only the selected row of BodegaID is
                // queried. In both modes the last argument reads IncluirSaldosCeros from the first
                // filter row of the reception warehouse, so such a row must exist or the property
                // access throws.
                List<ERP.Entities.Results.InventSaldosInventario_Result> lsaldo = _ct.BL_InventSaldosInventario_Result(
                    bodegaMultipleViewModel.Instance.bodegadestino
                        ? LisFiltroBodega.Where(t =>
                            (t.BodegaFiltro.Codigo == bodegaMultipleViewModel.Instance.BodegaRecepcionID))
                        : LisFiltroBodega.Where(t =>
                            (t.BodegaFiltro.Codigo == bodegaMultipleViewModel.Instance.BodegaID && t.Seleccionado)),
                    alma01,
                    ldt,
                    ctrlbase.ConxTabla("itarticulo"),
                    ctrlbase.ConxTabla("artbasevar"),
                    ctrlbase.Search,
                    ctrlbase.parametrogeneral.mosczero,
                    ctrlbase.parametrogeneral.MostrarCxC, ctrlbase.parametrogeneral.AccesoTercerosComodato,
                    ctrlbase.Search,
                    _PedidoV.feccrea,
                    LisFiltroBodega.Where(t =>
                            (t.BodegaFiltro.Codigo == bodegaMultipleViewModel.Instance.BodegaRecepcionID))
                        .FirstOrDefault().IncluirSaldosCeros
                );

				// sinexistencias stays true unless at least one balance row came back. It is read
				// at the end of the method, after all pricing is done.
				sinexistencias = true;
				if (lsaldo.Count > 0)
				{
					sinexistencias = false;
					saldos = lsaldo.Select(tsald => tsald.saldocantidad).ToList();
				}
			}

			// VAT is looked up for the assigned article at today's date, not at the order's
			// creation date.
			CargeIVA = ERP.BL.WelneDor.IvaBL.TraerPorArtID_PRC(ctrlbase.manageConnectionLocal,
				ctrlbase.DataBase, alma01, Artsel.itemasignado.articuloID, DateTime.Now.Date);

			// The serial flag is copied from the color flag and the lot flag from the size flag;
			// the color and size sources are then force-loaded with these flags set.
			Artsel.itemasignado.it.tienserie = Artsel.itemasignado.articulobasetalla.tienecolor;
			Artsel.itemasignado.it.tienelote = Artsel.itemasignado.articulobasetalla.tienetalla;
			Artsel.ECSel.Artcolrobase.tienecolores = Artsel.itemasignado.articulobasetalla.tienecolor;
			Artsel.EPSel.Artbasetalla.tienetalla = Artsel.itemasignado.articulobasetalla.tienetalla;
			Artsel.ECSel.Artcolrobase.ForceLoaded(ctrlbase.manageConnection, ctrlbase.DataBase);
			Artsel.EPSel.Artbasetalla.ForceLoaded(ctrlbase.manageConnection, ctrlbase.DataBase);
			getCurretItemB2B().RefreshDataPrices();
			getCurretItemB2B().ListRangoClatarts.Clear();

			// The band gate writes PrecioItemB2B, possibly setting it to 0. AjusteRelacionPrecios
			// on the next line reads that updated value, so these two calls must keep this order.
			AsignarHorquillaPrecioItemB2B(getCurretItemB2B());
			decimal AjustePrecio = AjusteRelacionPrecios(getCurretItemB2B());

			decimal ValorIVA = 0;
			// With no VAT row ValorIVA stays 0, so the VAT price below equals the adjusted price.
			if (CargeIVA != null)
			{
				getCurretItemB2B().IvaArticulo = CargeIVA;
				ValorIVA = Artsel.EPSel._pord.resdividir(ERP.BL.WelneDor.IvaBL.ValorIVA(CargeIVA), 100);
			}

			decimal precio = AjustePrecio;
			// Example: AjustePrecio 100 and ValorIVA 0.19 give precioiva = 100 + 19.00 = 119.
			decimal precioiva = AjusteRelacionPrecios(getCurretItemB2B()) + Math.Round((ValorIVA * AjustePrecio), 2);

			getCurretItemB2B().PrecioItemB2B = precio;

			getCurretItemB2B().PrecioItemB2B_MovIVA = precioiva;

			// The plan discount value multiplies the VAT item price and the discount
			// percentage. It is rounded to whole units only when the item has a minimum
			// discount base.
			getCurretItemB2B().valDesPlanMov = getCurretItemB2B().ItemPrecioB2B_MovIVA * getCurretItemB2B().DescuentoPlanMovB2B / 100;
			if (getCurretItemB2B().BaseMinimaDescuentoItem > 0)
				getCurretItemB2B().valDesPlanMov = Math.Round(getCurretItemB2B().valDesPlanMov, 0);

			// Net price is ItemPrecioB2B minus round(PrecioItemB2B × valDesPlanMov / 100, 2).
			// Example: 100 and 100 with valDesPlanMov 5 give 100 − 5.00 = 95.
			getCurretItemB2B().precioItem = getCurretItemB2B().ItemPrecioB2B -
																Math.Round(getCurretItemB2B().PrecioItemB2B *
																getCurretItemB2B().valDesPlanMov / 100, 2);

			getCurretItemB2B().precioItem_MovIVA = getCurretItemB2B().ItemPrecioB2B_MovIVA -
															Math.Round(getCurretItemB2B().PrecioItemB2B_MovIVA *
															getCurretItemB2B().valDesPlanMov / 100, 2);

			// The net prices replace the B2B prices so later reads of PrecioItemB2B see the
			// discounted values.
			getCurretItemB2B().PrecioItemB2B = getCurretItemB2B().precioItem;
			getCurretItemB2B().PrecioItemB2B_MovIVA = getCurretItemB2B().precioItem_MovIVA;

			getCurretItemB2B().porcDesMaximo = getCurretItemB2B().DescuentoB2B;

			// Because DescuentoB2B is zeroed right after being copied, a second run on the same
			// item copies 0 into both discount fields.
			getCurretItemB2B().porcDesxRangoClatAuto = getCurretItemB2B().DescuentoB2B;
			getCurretItemB2B().DescuentoB2B = 0;

			// The dialog only informs; pricing has already been applied above.
			if (sinexistencias)
			{
				Fennetix.Common.WPF.PromptDialog resul2 = new Fennetix.Common.WPF.PromptDialog("No existen saldos en depositos " + bodegaMultipleViewModel.Instance.BodegaRecepcionID + ", no se puede continuar", System.Windows.Application.Current);
				resul2.ShowDialog();
				resul2 = null;
			}
		}

		/// <summary>
		/// Reads each Excel row and may replace its VAT from a matching supplier-article cost. It
		/// adds the variants of the listed articles to the item list, then joins the REFPRIMARIA
		/// rows with changed items. If a row lacks a supplier it asks the user, who can stop the
		/// import before any price is written.
		/// </summary>
		public void CargarDatosExcelPrecio(IEnumerable<IXLRow> row,IXLWorksheet worksheet)
		{
		    List<ERP.Entities.Results.Article.ProvArtResult> lstProv = new List<ERP.Entities.Results.Article.ProvArtResult>();

		    // Cells are read by 1-based column number as text: 1 primary ref, 2 article ID, 4
		    // variant, 7 unit price, 8 supplier name, 9 supplier ID, 10 VAT.
		    var cantidades = row.Select(x => new
				{
					RefPrimaria = x.Cell(1).Value.ToString(),
					articuloID = x.Cell(2).Value.ToString(),
					artbasevarianteID = x.Cell(4).Value.ToString(),
					PrecioUnit = x.Cell(7).Value.ToString(),
					NomProveedor = x.Cell(8).Value.ToString(),
					ProveedorIDCas = x.Cell(9).Value.ToString(),
					pIvaArt = x.Cell(10).Value.ToString(),
		}).ToList();

		    using (ERP.BL.Purchase.ProvArtBL.UoWProvArtBL ct =
		           new ERP.BL.Purchase.ProvArtBL.UoWProvArtBL(ctrlbase.DataBase))
		    {
                lstProv = ct.BL_ProvArt_Result_Proveedor(alma01);
            }

		    for (int i = 0; i < cantidades.Count; i++)
		    {
		        // A null cost counts as 0. The price text is converted only after article, variant
		        // and supplier match, and non-numeric text then throws.
		        ERP.Entities.Results.Article.ProvArtResult prov = lstProv.FirstOrDefault(x => x.articuloID == cantidades[i].articuloID && x.artbasevarianteID==cantidades[i].artbasevarianteID
                && x.proveedorID==cantidades[i].ProveedorIDCas &&
                                                                                           (x.vrcosto ?? 0) == Convert.ToDecimal(cantidades[i].PrecioUnit));
		        if (prov != null)
		        {
		            // Anonymous objects are read-only, so the whole element is replaced with a new
		            // one of the same shape; same names, order and types make it the same type for
		            // the list.
		            cantidades[i] = new
		            {
		                cantidades[i].RefPrimaria,
		                cantidades[i].articuloID,
		                cantidades[i].artbasevarianteID,
		                cantidades[i].PrecioUnit,
		                cantidades[i].NomProveedor,
		                cantidades[i].ProveedorIDCas,
		                pIvaArt = prov.pIvaArt.ToString(),
		            };
		        }
		    }

		    IEnumerable<ERP.Entities.Results.Article.ArtBaseVarResult> artsAgregados =
				TraerListaVariantes(cantidades.Select(c => c.articuloID).Distinct().ToList(),cantidades.Select(c => c.RefPrimaria).Distinct().ToList());
			if (artsAgregados.Count() > 0)
			{
				// All is used as a loop; the lambda always returns true, so every variant is
				// added.
				artsAgregados.All(c =>
				{
					AsignarArticuloaLista(c);
					return true;
				});
			}


			// Only rows whose column 2 reads REFPRIMARIA, in any case, take part. The sheet's
			// primary ref is upper-cased but the item's RefPrimaria is not, so it matches only if
			// it is already upper-case.
			var query = (from art in ModelItems
						 join c in cantidades.Where(c => c.articuloID.ToUpper() == "REFPRIMARIA") on
						 art.RefPrimaria equals c.RefPrimaria.ToUpper()
						 where !art.SinCambio
						 select new
						 {
							 art.Articulo.articuloID,
							 art.Articulo.nomarticulo,
							 art.ArtBaseVariante.nomarticulobasevariante,
							 c.artbasevarianteID,
							 art.Articulo.artbase.pIvaArt,
							 ValMov2 = Convert.ToDecimal(c.PrecioUnit),
							 Itart = art.Itart,
							 art.Articulo,
							 art.ArtBaseVariante,
							 ArticuloBase = art.Articulo.artbase,
						 }).ToList();

			worksheet.Column(3).DataType = XLCellDataType.Number;
			// A cross join with no key: it has elements when any changed item exists and any
			// REFPRIMARIA row has a supplier ID.
			var varany = from art in ModelItems.Where(a => !a.SinCambio)
				from c in cantidades.Where(c => c.articuloID.ToUpper() == "REFPRIMARIA")
				where !string.IsNullOrEmpty(c.ProveedorIDCas)
				select new {c.ProveedorIDCas};
			if (varany.Any())
			{
				// Collects the names of changed items whose matching row has an empty supplier ID;
				// they are listed, without duplicates, in message WELNEDOR085B.
				IEnumerable<string> listartivaigualnato =
					from art in ModelItems.Where(a => !a.SinCambio)
					join c in cantidades.Where(c => c.articuloID.ToUpper() == "REFPRIMARIA") on
						art.RefPrimaria equals c.RefPrimaria.ToUpper()
					where c.ProveedorIDCas==""
					select art.Articulo.nombrepres;

				if (listartivaigualnato.Any())
				{
					Fennetix.Common.WPF.Rpta resul =
						ctrlbase.manejarMensajesDAL.Mostrar(new ERP.Core.Result(alma01, "WELNEDOR085B", "$" + "," +
							string.Join(",", listartivaigualnato.Distinct().ToList()), 3));
					// Answer code 1 stops the import before any price is written; other answers
					// continue.
					if (resul.codigo == 1)
						return;
				}
			}

			RepartirPrecioItemValMov2(query.ToList());
		}
		/// <summary>
		/// Writes each imported price into its item line. The price is converted with
		/// AjusteRelacionPreciosPROV when the currency differs and has a rate. The line's discount
		/// is cleared, its VAT rate set, and its refresh chain run, then the matching ModelItems
		/// entry refreshes its VAT. The rows are dynamic, so member names are bound at run time.
		/// </summary>
		public void RepartirPrecioItemValMov2(IEnumerable<dynamic> query)
		{
			ERP.Entities.itart itarttemp = new ERP.Entities.itart(ctrlbase.DataBase);

			decimal ValMov2 = 0m;
			foreach (var r in query)
			{
				var it = r.Itart;

				ValMov2 = r.ValMov2;

				// Rate = article VAT minus the variant and base discounts; Convert.ToInt32 rounds
				// half to even. Example: 19 − (2.5 + 0) = 16.5 gives 16.
				int tasaiva = Convert.ToInt32(r.Articulo.artbase.pIvaArt - (r.ArtBaseVariante.pdctoart + r.ArticuloBase.pdctoart));

				decimal pmoneda = 0m;

				// The currency is compared with the main currency of the first supplier in
				// ProveedorBL.Instance.LisProv, so that list must not be empty. With no mapping
				// pmoneda stays 0 and the price is used unchanged.
				if (MonedaCod != ERP.BL.Purchase.ProveedorBL.Instance.LisProv[0].MdEmpreTercero.mdPrincipal)
				{
					ERP.Entities.MdEmpreTercero map =
						ERP.BL.Purchase.ProveedorBL.Instance.LisProv[0].MdEmpreTercero.TraerMdEmpreTercerosPorMonedap(
							ctrlbase.manageConnection, ctrlbase.DataBase, MonedaCod);
					if (map == null)
						pmoneda = 0;
					else
						pmoneda = Convert.ToDecimal(map.FactCambio);
				}
				// VAT factor: 0 gives 1, otherwise 1 + rate/100, so 19 gives 1.19.
				decimal cuentaIva = tasaiva == 0 ? 1 : 1 + Convert.ToDecimal(tasaiva) / 100m;

				ValMov2 = pmoneda == 0 ? ValMov2 : AjusteRelacionPreciosPROV(cuentaIva, pmoneda, ValMov2);

				// ValMov and the discount are set before RefreshValues, and ivaxvenda before
				// RefreshDetIva, so each refresh reads the new inputs; ForceChanged comes last.
				it.ValMov = ValMov2;
				it.Valordscto = 0;
				it.RefreshValues();
				it.ivaxvenda = tasaiva;
				it.RefreshDetIva();
				it.RecalcdescuentoIVA();
				it.RefreshValUnit();
				it.ForceChanged();
				var art = ModelItems.Where(x => x.Itart == it).FirstOrDefault();
				if (art != null)
					art.RefreshItartIVA();
			}
			itarttemp.Articulo = null;
			itarttemp.delete();
		}
		/// <summary>
		/// Converts a price val with VAT factor val1 and exchange rate val2. With Preciosinivainc
		/// on, val × val2 is divided by val1 when val1 &gt; 1. The result is snapped to a multiple
		/// of Redondeoaplic (divide, round to 2 decimals, multiply) and then rounded with
		/// RedondeoPrecioVenta.
		/// </summary>
		public decimal AjusteRelacionPreciosPROV(decimal val1, decimal val2, decimal val)
		{
			decimal valor;

			// A Redondeoaplic of 0 makes the decimal division throw in all three branches.
			if (ctrlbase.parametrogeneral.Preciosinivainc)
			{
				// When the factor equals the rate, val is snapped without the rate. Example: val
				// 10, rate 4000, factor 1.19, Redondeoaplic 100: 33613.445… / 100 rounds to
				// 336.13, times 100 gives 33613 before the final rounding.
				if (val1 != val2)
				{
					if (val1 > 1)
					{

						valor = Erp.UsefullTools.Utils.Round(Math.Round(((val * val2) / (val1)) / ctrlbase.parametrogeneral.Redondeoaplic, 2) * ctrlbase.parametrogeneral.Redondeoaplic, ctrlbase.parametrogeneral.RedondeoPrecioVenta);
					}
					else
						valor = Erp.UsefullTools.Utils.Round(Math.Round(((val * val2)) / ctrlbase.parametrogeneral.Redondeoaplic, 2) * ctrlbase.parametrogeneral.Redondeoaplic, ctrlbase.parametrogeneral.RedondeoPrecioVenta);
				}
				else
					valor = Erp.UsefullTools.Utils.Round(Math.Round((val) / ctrlbase.parametrogeneral.Redondeoaplic, 2) * ctrlbase.parametrogeneral.Redondeoaplic, ctrlbase.parametrogeneral.RedondeoPrecioVenta);
			}
			else
				valor = Erp.UsefullTools.Utils.Round(((val) * val2), ctrlbase.parametrogeneral.RedondeoPrecioVenta);


			return valor;
		}
		/// <summary>
		/// Builds one ProvArtResult whose VrUCompra is valorP and vrcosto is valor. Only val1
		/// chooses the branch. With val1 &gt; 1 both results start from val, divided by val1 and
		/// val2 after multiplying by val1P and val2P, so val2 must not be 0. With Preciosinivainc
		/// off, val and valp pass through unrounded.
		/// </summary>
		public List<ERP.Entities.Results.Article.ProvArtResult> AjusteRelacionPreciosPROV(decimal val1, decimal val1P, decimal val2, decimal val2P, decimal val, decimal valp, int _RedondeoAplic, int _RedondeoSeguridad)
        {
            decimal valorP = 0;
            decimal valor = 0;

            List<ERP.Entities.Results.Article.ProvArtResult> l_ProvArtResult =
                new List<ProvArtResult>();

            if (ctrlbase.parametrogeneral.Preciosinivainc)
            {
                if (val1 > 1)
                {
                    valorP = Erp.UsefullTools.Utils.Round(Math.Round(((val * val1P) / (val1)) / _RedondeoAplic, 2) * _RedondeoAplic, _RedondeoSeguridad);
                    valor = Erp.UsefullTools.Utils.Round(Math.Round(((val * val2P) / (val2)) / _RedondeoAplic, 2) * _RedondeoAplic, _RedondeoSeguridad);
                }
                else
                {
                    // In this branch the values are snapped to a multiple of _RedondeoAplic
                    // without the VAT factor.
                    valorP = Erp.UsefullTools.Utils.Round(Math.Round((val) / _RedondeoAplic, 2) * _RedondeoAplic, _RedondeoSeguridad);
                    valor = Erp.UsefullTools.Utils.Round(Math.Round((valp) / _RedondeoAplic, 2) * _RedondeoAplic, _RedondeoSeguridad);
                }
            }
            else
            {
                valorP = val;
                valor = valp;
            }

            l_ProvArtResult.Add(new ProvArtResult()
            {
                vrcosto = valor,
                VrUCompra = valorP,
            });

            return l_ProvArtResult;
        }

		/// <summary>
		/// Copies an approved sales order into the header: document number, creation date, first
		/// remission or null, warehouse and company. The company's empresas are then assigned.
		/// p.Bodega and its empre must be set.
		/// </summary>
		public void CargarEncabezadoInicial(ERP.Entities.Results.PedidoVentaAprobaResult p)
		{
			Doc = p.Doc;
			AsignacionDoc.Doc = p.Doc;

			DateTime FecCrea = Convert.ToDateTime(p.pedV.feccrea);


			// The date part comes from the order's creation date and the time of day from
			// FechaEntregaInicial_DT.
			FechaCreacionInicial_DT = new DateTime(FecCrea.Year, FecCrea.Month,
				FecCrea.Day, FechaEntregaInicial_DT.Hour, FechaEntregaInicial_DT.Minute,
				FechaEntregaInicial_DT.Second);

			RemisionV = p.remPedvs.FirstOrDefault();

			BodegaID = p.bodegaID;
			bodegaMultipleViewModel.Instance.BodegaID = p.bodegaID;
			bodegaMultipleViewModel.Instance.Bodega = p.Bodega;
			bodegaMultipleViewModel.Instance.municbodegaID = p.Bodega.empre.ubiemp;
			empresasHijasViewModel.Instance.empreSel = p.pedV.emppropvta;
			empresasHijasViewModel.Instance.AsignarEmpresas();
		}
		/// <summary>
		/// Loads approved sales order doc through the API unit of work on the company connection,
		/// then fills the header, supplier, VAT flag, tercero name and dispatch days. Then the
		/// items are loaded. Every assignment of every item is appended to
		/// ControlFactory.Instance.LisAsignacionDoc; nothing is de-duplicated, so loading the same
		/// doc twice adds its assignments twice.
		/// </summary>
		public void CargarEncabezado(int doc)
		{
			ERP.Entities.Results.PedidoVentaAprobaResult _pedven;
			using (BL.ApiPedido.PedidoVentaApiBL.UoWPedidoVentaApiBL ctpedidoven = new BL.ApiPedido.PedidoVentaApiBL.UoWPedidoVentaApiBL(tiposcontroles.TraerEmpConexion(ctrlbase.manageConnection), alma01, "conexion"))
            {
	            _pedven = ctpedidoven.BL_WelneDor_PedidoVentaAprobaResult(doc);
            }

			CargarEncabezadoInicial(_pedven);
			ProveedorID = _pedven.ProveedorID;
			// IvaProveedor is true only when the order's value is exactly 1.
			IvaProveedor = _pedven.IvaProveedor == 1;

			if (_PedidoP.doc == 0)
				empresasHijasViewModel.Instance.empreSel = alma01.empre;

			TerceroID = _pedven.pedV.terceroID;
			// Summary.Nom is set only when a summary with code TerceroID exists; otherwise it
			// keeps its previous value.
			var over = from s in ControlFactory.Instance.LisQRSummary
							 where s.Cod == TerceroID
							 select s;
			if (over.Count() > 0)
				Summary.Nom = over.First().Nom;

			empresasHijasViewModel.Instance.empreSel = _pedven.pedV.emppropvta;
			empresasHijasViewModel.Instance.AsignarEmpresas();

			CargarDiasDespachoDestino();
			// Each order line is wrapped with only its Ven set, and dispatch days are loaded
			// before the items.
			CargarItemsPed(_pedven.Itarts.Select(t => new ERP.Entities.Results.ItPedidoVentaAprobaResult { Ven = t.Itart }).ToList(), _pedven.pedV);
		
			foreach (ERP.Entities.Results.AsignacionPedidoVenta asigr in
				_pedven.Itarts.SelectMany(x => x.Asignacionpedidoventa))
			{
				AsignacionDoc l_AsignacionDoc = new AsignacionDoc()
				{
					Doc = doc,
					ConsecutivoItem = asigr.ConsecutivoItem,
					ID = asigr.ID,
					asignado = true
				};

				ControlFactory.Instance.LisAsignacionDoc.Add(l_AsignacionDoc);
			}
		}
		/// <summary>
		/// For each line the article is loaded by ID; lines whose article does not exist are
		/// skipped. Each commercial variant found is sent to PediprovBL.CargarArticuloaLista with a
		/// one-element list of that line; with no variant an empty Ped_ColorTallaUnica_Result is
		/// sent once.
		/// </summary>
		public void CargarItemsPed(List<ERP.Entities.Results.ItPedidoVentaAprobaResult> List, ERP.Entities.pedidoven pv)
		{
            Articulo mArticuloTemporal;
            List<Ped_ColorTallaUnica_Result> listaidBase;

            foreach (ERP.Entities.Results.ItPedidoVentaAprobaResult irnc in List)
			{
				mArticuloTemporal = new Articulo(ctrlbase.DataBase);

				using (ERP.BL.Inventory.ArticuloBL.UoWArticuloBL ctart =
					new ERP.BL.Inventory.ArticuloBL.UoWArticuloBL(ctrlbase.DataBase))
				{
					mArticuloTemporal = ctart.BL_Articulo_TraerPorId(irnc.Ven.articuloID);
				}

				if (mArticuloTemporal.existe)
				{

					listaidBase = BuscarIdBaseVarianteComercial(mArticuloTemporal, irnc);

					if (listaidBase.Count > 0)
					{
						foreach (Ped_ColorTallaUnica_Result item in listaidBase)
						{
							List<ERP.Entities.Results.ItPedidoVentaAprobaResult> lismaster = new List<ERP.Entities.Results.ItPedidoVentaAprobaResult>();
							lismaster.Add(irnc);
							ERPWelneDor.BL.Purchase.PediprovBL.CargarArticuloaLista(item, lismaster, pv);
						}
					}

					else
					{
						List<ERP.Entities.Results.ItPedidoVentaAprobaResult> lismaster = new List<ERP.Entities.Results.ItPedidoVentaAprobaResult>();
						lismaster.Add(irnc);
						ERPWelneDor.BL.Purchase.PediprovBL.CargarArticuloaLista(new Ped_ColorTallaUnica_Result(), lismaster, pv);
					}
				}
			}
		}
		/// <summary>
		/// Groups min/max rows by article and all its descriptive fields, so rows of one article
		/// that differ in cost, packaging, brand, line or group fall into separate groups. Each
		/// group's quantities are summed and loaded as one line with FechaEntrega. Example: two
		/// rows of article A with balances 3 and 5 give sumsaldocant 8.
		/// </summary>
		public void CargarItemsMinMax(List<ERP.Entities.Results.PedProv_Result> l_PedProv)
		{
		    var origin = from r in l_PedProv
		        group r by new
		        {
		            r.articuloID,
		            r.nomarticulo,
		            r.ultcostocompra,
		            r.factorembalaje,
		            r.nombrepresembalaje,
		            r.nommarca,
		            r.nomlinea,
		            r.nomgrupo,
		        }
		        into Group
		        let articuloID = Group.Key.articuloID
		        let nomarticulo = Group.Key.nomarticulo
		        let ultcostocompra = Group.Key.ultcostocompra
		        let factorembalaje = Group.Key.factorembalaje
		        let nombrepresembalaje = Group.Key.nombrepresembalaje
		        let nommarca = Group.Key.nommarca
		        let nomlinea = Group.Key.nomlinea
		        let nomgrupo = Group.Key.nomgrupo
		        let sumcantidadpressugerida = Group.Sum(r => r.cantidadpressugerida)
		        let sumcantventaneta = Group.Sum(r => r.cantventaneta)
		        let sumcantpromvta = Group.Sum(r => r.cantpromvta)
		        let sumsaldocant = Group.Sum(r => r.SaldoCant)
		        let summinimo = Group.Sum(r => r.Minimo)
		        let summaximo = Group.Sum(r => r.Maximo)
		        select new
		        {
		            articuloID,
		            nomarticulo,
		            ultcostocompra,
		            factorembalaje,
		            nombrepresembalaje,
		            nommarca,
		            nomlinea,
		            nomgrupo,
		            Group,
		            sumcantidadpressugerida,
		            sumcantventaneta,
		            sumcantpromvta,
		            sumsaldocant,
		            summinimo,
		            summaximo
		        };

            foreach (var PedProvResult in  origin)
            {
                CargarArticuloaLista(PedProvResult.articuloID, 
				    PedProvResult.nomarticulo, PedProvResult.ultcostocompra, PedProvResult.factorembalaje, PedProvResult.nombrepresembalaje,
					PedProvResult.nommarca, PedProvResult.nomlinea, PedProvResult.nomgrupo,
				    PedProvResult.sumcantidadpressugerida, PedProvResult.sumcantventaneta,
					PedProvResult.sumcantpromvta , PedProvResult.sumsaldocant,
					PedProvResult.summinimo, PedProvResult.summaximo, 
					FechaEntrega, true );
            }
        }

        /// <summary>
        /// Runs the lot-quantity check with the balance, order and line data; fila is passed by ref
        /// and may be changed by the check. When the check returns true the result is cancelo true
        /// and code 1, new rows are removed, and kept rows get VrCostoXCant 0; otherwise code is 0.
        /// </summary>
        public Fennetix.Common.WPF.Rpta ValideCantidadxPieza(ERP.Entities.Results.InventSaldosInventario_Result tsald, ref int fila)
		{
			Fennetix.Common.WPF.Rpta resultado = new Fennetix.Common.WPF.Rpta();

			resultado.codigo = 0;
			resultado.cancelo = false;

			if (ERP.BLModelador.mdCalidades.ValiCantidadxlote(9900,
				tsald.saldocantidad,
				ctrlbase.DataBase, ctrlbase.tablapapa, ctrlbase.manageConnection,
				_PedidoP.BodegaID, _PedidoP.Bodega.Nombre, ItPediven.articuloID, ItPediven.nomarticulo,
				_PedidoP.empreID, _PedidoP.empre.nombre, _PedidoP.dociniID, Convert.ToInt64(_PedidoP.numinv),
				ItPediven.canlote, ItPediven.residuo, ItPediven.multvta, ItPediven.canextra,
				ctrlbase.tablapapa, TipoTransMov.Tipotrans,
				0, ctrlbase.manageConnectionLocal,
				ref fila,
				bodegaMultipleViewModel.Instance.bodegadestino))
			{
				resultado.cancelo = true;

				resultado.codigo = 1;

				// New rows are removed while walking from the last row back, so no row is
				// skipped.
				for (int i = GetLigetCurrenthasmodels().Count() - 1; i >= 0; i--)
				{
					// Every call to GetLigetCurrenthasmodels must yield the same collection, or
					// the Remove would not affect the rows being walked.
					if (GetLigetCurrenthasmodels().ElementAtOrDefault(i).GetIsNew)
						GetLigetCurrenthasmodels().Remove(GetLigetCurrenthasmodels().ElementAtOrDefault(i));
					else
						GetLigetCurrenthasmodels().ElementAtOrDefault(i).VrCostoXCant = 0;
				}
			}
			else
			{
				resultado.codigo = 0;
			}

			return resultado;
		}

		#region CÁLCULOS B2B - PlanMovil
		/// <summary>
		/// Gate factor: 1 when ValNum lies in [minimo, optimo] inclusive, else 0. Example: band
		/// 10–50 gives 1 for 30 and 0 for 60.
		/// </summary>
		private decimal DecimalItemCodigo(decimal ValNum, decimal minimo, decimal optimo)
		{
			return (ValNum < minimo || ValNum > optimo) ? 0 : 1;

		}
		/// <summary>
		/// Gate factor: 0 only for zero, else 1.
		/// </summary>
		private decimal DecimalItemCodigo(decimal ValNum)
		{
			return ValNum == 0 ? 0 : 1;

		}
		/// <summary>
		/// Sets PrecioItemB2B and ItemPrecioB2B to the list price when it lies inside the item's
		/// band, else 0. The VAT price equals that value when IvaCod is 0, otherwise value + value
		/// × VrIvaArt/100 (100 at 19 gives 119). Because PrecioItemB2B is overwritten, a second
		/// call starts from the first result.
		/// </summary>
		public void AsignarHorquillaPrecioItemB2B(VmCompra art)
		{
			//cálculo valor base según precio del articulo
			decimal precioitem = PrecioItemPlanmovil(art.ListaPrecioB2B, art.PrecioItemB2B);


			art.PrecioItemB2B = (DecimalItemCodigo(precioitem, art.precio_MINIMOB2B, art.precio_OPTIMOB2B) * precioitem);
			art.ItemPrecioB2B = art.PrecioItemB2B;
			if (art.IvaCod == 0)
			{
				art.PrecioItemB2B_MovIVA = art.PrecioItemB2B;
			}
			else
			{
				art.PrecioItemB2B_MovIVA = (DecimalItemCodigo(precioitem, art.precio_MINIMOB2B, art.precio_OPTIMOB2B) * precioitem) 
					+ (DecimalItemCodigo(precioitem, art.precio_MINIMOB2B, art.precio_OPTIMOB2B) * precioitem) * (Erp.UsefullTools.Utils.Divi(art.VrIvaArt, 100));
			}
		}
		/// <summary>
		/// The list factor is applied before the band gate, so the band is checked against the
		/// scaled price; the item is not modified.
		/// </summary>
		public decimal AjusteRelacionPrecios(VmCompra art)
		{
			//cálculo valor base según precio del artículo
			decimal valor = AjusteRelacionPrecios( art.ListaPrecioB2B, art.PrecioItemB2B);
			return (DecimalItemCodigo(valor, art.precio_MINIMOB2B, art.precio_OPTIMOB2B) * valor);

		}
		/// <summary>
		/// Lists 1–5, null and unknown lists keep the price; lists 6–10 multiply it by
		/// ParamPlanmovil.precio6 to precio10. A null price converts to 0.
		/// </summary>
		private decimal PrecioItemPlanmovil(int? ListaPrecioB2B, decimal? PrecioItemB2B)
		{
			decimal precio = 0;
			switch (ListaPrecioB2B)
			{
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
					precio =
						 Convert.ToDecimal(PrecioItemB2B);
					break;
				case 6:
					precio =
						ControlFactory.Instance.ParamPlanmovil.precio6 *
						Convert.ToDecimal(PrecioItemB2B);
					break;
				case 7:
					precio =
						ControlFactory.Instance.ParamPlanmovil.precio7 *
						Convert.ToDecimal(PrecioItemB2B);
					break;
				case 8:
					precio =
						ControlFactory.Instance.ParamPlanmovil.precio8 *
						Convert.ToDecimal(PrecioItemB2B);
					break;
				case 9:
					precio =
						ControlFactory.Instance.ParamPlanmovil.precio9 *
						Convert.ToDecimal(PrecioItemB2B);
					break;
				case 10:
					precio =
						ControlFactory.Instance.ParamPlanmovil.precio10 *
						Convert.ToDecimal(PrecioItemB2B);
					break;
				default:
					precio =
						Convert.ToDecimal(PrecioItemB2B);
					break;
			}
			return precio;
		}
		/// <summary>
		/// Like PrecioItemPlanmovil except that lists 1–5 and any other list multiply by precio5.
		/// Example: list 3, price 100 and precio5 1.1 give 110 here but 100 there.
		/// </summary>
		private decimal AjusteRelacionPrecios(int? ListaPrecioB2B, decimal? PrecioItemB2B)
		{
			decimal precio = 0;
			switch (ListaPrecioB2B)
			{

				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
					precio =
						 ControlFactory.Instance.ParamPlanmovil.precio5 *
						 Convert.ToDecimal(PrecioItemB2B);
					break;
				case 6:
					precio =
						ControlFactory.Instance.ParamPlanmovil.precio6 *
						Convert.ToDecimal(PrecioItemB2B);
					break;
				case 7:
					precio =
						ControlFactory.Instance.ParamPlanmovil.precio7 *
						Convert.ToDecimal(PrecioItemB2B);
					break;
				case 8:
					precio =
						ControlFactory.Instance.ParamPlanmovil.precio8 *
						Convert.ToDecimal(PrecioItemB2B);
					break;
				case 9:
					precio =
						ControlFactory.Instance.ParamPlanmovil.precio9 *
						Convert.ToDecimal(PrecioItemB2B);
					break;
				case 10:
					precio =
						ControlFactory.Instance.ParamPlanmovil.precio10 *
						Convert.ToDecimal(PrecioItemB2B);
					break;
				default:
					precio =
						ControlFactory.Instance.ParamPlanmovil.precio5 *
						Convert.ToDecimal(PrecioItemB2B);
					break;
			}
			return precio;
		}

		#endregion

		#region MaximosMinimosViewModel
		/// <summary>
		/// Clones every min/max row whose suggested quantity equals valor and whose balance,
		/// rounded to an integer, is at most 0. The first clone's result becomes p_res and is
		/// passed to the later clones; while it is 0 each match clones as if first. Returns true in
		/// every case.
		/// </summary>
		public bool Incremento(decimal valor)
		{
			bool resul = true;
			int p_res = 0;


			for (int i = 0; i <Minimosmaximosconsumo.Count; i++)
			{
				if (Minimosmaximosconsumo[i].CantidadPressugerida == valor &&
				Convert.ToInt32(Minimosmaximosconsumo[i].SaldoCant) <= 0)
				{
					if (p_res == 0)
						p_res = Convert.ToInt32(ClonePrecioMinMaxConsumo(Minimosmaximosconsumo[i]));
					else
						ClonePrecioMinMaxConsumo(Minimosmaximosconsumo[i],p_res);

				}
			}
			return resul;
		}
		/// <summary>
		/// Raises the suggestion of each row that has stock and no positive LisVmCompra line for
		/// its article. Target = Minimo − SaldoCant + current suggestion when that lies in (0,
		/// Minimo], else Minimo, then expressed in packs; a null factor counts as 1. Example:
		/// Minimo 10, balance 4, suggestion 0 gives target 6.
		/// </summary>
		public void Increment()
		{
			for (int i = 0; i < Minimosmaximosconsumo.Count; i++)
			{
				if (Minimosmaximosconsumo[i].SaldoCant > 0 && (LisVmCompra.Where(o => o.CantidadPressugerida > 0 && o.articuloID == Minimosmaximosconsumo[i].articuloID).Count()) == 0)
				{
					decimal cantsug = 0;
					decimal minimo = Minimosmaximosconsumo[i].Minimo - Minimosmaximosconsumo[i].SaldoCant + Minimosmaximosconsumo[i].CantidadPressugerida;
					if (minimo <= Minimosmaximosconsumo[i].Minimo && minimo > 0)
						cantsug = minimo;
					else
						cantsug = Minimosmaximosconsumo[i].Minimo;

					decimal rescantidadesdespachar =
						CantidadEmbalajes(cantsug, Minimosmaximosconsumo[i].FactorEmbalaje??1);

					Minimosmaximosconsumo[i].CantidadPressugerida = rescantidadesdespachar * (Minimosmaximosconsumo[i].FactorEmbalaje??1);
				}
			}
		}
		/// <summary>
		/// Lowers the suggestion of each row that has one and no positive LisVmCompra line for its
		/// article. The remainder modulo the factor is removed, and one whole factor more when
		/// there is none. Example: Minimo 10, balance 4, suggestion 12, factor 6 give 18, remainder
		/// 0, so 12; factor 5 gives remainder 3, so 15.
		/// </summary>
		public void Decrement()
		{
			for (int i = 0; i < Minimosmaximosconsumo.Count; i++)
			{
				if (Minimosmaximosconsumo[i].CantidadPressugerida > 0 && (LisVmCompra.Where(o => o.CantidadPressugerida > 0 && o.articuloID == Minimosmaximosconsumo[i].articuloID).Count()) == 0)
				{
					decimal cantsug = 0;

					decimal minimo = (Minimosmaximosconsumo[i].Minimo - Minimosmaximosconsumo[i].SaldoCant) + Minimosmaximosconsumo[i].CantidadPressugerida;

					decimal residuo = (minimo % (Minimosmaximosconsumo[i].FactorEmbalaje??1));

					decimal rescantidadesdespachar = 0;
					if (residuo <= 0)
						rescantidadesdespachar = (Minimosmaximosconsumo[i].FactorEmbalaje??1);

					cantsug = minimo - residuo - rescantidadesdespachar;

					decimal rescantidadesdespachar2 =
						CantidadEmbalajes(cantsug, Minimosmaximosconsumo[i].FactorEmbalaje??1);

					Minimosmaximosconsumo[i].CantidadPressugerida = rescantidadesdespachar2 * (Minimosmaximosconsumo[i].FactorEmbalaje??1);

				}
			}
		}
		private decimal CantidadEmbalajes(decimal Cantidad, int FactorEmbalaje)
		{
			return ERP.BL.Inventory.MasterNuevaValoresBL.CantidadEmbalajes(Cantidad, FactorEmbalaje);
		}
        #endregion

        #endregion

        #region Funciones
        /// <summary>
        /// Reads Artsel.itemasignado on each call; FiltrarBodegas prices the item through this
        /// accessor.
        /// </summary>
        public VmCompra getCurretItemB2B()
        {
            return Artsel.itemasignado;
        }
        /// <summary>
        /// Returns the scaled, band-gated price without writing it to the item.
        /// </summary>
        public decimal getCurrentItemB2BPrecioItem()
        {
            return AjusteRelacionPrecios(getCurretItemB2B());
        }
        #endregion
    }
}
