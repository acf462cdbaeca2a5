/*
 * Exposes the mobile-device inventory balance sync table to the web API. It can read all rows as
 * DTOs, and it can merge a batch of incoming balances into the table. Both methods build an
 * AutoMapper mapping in both directions between pdasincrosaldosart and PdaProductInventoryBalance.
 * The batch method first loads the matching existing rows and the known article and warehouse
 * codes, then inserts or updates in memory and saves through the context. It reports outcomes
 * through AddRequestResponse instead of throwing.
 */
using AutoMapper;
using ERP.Core.CRUDHelpers;
using ERP.Core.ListsHelpers;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Integration;
using ERP.Integration.Core;
using ERP.Integration.Dtos;
using ERP.Integration.Dtos.Catalogue;
using ERP.Services.Base;
using Microsoft.EntityFrameworkCore;
using System.Net.Http;

namespace ERP.Services.Base.WebApi
{
	public class PdaProductInventoryService : UserBasedService
	{
		public PdaProductInventoryService(ERPContext OC, int userLicenseID)
			: base(OC, userLicenseID) { }

		public PdaProductInventoryService(int userLicenseID)
			: base(userLicenseID) { }

		public PdaProductInventoryService(HttpRequestMessage request)
			: base(request) { }

		public async Task<List<PdaProductInventoryBalance>> GetMobileProductInventoryBalances()
		{
			MapperConfiguration mapperConfiguration = new MapperConfiguration(delegate (IMapperConfigurationExpression cfg)
			{
				cfg.CreateMap<pdasincrosaldosart, PdaProductInventoryBalance>().ReverseMap();
			});
			IMapper mapper = mapperConfiguration.CreateMapper();
			// ProjectTo turns the mapping into a query projection, so the conversion runs inside
			// the database query instead of after loading full entities.
			return await EntityFrameworkQueryableExtensions.ToListAsync(mapper.ProjectTo<PdaProductInventoryBalance>(UOW.pdasincrosaldosartRepo.GetQuery(), null));
		}

		public async Task<List<global::ERP.Entities.Integration.RequestResponse>> CreateOrUpdateInBatch(List<PdaProductInventoryBalance> pdaProductInventoryBalances)
		{
			try
			{
				MapperConfiguration destMapperConfiguration = new MapperConfiguration(delegate (IMapperConfigurationExpression cfg)
				{
					cfg.CreateMap<pdasincrosaldosart, PdaProductInventoryBalance>().ReverseMap();
				});
				IMapper destMapper = destMapperConfiguration.CreateMapper();

				// Existing rows, known article codes and known warehouse codes are each fetched
				// with one Contains query, so the loop below only does lookups in memory.
				var entityIds = pdaProductInventoryBalances.Select(x => x.id).ToList();
				var existingPdaProductInventoryBalances = await UOW.pdasincrosaldosartRepo.GetQuery(t => entityIds.Contains(t.id)).ToListAsync();

				var articuloIds = pdaProductInventoryBalances.Select(t => t.articuloID).Distinct().ToList();
				var articuloIdsInDB = await UOW.ArticuloRepo.GetQuery(t => articuloIds.Contains(t.codigo)).Select(t => t.codigo).ToListAsync();

				var bodegaIds = pdaProductInventoryBalances.Select(t => t.bodegaID).Distinct().ToList();
				var bodegaIdsInDB = await UOW.BodegaRepo.GetQuery(t => bodegaIds.Contains(t.codigo)).Select(t => t.codigo).ToListAsync();


				int records_updated = 0;
				int records_created = 0;

				// Only the first pda row is read, so the outer loop runs at most once and every
				// accepted balance is stamped with that device's code. If there is no pda row,
				// nothing is saved and both counters stay 0.
				foreach (var pda in UOW.pdaRepo.GetQuery().Take(1).Select(p => new { p.codigo, p.nombre, p.vendedorID }).ToList())
				{
					foreach (var pdaProductInventoryBalance in pdaProductInventoryBalances)
					{
						// A balance without codpda is taken for this device, while one that names
						// another device is skipped.
						if (pdaProductInventoryBalance.codpda != null)
						{
							if (pdaProductInventoryBalance.codpda != pda.codigo)
							{
								continue;
							}
						}

						// A balance whose article or warehouse code is unknown is skipped and not
						// counted. For example, 5 inputs with one unknown warehouse give counts
						// that add up to 4.
						if (articuloIdsInDB.Contains(pdaProductInventoryBalance.articuloID) && bodegaIdsInDB.Contains(pdaProductInventoryBalance.bodegaID))
						{
							var existingPdaSyncAddress = existingPdaProductInventoryBalances.SingleOrDefault(t => t.id == pdaProductInventoryBalance.id);
							if (existingPdaSyncAddress != null)
							{
								// Update
								destMapper.Map(pdaProductInventoryBalance, existingPdaSyncAddress);
								existingPdaSyncAddress.codpda = pda.codigo;
								existingPdaSyncAddress.action = "UPDATE";
								records_updated += 1;
							}
							else
							{
								// Insert
								existingPdaSyncAddress = destMapper.Map<pdasincrosaldosart>(pdaProductInventoryBalance);
								existingPdaSyncAddress.codpda = pda.codigo;
								existingPdaSyncAddress.action = "INSERT";
								OC.pdasincrosaldosart.Add(existingPdaSyncAddress);
								records_created += 1;
							}
						}
					}
					OC.SaveChanges();
				}

				// The message carries both counts; for example, 3 updates and 2 inserts read "3
				// actualizadas, 2 creadas".
				AddRequestResponse(new global::ERP.Entities.Integration.RequestResponse("0", global::ERP.Constants.Others.ResponseTypeMessage.Success, $"Saldos de inventario mobiles actualizados en lote exitosamente. {records_updated} actualizadas, {records_created} creadas"));
			}
			catch (Exception ex)
			{
				// Any exception, including one from SaveChanges, becomes an error response that
				// combines the outer and inner messages. It is not rethrown.
				AddRequestResponse(new global::ERP.Entities.Integration.RequestResponse("", global::ERP.Constants.Others.ResponseTypeMessage.Error, ex.Message + " " + ex.InnerException?.Message));
			}

			return RequestResponses;
		}
	}
}
