/*
 * Reads and writes price records (precio), passing the Precio transfer type in and out. Each
 * operation creates a PriceCRUDHelper over the same context OC, and the write operations then call
 * OC.SaveChanges themselves, so the helper's changes are persisted only at that point. Writes let
 * no exception escape: success or failure is appended through AddRequestResponse and the
 * RequestResponses list is returned, so callers must inspect its entries. Reads convert entities
 * with CloneTo and return null when the helper returns null.
 */
using AutoMapper;
using Fennetix.Common.Serialization;
using ERP.Constants.Others;
using ERP.Core;
using ERP.Entities.Integration;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace ERP.Services.Base
{
    public class PriceService : UserBasedService
    {
        public PriceService(DAL.Core.ERPContext OC, int userLicenseID) : base(OC, userLicenseID) { }
        public PriceService(int userLicenseID) : base(userLicenseID) { }
        public PriceService(HttpRequestMessage request) : base(request) { }

        public async Task<IEnumerable<Precio>> Get()
        {
            var priceCRUDHelper = new PriceCRUDHelper(OC);

            var entityList = await priceCRUDHelper.Get();

            if (entityList != null)
            {
                return entityList.CloneTo<Precio>();
            }
            else
            {
                return null;
            }
        }

        public async Task<Precio> Get(int id)
        {
            var priceCRUDHelper = new PriceCRUDHelper(OC);

            var entity = await priceCRUDHelper.Get(id);

            if (entity != null)
            {
                return entity.CloneTo<Precio>();
            }
            else
            {
                return null;
            }
        }

        public async Task<List<RequestResponse>> Insert(Precio precio_param)
        {


            try
            {
                var priceCRUDHelper = new PriceCRUDHelper(OC);

                var precio = await priceCRUDHelper.Create(precio_param);

                // Saving right after Create is what persists the new row. If either step throws,
                // the catch below records the error and the success response is never added.
                OC.SaveChanges();

                // The response reports the created entity's id.
                AddRequestResponse(
                  new RequestResponse(precio.id.ToString(), ResponseTypeMessage.SuccessOperation, "Lista de precios creada exitosamente")
                  );
            }
            catch (Exception ex)
            {
                // The error response has an empty id and joins the exception message with the
                // inner exception's message, which is blank when there is no inner exception.
                AddRequestResponse(
                    new RequestResponse("", ResponseTypeMessage.ErrorOperation, ex.Message + " " + ex.InnerException?.Message)
                    );
            }

            return RequestResponses;
        }

        public async Task<List<RequestResponse>> Update(Precio precio_param)
        {

            try
            {
                var priceCRUDHelper = new PriceCRUDHelper(OC);

                // Update works on an entity cloned from the DTO, not one loaded from the database,
                // and reports the id of the entity the helper returns.
                var precio = precio_param.CloneTo<Entities.precio>();
                var precioResult = await priceCRUDHelper.Update(precio, true);

                OC.SaveChanges();

                AddRequestResponse(
                 new RequestResponse(precioResult.id.ToString(), ResponseTypeMessage.SuccessOperation, "Precio actualizado exitosamente")
                 );
            }
            catch (Exception ex)
            {
                AddRequestResponse(
                    new RequestResponse("", ResponseTypeMessage.ErrorOperation, ex.Message + " " + ex.InnerException?.Message)
                    );
            }

            return RequestResponses;
        }

        public async Task<List<RequestResponse>> Delete(int id)
        {

            try
            {
                var priceCRUDHelper = new PriceCRUDHelper(OC);

                await priceCRUDHelper.Delete(id);

                OC.SaveChanges();

                AddRequestResponse(
                 new RequestResponse(id.ToString(), ResponseTypeMessage.SuccessOperation, "Precio eliminado exitosamente")
                 );
            }
            catch (Exception ex)
            {
                AddRequestResponse(
                    new RequestResponse("", ResponseTypeMessage.ErrorOperation, ex.Message + " " + ex.InnerException?.Message)
                     );
            }

            return RequestResponses;
        }

        public async Task<List<RequestResponse>> CreateOrUpdateInBatch(List<Precio> preciosDtos)
        {
            try
            {
                // This AutoMapper configuration copies Precio fields onto an existing entity in
                // place, so the tracked rows loaded below are modified rather than replaced.
                var _precioMapper = new MapperConfiguration(cfg =>
                {
                    cfg.CreateMap<Precio, Entities.precio>();
                }).CreateMapper();

                PriceCRUDHelper priceCRUDHelper = new PriceCRUDHelper(OC);

                List<int> precioIds = preciosDtos.Select(x => x.id).ToList();
                // Existing prices for all input ids are fetched in one query, so the loop can
                // choose between update and insert without a query per item. Ids with no matching
                // row go to Create.
                List<Entities.precio> existingPrecios = await UOW.PrecioRepo.GetQuery(t => precioIds.Contains(t.id)).ToListAsync();

                int nUpdates = 0;
                int nInserts = 0;
                foreach (Precio precioDto in preciosDtos)
                {
                    var precio = existingPrecios.SingleOrDefault(t => t.id == precioDto.id);
                    if (precio != null)
                    {

                        _precioMapper.Map(precioDto, precio);
                        await priceCRUDHelper.Update(precio, false);

                        nUpdates++;
                    }
                    else
                    {
                        precio = await priceCRUDHelper.Create(precioDto);

                        nInserts++;
                    }
                }

                // One SaveChanges commits the whole batch. An exception thrown during the loop
                // skips it, so nothing from this call is saved by it.
                OC.SaveChanges();

                // The summary uses id "0" and reports the counts; for example, five DTOs of which
                // three ids exist give 3 updated and 2 created.
                AddRequestResponse(
                 new RequestResponse("0", ResponseTypeMessage.SuccessOperation, $"Precios actualizados en lote exitosamente. {nUpdates} precios actualizados, {nInserts} precios creados")
                 );
            }
            catch (Exception ex)
            {
                AddRequestResponse(
                    new RequestResponse("", ResponseTypeMessage.ErrorOperation, ex.Message + " " + ex.InnerException?.Message)
                     );
            }

            return RequestResponses;
        }

    }
}
