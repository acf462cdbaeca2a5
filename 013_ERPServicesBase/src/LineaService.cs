/*
 * Serves linea rows to integration callers as Integration.Linea objects through LineCRUDHelper.
 * Reads clone helper results into the integration type. Insert, update, delete and batch upsert
 * change the context and then persist with OC.SaveChanges. The write methods convert exceptions
 * into Error entries and return the inherited RequestResponses. The batch upsert loads matching
 * rows in one query, maps onto tracked rows or adds new ones, and saves once.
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
using Fennetix.Common.Serialization;
using Microsoft.EntityFrameworkCore;

namespace ERP.Services.Base
{
    public class LineaService : UserBasedService
    {
        public LineaService(ERPContext OC, Int32 userLicenseID) : base(OC, userLicenseID)
        {

        }
        public LineaService(Int32 userLicenseID) : base(userLicenseID) { }

        public LineaService(HttpRequestMessage request) : base(request) { }

        /// <summary>
        /// A null helper result returns null through the null-conditional clone.
        /// </summary>
        public async Task<IEnumerable<ERP.Entities.Integration.Linea>> Get()
        {
            try
            {
                var lineaHelper = new LineCRUDHelper(OC);
                var lineas = await lineaHelper.Get();
                return lineas?.CloneTo<ERP.Entities.Integration.Linea>();
            }
            catch (Exception crap)
            {
                // Failures are rethrown as ApplicationException with the original as inner
                // exception, so the stack chain survives. The codigo overload below lets
                // exceptions through unwrapped.
                throw new ApplicationException("Erro obteniendo " + crap.Message, crap);
            }
        }

        public async Task<ERP.Entities.Integration.Linea> Get(string codigo)
        {
            var lineaHelper = new LineCRUDHelper(OC);
            var linea = await lineaHelper.Get(codigo);
            return linea?.CloneTo<ERP.Entities.Integration.Linea>();
        }


        public async Task<List<RequestResponse>> InsertLinea(ERP.Entities.Integration.Linea linea)
        {
            try
            {
                LineCRUDHelper lineaCrudHelper = new LineCRUDHelper(OC);

                // Existence is checked by codigo before the helper is called. A match produces
                // only a Warning and writes nothing.
                var existeLinea = OC.linea
                    .Where(a => a.codigo == linea.codigo)
                    .FirstOrDefault();

                if (existeLinea == null)
                {
                    
                    await lineaCrudHelper.Create(linea);
                    // The helper's changes persist only here, and Success is added afterwards, so
                    // a failed save ends in the Error branch.
                    OC.SaveChanges();
                    AddRequestResponse(new RequestResponse(linea.codigo, ResponseTypeMessage.Success, "Línea creada exitosamente"));

                }
                else
                {
                    AddRequestResponse(new RequestResponse(linea.codigo, ResponseTypeMessage.Warning, "La Línea ya existente"));
                }

            }
            catch (Exception e)
            {
                // Error entries carry an empty code and only the outer message, unlike delete and
                // the batch upsert, which also append the inner exception's message.
                AddRequestResponse(new RequestResponse("", ResponseTypeMessage.Error, e.Message));
            }

            return RequestResponses;
        }

        public async Task<List<RequestResponse>>  UpdateLinea(ERP.Entities.Integration.Linea linea)
        {
            try
            {
                LineCRUDHelper lineaCrudHelper = new LineCRUDHelper(OC);

                // The DTO is cloned into a detached linea entity, and the Success code comes from
                // whatever entity the helper's Update returns.
                var entity = linea.CloneTo<ERP.Entities.linea>();

                var updatedEntity = await lineaCrudHelper.Update(entity);
                OC.SaveChanges();
                AddRequestResponse(new RequestResponse(updatedEntity.codigo, ResponseTypeMessage.Success, "Línea actualizada exitosamente"));
            }
            catch (Exception e)
            {
                AddRequestResponse(new RequestResponse("", ResponseTypeMessage.Error, e.Message));
            }

            return RequestResponses;
        }

        public async Task<List<RequestResponse>> DeleteLinea(string codigo)
        {
            try
            {
                var lineaHelper = new LineCRUDHelper(OC);

                await lineaHelper.DeleteLine(codigo);
                OC.SaveChanges();
                AddRequestResponse(new RequestResponse(codigo, ResponseTypeMessage.Success, "Línea eliminada exitosamente"));
            }
            catch (Exception e)
            {
                // The inner message is appended because save failures usually place the provider's
                // detail there. The ?. gives an empty tail when there is none.
                AddRequestResponse(new RequestResponse("", ResponseTypeMessage.Error, e.Message + " " + e.InnerException?.Message));
            }

            return RequestResponses;
        }

        public async Task<List<RequestResponse>> CreateOrUpdateInBatch(List<Entities.Integration.Linea> lineasDtos)
        {
            try
            {
                var _lineaMapper = new MapperConfiguration(cfg =>
                {
                    cfg.CreateMap<Entities.Integration.Linea, Entities.linea>();
                }).CreateMapper();

                var entityIds = lineasDtos.Select(x => x.codigo).ToList();


                // One query loads every existing linea whose codigo is in the batch, instead of
                // one lookup per DTO.
                var existingEntities = await UOW.LineaRepo
                    .GetQuery(t => entityIds.Contains(t.codigo))
                    .ToListAsync();

                var updates = 0;
                var inserts = 0;

                foreach (var lineaDto in lineasDtos)
                {
                    // SingleOrDefault throws if two loaded rows share a codigo, and the catch
                    // reports an Error with nothing saved. Repeated new codes in the input are
                    // each added as separate rows.
                    var existingEntity = existingEntities.SingleOrDefault(t => t.codigo == lineaDto.codigo);

                    if (existingEntity != null)
                    {
                        _lineaMapper.Map(lineaDto, existingEntity);
                        ++updates;
                    }
                    else
                    {
                        existingEntity = lineaDto.CloneTo<Entities.linea>();
                        OC.linea.Add(existingEntity);
                        ++inserts;
                    }
                }


                // One call writes all changes. For example, 4 DTOs with 1 known code report "1
                // actualizadas, 3 creadas".
                OC.SaveChanges();
                AddRequestResponse(new RequestResponse("0", ResponseTypeMessage.Success, $"Lineas actualizadas en lote exitosamente. {updates} actualizadas, {inserts} creadas"));

            }
            catch (Exception e)
            {
                AddRequestResponse(new RequestResponse("", ResponseTypeMessage.Error, e.Message + " " + e.InnerException?.Message));
            }

            return RequestResponses;
        }




    }
}
