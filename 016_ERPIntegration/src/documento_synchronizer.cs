/*
 * Synchronizes local documento rows with remote documentoTrack records, matching each one on the
 * pair tipo and numero. LoadLocalEntities fetches the candidates. GetLocalEntity searches
 * LocalEntities first and then EntitiesToAdd. When a new document is added, ProcessEntityAdded
 * attaches a single payment line built from the remote payment data.
 */
using ERP.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.GraphModel;
using ERP.Integration.EntitiesTrack;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ERP.Integration
{
    public class documento_synchronizer:Synchronizer<documento, documentoTrack>
    {
        public documento_synchronizer() : base()
        {
        }

        protected override void SetupFieldsDontUpdate()
        {
            // The id is listed in FieldsToNotUpdate and also in FieldsToNotInsert.
            FieldsToNotUpdate.Add("id");
            FieldsToNotInsert.Add("id");

            
            FieldsToNotUpdate.Add("tipo");           
        }
        protected override List<documento> LoadLocalEntities(UnitOfWorkEF uow, List<documentoTrack> remoteEntities)
        {
            // Each key joins the type and the number into one string, so tipo "FV" with numero
            // "123" gives "FV123"; the query compares the same concatenation on each local row.
            var listKeys = remoteEntities.Select(t => t.tipo + t.numero).ToList();
            if (listKeys.Count < 500)
            {
                var result = new List<documento>();
                // An empty remote list returns an empty result without running a query.
                if(remoteEntities.Count() > 0)
                    result = uow.DocumentoRepo.GetQuery().Where(t => listKeys.Any(key => t.tipo + t.numero == key)).ToList();
                
                return result;
            }
            else
                return uow.DocumentoRepo.GetQuery().Select(t => t).ToList();
        }

        protected override documento GetLocalEntity(documentoTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            var clave1 = porPK ? entRemota.tipo : entRemota.tipo;
            var clave2 = porPK ? entRemota.numero : entRemota.numero;
            var result = LocalEntities.FirstOrDefault(t => t.tipo == clave1 && t.numero == clave2);
            // Falling back to EntitiesToAdd lets a second remote row with the same type and number
            // find the entity that is already queued, instead of returning null.
            if (result == null)
                result = EntitiesToAdd.FirstOrDefault(t => t.tipo == clave1 && t.numero == clave2);
            return result;
        }

        protected override bool ShouldDelete(documentoTrack ent)
        {
            return string.IsNullOrEmpty(ent.id.ToString());
        }

        /// <summary>
        /// A remote document without fpagoID gets no payment line.
        /// </summary>
        protected override void ProcessEntityAdded(documento localEntity, documentoTrack remoteEntity)
        {
            //procesamiento para el evento de nuevo documento

            if (remoteEntity.fpagoID == null) //en pedidos puede venir sin forma de pago
                return;
            
            var DocumentCRUDHelper = new DocumentCRUDHelper(UOW.DC);

            var itfpago = DocumentCRUDHelper.CreateItfpago(localEntity);
            itfpago.documentorela = localEntity;
            itfpago.plazo = remoteEntity.plazo.GetValueOrDefault();
            itfpago.fechaven = remoteEntity.fechaven;
            itfpago.fpagoID = remoteEntity.fpagoID;
            // The payment line carries the document's whole vrtotal, with plazo defaulting to 0
            // when the remote value is null.
            itfpago.vrfpago = localEntity.vrtotal;
            itfpago.num = "0001";

            localEntity.itfpagos.Add(itfpago);
        }
    }
}
