/*
 * Reads master data, stock, prices and receivable balances from Siesa through stored procedures
 * and turns each result into a *Track list for the synchronization base. It also posts sales
 * orders and cash receipts back to Siesa through its SOAP import service. GetRemoteTable picks a
 * Get method by the local entity's type name. Each Get method runs a GetConsulta* query, often
 * joins the rows with local rows read through UOW, and returns a list. Several query results are
 * cached in instance DataSet fields, so the first call's date decides what later calls on the same
 * instance see. EnviarPedido and EnviarRecaudo build fixed-width records with FileHelpers and wrap
 * them in an ImportadorSiesa serialized to XML; they keep a text copy and an Excel audit workbook
 * on disk, call ImportarXML, and on success close the local document and save it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ERP.Integration.Core;
using ERP.Integration.SiesaServiceReference;
using woocommerce = ERP.Integration.WooCommerceServiceReference;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;
using Newtonsoft.Json;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using FileHelpers;
using ERP.Entities.Results.Taxes;
using Fennetix.Common.Core;
using Fennetix.Common.Core.FormatStrings;
using Fennetix.Common.Serialization;
using Fennetix.Common.DataIO;
using ERP.Constants;
using ERP.Core;
using static DateHelper;

namespace ERP.Integration.Siesa
{
    /// <summary>
    /// An instance is built with either a SQL connection, for the query side, or a web-service
    /// client, for EnviarPedido. The constructor used decides which of SQLConnSiesa and
    /// SiesaWsClient is set; the other stays null for the life of the instance.
    /// </summary>
    public class SiesaIntegrationModel : IntegrationModelBase
    {
        /// <summary>
        /// Used by GetConsulta for every stored-procedure call, and set only by the first
        /// constructor.
        /// </summary>
        public SqlConnection SQLConnSiesa;
        /// <summary>
        /// Used only by EnviarPedido for its ImportarXML call. EnviarRecaudo builds its own client
        /// from the configuration instead.
        /// </summary>
        WSUNOEESoapClient SiesaWsClient;
        ConfiguracionIntegracionSiesa ConfiguracionIntegracionSiesa;
        /// <summary>
        /// Per-instance result caches, filled by the GetConsulta* helpers on first use and never
        /// cleared here. A later call with a different date still gets the first result. GetLineas
        /// and GetArticulos share DtSetArticulos, and GetPdasaldoscxc and
        /// GetTercerosConCarteraInexistentesEnPritelor share DtSetSaldosCartera, so the order in
        /// which the synchronization calls them matters.
        /// </summary>
        DataSet DtSetArticulos, DtSetTerceros, DtSetPrecios, DtSetPreciosPres, DtSetSaldosCartera, DtSetDocumentos, DtSetCCostos;
        /// <summary>
        /// Customer-group IDs that EnviarPedido compares with tergrupos.grupoterID to choose the
        /// order document type.
        /// </summary>
        string canaltradicionalID = "20";
        string canalModernoID = "AL";
        string canalDrogueID = "DR";

        /// <summary>
        /// Query-side constructor. Both fields are assigned before the null check, and the
        /// configuration is not checked here, so GetPdasaldoscxc needs a non-null configuration
        /// passed in when it will be called.
        /// </summary>
        public SiesaIntegrationModel(DAL.Repositories.UnitOfWorkEF uow, Func<UnitOfWorkEF> delegateCreateUoWEFDC, SqlConnection SQLConnSiesa, ConfiguracionIntegracionSiesa configuracionIntegracionSiesa) : base(uow, delegateCreateUoWEFDC)
        {
            this.SQLConnSiesa = SQLConnSiesa;
            this.ConfiguracionIntegracionSiesa = configuracionIntegracionSiesa;
            // A null connection throws ArgumentNullException right away instead of failing later
            // inside every GetConsulta call.
            if (SQLConnSiesa == null)
            {
                throw new ArgumentNullException("SQLConnSiesa", "No se especificó el parametro de conexion a la base de datos");
            }
        }

        /// <summary>
        /// Web-service constructor. It leaves SQLConnSiesa null, so the methods that go through
        /// GetConsulta cannot run on an instance built this way. Both the client and the
        /// configuration are checked, and either one null throws ArgumentNullException.
        /// </summary>
        public SiesaIntegrationModel(DAL.Repositories.UnitOfWorkEF uow, Func<UnitOfWorkEF> delegateCreateUoWEFDC, WSUNOEESoapClient siesaWsClient, ConfiguracionIntegracionSiesa configuracionIntegracionSiesa) : base(uow, delegateCreateUoWEFDC)
        {
            this.SiesaWsClient = siesaWsClient;
            this.ConfiguracionIntegracionSiesa = configuracionIntegracionSiesa;
            if (siesaWsClient == null)
            {
                throw new ArgumentNullException("SQLConnSiesa", "No se especificó el parametro de cliente web para la comunicación con el erp externo");
            }
            if (configuracionIntegracionSiesa == null)
            {
                throw new ArgumentNullException("SQLConnSiesa", "No se especificó el parametro de configuracion del web service con el erp externo");
            }
        }

        /// <summary>
        /// Dispatches on localType.Name, which compares only the simple type name, not the
        /// namespace, and passes last_Sync_Date to the methods that take a date. The result is cast
        /// to List&lt;TRemote&gt;, so TRemote has to be the exact *Track type the chosen method
        /// returns, or the cast throws InvalidCastException.
        /// </summary>
        public async override Task<List<TRemote>> GetRemoteTable<TLocal, TRemote>(Type localType, List<TLocal> localEntities, bool changesOnly, int last_Sync_Version, DateTime last_Sync_Date)
        {
            object entitiesResult = null;

            if (localType.Name == typeof(bodega).Name) { entitiesResult = await GetBodegas(); }
            else if (localType.Name == typeof(condipago).Name) { entitiesResult = await GetCondipago(); }
            else if (localType.Name == typeof(marca).Name) { entitiesResult = await GetMarcas(last_Sync_Date); }
            else if (localType.Name == typeof(grupo).Name) { entitiesResult = await GetGrupos(last_Sync_Date); }
            else if (localType.Name == typeof(articulo).Name) { entitiesResult = await GetArticulos(last_Sync_Date); }
            else if (localType.Name == typeof(presentacion).Name) { entitiesResult = await GetPresentacion(last_Sync_Date); }
            else if (localType.Name == typeof(listprecio).Name) { entitiesResult = await GetListPrecio(last_Sync_Date); }
            else if (localType.Name == typeof(precio).Name) { entitiesResult = await GetPrecio(last_Sync_Date); }
            else if (localType.Name == typeof(pdasincrosaldosart).Name) { entitiesResult = await GetPdasincrosaldosart(last_Sync_Date); }
            else if (localType.Name == typeof(codbar).Name) { entitiesResult = await GetCodbar(last_Sync_Date); }
            else if (localType.Name == typeof(ccosto).Name) { entitiesResult = await GetCCostos(last_Sync_Date); }
            else if (localType.Name == typeof(tercero).Name) { entitiesResult = await GetTerceros(last_Sync_Date); }
            else if (localType.Name == typeof(tervend).Name) { entitiesResult = await GetTerVend(last_Sync_Date); }
            else if (localType.Name == typeof(tipodoc).Name) { entitiesResult = await GetTipodoc(); }
            else if (localType.Name == typeof(documento).Name) { entitiesResult = await GetDocumentos(last_Sync_Date); }
            else if (localType.Name == typeof(pdasaldoscxc).Name) { entitiesResult = await GetPdasaldoscxc(last_Sync_Date); }
            else
            {
                // An entity with no branch above throws here, so synchronizing a new entity needs
                // both a branch and a Get method.
                throw new Exception("La sincronización de la entidad no se ha configurado. Entidad.: " + localType.Name + ". Sincronizacion Base.");
            }
            return (List<TRemote>)entitiesResult;
        }

        /// <summary>
        /// Runs one command on SQLConnSiesa and fills every result set into a new DataSet; the
        /// callers read only Tables[0]. SqlDataAdapter.Fill opens the connection when it is closed
        /// and returns it to that state afterwards, so no explicit Open is needed.
        /// </summary>
        private async Task<DataSet> GetConsulta(String cmdText, SqlParameter[]? sqlParameters = null)
        {
            DataSet dtSetResults = new DataSet();
            using (SqlCommand tsqcommand = new SqlCommand(cmdText, SQLConnSiesa))
            {
                // CommandTimeout is in seconds, so 6000 allows each procedure up to 100 minutes.
                tsqcommand.CommandTimeout = 6000;                

                // Parameters are optional; procedures such as SP_BODEGAS or SP_VENDEDORES run with
                // none.
                if (sqlParameters != null)
                {
                    tsqcommand.Parameters.AddRange(sqlParameters);
                }

                using (SqlDataAdapter sqladapter = new SqlDataAdapter(tsqcommand)) // Create adaptador SQL
                {

                    // Fill is synchronous, so it runs on a thread-pool thread and the caller's
                    // thread stays free while the query runs.
                    await Task.Run(() =>
                    {
                        sqladapter.Fill(dtSetResults); // SQL adaptador llena tabla de datos (Tabla)
                    });
                }
            }
            return dtSetResults;
        }

        /// <summary>
        /// The result is cached in DtSetCCostos. The date is converted before the cache check, but
        /// on a hit the converted value is simply unused.
        /// </summary>
        private async Task<DataSet> GetConsultaCCOSTOS(DateTime lastDateSync)
        {            
            String lastDateSyncStr = FechaStringConvert(lastDateSync);

            if(DtSetCCostos != null)
            {
                return DtSetCCostos;
            }
            
            // Like most queries here, @p1 receives the date as the text built by
            // FechaStringConvert, not as a DateTime parameter.
            SqlParameter p1 = new SqlParameter("@p1", lastDateSyncStr);
            SqlParameter[] pParams = { p1 };
            DtSetCCostos = await GetConsulta("EXEC [dbo].[SP_CCOSTOS] @p1", pParams);
            return DtSetCCostos;
        }

        /// <summary>
        /// The first call fills DtSetArticulos. GetLineas and GetArticulos both read it, so
        /// whichever runs first fixes the date filter for both.
        /// </summary>
        private async Task<DataSet> GetConsultaPRODUCTOS(DateTime lastDateSync)
        {
            if (DtSetArticulos != null)
            {
                return DtSetArticulos;
            }
            String lastDateSyncStr = FechaStringConvert(lastDateSync);
            SqlParameter p1 = new SqlParameter("@p1", lastDateSyncStr);
            SqlParameter[] pParams = { p1 };
            DtSetArticulos = await GetConsulta("EXEC [dbo].[SP_PRODUCTOS] @p1", pParams);
            return DtSetArticulos;
        }

        /// <summary>
        /// Not cached: every GetMarcas call runs SP_MARCAS again.
        /// </summary>
        private async Task<DataSet> GetConsultaMarcas(DateTime lastDateSync)
        {
            String lastDateSyncStr = FechaStringConvert(lastDateSync);
            SqlParameter p1 = new SqlParameter("@p1", lastDateSyncStr);
            SqlParameter[] pParams = { p1 };
            return await GetConsulta("EXEC [dbo].[SP_MARCAS] @p1", pParams);
        }

        /// <summary>
        /// The first call fills DtSetTerceros, which GetTerceros reads; later calls on the same
        /// instance return that result whatever date they pass.
        /// </summary>
        private async Task<DataSet> GetConsultaTERCEROS(DateTime lastDateSync)
        {
            if (DtSetTerceros != null)
            {
                return DtSetTerceros;
            }
            String lastDateSyncStr = FechaStringConvert(lastDateSync);
            SqlParameter p1 = new SqlParameter("@p1", lastDateSyncStr);
            SqlParameter[] pParams = { p1 };
            DtSetTerceros = await GetConsulta("EXEC [dbo].[SP_TERCEROS] @p1", pParams);
            return DtSetTerceros;
        }

        private async Task<DataSet> GetConsultaPRECIOSPres(DateTime lastDateSync)
        {
            if (DtSetPreciosPres != null)
            {
                return DtSetPreciosPres;
            }
            String lastDateSyncStr = FechaStringConvert(lastDateSync);
            SqlParameter p1 = new SqlParameter("@p1", lastDateSyncStr);
            SqlParameter[] pParams = { p1 };
            DtSetPreciosPres = await GetConsulta("EXEC [dbo].[SP_PRECIOS]  @p1", pParams);
            return DtSetPreciosPres;
        }

        /// <summary>
        /// The first call fills DtSetPrecios, which GetPrecio reads.
        /// </summary>
        private async Task<DataSet> GetConsultaPRECIOS(DateTime lastDateSync)
        {
            if (DtSetPrecios != null)
            {
                return DtSetPrecios;
            }
            String lastDateSyncStr = FechaStringConvert(lastDateSync);
            SqlParameter p1 = new SqlParameter("@p1", lastDateSyncStr);
            SqlParameter[] pParams = { p1 };            
            DtSetPrecios = await GetConsulta("EXEC [dbo].[SP_PRECIOS]  @p1", pParams);

            return DtSetPrecios;
        }

        /// <summary>
        /// Not cached: each GetListPrecio call runs the price-list query again.
        /// </summary>
        private async Task<DataSet> GetConsultaLISTAPRECIOS(DateTime lastDateSync)
        {
            String lastDateSyncStr = FechaStringConvert(lastDateSync);
            SqlParameter p1 = new SqlParameter("@p1", lastDateSyncStr);
            SqlParameter[] pParams = { p1 };
            return await GetConsulta("EXEC [dbo].[SP_LISTPRECIOS]  @p1", pParams);
        }

        /// <summary>
        /// Not cached: each GetTerVend call runs the query again.
        /// </summary>
        private async Task<DataSet> GetConsultaTERVEND(DateTime lastDateSync)
        {            
            String lastDateSyncStr = FechaStringConvert(lastDateSync);
            SqlParameter p1 = new SqlParameter("@p1", lastDateSyncStr);
            SqlParameter[] pParams = { p1 };
            return await GetConsulta("EXEC [dbo].[SP_TERVEND]  @p1", pParams);
        }

        /// <summary>
        /// Salesperson query without a date; GetTerceros appends its rows to the customer list.
        /// </summary>
        private async Task<DataSet> GetConsultaVENDEDORES()
        {
            return await GetConsulta("EXEC [dbo].[SP_VENDEDORES]");
        }

        /// <summary>
        /// Shared by GetPdasaldoscxc and GetTercerosConCarteraInexistentesEnPritelor. Whichever runs
        /// first decides between the incremental and the full portfolio query for both. A null date
        /// becomes DateTimeFormats.DateFromMinimum inside FechaStringConvert.
        /// </summary>
        private async Task<DataSet> GetConsultaSALDOSCARTERA(DateTime? lastDateSync = null)
        {
            if (DtSetSaldosCartera != null)
            {
                return DtSetSaldosCartera;
            }

            string lastDateSyncStr = null;
            lastDateSyncStr = FechaStringConvert(lastDateSync);

            SqlParameter p1 = new SqlParameter("@p1", lastDateSyncStr);
            SqlParameter[] pParams = { p1 };

            DtSetSaldosCartera = await GetConsulta("EXEC [dbo].[SP_SALDOSCARTERA] @p1", pParams);           
            return DtSetSaldosCartera;
        }

        /// <summary>
        /// Cached like the portfolio query. GetDocumentos passes a date already moved back 60 days,
        /// and the first call fixes it for the instance.
        /// </summary>
        private async Task<DataSet> GetConsultaDOCUMENTOS(DateTime? lastDateSync = null)
        {
            if (DtSetDocumentos != null)
            {
                return DtSetDocumentos;
            }
            string lastDateSyncStr = null;
            lastDateSyncStr = FechaStringConvert(lastDateSync);

            SqlParameter p1 = new SqlParameter("@p1", lastDateSyncStr);
            SqlParameter[] pParams = { p1 };
            DtSetDocumentos = await GetConsulta("EXEC [dbo].[SP_DOCUMENTOS] @p1", pParams);

            return DtSetDocumentos;
        }

        /// <summary>
        /// Not cached: each GetCodbar call runs the barcode query again.
        /// </summary>
        private async Task<DataSet> GetConsultaCODIGOSDEBARRA(DateTime lastDateSync)
        {            
            String lastDateSyncStr = FechaStringConvert(lastDateSync);
            SqlParameter p1 = new SqlParameter("@p1", lastDateSyncStr);
            SqlParameter[] pParams = { p1 };
            return await GetConsulta("EXEC [dbo].[SP_CODBARRAS] @p1", pParams);
        }

        /// <summary>
        /// Builds yyyy-MM-ddTHH:mm:ss text with month, day and time parts padded to two digits, so
        /// month 3 prints as 03; a null date becomes DateTimeFormats.DateFromMinimum. The hour,
        /// minute and second are read from .Date, which is cut to midnight, so they are always 00:
        /// a value at 14:35:10 still ends in T00:00:00. Every query therefore receives a whole-day
        /// value.
        /// </summary>
        private string FechaStringConvert(DateTime? lastDateSync = null)
        {
            lastDateSync = lastDateSync != null ? lastDateSync : DateTimeFormats.DateFromMinimum;
            return $"{lastDateSync.Value.Year.ToString().Trim()}-{lastDateSync.Value.Month.ToString().Trim().PadLeft(2, '0')}-{lastDateSync.Value.Day.ToString().Trim().PadLeft(2, '0')}T{lastDateSync.Value.Date.Hour.ToString().Trim().PadLeft(2, '0')}:{lastDateSync.Value.Date.Minute.ToString().Trim().PadLeft(2, '0')}:{lastDateSync.Value.Date.Second.ToString().Trim().PadLeft(2, '0')}";
        }
        #region Get all Data from Siesa DB

        /// <summary>
        /// The date is turned into its day-only text and parsed back with Convert.ToDateTime before
        /// reaching GetConsultaCCOSTOS, which converts it once more. Rows without ccostoID are
        /// dropped. Grouping by trimmed code and description makes each distinct pair one
        /// ccostoTrack, so a code listed with two descriptions gives two entries.
        /// </summary>
        public async Task<List<ccostoTrack>> GetCCostos(DateTime lastDateSync)
        {
            String lastDateSyncStr = FechaStringConvert(lastDateSync);
            var dtSetResults = await GetConsultaCCOSTOS(Convert.ToDateTime(lastDateSyncStr));

            var grupos = dtSetResults.Tables[0].AsEnumerable().Where(r=> !Convert.IsDBNull(r["ccostoID"])).GroupBy(r => new { ccostoID = r.Field<string>("ccostoID").Trim(), Descripcion = r.Field<string>("descripcion").Trim() });


            var entitiesSource = grupos.Select(Group => new ccostoTrack()
            {
                codigo = Group.Key.ccostoID,
                nombre = Group.Key.Descripcion
            });

            return entitiesSource.ToList();
        }

        /// <summary>
        /// One bodegaTrack per row, with no date filter and no deduplication; a null codigo or
        /// nombre makes Trim throw.
        /// </summary>
        public async Task<List<bodegaTrack>> GetBodegas()
        {
            DataSet dtSetResults = await GetConsulta("EXEC [dbo].[SP_BODEGAS]");
            var entitiesSourceBodegas = dtSetResults.Tables[0].AsEnumerable().Select(r => new bodegaTrack()
            {
                codigo = r.Field<string>("codigo").Trim(),
                nombre = r.Field<string>("nombre").Trim()
            }).ToList();
            return entitiesSourceBodegas;
        }

        /// <summary>
        /// Reads the cached product query and keeps each distinct trimmed code and name pair from
        /// the line/brand columns.
        /// </summary>
        public async Task<List<lineaTrack>> GetLineas(DateTime lastDateSync)
        {
            var dtSetResults = await GetConsultaPRODUCTOS(lastDateSync);

            var grupos = dtSetResults.Tables[0].AsEnumerable().GroupBy(r => new { IdMarca = r.Field<string>("Cod_Linea_Marca").Trim(), Nombre = r.Field<string>("Nombre_Linea_Marca").Trim() });


            var entitiesSourceLineas = grupos.Select(Group => new lineaTrack()
            {
                codigo = Group.Key.IdMarca,
                nombre = Group.Key.Nombre
            }).ToList();

            return entitiesSourceLineas;
        }

        /// <summary>
        /// The stock query is not cached, so every call reads current quantities.
        /// </summary>
        public async Task<List<pdasincrosaldosartTrack>> GetPdasincrosaldosart(DateTime Last_Sync_Date)
        {
            String lastDateSyncStr = FechaStringConvert(Last_Sync_Date);
            SqlParameter p1 = new SqlParameter("@p1", lastDateSyncStr);
            SqlParameter[] pParams = { p1 };
            var dtSetResults = await GetConsulta("EXEC [dbo].[SP_INV_X_BODEGAS] @p1", pParams);

            // Rows are grouped by trimmed item reference and warehouse name, with the constant
            // "CEDI" in the key, and their Cantidad values are summed. Only totals above zero in
            // the warehouse named exactly "CENTRO NACIONAL DE DISTRIBUCIÓN", accent included,
            // survive. For one item with rows of 5 and -2 there, the total 3 is kept. A total of 0
            // or -1 is dropped, and so is all stock in other warehouses.
            var grupos = dtSetResults.Tables[0].AsEnumerable().GroupBy(r => new { artID = r.Field<string>("Item_referencia").Trim(), idcedi = "CEDI", nomBod = r.Field<string>("Bodega").Trim() })
                 .Select(g => new { g, Cant = g.Sum(r => r.Field<decimal>("Cantidad")) })
                   .Where(a => a.Cant > 0 && a.g.Key.nomBod == ("CENTRO NACIONAL DE DISTRIBUCIÓN"));

            // Every surviving total becomes an UPDATE for bodega "CEDI" and codpda "0001", already
            // marked as synchronized, with empresaID 0.
            var entitiesSourcePdasincrosaldosart = grupos.Select(a => new pdasincrosaldosartTrack()
            {
                action = "UPDATE",
                articuloID = a.g.Key.artID,
                bodegaID = a.g.Key.idcedi,
                cantidad = a.Cant,
                codpda = "0001",
                sincronizado = true,
                empresaID = 0,

            }).ToList();

            return entitiesSourcePdasincrosaldosart;
        }

        public async Task<List<grupoTrack>> GetGrupos(DateTime lastDateSync)
        {
            String lastDateSyncStr = FechaStringConvert(lastDateSync);
            SqlParameter p1 = new SqlParameter("@p1", DateTime.Parse(lastDateSyncStr));
            SqlParameter[] pParams = { p1 };
            var dtSetResults = await GetConsulta("EXEC dbo.SP_GRUPOS @p1", pParams);
            // Rows with a null group code are skipped, and each distinct trimmed code and name
            // pair becomes one grupoTrack.
            var grupos = dtSetResults.Tables[0].AsEnumerable().Where(r => !Convert.IsDBNull(r["Cod_grupo"])).GroupBy(r => new { codGrupo = r.Field<string>("Cod_grupo").Trim(), NombreGrupo = r.Field<string>("Nombre_grupo").Trim() });

            var entitiesSource = grupos.Select(Group => new grupoTrack()
            {
                codigo = Group.Key.codGrupo,
                nombre = Group.Key.NombreGrupo
            });

            return entitiesSource.ToList();
        }

        /// <summary>
        /// Uses the same code and name columns as GetLineas, but from SP_MARCAS. Each distinct
        /// trimmed pair gives one marcaTrack.
        /// </summary>
        public async Task<List<marcaTrack>> GetMarcas(DateTime lastDateSync)
        {
            var dtSetResults = await GetConsultaMarcas(lastDateSync);
            var grupos = dtSetResults.Tables[0].AsEnumerable().GroupBy(r => new { codMarca = r.Field<string>("Cod_Linea_Marca").Trim(), NombreMarca = r.Field<string>("Nombre_Linea_Marca").Trim() });
            var entitiesSource = grupos.Select(Group => new marcaTrack()
            {
                codigo = Group.Key.codMarca,
                nombre = Group.Key.NombreMarca
            });

            return entitiesSource.ToList();
        }

        /// <summary>
        /// The local code depends on the rate alone: 19 maps to "019", 10 to "010", and any other
        /// rate, such as 5 or 0, to "001". Grouping on all five key values removes only fully
        /// repeated rows, so one rate used by several items gives several entries with the same
        /// codigo.
        /// </summary>
        public async Task<List<tarivaTrack>> GetTarivas(DateTime lastDateSync)
        {
            var dtSetResults = await GetConsulta("EXEC [dbo].[SP_IMPUESTOS]");
            var grupos = dtSetResults.Tables[0].AsEnumerable().GroupBy(r => new { codIva = r.Field<decimal>("Tasa") == 19 ? "019" : 
                                                                                            r.Field<decimal>("Tasa") == 10 ? "010" :"001" , 
                                                                                  IdItem = r.Field<string>("Id_item").Trim(), 
                                                                                  CodigoImpuesto = r.Field<string>("CodigoImpuesto").Trim(), 
                                                                                  Descripcion_imp = r.Field<string>("Descripcion_imp").Trim(), 
                                                                                  Tasa = r.Field<decimal>("Tasa") });
            
            var entitiesSourceTarifas = grupos.Select(Group => new tarivaTrack()
            {
                codigo = Group.Key.codIva,
                paisID = "CO",
                codigo_externo = Group.Key.IdItem,
                nombre = Group.Key.Descripcion_imp,
                piva = Group.Key.Tasa,
            });

            return entitiesSourceTarifas.ToList();
        }

        /// <summary>
        /// Product rows are matched to tax rows, each tax rate is resolved to a tariva code, and
        /// the product rows are grouped into articuloTrack entries.
        /// </summary>
        public async Task<List<articuloTrack>> GetArticulos(DateTime lastDateSync)
        {
            DataSet dtSetResults = await GetConsultaPRODUCTOS(lastDateSync);
           
            var dtSetResultsTarif = await GetConsulta("EXEC [dbo].[SP_IMPUESTOS]");
            // Each distinct rate and trimmed Id pair from SP_IMPUESTOS. The Id is what a product's
            // CodigoImpuestoIva is joined to below.
            var grupos0 = dtSetResultsTarif.Tables[0].AsEnumerable().GroupBy(r => new {Tasa = r.Field<decimal>("Tasa"), Codigo = r.Field<string>("Id").Trim() });

            var entitiesSourceTariva0 = grupos0.Select(G => new
            {
                Codigo = G.Key.Codigo,
                Tasa = G.Key.Tasa,
            }).ToList();

            // Local tariva rows, used as the second source for a rate's code in the grouping
            // below.
            var tarivasResults = UOW.TarIvaRepo.GetTarIvaResults();


            // For each rate and IdCodigoAImportarSiesa, tarivaID is the first remote Id with that
            // rate, or else the first local tariva code whose piva equals the rate. With tax rows
            // for rate 19 under Ids "A" and then "B", rate 19 resolves to "A".
            var grupos = dtSetResultsTarif.Tables[0].AsEnumerable().GroupBy(r => new { Tasa = r.Field<decimal>("Tasa"),
                                                                                       CodigoImpuestoSiesa = r.Field<string>("IdCodigoAImportarSiesa"),
                                                                                       tarivaID = entitiesSourceTariva0.Where(x => x.Tasa == r.Field<decimal>("Tasa")).Select(x => x.Codigo).FirstOrDefault()??
                                                                                       tarivasResults.Where(tar=>tar.piva == r.Field<decimal>("Tasa")).Select(tar=>tar.codigo).FirstOrDefault()
                                                       });

                
            var entitiesSourceTariva = grupos.Select(G => new
            {
                CodigoImpuestoSiesa = G.Key.CodigoImpuestoSiesa,
                tarivaID = G.Key.tarivaID,
                Tasa = G.Key.Tasa,
            }).ToList();


            // The inner join keeps only products whose trimmed CodigoImpuestoIva equals a tax Id.
            // The filter drops rows with no Item_referencia or with one longer than 15 characters
            // after trimming. Grouping on every mapped column collapses identical rows into one
            // articulo; rows that differ in any of these values stay separate, even with the same
            // reference.
            var resultList = from a in dtSetResults.Tables[0].AsEnumerable().Join(entitiesSourceTariva0, r => r.Field<string>("CodigoImpuestoIva").Trim(), tar => tar.Codigo, (r, tar) => new { r, tar }).Where(a => !Convert.IsDBNull(a.r["Item_referencia"]) && !(a.r.Field<string>("Item_referencia").Trim().Length > 15))
                                 group a.r by new { nomBod = a.r.Field<int>("Id_item").ToString().Trim(), ref1 = a.r.Field<string>("Item_referencia")?.Trim(), det1 = StringHelper.Left(a.r.Field<string>("Descripcion").Trim(), 300), peso = a.r.Field<decimal?>("Peso") ?? 0, gru = a.r.Field<string>("Cod_grupo")?.Trim(), mar = a.r.Field<string>("Cod_Linea_Marca")?.Trim(), presentacion1 = a.r.Field<string>("Id_unidad_empaque")?.Trim(), Id_und_inventario = a.r.Field<string>("Id_unidad_inventario")?.Trim(), codIva = entitiesSourceTariva.Where(x => x.Tasa == a.tar.Tasa).Select(tarx=>tarx.tarivaID).FirstOrDefault(), ccoID = a.r.Field<string>("ccostoID")?.Trim()  } into G
                                 select new articuloTrack
                                 {
                                     // codIva is looked up by the joined tax row's rate and
                                     // becomes "001" when no entry has that rate. Id_item fills
                                     // both codigoext and refprovee, and lineaID and grupoctasID
                                     // are fixed at "001".
                                     codigo = G.Key.ref1,
                                     detalle = G.Key.det1,
                                     nombrepres = G.Key.Id_und_inventario,
                                     codigoext = G.Key.nomBod,
                                     refprovee = G.Key.nomBod,
                                     tipo = "A",
                                     tarivaID = G.Key.codIva == null ? "001" : G.Key.codIva,
                                     grupoctasID = "001",
                                     grupoID = G.Key.gru,
                                     marcaID = G.Key.mar,
                                     peso = G.Key.peso,
                                     lineaID = "001",
                                     ccostoID = G.Key.ccoID

                                 };
            return resultList.ToList();
        }

        /// <summary>
        /// Keeps barcodes only for articles already stored locally, attaches a local presentation
        /// when one fits, and reduces the result to one entry per barcode.
        /// </summary>
        public async Task<List<codbarTrack>> GetCodbar(DateTime lastDateSync)
        {
            var dtSetResults = await GetConsultaCODIGOSDEBARRA(lastDateSync);
            var entLocalListArtCod = dtSetResults.Tables[0].AsEnumerable().Select(r => r.Field<string>("item_referencia").Trim()).ToList();


            // Only references that already exist as local articulo rows survive the inner join
            // below, so barcodes of items not yet synchronized are dropped.
            var articuloList = UOW.ArticuloRepo.GetQuery().Where(t => entLocalListArtCod.Contains(t.codigo)).Select(art=> art.codigo).ToList();


            var presList = UOW.PresentacionRepo.GetQuery().Where(t => entLocalListArtCod.Contains(t.articuloID)).Select(t => new { t.id, t.articuloID, t.nombrepres}).ToList();

            // The presentation key is ID_unidad_medida, a dash and Descripcion_UnidadEmpaque, the
            // same text GetPresentacion stores in nombrepres. The left join therefore finds the
            // presentation created from the same unit, and a row with no match keeps a null
            // presentacionID.
            var resultList = from a in dtSetResults.Tables[0].AsEnumerable()
                    .Join(articuloList, r => r.Field<string>("item_referencia").Trim(), art => art, (r, art) => new { r, art })
                    .GroupJoin(presList, a => new { artid = a.r.Field<string>("item_referencia").Trim(), presNomb = a.r.Field<string>("ID_unidad_medida") + "-" + a.r.Field<string>("Descripcion_UnidadEmpaque") }, pres0 => new { artid = pres0.articuloID, presNomb = pres0.nombrepres }, (a, gpres) => new { a, gpres })
                    .SelectMany(a => a.gpres.DefaultIfEmpty(), (a, pres) => new { a, pres })
                             .Where(a => (!Convert.IsDBNull(a.a.a.r["item_referencia"]) || Convert.IsDBNull(a.a.a.r["item_referencia"])) & !Convert.IsDBNull(a.a.a.r["codbarra"]))
                             select new codbarTrack
                             {
                                 // The filter in effect keeps rows with a non-null codbarra, so
                                 // this Trim never sees a null.
                                 codbarra = a.a.a.r.Field<string>("codbarra").Trim(),
                                 articuloID = a.a.a.art,
                                 presentacionID = a.pres != null? a.pres.id : null
                             };
            
            var entitiesSource = resultList.ToList();
            // A barcode that appears more than once, for instance because it matched two
            // presentations, is thinned the same way as in RemoveTercerosRepetidos. Earlier copies
            // are removed while more than one remains, so only the last entry for that barcode is
            // returned.
            var grupos = entitiesSource.GroupBy(t => t.codbarra).Where(G => G.Count() > 1);            

            foreach (var item in grupos)
            {
                var entitiesResultSource = entitiesSource.Where(t => t.codbarra == item.First().codbarra).ToList();
                foreach (var entitiesSourceDelete in entitiesResultSource.ToList())
                {
                    if (entitiesResultSource.Count() > 1)
                    {
                        entitiesSource.Remove(entitiesSourceDelete);
                        entitiesResultSource.Remove(entitiesSourceDelete);
                    }
                }
            }

            return entitiesSource;
        }

        /// <summary>
        /// The query date goes in as a DateTime parsed back from the day-only text.
        /// </summary>
        public async Task<List<presentacionTrack>> GetPresentacion(DateTime lastDateSync)
        {
            String lastDateSyncStr = FechaStringConvert(lastDateSync);
            SqlParameter p1 = new SqlParameter("@p1", DateTime.Parse(lastDateSyncStr));
            SqlParameter[] pParams = { p1 };
            var dtSetResults = await GetConsulta("EXEC dbo.SP_PRESENTACIONES @p1", pParams);

            var entLocalListArtCod = dtSetResults.Tables[0].AsEnumerable().Select(r => r.Field<string>("item_referencia")).Distinct().ToList();
            // Local articles among the returned references. The join below uses item_referencia
            // untrimmed, so a padded reference only matches a local code with the same padding.
            var articuloChekList = UOW.ArticuloRepo.GetQuery().Where(t => entLocalListArtCod.Contains(t.codigo)).Select(art => art.codigo).ToList();

            // Rows are joined to local articles, ordered by reference and then unit, and stripped
            // of null units or references. They are then grouped on all six values, so exact
            // repeats collapse into one presentation.
            var grupos = (from a in dtSetResults.Tables[0].AsEnumerable().Join(articuloChekList, r => r.Field<string>("item_referencia"), art => art, (r, art) => new { r, art }).
                         OrderBy(a => a.r.Field<string>("item_referencia")).ThenBy(a => a.r.Field<string>("ID_unidad_medida")).Where(a => !Convert.IsDBNull(a.r["ID_unidad_medida"]) & !Convert.IsDBNull(a.r["Item_referencia"]))
                         select new
                         {
                             a.r,
                             articuloIDx = a.r.Field<string>("item_referencia"),
                             ID_unidad_medidaX = a.r.Field<string>("ID_unidad_medida"),
                             nombrepresX = a.r.Field<string>("Descripcion_UnidadEmpaque"),
                             esembalaje = a.r.Field<bool>("esembalaje"),
                             predet = a.r.Field<bool>("predet"),
                             factorx = a.r.Field<decimal>("factor")
                         }).GroupBy(g => new { g.articuloIDx, g.ID_unidad_medidaX, g.nombrepresX, g.esembalaje, g.predet, g.factorx });

            var entitiesSource = grupos.Select(Group => new
            {
                Group.Key.articuloIDx,
                Group.Key.ID_unidad_medidaX,
                Group.Key.nombrepresX,
                Group.Key.factorx,
                Group.Key.esembalaje,
                Group.Key.predet
            });

            // nombrepres joins the unit and package description with a dash: "UND" and "CAJA X 12"
            // give "UND-CAJA X 12", the key that GetCodbar and GetPrecio rebuild. The decimal
            // factor is cast to int, which drops the fraction, so 12.7 becomes 12. A value beyond
            // the int range throws OverflowException.
            var entitiesResult = entitiesSource.Select(a => new presentacionTrack()
            {
                articuloID = a.articuloIDx,
                nombrepres = a.ID_unidad_medidaX + "-" + a.nombrepresX,
                factor = (int)a.factorx,
                esembalaje = a.esembalaje,
                predet = a.predet
            });

            return entitiesResult.ToList();
        }

        /// <summary>
        /// Prices come back with their article, tax rate, price list and presentation resolved
        /// against local rows.
        /// </summary>
        public async Task<List<precioTrack>> GetPrecio(DateTime lastDateSync)
        {
            var dtSetPreciosResults = await GetConsultaPRECIOS(lastDateSync);
            // Distinct trimmed references, used to narrow the article and presentation reads.
            var entLocalList = dtSetPreciosResults.Tables[0].AsEnumerable().Select(r0 => r0.Field<string>("item_referencia").Trim()).Distinct().ToList();
            var productList = UOW.ArticuloRepo.GetQuery().Where(t => entLocalList.Contains(t.codigo)).ToList();
            // All local tariva and price-list rows are loaded into memory for the joins.
            var ivaResults = UOW.TarIvaRepo.GetQuery().ToList();
            var listPreciosREsult = UOW.ListPrecioRepo.GetQuery().ToList();
            var presResult = UOW.PresentacionRepo.GetQuery()
              .Where(t => entLocalList.Contains(t.articuloID))
              .ToList();


            // Inner joins drop a row when its untrimmed item_referencia matches no local article,
            // when the article's tarivaID has no local tariva, or when id_lista has no local price
            // list. The presentation is a left join on presentacionID, a dash and unidad_empaque,
            // matching nombrepres from GetPresentacion, so an unmatched row gets a null
            // presentacionID.
            var resultList = from a in dtSetPreciosResults.Tables[0].AsEnumerable()
                             .Join(productList, r1 => r1.Field<string>("item_referencia"), Art => Art.codigo, (r1, Art) => new { r1, Art })
                             .Join(ivaResults, a => a.Art.tarivaID, tar => tar.codigo, (a, tar) => new { a, tar })
                             .Join(listPreciosREsult, a => a.a.r1.Field<string>("id_lista"), lpre => lpre.codigo, (a, lpre) => new { a, lpre })
                             .GroupJoin(presResult, a => new { artid = a.a.a.r1.Field<string>("item_referencia"), presNomb = a.a.a.r1.Field<string>("presentacionID") + "-" + a.a.a.r1.Field<string>("unidad_empaque") }, pres0 => new { artid = pres0.articuloID, presNomb = pres0.nombrepres },
                                 (a, gPresentacion) => new { a, gPresentacion })
                                 .SelectMany(a => a.gPresentacion.DefaultIfEmpty(), (a, pres) => new { a, pres })
                                 .Where(a => !Convert.IsDBNull(a.a.a.a.a.r1["item_referencia"]))
                                 .Select(a => new
                                 {
                                     a,
                                     valor = a.a.a.a.a.r1.Field<decimal>("valor"),
                                 })                        
                             select new precioTrack
                             {
                                 // valormiva adds the tax percentage to the price: valor 1000 with
                                 // piva 19 gives 1000 + 1000 × 0.19 = 1190, and piva 0 leaves
                                 // 1000.
                                 articuloID = a.a.a.a.a.a.Art.codigo,
                                 presentacionID = a.a.pres?.id,
                                 piva = a.a.a.a.a.tar.piva,
                                 valor = a.valor,
                                 valormiva = a.valor + (a.a.a.a.a.tar.piva == 0 ? 0 : a.valor * (a.a.a.a.a.tar.piva / 100)),
                                 listprecioID = a.a.a.a.lpre.codigo
                             };

            return resultList.ToList();

        }

        /// <summary>
        /// Rows missing the list code or name are skipped. There is no grouping, so a list repeated
        /// in the result comes back repeated.
        /// </summary>
        public async Task<List<listprecioTrack>> GetListPrecio(DateTime lastDateSync)
        {
            DataSet dtSetPreciosResults = await GetConsultaLISTAPRECIOS(lastDateSync);
            var resultSourceEntity = dtSetPreciosResults.Tables[0].AsEnumerable().Where(r => !Convert.IsDBNull(r["id_lista"]) && !Convert.IsDBNull(r["nombre_lista"]));
            var groupsList = from r in resultSourceEntity
                             select new listprecioTrack()
                             {
                                 codigo = r.Field<string>("id_lista").Trim(),
                                 nombre = r.Field<string>("nombre_lista").Trim()
                             };
            return groupsList.ToList();
        }

            /// <summary>
            /// The account follows Descripcion_Tipo, checked in order with case-sensitive Contains.
            /// "CREDITO" or "CRÉDITO" gives "130505001"; otherwise "BANCO" gives "111005";
            /// otherwise the account is "110505". A description that names both a credit and a bank
            /// therefore takes the first. tipo and empresaID are fixed at 0.
            /// </summary>
            public async Task<List<fpagoTrack>> GetFpago()
        {
            var dtSetResults = await GetConsulta("EXEC [dbo].[SP_FORMAS_PAGO]");
            var resultFormapago = from r in dtSetResults.Tables[0].AsEnumerable()
            let cta = (r.Field<string>("Descripcion_Tipo").Trim().Contains("CREDITO") || r.Field<string>("Descripcion_Tipo").Trim().Contains("CRÉDITO")) ? "130505001" :
                      r.Field<string>("Descripcion_Tipo").Trim().Contains("BANCO") ? "111005" : "110505"
            select new fpagoTrack
            {
                codigo = r.Field<string>("Codigo").Trim(),
                detalle = r.Field<string>("Descripcion_Tipo").Trim(),
                tipo = 0,
                empresaID = 0,
                cuentaID = cta,
            };
            return resultFormapago.ToList();
        }

        /// <summary>
        /// Merges customers and salespeople into one terceroTrack list with one entry per id.
        /// </summary>
        public async Task<List<terceroTrack>> GetTerceros(DateTime lastDateSync)
        {

            DataSet dtSetResults = await GetConsultaTERCEROS(lastDateSync);
            // Not cached, so each call reads the current salesperson list.
            DataSet dtSetResultsTerVend = await GetConsultaVENDEDORES();
            var ciudadesResult = UOW.CiudadRepo.GetCiudadResults();

            // Each customer row is left-joined to local cities on ciudad_ID, and rows with a null
            // Nit are dropped. If several local cities share a code, the row repeats, and the
            // deduplication at the end keeps one copy.
            var resultList = from a in dtSetResults.Tables[0].AsEnumerable()
                                .SelectMany(r => ciudadesResult.Where(x => !Convert.IsDBNull(r["ciudad_ID"]) && x.codigo == r.Field<string>("ciudad_ID")).DefaultIfEmpty(),
                                           (r, ciu) => new { r, ciu })
                             where !Convert.IsDBNull(a.r["Nit"])
                             select new terceroTrack()
                             {
                                 // Nit becomes the id and Id the codigo. Naturaleza 1 gives class
                                 // "C" and a natural person; any other value gives "N" and a legal
                                 // entity. Phone and mobile pass through StringHelper.Left with
                                 // 22, email with 50. The city falls back to "76001" when no local
                                 // city matched. observa holds a JSON terceroExtendSiesa whose
                                 // movement fields and branch are read back by EnviarPedido and
                                 // EnviarRecaudo.
                                 id = a.r.Field<string>("Nit")?.Trim(),
                                 codigo = a.r.Field<string>("Id")?.Trim(),
                                 claseid = a.r.Field<short>("Naturaleza") == 1 ? "C" : "N",
                                 perjuridic = a.r.Field<short>("Naturaleza") != 1,
                                 digver = a.r.Field<string>("Digito_verificacion")?.Trim(),
                                 nombre = a.r.Field<string>("Nombres")?.Trim(),
                                 nombrec = a.r.Field<string>("Razón_social")?.Trim(),
                                 apellido1 = a.r.Field<string>("Apellido1")?.Trim(),
                                 apellido2 = a.r.Field<string>("Apellido2")?.Trim(),
                                 direccion = a.r.Field<string>("Direccion")?.Trim(),
                                 direccion2 = a.r.Field<string>("Direccion2")?.Trim(),
                                 ciudadID = a.ciu != null ? a.ciu.codigo : "76001",
                                 telefono =  a.r.Field<string>("Telefono") == null? null : StringHelper.Left(a.r.Field<string>("Telefono"), 22).Trim(),               
                                 movil = a.r.Field<string>("Celular") == null ? null : StringHelper.Left(a.r.Field<string>("Celular"), 22).Trim(),
                                 email = a.r.Field<string>("email") == null ? null : StringHelper.Left(a.r.Field<string>("email"), 50).Trim(),
                                 escliente = true,
                                 regimen = "S",
                                 tipoctabanco = "A",
                                 condipagoID = a.r.Field<string>("condipagoID")?.Trim(),
                                 cliente = new cliente()
                                 {
                                     id = a.r.Field<string>("Nit")?.Trim(),
                                     cupo = a.r.Field<decimal?>("Cupo") ?? 0,
                                     listprecioID = a.r.Field<string>("listprecioID")?.Trim(),
                                     zonaID = "1"
                                 },
                                 observa = JsonConvert.SerializeObject(new terceroExtendSiesa()
                                 {
                                     co_movto_fact = a.r.Field<string>("co_movto_fact"),
                                     un_movto_fact = a.r.Field<string>("un_movto_fact"),
                                     sucursalID = a.r.Field<string>("Id_sucursal") == null ? null : StringHelper.Left(a.r.Field<string>("Id_sucursal"), 20).Trim(),
                                     NombreSucursal = a.r.Field<string>("Descripcion_sucursal") == null? null : StringHelper.Left(a.r.Field<string>("Descripcion_sucursal"), 100).Trim()
                                 })
                             };


            // Salesperson rows with an id, grouped on all seven values so exact repeats collapse.
            // A null surname, name or repvendID makes Trim throw.
            var vendedor = (from r in dtSetResultsTerVend.Tables[0].AsEnumerable()
                            where !Convert.IsDBNull(r["id"])
                            select new
                            {
                                IdVend = r.Field<string>("id").Trim(),
                                apell1 = r.Field<string>("apellido1").Trim(),
                                apell2 = r.Field<string>("apellido2").Trim(),
                                nomb1 = r.Field<string>("nombre1").Trim(),
                                esvend = r.Field<bool>("esvendedor"),
                                esrepvend = r.Field<bool>("esrepvend"),
                                repvendID = r.Field<string>("repvendID").Trim()
                            }).GroupBy(r => new { r.esrepvend, r.IdVend, r.apell1, r.apell2, r.nomb1, r.esvend, r.repvendID });

            // Salespeople are added as natural-person clients in city "76001", carrying
            // esvendedor, esrepvend and repvendID but no cliente or observa.
            var vendedorResult = vendedor.Select(Group => new terceroTrack()
            {
                id = Group.Key.IdVend,
                nombre = Group.Key.nomb1,
                apellido1 = Group.Key.apell1,
                apellido2 = Group.Key.apell2,
                esvendedor = Group.Key.esvend,
                esrepvend = Group.Key.esrepvend,
                repvendID = Group.Key.repvendID,
                claseid = "C",
                perjuridic = false,
                ciudadID = "76001",
                escliente = true,
                regimen = "S",
                tipoctabanco = "A"
            });
            // Salespeople are appended after customers. When an id appears in both lists,
            // RemoveTercerosRepetidos keeps the salesperson entry, which has no cliente or
            // observa.
            var entitiesSource = resultList.ToList();
            entitiesSource.AddRange(vendedorResult);
            RemoveTercerosRepetidos(entitiesSource);

            return entitiesSource;
        }

        /// <summary>
        /// Builds minimal client records for holders of portfolio documents who are not yet local
        /// terceros.
        /// </summary>
        public async Task<List<terceroTrack>> GetTercerosConCarteraInexistentesEnPritelor(DateTime Last_Sync_Date)
        {
            // Shares DtSetSaldosCartera with GetPdasaldoscxc; when the cache is empty, this call
            // runs the query with Last_Sync_Date.
            DataSet dtSetResults = await GetConsultaSALDOSCARTERA(Last_Sync_Date);
            var entLocalList = dtSetResults.Tables[0].AsEnumerable().Select(r => r.Field<string>("Id_tercero").Trim());
            // Ids already present locally; rows for any other Id_tercero are kept below.
            var Terceros = UOW.TerceroRepo.GetQuery().Where(t => entLocalList.Contains(t.id)).Select(r => r.id).ToList();

            var entitiesResultSourceTerceros = from r in dtSetResults.Tables[0].AsEnumerable().Where(r => !Terceros.Contains(r.Field<string>("Id_tercero").Trim()))
                                               select new terceroTrack()
                                               {
                                                   // Each new tercero gets class "C", city "76001" and
                                                   // a cliente with cupo 0. nombre comes untrimmed from
                                                   // the Tercero column.
                                                   id = r.Field<string>("Id_tercero").Trim(),
                                                   claseid = "C",
                                                   perjuridic = false,
                                                   digver = null,
                                                   nombre = r.Field<string>("Tercero"),
                                                   ciudadID = "76001",
                                                   escliente = true,
                                                   regimen = "S",
                                                   tipoctabanco = "A",                                                   
                                                   cliente = new cliente()
                                                   {
                                                       cupo = 0
                                                   }
                                               };
            // A tercero with several open documents appears once per row, and deduplication keeps
            // the last row's values.
            var entitiesSource = entitiesResultSourceTerceros.ToList();
            RemoveTercerosRepetidos(entitiesSource);

            return entitiesSource;
        }

        /// <summary>
        /// For each id that occurs more than once, the matching entries are walked in list order,
        /// and each one is removed while more than one is left. With entries A, B and C for one id,
        /// A and B are removed and C stays, so the last occurrence wins. Ids seen once are
        /// untouched, and the list is changed in place.
        /// </summary>
        private void RemoveTercerosRepetidos(List<terceroTrack> entitiesSource)
        {
            var grupos = entitiesSource.GroupBy(t => t.id).Where(G => G.Count() > 1).ToList();

            foreach (var item in grupos)
            {
                var entitiesResultSource = entitiesSource.Where(t => t.id == item.First().id).ToList();
                foreach (var entitiesSourceDelete in entitiesResultSource.ToList())
                {
                    if (entitiesResultSource.Count() > 1)
                    {
                        entitiesSource.Remove(entitiesSourceDelete);
                        entitiesResultSource.Remove(entitiesSourceDelete);
                    }
                }
            }
        }

        /// <summary>
        /// Rows without condipagoID are skipped. The rate goes to dtofin and the prompt-payment
        /// days to plazo, with fpagoID fixed at "CRE" and cupo at 0.
        /// </summary>
        public async Task<List<condipagoTrack>> GetCondipago()
        {
            DataSet dtSetResults = await GetConsulta("EXEC dbo.SP_CONDICIONPAGO");
            var grupos = dtSetResults.Tables[0].AsEnumerable().Where(r => !Convert.IsDBNull(r["condipagoID"])).GroupBy(r => new { cod = r.Field<string>("condipagoID").Trim(), nomb = r.Field<string>("Condicion_pago").Trim(), tasa = r.Field<decimal>("tasa_condicion_pago"), dias = r.Field<short>("dias_pronto_pago") });

            var entitiesSource = grupos.Select(Group => new condipagoTrack()
            {
                codigo = Group.Key.cod,
                nombre = Group.Key.nomb,
                cupo = 0,
                dtofin = Group.Key.tasa,
                plazo = Group.Key.dias,
                fpagoID = "CRE",
            });

            return entitiesSource.ToList();
        }

        #endregion Get all Data from Siesa DB

        /// <summary>
        /// Returns open receivable documents, limited to those whose salesperson exists as a local
        /// tercero.
        /// </summary>
        public async Task<List<documentoTrack>> GetDocumentos(DateTime Last_Sync_Date)
        {
            // The query starts 60 days before the last sync, and the result is cached for the
            // instance.
            DataSet dtSetResultsDocs= await GetConsultaDOCUMENTOS(Last_Sync_Date.AddDays(-60));
            var entLocalListTerVendedoresId = dtSetResultsDocs.Tables[0].AsEnumerable().Select(r=> r.Field<string>("Id_Vendedor").Trim()).ToList();
            // Local salespeople with their repvendID. The join below drops every document whose
            // Id_Vendedor is not among them.
            var terceroVend = UOW.TerceroRepo.GetQuery().Where(t => entLocalListTerVendedoresId.Contains(t.id)).Select(r => new { r.id, r.repvendID }).ToList();

            // Only rows with a non-zero Saldo are kept. Consecutivo 1234 becomes "0000001234",
            // padded to ten digits to match local numero values. Id_Vendedor fills both cobradorID
            // and vendedorID. Every document arrives closed, both in estado and estadoproceso, and
            // marked as imputed.
            var entitiesSource =
            from a in dtSetResultsDocs.Tables[0].AsEnumerable()
                .Join(terceroVend, r => r.Field<string>("Id_vendedor").Trim(), tv => tv.id, (r, tv) => new { r, tv })
            where (a.r.Field<decimal>("Saldo") != 0)
            let plazo = a.r.Field<int?>("Plazo")
            select new documentoTrack()
            {
                terceroID1 = a.r.Field<string>("Id_tercero").Trim(),
                tipo = a.r.Field<string>("Tipo_docto").Trim(),
                numero = a.r.Field<int>("Consecutivo").ToString().Trim().PadLeft(10, '0'),
                fecha = a.r.Field<DateTime>("Fecha"),
                fechaven = a.r.Field<DateTime?>("FechaVencimiento"),
                vrsaldo = a.r.Field<decimal>("Saldo"),
                vrtotal = a.r.Field<decimal>("Valor_total"),
                vrsubtotal = a.r.Field<decimal>("Subtotal"),
                vriva = a.r.Field<decimal>("Valor_impuesto"),
                cobradorID = a.r.Field<string>("Id_Vendedor").Trim(),
                vendedorID = a.r.Field<string>("Id_Vendedor").Trim(),
                observac = "DOCUMENTO CARTERA",
                plazo = plazo,                
                repvendID = a.tv != null ? a.tv.repvendID : null,
                estadoproceso = (short)EstadoDocumentoProceso.Cerrado,
                estado = (short)EstadoDocumento.Cerrado,
                imputado = true
            };

            return entitiesSource.ToList();
        }

        /// <summary>
        /// Type "RC" gets clasedoc "RC" and every other type gets "FV". All types start at
        /// consecutive 1 in bodega "CEDI".
        /// </summary>
        public async Task<List<tipodocTrack>> GetTipodoc()
        {
            DataSet dtSetResults = await GetConsulta("EXEC dbo.SP_TIPOSDOCUMENTO");
            var grupos = dtSetResults.Tables[0].AsEnumerable().Where(r => !Convert.IsDBNull(r["Tipo_documento"])).GroupBy(r => new { cod = r.Field<string>("Tipo_documento").Trim(), nomb = r.Field<string>("Descripcion").Trim() });
            var entitiesSource = grupos.Select(Group => new tipodocTrack()
            {
                codigo = Group.Key.cod,
                nombre = Group.Key.nomb,
                clasedoc = Group.Key.cod == "RC" ? "RC" : "FV",
                consec = 1,
                areadatosID = 0,
                empresaID = 0,
                bodegaID = "CEDI",
                tipotraslcuenta = "GE"
            });

            return entitiesSource.ToList();
        }

        /// <summary>
        /// One tervendTrack per distinct trimmed customer and salesperson pair, skipping rows that
        /// miss either one.
        /// </summary>
        public async Task<List<tervendTrack>> GetTerVend(DateTime lastDateSync)
        {
            var dtSetResults = await GetConsultaTERVEND(lastDateSync);
            var grupos = dtSetResults.Tables[0].AsEnumerable().Where(r => !Convert.IsDBNull(r["Id_tercero"]) && !Convert.IsDBNull(r["Id_Vendedor"])).GroupBy(r => new { IdCli = r.Field<string>("Id_tercero").Trim(), IdVend = r.Field<string>("Id_Vendedor").Trim() });
            var entitiesSource = grupos.Select(Group => new tervendTrack()
            {
                clienteID = Group.Key.IdCli,
                vendedorID = Group.Key.IdVend
            });

            return entitiesSource.ToList();
        }

        /// <summary>
        /// Open balances of documents that already exist locally, each returned as an INSERT
        /// action.
        /// </summary>
        public async Task<List<pdasaldoscxcTrack>> GetPdasaldoscxc(DateTime Last_Sync_Date)
        {
            DataSet dtSetResults = null;
            // With IntegrarSoloCambiosCartera off, no date is passed, so the query runs from
            // DateTimeFormats.DateFromMinimum.
            if (ConfiguracionIntegracionSiesa.IntegrarSoloCambiosCartera)
            {
                dtSetResults = await GetConsultaSALDOSCARTERA(Last_Sync_Date);
            }
            else
            {
                dtSetResults = await GetConsultaSALDOSCARTERA();
            }
            // The key is Tipo_docto followed by the ten-digit padded Consecutivo, so type "FV"
            // with 1234 gives "FV0000001234". It is compared with the concatenated tipo and numero
            // of local documentos.
            var entLocalListDocsNum = dtSetResults.Tables[0].AsEnumerable().Select(r1 => r1.Field<string>("Tipo_docto").Trim() + r1.Field<int>("Consecutivo").ToString().Trim().PadLeft(10, '0')).ToList();

            var documenEntities = UOW.DocumentoRepo.GetQuery().Where(t => entLocalListDocsNum.Contains(t.tipo + t.numero)).ToList();


            // This join compares the trimmed Tipo_docto, the same as the key above.
            var resultEntities = from a in dtSetResults.Tables[0].AsEnumerable().Join(documenEntities, r1 => new { tipo = r1.Field<string>("Tipo_docto").Trim(), numero = r1.Field<int>("Consecutivo").ToString().Trim().PadLeft(10, '0') }, doc => new { tipo = doc.tipo, numero = doc.numero }, (r1, doc) => new { r1, doc })
                                 where "95,99".Contains(a.r1.Field<string>("Co").Trim()) & a.r1.Field<decimal>("Saldo") != 0
                                 select new pdasaldoscxcTrack()
                                 {
                                     // A row passes when its trimmed Co is contained in the text
                                     // "95,99", which accepts 95 and 99, and when Saldo is not
                                     // zero. Each balance is an INSERT with account "130505",
                                     // cuota "0001" and plazo 0, linked through docrelaID to the
                                     // matched local document.
                                     terceroID = a.r1.Field<string>("Id_Tercero").Trim(),
                                     action = "INSERT",
                                     codpda = "0001",
                                     cuentaID = "130505",
                                     cuota = "0001",
                                     plazo = 0,
                                     tipo = a.r1.Field<string>("Tipo_docto").Trim(),
                                     numero = a.r1.Field<int>("Consecutivo").ToString().Trim().PadLeft(10, '0'),
                                     fechadoc = a.r1.Field<DateTime>("Fecha"),
                                     fechaven = a.r1.Field<DateTime>("FechaVencimiento"),
                                     saldo = a.r1.Field<decimal>("Saldo"),
                                     vrsubtotal = a.r1.Field<decimal>("Subtotal"),
                                     vrtotal = a.r1.Field<decimal>("Valor_total"),
                                     vriva = a.r1.Field<decimal>("Valor_impuesto"),
                                     vendedorID = a.r1.Field<string>("Id_Vendedor"),
                                     docrelaID = a.doc.id
                                 };
            return resultEntities.ToList();
         
        }

        /// <summary>
        /// Returns (true, empty) when Siesa accepts the order and the document has been closed and
        /// saved; (false, null) when the document does not exist; and (false, message) when
        /// ImportarXML reports an error code. It calls SiesaWsClient, so the instance must come
        /// from the web-service constructor.
        /// </summary>
        public async Task<Tuple<bool,string>> EnviarPedido(int documentoID)
        {
            documento doc = await UOW.DocumentoRepo.GetWithDetailsAsync(documentoID, true, true, true,true, false, true, true, false, false, false, true);
            if (doc == null)
            {
                return new Tuple<bool,string>(false,null);
            }
            // Read below and loaded lazily before EF Core: the customer with its groups, the lines' articles.
            await DC.Entry(doc).Reference(d => d.tercero).Query().Include(t => t.tergrupos).LoadAsync();
            foreach (var it in doc.itarts) await DC.Entry(it).Reference(i => i.articulo).LoadAsync();

            ConfiguracionIntegracionSiesa configIntegraSiesa = ConfiguracionIntegracionSiesa;
            // Text copies, error logs and the audit workbook go under the roaming application-data
            // folder, in IntegradorSiesaBelleza\Planos.
            string PathFlat = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\IntegradorSiesaBelleza\\Planos\\";
            string nomarchivAuditExcel = @"" + PathFlat + "SiesaPedido_" + doc.tipo + doc.numero + ".xlsx";
            bool generarexceAuditoria = true;
            // Deleting an older workbook for the same document makes ExportPlainToExcel start a
            // new file instead of adding sheets to the previous one.
            if (File.Exists(nomarchivAuditExcel))
            { File.Delete(nomarchivAuditExcel); }

            // The connection name, company and credentials come from the configuration and are
            // carried by the ImportadorSiesa object that is serialized below.
            ImportadorSiesa ImportSiesa = new ImportadorSiesa();
            ImportSiesa.NombreConexion = configIntegraSiesa.NombreConexion;
            ImportSiesa.IdCia = configIntegraSiesa.IdCia;
            ImportSiesa.Usuario = configIntegraSiesa.Usuario;
            ImportSiesa.Clave = configIntegraSiesa.Clave;

            // Orders default to "OVC". A customer in the modern channel keeps "OVC" even when also
            // in the traditional or drugstore group, because that test comes first. Traditional or
            // drugstore membership alone gives "OVD".
            int NLinea = 1; string tipodocPedido = "OVC";
            if (doc.tercero.tergrupos.Any(t => t.grupoterID == canalModernoID))
            {
                tipodocPedido = "OVC";
            }
            else if (doc.tercero.tergrupos.Any(t => t.grupoterID == canaltradicionalID || t.grupoterID == canalDrogueID))
            {
                tipodocPedido = "OVD";
            }
                // Datos opens with record number 0000001 followed by fixed text. Every later
                // record takes the next NLinea, and the closing record carries 99990001001 after
                // its own number.
                ImportSiesa.Datos.Add(NLinea.ToString().PadLeft(7, '0') + "00000001001");
           
            itfpago firstFpago = doc.itfpagos.First();            
                // The order header is record 2, and the items follow from 3 on.
                NLinea++;
                var pedido = new siesa_pedido();
                pedido.f_numero_reg = NLinea;
                pedido.f_cia = 1;
                pedido.F_LIQUIDA_IMPUESTO = 1;
                pedido.F_CONSEC_AUTO_REG = 1;
                pedido.F_IND_CONTACTO = 1;
                pedido.f430_ind_backorder = 0;
                pedido.f430_id_co = "99";
                pedido.f430_id_tipo_docto = tipodocPedido;
                pedido.f430_consec_docto = 1;
            // The reference is the salesperson id, a dash and the numeric value of numero, so
            // "V01" with numero "0000000042" gives "V01-42". A non-numeric numero throws
            // FormatException, and logfecreo is read from a nullable value and throws when empty.
            pedido.f430_referencia = doc.vendedorID + "-" + Convert.ToInt32(doc.numero);
            pedido.f430_id_fecha = (DateTime)doc.logfecreo;

            // observa holds the JSON written by GetTerceros; its co_movto_fact and un_movto_fact
            // feed every item record below.
            terceroExtendSiesa terceroExtendSiesa = JsonConvert.DeserializeObject<terceroExtendSiesa>(doc.tercero.observa);
            string idTercero = doc.terceroID1;
            string idSucursal = "000";
            // A terceroID1 with a dash carries the branch in its last three characters:
            // "900123-001" gives tercero "900123" and sucursal "001". Without a dash, the whole id
            // is used with sucursal "000". The billing values are then copied to the shipping
            // tercero and branch.
            if (doc.terceroID1.Contains("-"))
            {
                idTercero = doc.terceroID1.Substring(0, doc.terceroID1.IndexOf("-"));
                idSucursal = StringHelper.Right(doc.terceroID1, 3);
            }            

            pedido.f430_id_tercero_fact = idTercero;
                pedido.f430_id_sucursal_fact = idSucursal;

                pedido.f430_id_tercero_rem = pedido.f430_id_tercero_fact;
                pedido.f430_id_sucursal_rem = pedido.f430_id_sucursal_fact;
                pedido.f430_id_co_fact = pedido.f430_id_co;


                // Delivery falls back to the creation date. The day count from creation to
                // delivery is floored at 0, so a delivery date before creation still sends 0 days.
                DateTime FechaEntrega = doc.fechaentrega == null ? (DateTime)doc.logfecreo : (DateTime)doc.fechaentrega;
                pedido.f430_fecha_entrega = FechaEntrega;
                pedido.f430_num_dias_entrega = (short)DateDiff(DateInterval.Day, (DateTime)doc.logfecreo, FechaEntrega);
                if (pedido.f430_num_dias_entrega < 0) { pedido.f430_num_dias_entrega = 0; }
            // Without numexterno, the external reference repeats the f430_referencia form.
            pedido.f430_num_docto_referencia =
            (string.IsNullOrEmpty(doc.numexterno)) ?
            (doc.vendedorID + "-" + Convert.ToInt32(doc.numero))
            :
            doc.numexterno;
                pedido.f430_id_moneda_docto = "COP";
                pedido.f430_id_moneda_conv = "COP";
                pedido.f430_id_moneda_local = "COP";
                pedido.f430_id_cond_pago = doc.tercero.condipagoID;
            // Line breaks in the notes become spaces so the record stays on one line.
            if (doc.observac != null)
            {
                pedido.f430_notas = doc.observac.Replace("\r\n", " ").Replace("\n", " ").ToString();
            }
            pedido.f430_id_punto_envio = "000";
                pedido.f430_id_tercero_vendedor = doc.repvendID;
                pedido.f419_ind_descuento = 0;

                List<siesa_pedido> entitiesPedido = new List<siesa_pedido>();
                entitiesPedido.Add(pedido);
                // WriteString ends the record with a line break; removing CR and LF leaves exactly
                // one line for Datos.
                string PEDIDO = new FileHelperEngine<siesa_pedido>().WriteString(entitiesPedido);
                PEDIDO = PEDIDO.Replace("\r", "").Replace("\n", "");
                ImportSiesa.Datos.Add(PEDIDO);
                if (generarexceAuditoria)
                {
                    ExportPlainToExcel(nomarchivAuditExcel, "pedido", new string[] { PEDIDO }, typeof(siesa_pedido));
                }

                // Here recaudosCxc holds the order's item records.
                List<siesa_movpedidov2> recaudosCxc = new List<siesa_movpedidov2>();
                List<siesa_movimpuesto> entitiesMovimpto = new List<siesa_movimpuesto>();
            
            // Each order line becomes one item record, numbered after the header. Its cost center
            // comes from the article loaded above. The unit price is left at its default value,
            // with f431_ind_precio set to 1.
            foreach (var r in doc.itarts)
                {                   

                    NLinea++;

                    var pedMovItem = new siesa_movpedidov2();
                    pedMovItem.f_numero_reg = NLinea;
                    pedMovItem.f_cia = 1;
                    pedMovItem.f431_id_tipo_docto = tipodocPedido;
                    pedMovItem.f431_id_co = "99";
                    pedMovItem.f431_consec_docto = 1;
                    pedMovItem.f431_referencia_item = r.articuloID;
                    pedMovItem.f431_id_bodega = r.bodegaID;
                    pedMovItem.f431_id_motivo = "70";
                    pedMovItem.f431_ind_obsequio = 0;
                    pedMovItem.f431_id_co_movto = terceroExtendSiesa?.co_movto_fact;
                    pedMovItem.f431_id_un_movto = terceroExtendSiesa?.un_movto_fact;
                    pedMovItem.f431_id_ccosto_movto = r.articulo.ccostoID;
                    pedMovItem.f431_fecha_entrega = FechaEntrega;
                    pedMovItem.f431_num_dias_entrega = (short)DateDiff(DateInterval.Day, (DateTime)doc.logfecreo, FechaEntrega);
                    if (pedMovItem.f431_num_dias_entrega < 0) { pedMovItem.f431_num_dias_entrega = 0; }
                    pedMovItem.f431_id_lista_precio = r.listprecioID;
                    pedMovItem.f431_id_unidad_medida = r.presentacion;
                    pedMovItem.f431_cant_pedida_base = r.cantidadpres;
                    pedMovItem.f431_precio_unitario = default;
                    pedMovItem.f431_ind_impto_asumido = 0;

                    pedMovItem.f431_detalle = r.detalle;
                    pedMovItem.f431_ind_backorder = 5;
                    pedMovItem.f431_ind_precio = 1;
                    recaudosCxc.Add(pedMovItem);
                }

                // Splitting on Environment.NewLine with empty entries removed turns the
                // multi-record text into one Datos entry per item, in list order.
                var ITEMSDEPEDIDO = new FileHelperEngine<siesa_movpedidov2>().WriteString(recaudosCxc).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var line in ITEMSDEPEDIDO)
                {
                    ImportSiesa.Datos.Add(line);
                }
                if (generarexceAuditoria)
                {
                    ExportPlainToExcel(nomarchivAuditExcel, "Items", ITEMSDEPEDIDO, typeof(siesa_movpedidov2));
                }

                // Tax records are rendered the same way; each non-empty line becomes its own Datos
                // entry and its own row on the Impuestos sheet.
                var IMPUESTOSDErecaudo = new FileHelperEngine<siesa_movimpuesto>().WriteString(entitiesMovimpto).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var line in IMPUESTOSDErecaudo)
                {
                    ImportSiesa.Datos.Add(line);
                }
                if (generarexceAuditoria)
                {
                    ExportPlainToExcel(nomarchivAuditExcel, "Impuestos", IMPUESTOSDErecaudo, typeof(siesa_movimpuesto));
                }
                // The closing record takes the number after the last item or tax record.
                NLinea++;
                ImportSiesa.Datos.Add(NLinea.ToString().PadLeft(7, '0') + "99990001001");

            // The XML is written to a new timestamped .txt file before the call, creating the
            // folder when needed, so a copy exists whatever Siesa answers.
            string xml = Fennetix.Common.Serialization.XmlSerialization.Serialize(ImportSiesa, false);
            FileInfo? fileFLAT = new FileInfo(PathFlat + $"Pedido__{doc.tipo}_{doc.numero}__" + DateTime.Now.ToString("MM_dd_yyyy_HH_mm_ss") + ".txt");
            if (!fileFLAT.Exists)
            {
                var pathdd = new DirectoryInfo(PathFlat);
                if (!pathdd.Exists)
                {
                    pathdd.Create();
                }
                // Create and Close leave an empty file that AppendText opens next.
                using var fs = fileFLAT.Create();
                fs.Close();
            }

            StreamWriter? swFlat = fileFLAT.AppendText();

            if (swFlat != null)
            {
                swFlat.Write(xml);
                swFlat.Close();
                swFlat.Dispose();
                swFlat = null;
            }

            short printTipoError = 0;
            // ImportarXML reports failure through printTipoError; 0 means the import was accepted.
            DataSet result = SiesaWsClient.ImportarXML(xml, ref printTipoError);
            if (printTipoError != 0)
            {
                // The log file repeats the sent XML and the error code next to the timestamped
                // copy.
                FileInfo? fileFLATResult = new FileInfo(PathFlat + $"LogError__{doc.tipo}{doc.numero}_{DateTime.Now.ToString("MM_dd_yyyy_HH_mm_ss")}.txt");
                if (!fileFLATResult.Exists)
                {
                    var pathdd = new DirectoryInfo(PathFlat);
                    if (!pathdd.Exists)
                    {
                        pathdd.Create();
                    }
                    using var fs = fileFLATResult.Create();
                    fs.Close();
                }

                swFlat = fileFLATResult.AppendText();
                if (swFlat != null)
                {
                    swFlat.WriteLine("Log de resultados");
                    swFlat.WriteLine(xml);
                    swFlat.WriteLine(string.Empty);
                    swFlat.WriteLine(string.Empty);
                    swFlat.WriteLine("************* ERROR ************************");
                    swFlat.WriteLine($"printTipoError {printTipoError}");
                    swFlat.Close();
                    swFlat.Dispose();
                    swFlat = null;
                }

                StringBuilder sbPrintTipoError = new StringBuilder();
                // Turns the code into a readable line; any code outside the list falls to the
                // default text.
                switch (printTipoError)
                {
                    case 1: sbPrintTipoError.AppendLine("•	1 = Problemas de Datos o Estructura."); break;
                    case 2: sbPrintTipoError.AppendLine("•	2 = Faltan parámetros de llamado."); break;
                    case 3: sbPrintTipoError.AppendLine("•	3 = El usuario enviado no existe o no es válido."); break;
                    case 4: sbPrintTipoError.AppendLine("•	4 = Error al inicializar servidores de UNOEE."); break;
                    case 5: sbPrintTipoError.AppendLine("•	5 = Error al conectarse a la base de datos, número de conexión no válida o error en la configuración de la conexión."); break;
                    case 6: sbPrintTipoError.AppendLine("•	6 = Ruta del archivo enviado no existe. Aplica cuando la fuente de información es 0 (Archivo plano)."); break;
                    case 7: sbPrintTipoError.AppendLine("•	7 = El archivo enviado no es válido, puede ser porque el tamaño es 0 o hubo error al accesar el archivo, aplica cuando la fuente de información es 0 (Archivo plano)."); break;
                    case 8: sbPrintTipoError.AppendLine("•	8 = No es posible encontrar información en la tabla t667 o t668 con los parámetros 6, 7 y la compañía enviada, aplica cuando la fuente de información es 1 (Tablas del sistema)"); break;
                    case 9: sbPrintTipoError.AppendLine("•	9 = Compañía no válida."); break;
                    case 10: sbPrintTipoError.AppendLine("•	10 = Windows desconocido. La versión del sistema operativo no pudo ser leída."); break;
                    case 99: sbPrintTipoError.AppendLine("•    99 =  Otro no identificado."); break;
                    default: sbPrintTipoError.AppendLine("•    n =  Otro no identificado."); break;
                }

                sbPrintTipoError.AppendLine("");

                // Details from the first table of the returned DataSet are appended, one f_detalle
                // per row, when that table has rows.
                if (result != null && result.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in result.Tables[0].Rows)
                    {
                        sbPrintTipoError.AppendLine(dr["f_detalle"].ToString());
                    }
                }

                return new Tuple<bool, string>(false, sbPrintTipoError.ToString());
            }

            // Only after a successful import is the document moved to the closed state and saved;
            // on failure it keeps its current state.
            WorkFlowHelper.ChangeStatusDocument(DC, doc, (ERP.Constants.EstadoDocumento)EstadoDocumentoProceso.Cerrado,
                DC.CurrentUser);

            await DC.SaveChangesAsync();
            return new Tuple<bool, string>(true,string.Empty);

        }

        /// <summary>
        /// Sends a cash receipt and returns the same result shapes as EnviarPedido. A
        /// configIntegraSiesa argument replaces the instance configuration. The client is created
        /// here from its Servicioweb, so this works on an instance from either constructor as long
        /// as a configuration is available.
        /// </summary>
        public async Task<Tuple<bool, string>> EnviarRecaudo(int documentoID, ConfiguracionIntegracionSiesa? configIntegraSiesa = null)
        {   
            // Loads the tercero, the accounting lines with their related document, and the
            // receipt's payments with their payment method, all of which are read below.
            documento doc = await DC.documento.Include(t => t.tercero).Include(t => t.itcontabs).ThenInclude(t2 => t2.documentorela.itfpagosdocrela).Include(t => t.itfpagos).ThenInclude(t2 => t2.fpago).Where(t => t.id == documentoID).SingleOrDefaultAsync();
            if(doc == null)
            {
                return new Tuple<bool, string>(false,null);
            }
            if(configIntegraSiesa == null)
            {
                configIntegraSiesa = ConfiguracionIntegracionSiesa;
            }
            string PathFlat = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\IntegradorSiesaBelleza\\Planos\\";
            // The audit workbook goes to a fixed folder outside PathFlat.
            string nomarchivAuditExcel = @"C:\Temporales\SiesaRecaudo_" + doc.tipo + doc.numero + ".xlsx";
            bool generarexceAuditoria = true;
            if (File.Exists(nomarchivAuditExcel))
            { File.Delete(nomarchivAuditExcel); }

            ImportadorSiesa ImportSiesa = new ImportadorSiesa();
            ImportSiesa.NombreConexion = configIntegraSiesa.NombreConexion;
            ImportSiesa.IdCia = configIntegraSiesa.IdCia;
            ImportSiesa.Usuario = configIntegraSiesa.Usuario;
            ImportSiesa.Clave = configIntegraSiesa.Clave;

            int NLinea = 1; string tipodocRecaudo = "RC";            
                ImportSiesa.Datos.Add(NLinea.ToString().PadLeft(7, '0') + "00000001001");
           
            // First throws InvalidOperationException when the receipt has no payment lines. The
            // first payment supplies the method, the cheque data and the notes prefix.
            itfpago firstFpago = doc.itfpagos.First();

                NLinea++;
                SiesaRecaudo recaudo = new SiesaRecaudo();
                recaudo.f_numero_reg = NLinea;
                recaudo.f_cia = 1;
                recaudo.F_CONSEC_AUTO_REG = 1;
                recaudo.F350_ID_TIPO_DOCTO = tipodocRecaudo;
                // The document number is sent as an integer, so "0000000042" becomes 42, and a
                // non-numeric number throws FormatException.
                recaudo.F350_CONSEC_DOCTO = Convert.ToInt32(doc.numero);
                recaudo.F350_FECHA = doc.fecha;
                recaudo.F357_ID_CAJA = "001";
                recaudo.F357_FECHA_RECAUDO = doc.fecha;
                recaudo.F350_ID_TERCERO = doc.terceroID1;
                recaudo.F357_ID_MONEDA_INGRESO = "COP";
            // The received amount is the sum of all payments, and it is applied in full.
            recaudo.F357_VALOR_INGRESO = doc.itfpagos.Sum(t => t.vrfpago);
                recaudo.F357_ID_MONEDA_APLICAR = recaudo.F357_ID_MONEDA_INGRESO;
            recaudo.F357_VALOR_APLICAR_REAL = recaudo.F357_VALOR_INGRESO;
            recaudo.F357_ID_COBRADOR = doc.cobradorID;
            itcontab itDescFinanciero = null;
            var cuentasDescuentosFinancieros = new string[] {"530535005005","530535005006","530535005007"};
            // SingleOrDefault throws when more than one accounting line uses one of the three
            // discount accounts, so at most one may be present.
            itDescFinanciero = doc.itcontabs.SingleOrDefault(t => cuentasDescuentosFinancieros.Contains(t.cuentaID));
            
            // With a discount line, the business unit comes from the tercero's observa JSON and
            // the discount account is mapped case by case, for example "530535005006" to
            // "5305350506". Without one, the unit is "99".
            if (itDescFinanciero != null)
            {
                terceroExtendSiesa terceroExtendSiesa = JsonConvert.DeserializeObject<terceroExtendSiesa>(doc.tercero.observa);
                recaudo.F357_ID_UN = terceroExtendSiesa?.un_movto_fact;
                string auxCuentaDescFinanciero = null;
                switch (itDescFinanciero.cuentaID)
                {
                    case "530535005005":
                        auxCuentaDescFinanciero = "5305350505";
                        break;
                    case "530535005006":
                        auxCuentaDescFinanciero = "5305350506";
                        break;
                    case "530535005007":
                        auxCuentaDescFinanciero = "5305350507";
                        break;
                }
                recaudo.F351_ID_AUXILIAR_PP = auxCuentaDescFinanciero;
            }
            else
            {
                recaudo.F357_ID_UN = "99";
            }
            
            recaudo.F357_ID_FE = "100505";
                recaudo.F350_ID_CLASE_DOCTO = Convert.ToInt16("14");
                recaudo.F350_IND_ESTADO = 0;
                // Notes start with "C-" when the first payment is a customer bank transaction and
                // "V-" otherwise. The observation follows without line breaks, then " RP-" and
                // numexterno when present: observation "abono" with numexterno "77" gives
                // "C-CANCELA FACTURASabono RP-77".
                recaudo.F350_NOTAS = (doc.itfpagos.First().transacbancariacliente? "C-CANCELA FACTURAS" : "V-CANCELA FACTURAS") + (!string.IsNullOrEmpty(doc.observac) ? doc.observac.Replace("\r\n", "").Replace("\n", "") : "") + (!string.IsNullOrEmpty(doc.numexterno) ? " RP-" + doc.numexterno : "");
            // The checks below run in order, and later ones overwrite earlier fields. An exact
            // "530535005" line resets F351_ID_AUXILIAR_PP to "53053505" even when a mapped
            // discount account set it above. The adjustment checks and the discount check all
            // write the same cost center.
            var cuentasAjuste = new string[] { "531595005", "" };
            string cuentaAjusteAlPesoID = "531595005";
            string cuentaDescuentoFinancieroID = "530535005";
            string cuentaVAlorMayorPAgadoID = "429505005";

            if (doc.itcontabs.Where(t => cuentasAjuste.Contains(t.cuentaID)).Any())
                {
                    recaudo.F351_ID_AUXILIAR_AJUSTE = "53159505";
                    recaudo.F351_ID_CCOSTO_PP = "021020";
                }

                if (doc.itcontabs.Where(t => t.cuentaID == cuentaAjusteAlPesoID).Any())
                {                    
                    recaudo.F351_ID_CCOSTO_AJUSTE = "021020";
                    recaudo.F351_ID_CCOSTO_PP = "021020";
                }

            if (doc.itcontabs.Where(t => t.cuentaID == cuentaDescuentoFinancieroID).Any())
            {
                   recaudo.F351_ID_AUXILIAR_PP = "53053505";
                   recaudo.F351_ID_CCOSTO_PP = "021020";
            }        

            if (doc.itcontabs.Where(t => t.cuentaID == cuentaVAlorMayorPAgadoID).Any())
            {
                recaudo.F351_ID_AUXILIAR_OTRO_ING = "42950505";//Otros ingresos
                recaudo.F351_ID_SUCURSAL_OTRO_ING = "000";
                recaudo.F351_ID_CO_OTRO_ING = "99";
            }

            // The reference is numexterno when present, or else tipo plus numero, such as
            // "RC0000000042".
            recaudo.F357_REFERENCIA = Convert.ToString(!string.IsNullOrEmpty(doc.numexterno) ? doc.numexterno : (doc.tipo + doc.numero));
                recaudo.F357_IND_VALIDA_MEDPAGO = 1;

                List<SiesaRecaudo> entitiesRecaudo = new List<SiesaRecaudo>();
                entitiesRecaudo.Add(recaudo);
                // As with the order header, the single record is reduced to one line before it
                // enters Datos.
                string RECAUDO_RC = new FileHelperEngine<SiesaRecaudo>().WriteString(entitiesRecaudo);
                RECAUDO_RC = RECAUDO_RC.Replace("\r", "").Replace("\n", "");
                ImportSiesa.Datos.Add(RECAUDO_RC);
                if (generarexceAuditoria)
                {
                    ExportPlainToExcel(nomarchivAuditExcel, "recaudo", new string[] { RECAUDO_RC }, typeof(SiesaRecaudo));
                }

                NLinea++;
                // The cash record repeats the header's company, type and number, and carries the
                // whole received amount under the first payment's method.
                SiesaRecaudoCaja cajarc = new SiesaRecaudoCaja();
                cajarc.f_numero_reg = NLinea;
                cajarc.f_cia = recaudo.f_cia;
                cajarc.F350_ID_TIPO_DOCTO = recaudo.F350_ID_TIPO_DOCTO;
                cajarc.F350_CONSEC_DOCTO = recaudo.F350_CONSEC_DOCTO;
                cajarc.F358_ID_MEDIOS_PAGO = firstFpago.fpagoID;
                cajarc.F358_VALOR = recaudo.F357_VALOR_INGRESO;
                cajarc.F358_REFERENCIA_OTROS = doc.numexterno;
                // fecha1 is read through .Value, so a receipt without fecha1 throws
                // InvalidOperationException.
                cajarc.F358_FECHA_CONSIGNACION = doc.fecha1.Value;
            // A payment method with tipopago 2 needs a cheque, whose bank goes on the record; a
            // missing cheque throws ApplicationException.
            if (firstFpago.fpago.tipopago != null)
            {
                if (firstFpago.fpago.tipopago == 2)
                {
                    if (firstFpago.cheque == null)
                    {
                        throw new ApplicationException("No se asignó el campo chequeID y es necesario por el tipo de pago");
                    }
                    cajarc.F358_ID_BANCO = firstFpago.cheque.bancoID;
                }
            }
            // For methods whose detalle contains "TRANSFERENCIA", the other-reference field is
            // replaced with fecha1 formatted as yyyyMMdd.
            if (firstFpago.fpago.detalle.Contains("TRANSFERENCIA"))
                {
                    cajarc.F358_REFERENCIA_OTROS = doc.fecha1.Value.ToString("yyyyMMdd");
                    cajarc.F358_FECHA_CONSIGNACION = doc.fecha1.Value;
                }

                List<SiesaRecaudoCaja> entitiesRecaudocaja = new List<SiesaRecaudoCaja>();
                entitiesRecaudocaja.Add(cajarc);
                string RECAUDO_CAJA1100 = new FileHelperEngine<SiesaRecaudoCaja>().WriteString(entitiesRecaudocaja);
                RECAUDO_CAJA1100 = RECAUDO_CAJA1100.Replace("\r", "").Replace("\n", "");
                ImportSiesa.Datos.Add(RECAUDO_CAJA1100);
                if (generarexceAuditoria)
                {
                    ExportPlainToExcel(nomarchivAuditExcel, "caja", new string[] { RECAUDO_CAJA1100 }, typeof(SiesaRecaudoCaja));
                }

                // One CxC record per accounting line, in the order of doc.itcontabs.
                List<SiesaRecaudoCxcV2> recaudosCxc = new List<SiesaRecaudoCxcV2>();

                string cuenta = null;
                string auxiliarId = null;
                foreach (var r in doc.itcontabs)
                {
                    // Lines whose related document is the receipt itself are skipped and take no
                    // record number.
                    if (r.docrelaID != null & r.docrelaID == r.documentID)
                    {
                        continue;
                    }
                    NLinea++;
                    SiesaRecaudoCxcV2 recaCxc = new SiesaRecaudoCxcV2();
                    // With a related invoice, the tercero is the part of its terceroID1 before the
                    // first dash, so "900123-001" gives "900123". Otherwise the receipt's own
                    // tercero is used. The branch is always "000".
                    var docrela = r.documentorela;
                    string[] idTerceroCredido = docrela != null 
                        ?  docrela.terceroID1.Split('-') 
                        :
                        new string[]{ recaudo.F350_ID_TERCERO } ;

              
                    string idSucursal  = "000";
                    
                      

                     // 130505 and 529595 are compared on the first six characters, other accounts
                     // in full. 130505 maps to 13050505, and 529595 maps to 5295951205 with a fixed
                     // cost center. Any other unlisted account is sent as its six-digit prefix.
                     cuenta = StringHelper.Left(r.cuentaID, 6);
                     auxiliarId = cuenta;
                    // In the 111005 family, the auxiliary is the first six digits plus the last
                    // two, so "111005007" gives "11100507".
                    switch (cuenta == "130505" || cuenta == "529595" ? cuenta : r.cuentaID)
                    {
                        case "130505":
                            auxiliarId = "13050505";
                            break;
                        case "130505005":
                            auxiliarId = "13050505";
                            break;
                        case "111005005":
                            auxiliarId = "11100505";
                            break;
                        case "111005001":
                            auxiliarId = "11100501";
                            break;
                        case "111005002":
                            auxiliarId = "11100502";
                            break;
                        case "111005003":
                            auxiliarId = "11100503";
                            break;
                        case "111005004":
                            auxiliarId = "11100504";
                            break;
                        case "111005006":
                            auxiliarId = "11100506";
                            break;
                        case "111005007":
                            auxiliarId = "11100507";
                            break;
                        case "111005008":
                            auxiliarId = "11100508";
                            break;
                        case "111005009":
                            auxiliarId = "11100509";
                            break;
                        case "111005010":
                            auxiliarId = "11100510";
                            break;
                        case "111005011":
                            auxiliarId = "11100511";
                            break;
                        case "111005012":
                            auxiliarId = "11100512";
                            break;
                        case "111005013":
                            auxiliarId = "11100513";
                            break;
                        case "111005014":
                            auxiliarId = "11100514";
                            break;
                        case "111005015":
                            auxiliarId = "11100515";
                            break;
                        case "111005016":
                            auxiliarId = "11100516";
                            break;
                        case "111005017":
                            auxiliarId = "11100517";
                            break;
                        case "111005018":
                            auxiliarId = "11100518";
                            break;
                        case "111005019":
                            auxiliarId = "11100519";
                            break;
                        case "111005020":
                            auxiliarId = "11100520";
                            break;
                        case "112005007":
                            auxiliarId = "11200507";
                            break;
                        case "112005009":
                            auxiliarId = "11200509";
                            break;

                        case "529595":
                            auxiliarId = "5295951205";
                            recaCxc.F351_ID_CCOSTO = "021020";
                            break;
                    }
                    recaCxc.f_numero_reg = NLinea;
                    recaCxc.f_cia = 1;
                    // The CO copies whatever the header record holds.
                    recaCxc.F350_ID_CO = recaudo.F350_ID_CO;
                    recaCxc.F350_ID_TIPO_DOCTO = tipodocRecaudo;
                    recaCxc.F350_CONSEC_DOCTO = recaudo.F350_CONSEC_DOCTO;
                    recaCxc.F351_ID_AUXILIAR = auxiliarId;
                    recaCxc.F351_ID_TERCERO = idTerceroCredido[0];
                    recaCxc.F351_ID_CO_MOV = "99";
                    recaCxc.F351_ID_UN = "99";
                    recaCxc.F351_VALOR_DB = r.debito;
                    recaCxc.F351_VALOR_CR = r.credito;
                    recaCxc.F351_NOTAS = r.detalle;
                    recaCxc.F353_ID_SUCURSAL = idSucursal;
                    // With a related invoice, the crossed document is that invoice, with its
                    // number parsed as an integer ("0000001234" gives 1234). Otherwise the line
                    // crosses the receipt itself.
                    recaCxc.F353_ID_TIPO_DOCTO_CRUCE = docrela != null ? docrela.tipo : recaudo.F350_ID_TIPO_DOCTO;
                    recaCxc.F353_CONSEC_DOCTO_CRUCE = docrela != null ?  (decimal)int.Parse(docrela.numero)  : Convert.ToInt32(doc.numero);
                    recaCxc.F353_NRO_CUOTA_CRUCE = 0;
                    // A related invoice with no payment lines stops the whole receipt with
                    // ApplicationException.
                    if (docrela != null)
                    {
                        if (docrela.itfpagos.Any() == false)
                        {
                            throw new ApplicationException("La factura " + docrela.tipo + docrela.numero + " no tiene forma de pago");
                        }
                        DateTime? fechaVencimiento = docrela.itfpagos.First().fechaven;
                    }
                    // Due date and discount date are both set to the receipt date plus 30 days,
                    // and discount, retention and write-off values are zero.
                    recaCxc.F353_FECHA_VCTO = doc.fecha.AddDays(30);
                    recaCxc.F353_FECHA_DSCTO_PP = recaCxc.F353_FECHA_VCTO;
                    recaCxc.F353_VLR_DSCTO_PP = 0;
                    recaCxc.F354_VALOR_APLICADO_PP = 0;
                    recaCxc.F354_VALOR_APLICADO_PP_ALT = 0;
                    recaCxc.F354_VALOR_APROVECHA = 0;
                    recaCxc.F354_VALOR_APROVECHA_ALT = 0;
                    recaCxc.F354_VALOR_RETENCION = 0;
                    recaCxc.F354_VALOR_RETENCION_ALT = 0;
                    
                    // The salesperson comes from the related invoice, which must have a repvendID
                    // or the receipt stops. Without an invoice, the receipt's own repvendID is
                    // used. Failing that, it is the repvendID of the tercero given by cobradorID,
                    // or by vendedorID when cobradorID is null. SingleAsync throws when that
                    // tercero is missing or repeated.
                    string repvendID = doc.repvendID;
                    if(docrela != null)
                    {
                        if (docrela.repvendID == null)
                        {
                            throw new ApplicationException($"El campo {nameof(tercero.repvendID)} no puede estar vacío para la factura {docrela.tipo}-{docrela.numero}");
                        }
                        repvendID = docrela.repvendID;
                    }
                    else if(repvendID == null)
                    {
                        string vendvirtualID = doc.cobradorID ?? doc.vendedorID;
                        repvendID = await DC.tercero.Where(t => t.id == vendvirtualID).Select(t => t.repvendID).SingleAsync(); ;
                    }

                    recaCxc.F354_TERCERO_VEND = repvendID;                    
                    recaudosCxc.Add(recaCxc);
                }

                // Each CxC record becomes one Datos entry, in the order the loop added them.
                var itemsDeRecaudo = new FileHelperEngine<SiesaRecaudoCxcV2>().WriteString(recaudosCxc).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var line in itemsDeRecaudo)
                {
                    ImportSiesa.Datos.Add(line);
                }
                if (generarexceAuditoria)
                {
                    ExportPlainToExcel(nomarchivAuditExcel, "Movimiento Cxc", itemsDeRecaudo, typeof(SiesaRecaudoCxcV2));
                }
                // The closing record takes the number after the last CxC record.
                NLinea++;
                ImportSiesa.Datos.Add(NLinea.ToString().PadLeft(7, '0') + "99990001001");

            string xml = Fennetix.Common.Serialization.XmlSerialization.Serialize(ImportSiesa, false);
            FileInfo? fileFLAT = new FileInfo(PathFlat + $"Recaudo__{doc.tipo}_{doc.numero}__" + DateTime.Now.ToString("MM_dd_yyyy_HH_mm_ss") + ".txt");
            if (!fileFLAT.Exists)
            {
                var pathdd = new DirectoryInfo(PathFlat);
                if (!pathdd.Exists)
                {
                    pathdd.Create();
                }
                using var fs = fileFLAT.Create();
                fs.Close();
            }

            StreamWriter? swFlat = fileFLAT.AppendText();

            if (swFlat != null)
            {
                swFlat.Write(xml);
                swFlat.Close();
                swFlat.Dispose();
                swFlat = null;
            }

            // The client uses the endpoint configuration "WSUNOEESoap12" with the address from
            // Servicioweb, and a failure while creating it reaches the caller.
            WSUNOEESoapClient siesaClient = null;
            try
            {
                siesaClient = new WSUNOEESoapClient("WSUNOEESoap12", configIntegraSiesa.Servicioweb);
            }
            catch (Exception exred)
            {
                throw exred;
            }

            short printTipoError = 0;
            // As in EnviarPedido, a non-zero printTipoError marks a rejected import.
            DataSet result = siesaClient.ImportarXML(xml, ref printTipoError);
            if (printTipoError != 0)
            {
                FileInfo? fileFLATResult = new FileInfo(PathFlat + $"LogError__{doc.tipo}{doc.numero}_{DateTime.Now.ToString("MM_dd_yyyy_HH_mm_ss")}.txt");
                if (!fileFLATResult.Exists)
                {
                    var pathdd = new DirectoryInfo(PathFlat);
                    if (!pathdd.Exists)
                    {
                        pathdd.Create();
                    }
                    using var fs = fileFLATResult.Create();
                    fs.Close();
                }

                swFlat = fileFLATResult.AppendText();
                if (swFlat != null)
                {
                    swFlat.WriteLine("Log de resultados");
                    swFlat.WriteLine(xml);
                    swFlat.WriteLine(string.Empty);
                    swFlat.WriteLine(string.Empty);
                    swFlat.WriteLine("************* ERROR ************************");
                    swFlat.WriteLine($"printTipoError {printTipoError}");
                    swFlat.Close();
                    swFlat.Dispose();
                    swFlat = null;
                }

                StringBuilder sbPrintTipoError = new StringBuilder();
                switch (printTipoError)
                {
                    case 1: sbPrintTipoError.AppendLine("•	1 = Problemas de Datos o Estructura."); break;
                    case 2: sbPrintTipoError.AppendLine("•	2 = Faltan parámetros de llamado."); break;
                    case 3: sbPrintTipoError.AppendLine("•	3 = El usuario enviado no existe o no es válido."); break;
                    case 4: sbPrintTipoError.AppendLine("•	4 = Error al inicializar servidores de UNOEE."); break;
                    case 5: sbPrintTipoError.AppendLine("•	5 = Error al conectarse a la base de datos, número de conexión no válida o error en la configuración de la conexión."); break;
                    case 6: sbPrintTipoError.AppendLine("•	6 = Ruta del archivo enviado no existe. Aplica cuando la fuente de información es 0 (Archivo plano)."); break;
                    case 7: sbPrintTipoError.AppendLine("•	7 = El archivo enviado no es válido, puede ser porque el tamaño es 0 o hubo error al accesar el archivo, aplica cuando la fuente de información es 0 (Archivo plano)."); break;
                    case 8: sbPrintTipoError.AppendLine("•	8 = No es posible encontrar información en la tabla t667 o t668 con los parámetros 6, 7 y la compañía enviada, aplica cuando la fuente de información es 1 (Tablas del sistema)"); break;
                    case 9: sbPrintTipoError.AppendLine("•	9 = Compañía no válida."); break;
                    case 10: sbPrintTipoError.AppendLine("•	10 = Windows desconocido. La versión del sistema operativo no pudo ser leída."); break;
                    case 99: sbPrintTipoError.AppendLine("•    99 =  Otro no identificado."); break;
                    default: sbPrintTipoError.AppendLine("•    n =  Otro no identificado."); break;
                }

                sbPrintTipoError.AppendLine("");

                if (result != null && result.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in result.Tables[0].Rows)
                    {
                        sbPrintTipoError.AppendLine(dr["f_detalle"].ToString());
                    }
                }

                return new Tuple<bool, string>(false, sbPrintTipoError.ToString());
            }

            // The receipt is closed and saved only after Siesa accepts it.
            WorkFlowHelper.ChangeStatusDocument(DC, doc, (ERP.Constants.EstadoDocumento)EstadoDocumentoProceso.Cerrado,
                DC.CurrentUser);                            

            await DC.SaveChangesAsync();
            return new Tuple<bool, string>(true, string.Empty);

        }

        /// <summary>
        /// Writes an audit sheet that splits each fixed-width line back into its fields. Every
        /// public field of typeEntidad must have a first custom attribute whose first constructor
        /// argument is the field width. That value labels the header and sets each slice length.
        /// </summary>
        public void ExportPlainToExcel(string RutaArchi, string sheetName, string[] stringDelimited, Type typeEntidad)
        {
            ClosedXML.Excel.XLWorkbook Excel = null;
            // Opening an existing workbook lets several sheets for the same document accumulate.
            // ClosedXML rejects a sheet name that is already present.
            if (!File.Exists(RutaArchi))
            {
                Excel = new ClosedXML.Excel.XLWorkbook();
            }
            else
            {
                Excel = new ClosedXML.Excel.XLWorkbook(RutaArchi);
            }

            var ws = Excel.Worksheets.Add(sheetName);

            var fields = typeEntidad.GetFields();
            int Col = 1;
            foreach (var prop in fields)
            {
                // The header text is the field name, then ", T:" and the width.
                ws.Cell(1, Col).Value = prop.Name + ", T:" + prop.CustomAttributes.ElementAtOrDefault(0).ConstructorArguments[0].Value;
                var cellExcel = ws.Column(Col);
                cellExcel.Style.NumberFormat.NumberFormatId = 49;//NumberFormat
                cellExcel.Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Left;
                Col++;
            }
            int fil = 2;
            // Data rows start at row 2, under the header.
            foreach (var item in stringDelimited)
            {
                Col = 1;
                int indexFrom = 0;
                foreach (var prop in fields)
                {
                    var valCantCaracteres = prop.CustomAttributes.ElementAtOrDefault(0).ConstructorArguments[0].Value;
                    // Fields are cut one after another in the order GetFields returns them. Widths
                    // 3, 5 and 2 on "ABC12345XY" give "ABC", "12345" and "XY". A line shorter than
                    // the sum of the widths makes Substring throw ArgumentOutOfRangeException.
                    var val = item.Substring(indexFrom, Convert.ToInt32(valCantCaracteres));

                    // An empty slice leaves its cell blank; any other slice, padding spaces
                    // included, is stored as text.
                    if (!string.IsNullOrEmpty(val))
                    {
                        ws.Cell(fil, Col).SetValue(val);
                    }
                    Col++;
                    indexFrom += Convert.ToInt32(prop.CustomAttributes.ElementAtOrDefault(0).ConstructorArguments[0].Value);
                }
                ++fil;
            }

            // Saving to the same path overwrites the file with every sheet added so far.
            Excel.SaveAs(RutaArchi);

        }
    }
}
