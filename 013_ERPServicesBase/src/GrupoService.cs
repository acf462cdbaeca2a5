/*
 * Serves grupo rows to integration callers as Integration.Grupo objects. Reads go through
 * GroupCRUDHelper and are cloned into the integration type. Insert, update, delete and batch
 * upsert change the context and then persist with a single OC.SaveChanges call. Each write method
 * turns any exception into an Error entry instead of throwing. It returns the inherited
 * RequestResponses after adding its own Success, Warning or Error entry.
 */
using AutoMapper;
using ERP.Entities;
using ERP.Entities.Integration;
using ERP.Constants.Others;
using ERP.Core;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections;
using Fennetix.Common.Serialization;
using Microsoft.EntityFrameworkCore;

namespace ERP.Services.Base
{
    public class GrupoService : UserBasedService
    {
        public GrupoService(ERPContext OC, Int32 userLicenseID) : base(OC, userLicenseID)
        {

        }
        public GrupoService(Int32 userLicenseID) : base(userLicenseID) { }

        public GrupoService(HttpRequestMessage request) : base(request) { }

        /// <summary>
        /// The null-conditional clone passes a null helper result through as null; otherwise each
        /// row is cloned into an Integration.Grupo.
        /// </summary>
        public async Task<IEnumerable<ERP.Entities.Integration.Grupo>> Get()
        {
            var grupoHelper = new GroupCRUDHelper(OC);
            var grupos = await grupoHelper.Get();
            return grupos?.CloneTo<ERP.Entities.Integration.Grupo>();
        }

        public async Task<ERP.Entities.Integration.Grupo> Get(string codigo)
        {
            var grupoHelper = new GroupCRUDHelper(OC);
            var grupo = await grupoHelper.Get(codigo);
            return grupo?.CloneTo<ERP.Entities.Integration.Grupo>();
        }

        public async Task<List<RequestResponse>> InsertGrupo(ERP.Entities.Integration.Grupo grupo)
        {
            try
            {
                GroupCRUDHelper groupCrudHelper = new GroupCRUDHelper(OC);

                // The duplicate check by codigo runs before the helper is called. If any row
                // already has that code, nothing is written and a Warning is reported.
                var existeGrupo = OC.grupo
                    .Where(a => a.codigo == grupo.codigo)
                    .FirstOrDefault();

                if (existeGrupo == null)
                {
                    
                    await groupCrudHelper.CreateGroup(grupo);
                    // The helper's changes reach the database only through this call. The Success
                    // entry comes after it, so a failed save ends in the Error branch instead.
                    OC.SaveChanges();
                    AddRequestResponse(new RequestResponse(grupo.codigo, ResponseTypeMessage.Success, "Grupo creado exitosamente"));

                }
                else
                {
                    AddRequestResponse(new RequestResponse(grupo.codigo, ResponseTypeMessage.Warning, "El grupo ya existente"));
                }

            }
            catch (Exception e)
            {
                AddRequestResponse(new RequestResponse("", ResponseTypeMessage.Error, e.Message));
            }

            return RequestResponses;
        }

        public async Task<List<RequestResponse>>  updateGrupo(ERP.Entities.Integration.Grupo grupoParam)
        {
            try
            {
                GroupCRUDHelper groupCrudHelper = new GroupCRUDHelper(OC);

                // The DTO becomes a detached grupo entity for the helper to apply, and the Success
                // code is taken from the entity the helper returns.
                var entity = grupoParam.CloneTo<ERP.Entities.grupo>();

                var updatedEntity = await groupCrudHelper.UpdateGrupo(entity);
                OC.SaveChanges();
                AddRequestResponse(new RequestResponse(updatedEntity.codigo, ResponseTypeMessage.Success, "Gupo actualizado exitosamente"));
            }
            catch (Exception e)
            {
                AddRequestResponse(new RequestResponse("", ResponseTypeMessage.Error, e.Message));
            }

            return RequestResponses;
        }

        public async Task<List<RequestResponse>> DeleteGrupo(string codigo)
        {
            try
            {
                var groupHelper = new GroupCRUDHelper(OC);

                await groupHelper.DeleteGroup(codigo);
                OC.SaveChanges();
                AddRequestResponse(new RequestResponse(codigo, ResponseTypeMessage.Success, "Grupo eliminado exitosamente"));
            }
            catch (Exception e)
            {
                // Save failures usually carry the provider's detail in the inner exception, so
                // both messages are joined. The ?. yields an empty tail when there is no inner
                // exception.
                AddRequestResponse(new RequestResponse("", ResponseTypeMessage.Error, e.Message + " " + e.InnerException?.Message));
            }

            return RequestResponses;
        }

        public async Task<List<RequestResponse>> CreateOrUpdateInBatch(List<Entities.Integration.Grupo> grupoDtos)
        {
            try
            {
                // A mapper is built on every call. Map(dto, entity) copies properties onto the
                // tracked entity, so change tracking marks it modified.
                var _grupoMapper = new MapperConfiguration(cfg =>
                {
                    cfg.CreateMap<Entities.Integration.Grupo, Entities.grupo>();
                }).CreateMapper();

                var grupoHelper = new GroupCRUDHelper(OC);

                var entityIds = grupoDtos.Select(x => x.codigo).ToList();


                // One query loads every existing row whose codigo appears in the batch. An empty
                // list returns nothing and still reports success with 0 updated and 0 created.
                var existingEntities = await UOW.GrupoRepo
                    .GetQuery(t => entityIds.Contains(t.codigo))
                    .ToListAsync();

                var updates = 0;
                var inserts = 0;

                foreach (var grupoDto in grupoDtos)
                {
                    // SingleOrDefault throws if two loaded rows share a codigo, and the catch then
                    // reports an Error with nothing saved. Two DTOs with the same existing codigo
                    // both map onto one entity: the last one wins, and both count as updates.
                    var existingEntity = existingEntities.SingleOrDefault(t => t.codigo == grupoDto.codigo);

                    if (existingEntity != null)
                    {
                        _grupoMapper.Map(grupoDto, existingEntity);
                        ++updates;
                    }
                    else
                    {
                        existingEntity = grupoDto.CloneTo<Entities.grupo>();
                        OC.grupo.Add(existingEntity);
                        ++inserts;
                    }
                }


                // Every update and insert is written here at once. For example, 3 DTOs of which 2
                // codes exist report "2 actualizadas, 1 creadas".
                OC.SaveChanges();
                AddRequestResponse(new RequestResponse("0", ResponseTypeMessage.Success, $"Grupos actualizados en lote exitosamente. {updates} actualizadas, {inserts} creadas"));

            }
            catch (Exception e)
            {
                AddRequestResponse(new RequestResponse("", ResponseTypeMessage.Error, e.Message + " " + e.InnerException?.Message));
            }

            return RequestResponses;
        }




    }
}
