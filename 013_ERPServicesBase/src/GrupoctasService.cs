/*
 * Reads and writes grupoctas rows together with their ctasingredev child rows, converting between
 * entities and Integration DTOs with CloneTo and AutoMapper. The readers return DTO clones with
 * the children copied into CtasIngreDevs. CreatePostingModel inserts one new row and throws if the
 * id exists. CreateOrUpdateInBatch upserts parents by id and children by grupoctasID and tarivaID,
 * and stamps each touched child's fupdate. It saves the whole batch in one SaveChanges call and
 * reports failures as an Error response rather than throwing.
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
using System.Text;
using System.Threading.Tasks;
using Fennetix.Common.Serialization;
using Microsoft.EntityFrameworkCore;

namespace ERP.Services.Base
{
    public class GrupoctasService : UserBasedService
    {
        public GrupoctasService(ERPContext OC, Int32 userLicenseID) : base(OC, userLicenseID) {

        }
        public GrupoctasService(Int32 userLicenseID) : base(userLicenseID) { }

        public GrupoctasService(HttpRequestMessage request) : base(request) { }

        public async Task<List<ERP.Entities.Integration.grupoctas>> GetGrupoctas()
        {
            // Include loads the children in the same query, so the loop below reads ctasingredev
            // without extra round trips.
            var grupoctasList = await OC.grupoctas.Include(t => t.ctasingredev).ToListAsync();
            var result = grupoctasList.CloneTo<ERP.Entities.Integration.grupoctas>().ToList();

            // The clone above gives a parallel DTO list. Children are copied here one by one into
            // CtasIngreDevs for each group that has any.
            foreach (var origGrupoCtas in grupoctasList)
            {
                if (origGrupoCtas.ctasingredev.Any())
                {
                    var ctasingredevList = new List<Entities.Integration.CtasIngreDev>();
                    foreach (var origctasingredev in origGrupoCtas.ctasingredev)
                    {
                        ctasingredevList.Add(origctasingredev.CloneTo<ERP.Entities.Integration.CtasIngreDev>());
                    }

                    // Single pairs the clone with its source by id. It throws if that id is
                    // missing from the result or appears more than once.
                    result.Single(t => t.id == origGrupoCtas.id).CtasIngreDevs = ctasingredevList;
                }
            }

            

            return result; 
        }

        public Entities.Integration.grupoctas GetGrupocta(String id)
        {
            // First throws InvalidOperationException when no row has this id, so callers never
            // receive null here.
            return OC.grupoctas.Where(a => a.id == id).First().CloneTo<Entities.Integration.grupoctas>();
        }

        public async Task<Entities.Integration.grupoctas> CreatePostingModel(Entities.Integration.grupoctas grupoctasInput)
        {
            // SingleOrDefault also throws when more than one row carries the id.
            var newOrExistingGrupoctas = OC.grupoctas.Where(a => a.id == grupoctasInput.id).SingleOrDefault();

            if (newOrExistingGrupoctas == null)
            {
                newOrExistingGrupoctas = grupoctasInput.CloneTo<ERP.Entities.grupoctas>();
                OC.grupoctas.Add(newOrExistingGrupoctas);
                await OC.SaveChangesAsync();
            }
            else
            {
                // On an existing id nothing is added. The exception reaches the caller directly
                // instead of becoming an Error response as in the batch method.
                throw new InvalidOperationException("El grupo de cuentas con el Id: " + grupoctasInput.id + " ya existe");
            }

            return newOrExistingGrupoctas.CloneTo<ERP.Entities.Integration.grupoctas>();
        }

        public async Task<List<RequestResponse>> CreateOrUpdateInBatch(List<Entities.Integration.grupoctas> grupoCtasDtos)
        {
            try
            {
                var _grupoCtasMapper = new MapperConfiguration(cfg =>
                {
                    cfg.CreateMap<Entities.Integration.grupoctas, Entities.grupoctas>();
                }).CreateMapper();

                var entityIds = grupoCtasDtos.Select(x => x.id).ToList();


                // One query fetches every parent whose id is in the batch. With an empty list
                // nothing loads and success is reported with zero counts.
                var existingEntities = await UOW.GrupoCtasRepo
                    .GetQuery(t => entityIds.Contains(t.id))
                    .ToListAsync();

                var entitiesToSave = new List<Entities.grupoctas>();
                var updates = 0;
                var inserts = 0;
                var sb = new StringBuilder();

                foreach (var grupoCtasDto in grupoCtasDtos)
                {

                    // Two loaded rows with the same id make SingleOrDefault throw. The catch then
                    // reports an Error and nothing is saved.
                    var existingEntity = existingEntities.SingleOrDefault(t => t.id == grupoCtasDto.id);

                    if (existingEntity != null)
                    {
                        _grupoCtasMapper.Map(grupoCtasDto, existingEntity);
                        ++updates;
                        sb.AppendLine($"Actualizacion de grupoctas.id: {existingEntity.id}, grupoctas.ctainventID: {existingEntity.ctainventID}, grupoctas.ctacostovenID: {existingEntity.ctacostovenID}");
                    }
                    else
                    {
                        existingEntity = grupoCtasDto.CloneTo<Entities.grupoctas>();
                        OC.grupoctas.Add(existingEntity);
                        sb.AppendLine($"Nuevo de grupoctas.id: {existingEntity.id}, grupoctas.nombre: {existingEntity.nombre}, grupoctas.ctainventID: {existingEntity.ctainventID}, grupoctas.ctacostovenID: {existingEntity.ctacostovenID}");
                        ++inserts;
                    }


                    // A null CtasIngreDevs throws here and lands in the catch. Because SaveChanges
                    // comes after the loop, the whole batch stays unsaved.
                    if (grupoCtasDto.CtasIngreDevs.Any())
                    {
                        // A separate child mapper is built for each parent that lists children.
                        var _ctasIngreDevMapper = new MapperConfiguration(cfg =>
                        {
                            cfg.CreateMap<Entities.Integration.CtasIngreDev, Entities.ctasingredev>();
                        }).CreateMapper();


                        foreach (var ctasIngreDevDto in grupoCtasDto.CtasIngreDevs)
                        {
                            // Matches an existing child only by the DTO's own grupoctasID and
                            // tarivaID; that row is queried from the database per child, so
                            // children added earlier in this loop are not seen here.
                            var ctasIngreDev = UOW.ctasingredevRepo.GetQuery(t => t.grupoctasID == ctasIngreDevDto.grupoctasID && t.tarivaID == ctasIngreDevDto.tarivaID).SingleOrDefault();

                            if (ctasIngreDev != null)
                            {
                                _ctasIngreDevMapper.Map(ctasIngreDevDto, ctasIngreDev);
                                ++updates;
                                sb.AppendLine($"Actualizando ctasingredev, grupoctasID: {ctasIngreDev.grupoctasID}, ctasingredev.ctaingreID: {ctasIngreDev.ctaingreID}, ctasingredev.ctadevvenID: {ctasIngreDev.ctadevvenID}");
                            }
                            else
                            {
                                ctasIngreDev = ctasIngreDevDto.CloneTo<Entities.ctasingredev>();
                                // New children are attached through the parent's navigation
                                // collection, so the same SaveChanges inserts them along with the
                                // parent.
                                existingEntity.ctasingredev.Add(ctasIngreDev);
                                sb.AppendLine($"Nuevo ctasingredev, grupoctasID: {ctasIngreDev.grupoctasID}, ctasingredev.ctaingreID: {ctasIngreDev.ctaingreID}, ctasingredev.ctadevvenID: {ctasIngreDev.ctadevvenID}");
                                ++inserts;
                            }

                            // Updated and new children both receive fupdate from OC.GetDateTime();
                            // parent rows are not stamped.
                            ctasIngreDev.fupdate = OC.GetDateTime();

                        }
                    }
                }

                var debugLog = sb.ToString();

                OC.SaveChanges();
                // The counters mix parents and children. For example, one existing group with two
                // existing children plus one new childless group reports 3 updated and 1 created.
                AddRequestResponse(new RequestResponse("0", ResponseTypeMessage.Success, $"Modelos contables actualizados en lote exitosamente. {updates} modelos actualizados, {inserts} modelos creados"));

            }
            catch (Exception ex)
            {
                AddRequestResponse(new RequestResponse("", ResponseTypeMessage.Error, ex.Message + " " + ex.InnerException?.Message));
            }

            return RequestResponses;
        }




    }
}
