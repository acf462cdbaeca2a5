/*
 * Passes city requests through to CityCRUDHelper, using ERP.Integration.Dtos.City as the exchange
 * type. Each method creates its own helper over OC and disposes it when the method ends, through
 * using var. No method here calls OC.SaveChanges or builds RequestResponse entries; results and
 * exceptions come straight from the helper.
 */
using ERP.Constants.Others;
using ERP.Core;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.Integration.Dtos;
using System.Net.Http;

namespace ERP.Services.Base
{
    public class CityService : UserBasedService
    {
        /// <summary>
        /// Constructor overloads forward to UserBasedService with one of three inputs: a context
        /// plus license id, a license id only, or the HTTP request.
        /// </summary>
        public CityService(ERPContext OC, int userLicenseID) : base(OC, userLicenseID)
        {
        }

        public CityService(int userLicenseID) : base(userLicenseID)
        {
        }

        public CityService(HttpRequestMessage request) : base(request) { }

        public async Task<IEnumerable<ERP.Integration.Dtos.City>> GetAllCities()
        {
            using var crudHelper = new CityCRUDHelper(OC);
            return await crudHelper.GetIntegrationCities();
        }

        public async Task<ERP.Integration.Dtos.City> GetCity(string codigo)
        {
            using var crudHelper = new CityCRUDHelper(OC);
            return await crudHelper.GetIntegrationCity(codigo);
        }

        public async Task<ERP.Integration.Dtos.City> CreateOrUpdateCity(ERP.Integration.Dtos.City city)
        {
            using var crudHelper = new CityCRUDHelper(OC);

            // The single city is wrapped in a list so that the batch helper method can handle it.
            var cities = new List<ERP.Integration.Dtos.City>()
            {
                city
            };

            var ciertohja = await crudHelper.CreateOrUpdateFromIntegrationCities(cities);
            // SingleOrDefault gives null if the helper returns no city and throws if it returns
            // more than one.
            var cityResult = ciertohja.SingleOrDefault();

            return cityResult;
        }

        public async Task DeleteCity(string codigo)
        {
            using var crudHelper = new CityCRUDHelper(OC);
            // The single code is wrapped in a list because the helper only deletes by list.
            await crudHelper.DeleteCities(new List<string>() { codigo });
        }

        public async Task<List<ERP.Integration.Dtos.City>> CreateOrUpdateCities(List<ERP.Integration.Dtos.City> cities)
        {
            using var crudHelper = new CityCRUDHelper(OC);
            return await crudHelper.CreateOrUpdateFromIntegrationCities(cities);
        }
    }
}
