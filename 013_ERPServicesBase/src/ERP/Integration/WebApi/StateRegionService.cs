using AutoMapper;
using ERP.Core.CRUDHelpers;
using ERP.Core.ListsHelpers;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Integration;
using ERP.Integration.Dtos;
using ERP.Integration.Dtos.Catalogue;
using System.Net.Http;

namespace ERP.Services.Base.WebApi
{
	public class StateRegionService : UserBasedService
	{
		public StateRegionService(ERPContext OC, int userLicenseID)
			: base(OC, userLicenseID)
		{

		}

		public StateRegionService(int userLicenseID)
			: base(userLicenseID)
		{

		}

		public StateRegionService(HttpRequestMessage request)
			: base(request)
		{

		}

		/// <summary>
		/// Gets a list of states or regions
		/// </summary>
		/// <returns>IEnuerable of stateRegion</returns>
		public async Task<IEnumerable<StateRegion>> GetAllStateRegions()
		{
			// Each call makes its own helper over the shared context and disposes it when the
			// method returns.
			using var crudHelper = new StateRegionCRUDHelper(OC);
			return await crudHelper.GetIntegrationStateRegions();
		}

		/// <summary>
		/// Gets a specific state or region
		/// </summary>
		/// <param name="codigo">Code needed</param>
		/// <returns>Specific state or region</returns>
		public async Task<StateRegion> GetStateRegion(string codigo)
		{
			using var crudHelper = new StateRegionCRUDHelper(OC);
			return await crudHelper.GetIntegrationStateRegion(codigo);
		}

		/// <summary>
		/// Creates or updates a specific state or region
		/// </summary>
		/// <param name="stateRegion">Complete object of state or region</param>
		/// <returns>State or region created or updated</returns>
		public async Task<StateRegion> CreateOrUpdateStateRegion(StateRegion stateRegion)
		{
			using var crudHelper = new StateRegionCRUDHelper(OC);
			// The single item is wrapped in a list to reuse the batch path; SingleOrDefault gives
			// null when no result comes back and throws if more than one does.
			var result = (await crudHelper.CreateOrUpdateFromIntegrationStateRegions(new List<StateRegion>() { stateRegion })).SingleOrDefault();

			return result;
		}

		/// <summary>
		/// Deletes a specific state or region
		/// </summary>
		/// <param name="codigo">State or region code needed</param>
		public async Task DeleteStateRegion(string codigo)
		{
			using var crudHelper = new StateRegionCRUDHelper(OC);
			// Deletion goes through the batch delete with a one-item list.
			await crudHelper.DeleteStateRegions(new List<string>() { codigo });
		}

		/// <summary>
		/// Creates or updates a lot of states or regions
		/// </summary>
		/// <param name="stateRegions">Complete list of states or regions</param>
		/// <returns>State or region created or updated</returns>
		public async Task<List<StateRegion>> CreateOrUpdateStateRegions(List<StateRegion> stateRegions)
		{
			using var crudHelper = new StateRegionCRUDHelper(OC);
			// The whole list is passed to the helper in one call, and its result is returned as
			// is.
			var result = await crudHelper.CreateOrUpdateFromIntegrationStateRegions(stateRegions);

			return result;
		}
	}
}
