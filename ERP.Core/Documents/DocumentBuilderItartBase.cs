using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Reflection;
using ERP.Constants;
using ERP.Constants.DocumentFields;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Core.Extensions;
using Fennetix.Common.Data.Core.Repositories;

namespace ERP.Core
{
    /// <summary>
    /// Base of the builders of documents with article items (itart): sales documents, inventory
    /// notes, purchases. Adds the item operations (article, presentation, quantity, warehouse) and
    /// the horizontal calculation of an item: quantity = presented quantity x presentation factor;
    /// discount = presented quantity x list price x discount %; line base = net unit price x
    /// presented quantity (VAT taken out when the type's prices include VAT); VAT = base x VAT % (or
    /// the rest of the rounded gross when prices include VAT); line total with VAT = base + VAT + ICO.
    /// The document totals are the sums over the items (see <see cref="CalculoVertical"/>).
    /// </summary>
    public abstract class DocumentBuilderItartBase : DocumentBuilderBase
    {
        protected DocumentBuilderItartBase(IUnitOfWork uow, string tipodocID, string machineName, Func<IUnitOfWork> delegateCreateUoW = null)
            : base(uow, tipodocID, machineName, delegateCreateUoW) { }

        protected DocumentBuilderItartBase(IUnitOfWork uow, int documentoID, Func<IUnitOfWork> delegateCreateUoW = null)
            : base(uow, documentoID, delegateCreateUoW) { }

        protected DocumentBuilderItartBase(IUnitOfWork uow, documento doc, Func<IUnitOfWork> delegateCreateUoW)
            : base(uow, doc, delegateCreateUoW) { }

        protected DocumentBuilderItartBase(IUnitOfWork uow, DocumentBuilderElements elements)
            : base(uow, elements) { }

        protected DocumentBuilderItartBase(IUnitOfWork uow, string serializedDocument)
            : base(uow, serializedDocument) { }

        #region Repositories and state

        public IRepository<itart> ItartRep { get; protected set; }
        public ITerceroRepository TerceroRep { get; protected set; }
        public IArticuloRepository articuloRep { get; protected set; }
        public IArticulobaseRepository articulobaseRep { get; protected set; }
        public IGrupoRepository grupoRep { get; protected set; }
        public IRepository<tarbomb> tarbomRep { get; protected set; }
        public IRepository<tariva> tarivaRep { get; protected set; }
        public IRepository<presentacion> presentacionRep { get; protected set; }
        public IRepository<itimptorete> ItImptoReteRep { get; protected set; }
        public IRepository<itartimpto> ItartImptoRep { get; protected set; }
        public IRepository<tarete> TareteRep { get; protected set; }
        public IRepository<tarica> TaricaRep { get; protected set; }

        public override void InitializeRepositories()
        {
            base.InitializeRepositories();
            ItartRep = UOW.Repo<itart>();
            TerceroRep = UOW.Repo<tercero>() as ITerceroRepository;
            articuloRep = UOW.Repo<articulo>() as IArticuloRepository;
            articulobaseRep = UOW.Repo<articulobase>() as IArticulobaseRepository;
            grupoRep = UOW.Repo<grupo>() as IGrupoRepository;
            tarbomRep = UOW.Repo<tarbomb>();
            tarivaRep = UOW.Repo<tariva>();
            presentacionRep = UOW.Repo<presentacion>();
            ItImptoReteRep = UOW.Repo<itimptorete>();
            ItartImptoRep = UOW.Repo<itartimpto>();
            TareteRep = UOW.Repo<tarete>();
            TaricaRep = UOW.Repo<tarica>();
        }

        /// <summary>Item being filled in by the user before it is added.</summary>
        public itart CurrentNewItart { get; set; }

        /// <summary>Variant base articles of the document's items (loaded by <see cref="CargarVariantes"/>).</summary>
        public List<articulobase> ArticulosBaseVariantes { get; set; } = new List<articulobase>();

        /// <summary>Withholding rows of the document.</summary>
        public List<itimptorete> ItImptoRetes { get; protected set; } = new List<itimptorete>();

        /// <summary>Tax rows of the items.</summary>
        public IEnumerable<itartimpto> ItartImptos => Documento?.itartimptos ?? Enumerable.Empty<itartimpto>();

        /// <summary>True: adding an item does not look up its stock.</summary>
        public bool OmitirPonerInfoStockEnItem { get; set; }

        /// <summary>True: items are renumbered (orden) when one is removed.</summary>
        public bool ReasignarOrdenIts { get; set; } = true;

        /// <summary>Warehouse a new item takes (the document's when null).</summary>
        public string BodegaPredetNuevoItartID { get; set; }

        /// <summary>Rounding multiple of line totals (1 = whole units).</summary>
        public decimal FactorRedondVrTotalFacturacion { get; set; } = 1m;

        /// <summary>True: VAT is rounded to whole units.</summary>
        public bool RedondearIva { get; set; }

        #endregion

        #region Item operations

        /// <summary>New item of the document (not yet added) with the document's warehouse, price list and data area.</summary>
        public virtual itart CreateItart()
        {
            return new itart
            {
                documento = Documento,
                documentID = Documento.id,
                bodegaID = BodegaPredetNuevoItartID ?? Documento.bodegaID,
                listprecioID = Documento.listprecioID,
                ccostoID = Documento.ccostoID,
                areadatosID = Documento.areadatosID ?? 0,
                factorpres = 1m,
                orden = Itarts.Any() ? Itarts.Max(i => i.orden) + 1 : 1,
            };
        }

        /// <summary>Adds the item to the document and recalculates it.</summary>
        public virtual void AddItartBase(itart it, bool totalizar = true)
        {
            if (it == null) throw new ArgumentNullException(nameof(it));
            if (Itarts.Contains(it)) return;
            OnDetailChanged(DetailChangeType.Adding, it);
            it.documento = Documento;
            if (it.orden == 0) it.orden = Itarts.Any() ? Itarts.Max(i => i.orden) + 1 : 1;
            Itarts.Add(it);
            if (!OmitirPonerInfoStockEnItem) PonerInfoStock(it);
            CalculoHorzItart(it, ItartFields.Undefined, totalizar);
            OnDetailChanged(DetailChangeType.Added, it);
        }

        /// <summary>
        /// Removes the item: with bEliminarDefinitivamente it is removed as <see cref="RemoveItart(itart, bool, bool)"/>
        /// does (a stored line is deleted); without, it only leaves the document's lines and totals
        /// and stays in the unit of work as it is.
        /// </summary>
        public void RemoveItart(itart it, bool bEliminarDefinitivamente)
        {
            if (bEliminarDefinitivamente)
            {
                RemoveItart(it);
                return;
            }
            if (it == null) return;
            OnDetailChanged(DetailChangeType.Deleting, it);
            Itarts.Remove(it);
            Documento.itarts.Remove(it);
            OnDetailChanged(DetailChangeType.Removed, it);
            Totalize();
        }

        /// <summary>
        /// Accounting difference of the document (debits minus credits of its accounting lines); it
        /// is kept on the document itself (documento.vrdifcontabmanual) and enters its total.
        /// </summary>
        public decimal DiferenciaContab
        {
            get { return Documento.vrdifcontabmanual; }
            set
            {
                if (value != Documento.vrdifcontabmanual)
                    Documento.vrdifcontabmanual = value;
            }
        }

        /// <summary>Removes the item (and its tax rows) from the document.</summary>
        public virtual void RemoveItart(itart it, bool ignoreCheckChildItem = false, bool totalize = true)
        {
            if (it == null) return;
            OnDetailChanged(DetailChangeType.Deleting, it);
            Itarts.Remove(it);
            Documento.itarts.Remove(it);
            var state = ItartRep.GetRepositoryEntityState(it);
            if (it.id != 0 && state != RepositoryEntityState.Added) ItartRep.Remove(it);
            else if (state == RepositoryEntityState.Added) ItartRep.Detach(it);
            foreach (var imp in ItartImptos.Where(i => i.itart == it).ToList()) Documento.itartimptos.Remove(imp);
            if (ReasignarOrdenIts)
            {
                int orden = 1;
                foreach (var i in Itarts.OrderBy(i => i.orden)) i.orden = orden++;
            }
            OnDetailChanged(DetailChangeType.Removed, it);
            if (totalize) Totalize();
        }

        /// <summary>Article of the item; its data is taken with <see cref="ProcesarArticulo"/> (editando: the article is being set on the line).</summary>
        public void SetArticulo(articulo art, itart it, bool editando = true)
        {
            it.articulo = art;
            it.articuloID = art?.codigo;
            ProcesarArticulo(it, editando);
        }

        /// <summary>Takes from the article: description, VAT rate, presentation factor; a missing article leaves the item empty.</summary>
        public virtual void ProcesarArticulo(itart it, bool editando = false)
        {
            var art = it.articulo;
            if (art == null)
            {
                it.articuloID = null;
                EntityMapper.Set(it, "descripcion", null);
                it.tarivaID = null;
                it.piva = 0m;
                return;
            }
            it.articuloID = art.codigo;
            if (!editando || string.IsNullOrEmpty(Convert.ToString(EntityMapper.Get(it, "descripcion")))) EntityMapper.Set(it, "descripcion", art.nombre);
            var tar = art.tariva ?? (string.IsNullOrEmpty(art.tarivaID) ? null : tarivaRep?.Get(t => t.codigo == art.tarivaID));
            if (tar != null)
            {
                it.tarivaID = tar.codigo;
                it.piva = Convert.ToDecimal(EntityMapper.Get(tar, "piva") ?? 0m);
            }
            if (it.factorpres == 0) it.factorpres = 1m;
            if (string.IsNullOrEmpty(it.bodegaID)) it.bodegaID = BodegaPredetNuevoItartID ?? Documento.bodegaID;
        }

        /// <summary>Presentation of the item (null: the unit, factor 1).</summary>
        public void SetPresentacion(presentacion pres, itart it, bool totalizar = false)
        {
            SetPresentacionRef(it, pres);
            it.factorpres = pres?.factor is decimal f && f > 0 ? f : 1m;
            ProcesarFactorpres(it, totalizar);
        }

        /// <summary>
        /// Presentation given by its code (its name among the presentations of the item's article; none: the
        /// unit) with the factor the caller gives (0: the presentation's own factor).
        /// </summary>
        public void SetPresentacion(string presentacionID, decimal factorpres, itart it, bool totalizar = false)
        {
            var pres = string.IsNullOrEmpty(presentacionID) ? null
                : UOW.Repo<presentacion>().Get(p => p.articuloID == it.articuloID && p.nombrepres == presentacionID);
            SetPresentacionRef(it, pres);
            it.presentacion = presentacionID;
            it.factorpres = factorpres > 0 ? factorpres : pres?.factor is decimal f && f > 0 ? f : 1m;
            ProcesarFactorpres(it, totalizar);
        }

        /// <summary>Quantity in the item's presentation; with reset the line starts over from it (no suggested quantity, nothing separated).</summary>
        public void SetCantidadPres(decimal cantidadpres, itart it, bool totalizar = false, bool reset = false)
        {
            it.cantidadpres = cantidadpres;
            if (reset)
            {
                it.cantidadsugerida = null;
                it.separado = false;
            }
            ProcesarCantidadPres(it, totalizar);
        }

        /// <summary>Units from the presented quantity: cantidad = cantidadpres x factorpres.</summary>
        public virtual void ProcesarCantidadPres(itart it, bool totalizar = false)
        {
            if (it.factorpres == 0) it.factorpres = 1m;
            it.cantidad = it.cantidadpres * it.factorpres;
        }

        public virtual void ProcesarFactorpres(itart it, bool totalizar = true)
        {
            if (it.factorpres == 0) it.factorpres = 1m;
            it.cantidad = it.cantidadpres * it.factorpres;
        }

        /// <summary>Presentation of the item: the entity when the item holds it, its id otherwise.</summary>
        protected static void SetPresentacionRef(itart it, presentacion pres)
        {
            var prop = typeof(itart).GetProperty("presentacion");
            if (prop != null && prop.PropertyType.IsAssignableFrom(typeof(presentacion))) prop.SetValue(it, pres);
            EntityMapper.Set(it, "presentacionID", pres?.id);
        }

        public void SetBodegaItem(itart it, string bodegaID)
        {
            it.bodegaID = string.IsNullOrWhiteSpace(bodegaID) ? Documento.bodegaID : bodegaID;
            if (!OmitirPonerInfoStockEnItem) PonerInfoStock(it);
        }

        /// <summary>Stock of the item's article in its warehouse and overall, as of the document date (kept as text on the item).</summary>
        public virtual void PonerInfoStock(itart it)
        {
            if (OC == null || string.IsNullOrEmpty(it.articuloID)) return;
            var fecha = Documento.fecha == default ? DateTime.Today : Documento.fecha;
            EntityMapper.Set(it, "_SaldoBod", InventoryUtility.GetSaldoCant(OC, it.articuloID, it.bodegaID, fecha, documentoExcluirID: Documento.id == 0 ? null : Documento.id));
            EntityMapper.Set(it, "_saldoG", InventoryUtility.GetSaldoCant(OC, it.articuloID, null, fecha, documentoExcluirID: Documento.id == 0 ? null : Documento.id));
        }

        /// <summary>Loads the variant base articles the items refer to.</summary>
        public void CargarVariantes()
        {
            var ids = Itarts.Where(i => i.articulobasevarianteID != 0).Select(i => i.articulobasevarianteID).Distinct().ToList();
            var faltan = ids.Where(id => !ArticulosBaseVariantes.Any(a => a.id == id)).ToList();
            if (!faltan.Any()) return;
            var repo = (IRepository<articulobase>)articulobaseRep ?? UOW.Repo<articulobase>();
            ArticulosBaseVariantes.AddRange(repo.GetQuery().Where(a => faltan.Contains(a.id)).ToList());
        }

        #endregion

        #region Calculation

        /// <summary>
        /// Horizontal calculation of an item after a change of <paramref name="campo"/>; with
        /// totalizar the document totals follow.
        /// </summary>
        public virtual void CalculoHorzItart(itart it, ItartFields campo = ItartFields.Undefined, bool totalizar = false)
        {
            if (it == null) return;
            if (it.factorpres == 0) it.factorpres = 1m;
            it.cantidad = it.cantidadpres * it.factorpres;

            bool preconiva = TipDoc?.preconiva ?? Documento.preconiva;
            decimal factor = FactorRedondVrTotalFacturacion <= 0 ? 1m : FactorRedondVrTotalFacturacion;

            // Net unit price from the list price and the successive discounts.
            decimal pdto = it.pdto;
            decimal pdtoe = it.pdtoe.GetValueOrDefault();
            decimal pdtoTotal = pdtoe != 0 ? (pdto.ToPercent() + (1 - pdto.ToPercent()) * pdtoe.ToPercent()) * 100m : pdto;
            if (campo != ItartFields.vrunit && campo != ItartFields.vrtotal && it.vrprecio != 0)
                it.vrunit = Math.Round(it.vrprecio * (1 - pdtoTotal.ToPercent()), 4);
            it.vrdto = decimal.Round(it.cantidadpres * it.vrprecio * -pdtoTotal.ToPercent(), 0);
            it.vrsubtotal = Math.Round(it.cantidadpres * it.vrprecio, 2);

            // Consumption tax (per unit x units).
            it.vrico = it.cantidad.GetValueOrDefault() * it.vrunit == 0 ? 0m : it.vricouni * it.cantidad.GetValueOrDefault();

            // Line base (VAT excluded).
            decimal gross = MatheUtility.RoundCustom(it.vrunit * it.cantidadpres, Convert.ToInt32(factor), FormulasRedondeo.Redondmult.Codigo);
            decimal vrtotal = preconiva
                ? MatheUtility.RoundCustom((gross - it.vrico) / (1 + it.piva.ToPercent()), RedondearIva ? Convert.ToInt32(factor) : 2,
                    RedondearIva ? FormulasRedondeo.Redondmult.Codigo : FormulasRedondeo.Redondear.Codigo)
                : gross;
            it.vrtotal = vrtotal;
            it.VrNetoTotal = vrtotal;

            // VAT.
            if (it.noiva || it.piva == 0) it.vriva = 0m;
            else if (preconiva) it.vriva = gross - vrtotal - it.vrico;
            else it.vriva = decimal.Round(vrtotal * it.piva.ToPercent(), RedondearIva ? 0 : 2);

            it.vrtotalconiva = it.vrtotal + it.vriva + it.vrico;

            if (totalizar) Totalize();
        }

        private static readonly ConcurrentDictionary<Type, MethodInfo> verticalMethods = new();

        /// <summary>
        /// Recalculates the document totals: the subclass's own vertical calculation
        /// (CalculoVerticalItart) when it has one, else <see cref="CalculoVertical"/>.
        /// </summary>
        protected void Totalize()
        {
            var m = verticalMethods.GetOrAdd(GetType(), t => t.GetMethod("CalculoVerticalItart", BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes));
            if (m != null && m.DeclaringType != typeof(DocumentBuilderItartBase)) m.Invoke(this, null);
            else CalculoVertical();
        }

        /// <summary>
        /// Document totals from the items: subtotal (sum of line bases), discount, VAT, consumption
        /// tax, taxed and exempt bases; total = subtotal + VAT + ICO. A lone payment not made from a
        /// voucher follows the total. Then the payment difference.
        /// </summary>
        public override void CalculoVertical()
        {
            var its = Itarts.ToList();
            Documento.vrsubtotal = its.Sum(i => i.vrtotal);
            Documento.vrdto = its.Sum(i => i.vrdto);
            Documento.vriva = its.Sum(i => i.vriva);
            Documento.vripocon = its.Sum(i => i.vrico);
            Documento.vrgravado = its.Where(i => i.piva != 0).Sum(i => i.vrtotal);
            Documento.vrexcento = its.Where(i => i.piva == 0).Sum(i => i.vrtotal);
            Documento.vrtotal = Documento.vrsubtotal + Documento.vriva + Documento.vripocon;
            if (Itfpagos.Count == 1 && string.IsNullOrEmpty(Itfpagos[0].voucher)) SetVrfpago(Documento.vrtotal, Itfpagos[0], false);
            OnTotalDocChanged();
            CalcularDiferenciaVrfpago();
        }

        /// <summary>
        /// True when the document (or only the given item) meets the promotion condition: the value
        /// (with VAT and ICO) or the units of the items without special price reach the condition's
        /// amount (montovalor when it is a value condition, montocant otherwise), or exceed it when
        /// the condition is not "greater or equal". The total is kept in <paramref name="totales"/>
        /// (condition -> total) for the next conditions.
        /// </summary>
        public bool EsValidaCondicionPromoParaDoc(ERP.Entities.Results.Sales.Promotions.CondicionPromoResult condicion, object totales, itart itunico = null)
        {
            if (condicion == null) return false;
            var cache = totales as System.Collections.IDictionary;
            decimal total;
            if (itunico == null && cache != null && cache.Contains(condicion)) total = Convert.ToDecimal(cache[condicion]);
            else
            {
                var its = (itunico != null ? new List<itart> { itunico } : Itarts.ToList())
                    .Where(i => !(i.especial ?? false) && !(i.noaplicarpromos ?? false)).ToList();
                total = EsMontoValor(condicion) ? its.Sum(i => i.vrtotal + i.vriva + i.vrico) : its.Sum(i => i.cantidad.GetValueOrDefault());
                if (itunico == null && cache != null && !cache.Contains(condicion)) cache.Add(condicion, total);
            }
            decimal umbral = Convert.ToDecimal(EntityMapper.Get(condicion, EsMontoValor(condicion) ? "montovalor" : "montocant") ?? 0m);
            return Convert.ToBoolean(EntityMapper.Get(condicion, "montomayoi") ?? false) ? total >= umbral : total > umbral;
        }

        /// <summary>True when the condition is on value (EsMontoValor, a property or a method of the result).</summary>
        private static bool EsMontoValor(object condicion)
        {
            var t = condicion.GetType();
            var p = t.GetProperty("EsMontoValor");
            if (p != null) return Convert.ToBoolean(p.GetValue(condicion) ?? false);
            var m = t.GetMethod("EsMontoValor", Type.EmptyTypes);
            return m != null && Convert.ToBoolean(m.Invoke(condicion, null) ?? false);
        }

        /// <summary>Consumption tax of an item of a product made by the company: per-unit tax of its article x units.</summary>
        public void CalcularVrImptoIxreTec(itart it)
        {
            if (it?.articulo == null) return;
            it.vribuaicui = Math.Round(it.articulo.vrunitibua * it.cantidad.GetValueOrDefault(), 2);
        }

        #endregion

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
