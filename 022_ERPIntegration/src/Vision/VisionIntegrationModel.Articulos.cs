/*
 * Builds article sync records from an inventory text file by pairing each file row with linea,
 * grupo and marca rows loaded through the unit of work, then filtering, grouping and mapping the
 * matches to articuloTrack objects. The file and all three tables are read fully into memory
 * before the joins run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ERP.Entities.Enums;
using ERP.Integration.Core;
using ERP.Integration.EntitiesTrack;
using Newtonsoft.Json;
using System.Linq.Expressions;
using ERP.Entities;
using Fennetix.Common.Core;
using FileHelpers;

namespace ERP.Integration.Vision
{
    public partial class VisionIntegrationModel : IntegrationModelBase
    {
       
       
        /// <summary>
        /// The file is read on each call. An article appears only if it matches a linea, a grupo
        /// and a marca and has at least one of its ten sale prices above zero.
        /// </summary>
        public List<articuloTrack> GetArticulos(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            // PathFile is joined to the name by plain concatenation, so it must already end with a
            // directory separator.
            string ArchivoTexto = PathFile + "SALDOS2.TXT";
            var engine = new FileHelperEngine<vision_tmpInventario>();
            // Each line of the file becomes one vision_tmpInventario record, and the same codigo
            // may appear on several lines.
            var vision_articuloList = engine.ReadFileAsList(ArchivoTexto);
            // ToList materializes each table, so the joins below run as in-memory LINQ over these
            // lists.
            var grupos = UOW.GrupoRepo.GetQuery().Select(gr => gr).ToList();
            var marcas = UOW.MarcaRepo.GetQuery().Select(mar => mar).ToList();
            var lineas = UOW.LineaRepo.GetQuery().Select(lin => lin).ToList();
         

            // Each SelectMany acts as an inner join, so a row with no match is dropped and a row
            // with several matches is repeated. Linea must equal the first 3 chars of codigo.
            // Grupo must equal the first 6 chars plus "01", so "ABC123X" needs grupo "ABC12301".
            // Marca nombre must equal the first 3 chars of nommarca. GroupBy collapses repeats
            // with the same key. anexo joins observacion and fvenciobserva with a space when both
            // exist, otherwise it uses whichever is non-null. detalle and tarivaID come from the
            // first file row with that codigo. Output codigo takes sku, and codigo2 takes the file
            // codigo.
            return   
                (vision_articuloList.SelectMany(art =>
                    lineas.Where(r => r.codigo == Fennetix.Common.Core.StringHelper.Left(art.codigo, 3)),
                    (art, l) => new { art = art, l = l })
                    .SelectMany(
                        a => grupos.Where(gr => gr.codigo == Fennetix.Common.Core.StringHelper.Left(a.art.codigo, 6) + "01"), (a,
                                gr) =>
                            new { a = a, gr = gr })

                    .SelectMany(
                        a => marcas.Where(mar => mar.nombre == Fennetix.Common.Core.StringHelper.Left(a.a.art.nommarca, 3)),
                        (a, marx) =>
                            new { a = a, marx = marx })
                    .Where(a=>a.a.a.art.valorventa1 > 0 | a.a.a.art.valorventa2 > 0 | a.a.a.art.valorventa3 > 0 | a.a.a.art.valorventa4 > 0 | a.a.a.art.valorventa5 > 0 | a.a.a.art.valorventa6 > 0 | a.a.a.art.valorventa7 > 0 | a.a.a.art.valorventa8 > 0 | a.a.a.art.valorventa9 > 0 | a.a.a.art.valorventa10 > 0)
                    .GroupBy(a => new
                    {
                        codigo = a.a.a.art.codigo,
                        sku = a.a.a.art.sku,
                        lineaID = a.a.a.l.codigo != null ? a.a.a.l.codigo : "001",
                        grupoctasID = a.a.gr.codigo != null ? a.a.gr.codigo : "001",
                        grupoID = "001",
                        marcaID = a.marx.codigo != null ? a.marx.codigo : "001",
                        nommarca = a.a.a.art.nommarca,
                        anexo = ((a.a.a.art.observacion != null) & (a.a.a.art.fvenciobserva != null)) ? a.a.a.art.observacion + " " + a.a.a.art.fvenciobserva : ((a.a.a.art.observacion != null) & (a.a.a.art.fvenciobserva == null)) ? a.a.a.art.observacion: ((a.a.a.art.observacion == null) & (a.a.a.art.fvenciobserva != null)) ? a.a.a.art.fvenciobserva  : null

                    }, a => a.a.a.art)
                    .Select(gIts => new
                    {
                        codigo = gIts.Key.codigo,
                        sku = gIts.Key.sku,
                        detalle = vision_articuloList
                        .Where(r2 => r2.codigo == gIts.Key.codigo)
                        .Select(r2 => r2.detalle).FirstOrDefault(),
                        tarivaID = vision_articuloList
                        .Where(r2 => r2.codigo == gIts.Key.codigo)
                        .Select(r2 => r2.tarivaID).FirstOrDefault(),
                        lineaID = gIts.Key.lineaID,
                        grupoctasID = gIts.Key.grupoctasID,
                        grupoID = gIts.Key.grupoID,
                        marcaID = gIts.Key.marcaID,
                        anexo = gIts.Key.anexo,


                    }).ToList())
                    .Select(r=>new articuloTrack() {
                                                     tipo="A",
                                                      codigo=r.sku,
                                                      codigo2=r.codigo,
                                                      detalle=r.detalle,
                                                      tarivaID=r.tarivaID,
                                                      lineaID=r.lineaID,
                                                      grupoID=r.grupoID,
                                                      grupoctasID=r.grupoctasID,
                                                      marcaID=r.marcaID,
                                                      anexo = r.anexo
                    }).ToList();
        }



    }
}
