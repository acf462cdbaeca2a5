/*
 * Exposes price lists to an integration layer. Reads go through ListPriceCRUDHelper and are cloned
 * into Entities.Integration.ListaPrecio objects. Writes call a helper or the context, then
 * OC.SaveChanges, and report the outcome as RequestResponse entries. Insert, Update and Delete
 * each handle one list by its codigo. CreateOrUpdateInBatch loads all matching stored lists in one
 * query, then updates or adds each one. Write methods catch every exception, record it as an Error
 * response with an empty code and return RequestResponses instead of throwing, so callers must
 * inspect the response types to detect failure.
 */
using AutoMapper;
using Fennetix.Common.Serialization;
using ERP.Constants.Others;
using ERP.Core;
using ERP.Entities;
using ERP.Entities.Integration;
using ERP.EntityServices;
using ERP.DAL.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;

namespace ERP.Services.Base 
{
    /// <summary>
    /// Service bound to a user license; OC, UOW, AddRequestResponse and RequestResponses are
    /// inherited from UserBasedService.
    /// </summary>
    public class ListaprecioService : UserBasedService
    {
        #region Ctor

        /// <summary>
        /// The three constructors only forward to the base class, taking an existing context, a
        /// license id or an HTTP request.
        /// </summary>
        public ListaprecioService(ERPContext OC, int userLicenseID)
            : base(OC, userLicenseID)
        {
        }

        public ListaprecioService(int userLicenseID)
            : base(userLicenseID)
        {
        }

        public ListaprecioService(HttpRequestMessage request)
            : base(request)
        {
        }

        #endregion

        #region Methods

        #region Get Listaprecio
        /// <summary>
        /// Obtener lista de precios
        /// </summary>
        public async Task<IEnumerable<Entities.Integration.ListaPrecio>> Get()
        {
            var results = await new ListPriceCRUDHelper(OC).Get();
            // A null result from the helper is passed on as null rather than as an empty sequence,
            // so callers must check for it.
            if (results != null)
            {
                return CloneHelper.CloneTo<Entities.Integration.ListaPrecio>(results);
            } 
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Obtener lista de precios por codigo
        /// </summary>
        /// <param name="codigo">Codigo de Lista de Precios</param>
        public async Task<Entities.Integration.ListaPrecio> Get(string codigo)
        {
            var listaprecio = await new ListPriceCRUDHelper(OC).Get(codigo);
            // An unknown codigo gives null, not an exception.
            if (listaprecio != null)
            {
                return CloneHelper.CloneTo<Entities.Integration.ListaPrecio>(listaprecio);
            }
            else
            {
                return null;
            }
        }
        #endregion

        #region Insert listaprecio
        /// <summary>
        /// Insertar lista de precios
        /// </summary>
        /// <param name="pricelist_param">Entidad de Lista de Precios</param>
        public async Task<List<Entities.Integration.RequestResponse>> Insert(Entities.Integration.ListaPrecio pricelist_param)
        {
            try
            {
                var listpriceHelper = new ListPriceCRUDHelper(OC);

                // Existence is checked by codigo only; an existing list is left untouched and
                // reported as Information, not as an error.
                var qr = OC.listprecio.Where(a => a.codigo == pricelist_param.codigo).FirstOrDefault();

                if (qr == null)  // Sí no existe se creará
                {
                    await listpriceHelper.Create(pricelist_param);

                    // The save runs after Create, so the Success response is recorded only once
                    // saving has returned; if saving throws, the catch records an Error instead.
                    OC.SaveChanges();

                    AddRequestResponse(new Entities.Integration.RequestResponse(pricelist_param.codigo, ResponseTypeMessage.Success, "Lista de precios creada exitosamente"));
                }
                else
                {
                    AddRequestResponse(new Entities.Integration.RequestResponse(pricelist_param.codigo, ResponseTypeMessage.Information, "La lista de precios ya existente"));
                }
            }
            catch (Exception ex)
            {
                // The error carries an empty code, so the failing codigo is not identified; with
                // no inner exception the message just ends in a space.
                AddRequestResponse(new Entities.Integration.RequestResponse("", ResponseTypeMessage.Error, ex.Message + " " + ex.InnerException?.Message));
            }

            return RequestResponses;
        }
        #endregion

        #region Update Listaprecio
        /// <summary>
        /// Actualizar lista de precios
        /// </summary>
        /// <param name="pricelist_param">Entidad de Lista de Precios</param>
        public async Task<List<Entities.Integration.RequestResponse>> Update(Entities.Integration.ListaPrecio pricelist_param)
        {
            try
            {
                var listpriceHelper = new ListPriceCRUDHelper(OC);

                // The integration object is cloned into the stored listprecio type before the
                // helper sees it, and the Success code is taken from the entity the helper returns
                // rather than from the input.
                var listaprecio = CloneHelper.CloneTo<Entities.listprecio>(pricelist_param);

                var updatedListprice = await listpriceHelper.Update(listaprecio);

                OC.SaveChanges();

                AddRequestResponse(new Entities.Integration.RequestResponse(updatedListprice.codigo, ResponseTypeMessage.Success, "Lista de precios actualizada exitosamente"));
            }
            catch (Exception ex)
            {
                AddRequestResponse(new Entities.Integration.RequestResponse("", ResponseTypeMessage.Error, ex.Message + " " + ex.InnerException?.Message));
            }

            return RequestResponses;
        }
        #endregion

        #region Delete Listaprecio
        /// <summary>
        /// Eliminar lista de precios
        /// </summary>
        /// <param name="codigo"> Codigo de Lista de precios</param>
        public async Task<List<Entities.Integration.RequestResponse>> Delete(string codigo)
        {
            try
            {
                var listpriceHelper = new ListPriceCRUDHelper(OC);

                await listpriceHelper.Delete(codigo);

                OC.SaveChanges();

                AddRequestResponse(new Entities.Integration.RequestResponse(codigo, ResponseTypeMessage.Success, "Lista de precios eliminada exitosamente"));
            }
            catch (Exception ex)
            {
                AddRequestResponse(new Entities.Integration.RequestResponse("", ResponseTypeMessage.Error, ex.Message + " " + ex.InnerException?.Message));
            }

            return RequestResponses;
        }
        #endregion

        public async Task<List<Entities.Integration.RequestResponse>> CreateOrUpdateInBatch(List<Entities.Integration.ListaPrecio> listaPrecioDtos)
        {
            try
            {
                // The AutoMapper configuration is rebuilt on every call; it maps ListaPrecio onto
                // listprecio so existing records can be overwritten in place.
                var _listprecioMapper = new MapperConfiguration(cfg =>
                {
                    cfg.CreateMap<ERP.Entities.Integration.ListaPrecio, ERP.Entities.listprecio>();
                }).CreateMapper();
                var entityIds = listaPrecioDtos.Select(x => x.codigo).ToList();
                // One query loads every stored list whose codigo appears in the input, instead of
                // one lookup per item.
                var existingEntities = await UOW.ListPrecioRepo
                    .GetQuery(t => entityIds.Contains(t.codigo)).ToListAsync();

                int updatedCount = 0;
                int createdCount = 0;

                foreach (var listaPrecioDto in listaPrecioDtos)
                {
                    // SingleOrDefault throws if two loaded records share a codigo, and the catch
                    // then reports the whole batch as an Error. Added entities are not put into
                    // existingEntities, so a codigo repeated in the input and not yet stored is
                    // added twice.
                    var existingEntity = existingEntities.SingleOrDefault(t => t.codigo == listaPrecioDto.codigo);
                    if (existingEntity != null) // Its an update
                    {
                        // Map copies the DTO's properties onto the loaded entity instead of
                        // creating a new one.
                        _listprecioMapper.Map(listaPrecioDto, existingEntity);
                        updatedCount++;
                    } 
                    else // Its a create
                    {
                        existingEntity = CloneHelper.CloneTo<ERP.Entities.listprecio>(listaPrecioDto);
                        OC.listprecio.Add(existingEntity);
                        createdCount++;
                    }
                }

                // A single SaveChanges persists all updates and additions; an empty input list
                // still reaches here and reports 0 updated and 0 created.
                OC.SaveChanges();

                // Example: three DTOs, two of whose codigos are already stored, give "2
                // actualizadas, 1 creadas"; the summary uses code "0" since it covers many lists.
                AddRequestResponse(new Entities.Integration.RequestResponse("0", ResponseTypeMessage.Success, $"Listas de precios actualizadas en lote exitosamente. {updatedCount} actualizadas, {createdCount} creadas"));
            }
            catch (Exception ex)
            {
                AddRequestResponse(new Entities.Integration.RequestResponse("", ResponseTypeMessage.Error, ex.Message + " " + ex.InnerException?.Message));
            }

            return RequestResponses;
        }
        #endregion
    }
}
