/*
 * Reads and writes cost centers, exchanging them with callers as Entities.Integration.ccosto DTOs
 * while storing the ccosto entity type. Single-record calls go through CostCenterCRUDHelper over
 * the shared context OC, followed by OC.SaveChanges. Failures become RequestResponse entries
 * collected in the base class, and that list is returned. The batch method loads existing codes
 * once, maps onto them or adds new entities to OC.ccosto, and saves once. The RequestResponse
 * alias selects the Integration type.
 */
using ERP.DAL;
using ERP.DAL.Core;
using ERP.Entities;
using ERP.Constants.Others;
using AutoMapper;
using Fennetix.Common.Serialization;
using ERP.Core;
using Microsoft.EntityFrameworkCore;
using System.Net.Http;
using RequestResponse = ERP.Entities.Integration.RequestResponse;

namespace ERP.Services.Base
{
    public class CcostoService : UserBasedService
    {
        /// <summary>
        /// Constructor overloads forward to UserBasedService with one of three inputs: a context
        /// plus license id, a license id only, or the HTTP request.
        /// </summary>
        public CcostoService(ERPContext OC, int userLicenseID) : base(OC, userLicenseID)
        {
        }

        public CcostoService(int userLicenseID) : base(userLicenseID)
        {
        }

        public CcostoService(HttpRequestMessage request) : base(request) { }

        public async Task<IEnumerable<Entities.Integration.ccosto>> GetAll()
        {
            try
            {
                var ccostoEntities = await new CostCenterCRUDHelper(OC).Get();
                // A null result from the helper is returned as null rather than as an empty
                // sequence.
                if (ccostoEntities != null)
                {
                    var ccostos = CloneHelper.CloneTo<Entities.Integration.ccosto>(ccostoEntities);
                    return ccostos;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as an ApplicationException wrapping the original as its
                // inner exception.
                throw new ApplicationException("Erro obteniendo " + ex.Message, ex);
            }
        }

        public async Task<Entities.Integration.ccosto> Get(string codigo)
        {
            var ccostoEntity = await new CostCenterCRUDHelper(OC).Get(codigo);
            if (ccostoEntity != null)
            {
                var ccosto = CloneHelper.CloneTo<Entities.Integration.ccosto>(ccostoEntity);
                return ccosto;
            }
            else
                return null;
        }

        public async Task<List<RequestResponse>> CreateCCosto(Entities.Integration.ccosto cCost)
        {
            try
            {
                // The created entity is not used, and the success entry carries an empty code.
                var createCCosto = await new CostCenterCRUDHelper(OC).Create(cCost);
                OC.SaveChanges();
                AddRequestResponse(new RequestResponse("", ResponseTypeMessage.Info, "Centro de costos creado exitosamente"));
            }
            catch (Exception ex)
            {
                AddRequestResponse(new RequestResponse("", ResponseTypeMessage.Warning, ex.Message));
            }

            return RequestResponses;
        }

        public async Task<List<RequestResponse>> UpdateCostCenter(Entities.Integration.ccosto cCost)
        {
            try
            {
                var productCRUDHelper = new CostCenterCRUDHelper(OC);
                // CloneHelper turns the Integration DTO into an unattached ccosto entity, which is
                // what Update receives.
                var ccostoEntity = CloneHelper.CloneTo<ccosto>(cCost);

                ccostoEntity = await productCRUDHelper.Update(ccostoEntity);
                OC.SaveChanges();
                // The code in the success entry comes from the entity returned by Update.
                AddRequestResponse(new RequestResponse(ccostoEntity.codigo, ResponseTypeMessage.Info, "Centro de costos actualizado exitosamente"));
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
                // Removes the cost center with this codigo through the helper; the change is
                // written by the SaveChanges that follows.
                await new CostCenterCRUDHelper(OC).DeleteCostCenter(codigo);
                OC.SaveChanges();
                AddRequestResponse(new RequestResponse(codigo, ResponseTypeMessage.Info, "Centro de costos eliminado exitosamente"));
            }
            catch (Exception ex)
            {
                // The Warning appends the inner exception's message when one exists, unlike the
                // create and update paths.
                AddRequestResponse(new RequestResponse("", ResponseTypeMessage.Warning, $"{ex.Message} {ex.InnerException?.Message}"));
            }

            return RequestResponses;
        }

        public async Task<List<RequestResponse>> CreateOrUpdateInBatch(List<Entities.Integration.ccosto> CCostoDtos)
        {
            try
            {
                var _cCostMapper = new MapperConfiguration(cfg =>
                {
                    // Maps the Integration DTO onto the stored ccosto entity type; it is used only
                    // for entities already loaded.
                    cfg.CreateMap<Entities.Integration.ccosto, ccosto>();
                }).CreateMapper();

                var entityIds = CCostoDtos.Select(c => c.codigo).ToList();
                // One Contains query loads every existing cost center whose codigo is in the
                // batch, avoiding a query per item.
                var existingEntities = await UOW.CCostoRepo.GetQuery(t => entityIds.Contains(t.codigo))
                  .ToListAsync();

                int nUpdates = 0;
                int nInserts = 0;

                foreach (var cCostoDto in CCostoDtos)
                {
                    // Throws if two loaded rows share a codigo, ending the batch in the catch with
                    // nothing saved. If an existing code appears twice in the input, the later
                    // DTO's values win.
                    var cCostoEntity = existingEntities.SingleOrDefault(t => t.codigo == cCostoDto.codigo);

                    if (cCostoEntity != null)
                    {
                        _cCostMapper.Map(cCostoDto, cCostoEntity);
                        nUpdates += 1;
                    }
                    else
                    {
                        // Codes not found are cloned into new entities and added directly to the
                        // ccosto set, without CostCenterCRUDHelper.
                        cCostoEntity = CloneHelper.CloneTo<ccosto>(cCostoDto);
                        OC.ccosto.Add(cCostoEntity);
                        nInserts += 1;
                    }
                }

                // One SaveChanges persists the whole batch. For example, 5 DTOs that all exist
                // report 5 actualizadas and 0 creadas.
                OC.SaveChanges();
                AddRequestResponse(new RequestResponse("0", ResponseTypeMessage.Info, $"Centros de costos actualizados en lote exitosamente. {nUpdates} actualizadas, {nInserts} creadas"));
            }
            catch (Exception ex)
            {
                AddRequestResponse(new RequestResponse("", ResponseTypeMessage.Warning, $"{ex.Message} {ex.InnerException?.Message}"));
            }

            return RequestResponses;
        }

    }
}
