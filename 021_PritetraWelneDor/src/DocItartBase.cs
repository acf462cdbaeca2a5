/*
 * Builds and saves documents whose article lines (itart) sit beside accounting lines (itcontab)
 * and payment lines (itfpago), on top of DocBuilderBase and its EF Core context OC. Line setters
 * such as SetArticulo, SetFactorpres and SetCantidadPres write one field and then run the matching
 * Procesar step, which recomputes cantidad and, for stock articles, the warehouse and stock
 * balances. A current warehouse ID is reset from the document type and filled lazily from the
 * lines or the document. Saving validates, attaches new lines with fresh ordering, deletes tracked
 * lines left without a document, and hands the document to DocSaveManager.
 */
using ERP.Constants;
using ERP.DAL;
using ERP.Entities;
using Fennetix.Common.Core.Extensions;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Oc = ERP.DAL.Repositories;
using ERP.Core;
using ERP.Core.DatosExtra;

namespace Pritetra.WelneDor
{
    public class DocItartBase : DocBuilderBase
    {
        #region Campos y Poipiedades

        /// <summary>
        /// Backing field for bodegaIDActual; an empty value makes the getter work out a fallback on
        /// its next read.
        /// </summary>
        private string _bodeIDactual;

        /// <summary>
        /// When true, lines being added get a new orden during the AsignarDocA methods; when false,
        /// they keep the orden they already have.
        /// </summary>
        public bool ReasignarOrdenIts { get; set; } = true;

        #endregion

        #region Constructor

        /// <summary>
        /// This constructor does not subscribe Itarts_Changed, unlike the one that takes an
        /// existing documento.
        /// </summary>
        public DocItartBase(Oc.UnitOfWorkEF UoW, Func<Oc.UnitOfWorkEF> delegateCreateUoW, tipodoc tipdoc)
            : base(UoW, delegateCreateUoW, tipdoc)
        {
            SetBodegaIDActual(null);
        }

        public DocItartBase(documento doc, Oc.UnitOfWorkEF UoW, Func<Oc.UnitOfWorkEF> delegateCreateUoW)
            : base(doc, UoW, delegateCreateUoW)
        {
            SetBodegaIDActual(null);
            // Subscribes the Itarts_Changed hook to the context's local itart collection; Dispose
            // and ReAsignarDocumento undo or redo this.
            this.OC.itart.Local.CollectionChanged += Itarts_Changed;
        }



        protected override void Dispose(bool disposing)
        {
            this.OC.itart.Local.CollectionChanged -= Itarts_Changed;
            base.Dispose(disposing);
        }

        #endregion

        #region Propiedades

        /// <summary>
        /// Resolved lazily: if the field is empty, the last line's bodegaID is used; if that is
        /// also empty, the document's bodegaID is used. For example, with no lines and an empty
        /// type default, it returns Documento.bodegaID.
        /// </summary>
        public string bodegaIDActual
        {
            get
            {
                if (string.IsNullOrEmpty(_bodeIDactual))
                {

                    itart it = Itarts.LastOrDefault();
                    if (it != null)
                    {
                        _bodeIDactual = it.bodegaID;
                    }
                    if (string.IsNullOrEmpty(_bodeIDactual))
                    {
                        _bodeIDactual = Documento.bodegaID;
                    }
                }
                return _bodeIDactual;
            }
        }

        /// <summary>
        /// A non-empty argument wins; null or empty resets to the document type's bodegaID, which
        /// may itself be empty and so leave the lazy fallback in bodegaIDActual to fill it in.
        /// </summary>
        public void SetBodegaIDActual(string bodegaID = null)
        {
            if (!string.IsNullOrEmpty(bodegaID))
            {
                _bodeIDactual = bodegaID;
                return;
            }
            _bodeIDactual = TipDoc.bodegaID;
        }

        /// <summary>
        /// Only document types without a warehouse per line (bodegaitem false) have a
        /// document-level warehouse. A new document whose type has a default warehouse and
        /// forbodega set uses the type's bodega; otherwise the first line's bodega is used; in
        /// every other case the result is null.
        /// </summary>
        public bodega BodegaDoc
        {
            get
            {
                if (!TipDoc.bodegaitem)
                {
                    if (OC.Entry(Documento).State == EntityState.Added && !string.IsNullOrEmpty(TipDoc.bodegaID) && TipDoc.forbodega)
                        return TipDoc.bodega;

                    itart it = Itarts.FirstOrDefault();
                    if (it != null)
                        return it.bodega;
                }
                return null;
        }
        }

        /// <summary>
        /// Reads the main-warehouse setting from ParametrosInventario each time the property is
        /// read.
        /// </summary>
        public string InventorySettBodegaPrincipalID => ParametrosInventario.BodegaPrincipalID.Value;

        public bool InventorySettSeparaEvaluExistPorCaja => ParametrosInventario.SeparaEvaluExistPorCaja.Value;

        #region Propiedades para acceder a los items

        /// <summary>
        /// proporciona los items del documento asignado al objeto.
        /// </summary>
        public IEnumerable<itart> Itarts
        {
            // Returns a fresh list copy, so callers can remove lines from Documento.itarts (as
            // Validar does through QuitarItem) while they loop over this result.
            get
            {
                return Documento.itarts.ToList();
            }
        }

        #endregion

        #endregion

        #region Métodos

        /// <summary>
        /// Empty hook that runs on every change to the context's local itart collection; subclasses
        /// override it to react to added or removed lines.
        /// </summary>
        protected virtual void Itarts_Changed(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
        }

        public override void SetDatosPredeterminados()
        {
            base.SetDatosPredeterminados();
            // Once the base defaults are in place, the current warehouse is reset to the document
            // type's default.
            SetBodegaIDActual(null);
        }

        /// <summary>
        /// Numbering starts after the highest existing orden, and the counter advances for every
        /// line, not only the new ones. For example, with lines of orden 1, 2 and 0 where only the
        /// third is Added, max is 2 and the third line gets 2+3 = 5. Only lines in the Added state
        /// are linked to Documento.
        /// </summary>
        public void AsignarDocAItcontabs()
        {
            int orden = 0;
            IEnumerable<itcontab> its = Itcontabs;
            if (its.Any())
            {
                orden = its.Max(i => i.orden);
            }

            foreach (var itc in its)
            {
                orden++;
                if (OC.Entry(itc).State == EntityState.Added)
                {
                    itc.documento = Documento;
                    if (ReasignarOrdenIts)
                    {
                        itc.orden = orden;
                    }
                }
            }
        }

        public void AsignarDocAItems()
        {

            int orden = 0;
            var its = Itarts.ToList();
            orden = its.Any() ? its.Max(i => i.orden) : 0;

            foreach (var it in its)
            {
                orden++;
                if (OC.Entry(it).State == EntityState.Added)
                {
                    it.documento = Documento;
                    if (ReasignarOrdenIts)
                    {
                        it.orden = orden;
                    }
                }
                // Runs for every line, not only new ones: the data area comes from the line's
                // warehouse when it has one, otherwise from the document.
                it.areadatosID = it.bodega != null ? it.bodega.areadatosID : Documento.areadatosID;
            }
        }

        /// <summary>
        /// Same numbering as AsignarDocAItems; every payment line also takes the document's data
        /// area.
        /// </summary>
        public void AsignarDocAItfpagos()
        {
            int orden = 0;
            var its = Itfpagos.ToList();
            orden = its.Any() ? its.Max(i => i.orden) : 0;

            foreach (var it in its)
            {
                orden++;
                if (OC.Entry(it).State == EntityState.Added)
                {
                    it.documento = Documento;
                    if (ReasignarOrdenIts)
                    {
                        it.orden = orden;
                    }
                }
                it.areadatosID = Documento.areadatosID;
            }
        }

        /// <summary>
        /// Validation and line attachment must run before the cleanup loop, because that loop
        /// deletes any tracked line whose documento is still null.
        /// </summary>
        public override bool GuardarDocumento()
        {
            ValidateX();
            var doc = Documento;
            AsignarDocAItcontabs();
            AsignarDocAItems();
            AsignarDocAItfpagos();

            //Eliminar itcontabs, itarts e itfpagos sin documento
            foreach (Microsoft.EntityFrameworkCore.ChangeTracking.EntityEntry entr in OC.ChangeTracker.Entries().Where(t => (t.State == EntityState.Modified || t.State == EntityState.Added)
                && (t.Entity is itcontab || t.Entity is itart || t.Entity is itfpago)).ToList())
            {
                if (entr.Entity is itcontab cont)
                {
                    if (cont.documento == null)
                        entr.State = EntityState.Deleted;
                }
                else if (entr.Entity is itart item)
                {
                    if (item.documento == null)
                        entr.State = EntityState.Deleted;
                }
                else if (entr.Entity is itfpago itf)
                {
                    if (itf.documento == null)
                        entr.State = EntityState.Deleted;
                }
            }

            try
            {
                // When more than one new documento is tracked (except for initial-balance
                // documents), one of the first two is removed: the second if it is not the
                // document being saved, otherwise the first. Only those two are looked at.
                var docs = OC.ChangeTracker.Entries<documento>().Where(t => t.State == EntityState.Added).Select(e => e.Entity).ToList();
                if (docs.Count() > 1 && (InfoClaseDoc.Codigo != ClasesComprobante.SaldosIniciales.Codigo))
                {
                    documento doc1 = docs.ElementAtOrDefault(0);
                    documento doc2 = docs.ElementAtOrDefault(1);
                    if (doc2 != doc)
                    {
                        UoWEF.DocumentoRepo.Remove(doc2);
                    }
                    else
                    {
                        UoWEF.DocumentoRepo.Remove(doc1);
                    }
                }
                // Runs the change scan so that the relationship and state changes made above are
                // seen before the save manager writes.
                OC.ChangeTracker.DetectChanges();

                var _SM = new DocSaveManager(this.UoWEF, doc);

                // After a successful save, EsNuevoDoc is cleared so that a later save of the same
                // object is passed false.
                if (!_SM.SaveDocumentBorreme(this.OC, doc, EsNuevoDoc, TipoConsecNuevoDoc.ConceptoCompr, true))
                    throw new System.ApplicationException("No se pudo grabar el documento");
                else
                    EsNuevoDoc = false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Async counterpart of GuardarDocumento with the same steps in the same order; procesos
        /// and taskCommandParameter are passed on to DocSaveManager.SaveDocumentAsync.
        /// </summary>
        public override async Task<bool> SaveDocumentAsync(List<proceso> procesos = null, ConfiguracionComandoSQL taskCommandParameter = null)
        {
            ValidateX();
            var doc = Documento;
            AsignarDocAItcontabs();
            AsignarDocAItems();
            AsignarDocAItfpagos();

            //Eliminar itcontabs, itarts e itfpagos sin documento
            foreach (Microsoft.EntityFrameworkCore.ChangeTracking.EntityEntry entr in OC.ChangeTracker.Entries().Where(t => (t.State == EntityState.Modified || t.State == EntityState.Added)
                && (t.Entity is itcontab || t.Entity is itart || t.Entity is itfpago)).ToList())
            {
                if (entr.Entity is itcontab cont)
                {
                    if (cont.documento == null)
                        entr.State = EntityState.Deleted;
                }
                else if (entr.Entity is itart item)
                {
                    if (item.documento == null)
                        entr.State = EntityState.Deleted;
                }
                else if (entr.Entity is itfpago itf)
                {
                    if (itf.documento == null)
                        entr.State = EntityState.Deleted;
                }
            }            
            try
            {
                // Same duplicate-document pruning as in GuardarDocumento: if several new documents
                // are tracked, one of the first two is removed, keeping the one being saved.
                var docs = OC.ChangeTracker.Entries<documento>().Where(t => t.State == EntityState.Added).Select(e => e.Entity).ToList();
                if (docs.Count() > 1 && (InfoClaseDoc.Codigo != ClasesComprobante.SaldosIniciales.Codigo))
                {
                    documento doc1 = docs.ElementAtOrDefault(0);
                    documento doc2 = docs.ElementAtOrDefault(1);
                    if (doc2 != doc)
                    {
                        UoWEF.DocumentoRepo.Remove(doc2);
                    }
                    else
                    {
                        UoWEF.DocumentoRepo.Remove(doc1);
                    }
                }
                OC.ChangeTracker.DetectChanges();

                var _SM = new DocSaveManager(this.UoWEF, doc);

                if (!await _SM.SaveDocumentAsync(EsNuevoDoc, TipoConsecNuevoDoc.ConceptoCompr, true, procesos: procesos, taskCommandParameter: taskCommandParameter))
                    throw new System.ApplicationException("No se pudo grabar el documento");
                else
                    EsNuevoDoc = false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        #region Validaciones

        /// <summary>
        /// Runs validation with side effects: it stamps warehouses, sets the sync flag, and removes
        /// lines that have no article before it checks VAT rates.
        /// </summary>
        public virtual bool Validar()
        {
            // On types without a warehouse per line, every line is forced to the current
            // warehouse.
            if (!TipDoc.bodegaitem && !string.IsNullOrEmpty(bodegaIDActual))
            {
                foreach (var it in Itarts)
                {
                    it.bodegaID = bodegaIDActual;
                }
            }

            // The document is marked as synchronized only when the app is not an independent cash
            // register, AppComunicaPrisaLix is off, and the document is not an order (Pedido).
            if (!ERPApplication.Current.EsCajaIndependiente && !VariablesGlobales.AppComunicaPrisaLix
                && InfoClaseDoc.Codigo != ClasesComprobante.Pedido.Codigo)
            {
                Documento.sincronizado = true;
            }

            // Se quitan los items sin artículo para no guardarlos en NULL.
            foreach (var it in Itarts.Where(it => string.IsNullOrEmpty(it.articuloID)).ToList())
            {
                // Removal goes through the virtual QuitarItem, which does nothing in this class,
                // so a subclass decides how a line is removed.
                QuitarItem(it);
            }

            // Document classes for transfers and inter-area supply are exempt from the missing-VAT
            // check.
            string[] clasesDocSinTarifaIva = {
                                               ClasesComprobante.TrasladoEntreBodegas.Codigo
                                               , ClasesComprobante.SolicitudDeTrasladoDeInventario.Codigo
                                               , ClasesComprobante.AbastecimientoInterad.Codigo
                                               , ClasesComprobante.DevolAbastecimientoInterad.Codigo
                                               };

            // Only Normal lines whose article type is not the non-inventory type count; such a
            // line with no tarivaID blocks the save.
            var itartsSinTarifaIva = Itarts.Where(t => t.tarivaID == null && t.tipoit == (int)TipItart.Normal
            && t.articulo.tipo != ERP.Constants.TiposArticulo.ArticuloNoinventariable.Codigo).ToList();
            if (itartsSinTarifaIva.Any() && !clasesDocSinTarifaIva.Contains(TipDoc.clasedoc))
            {
                string descripcion = string.Empty;
                foreach (var x in itartsSinTarifaIva)
                {
                    // Builds one text line per article, for example IDs A1 and B2 give
                    // "\r\nArtículo: A1\r\nArtículo: B2".
                    descripcion = descripcion + "\r\n" + string.Format("Artículo: {0}", x.articuloID);
                }
                throw new System.ApplicationException($"Error de validación. Se encontró que por errores en caída de la conexión hay items de la factura sin tarifa de iva. Artículos que se deben eliminar y volver a agregar. {descripcion}");
            }
            return true;
        }
        #endregion

        public virtual void QuitarItem(itart it)
        {
        }

        #region Interaccion de Manejo de Documentos con el programador

        /// <summary>
        /// Removing the handler before adding it again keeps Itarts_Changed from being subscribed
        /// twice when a document is reassigned.
        /// </summary>
        public override void ReAsignarDocumento(documento doc)
        {
            base.ReAsignarDocumento(doc);
            OC.itart.Local.CollectionChanged -= Itarts_Changed;
            OC.itart.Local.CollectionChanged += Itarts_Changed;
        }

        //documento
        public void setFechaEntrega(DateTime fechaentrega)
        {
            Documento.fechaentrega = fechaentrega;
            // Changing the delivery date triggers a recalculation of the due dates through
            // RecalcularFechaVencimientoTodo.
            RecalcularFechaVencimientoTodo();
        }

        #region para items

        public void SetArticulo(articulo art, itart it, bool editando = false)
        {
            it.articulo = art;
            ProcesarArticulo(it, editando);
        }

        /// <summary>
        /// When the line is new (Editando false), only cantidad is recomputed. When editing, the
        /// article and its presentaciones are reloaded from the database and the default
        /// presentation sets the line's presentation and factor. Lines whose article type is
        /// Articulo then get the current warehouse and stock figures. Any failure is wrapped in an
        /// ApplicationException that keeps the original error as its inner exception.
        /// </summary>
        public virtual void ProcesarArticulo(itart it, bool Editando = false)
        {
            articulo art = it.articulo;
            if (art != null)
            {
                try
                {
                    if (Editando == false)
                    {
                        CalcularCantReal(it);
                    }
                    else
                    {

                        OC.Entry(art).Reload();
                        OC.Entry(art).Collection(t => t.presentaciones).Load();

                        var present = art.presentaciones.Where(pres => pres.predet).FirstOrDefault();
                        SetPresentacion(PresentacionRepositoryEF.ObtenerPresentacionItem(art, present), it, Editando);
                        SetFactorpres(PresentacionRepositoryEF.ObtenerFactorPresentacion(present), it, Editando);
                    }
                    if (new string[] { TiposArticulo.Articulo.Codigo }.Contains(art.tipo))
                    {
                        SetBodegaItem(it, bodegaIDActual);

                        PonerInfoStock(it);
                    }
                }
                catch (System.Exception ex)
                {
                    throw new System.ApplicationException("Error procesando artículo", ex);
                }
            }
            else
            {
                // With no article, the factor and the presentation quantity are both set to 0, so
                // cantidad also becomes 0.
                SetFactorpres(Convert.ToInt32(0m), it, Editando);
                SetCantidadPres(0, it, Editando);
            }
        }

        public void SetFactorpres(int factor, itart it, bool editando = false)
        {
            it.factorpres = factor;
            ProcesarFactorpres(it);
        }

        public void ProcesarFactorpres(itart it)
        {
            CalcularCantReal(it);
        }

        public void SetCantidadPres(decimal cant, itart it, bool editando = false)
        {
            it.cantidadpres = cant;
            ProcesarCantidadPres(it, editando);
        }

        public virtual void ProcesarCantidadPres(itart it, bool editando = false)
        {
            CalcularCantReal(it);
        }

        void CalcularCantReal(itart it)
        {
            // Converts presentation units to base units: 3 boxes with factorpres 12 give cantidad
            // 36.
            it.cantidad = it.cantidadpres * it.factorpres;

        }

        /// <summary>
        /// Resolves the presentation name for the line's article and sets it, then sets the factor,
        /// which in turn recomputes cantidad.
        /// </summary>
        public void SetPresentacion(presentacion presenta, itart it, bool editando = false)
        {
            SetPresentacion(PresentacionRepositoryEF.ObtenerPresentacionItem(it.articulo, presenta), it, editando);
            SetFactorpres(PresentacionRepositoryEF.ObtenerFactorPresentacion(presenta), it, editando);
        }

        public void SetPresentacion(string present, itart it, bool editando = false)
        {
            it.presentacion = present;
            ProcesarPresentacion(it, editando);
        }

        /// <summary>
        /// Empty step that SetPresentacion calls after storing the presentation name.
        /// </summary>
        public void ProcesarPresentacion(itart it, bool editando = false)
        {
        }

        public void PonerInfoStock(itart it)
        {
            var item = it.articulo;
            if (item == null)
                return;

            // The cutoff date for both balance lookups comes from this context call.
            var fecha = OC.GetDateTimeWithElapsedTime(-1).FechaUltimoDia();
            var Gral = ERP.Core.InventoryUtility.GetSaldoCant(OC, item.codigo, null, fecha, Documento.areadatosID.ToString(), true);
            // The balance for the whole data area is shown in presentation units: 36 base units
            // with factorpres 12 give 3.
            it._saldoG = Gral / it.factorpres;

            string bodegaID = null;
            // The line's own warehouse is used when the type has a warehouse per line or the
            // document is an inventory exit; otherwise the current warehouse is used.
            if (TipDoc.bodegaitem || TipDoc.clasedoc == ClasesComprobante.SalidaDeInventarios.Codigo)
            {
                bodegaID = it.bodegaID;
            }
            else
            {
                bodegaID = bodegaIDActual;
            }
            if (!string.IsNullOrEmpty(bodegaID))
            {
                var saldoBodega = ERP.Core.InventoryUtility.GetSaldoCant(OC, item.codigo, bodegaID, fecha, null, true);
                it._SaldoBod = saldoBodega / it.factorpres;
            }
            else
            {
                // With no warehouse to query, the warehouse balance is shown as 0.
                it._SaldoBod = 0;
            }
        }

        #endregion

        #endregion
        #endregion
    }
}
