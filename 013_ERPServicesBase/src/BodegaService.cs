/*
 * Serves warehouses (bodega) as Bodega DTOs and writes them through WarehouseCRUDHelper on the
 * shared context OC. Each read or single write creates a new helper over OC. Writes then call
 * OC.SaveChanges and report the outcome as RequestResponse entries collected by the base class
 * instead of throwing. Reads return null when the helper gives null. The batch method works
 * without the helper: it maps onto loaded entities or adds new ones to OC.bodega, then saves once.
 */
using ERP.DAL;
using ERP.DAL.Core;
using ERP.Entities;
using ERP.Entities.Integration;
using ERP.Constants.Others;
using AutoMapper;
using Fennetix.Common.Serialization;
using ERP.Core;
using Microsoft.EntityFrameworkCore;
using ERP.Entities.Documents;
using System.Net.Http;

namespace ERP.Services.Base
{
    public class BodegaService : UserBasedService
    {
        /// <summary>
        /// Constructor overloads forward to UserBasedService with one of three inputs: a context
        /// plus license id, a license id only, or the HTTP request.
        /// </summary>
        public BodegaService(ERPContext OC, int userLicenseID) : base(OC, userLicenseID)
        {
        }

        public BodegaService(int userLicenseID) : base(userLicenseID)
        {
        }

        public BodegaService(HttpRequestMessage request) : base(request) { }

        public async Task<IEnumerable<Bodega>> GetAll()
        {
            try
            {
                var warehouseEntities = await new WarehouseCRUDHelper(OC).Get();
                // A null result from the helper is passed on as null rather than as an empty
                // sequence.
                if (warehouseEntities != null)
                {
                    var warehouses = CloneHelper.CloneTo<Bodega>(warehouseEntities);
                    return warehouses;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                // Any failure, including one during cloning, is rethrown as an
                // ApplicationException that keeps the original as its inner exception. The
                // original message is appended with no separator.
                throw new ApplicationException("Error obteniendo bodegas" + ex.Message, ex);
            }
        }

        public async Task<Bodega> Get(string codigo)
        {
            var warehouseEntity = await new WarehouseCRUDHelper(OC).Get(codigo);
            if (warehouseEntity != null)
            {
                var warehouse = CloneHelper.CloneTo<Bodega>(warehouseEntity);
                return warehouse;
            }
            else
                return null;
        }

        public async Task<List<RequestResponse>> CreateWarehouse(Bodega bodega)
        {
            try
            {
                // The returned entity is not used, and the success entry below carries an empty
                // code.
                var createWarehouse = await new WarehouseCRUDHelper(OC).Create(bodega);
                OC.SaveChanges();
                AddRequestResponse(new RequestResponse("", ResponseTypeMessage.Info, "Bodega creada exitosamente"));
            }
            catch (Exception ex)
            {
                AddRequestResponse(new RequestResponse("", ResponseTypeMessage.Warning, ex.Message));
            }

            return RequestResponses;
        }

        public async Task<List<RequestResponse>> UpdateWarehouse(Bodega bodega)
        {
            try
            {
                var productCRUDHelper = new WarehouseCRUDHelper(OC);
                // The DTO is cloned into a new bodega instance rather than loaded from the
                // database, and that instance is what Update receives; the code in the success
                // entry comes from what Update returns.
                var warehouseEntity = CloneHelper.CloneTo<bodega>(bodega);

                warehouseEntity = await productCRUDHelper.Update(warehouseEntity);
                OC.SaveChanges();
                AddRequestResponse(new RequestResponse(warehouseEntity.codigo, ResponseTypeMessage.Info, "Bodega actualizada exitosamente"));
            }
            catch (Exception ex)
            {
                AddRequestResponse(new RequestResponse("", ResponseTypeMessage.Warning, ex.Message));
            }

            return RequestResponses;
        }

        public async Task<List<RequestResponse>> DeleteCostCenter(string codigo)
        {
            try
            {
                // Removes the warehouse with this codigo through WarehouseCRUDHelper; the change
                // is written by the SaveChanges that follows.
                await new WarehouseCRUDHelper(OC).DeleteWarehouse(codigo);
                OC.SaveChanges();
                AddRequestResponse(new RequestResponse(codigo, ResponseTypeMessage.Info, "Bodega eliminada exitosamente"));
            }
            catch (Exception ex)
            {
                AddRequestResponse(new RequestResponse("", ResponseTypeMessage.Warning, $"{ex.Message} {ex.InnerException?.Message}"));
            }

            return RequestResponses;
        }

        public async Task<List<RequestResponse>> CreateOrUpdateInBatch(List<Bodega> bodegasDtos)
        {
            try
            {
                var _warehouseMapper = new MapperConfiguration(cfg =>
                {
                    cfg.CreateMap<Bodega, bodega>();
                }).CreateMapper();

                var entityIds = bodegasDtos.Select(c => c.codigo).ToList();
                // One query loads every existing warehouse whose codigo appears in the batch.
                var existingEntities = await UOW.BodegaRepo.GetQuery(t => entityIds.Contains(t.codigo))
                  .ToListAsync();

                int nUpdates = 0;
                int nInserts = 0;

                foreach (var bodegaDto in bodegasDtos)
                {
                    // Throws if two loaded rows share a codigo, which sends the batch to the catch
                    // below with nothing saved. If an existing code appears twice in the input,
                    // the later DTO's values win.
                    var bodegaEntity = existingEntities.SingleOrDefault(t => t.codigo == bodegaDto.codigo);

                    if (bodegaEntity != null)
                    {
                        _warehouseMapper.Map(bodegaDto, bodegaEntity);
                        nUpdates += 1;
                    }
                    else
                    {
                        // New warehouses are cloned from the DTO and added straight to the bodega
                        // set, without WarehouseCRUDHelper.
                        bodegaEntity = CloneHelper.CloneTo<bodega>(bodegaDto);
                        OC.bodega.Add(bodegaEntity);
                        nInserts += 1;
                    }
                }

                // One SaveChanges covers the whole batch. For example, 4 DTOs with 1 existing code
                // report 1 actualizadas and 3 creadas.
                OC.SaveChanges();
                AddRequestResponse(new RequestResponse("0", ResponseTypeMessage.Info, $"Bodegas actualizadas en lote exitosamente. {nUpdates} actualizadas, {nInserts} creadas"));
            }
            catch (Exception ex)
            {
                AddRequestResponse(new RequestResponse("", ResponseTypeMessage.Warning, $"{ex.Message} {ex.InnerException?.Message}"));
            }

            return RequestResponses;
        }

    }
}
