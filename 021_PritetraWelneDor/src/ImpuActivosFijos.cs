/*
 * Builds a document's automatic accounting lines from its fixed-asset transactions and saves them.
 * For each summarized asset transaction it finds a ledger account in the first fixed-asset
 * accounting profile and adds a balancing pair of lines. It then copies the document's ordinary
 * accounting transactions as lines too. All lines get the document's defaults, are attached to the
 * document and are persisted through helper calls on one shared context, after which the document
 * is reloaded. A caller's unit of work is used and left open; otherwise one is created from the
 * delegate.
 */
using System; 
using System.Linq;
using System.Data; 
using Microsoft.EntityFrameworkCore; 

using ERP.Entities;
using ERP.Entities.DTO.Document ; 
using ERP.Constants;
using ERP.DAL.Repositories;
using ERP.DAL.Core;

namespace Pritetra.WelneDor
{
    class ImpuActivosFijos
    {
        /// <summary>
        /// Returns true once the lines are saved; any failure comes out as an exception, not as
        /// false. When UoWex is given, delegateCreateUoW is not called.
        /// </summary>
        public static bool ImpuActivoFijo(Int32 documentoID, Func<UnitOfWorkEF> delegateCreateUoW, UnitOfWorkEF UoWex = null)
        {
            UnitOfWorkEF UoWused = UoWex != null ? UoWex : delegateCreateUoW();
            ERPContext ctx = UoWused.DC;

            DocumentoDTO resultado = UoWused.DocumentoRepo.GetDocumentoParaContabilizacionDTO(documentoID);
            if (resultado == null)
                throw new ApplicationException("No se encontró el documento");

            var tipoDoc = ClasesComprobante.Coleccion[resultado.clasedoc].Enumeracion;

            // Only the first profile is used, with its account rows eagerly loaded. With no
            // profile nothing can be posted, so it throws.
            var PerfilAFs = ctx.atfperfilcontab.Include(t => t.atfctasperfilcontab).FirstOrDefault();
            if (PerfilAFs == null) {
                throw new ApplicationException("No ha definido un perfil contable para los activos fijos");
            }

            foreach(var itt in UoWused.DocumentoRepo.GetItTransActivoResumido(documentoID).ToList())
            {
                //Registro de contabilidad activos fijos
                itcontab itc_activo = new itcontab();
                string detalleActivo = "";
                atfTipoTransaccion tipotransac = (atfTipoTransaccion)itt.tipotransac;
                string cuentaID = null;

                var ctasperfil = PerfilAFs.atfctasperfilcontab.Where(t => t.tipotransac == (int)tipotransac).ToList();
                // An account tied to the item's asset group wins over the generic one that has no
                // group. SingleOrDefault throws if two rows match the same type and group, so the
                // profile must hold at most one row per pair.
                var ctaPerfil = ctasperfil.SingleOrDefault(t => t.grupoactivoID == itt.grupoactivoID);

                if (ctaPerfil != null) {
                    cuentaID = ctaPerfil.cuentaID;
                }
                else {
                    ctaPerfil = ctasperfil.SingleOrDefault(t => t.grupoactivoID == null);
                    cuentaID = ctaPerfil?.cuentaID;
                }

                // Reached when this transaction type has neither a group-specific account nor a
                // generic one.
                if (cuentaID == null) {
                    throw new ApplicationException(string.Format("No se encontró una cuenta principal parametrizada en el perfil contable para el grupo de activo fijo id interno: {0}", itt.grupoactivoID));
                }

                itc_activo.cuentaID = cuentaID;

                itc_activo.terceroID = itt.terceroID;

                itc_activo.areadatosID = itt.areadatosID;

                // Debit and credit are swapped against the summary totals, while the contra line
                // keeps them as they are, so each pair balances. For example, totdebito 100 and
                // totcredito 0 give the asset account a credit of 100 and the contra account a
                // debit of 100.
                itc_activo.debito = itt.totcredito;
                itc_activo.credito = itt.totdebito;
                detalleActivo = "";
                switch (tipotransac)
                {
                    case atfTipoTransaccion.Adquisicion:
                        {
                            detalleActivo = "Adquisición de activo";
                            break;
                        }
                    case atfTipoTransaccion.DepreciacionAcumulada:
                        {
                            detalleActivo = "Depreciacion Acum. activo fijo";
                            break;
                        }
                    default:
                        {
                            detalleActivo = "Tipo de transacción no definida";
                            break;
                        }

                }
                itc_activo.detalle = detalleActivo;
                resultado.itcontabsauto.Add(itc_activo);

                //Registro de contabilidad contrapartida
                itcontab itc_ctph = new itcontab();
                itc_ctph.areadatosID = itt.areadatosID;
                detalleActivo = "";
                itc_ctph.cuentaID = itt.cuentacontrapID;
                itc_ctph.debito = itt.totdebito;
                itc_ctph.credito = itt.totcredito;
                itc_ctph.terceroID = itt.terceroID;
                switch (tipotransac)
                {
                    case atfTipoTransaccion.Adquisicion:
                        {
                            detalleActivo = "Contrapartida Adquisición de activo";
                            break;
                        }
                    case atfTipoTransaccion.DepreciacionAcumulada:
                        {
                            detalleActivo = "Contrapartida depreciación de activo";
                            break;
                        }
                    default:
                        {
                            detalleActivo = "Tipo de transacción no definida";
                            break;
                        }

                }
                itc_ctph.detalle = detalleActivo;
                resultado.itcontabsauto.Add(itc_ctph);
            }

            var areas = ctx.tarete.Select(t => new { t.codigo, t.nombre, t.cuentaID }).ToList();

            // Ordinary transactions are copied one to one, including the base amount, which the
            // asset lines leave unset.
            foreach (var item in UoWused.DocumentoRepo.GetItTransContable(documentoID))
            {

                ittran itt = item.ittranx;

                itcontab itc = new itcontab();
                itc.areadatosID = itt.areadatosID;
                itc.cuentaID = itt.cuentaID;
                itc.debito = itt.vrdebito;
                itc.credito = itt.vrcredito;
                itc.terceroID = itt.terceroID;
                itc.detalle = itt.detalle;
                itc.@base = itt.vrbase;
                resultado.itcontabsauto.Add(itc);
            }

            foreach (var item in resultado.itcontabsauto)
            {
                documento docc = resultado.documento;

                // An area of 0 counts as unset and takes the document's area.
                if (item.areadatosID == 0) {
                    item.areadatosID = docc.areadatosID;
                }
            }

            // Every line, asset and ordinary alike, is flagged automatic. Where empty, it gets the
            // document's third party, cost centre and id, and then joins the document's entries.
            foreach (var item in resultado.itcontabsauto)
            {
                documento docc = resultado.documento;

                item.auto = true;

                if (string.IsNullOrEmpty(item.terceroID))
                {
                    item.terceroID = docc.terceroID1;
                }

                if (string.IsNullOrEmpty(item.ccostoID))
                    item.ccostoID = docc.ccostoID;

                if (!item.docrelaID.HasValue)
                    item.docrelaID = docc.id;

                docc.itcontabs.Add(item);
            }
            try
            {
                // The two helper calls run before SaveChanges writes the new lines, and
                // CalcularSumasIguales runs only after that save.
                contabUtil.MarcarDocComoImputado(ctx, resultado.documento.id, false);
                contabUtil.EliminarImputacionAuto(ctx, resultado.documento.id);
                ctx.SaveChanges();
                contabUtil.CalcularSumasIguales(ctx, resultado.documento.id);
                // Reload overwrites the tracked document with its database values, so the caller
                // sees what the helpers stored.
                ctx.Entry(resultado.documento).Reload();
                // Only a unit of work created here is disposed; a caller's one stays open.
                if (UoWex == null)
                {
                    ctx.Dispose();
                    UoWused.Dispose();
                }
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }

}
