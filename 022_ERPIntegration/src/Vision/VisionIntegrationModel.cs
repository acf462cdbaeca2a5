/*
 * Reads flat text exports from the directory given at construction and turns their rows into
 * tracking objects that are synchronized against local entities. GetRemoteTable picks a reader by
 * the local entity type's name and passes the negation of changesOnly as the
 * initial-synchronization flag. The readers shown take but do not use the version and date
 * arguments, so each call re-reads its whole file. Each reader builds a FileHelperEngine for its
 * record layout, appends a fixed file name to PathFile and projects the rows into Track objects.
 * The tax-rate reader also joins the rows against the tax table from the unit of work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ERP.Integration.Core;
using ERP.DAL.Repositories;
using ERP.Integration.EntitiesTrack;
using ERP.Entities;
using FileHelpers;
using System.Threading.Tasks;
using System.Net.Http;
using System.ServiceModel;
using Newtonsoft.Json;
using System.Text.Json;
using ERP.Sales.Core;

namespace ERP.Integration.Vision
{
    public partial class VisionIntegrationModel : IntegrationModelBase
    {
        /// <summary>
        /// Base directory that every reader prepends by plain string concatenation, so it needs a
        /// trailing separator: "C:\data\" + "FADTAB.TXT" gives a valid path, but "C:\data" would
        /// give "C:\dataFADTAB.TXT".
        /// </summary>
        private string PathFile = string.Empty;

        public VisionIntegrationModel(UnitOfWorkEF uow, Func<UnitOfWorkEF> delegateCreateUoWEFDC, string company, string PathFile) : base(uow, delegateCreateUoWEFDC)
        {
            // Both null and empty values are rejected, so the readers never build a path from a
            // bare file name.
            if (string.IsNullOrEmpty(PathFile))
            {
                throw new ArgumentNullException("PathFile", "No se especificó el parámetro");
            }
            this.PathFile = PathFile;
        }

        // Retorna la coleccion de lo remoto a sincronizar
        public override async Task<List<TRemote>> GetRemoteTable<TLocal, TRemote>(Type localType, List<TLocal> localEntities, bool changesOnly, int last_Sync_Version, DateTime last_Sync_Date)
        {
            // The result is dynamic so each branch can store a differently typed List<XTrack>. On
            // return it is converted at runtime to List<TRemote>, which succeeds only when TRemote
            // is the Track type that the chosen branch produced.
            dynamic result = null;

            // The match uses the simple type name only, so any local type with a matching name
            // takes that branch whatever its namespace.
            if (localType.Name == typeof(zona).Name)
            {
                // The readers receive the inverse of changesOnly: a request for changes only
                // becomes initial_synchronization = false.
                result = GetZonas(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(marca).Name)
            {
                result = GetMarcas(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(tariva).Name)
            {
                result = GetTarivas(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(linea).Name)
            {
                result = GetLineas(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(grupo).Name)
            {
                result = GetGrupos(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(articulo).Name)
            {
                result = GetArticulos(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(articulorelacion).Name)
            {
                result = GetArcitulorelacion(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(codbar).Name)
            {
                result = GetCodbar(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(ERP.Entities.precio).Name)
            {
                // This is the only branch that forwards the local entities to its reader.
                result = GetPrecios(localEntities, !changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(tercero).Name)
            {
                result = GetTerceros(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(cliente).Name)
            {
                result = GetClientes(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(tervend).Name)
            {
                result = GetTervend(!changesOnly, last_Sync_Version, last_Sync_Date);
            }            
            else if (localType.Name == typeof(pdasincrosaldosart).Name)
            {
                result = GetPdaSincroSaldosArt(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(documento).Name)
            {
                result = GetDocumento(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(pdasaldoscxc).Name)
            {
                result = GetPdasaldoscxc(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(tmpartsustituto).Name)
            {
                result = GetTmpArtSustituto(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(tmpcartera).Name)
            {
                result = GetTmpCartera(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(tmpinventario).Name)
            {
                result = GetTmpInventario(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(tmptercero).Name)
            {
                result = GetTmpTercero(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(artspromo).Name)
            {
                result = GetTmpInventario(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else
                throw new Exception("La sincronización de la entidad no se ha configurado. Entidad: " + localType.Name + ". Sincronizacion Base.");

            // Nothing in the body is awaited, so the returned task has already completed by the
            // time the caller gets it.
            return result;
        }

        #region Zonas
        /// <summary>
        /// Produces one zonaTrack per row of FADTAB.TXT with no deduplication, so repeated codes in
        /// the file reach the caller as repeated entries.
        /// </summary>
        public List<zonaTrack> GetZonas(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            var fileHelperEngine = new FileHelperEngine<vision_zona>();
            string pathFile = PathFile + "FADTAB.TXT";            

            var results = fileHelperEngine.ReadFileAsList(pathFile).Select(r => new zonaTrack
            {
                codigo = r.codigo,
                nombre = r.nombre,
            }).ToList();
            return results;
        }
        #endregion
        #region Tarifas
        public List<tarivaTrack> GetTarivas(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            var fileHelperEngine = new FileHelperEngine<vision_tariva>();
            string pathFile = PathFile + "TIDTIPOS.TXT";            

            // The whole tax repository is loaded into memory and inner-joined on "IVA-" + tipo.
            // For example, a row with tipo "19" matches only a tax whose codigo is "IVA-19". Rows
            // with no matching tax are dropped. The class and empty-tipo filter runs after the
            // join, so it only thins out rows that already matched.
            var results = fileHelperEngine.ReadFileAsList(pathFile)
                .Join(UOW.ImptoImpuestoRepo.GetQuery().ToList(), r => "IVA-" + r.tipo 
                , i => i.codigo, (r, i) => new { r, i })
                .Where(a => (a.r.clase == "IM") & a.r.tipo != "")
                .Select(a => new tarivaTrack
                {
                    codigo = a.r.tipo,
                    nombre = a.r.nombre,
                    piva = a.r.porcentaje,
                    clase = "standard",
                    paisID = "CO",
                    priodidad = 1,
                    orden = 0,
                    impuestoID = a.i.id
                }).ToList();

            return results;
        }
        #endregion
        #region Lineas
        public List<lineaTrack> GetLineas(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            var fileHelperEngine = new FileHelperEngine<vision_linea>();

            string pathFile = PathFile + "Fennetix_Departamento.TXT";

            // The chain of anonymous projections only carries the group key forward, so the result
            // is one lineaTrack per distinct (codigo, nombre) pair. A code that appears with two
            // different names yields two entries with the same codigo.
            var results = fileHelperEngine.ReadFileAsList(pathFile).GroupBy(m => new
            {
                m.codigo,
                m.nombre
            }).Select(gIts => new { gIts, key=gIts.Key.codigo})
            .Select(a => new { a, nombre = a.gIts.Key.nombre })
            .Select(r => new
            {
                r.a.gIts,
                nombre = r.nombre
            }).Select(r => new
            {
                codigo = r.gIts.Key.codigo,
                nombre = r.nombre
            }).Select(r => new lineaTrack
            {
                codigo = r.codigo,
                nombre = r.nombre
            }).ToList();

            return results;
        }
        #endregion
        #region Grupos
        public List<grupoTrack> GetGrupos(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            var fileHelperEngine = new FileHelperEngine<vision_tmpInventario>();
            string pathFile = PathFile + "SALDOS2.TXT";
            // The file is read once into a list because the grouping below scans it again for
            // every group. The cost grows with the number of brand names times the number of rows.
            var vision_saldosList = fileHelperEngine.ReadFileAsList(pathFile);

            // Rows are grouped by brand name and each name is matched back against every row
            // carrying it. The code and name pair for each grupoTrack therefore comes from the
            // individual rows, not from the group key, and each pair is kept once.
            var results = vision_saldosList.GroupBy(g => g.nommarca).Select(gIts => new { gIts, key = gIts.Key }) 
                .Select(a => new { a, nommarca = a.gIts.Key }) 
                .SelectMany(g => vision_saldosList.Where(w => w.nommarca == g.nommarca), (g, gx) => new { g, gx }) //Join g con items
                .Select(r => new { r.g.nommarca, r.gx.marcaID }).Distinct()
                .Select(r => new grupoTrack
            {
                codigo = r.marcaID,
                nombre = r.nommarca
            }).ToList();

            return results;
        }
        #endregion
        #region Marcas
        /// <summary>
        /// Reads the same SALDOS2.TXT as GetGrupos and yields the same set of distinct marcaID and
        /// nommarca pairs, as marcaTrack objects. The order of the entries may differ between the
        /// two methods.
        /// </summary>
        public List<marcaTrack> GetMarcas(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            var fileHelperEngine = new FileHelperEngine<vision_tmpInventario>();

            string pathFile = PathFile + "SALDOS2.TXT";

            // The grouping key is the (marcaID, nommarca) pair, so each distinct pair becomes one
            // marcaTrack. The key and nommarca members added by the intermediate projections are
            // carried along, but only the group key reaches the output.
            var results = fileHelperEngine.ReadFileAsList(pathFile).GroupBy(m => new
            {
                m.marcaID,
                m.nommarca
            }).Select(gIts => new { gIts, key = gIts.Key.marcaID })
            .Select(a => new { a, nommarca = a.gIts.Key.nommarca })
            .Select(r => new
            {
                r.a.gIts,
                nommarca = r.nommarca
            }).Select(r => new
            {
                marcaID = r.gIts.Key.marcaID,
                nommarca = r.nommarca
            }).Select(r => new marcaTrack
            {
                codigo = r.marcaID,
                nombre = r.nommarca
            }).ToList();

            return results;
        }
        #endregion
    }
}
