/*
 * Calls a remote web API under api/lic and api/niif paths; each method issues one GET to a fixed
 * relative path and returns the response as the requested type through the base class's GetAsync.
 */
using Fennetix.Common.WebApi.Client;
using ERP.Entities;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Pritetra.WelneDor.ServiciosW
{
    public class ModeloLicencias : HttpModelBase
    {
        /// <summary>
        /// The same base address goes to the base constructor and onto each client built below, so
        /// the relative paths resolve against it.
        /// </summary>
        public ModeloLicencias() : base("http://licencias-erp.example/")
        {
        }

        public override HttpClient CreateAndConfigureHttpClient()
        {
            var httpClient = base.CreateAndConfigureHttpClient();
            httpClient.BaseAddress = new System.Uri("http://licencias-erp.example/");
            return httpClient;
        }

        /// <summary>
        /// Returns the boolean the service sends for this path.
        /// </summary>
        public async Task<bool> ActualizacionAutomaticaPublicacion()
        {
            var url = $"api/lic/GetActualizacionAutomaticaPublicacion/";
            return await GetAsync<bool>(url);
        }

        /// <summary>
        /// Returns the service's answer as a single string.
        /// </summary>
        public async Task<string> EmpresasAutorizadasActualizacion()
        {
            var url = $"api/lic/GetEmpresasAutorizadasActualizacion/";
            return await GetAsync<string>(url);
        }

        public async Task<List<niiftaxocomponente>> GetComponentes()
        {
            var url = $"api/niif/GetComponentes/";
            return await GetAsync<List<niiftaxocomponente>>(url);
        }

        public async Task<List<niifxbrlc>> GetXbrlc()
        {
            var url = $"api/niif/GetXbrlc/";
            return await GetAsync<List<niifxbrlc>>(url);
        }

        public async Task<List<niiftaxonomia>> GetTaxonomia()
        {
            var url = $"api/niif/GetTaxonomia/";
            return await GetAsync<List<niiftaxonomia>>(url);
        }
    }
}
