    /*
     * Reads catalogue and stock data from the Vision source database and turns it into tracking
     * entries on ErpTracking, each carrying a table name, an object code, a target operation and
     * the record serialized as JSON in Extras. Rep opens one VisionEntities context and, only when
     * Direction is GET, builds tax, zone, line, group, brand, article, price, barcode,
     * article-relation and stock-balance tracks in that order. Each visionRep method takes the
     * open context, fills an out list and, except for prices, adds its own tracking entries.
     * Lookups against existing local records go through Sdatos.Entity, so every match depends on
     * rows already stored there rather than on tracks built earlier in the same run.
     */
    using ERP.Constants;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.Core;
    using ERP.Entities;
    using ERP.Integration.Core;
    using ERP.Integration.EntitiesTrack;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using FileHelpers;
    using ERP.Sales;
    using Newtonsoft.Json;
    using System.Data;
    using Entidades = ERP.Entities;
    using NTracking = ERP.Integration.EntitiesTrack;
    using ClosedXML.Excel;
    using Fennetix.Common.DataIO;

    namespace ERP.Integration.Vision
    {
        public partial class VisionIntegrationModel : Core.IntegrationModelBase
        {


            /// <summary>
            /// Entry point for the replication run; all work happens inside the GET branch, and the
            /// result is true on every path that returns.
            /// </summary>
            public bool Rep(bool isSlave)
            {   
                // The context is disposed when this block ends, so every visionRep method must be
                // called inside it; they receive the context and never dispose it themselves.
                using (var vision = new VisionEntities(GetSOURCE_CONNECTIONSTRING()))
                {
                    var filtro = new Func<vision_zona, EntitiesTrack.zonaTrack>(o => new EntitiesTrack.zonaTrack
                    {
                        codigo = o.zonaID,
                        nombre = o.descripcion
                    });
                    #region GET
                    // With any other Direction nothing is queried or tracked.
                    if (this.Direction == IntegrationModelConstans.Direction.GET)
                    {
                        // Each source tax rate is paired with the local imptoimpuesto whose codigo
                        // equals tarivaID and whose esLibroVentas is false; rates without such a
                        // match produce no track.
                        List<NTracking.tarivaTrack> iListImptoImpuesto = (from r in vision.vision_tariva
                                                                          join tar in Sdatos.Entity.imptoimpuesto.Where(x => x.esLibroVentas == false) on r.tarivaID equals tar.codigo
                                                                          where tar != null
                                                                          select new NTracking.tarivaTrack
                                                                          {
                                                                              // Each match becomes one Update track that keeps the
                                                                              // source rate in piva and the matched
                                                                              // imptoimpuestoID, tagged with the fixed file name
                                                                              // IVACOMPRA.PJL.
                                                                              tarivaID = r.tarivaID,
                                                                              piva = r.iva,
                                                                              imptoimpuestoID = tar.imptoimpuestoID,
                                                                              pjlFile = "IVACOMPRA.PJL",
                                                                              TargetOps = TargetOperation.Update
                                                                          }).ToList();


                        // ENVIAR ERPTRACKING      
                        this.ErpTracking += iListImptoImpuesto.ConvertAll(i => new ERPTracking
                        {
                            ObjectCode = i.tarivaID.ToStringOrDefault(),
                            TableName = nameof(ERP.Entities.tariva),
                            UnidadNegocioID = this.OpUnidadNegocio,
                            UsuarioGUID = SecurityManager.UserLogin,
                            OriginGUID = this.OriginGUID,
                            Extras = JsonConvert.SerializeObject(i)

                        }).ToArray();

                        #region "ZONAS"
                        // ZONAS   
                        List<NTracking.zonaTrack> iListZonas;
                        // Rows with a null zonaID are skipped; ToList runs before the Select, so
                        // the parent-code string logic below runs in memory on the loaded rows.
                        var vlistZona = (from z in vision.vision_zona
                                        where z.zonaID != null 
                                        select z).ToList().Select(z =>
                                        {
                                            // The list is recreated for every zone, so each result
                                            // holds exactly one zone track.
                                            iListZonas = new List<NTracking.zonaTrack>();
                                            // The parent code depends on the id. For "PAI01",
                                            // Substring(0, 3) is "PAI", so the parent is "CTL".
                                            // Otherwise, ids of up to five characters get "PAI" +
                                            // zonaID.Left(Length - 2) + "00", and longer ids get
                                            // "CTL" + zonaID.Left(1) + "00".
                                            iListZonas.Add(new NTracking.zonaTrack
                                            {
                                                codigo = z.zonaID ,
                                                nombre = z.descripcion ,
                                                codigoPadre = z.zonaID.Substring(0, z.zonaID.Length - 2) == "PAI" 
                                                                ? "CTL"
                                                                : (z.zonaID.Length <= 5 
                                                                    ? "PAI" + z.zonaID.Left(z.zonaID.Length - 2) + "00" 
                                                                    : "CTL" + z.zonaID.Left(1)+ "00"),
                                                pjlFile = "ZONAS.PJL",
                                                TargetOps = TargetOperation.Insert
                                            });
                            
                                            // Extras for zones is the serialized one-element
                                            // array, not a single object as in the other tracking
                                            // entries.
                                            return new
                                            {
                                                zonaID = z.zonaID,
                                                zonas = iListZonas.ToArray()
                                            };
                                        }).ToList();


                        // ENVIAR ERPTRACKING      
                        this.ErpTracking += vlistZona.ConvertAll(z => new ERPTracking
                        {
                            ObjectCode = z.zonaID.ToStringOrDefault(),
                            TableName = nameof(ERP.Entities.zona),
                            UnidadNegocioID = this.OpUnidadNegocio,
                            UsuarioGUID = SecurityManager.UserLogin,
                            OriginGUID = this.OriginGUID,
                            Extras = JsonConvert.SerializeObject(z.zonas)

                        }).ToArray(); ;
                        #endregion

                        #region "LINEA"
                        // LINEAS 
                        visionRepLinea(vision, out List<NTracking.lineaTrack> iVisionLine);
                        #endregion

                        #region "GRUPO Y MARCA"
                        //GRUPO Y MARCA
                        visionRepGrupoMarca(vision, out List<NTracking.grupoTrack> iListGrupo, out List<NTracking.marcaTrack> iListMarca);
                        #endregion

                        #region "ARTICULOS"
                        // ARTICULOS 
                        visionRepArticulo(vision, out List<NTracking.articuloTrack> iListArticulo);
                        #endregion



                        #region "PRECIOS"
                        //PRECIOS
                        visionRepPrecio(vision, out List<NTracking.precioTrack> iListPrecios, out List<Entidades.precio> iListPre);

                        // ENVIAR ERPTRACKING 
                        // TRABAJARMASIVO
                        this.ErpTracking += iListPrecios.ConvertAll(i => new ERPTracking
                        {
                            ObjectCode = i.articuloID.ToStringOrDefault() + i.precioTipoID.ToStringOrDefault(),
                            TableName = nameof(ERP.Entities.precio),
                            UnidadNegocioID = this.OpUnidadNegocio,
                            UsuarioGUID = SecurityManager.UserLogin,
                            Extras = JsonConvert.SerializeObject(i),
                            TargetOps = Core.TargetOperation.Insert,
                            OriginGUID = this.OriginGUID
                        }).ToArray();

                        #endregion

                        #region "CODBARRA"
                        // CODBARRA
                        visionRepCodbarras(vision, out List<NTracking.codbarTrack> iListCodbar);
                        #endregion

                        #region "ARTICULO RELACION"
                        // ARTICULO RELACION 
                        visionRepArticuloRelacion(vision, out List<NTracking.articulorelacionTrack> iListArticuloRelacion);
                        #endregion


                        #region "PDASINCROSALDOSART"
                        // PDASINCROSALDOSART
                        visionRepPdaSincroSaldoArt(vision, out List<NTracking.pdasincrosaldosartTrack> iListaSincroninzacionSaldos);
                        #endregion

            }

#endregion


                    // Returned only after every GET step has finished without throwing.
                    return true;
                }
        }

        #region "METODOS"
        /// <summary>
        /// Builds one line track per distinct pair of line name and beneficiary code and tracks
        /// each as an Insert keyed by that code.
        /// </summary>
        public void visionRepLinea(VisionEntities vision, out List<lineaTrack> iListLinea)
        {
            
            // A beneficiary that NullIf reports as null is grouped under the fixed code
            // "11111111111111", the same code the brand and article steps turn into "PPAL".
            // Because the key also includes the name, one code with two names yields two tracks
            // with the same codigo.
            iListLinea = (from r in vision.vision_linea                          
                          group r by new { r.lineaName , ben= r.beneficiario.NullIf(null,null) == null ? "11111111111111" :  r.beneficiario } into g
                          join tarSelectitem in Sdatos.Entity.tarseleccionitem on g.Key.ben equals tarSelectitem.codigo into ltas from line in ltas.DefaultIfEmpty()
                          join cuentagca in Sdatos.Entity.cuentagca on g.Key.ben equals cuentagca.codigo into ltascb
                          from cta in ltascb.DefaultIfEmpty()
                          select new NTracking.lineaTrack
                          {
                                    // The local selection item and GCA account are left joins on
                                    // the same code, so their ids and names stay empty when no
                                    // local row has that codigo; nombre falls back to the code
                                    // when the line name is null.
                                    tipo = ERP.Constants.ArticleConstants.ArticuloTiposCodigosAfectaListas.lineaTipo.GetHashCode(),
                                    codigo = g.Key.ben,
                                    nombre = g.Key.lineaName == null ? g.Key.ben : g.Key.lineaName,
                                    tarseleccionitemID = line.tarseleccionitemID,
                                    tarseleccionitemname = line.nombre,
                                    cuentagcaID = cta.cuentagcaID,
                                    cuentagcacodigo = cta.codigo,
                                    TargetOps = TargetOperation.Insert
                          }).ToList();

            // ObjectCode is the beneficiary code, so tracking entries match line tracks one for
            // one.
            this.ErpTracking += iListLinea.ConvertAll(i => new ERPTracking
            {
                ObjectCode = i.codigo,
                TableName = nameof(ERP.Entities.linea),
                UnidadNegocioID = this.OpUnidadNegocio,
                UsuarioGUID = SecurityManager.UserLogin,
                Extras = JsonConvert.SerializeObject(i),
                TargetOps = Core.TargetOperation.Insert,
                OriginGUID = this.OriginGUID
            }).ToArray();
            
        }


        /// <summary>
        /// Derives groups and brands from the inventory rows; brands need the local line rows,
        /// while groups need none.
        /// </summary>
        public void visionRepGrupoMarca(VisionEntities vision, out List<grupoTrack> iListGrupo, out List<marcaTrack> iListMarca)
        {

           
            // SingleOrDefault throws if more than one local line has this description; its lineaID
            // selects which line type counts as a brand line below.
            var artMarCodEnc = Sdatos.Entity.linea.Where(m => m.descripcion == "ARTICULO MARCA CODENC").SingleOrDefault();

            // GRUPO
            iListGrupo = ((from r in vision.vision_tmpInventario
                          group r by new { r.SUBGRUPOART } into g
                          select new
                                 {
                                     // One group per distinct SUBGRUPOART, which serves as both
                                     // its codigo and its nombre.
                                     gPre = g,
                                     g = g.Key
                                 }).ToList().Select(a => new grupoTrack
                                 {
                                     codigo = a.g.SUBGRUPOART,
                                     nombre = a.g.SUBGRUPOART,
                                     TargetOps = TargetOperation.Insert
                                 }).ToList());
            // MARCA
            iListMarca = ((from r in vision.vision_tmpInventario
                            group r by new { r.SUBGRUPOART, r.linbencod } into g
                             join linea in Sdatos.Entity.linea on g.Key.linbencod equals linea.codigo 
                             where (linea.lineatipoID == artMarCodEnc.lineaID)
                            select new 
                                 {
                                     // Brands come from distinct (SUBGRUPOART, linbencod) pairs
                                     // whose linbencod is the code of a local line of the brand
                                     // line type. For "ACC" with "11111111111111", codigo is
                                     // "ACCPPAL" and nombre is "PRINCIPAL ACC ACC"; for "ACC" with
                                     // "900", codigo is "ACC900" and nombre is "900 ACC". Brand
                                     // tracking uses nombre as ObjectCode.
                                     gPre = g,
                                     g = g.Key
                                 }).ToList().Select(a => new marcaTrack
                                 {
                                     codigo = a.g.SUBGRUPOART + (a.g.linbencod == "11111111111111"?"PPAL":a.g.linbencod),
                                     nombre = (a.g.linbencod == "11111111111111"
                                                ? "PRINCIPAL " + a.g.SUBGRUPOART 
                                                : a.g.linbencod) + " " + a.g.SUBGRUPOART,
                                     TargetOps = TargetOperation.Insert
                                 }).ToList());

            // ENVIAR ERPTRACKING      
            // ENVIAR LOS GRUPOS DE LA PAGINA 
            this.ErpTracking += iListGrupo.ConvertAll(i => new ERPTracking
            {
                ObjectCode = i.codigo,
                TableName = nameof(ERP.Entities.grupo),
                UnidadNegocioID = this.OpUnidadNegocio,
                UsuarioGUID = SecurityManager.UserLogin,
                Extras = JsonConvert.SerializeObject(i),
                TargetOps = Core.TargetOperation.Insert,
                OriginGUID = this.OriginGUID,
            }).ToArray();

            // ENVIAR ERPTRACKING      
            // ENVIAR LAS MARCAS DE LA PAGINA 
            this.ErpTracking += iListMarca.ConvertAll(i => new ERPTracking
            {
                ObjectCode = i.nombre,
                TableName = nameof(ERP.Entities.marca),
                UnidadNegocioID = this.OpUnidadNegocio,
                UsuarioGUID = SecurityManager.UserLogin,
                Extras = JsonConvert.SerializeObject(i),
                TargetOps = Core.TargetOperation.Insert,
                OriginGUID = this.OriginGUID,
            }).ToArray();
        }


        /// <summary>
        /// Builds article tracks only for inventory rows whose line, group and brand already exist
        /// locally, and marks their tracking entries for sequential client processing.
        /// </summary>
        public void visionRepArticulo(VisionEntities vision, out List<articuloTrack> iListArticulo)
        {
            // Each left join is followed by a not-null filter, so it acts as an inner join: a row
            // missing any of the three local records is dropped. The brand key uses the same
            // SUBGRUPOART plus "PPAL" or linbencod formula as the brand codigo.
            var tmpInventario = (from r in vision.vision_tmpInventario
                                 join l in Sdatos.Entity.linea on r.linbencod equals l.codigo into ll
                                 from line in ll.DefaultIfEmpty()
                                 where line != null
                                 join g in Sdatos.Entity.grupo on r.SUBGRUPOART equals g.codigo into gg
                                 from gru in gg.DefaultIfEmpty()
                                 where gru != null
                                 join m in Sdatos.Entity.marca on r.SUBGRUPOART + (r.linbencod == "11111111111111" ? "PPAL" : r.linbencod) equals m.codigo into mm
                                 from ma in mm.DefaultIfEmpty()
                                 where ma != null
                                 select new { r, l = line, gr = gru, m = ma }
                                                          ).ToList()
                                 .Select(a =>
                                 {
                                     // Flattens the source row and the three matched records into
                                     // one in-memory shape for the tax lookup and track building
                                     // below.
                                     return new
                                     {
                                         linbencod = a.r == null ? null : a.r.linbencod,
                                         sku = a.r != null ? a.r.sku : null,
                                         nombre = a.r != null ? a.r.nombre : null,
                                         tarivaID = a.r != null ? a.r.tarivaID : null,
                                         introducida = a.r != null ? a.r.FechaIntroducida : null,
                                         serial = a.r != null ? a.r.Serial : null,
                                         SUBGRUPOART = a.r == null ? null : a.r.SUBGRUPOART,
                                         l = a.l,
                                         gr = a.gr,
                                         m = a.m

                                     };
                                 }).ToList();
            // esto es para obtener los impuesto
            var tmpInventarioTarIva = tmpInventario.Select(r => r.tarivaID)
                .Distinct().ToList().Select(r =>
                {
                    // Runs one local query per distinct tax code; a code with no local tariva
                    // falls back to the tariva whose codigo is "1".
                    var tar = Sdatos.Entity.tariva.FirstOrDefault(t => t.codigo == r);
                    // One entry per distinct code, so the grouped join below finds at most one tax
                    // entry for each article row.
                    return new
                    {
                        tarivaID = r,
                        tariva = tar ?? Sdatos.Entity.tariva.FirstOrDefault(t => t.codigo == "1"),
                        TargetOps = ERP.Integration.Core.TargetOperation.Update
                    };
                }).ToList();

            // Joins each article row to the resolved tax of its code. sku supplies both articuloID
            // and codigo, serial equal to 1 gives the seriado type and any other value gives
            // normal, and SUBGRUPOART is kept in campoLibre6.
            iListArticulo = tmpInventario
            .GroupJoin(tmpInventarioTarIva, r => r.tarivaID, tar => tar.tarivaID, (r, tar) => new { r, tar })
            .SelectMany(a => a.tar.DefaultIfEmpty(),
                 (a, tar) => new { a.r, tar }).Select(a => new articuloTrack
                 {
                     LINBENCOD = a.r.linbencod,
                     articuloID = a.r.sku,
                     codigo = a.r.sku,
                     nombre = a.r.nombre,
                     lineaID = a.r.l.lineaID,
                     grupoID = a.r.gr.grupoID,
                     marcaID = a.r.m.marcaID,
                     TargetOps = ERP.Integration.Core.TargetOperation.Insert,
                     tarivaID = a.tar.tariva.tarivaID,
                     articuloFechaIni = a.r.introducida,
                     articuloTipoID = a.r.serial == 1 ? articuloTipoID.seriado : articuloTipoID.normal,
                     articuloClaseTextilID = 0,
                     campoLibre6 = a.r.SUBGRUPOART
                     
                 }).ToList();

            // ENVIAR ERPTRACKING      
            // ENVIAR LOS ARTICULOS DE LA PAGINA 
            this.ErpTracking += iListArticulo.ConvertAll(i => new ERPTracking
            {
                ObjectCode = i.codigo.ToStringOrDefault(),
                TableName = nameof(ERP.Entities.articulo),
                UnidadNegocioID = this.OpUnidadNegocio,
                UsuarioGUID = SecurityManager.UserLogin,
                Extras = JsonConvert.SerializeObject(i),
                TargetOps = Core.TargetOperation.Insert,
                OriginGUID = this.OriginGUID,
                ClientProcessingType=  ERP.Integration.Core.ERPTrackingClientProcessingType.Secuencial

            }).ToArray();
        }


        /// <summary>
        /// Computes tax-inclusive sale prices for price types "1" and "2", and returns the existing
        /// local prices of those articles through iListPrecioSof. Rep adds the tracking entries for
        /// these prices, not this method.
        /// </summary>
        public void visionRepPrecio(VisionEntities vision, out List<precioTrack> iListPrecio, out List<Entidades.precio> iListPrecioSof)
        {
            // PRECIOS
            var iListPrecioVenta1 = (from r in vision.vision_tmpInventario
                                     join tar in Sdatos.Entity.tariva on r.tarivaID equals tar.codigo
                                     group r by new { articuloID = r.sku, valor = r.valorventa1, tar.piva } into gPre
                                     from r in gPre
                                     select new
                                     {
                                         // Grouping by sku, net value and tax percentage and then
                                         // flattening gives one row per group member; Distinct on
                                         // the loaded anonymous objects collapses them to one per
                                         // key. Example: valor 1234 with piva 19 gives 1234 +
                                         // 234.46 = 1468.46, rounded to 1468.
                                         gPre.Key.articuloID,
                                         precio1 = Math.Round(gPre.Key.valor + gPre.Key.valor * (gPre.Key.piva / 100m), 0),
                                         valor = gPre.Key.valor,
                                         precioTipoID = "1"
                                     }).ToList().Distinct().ToList();

            var iListPrecioVenta2 = (from r2 in vision.vision_tmpInventario
                                     join tar in Sdatos.Entity.tariva on r2.tarivaID equals tar.codigo
                                     group r2 by new { articuloID = r2.sku, valor = r2.valorventa2, tar.piva } into gPre2
                                     from r2 in gPre2
                                     select new
                                     {
                                         // Same computation from valorventa2, labelled as price
                                         // type "2".
                                         gPre2.Key.articuloID,
                                         precio1 = Math.Round(gPre2.Key.valor + gPre2.Key.valor * (gPre2.Key.piva / 100m), 0),
                                         valor = gPre2.Key.valor,
                                         precioTipoID = "2"
                                     }).ToList().Distinct().ToList();

            // Type "1" prices come first, then type "2".
            var precioRep = iListPrecioVenta1.Concat(iListPrecioVenta2).ToList();
            // Distinct article codes limit the local price query to articles that appear in this
            // run.
            var articulos = precioRep.Select(p => p.articuloID).Distinct().ToList();

            // Loaded into memory so the join below can match on both article and price type.
            iListPrecioSof = (from p in Sdatos.Entity.precio
                              where articulos.Contains(p.articuloID)
                              select p).ToList();

            // A price becomes an Update when a local price already exists for the same article and
            // price type, and an Insert otherwise.
            iListPrecio = (from p in precioRep
                           join o in iListPrecioSof on new { p.articuloID, p.precioTipoID } equals new { o.articuloID, o.precioTipoID } into lo
                           from o in lo.DefaultIfEmpty()
                           select new precioTrack
                           {
                               // The validity window starts at the current time and ends one year
                               // later.
                               articuloID = p.articuloID,
                               precioTipoID = p.precioTipoID,
                               precio1 = p.precio1,
                               vigenciaInicial = DateTime.Now,
                               vigenciaFinal = DateTime.Now.AddYears(1),
                               TargetOps = o != null ? Core.TargetOperation.Update : Core.TargetOperation.Insert
                           }).ToList();
        }

        /// <summary>
        /// Tracks barcodes from the inventory whose value already appears as some local article's
        /// codbarra, linked to the inventory row's sku.
        /// </summary>
        public void visionRepCodbarras(VisionEntities vision, out List<codbarTrack> iListCodbar)
        {
            // Grouping by (sku, CODBARRAS) removes duplicate pairs, and the null check drops rows
            // without a barcode.
            iListCodbar = (from r in vision.vision_tmpInventario
                           join a in Sdatos.Entity.articulo on r.CODBARRAS equals a.codbarra
                           where r.CODBARRAS != null
                           group r by new { r.sku, r.CODBARRAS } into g
                           select new
                           {
                               // Every barcode track has generado and mercancia set to 0.
                               gPre = g,
                               g = g.Key
                           }).ToList().Select(a => new codbarTrack
                           {
                               codigo = a.g.CODBARRAS,
                               generado = 0,
                               mercancia = 0,
                               articuloID = a.g.sku
                           }).ToList();

            // ENVIAR ERPTRACKING 
            // TRABAJARMASIVO
            this.ErpTracking += iListCodbar.ConvertAll(i => new ERPTracking
            {
                ObjectCode = i.articuloID.ToStringOrDefault(),
                TableName = nameof(ERP.Entities.codigobarra),
                UnidadNegocioID = this.OpUnidadNegocio,
                UsuarioGUID = SecurityManager.UserLogin,
                Extras = JsonConvert.SerializeObject(i),
                TargetOps = Core.TargetOperation.Insert,
                OriginGUID = this.OriginGUID
            }).ToArray();

        }


        /// <summary>
        /// Classifies each source article relation by comparing the parent articles of both sides.
        /// Different parents give type 2 and the same parent gives type 1 with stockInd 1; both
        /// kinds are tracked as Updates.
        /// </summary>
        public void visionRepArticuloRelacion(VisionEntities vision, out List<articulorelacionTrack> iListArticuloRelacion)
        {
           

            // Both skus must resolve to local articles by codigo, and both of those articles must
            // have a parent article; the not-null checks drop the rest.
            var virtualNoSust  = (from r in vision.vision_articulorelacion
                                  join virtual1 in Sdatos.Entity.articulo on r.sku equals virtual1.codigo
                                  join articuloRel  in Sdatos.Entity.articulo on r.skurelac equals articuloRel.codigo
                                  join virtual2 in Sdatos.Entity.articulo on virtual1.articuloPadreID equals virtual2.articuloID into virtual2f
                                  join artRel  in Sdatos.Entity.articulo on articuloRel.articuloPadreID equals artRel.articuloID into artRelf
                                  from virtual2 in virtual2f.DefaultIfEmpty()
                                  from artRel in artRelf.DefaultIfEmpty()
                                  where
                                     virtual2 != null && artRel != null && virtual2.codigo != artRel.codigo
                                  group r by new { r.sku, r.skurelac, articuloPadreVirtual= virtual1.articuloPadreID } into g
                                  select new articulorelacionTrack
                                  {
                                      // The relation is stored on the parent of the sku's article,
                                      // with the related sku in articulon1; grouping removes
                                      // duplicate (sku, skurelac, parent) combinations.
                                      articuloID = g.Key.articuloPadreVirtual,
                                      articulon1 = g.Key.skurelac,
                                      tipo = 2,
                                      TargetOps = TargetOperation.Update
                                  })
                                  .ToList();


            // Same joins as above, but keeps only pairs whose two parents share the same codigo.
            var virtualSust = (from r in vision.vision_articulorelacion
                               join virtual1 in Sdatos.Entity.articulo on r.sku equals virtual1.codigo
                               join articuloRel in Sdatos.Entity.articulo on r.skurelac equals articuloRel.codigo
                               join virtual2 in Sdatos.Entity.articulo on virtual1.articuloPadreID equals virtual2.articuloID into virtual2f
                               join artRel in Sdatos.Entity.articulo on articuloRel.articuloPadreID equals artRel.articuloID into artRelf
                               from virtual2 in virtual2f.DefaultIfEmpty()
                               from artRel in artRelf.DefaultIfEmpty()
                               where
                                  virtual2 != null && artRel != null && virtual2.codigo == artRel.codigo
                               group r by new { r.sku, r.skurelac, articuloPadreVirtual = virtual1.articuloPadreID } into g
                               select new articulorelacionTrack
                               {
                                   // Type 1 relations carry stockInd 1, which type 2 relations
                                   // leave unset.
                                   articuloID = g.Key.articuloPadreVirtual,
                                   articulon1 = g.Key.skurelac,
                                   tipo = 1,
                                   stockInd = 1,
                                   TargetOps = TargetOperation.Update
                               })
                                  .ToList();

            // Type 2 relations come before type 1 relations in the combined list and its tracking
            // entries.
            iListArticuloRelacion = virtualNoSust.Concat(virtualSust).ToList();

            // ENVIAR ERPTRACKING 
            // TRABAJARMASIVO
            this.ErpTracking += iListArticuloRelacion.ConvertAll(i => new ERPTracking
            {
                ObjectCode = i.articuloID.ToStringOrDefault(),
                TableName = nameof(ERP.Entities.articulorelacion),
                UnidadNegocioID = this.OpUnidadNegocio,
                UsuarioGUID = SecurityManager.UserLogin,
                Extras = JsonConvert.SerializeObject(i),
                TargetOps = Core.TargetOperation.Update,
                OriginGUID = this.OriginGUID
            }).ToArray();

        }








        /// <summary>
        /// Sums the quantity available for sale per sku and tracks each sum as an Insert.
        /// </summary>
        public void visionRepPdaSincroSaldoArt(VisionEntities vision, out List<pdasincrosaldosartTrack> iListaSincroninzacionSaldos)
        {
            // PRODUCTOS 
            iListaSincroninzacionSaldos = (from r2 in vision.vision_tmpInventario
                                           where r2.cantParaVenta > 0
                                           group r2 by r2.sku into g
                                           select
                                                new NTracking.pdasincrosaldosartTrack
                                                {
                                                    // Only rows with cantParaVenta above zero are
                                                    // summed, so rows of 3 and 2 give 5, and an sku
                                                    // whose rows are all zero or negative produces no
                                                    // entry.
                                                    articuloID = g.Key,
                                                    cantidad = (decimal)g.Sum(o => o.cantParaVenta)
                                                }).ToList();
            // ENVIAR ERPTRACKING 
            // TRABAJARMASIVO
            this.ErpTracking += iListaSincroninzacionSaldos.ConvertAll(i => new ERPTracking
            {
                ObjectCode = i.articuloID.ToStringOrDefault(),
                TableName = nameof(ERP.Entities.pdasincrosaldosart),
                UnidadNegocioID = this.OpUnidadNegocio,
                UsuarioGUID = SecurityManager.UserLogin,
                Extras = JsonConvert.SerializeObject(i),
                TargetOps = Core.TargetOperation.Insert,
                OriginGUID = this.OriginGUID
            }).ToArray();
        }
    }

    #endregion
}
