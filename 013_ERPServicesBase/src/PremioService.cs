/*
 * Maps articles to Premio records, one Premio per article. It covers either the articles whose
 * codigo matches or, when codigo is null or empty, all articles. Groups, document references,
 * brands and kit rows are loaded once into memory and looked up per article, so category, image,
 * brand and piece count cost no extra queries. Articles are read with AsNoTracking, so the context
 * does not track them. Stored values such as type, state, gender and plurality are turned into the
 * string or numeric codes that Premio carries.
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
    public class PremioService : UserBasedService
    {
        public PremioService(DAL.Core.ERPContext OC, int userLicenseID) : base(OC, userLicenseID) { }
        public PremioService(int userLicenseID) : base(userLicenseID) { }
        public PremioService(HttpRequestMessage request) : base(request) { }

        public IEnumerable<Premio> GetPremiosPellarel(string codigo = null)
        {
            var premios = new List<Premio>();
            List<articulo> articulos;
            if (!string.IsNullOrEmpty(codigo))
            {
                // A non-empty codigo narrows only this query; the lookup lists below are still
                // loaded in full.
                articulos = OC.articulo.Where(t => t.codigo == codigo).AsNoTracking().ToList();
            }
            else
            {
                articulos = OC.articulo.AsNoTracking().ToList();
            }
            var grupos = OC.grupo.ToList();
            var docurefs = OC.docuref.ToList();
            var marcas = OC.marca.ToList();
            var kits = OC.artkit.ToList();

            foreach (var art in articulos)
            {
                Premio op = new Premio();

                op.articuloID = art.codigo;
                op.ArticuloID_Homologo = art.codigo;
                op.IDPremio = art.codigoext;
                op.IDPremioHomologo = art.codigoext;
                op.Nombre = art.detalle;
                op.NombreCorto = art.nombrecorto;
                op.descripcion = art.anexo;
                op.ObsGarantia = art.obsgarantia;
                op.CodCategoria = art.grupoID;
                // A grupoID with no matching group leaves Categoria null, while CodCategoria still
                // holds the raw id.
                var categoria = grupos.FirstOrDefault(f => f.codigo == art.grupoID);
                op.Categoria = categoria?.nombre;
                // Each of the seven listed article types gets a class code from 1 to 7 with a
                // label; for example, a service gives "2" and "Servicio". Any other type, a kit
                // included, leaves both fields unset.
                if (art.tipo == TiposArticulo.Articulo.Codigo)
                {
                    op.CODClasePremio = "1";
                    op.ClasePremio = "Producto";
                }
                else if (art.tipo == TiposArticulo.Servicio.Codigo)
                {
                    op.CODClasePremio = "2";
                    op.ClasePremio = "Servicio";
                }
                else if (art.tipo == TiposArticulo.CuentaBancaria.Codigo)
                {
                    op.CODClasePremio = "3";
                    op.ClasePremio = "Cuenta bancaria";
                }
                else if (art.tipo == TiposArticulo.PorcentajeDescuento.Codigo)
                {
                    op.CODClasePremio = "4";
                    op.ClasePremio = "Porcentaje descuento";
                }
                else if (art.tipo == TiposArticulo.BonoSodexo.Codigo)
                {
                    op.CODClasePremio = "5";
                    op.ClasePremio = "Bono sodexo";
                }
                else if (art.tipo == TiposArticulo.TiempoAire.Codigo)
                {
                    op.CODClasePremio = "6";
                    op.ClasePremio = "Tiempo al aire";
                }
                else if (art.tipo == TiposArticulo.Bono.Codigo)
                {
                    op.CODClasePremio = "7";
                    op.ClasePremio = "Bono correo";
                }

                if (art.tipo == TiposArticulo.Kit.Codigo)
                {
                    op.EsCombo = true;
                }
                else
                {
                    op.EsCombo = false;
                }

                //el docuref usa el codigo en V1 para esta relacion
                var docuref = docurefs.FirstOrDefault(f => f.refstrid == art.codigo);
                // When no reference matches, imagen and NombreImgExtracto are both null. When
                // several match, the first in list order wins.
                op.imagen = docuref?.url;
                op.NombreImgExtracto = docuref?.nombre;

                op.CodMarca = art.marcaID;
                var marca = marcas.FirstOrDefault(f => f.codigo == art.marcaID);
                op.marca = marca?.nombre;


                // Only kits get a piece count: the number of artkit rows naming this kit, with a
                // floor of 1. A kit with three components gives 3 and one with none gives 1, while
                // other articles keep the Premio default.
                if (art.tipo == TiposArticulo.Kit.Codigo)
                {

                    int piezas = kits.Where(f => f.kitID == art.codigo).Count();
                    if (piezas > 0)
                    {
                        op.NumeroPiezas = (short)piezas;
                    }
                    else
                    {
                        op.NumeroPiezas = 1;
                    }
                }

                if (art.inactivo)
                {
                    op.CodEstado = "0";
                    op.Estado = "Inactivo";
                }
                else
                {
                    op.Estado = "Activo";
                    op.CodEstado = "1";
                }

                op.PermiteDevolucion = art.permitedevol;
                op.FechaInicioVigencia = art.fechainivig;
                op.FechaFinVigencia = art.fechafinvig;
                op.Observaciones = art.anexo2;

                // A missing gender is sent as 0 rather than null.
                if (!art.genero.HasValue)
                {
                    op.IDGenero = 0;
                }
                else
                {
                    op.IDGenero = (short)art.genero;
                }
                // EsPlural is a string built with bool.ToString, so it holds "True" or "False",
                // and a missing value is sent as "False".
                if (!art.esplural.HasValue)
                {
                    op.EsPlural = false.ToString();
                }
                else
                {
                    op.EsPlural = art.esplural.Value.ToString();
                }

                op.largo = art.ancho;
                op.alto = art.alto;

                op.ancho = art.profundidad;
                op.peso = art.peso;
                premios.Add(op);

            }

            return premios;
        }

    }
}
