/*
 * Builds, for every article whose entidadderivada equals 2, a PremioVariante holding the article's
 * code and name plus one DetalleCaracteristica per variant combination of its base article.
 * Articles, base articles and variant combinations are each read once into memory. All matching
 * between them is then done with LINQ over those lists rather than with further queries. The
 * service gets its context OC through the UserBasedService base constructors.
 */
using ERP.Entities;
using ERP.Entities.Integration;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace ERP.Services.Base
{
    public class PremioCaracteristicaService : UserBasedService
    {

        public PremioCaracteristicaService(DAL.Core.ERPContext OC, int userLicenseID) : base(OC, userLicenseID) { }
        public PremioCaracteristicaService(int userLicenseID) : base(userLicenseID) { }
        public PremioCaracteristicaService(HttpRequestMessage request) : base(request) { }

        public IEnumerable<PremioVariante> GetPremiosCaracteristicasPellarel()
        {
            var premioCaracteristicaList = new List<PremioVariante>();
            var articulos = OC.articulo.Include(t => t.articulobase).Where(f => f.entidadderivada == 2).ToList();
            var articulosBase = OC.articulobase.ToList();
            // The Include calls load the base article (with its parent), the attribute and the
            // text value on each combination, because the inner loop reads all of these
            // navigations with no null checks.
            var varianteCombinacion = OC.artvariantecombinacion.Include(t => t.articulobase.articulobasepadre).Include(t => t.artatributo).Include(t => t.artvalor.artvalortexto).ToList();

            int secuencial = 0;

            foreach (var art in articulos)
            {

                PremioVariante premioCaracteristica = new PremioVariante();
                premioCaracteristica.PremioPadre = new PremioPadre();
                premioCaracteristica.Detalle = new List<DetalleCaracteristica>();

                premioCaracteristica.PremioPadre.Codigo = art.codigo;
                premioCaracteristica.PremioPadre.Nombre = art.detalle;
                // Resetting to zero for each article numbers each article's details 1, 2, 3 on
                // their own. An article with no combinations still yields a PremioVariante, with
                // an empty Detalle list.
                secuencial = 0;
                // A combination belongs to the article when its articulobasevarianteID is the id
                // of a base article whose articulobasepadreID is this article's base id. For
                // example, base 10 with children 11 and 12 picks the combinations of 11 and 12,
                // ordered so that those of 11 come first.
                foreach (var variante in varianteCombinacion.OrderBy(f => f.articulobasevarianteID).Where(f => articulosBase.Where(r2 => r2.articulobasepadreID == art.articulobase.id).Select(r2 => r2.id).Contains(f.articulobasevarianteID)))
                {
                    secuencial += 1;
                    DetalleCaracteristica premioCaracteristicaDetalle = new DetalleCaracteristica();

                    premioCaracteristicaDetalle.articuloID = art.codigo;
                    premioCaracteristicaDetalle.IDPremioHomologo = variante.articulobase.codigo;
                    premioCaracteristicaDetalle.Detalle = variante.articulobase.nombrebusqueda;
                    premioCaracteristicaDetalle.ValorTexto = variante.artvalor.artvalortexto.valortexto;
                    premioCaracteristicaDetalle.IDtipoatributo = (short)variante.artatributo.id;
                    premioCaracteristicaDetalle.TipoAtributo = variante.artatributo.nombre;
                    premioCaracteristicaDetalle.IDCaracteristica = variante.valorID.ToString();
                    premioCaracteristicaDetalle.IDPremio = art.codigoext;
                    premioCaracteristicaDetalle.CodExterno = variante.id.ToString();
                    // Vigente is the inverse of the inactivo flag: an active article is in force.
                    premioCaracteristicaDetalle.Vigente = !art.inactivo;
                    premioCaracteristicaDetalle.Secuencial = (short)secuencial;

                    premioCaracteristica.Detalle.Add(premioCaracteristicaDetalle);
                }

                premioCaracteristicaList.Add(premioCaracteristica);
            }

            return premioCaracteristicaList;
        }

    }
}
