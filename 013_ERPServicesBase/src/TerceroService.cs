using BasesG;
using Fennetix.Common.Serialization;
using ERP.Constants;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities.Mobile;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using dtoLic = ERP.Entities.DTO;
using tempLic = ERP.Entities.Mobile;

namespace ERP.Services.Base;

/// <summary>
/// Lookups of third parties (customers and salespeople) for the current user license; the results
/// are transport DTOs or cloned entities.
/// </summary>
public class TerceroService : UserBasedService
{
	/// <summary>
	/// Constructor para proveer un OC determinado
	/// </summary>
	/// <param name="OC"></param>
	/// <param name="userLicenseID"></param>
	public TerceroService(ERPContext OC, int userLicenseID): base(OC, userLicenseID)
	{
	}

	/// <summary>
	/// Constructor que obtiene el OC de los 'contextProviders' del OCTransientProvider
	/// </summary>
	/// <param name="userLicenseID"></param>
	public TerceroService(int userLicenseID): base(userLicenseID)
	{
	}

	/// <summary>
	/// Constructor que obtiene la info de la empresa de la base de datos en un encabezado, se usa para intergración web api
	/// </summary>
	/// <param name="request"></param>
	public TerceroService(HttpRequestMessage request): base(request) { }

	/// <summary>
	/// Retorna la lista de terceros según los filtros
	/// </summary>
	/// <param name="searchText"></param>
	/// <param name="matchOnlyExtactId"></param>
	/// <param name="thirdClasses"></param>
	/// <returns></returns>
	public async Task<List<dtoLic.terceroDTO>> GetSearchTerceros(string? searchText = null, bool matchOnlyExtactId = false, ClasesTercero[]? thirdClasses = null)
	{
		// The text filter and the class filter are both optional and are passed to the repository
		// unchanged.
		return await UOW.TerceroRepo.SearchAsync(searchText, matchOnlyExtactId, thirdClasses);
	}

	/// <summary>
	/// Retorna el tercero con el 'codigo' del parámetro
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public async Task<tercero> GetTercero(string id)
	{
		// The repository result is cloned for transport without a null check on the third party it
		// returns.
		var tercero = await UOW.TerceroRepo.GetByIdAsync<string>(id);
		var result = tercero.CloneTo<Entities.Mobile.tercero>(prepareForTransport: true);

		return result;
	}

	/// <summary>
	/// Retorna los documentos donde está presente el tercero
	/// </summary>
	/// <param name="id"></param>
	/// <param name="initDate"></param>
	/// <param name="endDate"></param>
	/// <returns></returns>
	public async Task<List<dtoLic.documentoDTO>> GetHistorical(string id, DateTime initDate, DateTime? endDate = null)
	{
		// The document history is limited to documents for this third party within the date range;
		// endDate is optional.
		var historical = await UOW.DocumentoRepo.GetDocumentDTOs(initDate, endDate, terceroID: id);
		return historical;
	}

	/// <summary>
	/// Retorna los terceros de tipo "CLI" que están asignados al "PDA" de la licencia.
	/// </summary>
	/// <returns></returns>
	/// <exception cref="ArgumentNullException">Cuando no consigue los clientes del PDA</exception>
	public async Task<List<dtoLic.clienteDTO>> GetValidClientes()
	{
		// The customer list is limited to the PDA assigned to the caller's license.
		var pdaID = LicHelper.GetPdaID(UserLicenseID);

		var clientes = await UOW.TerceroRepo.GetClientesByPda(pdaID);

		// A null list from the repository is treated as an error and reported against the PDA id,
		// while an empty list is returned as is.
		if (clientes == null)
			throw new ArgumentNullException("pdaID", "No se pudo validar los clientes para el PDA: " + pdaID);

		return clientes;
	}

	/// <summary>
	/// Retorna los terceros de tpo "VEN" o que tengan el check de vendedor
	/// </summary>
	/// <returns></returns>
	public async Task<List<dtoLic.vendedorDTO>> GetValidVendedores()
	{
		var vendedores = await UOW.TerceroRepo.GetVendedoresAsync();

		return vendedores;
	}
}
