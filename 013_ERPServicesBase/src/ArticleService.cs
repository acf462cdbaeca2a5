/*
 * Exposes article (articulo) records to callers as Articulo DTOs and writes them back through
 * ProductCRUDHelper and the shared ERPContext OC. Reads copy entities into DTOs with CloneHelper.
 * For writes, the helper creates or updates the entity, and the method then calls OC.SaveChanges
 * once. Write methods do not throw: each failure becomes RequestResponse entries added through the
 * base class, and the method returns the inherited RequestResponses list. CreateOrUpdateInBatch
 * loads all matching codes in one query and saves once after the whole loop.
 */
using AutoMapper;
using Fennetix.Common.Serialization;
using ERP.Constants.Others;
using ERP.Core;
using ERP.Core.Exceptions;
using ERP.Core.Mobile;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.Entities;
using ERP.Entities.Integration;
using ERP.Entities.Mobile;
using ERP.Entities.Mobile.Dtos;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using ERP.Entities.Mobile.Resources;
using System.Net.Http;
using articulo = ERP.Entities.articulo;

namespace ERP.Services.Base
{
    public class ArticleService : CatalogBaseService
    {
        /// <summary>
        /// The three constructors forward to CatalogBaseService with one of three inputs: an
        /// existing context plus a license id, a license id only, or the incoming HTTP request.
        /// </summary>
        public ArticleService(ERPContext OC, int userLicenseID) : base(OC, userLicenseID)
        {
        }

        public ArticleService(int userLicenseID) : base(userLicenseID)
        {
        }

        public ArticleService(HttpRequestMessage request) : base(request)
        {
        }

        public IEnumerable<Articulo> GetArticles()
        {
            // AsNoTracking keeps the whole table out of the change tracker, because the rows are
            // only copied into DTOs.
            var articuloEntities = OC.articulo.AsNoTracking().ToList();
            var articulos = CloneHelper.CloneTo<Articulo>(articuloEntities);
            return articulos;
        }

        public Articulo GetArticle(string codigo)
        {
            // SingleOrDefault returns null when no row has this codigo, which is handled below,
            // and throws InvalidOperationException if two rows share it. Unlike GetArticles, this
            // query is tracked.
            var article = OC.articulo.Where(a => a.codigo == codigo).SingleOrDefault();
            if (article == null)
                throw new ApplicationException($"El código de articulo: {codigo} no existe en la base de datos");

            var articulo = CloneHelper.CloneTo<Articulo>(article);
            return articulo;
        }

        public async Task<List<RequestResponse>> InsertArticle(Articulo newArticle)
        {
            try
            {
                var productCRUDHelper = new ProductCRUDHelper(OC);
                // The helper builds the entity from the DTO; nothing reaches the database until
                // SaveChanges on the next line.
                var articuloEntity = await productCRUDHelper.CreateProduct(newArticle);
                OC.SaveChanges();

                AddRequestResponse(new RequestResponse(articuloEntity.codigo, ResponseTypeMessage.Info, "Artículo creado exitosamente"));
            }
            catch (ValidationException vEx)
            {
                // A validation failure yields one Error entry with the exception message, plus one
                // Error entry per item in Validations, all keyed by the DTO's codigo. For example,
                // two failed rules give three entries.
                AddRequestResponse(new RequestResponse(newArticle.codigo, ResponseTypeMessage.Error, vEx.Message));
                foreach (var validation in vEx.Validations)
                    AddRequestResponse(new RequestResponse(newArticle.codigo, ResponseTypeMessage.Error, validation));
            }
            catch (Exception ex)
            {
                // Any other failure becomes a single Warning, with the inner exception's message
                // appended when there is one.
                AddRequestResponse(new RequestResponse(newArticle.codigo, ResponseTypeMessage.Warning, $"{ex.Message} {ex.InnerException?.Message}"));
            }

            return RequestResponses;
        }

        public async Task<List<RequestResponse>> UpdateArticle(Articulo articuloDto)
        {
            try
            {
                // The map copies Articulo DTO properties onto an existing articulo entity and is
                // rebuilt on every call.
                var _articuloMapper = new MapperConfiguration(cfg => 
                {
                    cfg.CreateMap<Articulo, articulo>();
                }).CreateMapper();
                var productCRUDHelper = new ProductCRUDHelper(OC);

                // The tracked entity is looked up by codigo, so mapping onto it and then calling
                // SaveChanges updates that row in place.
                var existingEntity = await UOW.ArticuloRepo.GetQuery(t => t.codigo == articuloDto.codigo)
                  .SingleOrDefaultAsync();

                _articuloMapper.Map(articuloDto, existingEntity);

                var articuloEntity = await productCRUDHelper.UpdateProduct(existingEntity, true);
                OC.SaveChanges();

                AddRequestResponse(new RequestResponse(articuloEntity.codigo, ResponseTypeMessage.Info, "Artículo actualizado exitosamente"));
            }
            catch (ValidationException vEx)
            {
                AddRequestResponse(new RequestResponse(articuloDto.codigo, ResponseTypeMessage.Error, vEx.Message));
                foreach (var validation in vEx.Validations)
                    AddRequestResponse(new RequestResponse(articuloDto.codigo, ResponseTypeMessage.Error, validation));

            }
            catch (Exception ex)
            {
                // Unlike the validation branch, this Warning carries an empty code rather than the
                // DTO's codigo.
                AddRequestResponse(new RequestResponse("", ResponseTypeMessage.Warning, $"{ex.Message} {ex.InnerException?.Message}"));
            }

            return RequestResponses;
        }

        public async Task<List<RequestResponse>> CreateOrUpdateInBatch(List<Articulo> articulosDtos)
        {
            try
            {
                var _articuloMapper = new MapperConfiguration(cfg =>
                {
                    cfg.CreateMap<Articulo, articulo>();
                }).CreateMapper();
                var productCRUDHelper = new ProductCRUDHelper(OC);

                var articuloIds = articulosDtos.Select(x => x.codigo).ToList();
                // One Contains query fetches every existing article whose codigo is in the batch,
                // so the loop below needs no per-item query.
                var existingEntities = await UOW.ArticuloRepo.GetQuery(t => articuloIds.Contains(t.codigo))
                  .ToListAsync();

                int nUpdates = 0;
                int nInserts = 0;

                foreach (var articuloDto in articulosDtos)
                {
                    // SingleOrDefault on the in-memory list throws if two loaded entities share a
                    // codigo, which ends the batch before any save. If the same existing code
                    // appears twice in the input, both DTOs map onto one entity and the later
                    // values win.
                    var articuloEntity = existingEntities.SingleOrDefault(t => t.codigo == articuloDto.codigo);
                    if (articuloEntity != null)
                    {
                        _articuloMapper.Map(articuloDto, articuloEntity);
                        await productCRUDHelper.UpdateProduct(articuloEntity, false);
                        nUpdates++;
                    }
                    else
                    {
                        articuloEntity = await productCRUDHelper.CreateProduct(articuloDto);
                        nInserts++;
                    }
                }
                // A single SaveChanges after the loop persists all inserts and updates together,
                // and an exception anywhere in the loop skips it. Example: 3 DTOs, 2 of whose
                // codes exist, report 2 actualizados and 1 creados below.
                OC.SaveChanges();

                AddRequestResponse(new RequestResponse("0", ResponseTypeMessage.Info, $"Articulos creados/actualizados en lote exitosamente. {nUpdates} articulos actualizados, {nInserts} articulos creados"));
            }
            catch (Exception ex)
            {
                // There is no ValidationException branch here, so validation failures from the
                // helper also end up as a single Warning.
                AddRequestResponse(new RequestResponse("", ResponseTypeMessage.Warning, $"{ex.Message} {ex.InnerException?.Message}"));
            }

            return RequestResponses;
        }
    }
}
