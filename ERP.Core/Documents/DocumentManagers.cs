using ERP.Constants;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Repositories;

namespace ERP.Core
{
    /// <summary>Builder of purchase documents (purchases, receptions, purchase returns, purchase orders).</summary>
    public class DocCompra : DocumentBuilderItartBase
    {
        public DocCompra(IUnitOfWork uow, string tipodocID, string machineName, Func<IUnitOfWork> delegateCreateUoW = null) : base(uow, tipodocID, machineName, delegateCreateUoW) { }

        public DocCompra(documento doc, IUnitOfWork uow, Func<IUnitOfWork> delegateCreateUoW) : base(uow, doc, delegateCreateUoW) { }

        public DocCompra(IUnitOfWork uow, int documentoID, Func<IUnitOfWork> delegateCreateUoW = null) : base(uow, documentoID, delegateCreateUoW) { }

        /// <summary>Adds the item (its unit cost as price) and recalculates the document.</summary>
        public void AdicionarItart(itart it, bool totalizar = true) => AddItartBase(it, totalizar);

        /// <summary>Horizontal calculation of all items and the document totals.</summary>
        public void CalculoHorizontal()
        {
            foreach (var it in Itarts.ToList()) CalculoHorzItart(it, ERP.Constants.DocumentFields.ItartFields.Undefined);
            CalculoVertical();
        }

        /// <summary>Horizontal calculation of one item after a change of the field; with totalizar the document totals follow.</summary>
        public void CalculoHorizontal(itart it, ERP.Constants.DocumentFields.ItartFields campoEntrada, bool totalizar) => CalculoHorzItart(it, campoEntrada, totalizar);

        /// <summary>
        /// New item of the article with the presented quantity, added to the purchase; with makeIva the item takes
        /// the VAT of the article's tariff (else it stays without VAT until it is set).
        /// </summary>
        public itart AdicionarItart(articulo art, decimal cantidadpres, bool makeIva = false)
        {
            var it = CreateItart();
            SetArticulo(art, it);
            if (!makeIva)
            {
                it.tarivaID = null;
                it.piva = 0m;
            }
            it.cantidadpres = cantidadpres;
            ProcesarCantidadPres(it);
            AddItartBase(it, true);
            return it;
        }

        /// <summary>Units from the presented quantity, then the item's totals (with totalizar the document's too).</summary>
        public override void ProcesarCantidadPres(itart it, bool totalizar = false)
        {
            base.ProcesarCantidadPres(it, totalizar);
            CalculoHorzItart(it, ERP.Constants.DocumentFields.ItartFields.cantidadpres, totalizar);
        }

        /// <summary>The supplier of the purchase (the document's third party).</summary>
        public void SetProveedor(tercero proveedor)
        {
            Documento.tercero = proveedor;
            Documento.terceroID1 = proveedor?.id;
        }

        /// <summary>Net unit cost of the item (as <see cref="SetVrunit"/>).</summary>
        public void setVrCosto(decimal vrcosto, itart it, bool totalizar = true) => SetVrunit(vrcosto, it, totalizar);

        /// <summary>Presentation factor of the item; its units follow.</summary>
        public void SetFactorpres(decimal factorpres, itart it, bool totalizar = true)
        {
            it.factorpres = factorpres > 0 ? factorpres : 1m;
            ProcesarFactorpres(it, totalizar);
            CalculoHorzItart(it, ERP.Constants.DocumentFields.ItartFields.factorpres, totalizar);
        }

        /// <summary>
        /// Total cost of the item given as such (an other-costs line such as freight, possibly of quantity 0): the
        /// line's base and total cost are the amount, its VAT at the item's rate, its unit cost the amount per
        /// presented unit (0 without quantity); then the document totals.
        /// </summary>
        public void setVrCostoTotal(decimal vrtotal, itart it, bool totalizar = true)
        {
            it.vrunit = it.cantidadpres != 0 ? Math.Round(vrtotal / it.cantidadpres, 4) : 0m;
            it.vrprecio = it.vrunit;
            it.vrsubtotal = vrtotal;
            it.vrtotal = vrtotal;
            it.VrNetoTotal = vrtotal;
            it.vrcostototal = vrtotal;
            it.vriva = it.noiva || it.piva == 0 ? 0m : decimal.Round(vrtotal * it.piva / 100m, 2);
            it.vrtotalconiva = it.vrtotal + it.vriva + it.vrico;
            if (totalizar) Totalize();
        }

        /// <summary>Net unit cost of the item.</summary>
        public void SetVrunit(decimal vrunit, itart it, bool totalizar = true)
        {
            it.vrprecio = vrunit;
            it.pdto = 0m;
            it.vrunit = vrunit;
            CalculoHorzItart(it, ERP.Constants.DocumentFields.ItartFields.vrunit, totalizar);
        }

        /// <summary>VAT rate of the item.</summary>
        public void SetIva(string tarivaID, decimal? piva, itart it, bool totalizar = true)
        {
            it.tarivaID = tarivaID;
            it.piva = piva ?? 0m;
            CalculoHorzItart(it, ERP.Constants.DocumentFields.ItartFields.tarivaID, totalizar);
        }

        /// <summary>Suggested unit cost: the last purchase cost of the article.</summary>
        public void setVrCostoSugerido(itart it)
        {
            if (OC == null || string.IsNullOrEmpty(it.articuloID)) return;
            var costo = InventoryUtility.GetUltcostcompra(OC, Documento.areadatosID, TipoCostoCompra.CXA, it.articuloID, Documento.fecha, it.factorpres == 0 ? 1 : it.factorpres);
            if (costo != 0) SetVrunit(costo, it, false);
        }

        /// <summary>Suggested unit cost: the weighted average cost of the article.</summary>
        public void setVrCostoPromedioSugerido(itart it)
        {
            if (OC == null || string.IsNullOrEmpty(it.articuloID)) return;
            var costo = InventoryUtility.Getcostpromedio(OC, Documento.areadatosID?.ToString(), it.articuloID, Documento.fecha) * (it.factorpres == 0 ? 1 : it.factorpres);
            if (costo != 0) SetVrunit(Math.Round(costo, 2), it, false);
        }

        /// <summary>
        /// Undoes what the purchase's items crossed (cantcruza) on the lines they came from (itartrID: the order or
        /// receipt line each was copied from): each origin line's crossed quantity drops by the item's presented
        /// quantity (never below zero) and the line is no longer fully crossed when it falls short. Not saved here.
        /// </summary>
        public void RevertirCantCruzaConItarts()
        {
            var origenIds = Itarts.Where(i => i.itartrID.HasValue).Select(i => i.itartrID.Value).Distinct().ToList();
            if (!origenIds.Any()) return;
            var origenes = UOW.Repo<itart>().GetQuery(i => origenIds.Contains(i.id)).ToList();
            foreach (var it in Itarts.Where(i => i.itartrID.HasValue))
            {
                var origen = origenes.FirstOrDefault(o => o.id == it.itartrID.Value);
                if (origen == null) continue;
                origen.cantcruza = Math.Max(0m, origen.cantcruza.GetValueOrDefault() - it.cantidadpres);
                if (origen.cantcruza < origen.cantidadpres) origen.cruzado = false;
            }
        }

        /// <summary>Payment terms of the supplier (its condipago).</summary>
        public void SetCondicionPagoTercero(tercero proveedor) => SetCondicionPagoCliente(proveedor, true);

        /// <summary>
        /// For purchase returns: the quantity returned of each article cannot exceed its stock in the
        /// warehouse; an item above it is cut to the stock. Returns the items changed.
        /// </summary>
        public List<itart> ValidarExistenciaComprasYCorregir(List<itart> itarts)
        {
            var cambiados = new List<itart>();
            if (OC == null || TipDoc?.clasedoc != ClasesComprobante.DevolucionEnCompra.Codigo) return cambiados;
            foreach (var it in (itarts ?? Itarts.ToList()))
            {
                var saldo = InventoryUtility.GetSaldoCant(OC, it.articuloID, it.bodegaID, Documento.fecha, documentoExcluirID: Documento.id == 0 ? null : Documento.id);
                if (it.cantidad.GetValueOrDefault() > saldo)
                {
                    SetCantidadPres(Math.Max(0, saldo) / (it.factorpres == 0 ? 1 : it.factorpres), it);
                    cambiados.Add(it);
                }
            }
            CalculoVertical();
            return cambiados;
        }
    }

    public static class DocCompraFactory
    {
        public static DocCompra Create(documento doc, IUnitOfWork uow, Func<IUnitOfWork> delegateCreateUoW) => new DocCompra(doc, uow, delegateCreateUoW);

        public static DocCompra Create(IUnitOfWork uow, string tipodocID, string machineName, Func<IUnitOfWork> delegateCreateUoW) => new DocCompra(uow, tipodocID, machineName, delegateCreateUoW);
    }

    /// <summary>Builder of purchase orders and transfer orders.</summary>
    public class DocOrden : DocumentBuilderItartBase
    {
        public DocOrden(IUnitOfWork uow, string tipodocID, string machineName, Func<IUnitOfWork> delegateCreateUoW = null) : base(uow, tipodocID, machineName, delegateCreateUoW) { }

        public DocOrden(documento doc, IUnitOfWork uow, Func<IUnitOfWork> delegateCreateUoW) : base(uow, doc, delegateCreateUoW) { }

        /// <summary>New item of the article with the quantity, added to the order.</summary>
        public itart AdicionarItemConArt(articulo art, decimal cantidadpres, bool totalizar = true)
        {
            var it = CreateItart();
            SetArticulo(art, it);
            it.cantidadpres = cantidadpres;
            ProcesarCantidadPres(it);
            AddItartBase(it, totalizar);
            return it;
        }

        /// <summary>Presentation of the item given by its factor.</summary>
        public void SetPresentacion(presentacion pres, decimal factorpres, itart it, bool totalizar = false)
        {
            SetPresentacionRef(it, pres);
            it.factorpres = factorpres > 0 ? factorpres : 1m;
            ProcesarFactorpres(it, totalizar);
            CalculoHorzItart(it, ERP.Constants.DocumentFields.ItartFields.Undefined, totalizar);
        }

        public void SetVrunit(decimal vrunit, itart it, bool totalizar = true)
        {
            it.vrprecio = vrunit;
            it.vrunit = vrunit;
            CalculoHorzItart(it, ERP.Constants.DocumentFields.ItartFields.vrunit, totalizar);
        }
    }

    public static class DocOrdenFactory
    {
        public static DocOrden Create(IUnitOfWork uow, string tipodocID, string machineName, Func<IUnitOfWork> delegateCreateUoW) => new DocOrden(uow, tipodocID, machineName, delegateCreateUoW);
    }

    /// <summary>
    /// Reservation (separado) of stock for the items of a document and its reversal: the units of each
    /// article and warehouse separated for pending orders, and the units consumed of promotion limits.
    /// </summary>
    public class CommonPicking : IDisposable
    {
        public CommonPicking(UnitOfWorkEF uow, DateTime dateUntilStock, documento doc, string createByUser)
        {
            UoW = uow ?? throw new ArgumentNullException(nameof(uow));
            DateUntilStock = dateUntilStock;
            Documento = doc;
            CreateByUser = createByUser;
        }

        public UnitOfWorkEF UoW { get; }
        public ERPContext DC => UoW.DC;
        public DateTime DateUntilStock { get; }
        public documento Documento { get; }
        public string CreateByUser { get; }

        /// <summary>Takes back units separated of the article in the warehouse (never below zero).</summary>
        public void RevertirSeparado(decimal cantidad, string articuloID, string bodegaID, object origen = null)
        {
            var sep = DC.Set<separado>().Local.FirstOrDefault(s => s.articuloID == articuloID && s.bodegaID == bodegaID)
                      ?? DC.Set<separado>().FirstOrDefault(s => s.articuloID == articuloID && s.bodegaID == bodegaID);
            if (sep == null) return;
            sep.cantidad = Math.Max(0m, sep.cantidad - cantidad);
        }

        /// <summary>Gives back units consumed of a promotion limit.</summary>
        public void RevertirCantidadConsumidaLimite(decimal cantidad, string articuloID, string bodegaID, int limiteID)
        {
            var lim = DC.Set<limitepromo>().FirstOrDefault(l => l.id == limiteID);
            if (lim == null) return;
            lim.cantidadcumplida = Math.Max(0m, lim.cantidadcumplida - cantidad);
        }

        private static bool EstaSeparado(itart it) => Convert.ToString(EntityMapper.Get(it, "estado")) == ((int)EstadoDocumento.Separado).ToString();

        /// <summary>Releases the separated units of the items (all separated items of the document when none given) and sets them back to active.</summary>
        public virtual void RevertirConItartSeparados(List<itart> itarts = null)
        {
            var items = itarts ?? Documento?.itarts?.Where(EstaSeparado).ToList() ?? new List<itart>();
            foreach (var it in items)
            {
                RevertirSeparado(it.cantidad.GetValueOrDefault(), it.articuloID, it.bodegaID);
                WorkFlowHelper.ChangeStatusItart(DC, Documento, it, EstadoDocumento.Activo, CreateByUser, "Separado liberado", DateUntilStock);
            }
        }

        /// <summary>Releases the separated units of the given items of the document with the id.</summary>
        public void RevertirSeparadoConItartsByDocumentId(int documentoID, List<int> itartIds)
        {
            var items = DC.Set<itart>().Where(i => i.documentID == documentoID && (itartIds == null || itartIds.Contains(i.id))).ToList();
            foreach (var it in items.Where(EstaSeparado))
            {
                RevertirSeparado(it.cantidad.GetValueOrDefault(), it.articuloID, it.bodegaID);
                EntityMapper.Set(it, "estado", (int)EstadoDocumento.Activo);
            }
        }

        /// <summary>Gives back the promotion-limit units consumed by the items of the document with the id.</summary>
        public void RevertirCantidadConsumidaLimitePromocionConItarts(int documentoID)
        {
            var items = DC.Set<itart>().Where(i => i.documentID == documentoID).ToList();
            foreach (var it in items)
            {
                if (int.TryParse(Convert.ToString(EntityMapper.Get(it, "limiteidaplicado")), out var limiteID) && limiteID > 0)
                    RevertirCantidadConsumidaLimite(it.cantidad.GetValueOrDefault(), it.articuloID, it.bodegaID, limiteID);
            }
        }

        public virtual void Dispose() { }
    }

    /// <summary>Creates the picking of a document; a higher layer may register the one for its documents.</summary>
    public class CommonPickingFactory
    {
        /// <summary>Creator registered by a higher layer (e.g. sales-order picking); null: the common picking.</summary>
        public static Func<UnitOfWorkEF, DateTime, documento, string, CommonPicking> Creator { get; set; }

        public CommonPicking Create(UnitOfWorkEF uow, DateTime dateUntilStock, documento doc, string createByUser, object notifyProgress = null)
            => Creator?.Invoke(uow, dateUntilStock, doc, createByUser) ?? new CommonPicking(uow, dateUntilStock, doc, createByUser);
    }

    /// <summary>Picking of a warehouse-transfer note.</summary>
    public class InventoryTransferPicking : CommonPicking
    {
        public InventoryTransferPicking(UnitOfWorkEF uow, ERP.Sales.Core.InventoryNoteDocument note, DateTime dateUntilStock, string createByUser)
            : base(uow, dateUntilStock, note?.Documento, createByUser)
        {
            Note = note;
        }

        public ERP.Sales.Core.InventoryNoteDocument Note { get; }

        /// <summary>
        /// Checks the stock of the line's article in the origin warehouse of the transfer (the document's
        /// warehouse; the line's when the document has none) up to <see cref="CommonPicking.DateUntilStock"/>, less
        /// what is already separated there, and separates what is available of the line's units (its units x
        /// factor): the separated units are reserved (table separado), the line is marked separated and takes the
        /// Separado state; when less than asked is available, the line keeps the units asked as its suggested
        /// quantity and its quantity becomes what was separated. True when all the units were separated.
        /// </summary>
        public bool ValidExistYSeparTraslaPed(itart it, decimal factor)
        {
            if (it == null) throw new ArgumentNullException(nameof(it));
            if (it.separado.GetValueOrDefault() || string.IsNullOrEmpty(it.articuloID)) return it.separado.GetValueOrDefault();
            var bodegaID = Documento?.bodegaID ?? it.bodegaID;
            var pedidas = it.cantidad.GetValueOrDefault() * (factor == 0 ? 1m : factor);
            if (pedidas <= 0) return false;
            var sep = DC.Set<separado>().Local.FirstOrDefault(s => s.articuloID == it.articuloID && s.bodegaID == bodegaID)
                      ?? DC.Set<separado>().FirstOrDefault(s => s.articuloID == it.articuloID && s.bodegaID == bodegaID);
            var saldo = InventoryUtility.GetSaldoCant(DC, it.articuloID, bodegaID, DateUntilStock, documentoExcluirID: Documento?.id > 0 ? Documento.id : null);
            var disponible = Math.Max(0m, saldo - (sep?.cantidad ?? 0m));
            var separar = Math.Min(pedidas, disponible);
            if (separar <= 0) return false;
            if (sep == null)
            {
                sep = new separado { articuloID = it.articuloID, bodegaID = bodegaID };
                DC.Set<separado>().Add(sep);
            }
            sep.cantidad += separar;
            if (separar < pedidas)
            {
                var f = it.factorpres == 0 ? 1m : it.factorpres;
                it.cantidadsugerida = it.cantidadpres;
                it.cantidad = separar / (factor == 0 ? 1m : factor);
                it.cantidadpres = Math.Round(it.cantidad.Value / f, 4);
            }
            it.separado = true;
            WorkFlowHelper.ChangeStatusItart(DC, Documento, it, EstadoDocumento.Separado, CreateByUser, null, DateUntilStock).GetAwaiter().GetResult();
            return separar == pedidas;
        }

        /// <summary>Separates (as <see cref="ValidExistYSeparTraslaPed"/>) every line of the transfer not yet separated; true when all were separated whole.</summary>
        public bool ValidarExistenciaYSepararV2()
        {
            bool todo = true;
            foreach (var it in (Documento?.itarts ?? new List<itart>()).Where(i => !i.separado.GetValueOrDefault()).OrderBy(i => i.orden).ToList())
                todo &= ValidExistYSeparTraslaPed(it, 1m);
            return todo;
        }
    }

    public class InventoryTransferPickingFactory
    {
        public InventoryTransferPicking Create(UnitOfWorkEF uow, ERP.Sales.Core.InventoryNoteDocument note, DateTime dateUntilStock, string createByUser)
            => new InventoryTransferPicking(uow, note, dateUntilStock, createByUser);
    }

    public class InventoryNoteDocumentFactory
    {
        public ERP.Sales.Core.InventoryNoteDocument Create(documento doc, IUnitOfWork uow, Func<IUnitOfWork> delegateCreateUoW)
            => new ERP.Sales.Core.InventoryNoteDocument(doc, uow, delegateCreateUoW);
    }
}

namespace ERP.Sales.Core
{
    using ERP.Core;

    /// <summary>Builder of inventory notes and warehouse transfers.</summary>
    public class InventoryNoteDocument : DocumentBuilderItartBase
    {
        public InventoryNoteDocument(IUnitOfWork uow, string tipodocID, string machineName, Func<IUnitOfWork> delegateCreateUoW = null) : base(uow, tipodocID, machineName, delegateCreateUoW) { }

        public InventoryNoteDocument(IUnitOfWork uow, int documentoID, Func<IUnitOfWork> delegateCreateUoW = null) : base(uow, documentoID, delegateCreateUoW) { }

        public InventoryNoteDocument(documento doc, IUnitOfWork uow, Func<IUnitOfWork> delegateCreateUoW) : base(uow, doc, delegateCreateUoW) { }

        /// <summary>Totals of the note: each line's totals from its quantity, then the document's.</summary>
        public void CalculoVerticalItart()
        {
            foreach (var it in Itarts.ToList()) CalculoHorzItart(it, ERP.Constants.DocumentFields.ItartFields.cantidadpres, false);
            CalculoVertical();
        }
    }
}
