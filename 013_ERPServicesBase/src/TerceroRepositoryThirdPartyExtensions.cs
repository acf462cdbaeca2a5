using ERP.DAL;
using ERP.Entities;
using ERP.Lic;
using Microsoft.EntityFrameworkCore;

namespace ERP.Services.Base
{
    /// <summary>
    /// The third-party reads of the integration API on the third-party repository (ThirdService): ERP.Lic.ThirdParty sits in
    /// ERP.Core, above ERP.DAL, so these reads stand beside their caller.
    /// </summary>
    public static class TerceroRepositoryThirdPartyExtensions
    {
        /// <summary>The third party with that id (an empty list when there is none), with its customer data, payment term and salesmen.</summary>
        public static Task<List<ThirdParty>> GetThirdByID(this TerceroRepositoryEF repo, string id)
            => ToThirdParties(repo.GetQuery(t => t.id == id));

        /// <summary>Every third party that is a customer (has its customer row), with its payment term and salesmen.</summary>
        public static Task<List<ThirdParty>> GetThirdPartiesCustomers(this TerceroRepositoryEF repo)
            => ToThirdParties(repo.GetQuery(t => t.cliente != null));

        private static async Task<List<ThirdParty>> ToThirdParties(IQueryable<tercero> query)
        {
            var terceros = await query.AsNoTracking()
                .Include(t => t.cliente).Include(t => t.condipago_condipagoID).Include(t => t.tervend_cliente)
                .OrderBy(t => t.id).ToListAsync();

            return terceros.Select(t => new ThirdParty
            {
                id = t.id,
                idpadre = t.idpadre,
                nombre = t.nombre,
                direccion = t.direccion,
                telefono = t.telefono,
                email = t.email,
                ciudadId = t.ciudadID,
                claseid = t.claseid,
                esvendedor = t.esvendedor,
                tipoctabanco = t.tipoctabanco,
                Customer = t.cliente == null ? null : new Customer { listprecioID = t.cliente.listprecioID, plazo = t.cliente.plazo, cupo = t.cliente.cupo },
                PaymentTerm = t.condipago_condipagoID == null ? null : new PaymentTerm { Codigo = t.condipago_condipagoID.codigo, Nombre = t.condipago_condipagoID.nombre, Plazo = t.condipago_condipagoID.plazo, FpagoID = t.condipago_condipagoID.fpagoID },
                SalesmanCustomers = t.tervend_cliente.Select(v => new SalesmanCustomer { clienteID = v.clienteID, vendedorID = v.vendedorID, predet = v.predet }).ToList(),
            }).ToList();
        }
    }
}
