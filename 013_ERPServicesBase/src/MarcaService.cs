/*
 * Exposes brands to an integration layer through BrandCRUDHelper, the context OC and the UOW
 * repository. Reads clone stored marca records into Entities.Integration.Marca and wrap any
 * failure in an ApplicationException. Insert, Update and Delete act on one brand by codigo, and
 * CreateOrUpdateInBatch updates stored brands and adds missing ones in one pass. Each write ends
 * with OC.SaveChanges and reports its result as RequestResponse entries rather than throwing,
 * returning RequestResponses.
 */
using AutoMapper;
using Fennetix.Common.Serialization;
using ERP.Constants.Others;
using ERP.Core;
using ERP.EntityServices;
using ERP.Entities;
using ERP.Entities.Integration;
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
    /// User-license-bound service; the context, unit of work and response list come from
    /// UserBasedService.
    /// </summary>
    public class MarcaService : UserBasedService
    {
        #region Ctor

        /// <summary>
        /// Each constructor only forwards its argument to the matching base constructor.
        /// </summary>
        public MarcaService(ERPContext OC, int userLicenseID)
            : base(OC, userLicenseID)
        {
        }

        public MarcaService(int userLicenseID)
            : base(userLicenseID)
        {
        }

        public MarcaService(HttpRequestMessage request)
            : base(request)
        {
        }
        #endregion

        #region Methods

        #region GET Marca
        /// <summary>
        /// Obtener marcas
        /// </summary>
        public async Task<IEnumerable<Entities.Integration.Marca>> Get()
        {
            try
            {
                var results = await new BrandCRUDHelper(OC).Get();
                // When the helper gives null, null is returned, not an empty sequence.
                if (results != null)
                {
                    return CloneHelper.CloneTo<Entities.Integration.Marca>(results);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Unlike the write methods, reads rethrow: the original exception is kept as
                // InnerException and its message is appended to the prefix.
                throw new ApplicationException("Erro obteniendo " + ex.Message, ex);
            }
        }
        /// <summary>
        /// Obtener marcas por codigo
        /// </summary>
        public async Task<Entities.Integration.Marca> Get(string codigo)
        {
            try
            {
                var marca = await new BrandCRUDHelper(OC).Get(codigo);
                // An unknown codigo gives null.
                if (marca != null)
                {
                    return CloneHelper.CloneTo<Entities.Integration.Marca>(marca);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Erro obteniendo " + ex.Message, ex);
            }
        }
        #endregion

        #region Insert Marca
        /// <summary>
        /// Insertar marca
        /// </summary>
        /// <param name="marca_param">Entidad Marca</param>
        public async Task<List<Entities.Integration.RequestResponse>> Insert(Entities.Integration.Marca marca_param)
        {
            try
            {
                var brandHelper = new BrandCRUDHelper(OC);

                // Only the codigo decides whether a brand exists; an existing brand is reported as
                // Information and not changed.
                var qr = OC.marca.Where(a => a.codigo == marca_param.codigo).FirstOrDefault();

                if (qr == null)  // Sí no existe se creara
                {
                    await brandHelper.Create(marca_param);

                    // The Success response is added only after SaveChanges returns; a failure
                    // there ends in the catch.
                    OC.SaveChanges();

                    AddRequestResponse(new Entities.Integration.RequestResponse(marca_param.codigo, ResponseTypeMessage.Success, "Marca creada exitosamente"));
                }
                else
                {
                    AddRequestResponse(new Entities.Integration.RequestResponse(marca_param.codigo, ResponseTypeMessage.Information, "La Marca ya existe"));
                }
            }
            catch (Exception ex)
            {
                // Here the response holds only ex.Message, while Delete and the batch also append
                // the inner exception's message.
                AddRequestResponse(new Entities.Integration.RequestResponse("", ResponseTypeMessage.Error, ex.Message));
            }

            return RequestResponses;
        }
        #endregion

        #region Update Marca
        /// <summary>
        /// Actualizar marca
        /// </summary>
        /// <param name="marca">Entidad marca </param>
        public async Task<List<Entities.Integration.RequestResponse>> Update(Entities.Integration.Marca marca)
        {
            try
            {
                var brandHelper = new BrandCRUDHelper(OC);
                // The integration object is cloned into the stored marca type for the helper, and
                // the reported code comes from the entity the helper returns.
                var brandMapped = CloneHelper.CloneTo<Entities.marca>(marca);
                var updatedBrand = await brandHelper.Update(brandMapped);

                OC.SaveChanges();

                AddRequestResponse(new Entities.Integration.RequestResponse(updatedBrand.codigo, ResponseTypeMessage.Success, "Marca actualizada exitosamente"));
            }
            catch (Exception ex)
            {
                AddRequestResponse(new Entities.Integration.RequestResponse("", ResponseTypeMessage.Error, ex.Message));
            }

            return RequestResponses;
        }
        #endregion

        #region Delete Marca
        /// <summary>
        /// Eliminar marca
        /// </summary>
        /// <param name="codigo"> Codigo de marca</param>
        public async Task<List<Entities.Integration.RequestResponse>> Delete(string codigo)
        {
            try
            {
                var brandHelper = new BrandCRUDHelper(OC);

                await brandHelper.Delete(codigo);

                OC.SaveChanges();

                // The Success response echoes the codigo argument.
                AddRequestResponse(new Entities.Integration.RequestResponse(codigo, ResponseTypeMessage.Success, "Marca eliminada exitosamente"));
            }
            catch (Exception ex)
            {
                AddRequestResponse(new Entities.Integration.RequestResponse("", ResponseTypeMessage.Error, ex.Message + " " + ex.InnerException?.Message));
            }

            return RequestResponses;
        }
        #endregion

        public async Task<List<Entities.Integration.RequestResponse>> CreateOrUpdateInBatch(List<Entities.Integration.Marca> marcasDtos)
        {
            try
            {
                // A new mapper is built per call, mapping Marca onto marca so loaded records are
                // overwritten in place.
                var _marcaMapper = new MapperConfiguration(cfg =>
                {
                    cfg.CreateMap<ERP.Entities.Integration.Marca, ERP.Entities.marca>();
                }).CreateMapper();
                var entityIds = marcasDtos.Select(x => x.codigo).ToList();
                // A single query fetches every stored brand whose codigo is in the input list.
                var existingEntities = await UOW.MarcaRepo
                    .GetQuery(t => entityIds.Contains(t.codigo)).ToListAsync();

                int updatedCount = 0;
                int createdCount = 0;

                foreach (var marcaDto in marcasDtos)
                {
                    // Two loaded brands with the same codigo make SingleOrDefault throw, failing
                    // the whole batch through the catch. A new brand is not added to
                    // existingEntities, so an unstored codigo repeated in the input is added
                    // twice.
                    var existingEntity = existingEntities.SingleOrDefault(t => t.codigo == marcaDto.codigo);
                    if (existingEntity != null) // Its an update
                    {
                        // The DTO's properties are copied onto the loaded entity itself.
                        _marcaMapper.Map(marcaDto, existingEntity);
                        updatedCount++;
                    }
                    else // Its a create
                    {
                        existingEntity = CloneHelper.CloneTo<ERP.Entities.marca>(marcaDto);
                        OC.marca.Add(existingEntity);
                        createdCount++;
                    }
                }

                // One SaveChanges writes every update and addition; a null input list throws
                // earlier at Select and is reported as an Error.
                OC.SaveChanges();

                // Example: four DTOs with one stored codigo give "1 actualizadas, 3 creadas" under
                // code "0".
                AddRequestResponse(new Entities.Integration.RequestResponse("0", ResponseTypeMessage.Success, $"Marcas actualizadas en lote exitosamente. {updatedCount} actualizadas, {createdCount} creadas"));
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
