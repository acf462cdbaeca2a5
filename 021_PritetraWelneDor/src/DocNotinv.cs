/*
 * Builds an inventory note document from item lines (itart) and keeps each line's costs and the
 * document totals consistent as lines, quantities and prices change. Each setter (SetVrunit,
 * SetVrCostoTotal, SetVrprecio and the VAT setters) stores one value and calls CalculoHorizontal,
 * naming that value as the input field so that it derives the others from it. CalculoVertical then
 * sums VAT, cost and quantities into the document in that order. The Totalizar flag is shared
 * state that pauses the cost and quantity totals during batch work such as AdicionarItems.
 * Production kits add a parent line plus child lines linked through ordenpadre, and the parent's
 * cost is rebuilt from its children.
 */
using Fennetix.Common.Core.Extensions;
using Fennetix.Common.Data.Core.Repositories;
using ERP.Constants;
using ERP.Constants.DocumentFields;
using ERP.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results.Inventory;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
namespace Pritetra.WelneDor;
public partial class DocNotinv : DocumentBuilderItartBase
{
    /// <summary>
    /// Gate checked by TotalizarCosto, ContarCantidades and the Remove branch of Itarts_Changed;
    /// while false those totals are not refreshed. The Set* methods take a parameter with the same
    /// name, which hides this property inside them.
    /// </summary>
    public bool Totalizar { get; set; } = true;

    /// <summary>
    /// When true, ProcesarArticulo skips the average cost lookup and leaves the line's cost as it
    /// is.
    /// </summary>
    public bool NoObtieneCostoProm { get; set; }
    /// <summary>
    /// When true, ProcesarArticulo looks up a price and CalculoHorizontal computes line VAT from
    /// vrtotal; otherwise vriva is forced to 0.
    /// </summary>
    public bool CalcIvaConsu { get; set; }

    /// <summary>
    /// Flag para permitir cantidad en cero
    /// </summary>
    public bool PermiteCantidadCero { get; set; }

    /// <summary>
    /// Listado de bodegas disponibles para destino del doc
    /// </summary>
    public List<BodegaResult> BodegasDestinoResults { get; set; }
    public DocNotinv(UnitOfWorkEF UoW, string tipodocID, string machineName, Func<UnitOfWorkEF> delegateCreateUoW)
        : base(UoW, tipodocID, machineName, delegateCreateUoW)
    {
        // Documents of the NotaNiveladoraCostos class accept zero quantities, and the flag is
        // passed on to CalcularVrCostoTotal.
        if (TipDoc.clasedoc == ClasesComprobante.NotaNiveladoraCostos.Codigo)
        {
            PermiteCantidadCero = true;
        }

    }


    public DocNotinv(UnitOfWorkEF UoW, documento doc, Func<UnitOfWorkEF> delegateCreateUoW) : base(UoW, doc, delegateCreateUoW)
    {
        if (TipDoc.clasedoc == ClasesComprobante.NotaNiveladoraCostos.Codigo)
        {
            PermiteCantidadCero = true;
        }
        // An existing document arrives with its lines already present, so CantPos and CantNeg are
        // filled at once.
        ContarCantidades();
    }

    public bool CalcularCostoPorFactorPres { get; set; }

    public override void InitializeRepositories()
    {
        base.InitializeRepositories();
        tarbomRep = UOW.GetRepository<tarbomb>();
        tarivaRep = UOW.GetRepository<tariva>();
        presentacionRep = UOW.GetRepository<presentacion>();

        TerceroRep = (ITerceroRepository)UOW.GetRepository<tercero>();
        articuloRep = (IArticuloRepository)UOW.GetRepository<articulo>();
        articulobaseRep = (IArticulobaseRepository)UOW.GetRepository<articulobase>();
        grupoRep = (IGrupoRepository)UOW.GetRepository<grupo>();

    }

    protected override void Itarts_Changed(object sender, NotifyCollectionChangedEventArgs e)
    {
        base.Itarts_Changed(sender, e);
        // Add needs no work here because AdicionarItem totals after it adds; only removals refresh
        // cost and counts.
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                break;
            case NotifyCollectionChangedAction.Remove:
                if (Totalizar)
                {
                    TotalizarCosto();
                    ContarCantidades();
                }
                break;
        }
    }

    public override void DefaultValuesForNewDocument()
    {
        base.DefaultValuesForNewDocument();
        SetConceptoAjusteInvent();
    }

    public void SetConceptoAjusteInvent(string conceptoID = null)
    {
        if (!string.IsNullOrEmpty(conceptoID))
        {
            Documento.conceptoID = conceptoID;
        }
        else
        {
            this.Documento.conceptoID = TipDoc.conceptoID;
        }
    }

    public void AdicionarItem(itart it)
    {
        if (Itarts.Contains(it))
            return;
        if (it.orden == 0)
        {
            // Appends after the highest existing orden: with orders 1, 2 and 5 the new line gets
            // 6; an empty document yields 1.
            it.orden = Documento.itarts.Select(i => i.orden).DefaultIfEmpty(0).Max() + 1;
        }

        // The line goes into both the document collection and the repository, and the detail
        // change is raised before the adjustment account and totals are set.
        Documento.itarts.Add(it);
        ItartRep.Add(it);
        OnDetailChanged(DetailChangeType.Added, it);
        SetCuentaAjuste(it);
        TotalizarCosto();
        ContarCantidades();
    }

    public void AdicionarItems(IEnumerable<itart> its)
    {
        // Turning Totalizar off makes the per-item TotalizarCosto and ContarCantidades calls
        // return at once, so the totals are computed only once after the loop.
        Totalizar = false;
        foreach (var it in its)
        {
            AdicionarItem(it);
        }
        Totalizar = true;
        TotalizarCosto();
        ContarCantidades();
    }

    public itart AdicionarItemConArt(articulo art, decimal cant = 1, bool editando = true, int? ordenPadre = null)
    {
        var it = new itart();
        it.ordenpadre = ordenPadre;
        AdicionarItem(it);
        SetArticulo(art, it);
        SetCantidadPres(cant, it, editando);
        return it;
    }

    /// <summary>
    /// Hace el cálculo horizontal de una línea de item 
    /// Se le pasa el campo de entrada que sirve de control cuando el cálculo es horizontal
    /// </summary>
    public void CalculoHorizontal(itart it, ItartFields CampoDeEntrada = 0, bool totalizar = true)
    {
        // Base quantity is the presentation quantity times the presentation factor: 3
        // presentations of factor 12 give 36.
        it.cantidad = it.cantidadpres * (decimal)it.factorpres;
        if (CampoDeEntrada == ItartFields.vrunit)
        {
            if (it.cantidadpres == 0)
            {
                // With no quantity there is nothing to multiply, so the unit value itself becomes
                // the line's total cost.
                it.vrcostototal = it.vrunit;
            }
            if (it.vrunit < 0)
            {
                it.vrunit = -it.vrunit;
            }
            it.vrcosto = it.vrunit;
        }

        // The total cost is recomputed unless it was the value entered, and only for non-zero
        // quantities.
        if (CampoDeEntrada != ItartFields.vrcostototal && it.cantidadpres != 0)
            it.vrcostototal = it.CalcularVrCostoTotal(PermiteCantidadCero);

        if (CampoDeEntrada != ItartFields.vrtotal)
            it.vrtotal = Math.Round(it.vrprecio * it.cantidadpres, 2);


        // When the total or the quantity drives the change, the unit cost is derived by division.
        // The total's sign is matched to the quantity first: quantity -2 with total 50 becomes
        // -50, giving a unit cost of 25.
        if (CampoDeEntrada == ItartFields.vrcostototal || CampoDeEntrada == ItartFields.cantidadpres)
        {
            var cantidadpres = it.cantidadpres;

            if (((cantidadpres < 0) && (it.vrcostototal > 0)) || ((cantidadpres > 0) && (it.vrcostototal < 0)))
            {
                it.vrcostototal = -it.vrcostototal;
            }

            // A zero quantity divides by 1, so total -40 gives -40, which the next step makes 40.
            var vrunit = it.vrcostototal / (cantidadpres != 0 ? cantidadpres : 1);

            if ((cantidadpres == 0) && (vrunit < 0))
            {
                vrunit = -vrunit;
            }

            it.vrcosto = vrunit;
            it.vrunit = it.vrcosto;
        }

        // The split runs only when both vrvalor2 and vrvalor3 already hold values: vrvalor2 gets
        // the cost without VAT and vrvalor3 gets the remainder.
        if (it.vrvalor2 != null)
        {
            if (it.vrvalor3 != null)
            {
                it.vrvalor2 = Math.Round((decimal)(it.vrcostototal / (1 + it.piva.ToPercent())), 2);
                it.vrvalor3 = it.vrcostototal - (decimal)it.vrvalor2;
            }
        }

        it.vriva = CalcIvaConsu ? Math.Round((decimal)(it.vrtotal * it.piva.ToPercent()), 0) : 0;

        if (totalizar)
            this.CalculoVertical();
    }

    public void CalculoVertical()
    {
        TotalizarIva();
        TotalizarCosto();
        ContarCantidades();
    }

    public itart AdicionarItemConKitProduccion(articulo kit, decimal cant = 1)
    {
        if (kit.tipo == TiposArticulo.KitProduccion.Codigo)
        {
            var itKit = AdicionarItemConArt(kit.producto, cant);
            // Child lines copy this orden into ref1 and ordenpadre, which is how
            // CalcularProductoTerminado finds them.
            itKit.ref1 = itKit.orden.ToString();

            // Loads the kit's components together with each component article's VAT rate and
            // presentation, which the loop and SetPresentacion read.
            OC.Entry(kit).Collection(t => t.artkits_kitID).Query()
                .Include(t => t.articulo.tariva)
                .Include(t => t.presentacion)
                .Load();

            foreach (var item in kit.artkits_kitID.ToList())
            {
                // Component quantity scales with the kit line's base quantity: 2 per kit times 5
                // kits gives 10, while cantidadsugerida keeps the per-kit 2.
                var cantkit = item.cantidad * itKit.cantidad.Value;
                var itt = AdicionarItemConArt(item.articulo, cantkit, true, itKit.orden);
                itt.cantidadsugerida = item.cantidad;
                SetPresentacion(item.presentacion, itt, true);

                if (item.articulo.tipo == TiposArticulo.ArticuloNoinventariable.Codigo)
                {
                    // Non-inventory components take their unit value from the kit definition
                    // instead of the average cost.
                    SetVrunit(item.valor.GetValueOrDefault(), itt, true);
                }

                OC.Entry(itt).Reference(t => t.producto).CurrentValue = itKit.articulo;
                itt.ref1 = itKit.orden.ToString();
                itt.ref3 = item.kitID;
                itt.ordenpadre = itKit.orden;
            }
            CalcularProductoTerminado();
            return itKit;
        }
        // Articles that are not production kits add nothing and return null.
        return null;
    }

    public void CalcularProductoTerminado()
    {
        // A parent is any line whose orden is another line's ordenpadre; ToList is needed because
        // SetVrCostoTotal changes lines while the query is iterated.
        foreach (var itProduTermi in Itarts.Where(i => Itarts.Any(c => c.ordenpadre == i.orden)).ToList())
        {
            decimal vrcosto = 0;
            decimal vrPrecioTotal = 0;
            foreach (var it in Itarts.Where(i => i.ordenpadre == itProduTermi.orden))
            {
                vrPrecioTotal += Math.Round(it.cantidadsugerida.GetValueOrDefault() * it.vrunit, 2);
                // Each child cost is rounded before summing: 10.004 and 5.006 give 10.00 + 5.01 =
                // 15.01.
                vrcosto += Math.Round(it.vrcostototal, 2);
            }
            // The parent's cost is entered as a total, so CalculoHorizontal derives its unit cost
            // from total divided by quantity.
            SetVrCostoTotal(vrcosto, itProduTermi, true);
        }
    }

    public override void RemoveItart(itart it, bool ignoreCheckChildItem = false, bool totalize = true)
    {
        // Lines not in the document are ignored.
        if (!Documento.itarts.Contains(it))
            return;

        Documento.itarts.Remove(it);

        ItartRep.Remove(it);
        OnDetailChanged(DetailChangeType.Removed, it);
        if (totalize)
            CalculoVertical();
    }

    public void EliminarTodo()
    {
        // Iterates over a copy because RemoveItart changes the collection, and passes totalize
        // false so the totals run once at the end.
        foreach (var it in Documento.itarts.ToList())
        {
            RemoveItart(it, false, false);
        }
        CalculoVertical();
    }

    public override void ProcesarArticulo(itart it, bool editando = false)
    {
        // Transfer and supply classes skip the stock info in the base processing and set it again
        // after a warehouse is chosen.
        var omitirpon = TipDoc.clasedoc == ClasesComprobante.TrasladoEntreBodegas.Codigo ||
                        TipDoc.clasedoc == ClasesComprobante.AbastecimientoInterad.Codigo ||
                        TipDoc.clasedoc == ClasesComprobante.SolicitudDeTrasladoDeInventario.Codigo;

        if (omitirpon)
            OmitirPonerInfoStockEnItem = true;
        base.ProcesarArticulo(it, editando);
        if (it.articulo != null)
        {
            if (editando)
            {
                if (!NoObtieneCostoProm)
                {
                    var cost = InventoryUtility.Getcostpromedio(OC, Documento.areadatosID.ToString(), it.articulo.codigo, Documento.fecha, false);
                    // For these two classes the average cost is written straight into vrcosto and
                    // vrunit without a line recalculation; other classes go through SetVrunit.
                    if (TipDoc.clasedoc == ClasesComprobante.NotaDeInventarios.Codigo ||
                        TipDoc.clasedoc == ClasesComprobante.SaldosIniciales.Codigo)
                    {
                        it.vrcosto = cost;
                        it.vrunit = it.vrcosto;
                    }
                    else
                    {
                        SetVrunit(cost, it);
                    }
                }
                if (it.articulo.tipo == TiposArticulo.Articulo.Codigo)
                {
                    SetpIva(it.articulo.tariva.piva, it);
                    it.tariva = it.articulo.tariva;
                    it.tarivaID = it.articulo.tarivaID;
                }
                if (CalcIvaConsu)
                {
                    // SingleOrDefault gives null when no price list is flagged as base and throws
                    // when more than one is.
                    var lprebase = OC.listprecio.Where(lpre => lpre.esprebase == true).Select(lpre => lpre.codigo).SingleOrDefault();
                    it.listprecioID = lprebase;
                    string articulobasepadrecodigo = null;
                    if (it.articulo.articulobase.articulobasepadreID.HasValue)
                    {
                        articulobasepadrecodigo = it.articulo.articulobase.articulobasepadre.codigo;
                    }
                    var pre = ((UnitOfWorkEF)UOW).PrecioRepo.ObtenerPrecio(it.articulo.codigo, false, it.listprecioID, it.presentacion, it.cantidadpres, articulobasepadrecodigo);
                    SetVrprecio(pre, it);
                }
                if (omitirpon)
                {
                    // The warehouse comes from the document type when forbodega2 is set; otherwise
                    // from the last other line that has one, falling back to the document type's
                    // warehouse.
                    if (TipDoc.forbodega2)
                    {
                        it.bodega = TipDoc.bodega2;
                    }
                    else
                    {
                        var itBodega = Itarts.Where(itx => itx != it && !string.IsNullOrEmpty(itx.bodegaID)).LastOrDefault();
                        if (itBodega != null)
                        {
                            it.bodega = itBodega.bodega;
                        }
                        else
                        {
                            it.bodega = TipDoc.bodega2;
                        }
                    }
                    it.bodegaID = it.bodega?.codigo;
                    // A warehouse missing from a loaded destination list is cleared; a null list
                    // allows any warehouse.
                    if (it.bodegaID != null
                        && BodegasDestinoResults != null
                        && !BodegasDestinoResults.Any(t => t.codigo == it.bodegaID))
                    {
                        it.bodega = null;
                        it.bodegaID = null;
                    }
                    OmitirPonerInfoStockEnItem = false;
                    PonerInfoStock(it);
                }
            }

        }
        else
        {
            // A line with no article gets a zero unit value.
            SetVrunit(0, it);
        }
        CalculoVertical();
    }


    public void SetCuentaAjuste(itart it, string ctaajusteID = null)
    {
        if (!string.IsNullOrEmpty(ctaajusteID))
        {
            // An explicit account wins; otherwise the concept's account is used; with neither,
            // ctasalidaID is left unchanged.
            it.ctasalidaID = ctaajusteID;
        }
        else if (Documento.concepto != null)
        {
            it.ctasalidaID = Documento.concepto.cuentaID;
        }
    }

    public override void ProcesarCantidadPres(itart it, bool editando = false)
    {
        base.ProcesarCantidadPres(it, editando);
        // The recomputed total is entered as the input field, so the unit cost is derived again
        // from total and quantity.
        SetVrCostoTotal(it.CalcularVrCostoTotal(PermiteCantidadCero), it, true);
        ContarCantidades();
        if (TipDoc.clasedoc == ClasesComprobante.NotaDeInventarios.Codigo || TipDoc.clasedoc == ClasesComprobante.NotaDeInventariosRecosteable.Codigo)
        {
            // For modified lines of these classes, cantidadsugerida keeps the quantity as it was
            // originally loaded.
            if (OC.Entry(it).State == EntityState.Modified)
            {
                it.cantidadsugerida = Convert.ToDecimal(OC.Entry(it).OriginalValues["cantidadpres"]);
            }
        }
    }

    private void ContarCantidades()
    {
        if (!Totalizar)
            return;

        decimal cantPos = 0, cantNeg = 0;
        // Quantities 5, -2, 0 and 3 give CantPos 8 and CantNeg -2; a zero falls into the negative
        // sum and adds nothing.
        foreach (var item in Itarts)
        {
            var amount = item.cantidadpres;
            if (amount > 0)
                cantPos += amount;
            else
                cantNeg += amount;
        }
        CantPos = cantPos;
        CantNeg = cantNeg;
    }

    public decimal CantPos { get; set; }

    public decimal CantNeg { get; set; }

    public void SetVrprecio(decimal vr, itart it, bool Totalizar = false)
    {
        it.vrprecio = vr;
        CalculoHorizontal(it, ItartFields.vrprecio, Totalizar);
    }
    public void SetVrunit(decimal vr, itart it, bool Totalizar = false)
    {
        it.vrunit = vr;
        CalculoHorizontal(it, ItartFields.vrunit, Totalizar);
    }

    public void SetIva(object tarivaID, decimal piva, itart it, bool totalizar = true)
    {
        it.piva = piva;
        it.tarivaID = Convert.ToString(tarivaID);
        CalculoHorizontal(it, ItartFields.tarivaID, totalizar);
    }

    public void SetpIva(decimal pIva, itart it, bool Totalizar = false)
    {
        it.piva = pIva;
        CalculoHorizontal(it, ItartFields.tarivaID, Totalizar);
    }

    public void SetVrCostoTotal(decimal vr, itart it, bool Totalizar = false)
    {
        it.vrcostototal = vr;
        CalculoHorizontal(it, ItartFields.vrcostototal, Totalizar);
    }

    public void TotalizarCosto()
    {
        if (!Totalizar)
            return;
        decimal sumcosto = 0;

        if (InfoClaseDoc.Codigo == ClasesComprobante.NotaDeEntradaProduccion.Codigo)
        {
            // Child lines have productoID set, so production entries count only parent lines,
            // whose cost already sums their children.
            sumcosto = Itarts.Where(it => it.productoID == null).Sum(it => it.vrcostototal);
        }
        else
        {
            sumcosto = Itarts.Select(it => it).Sum(it => it.vrcostototal);
        }

        Documento.vrsubtotal = sumcosto;
        // Uses the current Documento.vriva, so TotalizarIva must run first, as CalculoVertical
        // does.
        Documento.vrtotal = Documento.vrsubtotal + Documento.vriva;
    }

    public void TotalizarIva()
    {
        // Not gated by Totalizar, so VAT is always summed.
        var sumiva = Itarts.Select(it => it).Sum(it => it.vriva);
        Documento.vriva = sumiva;
    }
}
