/*
 * Reads tracking-dimension groups, their field setup and product links, product variant dimension
 * values, expense and project categories, and several service lookup tables from Dynamics AX
 * through the dynamic query service, and maps each returned DataTable row to a Track entity. Every
 * method takes the same path. GetQueryArgs builds arguments from the initial-sync flag and the
 * last sync date, and an ExecuteDynamicQueryRequest names a server-side query. QueryClient runs
 * the request asynchronously, and LINQ to DataSet projects the named table or tables of the result
 * into a list. Paging is passed as null in every call, and no state other than QueryClient is
 * shared between the methods.
 */
using ClosedXML.Excel;
using ERP.Core;
using ERP.Entities;
using ERP.Integration.Core;
using ERP.Integration.DynamicsAXQueryServiceReference;
using ERP.Integration.EntitiesTrack;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Authentication.ExtendedProtection;
using System.Security.Cryptography;
using System.Threading.Tasks;
namespace ERP.Integration.DynamicsAX
{
    public partial class AXIntegrationModel : IntegrationModelBase
    {
        /// <summary>
        /// Maps ECORESTRACKINGDIMENSIONGROUPFLDSETUP rows into field-setup records, one per row.
        /// The flags are read in two ways: ISACTIVE, ISPURCHPRICESEARCHENABLED and
        /// ISSALESPRICESEARCHENABLED are read as int and compared with 1, so 0 or any other value
        /// gives false, while the rest are read as bool. Field&lt;T&gt; throws InvalidCastException
        /// if the column's runtime type differs from T or holds DBNull for a value type, so each
        /// read type must match what the query returns for that column.
        /// </summary>
        public async Task<List<artgrupodimseguimientoconfigTrack>> GetArtGrupoDimSeguimientoConfig(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = default(DateTime?))
        {
            Paging paging = null;

            // Every method in this class builds its arguments the same way, from
            // initial_synchronization and LastDateSync, so a full or incremental load is chosen
            // inside GetQueryArgs and not here.
            TableSyncQueryBuilderArgs builderArgs = this.GetQueryArgs(initial_synchronization, LastDateSync);

            // The query name picks the server-side query, and the table name read below must match
            // a table in its result. DataTableCollection returns null for an unknown name, and
            // AsEnumerable then throws ArgumentNullException.
            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("EcoResTrackingDimGroupFldSetupSQ", builderArgs, paging);
            ExecuteDynamicQueryResponse response = await QueryClient.ExecuteDynamicQueryAsync(request);

            // The "? true : false" on the bool columns returns the value unchanged; only the int
            // columns convert by comparing with 1.
            return response.ExecuteDynamicQueryResult.Tables["ECORESTRACKINGDIMENSIONGROUPFLDSETUP"].AsEnumerable().Select(r => new artgrupodimseguimientoconfigTrack
            {
                id = r.Field<long>("RECID"),
                activo = r.Field<int>("ISACTIVE") == 1,
                dimensionid = r.Field<int>("DIMENSIONFIELDID"),
                grupodimseguimientoID = r.Field<long>("TRACKINGDIMENSIONGROUP"),
                numerolinea = r.Field<int>("LINENUMBER"),
                activoprecioventa = r.Field<bool>("ISSALESPROCESSACTIVATED") ? true : false,
                existenciaprincipales = r.Field<bool>("ISPRIMARYSTOCKINGENABLED") ? true : false,
                inventariofinanciero = r.Field<bool>("ISFINANCIALINVENTORYENABLED") ? true : false,
                inventariofisico = r.Field<bool>("ISPHYSICALINVENTORYENABLED") ? true : false,
                plancoberturadimension = r.Field<bool>("ISCOVERAGEPLANBYDIMENSIONENABLED") ? true : false,
                preciocompra = r.Field<int>("ISPURCHPRICESEARCHENABLED") == 1,
                transferir = r.Field<bool>("ISINHERITINVENTTRANSFER_RU") ? true : false,
                precioventa = r.Field<int>("ISSALESPRICESEARCHENABLED") == 1,
                recepcionblanco = r.Field<bool>("ISALLOWBLANKRECEIPTENABLED") ? true : false,
                salidablanco = r.Field<bool>("ISALLOWBLANKISSUEENABLED") ? true : false
            }).ToList();
        }

        /// <summary>
        /// Maps tracking dimension group headers. Field&lt;string&gt; returns null for DBNull, so
        /// descripcion and nombre can be null, while a DBNull RECID throws.
        /// </summary>
        public async Task<List<artgrupodimseguimientoTrack>> GetArtGrupoDimSeguimiento(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = default(DateTime?))
        {
            Paging paging = null;

            TableSyncQueryBuilderArgs builderArgs = this.GetQueryArgs(initial_synchronization, LastDateSync);

            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("EcoResTrackingDimGroupSQ", builderArgs, paging);
            ExecuteDynamicQueryResponse response = await QueryClient.ExecuteDynamicQueryAsync(request);

            return response.ExecuteDynamicQueryResult.Tables["ECORESTRACKINGDIMENSIONGROUP"].AsEnumerable().Select(r => new artgrupodimseguimientoTrack
            {
                id = r.Field<long>("RECID"),
                descripcion = r.Field<string>("DESCRIPTION"),
                nombre = r.Field<string>("NAME")
            }).ToList();
        }

        /// <summary>
        /// Maps the links between products and tracking dimension groups. PRODUCT goes to
        /// articulobaseID and TRACKINGDIMENSIONGROUP to grupodimseguimientoID, both as non-nullable
        /// long.
        /// </summary>
        public async Task<List<artgrupodimseguimientoarticuloTrack>> GetArtGrupoDimSeguimientoArticulo(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = default(DateTime?))
        {
            Paging paging = null;

            TableSyncQueryBuilderArgs builderArgs = this.GetQueryArgs(initial_synchronization, LastDateSync);

            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("EcoResTrackingDimGroupProductSQ", builderArgs, paging);
            ExecuteDynamicQueryResponse response = await QueryClient.ExecuteDynamicQueryAsync(request);

            return response.ExecuteDynamicQueryResult.Tables["ECORESTRACKINGDIMENSIONGROUPPRODUCT"].AsEnumerable().Select(r => new artgrupodimseguimientoarticuloTrack
            {
                id = r.Field<long>("RECID"),
                articulobaseID = r.Field<long>("PRODUCT"),
                grupodimseguimientoID = r.Field<long>("TRACKINGDIMENSIONGROUP")
            }).ToList();
        }

        /// <summary>
        /// Builds one list of variant dimension values by inner-joining the dimension value table
        /// on RECID with the style, color, size and configuration tables in turn. Each join tags
        /// its records with a dimensionarticulo and relacioninstancia code: 2 for style, 0 for
        /// color, 1 for size and 3 for configuration. Example: a value row with RECID 10 and a
        /// color row with RECID 10 and COLOR 7 give id 10, code 0 and colorID 7. If RECID 10 also
        /// matched a size row, a second record with id 10 and code 1 would follow.
        /// </summary>
        public async Task<List<artdimvariantearticuloTrack>> GetArtDimVarianteArticulo(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = default(DateTime?))
        {
            // The whole DataSet is kept because this method reads five of its tables from one
            // response.
            DataSet dataSet = null;
            Paging paging = null;
            var builderArgs = this.GetQueryArgs(initial_synchronization, LastDateSync);

            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("EcoResProductVariantDimVaSQ", builderArgs, paging);
            dataSet = (await QueryClient.ExecuteDynamicQueryAsync(request)).ExecuteDynamicQueryResult;

            // The style join compares keys as long?. Field<long?> turns a DBNull RECID in the
            // style table into null, and Enumerable.Join never matches null keys, so such a row is
            // skipped instead of throwing. The other three joins read RECID as long and would
            // throw on DBNull.
            var result = dataSet.Tables["ECORESPRODUCTVARIANTDIMENSIONVALUE.ECORESPRODUCTVARIANTDIMENSIONVALUE"].AsEnumerable().Join(
                            dataSet.Tables["ECORESPRODUCTVARIANTDIMENSIONVALUE.ECORESPRODUCTVARIANTSTYLE"].AsEnumerable(),
                            r1 => (long?)r1.Field<long>("RECID"),
                            estilos => estilos.Field<long?>("RECID"),
                            (r1, estilos) => new artdimvariantearticuloTrack
                            {
                                id = r1.Field<long>("RECID"),
                                dimensionarticulo = 2,//DimensionStyle
                                articulobaseID = r1.Field<long>("DISTINCTPRODUCTVARIANT"),
                                relacioninstancia = 2,//StyleInstance
                                estiloID = estilos == null ? null : estilos.Field<long>("STYLE"),
                            }).ToList();

            // Color records are appended after all style records, so the list is grouped by the
            // order of the joins, style, color, size, configuration, and not by dimension code.
            result.AddRange(dataSet.Tables["ECORESPRODUCTVARIANTDIMENSIONVALUE.ECORESPRODUCTVARIANTDIMENSIONVALUE"].AsEnumerable().Join(
                            dataSet.Tables["ECORESPRODUCTVARIANTDIMENSIONVALUE.ECORESPRODUCTVARIANTCOLOR"].AsEnumerable(),
                            r => r.Field<long>("RECID"),
                            color => color.Field<long>("RECID"),
                            (r, color) => new artdimvariantearticuloTrack
                            {
                                id = r.Field<long>("RECID"),
                                dimensionarticulo = 0,//DimensionColor
                                articulobaseID = r.Field<long>("DISTINCTPRODUCTVARIANT"),
                                relacioninstancia = 0,//ColorInstance
                                colorID = color == null ? null : color.Field<long>("COLOR"),
                            }).ToList());

            // Size records follow the color records; the key and mapping are the same as for
            // color, with SIZE going to tamanoID.
            result.AddRange(dataSet.Tables["ECORESPRODUCTVARIANTDIMENSIONVALUE.ECORESPRODUCTVARIANTDIMENSIONVALUE"].AsEnumerable().Join(
                            dataSet.Tables["ECORESPRODUCTVARIANTDIMENSIONVALUE.ECORESPRODUCTVARIANTSIZE"].AsEnumerable(),
                            r => r.Field<long>("RECID"),
                            tamano => tamano.Field<long>("RECID"),
                            (r, tamano) => new artdimvariantearticuloTrack
                            {
                                id = r.Field<long>("RECID"),
                                dimensionarticulo = 1,//DimensionSize
                                articulobaseID = r.Field<long>("DISTINCTPRODUCTVARIANT"),
                                relacioninstancia = 1,//SizeInstance
                                tamanoID = tamano == null ? null : tamano.Field<long>("SIZE")
                            }).ToList());

            // Configuration records come last; CONFIGURATION goes to configuracionID, and the
            // other dimension ids stay at their defaults.
            result.AddRange(dataSet.Tables["ECORESPRODUCTVARIANTDIMENSIONVALUE.ECORESPRODUCTVARIANTDIMENSIONVALUE"].AsEnumerable().Join(
                            dataSet.Tables["ECORESPRODUCTVARIANTDIMENSIONVALUE.ECORESPRODUCTVARIANTCONFIGURATION"].AsEnumerable(),
                            r => r.Field<long>("RECID"),
                            configuracion => configuracion.Field<long>("RECID"),
                            (r, configuracion) => new artdimvariantearticuloTrack
                            {
                                id = r.Field<long>("RECID"),
                                dimensionarticulo = 3,//DimensionConfiguration
                                articulobaseID = r.Field<long>("DISTINCTPRODUCTVARIANT"),
                                relacioninstancia = 3,//ConfigurationInstance
                                configuracionID = configuracion == null ? null : configuracion.Field<long>("CONFIGURATION"),
                            }).ToList());
            // An empty list is returned when none of the four joins finds a match.
            return result;
        }

        /// <summary>
        /// Maps CATEGORYTABLE rows to expense categories. USEINPROJECT, USEINEXPENSE and
        /// USEINPRODUCTION are read as int and compared with 1, so only 1 gives true.
        /// </summary>
        public async Task<List<categoriagastoTrack>> GetCategoriaGasto(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = default(DateTime?))
        {
            Paging paging = null;

            TableSyncQueryBuilderArgs builderArgs = this.GetQueryArgs(initial_synchronization, LastDateSync);

            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("CategoryTableSyncQuery", builderArgs, paging);
            ExecuteDynamicQueryResponse response = await QueryClient.ExecuteDynamicQueryAsync(request);
            return response.ExecuteDynamicQueryResult.Tables["CATEGORYTABLE"].AsEnumerable().Select(r => new categoriagastoTrack
            {
                id = r.Field<long>("RECID"),
                codigo = r.Field<string>("CATEGORYID"),
                nombre = r.Field<string>("CATEGORYNAME"),
                usoproyecto = r.Field<int>("USEINPROJECT") == 1,
                usogasto = r.Field<int>("USEINEXPENSE") == 1,
                usoproduccion = r.Field<int>("USEINPRODUCTION") == 1,
            }).ToList();
        }

        /// <summary>
        /// Links each project category to its expense category record. This one query returns both
        /// ProjCategory and CategoryTable, so the join runs on the client with no second call.
        /// </summary>
        public async Task<List<categoriaproyectoTrack>> GetCategoriaProyecto(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = default(DateTime?))
        {
            DataSet dataSet = null;
            Paging paging = null;
            var builderArgs = this.GetQueryArgs(initial_synchronization, LastDateSync);

            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("ProjCategorySyncQuery", builderArgs, paging);
            // tipo is read from "categorytype" in lowercase. DataColumnCollection falls back to a
            // case-insensitive name match, so this still resolves if the returned column is upper
            // case, as long as no other column differs from it only in case.
            dataSet =  (await QueryClient.ExecuteDynamicQueryAsync(request)).ExecuteDynamicQueryResult;

            // Inner join on CATEGORYID read as string on both sides. Both columns must hold string
            // values, or Field<string> throws. A project category with no matching CategoryTable row
            // is dropped. Duplicate CATEGORYID values in CategoryTable give one record per match,
            // all with the same id.
            return dataSet.Tables["ProjCategory"].AsEnumerable().Join(
                            dataSet.Tables["CategoryTable"].AsEnumerable(),
                            r => r.Field<string>("CATEGORYID"),
                            rcategoriagasto => rcategoriagasto.Field<string>("CATEGORYID"),
                            (r, rcategoriagasto) => new categoriaproyectoTrack
                            {
                                id = r.Field<long>("RECID"),
                                categoriagastoID = rcategoriagasto.Field<long>("RECID"),
                                tipo = r.Field<int>("categorytype")
                            }).ToList();
        }

        /// <summary>
        /// Maps GSAREASINTOMA2 rows by SYMPTOMAREAID and DESCRIPTION. The mapping is the same as in
        /// GetGsAreaSintoma but reads a different query and table, so changes to one do not reach
        /// the other.
        /// </summary>
        public async Task<List<gsareadiagnosticoTrack>> GetGsAreaDiagnostico(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = default(DateTime?))
        {
            Paging paging = null;

            TableSyncQueryBuilderArgs builderArgs = this.GetQueryArgs(initial_synchronization, LastDateSync);

            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("GSAreaSintoma2SQ", builderArgs, paging);
            ExecuteDynamicQueryResponse response = await QueryClient.ExecuteDynamicQueryAsync(request);

            return response.ExecuteDynamicQueryResult.Tables["GSAREASINTOMA2"].AsEnumerable().Select(r => new gsareadiagnosticoTrack
            {
                id = r.Field<long>("RECID"),
                codigo = r.Field<string>("SYMPTOMAREAID"),
                descripcion = r.Field<string>("DESCRIPTION")
            }).ToList();
        }

        /// <summary>
        /// Maps GSAREASINTOMA rows by SYMPTOMAREAID and DESCRIPTION into gsareasintomaTrack
        /// records, one per row with no filtering.
        /// </summary>
        public async Task<List<gsareasintomaTrack>> GetGsAreaSintoma(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = default(DateTime?))
        {
            Paging paging = null;

            TableSyncQueryBuilderArgs builderArgs = this.GetQueryArgs(initial_synchronization, LastDateSync);

            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("GSAreaSintomaSQ", builderArgs, paging);
            ExecuteDynamicQueryResponse response = await QueryClient.ExecuteDynamicQueryAsync(request);

            return response.ExecuteDynamicQueryResult.Tables["GSAREASINTOMA"].AsEnumerable().Select(r => new gsareasintomaTrack
            {
                id = r.Field<long>("RECID"),
                codigo = r.Field<string>("SYMPTOMAREAID"),
                descripcion = r.Field<string>("DESCRIPTION")
            }).ToList();
        }

        /// <summary>
        /// Maps GSDIAGNOSIS2 rows by DIAGNOSISID and DESCRIPTION. It has the same shape as
        /// GetGsDiagnostico but uses its own query and table.
        /// </summary>
        public async Task<List<gscondicionTrack>> GetGsCondicion(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = default(DateTime?))
        {
            Paging paging = null;

            TableSyncQueryBuilderArgs builderArgs = this.GetQueryArgs(initial_synchronization, LastDateSync);

            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("GSDiagnosis2SQ", builderArgs, paging);
            ExecuteDynamicQueryResponse response = await QueryClient.ExecuteDynamicQueryAsync(request);

            return response.ExecuteDynamicQueryResult.Tables["GSDIAGNOSIS2"].AsEnumerable().Select(r => new gscondicionTrack
            {
                id = r.Field<long>("RECID"),
                codigo = r.Field<string>("DIAGNOSISID"),
                descripcion = r.Field<string>("DESCRIPTION")
            }).ToList();
        }

        /// <summary>
        /// Maps GSDIAGNOSIS rows by DIAGNOSISID and DESCRIPTION into gsdiagnosticoTrack records.
        /// </summary>
        public async Task<List<gsdiagnosticoTrack>> GetGsDiagnostico(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = default(DateTime?))
        {
            Paging paging = null;

            TableSyncQueryBuilderArgs builderArgs = this.GetQueryArgs(initial_synchronization, LastDateSync);

            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("GSDiagnosisSQ", builderArgs, paging);
            ExecuteDynamicQueryResponse response = await QueryClient.ExecuteDynamicQueryAsync(request);

            return response.ExecuteDynamicQueryResult.Tables["GSDIAGNOSIS"].AsEnumerable().Select(r => new gsdiagnosticoTrack
            {
                id = r.Field<long>("RECID"),
                codigo = r.Field<string>("DIAGNOSISID"),
                descripcion = r.Field<string>("DESCRIPTION")
            }).ToList();
        }

        /// <summary>
        /// Maps GSREPAIRSTAGE rows. descripcion comes from the INFORMATION column, not DESCRIPTION
        /// as in the other service lookups, so a change to that column name must be made here.
        /// </summary>
        public async Task<List<gsetapareparacionTrack>> GetGsEtapaReparacion(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = default(DateTime?))
        {
            Paging paging = null;

            TableSyncQueryBuilderArgs builderArgs = this.GetQueryArgs(initial_synchronization, LastDateSync);

            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("GSRepairStageSQ", builderArgs, paging);
            ExecuteDynamicQueryResponse response = await QueryClient.ExecuteDynamicQueryAsync(request);

            return response.ExecuteDynamicQueryResult.Tables["GSREPAIRSTAGE"].AsEnumerable().Select(r => new gsetapareparacionTrack
            {
                id = r.Field<long>("RECID"),
                codigo = r.Field<string>("REPAIRSTAGEID"),
                descripcion = r.Field<string>("INFORMATION")
            }).ToList();
        }
    
        /// <summary>
        /// Maps GSOBJECTGROUPSERVICE rows. codigo comes from GSOBJECTTYPE and descripcion from
        /// NAME, both read as strings, so DBNull gives null, and a non-string column type throws.
        /// </summary>
        public async Task<List<gsgrupoobjetoservicioTrack>> GetGsGrupoObjetoServicio(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = default(DateTime?))
        {
            Paging paging = null;

            TableSyncQueryBuilderArgs builderArgs = this.GetQueryArgs(initial_synchronization, LastDateSync);

            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("GSObjectGroupServiceSQ", builderArgs, paging);
            ExecuteDynamicQueryResponse response = await QueryClient.ExecuteDynamicQueryAsync(request);

            return response.ExecuteDynamicQueryResult.Tables["GSOBJECTGROUPSERVICE"].AsEnumerable().Select(r => new gsgrupoobjetoservicioTrack
            {
                id = r.Field<long>("RECID"),
                codigo = r.Field<string>("GSOBJECTTYPE"),
                descripcion = r.Field<string>("NAME")
            }).ToList();

        }

    }
}
