/*
 * Posts a JSON summary of documents to the given URL. The body holds nit and an informacion array
 * with each document's fecha as yyyy-MM-dd, tipo and numero. A non-success status raises
 * HttpRequestException from EnsureSuccessStatusCode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using System.Text.Json;
using System.Text;

namespace Pritetra.WelneDor
{
    public class SolicitudTrasladoInventMakeIntegrator
    {
        public async Task EnviarInfoDocumentosAMakeAsync(string url, string nit, IEnumerable<dynamic> documentos)
        {
            // A new client is created for each call and disposed once the post completes.
            using (var client = new HttpClient())
            {
                // Each document is dynamic, so fecha, tipo and numero are resolved at run time. A
                // missing member throws during serialization, because Select is lazy and only runs
                // inside Serialize.
                var requestBody = new
                {
                    nit = nit,
                    informacion = documentos.Select(d => new
                    {
                        fecha = d.fecha.ToString("yyyy-MM-dd"),
                        tipo = d.tipo,
                        numero = d.numero
                    })
                };

                var jsonContent = new StringContent(JsonSerializer.Serialize(requestBody), Encoding.UTF8, "application/json");
                client.DefaultRequestHeaders.Add("Accept", "application/json");

                var response = await client.PostAsync(url, jsonContent);
                response.EnsureSuccessStatusCode();
            }
        }
    }
}
