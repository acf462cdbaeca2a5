/*
 * Posts accounting entries for one document and the documents returned as its children, all within
 * one unit of work. The flow is: load the document, pass it to contabUtil, handle each child's
 * payment entries, run a raw SQL update, add the document's automatic itcontab rows, and fill gaps
 * in every pending itcontab. It then bulk-saves, calls CalcularSumasIguales and refreshes the
 * tracked documento. It disposes only a unit of work it created itself.
 */
using ERP.Constants; // was Pritetra.Constants (no type used from it): a namespace Pritetra.Constants would hide ERP's Constants in Pritetra.WelneDor
using Microsoft.EntityFrameworkCore;
using ERP.Core;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results.Document;
using ERP.Constants;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pritetra.WelneDor
{
    internal class ImpuTorvivik
    {
        public static bool Imputar(int documentoID, Func<UnitOfWorkEF> delegateCreateUoW, UnitOfWorkEF UoWex = null)
        {
            // A unit of work passed by the caller takes precedence, so the factory runs only when
            // UoWex is null. That same null check decides whether it is disposed at the end.
            UnitOfWorkEF UoW = UoWex?? delegateCreateUoW();
            ERPContext UserContext = UoW.DC;
            DocumentContabResult docResult = UoW.DocumentoRepo.GetDocumentForContabResult(documentoID);

            if (docResult == null)
            {
                throw new ApplicationException("No se encontró el documento");
            }

            List<DocumentContabResult> docHijos = UoW.DocumentoRepo.GetDocumentHijosForContabResults(docResult.Id);

            contabUtil.GenerarImpuInventario(docResult, UserContext, null);

            var salesSettings = new SalesCompanySettings(UoW);
            
            foreach (DocumentContabResult docinf in docHijos)
            {
                // Each child keeps only the payment rows whose DocumentoID is its own Id, so rows
                // belonging to other documents are not posted.
                docinf.ItFpagoInfoResults = docinf.ItFpagoInfoResults.Where(i => i.DocumentoID == docinf.Id).ToList();
                contabUtil.ImputarFormaPagoOld(UoW, docinf, salesSettings, docResult.Id);
            }

            UserContext.Database.ExecuteSqlRaw("UPDATE documento SET imputado = 1 WHERE docrela1ID={0} ", docResult.Id);

            foreach (var item in docResult.Itcontabsauto)
            {
                item.documentID = docResult.Id;
                UserContext.itcontab.Add(item);
            }

            // actualizar el itcontab de detalle imputado
            var listItcontabs = UserContext.ChangeTracker
                .Entries<itcontab>()
                .Where(t => t.State == EntityState.Added)
                .Select(t => t.Entity)
                .ToList();

            // This covers every itcontab in Added state, including any added by the earlier
            // contabUtil calls, and not only Itcontabsauto. Only empty terceroID and ccostoID
            // values are filled, and existing values are kept.
            foreach (var itcontab in listItcontabs)
            {
                if (String.IsNullOrEmpty(itcontab.terceroID))
                {
                    itcontab.terceroID = docResult.TerceroID1;
                }
                if (String.IsNullOrEmpty(itcontab.ccostoID))
                {
                    itcontab.ccostoID = docResult.CcostoID;
                }
            }

            contabUtil.MarcarDocComoImputado(UserContext, documentoID, false);
            contabUtil.EliminarImputacionAuto(UserContext, documentoID);

            UoW.BulkSaveChanges(false);
            
            contabUtil.CalcularSumasIguales(UserContext, documentoID);
     
            // Local searches only entities already tracked and runs no query. Reload then
            // overwrites the in-memory values with the database row.
            documento? docu = UserContext.documento.Local.SingleOrDefault(t => t.id == docResult.Id);

            if (docu != null)
            {
                UserContext.Entry(docu).Reload();
            }

            // A borrowed unit of work stays open for its caller.
            if (UoWex == null)
            {
                UserContext.Dispose();
                UoW.Dispose();
            }

            return true;
        }
    }
}
