/*
 * Describes kit articles as combos: each kit becomes a PremioCombo with one DetalleCombo per
 * component row in artkit, carrying the component's quantity and its share of the kit's price.
 * Passing comboID restricts both the kit query and the component query to that kit code, while
 * null loads all kits. Prices are read in full and matched in memory.
 */
using ERP.Constants;
using ERP.Entities;
using ERP.Entities.Integration;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace ERP.Services.Base
{
    public class PremioComboService : UserBasedService
    {

        public PremioComboService(DAL.Core.ERPContext OC, int userLicenseID) : base
            (OC, userLicenseID) { }
        public PremioComboService(int userLicenseID) : base(userLicenseID) { }
        public PremioComboService(HttpRequestMessage request) : base(request) { }

        public IEnumerable<PremioCombo> GetPremiosCombosPellarel(string comboID = null)
        {
            var premioCombo = new List<PremioCombo>();
            var articulos = OC.articulo.Where(f => f.tipo == TiposArticulo.Kit.Codigo
            && (comboID == null || f.codigo == comboID)).ToList();
            var precios = OC.precio.ToList();

            var Artkits = OC.artkit.Include(t => t.articulo)
                .Where(f => comboID == null || f.kitID == comboID).ToList();



            int secuencial = 0;
            decimal totalprecio = 0;
            foreach (var art in articulos)
            {
                PremioCombo premioC = new PremioCombo();
                premioC.Combo = new Combo();
                premioC.Detalle = new List<DetalleCombo>();

                premioC.Combo.Codigo = art.codigo;
                premioC.Combo.NombreCombo = art.detalle;
                secuencial = 0;
                // The denominator sums valor over every price row whose article is a component of
                // this kit. A null sum becomes 0.
                totalprecio = precios.Where(r => Artkits.Where(kit => kit.kitID == art.codigo).Select(kit => kit.articuloID).Contains(r.articuloID)).Sum(t => t.valor).GetValueOrDefault();
                foreach (var kit in Artkits.OrderBy(t => t.kitID).Where(f => f.kitID == art.codigo))
                {
                    secuencial += 1;
                    DetalleCombo precioCombo = new DetalleCombo();

                    var precioArticulo = precios.Find(f => f.articuloID == kit.articuloID);
                    decimal tasaParticipacion = 0;
                    // A component with no price row, or a kit whose total is 0, gets a rate of 0
                    // instead of a division by zero. Otherwise, for example, quantity 2, valormiva
                    // 35 and a total of 100 give 2 × 35 / 100 = 0.7.
                    if (precioArticulo != null && totalprecio > 0)
                    {
                        tasaParticipacion = ((kit.cantidad) * precioArticulo.valormiva.GetValueOrDefault() / totalprecio);
                    }
                    precioCombo.IDPremio = kit.kit.codigoext;
                    // The component's codigoext must convert to an int; if it doesn't,
                    // Convert.ToInt32 throws and the whole call fails.
                    precioCombo.IDPremioCombo = Convert.ToInt32(kit.articulo.codigoext);
                    precioCombo.Descripcion = kit.articulo.detalle;
                    precioCombo.Secuencial = (short)secuencial;

                    precioCombo.cantidad = kit.cantidad;
                    precioCombo.TasaParticipacion = Math.Round(tasaParticipacion, 2).ToString();

                    premioC.Detalle.Add(precioCombo);
                }

                premioCombo.Add(premioC);
            }

            return premioCombo;
        }

    }
}
