/*
 * Synchronizes local tercero rows with remote terceroTrack records, matching them by id. Outside a
 * local POS, each added or modified tercero gets a base tercero created through the injected
 * ThirdCRUDHelper when it has none. A tercero that is a client also has its cliente record filled
 * from the remote data. The cliente navigation is loaded with the candidates so that this step can
 * see an existing cliente.
 */
using ERP.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.GraphModel;
using ERP.Integration.EntitiesTrack;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ERP.Integration
{
    public class tercero_synchronizer:Synchronizer<tercero, terceroTrack>
    {
        /// <summary>
        /// The helper comes from the constructor and is used only to create a base tercero.
        /// </summary>
        ThirdCRUDHelper ThirdHelper;
        public tercero_synchronizer(ThirdCRUDHelper thirdHelper)
        {
            ThirdHelper = thirdHelper;
        }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
            FieldsToNotUpdate.Add("repvendID");
            FieldsToNotUpdate.Add("idpadre");
            FieldsToNotUpdate.Add("esvendedor");
            FieldsToNotUpdate.Add("esrepvend");
            FieldsToNotUpdate.Add("claseter");
            FieldsToNotUpdate.Add("modifipor");
            FieldsToNotUpdate.Add("fupdate");
            FieldsToNotUpdate.Add("nombrecompleto");
            FieldsToNotUpdate.Add("tercerobaseID");
            FieldsToNotInsert.Add("claseter");
            FieldsToNotInsert.Add("nombrecompleto");
            // Outside a local POS, modifipor and fupdate are also listed in FieldsToNotInsert.
            // claseter and nombrecompleto are in both lists regardless.
            if (!UOW.DC.IsLocalPOS)
            {
                FieldsToNotInsert.Add("modifipor");
                FieldsToNotInsert.Add("fupdate");
            }
        }

        protected override List<tercero> LoadLocalEntities(UnitOfWorkEF uow, List<terceroTrack> remoteEntities)
        {
            var listKeys = remoteEntities.Select(t => t.id).ToList();
            // The Include loads each tercero's cliente, so ProcessEntityAdded can update an
            // existing cliente rather than create one.
            IQueryable<tercero>? candidates = uow.TerceroRepo.GetQuery().Include(t => t.cliente).Select(ter => ter);
            // The id filter applies only below 500 keys; from 500 up, every tercero is loaded
            // together with its cliente.
            if (listKeys.Count < 500)
                candidates = candidates.Where(ter => listKeys.Any(filterId => filterId == ter.id));
            return candidates.Select(ter => ter).ToList();
        }

        protected override tercero GetLocalEntity(terceroTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            var clave = porPK ? entRemota.id : entRemota.id;
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }

        protected override bool ShouldDelete(terceroTrack ent)
        {
            // A remote record with a null or empty id counts as a deletion.
            return string.IsNullOrEmpty(ent.id);
        }

        /// <summary>
        /// On a local POS this step does nothing.
        /// </summary>
        protected override void ProcessEntityAdded(tercero localEntity, terceroTrack remoteEntity)
        {
            if (!UOW.DC.IsLocalPOS)
            {
                if (!localEntity.tercerobaseID.HasValue)
                {
                    localEntity.tercerobase = ThirdHelper.CreateBaseThird();
                }
                if (localEntity.escliente)
                {
                    if (remoteEntity.cliente != null)
                    {
                        if (localEntity.cliente == null)
                        {
                            // A new cliente takes the tercero's id, and then receives cupo,
                            // listprecioID and zonaID from the remote cliente.
                            localEntity.cliente = new cliente() { id = localEntity.id };
                        }
                        localEntity.cliente.cupo = remoteEntity.cliente.cupo;
                        localEntity.cliente.listprecioID = remoteEntity.cliente.listprecioID;
                        localEntity.cliente.zonaID = remoteEntity.cliente.zonaID;
                    }
                }

            }
        }


        /// <summary>
        /// Modified records go through the same steps as added ones, so a later change can still
        /// create the base tercero or the cliente.
        /// </summary>
        protected override void ProcessEntityModified(tercero localEntity, terceroTrack remoteEntity)
        {
            ProcessEntityAdded(localEntity, remoteEntity);            
        }


        /// <summary>
        /// Reports completion with true and does no further work.
        /// </summary>
        protected override async Task<bool> AfterSynchronizeComplete(RepositoryEF<tercero> localREPO)
        {
            await Task.Delay(0);            
            return true;
        }
    }
}
