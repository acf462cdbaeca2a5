/*
 * Writes audit rows into the logtransac table for operations on documents, terceros, articles,
 * document types, periods, WMS integration and Excel operations. Most public Registrar methods
 * only choose a TipoOperacionLog code and forward to a private writer for that subject, which
 * issues a parameterized INSERT through EF Core's ExecuteSqlRaw. The document writers run on the
 * caller's unit of work and let exceptions reach the caller. The other writers get a fresh unit of
 * work from a factory delegate, dispose it afterwards and discard any exception. For creation
 * codes, the user and timestamp are read back from the created row. GetLogDocumento instead builds
 * an unsaved logtransac entity and returns it.
 */
using System;
using System.Linq;
using Fennetix.Common.Data.Core;
using ERP.Constants;
using ERP.Entities;
using Microsoft.EntityFrameworkCore;
using ERP.Core;
using ERP.DAL.Core;

namespace Pritetra.WelneDor
{
    /// <summary>
    /// Stateless static helper: every member shown is static, so calls share no state except the
    /// database reached through the unit of work each one receives or creates.
    /// </summary>
    public class LogTran
    {
        /// <summary>
        /// Opening HTML markup with inline CSS (page padding, grey text, a shaded #main-content
        /// block). MessageTileEnd closes the body and html elements that this string leaves open.
        /// </summary>
        private const string MessageTile = "<!doctype html><html lang=\"es\"><head><meta charset=\"UTF-8\"><title>Document</title><style>body{background: #fff;font-size:14px;font-family: 'Segoe UI';color:gray;padding: 40px;}body h1{	font-size:20px;font-weight: bold;}body h2{font-size: 14px;font-weight: 700;} #main-content{padding: 1em;background-color:  #F5F5F5; background-size: 100% 1.2em;} .content-text{padding: 1em;} .text-title{font-weight: 600;} </style></head><body>";
        private const string MessageTileEnd = "</body></html>";
        /// <summary>
        /// Section heading texts, kept as constants next to the HTML fragments above.
        /// </summary>
        private const string SeccionLogtran = "Log de transacciones";
        private const string SeccionFlujoCEDI = "Flujo de control CEDI";

        public static object GetLogHTML(ERPContext UoW, string tipo, string numero)
        {
            return null;
        }

        #region documento

        /// <summary>
        /// Core document writer. It appends the application version to observa, then inserts one of
        /// several row shapes depending on whether the operation is a creation, whether tipodoc is
        /// present, and whether LlaveMaestra is given. It uses the caller's unit of work and does
        /// not dispose it, unlike the delegate-based writers further down.
        /// </summary>
        private static void RegistrarLog(ERP.DAL.Repositories.UnitOfWorkEF UoW, int documentoID, string tipodoc, string numerodoc, DateTime? fechadoc, string codOper, object LlaveMaestra = null, string observa = null)
        {
            // Checked before any database access, so a null unit of work fails with an
            // ArgumentNullException and never with a null dereference on DC.
            if (UoW == null) { throw new ArgumentNullException("UoW"); }
            var db = UoW.DC;

            try
            {
                // Example: CurrentAppVersion "2.1" with observa "ajuste" yields "ajuste Versión:
                // 2.1". With no version and a null observa, the result is the empty string. With
                // no version and observa "ajuste", the result is "ajuste " with a trailing space.
                string VersionInfo = db.CurrentAppVersion == null ? "" : "Versión: " + db.CurrentAppVersion;
                if (string.IsNullOrEmpty(observa))
                {
                    observa = VersionInfo;
                }
                else
                {
                    observa = observa + " " + VersionInfo;
                }

                // Creation rows take their user and operation time from the stored document, not
                // from the current session or clock, so the entry matches when and by whom the
                // document was actually created.
                if (codOper == TipoOperacionLog.Creacion.Codigo)
                {
                    // Projects only logfecreo and logusucreo, so only those two columns are read
                    // from the documento row.
                    var d = ((ERPContext)db).documento.Where(d => d.id == documentoID).Select(d => new { d.logfecreo, d.logusucreo }).FirstOrDefault();
                    // If no document has this id, nothing is written for a creation and the method
                    // returns quietly.
                    if (d == null) { return; }
                    // Three creation shapes. With a document type, the row stores tipo, numero and
                    // fechadoc. Otherwise, with LlaveMaestra, it stores one key column. Otherwise
                    // it stores tipo and numero without fechadoc.
                    if (!string.IsNullOrEmpty(tipodoc))
                    {
                        ((ERPContext)db).Database.ExecuteSqlRaw("insert into logtransac(usuario, fechaoper, tipooper, tipo, numero, fechadoc, logpcname, observa) values ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7})"
                            , d.logusucreo, d.logfecreo, codOper, tipodoc, numerodoc, fechadoc, OSUtil.GetComputerName(), observa);
                    }
                    else if (LlaveMaestra != null)
                    {
                        ((ERPContext)db).Database.ExecuteSqlRaw("INSERT INTO logtransac (usuario, fechaoper, tipooper, " + LlaveMaestra.GetType().GetProperties()[0].Name.ToLower() + ", logpcname, observa) VALUES ({0}, {1}, {2}, {3}, {4}, {5})"
                            , d.logusucreo, d.logfecreo, codOper, LlaveMaestra.GetType().GetProperties()[0].GetValue(LlaveMaestra, null).ToString(), OSUtil.GetComputerName(), observa);
                    }
                    else
                    {
                        ((ERPContext)db).Database.ExecuteSqlRaw("INSERT INTO logtransac(usuario, fechaoper, tipooper, tipo, numero, logpcname, observa) VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6})"
                            , d.logusucreo, d.logfecreo, codOper, tipodoc, numerodoc, OSUtil.GetComputerName(), observa);
                    }

                }
                else
                {
                    // Non-creation branch. No usuario or fechaoper values are supplied here, and
                    // documentoID is not read at all.
                    var tipo = tipodoc;
                    var numero = numerodoc;
                    var fecha = (fechadoc.HasValue ? fechadoc : (DateTime?)null);

                    // With a document type, the row stores tipo, numero and fechadoc. Otherwise
                    // the LlaveMaestra branch builds the column name from the first property of
                    // the key object, lowercased. Example: new { terceroID = "900" } writes "900"
                    // into column terceroid.
                    if (!string.IsNullOrEmpty(tipodoc))
                    {
                        ((ERPContext)db).Database.ExecuteSqlRaw("insert into logtransac(tipooper, tipo, numero, fechadoc, logpcname, observa) values ({0}, {1}, {2}, {3}, {4}, {5})"
                            , codOper, tipo, numero, fecha, OSUtil.GetComputerName(), observa);
                    }
                    else
                    {
                        ((ERPContext)db).Database.ExecuteSqlRaw("INSERT INTO logtransac(tipooper, " + LlaveMaestra.GetType().GetProperties()[0].Name.ToLower() + ", logpcname, observa) VALUES ({0}, {1}, {2}, {3})"
                            , codOper, LlaveMaestra.GetType().GetProperties()[0].GetValue(LlaveMaestra, null).ToString(), OSUtil.GetComputerName(), observa);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Convenience overload that unpacks id, tipo, numero and fecha from the entity. Every
        /// document Registrar method below goes through it.
        /// </summary>
        private static void RegistrarLog(ERP.DAL.Repositories.UnitOfWorkEF UoW, ERP.Entities.documento doc, string codOper, object LlaveMaestra = null, string observa = null)
        {
            // Rejects a null document before delegating, because the unpacking on the next line
            // dereferences doc.
            if (doc == null) { throw new ArgumentNullException("doc", "No se especificó el parametro"); }
            RegistrarLog(UoW, doc.id, doc.tipo, doc.numero, doc.fecha, codOper, LlaveMaestra, observa);
        }

        /// <summary>
        /// Builds a logtransac entity in memory without saving it. The caller decides when to add
        /// and persist it. Unlike RegistrarLog, it always fills usuario, from the current
        /// application user.
        /// </summary>
        public static logtransac GetLogDocumento(ERP.Entities.documento doc, string codOper, object LlaveMaestra = null, string observa = null)
        {
            Version version = null;

            string versionmsg = "";
            if (version != null)
            {
                versionmsg = $"versión: {version.Major.ToString()}.{version.Minor}.{version.Revision}";
            }

            // Same merge rule as in RegistrarLog: an empty observa takes versionmsg as is,
            // otherwise the two are joined with a single space.
            if (string.IsNullOrEmpty(observa))
            {
                observa = versionmsg;
            }
            else
            {
                observa = observa + " " + versionmsg;
            }

            var log = new logtransac();
            log.usuario = ERPApplication.Current.CurrentUser;
            log.tipooper = codOper;
            // Null-conditional reads let a null doc produce null tipo, numero and fechadoc for
            // non-creation codes.
            log.tipo = doc?.tipo;
            log.numero = doc?.numero;
            log.fechadoc = doc?.fecha;
            // For the creation code, doc must be non-null and logfecreo must have a value, since
            // .Value is read directly. Any other code stamps the local DateTime.Now.
            log.fechaoper = codOper == TipoOperacionLog.Creacion.Codigo ? doc.logfecreo.Value : DateTime.Now;
            log.logpcname = OSUtil.GetComputerName();
            log.observa = observa;

            return log;
        }

        /// <summary>
        /// The wrappers from here to the end of the region each pin one TipoOperacionLog code and
        /// pass no LlaveMaestra. Only some of them forward an observa text.
        /// </summary>
        public static void RegistrarProceso(ERP.DAL.Repositories.UnitOfWorkEF UoW, ERP.Entities.documento doc)
        {
            RegistrarLog(UoW, doc, TipoOperacionLog.Proceso.Codigo, null, null);
        }

        public static void RegistrarCreacion(ERP.DAL.Repositories.UnitOfWorkEF UoW, ERP.Entities.documento doc)
        {
            RegistrarLog(UoW, doc, TipoOperacionLog.Creacion.Codigo, null, null);
        }

        public static void RegistrarModificacion(ERP.DAL.Repositories.UnitOfWorkEF UoW, ERP.Entities.documento doc)
        {
            RegistrarLog(UoW, doc, TipoOperacionLog.Modificacion.Codigo, null, null);
        }

        /// <summary>
        /// Forwards the caller's observa, so the reclassification details end up in the row next to
        /// the version text.
        /// </summary>
        public static void RegistrarReclasificacionMovimiento(ERP.DAL.Repositories.UnitOfWorkEF UoW, ERP.Entities.documento doc, string observa = null)
        {
            RegistrarLog(UoW, doc, TipoOperacionLog.ReclasificacionEnMovimientos.Codigo, null, observa);
        }

        public static void RegistrarEliminacion(ERP.DAL.Repositories.UnitOfWorkEF UoW, ERP.Entities.documento doc)
        {
            RegistrarLog(UoW, doc, TipoOperacionLog.Eliminacion.Codigo, null, null);
        }

        public static void RegistrarDuplicarDocumento(ERP.DAL.Repositories.UnitOfWorkEF UoW, ERP.Entities.documento doc, string observa = null)
        {
            RegistrarLog(UoW, doc, TipoOperacionLog.DuplicarDocumento.Codigo, null, observa);
        }

        public static void RegistrarRenumerarDocumento(ERP.DAL.Repositories.UnitOfWorkEF UoW, ERP.Entities.documento doc, string observa = null)
        {
            RegistrarLog(UoW, doc, TipoOperacionLog.RenumerarDocumento.Codigo, null, observa);
        }

        /// <summary>
        /// A single flag chooses the code: true logs an annulment and carries observa, false logs a
        /// reversal of the annulment without any note.
        /// </summary>
        public static void RegistrarAnulacion(ERP.DAL.Repositories.UnitOfWorkEF UoW, ERP.Entities.documento doc, bool anulacion, string observa = null)
        {
            if (anulacion)
            {
                RegistrarAnulacionInternal(UoW, doc, observa);
            }
            else
            {
                RegistrarDesAnulacionInternal(UoW, doc);
            }
        }

        private static void RegistrarAnulacionInternal(ERP.DAL.Repositories.UnitOfWorkEF UoW, ERP.Entities.documento doc, string observa = null)
        {
            RegistrarLog(UoW, doc, TipoOperacionLog.Anulacion.Codigo, null, observa);
        }

        private static void RegistrarDesAnulacionInternal(ERP.DAL.Repositories.UnitOfWorkEF UoW, ERP.Entities.documento doc)
        {
            RegistrarLog(UoW, doc, TipoOperacionLog.Desanulacion.Codigo, null, null);
        }

        public static void RegistrarReContabilizacion(ERP.DAL.Repositories.UnitOfWorkEF UoW, ERP.Entities.documento doc)
        {
            RegistrarLog(UoW, doc, TipoOperacionLog.Recontabilizacion.Codigo, null, null);
        }

        public static void RegistrarImputacionEliminada(ERP.DAL.Repositories.UnitOfWorkEF UoW, ERP.Entities.documento doc)
        {
            RegistrarLog(UoW, doc, TipoOperacionLog.EliminacionContabilizacion.Codigo, null, null);
        }

        public static void RegistrarEliminacionRegistroInventario(ERP.DAL.Repositories.UnitOfWorkEF UoW, ERP.Entities.documento doc)
        {
            RegistrarLog(UoW, doc, TipoOperacionLog.EliminacionRegistroInventario.Codigo, null, null);
        }

        public static void RegistrarCambioFecha(ERP.DAL.Repositories.UnitOfWorkEF UoW, ERP.Entities.documento doc, string observa = null)
        {
            RegistrarLog(UoW, doc, TipoOperacionLog.CambioFecha.Codigo, null, observa);
        }

        /// <summary>
        /// The flag picks the Revisado or NoRevisado code, so both marking and unmarking a review
        /// leave an entry.
        /// </summary>
        public static void RegistrarRevisado(ERP.DAL.Repositories.UnitOfWorkEF UoW, ERP.Entities.documento doc, bool revisado)
        {
            if (revisado)
            {
                RegistrarLog(UoW, doc, TipoOperacionLog.Revisado.Codigo, null, null);
            }
            else
            {
                RegistrarLog(UoW, doc, TipoOperacionLog.NoRevisado.Codigo, null, null);
            }
        }

        /// <summary>
        /// Takes the document fields one by one instead of an entity and calls the id-based
        /// overload directly. When revisado is false, nothing is written at all. documentoID is
        /// only read by the creation branch, so this row stores tipodoc, numerodoc and fechadoc.
        /// </summary>
        public static void RegistrarConfirmadoCentroMovilidad(ERP.DAL.Repositories.UnitOfWorkEF UoW, int documentoID, string tipodoc, string numerodoc, DateTime fechadoc, bool revisado)
        {
            if (revisado)
            {
                RegistrarLog(UoW, documentoID, tipodoc, numerodoc, fechadoc, TipoOperacionLog.ConfirmadoCentroMovilidad.Codigo, null, null);
            }
        }

        /// <summary>
        /// Commercial approval toggle: true logs AprobaComercial, false logs DesAprobaComercial.
        /// </summary>
        public static void RegistrarAprobaComer(ERP.DAL.Repositories.UnitOfWorkEF UoW, ERP.Entities.documento doc, bool aprobado)
        {
            if (aprobado)
            {
                RegistrarAprobaComerInternal(UoW, doc);
            }
            else
            {
                RegistrarDesaprobaComerInternal(UoW, doc);
            }
        }

        private static void RegistrarAprobaComerInternal(ERP.DAL.Repositories.UnitOfWorkEF UoW, ERP.Entities.documento doc)
        {
            RegistrarLog(UoW, doc, TipoOperacionLog.AprobaComercial.Codigo, null, null);
        }

        private static void RegistrarDesaprobaComerInternal(ERP.DAL.Repositories.UnitOfWorkEF UoW, ERP.Entities.documento doc)
        {
            RegistrarLog(UoW, doc, TipoOperacionLog.DesAprobaComercial.Codigo, null, null);
        }

        /// <summary>
        /// Credit approval toggle with the same pattern: true logs AprobaCartera, false logs
        /// DesAprobaCartera.
        /// </summary>
        public static void RegistrarAprobaCartera(ERP.DAL.Repositories.UnitOfWorkEF UoW, ERP.Entities.documento doc, bool aprobado)
        {
            if (aprobado)
            {
                RegistrarAprobaCarteInternal(UoW, doc);
            }
            else
            {
                RegistrarDesaAprobaCarteInternal(UoW, doc);
            }
        }
        private static void RegistrarAprobaCarteInternal(ERP.DAL.Repositories.UnitOfWorkEF UoW, ERP.Entities.documento doc)
        {
            RegistrarLog(UoW, doc, TipoOperacionLog.AprobaCartera.Codigo, null, null);
        }

        private static void RegistrarDesaAprobaCarteInternal(ERP.DAL.Repositories.UnitOfWorkEF UoW, ERP.Entities.documento doc)
        {
            RegistrarLog(UoW, doc, TipoOperacionLog.DesAprobaCartera.Codigo, null, null);
        }

        /// <summary>
        /// The Observ text passes through unchanged into observa, followed by the version suffix
        /// that RegistrarLog appends.
        /// </summary>
        public static void RegistrarRenumeracionExternaDocumento(ERP.DAL.Repositories.UnitOfWorkEF UoW, ERP.Entities.documento doc, string Observ)
        {
            RegistrarLog(UoW, doc, TipoOperacionLog.RenumeracionExternaDocumento.Codigo, null, Observ);
        }

        public static void RegistrarCambioVendedor(ERP.DAL.Repositories.UnitOfWorkEF UoW, ERP.Entities.documento doc, string Observ)
        {
            RegistrarLog(UoW, doc, TipoOperacionLog.CambioVendedorDocumento.Codigo, null, Observ);
        }

        public static void RegistrarcambioCcostos(ERP.DAL.Repositories.UnitOfWorkEF UoW, ERP.Entities.documento doc, string Observ)
        {
            RegistrarLog(UoW, doc, TipoOperacionLog.CambioCcostosDocumento.Codigo, null, Observ);
        }

        public static void RegistrarCambioBodega(ERP.DAL.Repositories.UnitOfWorkEF UoW, ERP.Entities.documento doc, string Observ)
        {
            RegistrarLog(UoW, doc, TipoOperacionLog.CambioBodegaDocumento.Codigo, null, Observ);
        }

        public static void RegistrarRecalculoCantidadTraslado(ERP.DAL.Repositories.UnitOfWorkEF UoW, ERP.Entities.documento doc, string Observ)
        {
            RegistrarLog(UoW, doc, TipoOperacionLog.RecalcularCantidadesTraslado.Codigo, null, Observ);
        }

        public static void RegistrarEliminacionDocRela(ERP.DAL.Repositories.UnitOfWorkEF UoW, ERP.Entities.documento doc, string Observ)
        {
            RegistrarLog(UoW, doc, TipoOperacionLog.EliminacionDocRela.Codigo, null, Observ);
        }

        /// <summary>
        /// Records a CEDI invoicing error against the document. The Observ text is the only place
        /// the error detail is stored.
        /// </summary>
        public static void RegistrarErrorFacturarCEDI(ERP.DAL.Repositories.UnitOfWorkEF UoW, ERP.Entities.documento doc, string Observ)
        {
            RegistrarLog(UoW, doc, TipoOperacionLog.ErrorFacturarCEDI.Codigo, null, Observ);
        }

        /// <summary>
        /// Logs an electronic invoice emission for the document. Any detail the caller has goes in
        /// Observ.
        /// </summary>
        public static void RegistrarEmisionFacturaElectronica(ERP.DAL.Repositories.UnitOfWorkEF UoW, ERP.Entities.documento doc, string Observ)
        {
            RegistrarLog(UoW, doc, TipoOperacionLog.EmisionFacturaElectronica.Codigo, null, Observ);
        }

        #endregion documento

        #region tercero

        /// <summary>
        /// Opens its own unit of work from the factory and disposes both it and its context when
        /// done, so each call is independent of the caller's context. pcname arrives as a parameter
        /// here, while the article and tipodoc writers compute it themselves.
        /// </summary>
        private static void RegistrarLogTercero(Func<ERP.DAL.Repositories.UnitOfWorkEF> delegateCreateUoW, string terceID, string codOper, string pcname, string observa = null)
        {
            using (var UoW = delegateCreateUoW.Invoke())
            using (var db = UoW.DC)
            {
                try
                {
                    // Creation rows copy creadopor and fcreo from the tercero row and store no
                    // observa. Other codes store observa but no user or date.
                    if (codOper == TipoOperacionLog.CreaTercero.Codigo)
                    {
                        // SingleOrDefault expects at most one tercero per id. If no row matches, c
                        // is null, dereferencing it throws, and the catch below discards the
                        // exception, so no entry is written.
                        var c = ((ERPContext)db).tercero.Where(t => t.id == terceID).Select(t => new { t.fcreo, t.creadopor }).SingleOrDefault();
                        ((ERPContext)db).Database.ExecuteSqlRaw("INSERT INTO logtransac(usuario, fechaoper, tipooper, terceroID, logpcname) VALUES ({0}, {1}, {2}, {3}, {4} )"
                            , c.creadopor, c.fcreo, codOper, terceID, pcname);
                    }
                    else
                    {
                        ((ERPContext)db).Database.ExecuteSqlRaw("INSERT INTO logtransac(tipooper, terceroID, logpcname, observa) values ({0}, {1}, {2}, {3})"
                            , codOper, terceID, pcname, observa);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// These four wrappers pass the local computer name as pcname and pick the matching tercero
        /// code. Only the reclassification wrapper forwards observa.
        /// </summary>
        public static void RegistrarCreaTercero(Func<ERP.DAL.Repositories.UnitOfWorkEF> delegateCreateUoW, string terceroID)
        {
            RegistrarLogTercero(delegateCreateUoW, terceroID, TipoOperacionLog.CreaTercero.Codigo, OSUtil.GetComputerName());
        }

        public static void RegistrarModiTercero(Func<ERP.DAL.Repositories.UnitOfWorkEF> delegateCreateUoW, string terceroID)
        {
            RegistrarLogTercero(delegateCreateUoW, terceroID, TipoOperacionLog.ModiTercero.Codigo, OSUtil.GetComputerName());
        }

        public static void RegistrarElimTercero(Func<ERP.DAL.Repositories.UnitOfWorkEF> delegateCreateUoW, string terceroID)
        {
            RegistrarLogTercero(delegateCreateUoW, terceroID, TipoOperacionLog.EliminaTercero.Codigo, OSUtil.GetComputerName());
        }

        public static void RegistrarReclasificacionTercero(Func<ERP.DAL.Repositories.UnitOfWorkEF> delegateCreateUoW, string terceroID, string observa = null)
        {
            RegistrarLogTercero(delegateCreateUoW, terceroID, TipoOperacionLog.ReclasificacionTercero.Codigo, OSUtil.GetComputerName(), observa);
        }

        #endregion tercero

        #region articulo

        /// <summary>
        /// Same structure as the tercero writer, but articles are matched by codigo and the key
        /// goes into the articuloID column.
        /// </summary>
        private static void RegistrarLogArticulo(Func<ERP.DAL.Repositories.UnitOfWorkEF> delegateCreateUoW, string artID, string codOper, string observa = null)
        {
            using (var UoW = delegateCreateUoW.Invoke())
            using (var db = UoW.DC)
            {
                try
                {
                    // A creation copies creadopor and fcreo from the article row. Any other code
                    // writes just tipooper, articuloID, machine name and observa.
                    if (codOper == TipoOperacionLog.Creaarticulo.Codigo)
                    {
                        var c = ((ERPContext)db).articulo.Where(a => a.codigo == artID).Select(a => new { a.fcreo, a.creadopor }).SingleOrDefault();
                        ((ERPContext)db).Database.ExecuteSqlRaw("INSERT INTO logtransac(usuario, fechaoper, tipooper, articuloID, logpcname) VALUES ({0}, {1}, {2}, {3}, {4} )"
                            , c.creadopor, c.fcreo, codOper, artID, OSUtil.GetComputerName());
                    }
                    else
                    {
                        ((ERPContext)db).Database.ExecuteSqlRaw("INSERT INTO logtransac(tipooper, articuloID, logpcname, observa) values ({0}, {1}, {2}, {3})"
                            , codOper, artID, OSUtil.GetComputerName(), observa);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Each article wrapper maps to one code. Only RegistrarReclasificacionArticulo accepts
        /// observa; the others write it as null.
        /// </summary>
        public static void RegistrarCreaArticulo(Func<ERP.DAL.Repositories.UnitOfWorkEF> delegateCreateUoW, string artID)
        {
            RegistrarLogArticulo(delegateCreateUoW, artID, TipoOperacionLog.Creaarticulo.Codigo);
        }

        public static void RegistrarModiArticulo(Func<ERP.DAL.Repositories.UnitOfWorkEF> delegateCreateUoW, string artID)
        {
            RegistrarLogArticulo(delegateCreateUoW, artID, TipoOperacionLog.ModiArticulo.Codigo);
        }

        public static void RegistrarElimArticulo(Func<ERP.DAL.Repositories.UnitOfWorkEF> delegateCreateUoW, string artID)
        {
            RegistrarLogArticulo(delegateCreateUoW, artID, TipoOperacionLog.EliminaArticulo.Codigo);
        }

        public static void RegistrarReclasificacionArticulo(Func<ERP.DAL.Repositories.UnitOfWorkEF> delegateCreateUoW, string artID, string observa = null)
        {
            RegistrarLogArticulo(delegateCreateUoW, artID, TipoOperacionLog.ReclasificacionArticulo.Codigo, observa);
        }
        #endregion articulo

        #region tipodoc

        /// <summary>
        /// Same pattern for document types, matched by codigo. The type code is stored in the tipo
        /// column, which document rows also use.
        /// </summary>
        private static void RegistrarLogTipoDoc(Func<ERP.DAL.Repositories.UnitOfWorkEF> delegateCreateUoW, string tipodocID, string codOper, string observa = null)
        {
            using (var UoW = delegateCreateUoW.Invoke())
            using (var db = UoW.DC)
            {
                try
                {
                    // Unlike the tercero and article creation rows, the tipodoc creation row also
                    // stores observa, although the public creation wrapper never passes one.
                    if (codOper == TipoOperacionLog.CreaTipodoc.Codigo)
                    {
                        var c = ((ERPContext)db).tipodoc.Where(a => a.codigo == tipodocID).Select(a => new { a.fcreo, a.creadopor }).SingleOrDefault();
                        ((ERPContext)db).Database.ExecuteSqlRaw("INSERT INTO logtransac(usuario, fechaoper, tipooper, tipo, logpcname, observa) VALUES ({0}, {1}, {2}, {3}, {4}, {5} )"
                            , c.creadopor, c.fcreo, codOper, tipodocID, OSUtil.GetComputerName(), observa);
                    }
                    else
                    {
                        ((ERPContext)db).Database.ExecuteSqlRaw("INSERT INTO logtransac(tipooper, tipo, logpcname, observa) values ({0}, {1}, {2}, {3})"
                            , codOper, tipodocID, OSUtil.GetComputerName(), observa);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        public static void RegistrarCreaTipoDoc(Func<ERP.DAL.Repositories.UnitOfWorkEF> delegateCreateUoW, string tipodocID)
        {
            RegistrarLogTipoDoc(delegateCreateUoW, tipodocID, TipoOperacionLog.CreaTipodoc.Codigo);
        }

        public static void RegistrarModiTipoDoc(Func<ERP.DAL.Repositories.UnitOfWorkEF> delegateCreateUoW, string tipodocID)
        {
            RegistrarLogTipoDoc(delegateCreateUoW, tipodocID, TipoOperacionLog.ModiTipodoc.Codigo);
        }

        public static void RegistrarElimTipoDoc(Func<ERP.DAL.Repositories.UnitOfWorkEF> delegateCreateUoW, string tipodocID)
        {
            RegistrarLogTipoDoc(delegateCreateUoW, tipodocID, TipoOperacionLog.EliminaTipodoc.Codigo);
        }

        /// <summary>
        /// Used when the consecutive number of a document type changes. Details such as the old and
        /// new values can only travel in observa.
        /// </summary>
        public static void RegistrarCambioConsecTipoDoc(Func<ERP.DAL.Repositories.UnitOfWorkEF> delegateCreateUoW, string tipodocID, string observa = null)
        {
            RegistrarLogTipoDoc(delegateCreateUoW, tipodocID, TipoOperacionLog.CambioConsecTipoDoc.Codigo, observa);
        }

        #endregion

        #region Movimiento

        /// <summary>
        /// One flag chooses between the BloqueoPeriodo and DesbloqPeriodo codes. The affected
        /// period is identified only through observa, since the row has no period column.
        /// </summary>
        public static void RegistrarBloqPeriodo(Func<ERP.DAL.Repositories.UnitOfWorkEF> delegateCreateUoW, bool bloquea, string observa = null)
        {
            RegistrarLogPeriodo(delegateCreateUoW, bloquea ? TipoOperacionLog.BloqueoPeriodo.Codigo : TipoOperacionLog.DesbloqPeriodo.Codigo, observa);
        }

        /// <summary>
        /// Uses the current application user and the date returned by db.GetDateTime(), not the
        /// local clock. Any failure is discarded inside the catch.
        /// </summary>
        private static void RegistrarLogPeriodo(Func<ERP.DAL.Repositories.UnitOfWorkEF> delegateCreateUoW, string codOper, string observa = null)
        {
            using (var UoW = delegateCreateUoW.Invoke())
            using (var db = UoW.DC)
            {
                try
                {
                    ((ERPContext)db).Database.ExecuteSqlRaw("INSERT INTO logtransac(usuario, fechaoper, tipooper, logpcname, observa) VALUES ({0}, {1}, {2}, {3}, {4} )"
                        , ERPApplication.Current.CurrentUser, db.GetDateTime(), codOper, OSUtil.GetComputerName(), observa);
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion

        /// <summary>
        /// Entry point for WMS integration events. The event detail is carried in observa.
        /// </summary>
        public static void RegistrarLogIntegracionWMS(Func<ERP.DAL.Repositories.UnitOfWorkEF> delegateCreateUoW, string observa = null)
        {
            RegistrarIntegracion(delegateCreateUoW, TipoOperacionLog.IntegracionWMS.Codigo, observa);
        }

        /// <summary>
        /// Shares the period writer's row shape: user, database date, code, machine and observa,
        /// with failures discarded.
        /// </summary>
        private static void RegistrarIntegracion(Func<ERP.DAL.Repositories.UnitOfWorkEF> delegateCreateUoW, string codoper, string observa = null)
        {
            using (var UoW = delegateCreateUoW.Invoke())
            using (var db = UoW.DC)
            {
                try
                {
                    ((ERPContext)db).Database.ExecuteSqlRaw("INSERT INTO logtransac(usuario, fechaoper, tipooper, logpcname, observa) VALUES ({0}, {1}, {2}, {3}, {4} )"
                        , ERPApplication.Current.CurrentUser, db.GetDateTime(), codoper, OSUtil.GetComputerName(), observa);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Writes only the operation code, machine name and observa. No user or date is supplied,
        /// and failures are discarded.
        /// </summary>
        public static void RegistrarElimGrupoCtasCuentaInventarioImpuestoIva(Func<ERP.DAL.Repositories.UnitOfWorkEF> delegateCreateUoW, string observa)
        {
            using (var UoW = delegateCreateUoW.Invoke())
            using (var db = UoW.DC)
            {
                try
                {
                    ((ERPContext)db).Database.ExecuteSqlRaw("INSERT INTO logtransac(tipooper, logpcname, observa) values ({0}, {1}, {2})"
                        , TipoOperacionLog.EliminacionGrupoCtasCuentaInventariosIva.Codigo, OSUtil.GetComputerName(), observa);
                }
                catch (Exception)
                {
                }
            }
        }


        /// <summary>
        /// General writer for Excel operations, with the code chosen by the caller. tipoDoc and
        /// NumDoc may be null when the operation is not tied to one document.
        /// </summary>
        public static void RegistrarOpercionExcel(Func<ERP.DAL.Repositories.UnitOfWorkEF> delegateCreateUoW, string codOpera, string observa, string tipoDoc, string NumeroDoc)
        {
            using (var UoW = delegateCreateUoW.Invoke())
            using (var db = UoW.DC)
            {
                try
                {
                    ((ERPContext)db).Database.ExecuteSqlRaw("INSERT INTO logtransac(usuario, fechaoper, tipooper, logpcname, observa, tipo, numero) VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6})"
                        , ERPApplication.Current.CurrentUser, db.GetDateTime(), codOpera, OSUtil.GetComputerName(), observa, tipoDoc, NumeroDoc);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// tipoDoc and NumDoc default to null, so an import that is not tied to a document can be
        /// logged with just a description.
        /// </summary>
        public static void RegistrarLogImportacionDesdeExcel(Func<ERP.DAL.Repositories.UnitOfWorkEF> delegateCreateUoW, string descripcion, string tipoDoc = null, string NumDoc = null)
        {
            RegistrarOpercionExcel(delegateCreateUoW, TipoOperacionLog.ImportarDesdeExcel.Codigo, descripcion, tipoDoc, NumDoc);
        }

        /// <summary>
        /// Unlike the import entry point, tipoDoc and NumDoc must be passed explicitly here, even
        /// if null.
        /// </summary>
        public static void RegistrarLogExportacionDesdeExcel(Func<ERP.DAL.Repositories.UnitOfWorkEF> delegateCreateUoW, string descripcion, string tipoDoc, string NumDoc)
        {
            RegistrarOpercionExcel(delegateCreateUoW, TipoOperacionLog.ImportarDesdeExcel.Codigo, descripcion, tipoDoc, NumDoc);
        }
    }
}
