/*
 * Reads Vision's flat text exports with FileHelpers and turns them into tracking records for third
 * parties (terceros) and customers. GetTerceros merges customer rows from FADCLI.TXT, salespeople
 * from VEDVEN.TXT, and the customer and salesperson codes cited in CADMAE2.TXT. It keeps only
 * codes not yet in the tercero repository and fills unknown fields with fixed placeholder values.
 * GetClientes reads FADCLI.TXT again and returns customer data only for codes already in that
 * repository, so codes that GetTerceros reports as new yield customers only once those terceros
 * are stored.
 */
using VfpClient;
using ERP.Entities;
using ERP.Constants;
using ERP.Core.Global;
using ERP.Enums;
using ERP.Integration.Core;
using ERP.Integration.EntitiesTrack;
using System;

using System;
using System.Collections.Generic;
using System.Linq;
using FileHelpers;
using ERP.Integration.Core.DTO;
using ERP.Core.Global.Extensions;
using Fennetix.Common.Serialization.JsonFile.ServiceStack;
using Fennetix.Common.Synchronization.Parameters;

namespace ERP.Integration.Vision
{
    /// <summary>
    /// Provee el modelo necesario para sincronizar con Vision
    /// </summary>
    public partial class VisionIntegrationModel : IntegrationModelBase
    {
        #region [Inserts & Updates]

        /// <summary>
        /// Obtiene la lista de terceros de Vision
        /// </summary>
        /// <param name="initial_synchronization">if set to <c>true</c> [initial_synchronization].</param>
        /// <param name="last_sync_version">The last_sync_version.</param>
        /// <returns>System.Collections.Generic.List&lt;ERP.Integration.EntitiesTrack.terceroTrack&gt;.</returns>
        public List<terceroTrack> GetTerceros(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            // PathFile is joined to the file name with no separator, so it must end with one.
            // FileHelpers reads the whole file and maps each line to one vision_tmpTerceros
            // record.
            string fileName = $"{this.PathFile}FADCLI.TXT";
            FileHelperEngine<vision_tmpTerceros> engine = new FileHelperEngine<vision_tmpTerceros> ();
            List<vision_tmpTerceros> vision_terceroListAgrupadoplano = engine.ReadFileAsList(fileName);

            // City codes and names are loaded into memory once; the tercero query below matches
            // each FADCLI row's ciudad against these codes.
            var ciudades = UOW.CiudadRepo.GetQuery().Select(ciu => new { ciu.codigo, ciu.nombre }).ToList();

            fileName = $"{this.PathFile}CADMAE2.TXT";
            FileHelperEngine<vision_tmpCartera> engine_cartera = new FileHelperEngine<vision_tmpCartera>();
            List<vision_tmpCartera> vision_carteraList = engine_cartera.ReadFileAsList(fileName);
  
            // GroupBy followed by SelectMany flattens the groups back out, so every CADMAE2 row
            // still yields one placeholder record, but rows sharing a clienteID now sit next to
            // each other. The adjacent-duplicate pass near the end relies on this to keep one
            // record per code. Example: rows with clienteID C1, C2, C1 come out as C1, C1, C2.
            var clientesdDelDocumento = vision_carteraList
                 .GroupBy(Docs => Docs.clienteID).SelectMany(
                 gIts => gIts, (gIts, r) => new
                 {
                     codigo = r.clienteID,
                     claseid = "**CLIENE PENDIENDE POR DEFINIR NOMBRE**"
                     ,
                     nombre = "Pendiente" ,
                     nombrec = (string)null,
                     direccion = "Pendiente",
                     telefono = "0",
                     escliente = true,
                     condipagoID = (string)null,
                     tipoidentificacionID = "X",
                     ciudadID = "17001",
                     activo = true,
                     inactivo = false,
                     zonaID = "0001"
                 }).ToList();

            // Same shape as the customer placeholders but keyed by vendedorID, so rows sharing a
            // salesperson are adjacent too; these placeholders are also flagged escliente = true.
            var vendedoresdDelDocumento = vision_carteraList
                 .GroupBy(Docs => Docs.vendedorID).SelectMany(
                 gIts => gIts, (gIts, r) => new
                 {
                     codigo = r.vendedorID,
                     claseid = "**VENDEDOR PENDIENDE POR DEFINIR NOMBRE**"
                     ,
                     nombre = "Pendiente",
                     nombrec = (string)null,
                     direccion = "Pendiente",
                     telefono = "0",
                     escliente = true,
                     condipagoID = (string)null,
                     tipoidentificacionID = "X",
                     ciudadID = "17001",
                     activo = true,
                     inactivo = false,
                     zonaID = "0001"
                 }).ToList();

            // Rows with a null or blank codigo are dropped. The rest are grouped by codigo and
            // flattened so rows of one code stay adjacent, and each row is paired with every city
            // whose codigo equals the row's ciudad. A row whose ciudad matches no city yields no
            // record, and a ciudad matched by two cities yields two. claseid takes the nombre of
            // the first row with the code, while direccion and telefono take the first non-null
            // value among its rows. Identification type 13 maps to C, 31 to N, and anything else
            // to X.
            var terceros = vision_terceroListAgrupadoplano.Where(ter => ter.codigo !=null && ter.codigo.Trim().Length > 0).GroupBy(ter => ter.codigo).Select(gIts => new { gIts, keys = gIts.Key }).SelectMany(a => a.gIts, (a, r) => new { a, r }).SelectMany(a => ciudades.Where(ciu => (ciu.codigo == a.r.ciudad)), (a, ciu) => new
            {
                codigo = a.a.gIts.Key,
                claseid = vision_terceroListAgrupadoplano.Where(r2 => r2.codigo == a.r.codigo).Select(r2 => r2.nombre).FirstOrDefault().ToString(),
                nombre = (string.CompareOrdinal(("000000000000" + a.a.gIts.Key).PadRight(12, '0'), "000800000000") >= 0)  && (string.CompareOrdinal(("000000000000" + a.a.gIts.Key).PadRight(12, '0'), "000930000000") <= 0) ? a.r.nombre : null,
                nombrec = (string)null,
                direccion = vision_terceroListAgrupadoplano.Where(r2 => r2.codigo == a.a.gIts.Key && r2.direccion != null).Select(r2 => r2.direccion).FirstOrDefault(),
                telefono = vision_terceroListAgrupadoplano.Where(r2 => r2.codigo == a.a.gIts.Key && r2.telefono != null).Select(r2 => r2.telefono).FirstOrDefault(),
                escliente = ((string.CompareOrdinal(("000000000000" + a.a.gIts.Key).PadRight(12, '0'), "000800000000") >= 0)  && (string.CompareOrdinal(("000000000000" + a.a.gIts.Key).PadRight(12, '0'), "000930000000") <= 0))   ? true : false,
                condipagoID = (string)null,
                tipoidentificacionID = a.r.tipoidentificacion == "13" ? "C" : a.r.tipoidentificacion == "31" ? "N" : "X",
                ciudadID = a.r.departamento != null && a.r.ciudad != null ? ciu.codigo : "17001",
                activo = true,
                inactivo = a.r.estado.Trim() == "INACTIVO" ? true : false,
                zonaID = "0001"
            }).ToList();

            



            // Ids of stored terceros, loaded once; each candidate list below is filtered against
            // it so only codes not yet stored are returned.
            List<string> terceros_existentes = UOW.TerceroRepo.GetQuery().Select(ter => ter.id).ToList();

            // Only the fields listed are copied, so tipoidentificacionID, activo and zonaID from
            // the projection do not reach terceroTrack.
            var clts0 = terceros.Where(r => !terceros_existentes
                .Select(ter => ter).Contains(r.codigo))
                .Select(r => new terceroTrack
                {
                    id = r.codigo,                   
                    claseid = r.claseid,
                        nombre = r.nombre,
                        nombrec = r.nombrec,
                        direccion = r.direccion,
                        telefono = r.telefono,
                        escliente = r.escliente,
                        ciudadID = r.ciudadID,
                        inactivo = r.inactivo,
                        condipagoID = r.condipagoID,
               }).ToList();
            // Salesperson codes cited in CADMAE2 that are not yet stored, still one record per
            // CADMAE2 row until the duplicate pass.
            var vnddlts0 = vendedoresdDelDocumento.Where(r => !terceros_existentes
                .Select(ter => ter).Contains(r.codigo))
                .Select(r => new terceroTrack
                {
                    id = r.codigo,
                    claseid = r.claseid,
                    nombre = r.nombre,
                    nombrec = r.nombrec,
                    direccion = r.direccion,
                    telefono = r.telefono,
                    escliente = r.escliente,
                    ciudadID = r.ciudadID,
                    inactivo = r.inactivo,
                    condipagoID = r.condipagoID,
                }).ToList();


            //vendedores
            fileName = $"{this.PathFile}VEDVEN.TXT";
            // VEDVEN.TXT supplies salespeople with their own nombre. They get a fixed address,
            // telephone 0 and escliente false, and are filtered against the stored ids like the
            // other lists.
            FileHelperEngine<vision_vendedor> engine_vendedor = new FileHelperEngine<vision_vendedor>();
            List<vision_vendedor> vision_vendedorList = engine_vendedor.ReadFileAsList(fileName);
            var vndlts0 = vision_vendedorList.Select(ter => new
            {
                codigo = ter.vendedorID,
                claseid = "**PAYERO POR DEFINIR NOMBRE**",
                nombre = ter.nombre,
                nombrec = (string)null,
                direccion = "Empresa",
                telefono = "0",
                escliente = false,
                condipagoID = (string)null,
                tipoidentificacionID = "X",
                ciudadID = "17001",
                activo = false,
                inactivo = false,
                zonaID = "0001"
            }).ToList().Where(r => !terceros_existentes
                .Select(ter => ter).Contains(r.codigo))
                .Select(r => new terceroTrack
                {
                    id = r.codigo,
                    claseid = r.claseid,
                    nombre = r.nombre,
                    nombrec = r.nombrec,
                    direccion = r.direccion,
                    telefono = r.telefono,
                    escliente = r.escliente,
                    ciudadID = r.ciudadID,
                    inactivo = r.inactivo,
                    condipagoID = r.condipagoID,
                }).ToList();

            // Customer codes cited in CADMAE2 without a stored tercero become placeholder records
            // named Pendiente.
            var terlts0 = clientesdDelDocumento.Where(r => !terceros_existentes
                .Select(ter => ter).Contains(r.codigo))
                .Select(r => new terceroTrack
                {
                    id = r.codigo,
                    claseid = r.claseid,
                    nombre = r.nombre,
                    nombrec = r.nombrec,
                    direccion = r.direccion,
                    telefono = r.telefono,
                    escliente = r.escliente,
                    ciudadID = r.ciudadID,
                    inactivo = r.inactivo,
                    condipagoID = r.condipagoID,
                }).ToList();

            // Union keeps first-appearance order, so the combined list runs FADCLI customers,
            // VEDVEN salespeople, CADMAE2 customers, then CADMAE2 salespeople. Which records count
            // as equal here follows terceroTrack's own equality.
            clts0 = (clts0).Union(vndlts0).ToList();
            clts0 = (clts0).Union(terlts0).ToList();
            clts0 = (clts0).Union(vnddlts0).ToList();

            var ter_clientes = clts0;
            string triga = null;
            // Walks the list while triga holds the last kept id. A record whose id equals it is
            // renamed ELIMINAR in place and skipped. Only adjacent repeats are caught: ids A, A,
            // B, A give A, B, A, because the last A follows B.
            foreach (var re in ter_clientes)
            {
                
                if (re.id == triga)
                {
                    re.id = "ELIMINAR";
                    continue;
                }
                triga = re.id;
            }
            
            // Drops the marked records. The ELIMINAR marker stays written on those terceroTrack
            // objects themselves.
            return ter_clientes.Where(r => r.id != "ELIMINAR").ToList();
        }      
  
        /// <summary>
        /// Obtiene todos los clientes de Vision
        /// </summary>
        /// <param name="initial_synchronization">if set to <c>true</c> [initial_synchronization].</param>
        /// <param name="last_sync_version">The last_sync_version.</param>
        /// <returns>System.Collections.Generic.List&lt;ERP.Integration.EntitiesTrack.clienteTrack&gt;.</returns>
        public List<clienteTrack> GetClientes(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            // The same FADCLI.TXT export that GetTerceros reads, parsed again on its own here.
            string fileName = $"{this.PathFile}FADCLI.TXT";
            FileHelperEngine<vision_tmpTerceros> engine = new FileHelperEngine<vision_tmpTerceros>();
            List<vision_tmpTerceros> vision_terceroList = engine.ReadFileAsList(fileName);

            // Produces one entry per code, so a customer with several rows yields one clienteTrack
            // entry, with the first value its rows give for each field.
            var clts0 = vision_terceroList.Where(ter => ter.codigo != null && ter.codigo.Trim().Length > 0).GroupBy(ter => ter.codigo).Select(gIts => new { gIts, keys = gIts.Key }).Select(a => new
            {
                codigo = a.gIts.Key,
                cupo = vision_terceroList.Where(r2 => r2.codigo == a.gIts.Key).Select(r2 => r2.cupo).FirstOrDefault(),
                listprecioID = a.gIts.Any(r => r.listprecioID != null) ? vision_terceroList.Where(r2 => r2.codigo == a.gIts.Key &&  r2.listprecioID != null).Select(r2 => r2.listprecioID).FirstOrDefault() : null,
                vendedorID = a.gIts.Any(r => r.vendedorID != null) ? vision_terceroList.Where(r2 => r2.codigo == a.gIts.Key && r2.vendedorID != null).Select(r2 => r2.vendedorID).FirstOrDefault() : null,
                zonaID = a.gIts.Any(r => r.zonaID != null) ? vision_terceroList.Where(r2 => r2.codigo == a.gIts.Key && r2.zonaID != null).Select(r2 => r2.zonaID).FirstOrDefault() : null

            }).ToList();

            // Stored tercero ids; the join below is an inner join, so a FADCLI code without a
            // stored tercero produces no clienteTrack.
            List<string> terceros = UOW.TerceroRepo.GetQuery().Select(ter => ter.id).ToList();
            
            // Only id, listprecioID, cupo and zonaID are copied into each clienteTrack.
            var clts01 = clts0.Join(terceros, r => r.codigo, ter => ter,
                (r, ter) => new clienteTrack
                {
                    id = r.codigo,
                    listprecioID = r.listprecioID,
                    cupo = (decimal)r.cupo,
                    zonaID = Convert.IsDBNull(r.zonaID) ? null : r.zonaID,
                    
                }).ToList();
                

            // Join keeps the order of clts0, so the result follows the order in which codes first
            // appear in FADCLI.TXT.
            return clts01;
        }

        #endregion
    }
}
