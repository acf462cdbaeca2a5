/*
 * Keeps local documento rows in step with remote documentoTrack records through the Synchronizer
 * base class. It names the columns left out of inserts and updates, loads the local documents
 * whose tipo and numero match the remote batch, and matches each remote record to one of them.
 * When a document is added, it attaches one payment line built from the remote payment terms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using ERP.DAL;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Synchronization;
using ERP.Integration.EntitiesTrack;
using ERP.Core;

namespace ERP.Integration.Siesa
{
    public class documento_synchronizer : Synchronizer<documento, documentoTrack>, IDisposable
    {
        public documento_synchronizer()
        {
        }

        protected override void SetupFieldsDontUpdate()
        {
            // The id is left out of inserts, and the key, audit, period and status columns keep
            // their local values on update.
            FieldsToNotInsert.Add("id");
            FieldsToNotUpdate.Add("id");
            FieldsToNotUpdate.Add("tipo");
            FieldsToNotUpdate.Add("numero");
            FieldsToNotUpdate.Add("logfecreo");
            FieldsToNotUpdate.Add("logusumodi");
            FieldsToNotUpdate.Add("logpcnamemodi");
            FieldsToNotUpdate.Add("logfemodi");
            FieldsToNotUpdate.Add("logusucreo");
            FieldsToNotUpdate.Add("logpcname");
            FieldsToNotUpdate.Add("logfecreopkt");
            FieldsToNotUpdate.Add("periodoID");
            FieldsToNotUpdate.Add("imputado");
            FieldsToNotUpdate.Add("sincronizado");
            FieldsToNotUpdate.Add("estado");
            FieldsToNotUpdate.Add("estadoproceso");
        }

        protected override List<documento> LoadLocalEntities(UnitOfWorkEF uow, List<documentoTrack> remoteEntities)
        {
            // Keys join tipo and numero into one string, so tipo "FV" with numero "123" gives
            // "FV123".
            List<string> listKeys = remoteEntities.Select(t => t.tipo + t.numero).ToList();
            return uow.DocumentoRepo.GetQuery().Where(t => listKeys.Any(key => t.tipo + t.numero == key)).ToList();
        }


        protected override documento GetLocalEntity(documentoTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            // Both branches read the same field, so porPK does not change the lookup.
            string clavePrimariaTipo = porPK ? entRemota.tipo : entRemota.tipo;
            string clavePrimariaNumero = porPK ? entRemota.numero : entRemota.numero;

            // Searches the in-memory LocalEntities list and runs no query.
            return LocalEntities.FirstOrDefault(t => t.tipo == clavePrimariaTipo && t.numero == clavePrimariaNumero);
        }

        /// <summary>
        /// Indica si el registro de la entidad remota debe eliminarse
        /// </summary>
        /// <param name="ent"></param>
        /// <returns></returns>
        protected override bool ShouldDelete(documentoTrack ent)
        {
            // Returns true only when the id's string form is null or empty.
            return String.IsNullOrEmpty(ent.id.ToString());
        }

        protected override void ProcessEntityAdded(documento localEntity, documentoTrack remoteEntity)
        {
            

            itfpago pago = new DocumentCRUDHelper(UOW.DC).CreateItfpago(localEntity);
            pago.documentorela = localEntity;
            // A null plazo becomes 0, an empty fpagoID becomes "CRE", and the payment amount is
            // the document's vrtotal.
            pago.plazo = remoteEntity.plazo ?? 0;
            pago.fechaven = remoteEntity.fechaven;
            pago.fpagoID = String.IsNullOrEmpty(remoteEntity.fpagoID) ? "CRE" : remoteEntity.fpagoID;

            pago.vrfpago = localEntity.vrtotal;

            pago.num = "0001";

            localEntity.itfpagos.Add(pago);

        }

        public void Dispose()
        {
        }
    }
}
