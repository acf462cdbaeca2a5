/*
 * Reads reference and transactional data from a FoxPro (VFP) database and turns each table into a
 * list of "Track" objects that the shared synchronization core compares with the local SQL Server
 * data. The constructor opens one VfpConnection, and every Get method creates its own command on
 * that connection, so the connection has to stay open for the whole life of the object.
 * GetRemoteTable is the entry point: it picks a Get method by the local entity's type name and
 * casts that method's list to the caller's remote type. Some Get methods also read local
 * repositories through the unit of work to drop rows that already exist locally or to resolve
 * foreign keys. A few of them change the local database before returning, by disabling indexes or
 * inserting default rows.
 */
using ERP.Integration.Core;
using ERP.DAL;
using ERP.DAL.Repositories;
using ERP.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VfpClient;
using ERP.DAL.Core;
using ERP.Entities.Core;
using ERP.Entities.Helpers;
using ERP.Integration.EntitiesTrack;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using static Fennetix.Common.Aux.EnumDesc;
using Fennetix.Common.Serialization;
using System.Data;
using ERP.Entities.Logistica;
using ERP.Constants;
using ERP.Constants.Contabilidad;
using ERP.Logistica;

namespace ERP.Integration.Cafe
{
    /// <summary>
    /// Integration model for the FoxPro-backed source. It gets the unit of work and the
    /// unit-of-work factory through IntegrationModelBase, which is how the Get methods reach UOW
    /// repositories and UOW.DC for raw SQL.
    /// </summary>
    public class CafeIntegrationModel : IntegrationModelBase
    {
        /// <summary>
        /// The single FoxPro connection opened in the constructor. Each Get method creates its
        /// commands from it and also sets it explicitly on each command, so every query runs
        /// against the same data folder given at construction.
        /// </summary>
        private VfpConnection ConnVFP;
        /// <summary>
        /// Path of the FoxPro data source the connection was opened with. It is kept on the
        /// instance, but queries only go through ConnVFP.
        /// </summary>
        private string PathFile = string.Empty;

        /// <summary>
        /// Checks the path, then opens the FoxPro connection at once. A bad path or an unreachable
        /// data folder therefore fails here, while the model is being built, and not on the first
        /// sync call.
        /// </summary>
        public CafeIntegrationModel(UnitOfWorkEF uow, Func<UnitOfWorkEF> delegateCreateUoWEFDC, string company, string PathFile) : base(uow, delegateCreateUoWEFDC)
        {
            // Null and empty path both raise ArgumentNullException with the parameter name
            // "PathFile", before any connection object exists.
            if (string.IsNullOrEmpty(PathFile))
            {
                throw new ArgumentNullException("PathFile", "No se especificó el parámetro");
            }

            this.PathFile = PathFile;
            // The connection string is the raw path, so its format is whatever VfpConnection
            // accepts as a data source.
            ConnVFP = new VfpConnection(PathFile);
            // Opened once and left open. Every Get method assumes the connection is already open
            // and never opens it itself.
            ConnVFP.Open();
        }

        /// <summary>
        /// Obtiene la información de la BD FoxPro de acuerdo a la solicitud
        /// </summary>
        /// <typeparam name="TLocal"></typeparam>
        /// <typeparam name="TRemote"></typeparam>
        /// <param name="localType">Nombre de la tabla/documento al cual se le hará sincronización</param>
        /// <param name="localEntities">Lo que se tiene en la base de datos SQL</param>
        /// <param name="changesOnly">Si se requiere o no traer todos los datos de FoxPro (Parametro de CORE de la sincronización)</param>
        /// <param name="last_Sync_Version">Versión de la última sincronización</param>
        /// <param name="last_Sync_Date">Fecha de la última sincronización</param>
        /// <returns></returns>
        public async override Task<List<TRemote>> GetRemoteTable<TLocal, TRemote>(Type localType, List<TLocal> localEntities, bool changesOnly, int last_Sync_Version, DateTime last_Sync_Date)
        {
            // Holds the typed list from whichever branch matches, as an object, so that one cast
            // at the end can turn it into List<TRemote>.
            object _result = null;
            // Dispatch compares Type.Name strings, not Type objects, so namespaces are ignored and
            // an entity with the same simple name elsewhere would land in the same branch. Every
            // branch passes !changesOnly as initial_synchronization: a request for changes only
            // arrives in the Get method as false.
            if (localType.Name == typeof(zona).Name)
            {
                //Zona
                _result = (await GetZona(!changesOnly, last_Sync_Version, last_Sync_Date));
            }
            else if (localType.Name == typeof(marca).Name)
            {
                //Marca
                _result = (await GetMarca(!changesOnly, last_Sync_Version, last_Sync_Date));
            }
            else if (localType.Name == typeof(grupo).Name)
            {
                //Grupo
                _result = (await GetGrupos(!changesOnly, last_Sync_Version, last_Sync_Date));

            }
            else if (localType.Name == typeof(cuenta).Name)
            {
                // Only accounts that are missing from the local cuenta table come back (see
                // GetCuenta), so this branch never reports changes to existing accounts.
                _result = (await GetCuenta(!changesOnly, last_Sync_Version, last_Sync_Date));
            }
            else if (localType.Name == typeof(empresa).Name) //Información de la empresa
            {
                // Company settings come from the FoxPro empresa table. The reader produces one
                // track per row in that table.
                _result = (await GetEmpresa(!changesOnly, last_Sync_Version, last_Sync_Date));
            }
            else if (localType.Name == typeof(tariva).Name) //Tarifa de Iva
            {
                // GetTariva disables SQL Server indexes and a trigger as a side effect, so calling
                // this branch changes the local database even before any rows are compared.
                _result = (await GetTariva(!changesOnly, last_Sync_Version, last_Sync_Date));
            }
            else if (localType.Name == typeof(grupoctas).Name) //Grupo para contabilizar
            {
                // Accounting groups are read from the FoxPro linea table. Lines with an empty
                // inventory account are left out.
                _result = (await GetGrupoctas(!changesOnly, last_Sync_Version, last_Sync_Date));
            }
            else if (localType.Name == typeof(ctasingredev).Name) //Ctasingredev -> Cuentas/IVA
            {
                // Income and return accounts for each pair of line and VAT rate.
                _result = (await GetCtasingredev(!changesOnly, last_Sync_Version, last_Sync_Date));
            }
            else if (localType.Name == typeof(tmptercero).Name) //Tercero -> Clientes
            {
                // Third parties, with a default price list and a cleaned city code.
                _result = (await GetTmptercero(!changesOnly, last_Sync_Version, last_Sync_Date));
            }
            else if (localType.Name == typeof(ccosto).Name)
            {
                // Cost centers come back as a flat list with no parent.
                _result = (await GetCcosto(!changesOnly, last_Sync_Version, last_Sync_Date));
            }
            else if (localType.Name == typeof(tmpinventario).Name)
            {
                // The tmpinventario entity is filled by GetTmpArticulo, which returns
                // tmpArticuloTrack items. TRemote therefore has to be tmpArticuloTrack for the
                // final cast to succeed.
                _result = (await GetTmpArticulo(!changesOnly, last_Sync_Version, last_Sync_Date));
            }
            else if (localType.Name == typeof(listprecio).Name)
            {
                // Price-list headers only. The price rows themselves come from the precio branch.
                _result = (await GetListprecio(!changesOnly, last_Sync_Version, last_Sync_Date));
            }
            else if (localType.Name == typeof(precio).Name)
            {
                // This is the only branch that forwards localEntities. GetPrecio casts that list
                // to List<precio> and compares remote prices with it, returning new or changed
                // prices only.
                _result = (await GetPrecio(localEntities, !changesOnly, last_Sync_Version, last_Sync_Date));
            }
            else if (localType.Name == typeof(fpago).Name)
            {
                // Payment methods and the document kinds they are enabled for.
                _result = (await GetFpago(!changesOnly, last_Sync_Version, last_Sync_Date));
            }
            else if (localType.Name == typeof(bodega).Name)
            {
                // Warehouses. A null code falls back to "0".
                _result = (await GetBodega(!changesOnly, last_Sync_Version, last_Sync_Date));
            }
            else if (localType.Name == typeof(tipodoc).Name) //Tipodoc -> Prefactura pos
            {
                // Document types. Each one's VAT withholding is linked through a second read of
                // the same rows.
                _result = (await GetTipodoc(!changesOnly, last_Sync_Version, last_Sync_Date));
            }
            else if (localType.Name == typeof(documento).Name)
            {
                // Sales-type documents dated on or after last_Sync_Date, each paired with the
                // documents that point back to it.
                _result = (await GetDocumento(!changesOnly, last_Sync_Version, last_Sync_Date));
            }
            else if (localType.Name == typeof(pdasaldoscxc).Name)
            {
                // Receivable balances for the month and year of last_Sync_Date.
                _result = (await GetPdasaldoscxc(!changesOnly, last_Sync_Version, last_Sync_Date));
            }
            else if (localType.Name == typeof(pdasincrosaldosart).Name)
            {
                // Article stock totals for the month and year of last_Sync_Date.
                _result = (await GetPdasincrosaldosart(!changesOnly, last_Sync_Version, last_Sync_Date));
            }
            else
            {
                // Any entity without a branch stops the sync with a plain Exception that names the
                // entity. Adding a new entity means adding a branch here.
                throw new Exception("La sincronización de la entidad no se ha configurado. Entidad: " + localType.Name + ". Sincronizacion Base.");
            }

            // Explicit cast from object: if TRemote is not exactly the element type of the list
            // the branch built, this throws InvalidCastException. For example, asking for zona
            // with anything other than zonaTrack fails here.
            return (List<TRemote>)_result;
        }

        #region ZONA

        /// <summary>
        /// OBTENER ZONA
        /// </summary>
        /// <param name="initial_synchronization"></param>
        /// <param name="last_sync_version"></param>
        /// <param name="LastDateSync"></param>
        /// <returns></returns>
        public async Task<List<zonaTrack>> GetZona(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            // The command is disposed at the end of the block. The connection is shared, so it
            // stays open.
            using (VfpCommand cmd = ConnVFP.CreateCommand())
            {
                cmd.Connection = ConnVFP;

                // ALLTRIM followed by a cast to v(8) gives trimmed varchar values, so codes
                // compare without padding once they reach C#.
                cmd.CommandText = $@"Select cast(ALLTRIM(codigo) as v(8)) as codigo,
                                         CAST(ALLTRIM(nombre) as v(50)) as nombre
                                   From zona
                                   ";

                // The data reader is enumerated directly below. Cast<IDataRecord>() walks it
                // forward once, one row at a time.
                var Result = (VfpDataReader)(await cmd.ExecuteReaderAsync());
                // Direct (string) casts: a NULL codigo or nombre comes back as DBNull, and the
                // cast then throws InvalidCastException.
                return Result.Cast<IDataRecord>().Select(r => new zonaTrack()
                {
                    codigo = (string)r["codigo"],
                    nombre = (string)r["nombre"],
                }).ToList();
            }
        }

        #endregion

        #region MARCA 
        /// <summary>
        /// OBTENER MARCA
        /// </summary>
        /// <param name="initial_synchronization"></param>
        /// <param name="last_sync_version"></param>
        /// <param name="LastDateSync"></param>
        /// <returns></returns>
        public async Task<List<marcaTrack>> GetMarca(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            // Same pattern as GetZona: one command on the shared connection, read once and mapped
            // with no filtering.
            using (VfpCommand cmd = ConnVFP.CreateCommand())
            {
                cmd.Connection = ConnVFP;

                // Codes are cut to 8 characters and names to 50 by the casts.
                cmd.CommandText = $@"Select cast(ALLTRIM(codigo) as v(8)) as codigo,
                                         CAST(ALLTRIM(nombre) as v(50)) as nombre
                                   From marca
                                   ";

                var Result = (VfpDataReader)(await cmd.ExecuteReaderAsync());
                // Each marca row maps one to one. No local comparison is made, so every brand is
                // returned on every call.
                return Result.Cast<IDataRecord>().Select(r => new marcaTrack()
                {
                    codigo = (string)r["codigo"],
                    nombre = (string)r["nombre"]
                }).ToList();
            }
        }
        #endregion

        #region Cuentas
        /// <summary>
        /// OBTENER CUENTAS
        /// </summary>
        /// <param name="initial_synchronization"></param>
        /// <param name="last_sync_version"></param>
        /// <param name="LastDateSync"></param>
        /// <returns></returns>
        public async Task<List<cuentaTrack>> GetCuenta(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            // Builds the chart of accounts from plactas and from every table that references
            // account codes, then drops any account already present locally.
            using (VfpCommand cmd = ConnVFP.CreateCommand())
            {
                cmd.Connection = ConnVFP;

                // The inner subquery stacks, with UNION ALL, plactas itself plus each account
                // column of tariva, tarica, linea, ctarete, concepto and cingiva. The inner join
                // back to plactas keeps only codes that exist in plactas, !empty removes blank
                // codes, and the GROUP BY over every column collapses identical rows. An empty nat
                // is replaced by 'N'. Example: plactas row codigo '1105', nat '' comes out as
                // ('1105', ..., nat 'N') once, however many tables reference it.
                cmd.CommandText = $@"
            SELECT distinct    codigo   
	                     ,nombre      
	                     ,reqter           
                         ,reqcco           
	                     ,reqart           
	                     ,inactivo           
	                     ,nat       
	                     ,reqdoc           
                FROM(     
                           SELECT distinct CAST(ALLTRIM(r.codigo) as v(15)) as codigo      
	                                    ,r.nombre       
	                                    ,CAST(r.reqter as l) as reqter           
                                        ,CAST(r.reqcco as l) as reqcco           
	                                    ,CAST(r.reqart    as l) as reqart           
	                                    ,CAST(r.inactivo as l) as inactivo           
	                                    ,CAST(iIf(!empty(ALLTRIM(r.nat)) and ALLTRIM(r.nat)<>'',ALLTRIM(r.nat),'N')  as v(100)) as nat       
	                                    ,CAST(r.reqdoc    as l) as reqdoc           
                            FROM        
                            (        
                            SELECT CAST(ALLTRIM(codigo) as v(15)) as codigo         
	                                    ,CAST(ALLTRIM(nombre) as v(100)) as nombre           
	                                    ,CAST(reqter as l) as reqter           
                                        ,CAST(reqcco as l) as reqcco           
	                                    ,CAST(reqartr as l) as reqart           
	                                    ,CAST(plactas.inactivo as l) as inactivo           
	                                    ,CAST(ALLTRIM(nat) as v(1)) as nat           
	                                    ,CAST(reqdocr as l) as reqdoc           
                            FROM plactas          
                            UNION ALL          
                            SELECT ctaiva codigo,  plactas.nombre,reqter,reqcco,reqartr reqart,plactas.inactivo,nat,reqdocr reqdoc           
                            FROM tariva LEFT JOIN plactas ON plactas.codigo = tariva.ctaiva          
                            WHERE ctaiva NOT in(SELECT codigo FROM plactas)   
                            union all          
                            SELECT ctaivad codigo,  plactas.nombre,reqter,reqcco,reqartr,plactas.inactivo,nat,reqdocr              
                            FROM tariva LEFT JOIN plactas ON plactas.codigo = tariva.ctaivad           
                            WHERE ctaivad NOT in(SELECT codigo FROM plactas)   
                            union all           
                            SELECT ctaivadev codigo,  plactas.nombre,reqter,reqcco,reqartr,plactas.inactivo,nat,reqdocr           
                            FROM tariva LEFT JOIN plactas ON plactas.codigo = tariva.ctaivadev           
                            WHERE ctaivadev NOT in(SELECT codigo FROM plactas)   
                            union all          
                            SELECT ctaivadec codigo,  plactas.nombre,reqter,reqcco,reqartr,plactas.inactivo,nat,reqdocr            
                            FROM tariva LEFT JOIN plactas ON plactas.codigo = tariva.ctaivadec           
                            WHERE ctaivadec NOT in(SELECT codigo FROM plactas)   
                            union all          
                            SELECT ctaretica codigo,  plactas.nombre,reqter,reqcco,reqartr,plactas.inactivo,nat,reqdocr           
                            FROM tarica LEFT JOIN plactas ON plactas.codigo = tarica.ctaretica           
                            WHERE ctaretica  NOT in(SELECT codigo FROM plactas)   
                            union all          
                            SELECT ctabom codigo,  plactas.nombre,reqter,reqcco,reqartr,plactas.inactivo,nat,reqdocr           
                            FROM tarica LEFT JOIN plactas ON plactas.codigo = tarica.ctabom          
                            WHERE ctabom NOT in(SELECT codigo FROM plactas)   
                            UNION all         
                            SELECT ctainvent codigo,  plactas.nombre,reqter,reqcco,reqartr,plactas.inactivo,nat,reqdocr            
                            FROM linea LEFT JOIN plactas ON plactas.codigo = linea.ctainvent           
                            WHERE ctainvent NOT in(SELECT codigo FROM plactas)   
                            UNION ALL          
                            SELECT ctadevcomp codigo,  plactas.nombre,reqter,reqcco,reqartr,plactas.inactivo,nat,reqdocr           
                            FROM linea LEFT JOIN plactas ON plactas.codigo = linea.ctainvent           
                            WHERE ctadevcomp NOT in(SELECT codigo FROM plactas)   
                            UNION ALL           
                            SELECT ctaingre codigo,  plactas.nombre,reqter,reqcco,reqartr,plactas.inactivo,nat,reqdocr            
                            FROM linea LEFT JOIN plactas ON plactas.codigo = linea.ctaingre           
                            WHERE ctaingre NOT in(SELECT codigo FROM plactas)   
                            UNION ALL          
                            SELECT ctadevven codigo,plactas.nombre,reqter,reqcco,reqartr,plactas.inactivo,nat,reqdocr           
                            FROM linea LEFT JOIN plactas ON plactas.codigo = linea.ctadevven           
                            WHERE ctadevven NOT in(SELECT codigo FROM plactas)   
                            UNION ALL          
                            SELECT ctacosto codigo,  plactas.nombre,reqter,reqcco,reqartr,plactas.inactivo,nat,reqdocr           
                            FROM linea LEFT JOIN plactas ON plactas.codigo = linea.ctacosto           
                            WHERE ctacosto NOT in(SELECT codigo FROM plactas)   
                            UNION ALL          
                            SELECT ctacostcom codigo,  plactas.nombre,reqter,reqcco,reqartr,plactas.inactivo,nat,reqdocr           
                            FROM linea LEFT JOIN plactas ON plactas.codigo = linea.ctacostcom           
                            WHERE  ctacostcom NOT in(SELECT codigo FROM plactas)   
                            UNION ALL          
                            SELECT ctacostpro codigo,  plactas.nombre,reqter,reqcco,reqartr,plactas.inactivo,nat,reqdocr           
                            FROM linea LEFT JOIN plactas ON plactas.codigo = linea.ctacostpro           
                            WHERE  ctacostpro NOT in(SELECT codigo FROM plactas)   
                            UNION ALL          
                            SELECT ALLTRIM(ctaconsumo) codigo,  plactas.nombre,reqter,reqcco,reqartr,plactas.inactivo,nat,reqdocr             
                            FROM linea LEFT JOIN plactas ON plactas.codigo = linea.ctaconsumo           
                            WHERE  ctaconsumo NOT in(SELECT codigo FROM plactas)   
                            UNION ALL          
                            SELECT ALLTRIM(ctaipocon) codigo,  plactas.nombre,reqter,reqcco,reqartr,plactas.inactivo,nat,reqdocr           
                            FROM linea LEFT JOIN plactas ON plactas.codigo = linea.ctaipocon           
                            WHERE  ctaipocon NOT in(SELECT codigo FROM plactas)   
                            UNION ALL          
                            SELECT ALLTRIM(cuenta) codigo,  plactas.nombre ,reqter,reqcco,reqartr,plactas.inactivo,nat,reqdocr            
                            FROM ctarete LEFT JOIN plactas ON plactas.codigo = ctarete.cuenta           
                            WHERE  cuenta NOT in(SELECT codigo FROM plactas)   
                            UNION ALL            
                            SELECT ALLTRIM(ctaseparad) codigo,  plactas.nombre,reqter,reqcco,reqartr,plactas.inactivo,nat,reqdocr           
                            FROM linea LEFT JOIN plactas ON plactas.codigo = linea.ctaseparad           
                            WHERE  ctaseparad NOT in(SELECT codigo FROM plactas)   
                            UNION ALL          
                            SELECT ALLTRIM(codpucpa) codigo,IIF(!ISNULL(p.nombre),p.nombre,'**ASIGNAR NOMBRE CUENTA') nombre ,reqter,reqcco,reqartr,p.inactivo,p.nat,reqdocr           
                            FROM concepto c LEFT JOIN plactas p ON p.codigo = c.codpucpa           
                            WHERE  codpucpa NOT in(SELECT codigo FROM plactas)   
                            UNION ALL          
                            SELECT ALLTRIM(ctaing) codigo,IIF(!ISNULL(p.nombre),p.nombre,'**ASIGNAR NOMBRE CUENTA') nombre ,reqter,reqcco,reqartr,p.inactivo,p.nat,reqdocr           
                            FROM cingiva c LEFT JOIN plactas p ON p.codigo = c.ctaing           
                            WHERE  ctaing NOT in(SELECT codigo FROM plactas)   
                            UNION ALL          
                            SELECT ALLTRIM(ctadev) codigo,IIF(!ISNULL(p.nombre),p.nombre,'**ASIGNAR NOMBRE CUENTA') nombre ,reqter,reqcco,reqartr,p.inactivo,p.nat,reqdocr           
                            FROM cingiva c LEFT JOIN plactas p ON p.codigo = c.ctadev           
                            WHERE  ctadev NOT in(SELECT codigo FROM plactas)   
                            )r inner join plactas ct on ct.codigo=r.codigo  where !empty(r.codigo)       
                            group by         
                                   r.codigo       
 						,r.nombre       
	                                    ,r.reqter       
                                        ,r.reqcco       
	                                    ,r.reqart          
	                                    ,r.inactivo        
	                                    ,r.nat         
	                                    ,r.reqdoc       
	             )r2 order by 1 
                            ";

                // The reader is consumed only after the local accounts are loaded on the next
                // line, so both lists are in hand for the filter.
                var Result = (VfpDataReader)(await cmd.ExecuteReaderAsync());

                // All local accounts are loaded into memory once. The filter below scans this list
                // for every FoxPro row.
                List<ERP.Entities.cuenta> cuentas = await (this.UOW.CuentaRepo.GetQuery()).ToListAsync();

                // Keeps a FoxPro row only when no local cuenta has the same codigo. Boxed codes
                // are compared with object equality, which for strings is value equality. Each
                // acum flag is copied from the matching flag column, so reqteracum always equals
                // reqter, and so on. TryGetAs falls back to false for the flag columns.
                return Result.Cast<IDataRecord>().Where(r => !cuentas.Select(c => c.codigo).Cast<object>().Contains(r["codigo"])).Select(r => new cuentaTrack()
                {
                    codigo = (string)r["codigo"],
                    nombre = (string)r["nombre"],
                    nat = (string)r["nat"],
                    reqter = r.TryGetAs("reqter", false),
                    reqteracum = r.TryGetAs("reqter", false),
                    reqcco = r.TryGetAs("reqcco", false),
                    reqccoacum = r.TryGetAs("reqcco", false),
                    reqdoc = r.TryGetAs("reqdoc", false),
                    reqdocacum = r.TryGetAs("reqdoc", false),
                    reqart = r.TryGetAs("reqart", false),
                    reqartacum = r.TryGetAs("reqart", false),
                    inactivo = r.TryGetAs("inactivo", false),
                }).ToList();
            }
        }
        #endregion

        #region Empresa
        /// <summary>
        /// OBTENER EMPRESA
        /// </summary>
        /// <param name="initial_synchronization"></param>
        /// <param name="last_sync_version"></param>
        /// <param name="LastDateSync"></param>
        /// <returns></returns>
        public async Task<List<empresaTrack>> GetEmpresa(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            // Reads company-level settings. Flags are cast to logical in SQL, and strings are
            // trimmed and length-capped.
            using (VfpCommand cmd = ConnVFP.CreateCommand())
            {
                cmd.Connection = ConnVFP;

                // ciudadID and NumDecimalesCant are literal constants in the SELECT, not columns
                // of empresa, so every company row gets the same values. tipopuc is the only text
                // field cast to int. The remaining columns are trimmed strings or logicals.
                cmd.CommandText = $@"
                                  SELECT 
                                     CAST(ALLTRIM(empresa.nombrec) as v(50)) as nombrec 
		                            ,CAST(ALLTRIM(empresa.nombre) as v(50)) as nombre 
		                            ,CAST(ALLTRIM(nit) as v(15)) as nit
		                            ,CAST(digver as v(1)) as digver
		                            ,CAST(ALLTRIM(empresa.tipopuc) as int)  as tipopuc 
		                            ,CAST(ALLTRIM(dir) as v(80)) as direccion
		                            ,'27001' ciudadID
		                            ,CAST(ALLTRIM(empresa.tel) AS v(20)) as telefono1
		                            ,CAST(ALLTRIM(empresa.replegal) as v(80)) as replegal
		                            ,CAST(ALLTRIM(empresa.ccreplegal) as v(20)) as ccreplegal
		                            ,CAST(ALLTRIM(empresa.contador) as v(80)) as contador
		                            ,CAST(ALLTRIM(empresa.cccontador) as v(20)) as cccontador
		                            ,CAST(ALLTRIM(empresa.revfiscal) as v(80)) as revfiscal
		                            ,CAST(ALLTRIM(empresa.ccrevfisca) as v(20)) as  ccrevfiscal
		                            ,CAST(ALLTRIM(empresa.tprevfisca) as v(20)) as tprevfiscal
		                            ,CAST(ALLTRIM(empresa.tipoempre) as v(1)) as tipoempresa
		                            ,CAST(ALLTRIM(empresa.nitdian) as v(20)) as nitdian
		                            ,CAST(ALLTRIM(empresa.actiecon) as v(4)) as actiecon 
		                            ,CAST(ALLTRIM(empresa.regimen) as v(1)) as regimen
		                            ,CAST((empresa.grancontr) as l) as grancontr
		                            ,CAST((empresa.agenret) as l) as agenret
		                            ,CAST((empresa.autorete) as l) as autorete
		                            ,CAST(ALLTRIM(empresa.tarica) as v(3)) as taricaID
		                            ,CAST((empresa.reteica) as l) as reteica
		                            ,CAST((empresa.modpiva) as l) as modpiva
		                            ,CAST((empresa.modpivav) as l) as modpivav
		                            ,CAST((empresa.utjorfis) as l) as utjorfis
		                            ,CAST((empresa.acostcomp) as l) as acostcomp
		                            ,CAST((empresa.dtofin_com) as l) as dtofin_com
		                            ,CAST((empresa.dtofccom) as l) as dtofccom
		                            ,CAST((empresa.favnega) as l) as favnega
		                            ,CAST((empresa.favnegab) as l) as favnegab
		                            ,CAST((empresa.favmprecos) as l) as favmprecos
		                            ,CAST((empresa.favmpreco2) as l) as favmprecos2
		                            ,CAST((empresa.inveperio) as l) as inveperio
		                            ,CAST((empresa.inveperiox) as l) as inveperiox
		                            ,CAST((empresa.ipocon) as l) as sum_impocon_inve
		                            ,CAST((empresa.porcerenta) as l) as porcerenta
		                            ,cast(4  as int) as NumDecimalesCant
		                            ,CAST((empresa.redondiva) as l) as RedondearIva
		                            ,CAST((empresa.prepos) as l) as UtilizaPreciosPOS
                                FROM empresa
                                  ";

                var Result = (VfpDataReader)(await cmd.ExecuteReaderAsync());
                // Strings are read with GetAsString and flags with GetAs<bool>. tipopuc is read as
                // a nullable int, and tipocalcdtofin is always set to 0 here, whatever the FoxPro
                // row holds.
                return Result.Cast<IDataRecord>().Select(r => new empresaTrack()
                {
                    nombrec = r.GetAsString("nombrec"),
                    nombre = r.GetAsString("nombre"),
                    nit = r.GetAsString("nit"),
                    digver = r.GetAsString("digver"),
                    direccion = r.GetAsString("direccion"),
                    ciudadID = r.GetAsString("ciudadID"),
                    telefono1 = r.GetAsString("telefono1"),
                    replegal = r.GetAsString("replegal"),
                    ccreplegal = r.GetAsString("ccreplegal"),
                    contador = r.GetAsString("contador"),
                    cccontador = r.GetAsString("cccontador"),
                    revfiscal = r.GetAsString("revfiscal"),
                    ccrevfiscal = r.GetAsString("ccrevfiscal"),
                    tprevfiscal = r.GetAsString("tprevfiscal"),
                    tipoempresa = r.GetAsString("tipoempresa"),
                    nitdian = r.GetAsString("nitdian"),
                    actiecon = r.GetAsString("actiecon"),
                    regimen = r.GetAsString("regimen"),
                    taricaID = r.GetAsString("taricaID"),
                    tipopuc = r.GetAs<int?>("tipopuc"),
                    NumDecimalesCant = r.GetAs<int>("NumDecimalesCant"),

                    grancontr = r.GetAs<bool>("grancontr"),
                    agenret = r.GetAs<bool>("agenret"),
                    autorete = r.GetAs<bool>("autorete"),
                    reteica = r.GetAs<bool>("reteica"),
                    modpiva = r.GetAs<bool>("modpiva"),
                    modpivav = r.GetAs<bool>("modpivav"),
                    utjorfis = r.GetAs<bool>("utjorfis"),
                    acostcomp = r.GetAs<bool>("acostcomp"),
                    dtofin_com = r.GetAs<bool>("dtofin_com"),
                    dtofccom = r.GetAs<bool>("dtofccom"),
                    favnega = r.GetAs<bool>("favnega"),
                    favnegab = r.GetAs<bool>("favnegab"),
                    favmprecos = r.GetAs<bool>("favmprecos"),
                    favmprecos2 = r.GetAs<bool>("favmprecos2"),
                    inveperio = r.GetAs<bool>("inveperio"),
                    inveperiox = r.GetAs<bool>("inveperiox"),
                    porcerenta = r.GetAs<bool>("porcerenta"),
                    sum_impocon_inve = r.GetAs<bool>("sum_impocon_inve"),
                    RedondearIva = r.GetAs<bool>("RedondearIva"),
                    UtilizaPreciosPOS = r.GetAs<bool>("UtilizaPreciosPOS"),
                    tipocalcdtofin = (int?)0
                }).ToList();
            }
        }
        #endregion

        #region Grupo
        /// <summary>
        /// OBTENER GRUPO
        /// </summary>
        /// <param name="initial_synchronization"></param>
        /// <param name="last_sync_version"></param>
        /// <param name="LastDateSync"></param>
        /// <returns></returns>
        public async Task<List<grupoTrack>> GetGrupos(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            // Builds a two-level group tree: groups used by articles become roots, and the
            // subgroups used by articles become children of their group.
            using (VfpCommand cmd = ConnVFP.CreateCommand())
            {
                cmd.Connection = ConnVFP;

                // The first half lists each group referenced by articulo with an empty parent. The
                // second half lists each subgroup referenced by articulo with its group as parent.
                // Inner joins to grupo and subgroup drop codes that have no name row. A code that
                // appears as both a group and a subgroup produces two rows with the same codigo.
                cmd.CommandText = $@"SELECT DISTINCT cast(gr.grupo as v(8)) 	codigo, cast('' as v(8)) grupopadre, cast(ALLTRIM(g.nombre) as v(50)) as nombre FROM
		                                    ( SELECT 	distinct grupo, subgrupo FROM articulo a)gr INNER JOIN grupo g ON gr.grupo =g.codigo 
                                   UNION ALL 
                                   SELECT DISTINCT	cast(gr2.subgrupo as v(8)) codigo, cast(gr2.grupo as v(8)) grupopadre, cast(ALLTRIM(sg.nombre) as v(50)) FROM 
		                                    (SELECT distinct grupo,subgrupo FROM articulo a	)gr2 INNER JOIN subgrupo sg ON gr2.subgrupo =sg.codigo
                                  ";

                // The reader is materialised below into listado before any cycle checks, because
                // the parent walk looks rows up again by code.
                var Result = (VfpDataReader)(await cmd.ExecuteReaderAsync());

                List<grupoTrack> listado = null;
                List<grupoTrack> listadoFinal = new List<grupoTrack>();
                // Sorted by codigo so that duplicate codes sit next to each other for the dedupe
                // loop. OrderBy is stable, so among equal codes the row the reader returned first
                // stays first. An empty parent becomes null, which marks a root.
                listado = Result.Cast<IDataRecord>().OrderBy(r => Convert.ToString(r["codigo"])).Select(r => new grupoTrack()
                {
                    codigo = r.GetAs<string>("codigo").Trim(),
                    grupopadre = r.GetAsTrimmedString("grupopadre") == "" ? null : r.GetAsTrimmedString("grupopadre"),
                    nombre = r.GetAsString("nombre").Trim(),
                }).ToList();

                // Holds the previous row's code, so only the first row for each code is
                // considered.
                string CodigoActual = null;
                foreach (grupoTrack reg in listado)
                {
                    grupoTrack finalRow = new grupoTrack();
                    finalRow.codigo = reg.codigo;
                    // A row whose code equals the previous row's code is skipped, which removes
                    // the duplicates created when a code is both a group and a subgroup.
                    if (reg.codigo != CodigoActual)
                    {
                        // Starts the walk from this row's parent and follows parents up the
                        // listado list.
                        string gruposup = reg.grupopadre;
                        // The walk stops at a root (null parent), at a parent code with no row
                        // (FirstOrDefault gives null), or when it reaches the row's own code.
                        while (gruposup != null && gruposup != reg.codigo)
                        {
                            // Each step moves to the parent of the current ancestor. Where the
                            // same code has several rows, FirstOrDefault uses the first one.
                            gruposup = listado.Where(r => r.codigo == gruposup).FirstOrDefault()?.grupopadre;
                        }
                        // Rows whose parent chain leads back to themselves are dropped. Example: A
                        // has parent B and B has parent A, so A's walk goes B, then A, and A is
                        // excluded; B's walk goes A, then B, and B is excluded too. A row whose
                        // parent equals its own code is excluded straight away.
                        if (gruposup != reg.codigo)
                        {
                            // Copied through CloneTo into a new grupoTrack, so the returned list
                            // holds separate instances rather than the ones in listado.
                            finalRow = reg.CloneTo<grupoTrack>(null, null, true);
                            listadoFinal.Add(finalRow);
                        }

                    }
                    // Updated for every row, skipped or not, so a run of equal codes is recognised
                    // as a duplicate run.
                    CodigoActual = reg.codigo;
                }
                // Roots and children keep the ascending-code order they were sorted in, not
                // parent-before-child order.
                return listadoFinal;
            }
        }
        #endregion

        #region TARIFA DE IVA
        /// <summary>
        /// OBTENER TARIFA DE IVA
        /// </summary>
        /// <param name="initial_synchronization"></param>
        /// <param name="last_sync_version"></param>
        /// <param name="LastDateSync"></param>
        /// <returns></returns>
        public async Task<List<tarivaTrack>> GetTariva(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            #region Se deshabilitan los índices y el trigger para sincronizar la información

            // Disables this unique index on the local tariva table so that rows from FoxPro can be
            // written without it being enforced. In SQL Server a disabled index stays disabled
            // until it is rebuilt. Nothing in this method re-enables it, so it remains disabled
            // after the method returns.
            await this.UOW.DC.Database.ExecuteSqlRawAsync($@"ALTER INDEX [IXU_tariva_impuestoID] ON [dbo].[tariva] DISABLE");

            // Same for the unique index on imptoimpuesto.codigo. These raw statements run through
            // UOW.DC on the local database, not on FoxPro.
            await this.UOW.DC.Database.ExecuteSqlRawAsync($@"ALTER INDEX [IXU_imptoimpuesto_codigo] ON [dbo].[imptoimpuesto] DISABLE");

            // Disables the update trigger on local tariva as well. Like the indexes, it is still
            // disabled when the method returns.
            await this.UOW.DC.Database.ExecuteSqlRawAsync($@"DISABLE TRIGGER [TaRivaAfterUpdate] ON [dbo].[tariva]");

            #endregion            
 
            using (VfpCommand cmd = ConnVFP.CreateCommand())
            {
                cmd.Connection = ConnVFP;

                // Codes are capped to 3 characters and the VAT percentage to two decimals. The
                // four account columns are renamed to the sale, sale-return, purchase and
                // purchase-return account IDs.
                cmd.CommandText = $@"SELECT CAST(ALLTRIM(codigo) as v(3)) as codigo
	                                      ,CAST(ALLTRIM(nombre) as v(50)) as nombre 
	                                      ,CAST(piva as n(15,2)) as piva 
	                                      ,CAST(ALLTRIM(ctaiva) as v(15)) as ctaivaventaID 
	                                      ,CAST(ALLTRIM(ctaivadev) as v(15)) as ctaivadevventaID
	                                      ,CAST(ALLTRIM(ctaivad) as v(15)) as ctaivacompraID
	                                      ,CAST(ALLTRIM(ctaivadec) as v(15)) as ctaivadevcompraID
                                  FROM tariva 
                                  ";

                var Result = (VfpDataReader)(await cmd.ExecuteReaderAsync());

                // Local VAT rates are loaded once, to find out which FoxPro codes are new.
                List<tariva> tarivas = await (this.UOW.TarIvaRepo.GetQuery()).ToListAsync();

                // Only FoxPro rates whose codigo is not already present locally are returned, so
                // this never updates existing rates. clase and paisID are fixed literals on every
                // returned rate.
                return Result.Cast<IDataRecord>().Where(r => !tarivas.Select(c => c.codigo).Cast<object>().Contains(r["codigo"])).Select(r => new tarivaTrack()
                {
                    codigo = r.GetAs<string>("codigo"),
                    nombre = r.GetAs<string>("nombre"),
                    piva = r.GetAs<decimal>("piva"),
                    ctaivaventaID = r.GetAsString("ctaivaventaID"),
                    ctaivadevventaID = r.GetAsString("ctaivadevventaID"),
                    ctaivacompraID = r.GetAsString("ctaivacompraID"),
                    ctaivadevcompraID = r.GetAsString("ctaivadevcompraID"),
                    clase = "standard",
                    paisID = "CO"
                }).ToList();
            }
        }
        #endregion

        #region Retención de IVA
        /// <summary>
        /// OBTENER RETENCIÓN DE IVA
        /// </summary>
        /// <param name="initial_synchronization"></param>
        /// <param name="last_sync_version"></param>
        /// <param name="LastDateSync"></param>
        /// <returns></returns>
        public async Task<List<tareteTrack>> GetTarete(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            // Reads withholding rules from ctarete. Their codes are synthesised from record
            // position, not taken from a code column.
            using (VfpCommand cmd = ConnVFP.CreateCommand())
            {
                cmd.Connection = ConnVFP;

                // codigo is RECNO() left-padded to 3 digits, so record 7 gives '007' and
                // reordering or packing the table changes the codes. tiporetencion comes out as 2
                // for IV2 and OT2 and as 1 otherwise. claseimpuesto comes out as 1 for RF1, 0 for
                // IV1 and IV2, 1 or 2 for OT2 depending on the account prefix, 2 for RI1, and 5
                // otherwise; for example OT2 with any other prefix gives 5. The name falls back to
                // the plactas name when detalle is blank, and the inner join drops rules whose
                // account is not in plactas.
                cmd.CommandText = $@"
                                    SELECT 	PADL(ALLTRIM(STR(RECNO())),3,'0') as codigo,
		                                    CAST(ALLTRIM(cuenta) as v(15)) as cuentaID,
	 	                                    CAST(porce as n(5,2)) as porcentaje,
	 	                                    CAST(baseminima as n(15,2)) as baseminima,
		                                    CAST(IIF(tipo ='RF1' ,1 
				                                    ,IIF(tipo='IV1',1 
				                                    ,IIF(tipo='IV2' ,2 
				                                    ,IIF(tipo='OT2' ,2 
				                                    ,IIF(tipo='RI1' ,1 
				                                    ,IIF(tipo='RC1' ,1 
				                                    ,IIF(tipo='IV1' ,1 
				                                    ,IIF(tipo='RF1' ,1 
		                                    , 1 
		                                    )))))))) as i) as tiporetencion,
		                                    CAST(IIF(tipo= 'RF1' ,1 
				                                    ,IIF(tipo ='IV1' ,0 
				                                    ,IIF(tipo ='IV2' , 0 
				                                    ,IIF(tipo ='OT2' and LEFT(cuenta,6)='135515' , 1 
				                                    ,IIF(tipo ='OT2' and (LEFT(cuenta,6) ='135517' OR LEFT(cuenta,6)='135518'), 2 
				                                    ,IIF(tipo ='RI1' , 2 
				                                    ,IIF(tipo ='IV1' , 0 
				                                    ,IIF(tipo ='RF1' and (LEFT(cuenta,9) ='236570002' OR LEFT(cuenta,9) ='236570003' OR LEFT(cuenta,9) ='236570005') , 5 
				                                    ,IIF(tipo ='RF1' and LEFT(cuenta,9) = '236570001', 2 , 5))))))))) as i) AS claseimpuesto ,
	 	                                    CAST(IIF(ALLTRIM(tar.detalle)='',ALLTRIM(pc.nombre),ALLTRIM(tar.detalle)) as v(60)) nombre,
	 	                                    ALLTRIM(tipo) as tipo
                                    FROM ctarete tar 
                                    INNER JOIN plactas pc ON pc.codigo=tar.cuenta
                                  ";

                var Result = (VfpDataReader)(await cmd.ExecuteReaderAsync());

                // Local withholding rows are loaded so that codes already used locally can be
                // filtered out.
                List<tarete> taretes = await (this.UOW.TaReteRepo.GetQuery()).ToListAsync();

                // A rule is kept only when its RECNO-based code does not exist locally. If local
                // code '003' exists, FoxPro record 3 is skipped even if its account or percentage
                // differ.
                return Result.Cast<IDataRecord>().Where(r => !taretes.Select(c => c.codigo).Cast<object>().Contains(r["codigo"])).Select(r => new tareteTrack()
                {
                    codigo = r.GetAs<string>("codigo"),
                    nombre = r.GetAs<string>("nombre"),
                    porcentaje = r.GetAs<decimal>("porcentaje"),
                    cuentaID = r.GetAsString("cuentaID"),
                    tiporetencion = r.GetAs<int>("tiporetencion"),
                    claseimpuesto = r.GetAs<int>("claseimpuesto"),
                    baseminima = r.GetAs<decimal>("baseminima"),
                }).ToList();
            }
        }
        #endregion

        #region Centro de costo
        /// <summary>
        /// Cost centers from FoxPro as a flat list. No local comparison is made.
        /// </summary>
        public async Task<List<ccostoTrack>> GetCcosto(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            using (VfpCommand cmd = ConnVFP.CreateCommand())
            {
                cmd.Connection = ConnVFP;

                // ccostopadre is selected as an empty literal, so every row has an empty parent.
                cmd.CommandText = $@"
                    SELECT   ALLTRIM(CAST(centro as v(6))) as codigo 
		                    ,ALLTRIM(CAST(nombre as v(50))) as nombre 
		                    ,CAST('' as v(6)) as ccostopadre 
                    FROM ccosto 
                                  ";

                var Result = (VfpDataReader)(await cmd.ExecuteReaderAsync());
                // The empty parent is turned into null, so every returned cost center is a root.
                return Result.Cast<IDataRecord>().Select(r => new ccostoTrack()
                {
                    codigo = r.GetAs<string>("codigo"),
                    nombre = r.GetAs<string>("nombre"),
                    ccostopadre = r.GetAs<string>("ccostopadre") == "" ? null : r.GetAs<string>("ccostopadre"),
                }).ToList();
            }
        }
        #endregion

        #region Inventario
        /// <summary>
        /// Reads active articles with their latest stock quantity from sartrela, plus group,
        /// subgroup and brand names.
        /// </summary>
        public async Task<List<tmpInventarioTrack>> GetTmpInventario(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            using (VfpCommand cmd = ConnVFP.CreateCommand())
            {
                cmd.Connection = ConnVFP;

                // The joined sartrela rows are those whose year is the largest year in sartrela
                // and whose month is the largest month recorded for the current calendar year. If
                // the current year has no rows, the month subquery returns nothing, no stock rows
                // join, and NVL turns saldo into 0. Articles join stock by trimmed reference, and
                // only articles with inactivo false are selected.
                cmd.CommandText = $@"Select   alltrim(cast(alltrim(a.referencia) as v(15))) as codigo,
                                            alltrim(cast(alltrim(a.detalle) as v(254)))   as detalle,
                                            alltrim(cast(alltrim(a.refprovee) as v(15))) as refprovee,
                                            NVL(cast(s.cantidad as n(15,4)),0) as saldo,
                                            NVL(cast(a.peso as n(15,4)),0) pesot,
                                            cast(alltrim(a.unidad) as v(50))     as nombrepres,
                                            cast(alltrim(a.grupo) as v(8)) as grupoID,
                                            cast(alltrim(a.subgrupo) as v(8)) as subgrupo,
                                            cast(a.inactivo as v(3)) as descripcion2,
                                            cast(alltrim(a.linea) as v(3))    as grupoctasID,
                                            cast(alltrim(m.codigo) as v(8))   as marcaID,
                                            cast(alltrim(a.tariva) as v(3))   as tarivaID,
                                            cast(alltrim(a.ccosto) as v(8)) 	as ccostoID,
                                            NVL(cast(a.sugerido as n(15,4)),0) as sugerido,
                                            NVL(cast(a.sugeridop as n(15,4)),0) as sugeridop,
                                            NVL(cast(a.costo as n(15,4)),0) as costo,
                                            cast(alltrim(a.refagru) as v(15)) as refagru,
                                            cast(alltrim(g.nombre) as v(100)) as nomgrupo,
                                            cast(alltrim(sg.nombre) as v(100)) as nomsubgrupo
                                    From articulo a LEFT Join (Select artrela, ano, mes, saldo, cantidad, costoprom From sartrela
                                                                Where ano = (Select TOP 1 ano FROM sartrela ORDER BY ano desc)
	                                                            And   mes=(SELECT TOP 1 mes FROM sartrela WHERE ano= TRIM(STR(YEAR(date()),4,0)) ORDER BY mes desc)
	                                                            ) s ON alltrim(s.artrela)=alltrim(a.referencia)
                                    Left Join grupo g ON g.codigo = a.grupo
                                    Left Join subgrupo sg ON sg.codigo=a.subgrupo
                                    Left Join marca m ON m.codigo = a.marca
                                    WHERE a.inactivo=.F.
                                    ";

                var Result = (VfpDataReader)(await cmd.ExecuteReaderAsync());
                // Some columns land in track fields with different names: the subgroup code goes
                // to descripcion, the subgroup name to observacion, refagru to nomlinea, the group
                // name to nommarca, and costo to valorventa3. pesot is stored as the decimal's
                // string form, and tipo_inv is fixed to "A".
                return Result.Cast<IDataRecord>().Select(r => new tmpInventarioTrack()
                {
                    codigo = (string)r.GetAs<string>("codigo"),
                    detalle = (string)r.GetAs<string>("detalle"),
                    codigo2 = r.GetAsString("refprovee"),
                    tipo_inv = "A",//Articulos
                    saldo = r.GetAs<decimal>("saldo"),
                    pesot = r.GetAs<decimal>("pesot").ToString(),
                    nombrepres = r.GetAsString("nombrepres"),
                    grupoID = r.GetAsString("grupoID"),
                    descripcion = r.GetAsString("subgrupo"),
                    descripcion2 = r.GetAsString("descripcion2"),
                    lineaID = r.GetAsString("grupoctasID"),
                    marcaID = r.GetAsString("marcaID"),
                    tarivaID = r.GetAsString("tarivaID"),
                    ccostoID = r.GetAsString("ccostoID"),
                    observacion = r.GetAsString("nomsubgrupo"),
                    valorventa1 = r.GetAs<decimal>("sugerido"),
                    valorventa2 = r.GetAs<decimal>("sugeridop"),
                    valorventa3 = r.GetAs<decimal>("costo"),
                    nomlinea = r.GetAsString("refagru"),
                    nommarca = r.GetAsString("nomgrupo"),
                }).ToList();
            }
        }
        #endregion

        #region Grupo de cuentas para contabilizar
        /// <summary>
        /// OBTENER LISTA DE GRUPO DE CUENTAS PARA CONTABILIZAR
        /// </summary>
        /// <param name="initial_synchronization"></param>
        /// <param name="last_sync_version"></param>
        /// <param name="LastDateSync"></param>
        /// <returns></returns>
        public async Task<List<grupoctasTrack>> GetGrupoctas(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            using (VfpCommand cmd = ConnVFP.CreateCommand())
            {
                cmd.Connection = ConnVFP;

                // Only lines with a non-empty inventory account are read. The id is the trimmed
                // line code and the account columns are capped at 15 characters.
                cmd.CommandText = $@"
                                    SELECT   ALLTRIM(codigo) as id 
		                                    ,cast(ALLTRIM(detalle) as v(50)) as nombre
		                                    ,cast(ALLTRIM(ctainvent)  as v(15)) ctainvent
		                                    ,cast(ALLTRIM(ctaingre)   as v(15)) ctaingre
		                                    ,cast(ALLTRIM(ctadevven)  as v(15)) ctadevven
		                                    ,cast(ALLTRIM(ctacosto)   as v(15)) as ctacostoven
		                                    ,cast(ALLTRIM(ctacostcom) as v(15)) as ctacostocom
		                                    ,cast(ALLTRIM(ctadevcomp) as v(15)) ctadevcomp
		                                    ,cast(ALLTRIM(ctacostpro) as v(15)) ctacostpro
		                                    ,cast(ALLTRIM(ctaconsumo) as v(15)) ctaconsumo
		                                    ,cast(ALLTRIM(ctaseparad) as v(15)) ctaseparad
		                                    ,cast(ALLTRIM(ctaipocon)  as v(15)) ctaipocon
		                                    ,cast(inveperio as l) as inveperio
                                    FROM linea WHERE !EMPTY(ctainvent) 
                                  ";

                var Result = (VfpDataReader)(await cmd.ExecuteReaderAsync());

                // Account IDs go through GetAsTrimmedString. Every group gets clase "M" and the
                // inveperio flag from the line.
                return Result.Cast<IDataRecord>().Select(r => new grupoctasTrack()
                {
                    id = r.GetAs<string>("id"),
                    nombre = r.GetAs<string>("nombre"),
                    ctainventID = r.GetAsTrimmedString("ctainvent"),
                    ctacostovenID = r.GetAsTrimmedString("ctacostoven"),
                    ctacostocomID = r.GetAsTrimmedString("ctacostocom"),
                    ctadevcompID = r.GetAsTrimmedString("ctadevcomp"),
                    ctacostproID = r.GetAsTrimmedString("ctacostpro"),
                    ctaconsumoID = r.GetAsTrimmedString("ctaconsumo"),
                    ctaseparadID = r.GetAsTrimmedString("ctaseparad"),
                    ctaipoconID = r.GetAsTrimmedString("ctaipocon"),
                    inveperio = r.GetAs<bool>("inveperio"),
                    clase = "M"
                }).ToList();

            }
        }
        #endregion

        #region cuenta Iva
        /// <summary>
        /// OBTENER LISTA DE CTASINGREDEV -> CUENTAS,IVA
        /// </summary>
        /// <param name="initial_synchronization"></param>
        /// <param name="last_sync_version"></param>
        /// <param name="LastDateSync"></param>
        /// <returns></returns>
        public async Task<List<ctasingredevTrack>> GetCtasingredev(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            using (VfpCommand cmd = ConnVFP.CreateCommand())
            {
                cmd.Connection = ConnVFP;

                // One row per cingiva entry whose line exists in linea (inner join) and whose
                // income and return accounts are both non-empty.
                cmd.CommandText = $@"SELECT 	cast(alltrim(linea) as v(3))  	as grupoctasID,
	                                        cast(alltrim(tariva) as v(15)) 	as tarivaID,  
	                                        cast(alltrim(ctaing) as v(15))  as ctaingreID,	 
	                                        cast(alltrim(ctadev) as v(15)) 	as ctadevvenID  
                                   FROM cingiva INNER JOIN linea ON linea.codigo=cingiva.linea  
                                   WHERE !EMPTY(ctaing) and !EMPTY(ctadev)  
                                  ";

                var Result = (VfpDataReader)(await cmd.ExecuteReaderAsync());
                // grupoctasID uses a direct cast, so a NULL line code throws. The other three
                // fields go through GetAs<string>.
                return Result.Cast<IDataRecord>().Select(r => new ctasingredevTrack()
                {
                    grupoctasID = (string)r["grupoctasID"],
                    tarivaID = r.GetAs<string>("tarivaID"),
                    ctaingreID = r.GetAs<string>("ctaingreID"),
                    ctadevvenID = r.GetAs<string>("ctadevvenID"),
                }).ToList();

            }
        }
        #endregion

        #region terceros
        /// <summary>
        /// OBTENER lista tmpTercero -> terceros
        /// </summary>
        /// <param name="initial_synchronization"></param>
        /// <param name="last_sync_version"></param>
        /// <param name="LastDateSync"></param>
        /// <returns></returns>
        public async Task<List<tmpTerceroTrack>> GetTmptercero(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            using (VfpCommand cmd = ConnVFP.CreateCommand())
            {
                cmd.Connection = ConnVFP;
                // The inner select maps tercero columns to the track's names: the nit becomes
                // codigo and the FoxPro codigo becomes observa. The outer select replaces a NULL,
                // empty or 'xxx' (case-insensitive) price list with '001'. Example: precio 'XXX'
                // gives listprecioID '001'.
                cmd.CommandText = $@"
                                        SELECT codigo 
                                                                    ,idpadre 
                                                                    ,nombre 
                                                                    ,nombre2 
                                                                    ,nombrec
                                                                    ,apellido1 
                                                                    ,apellido2 
                                                                    ,direccion 
                                                                    ,telefono 
                                                                    ,cupo 	 
                                                                    ,claseid  
                                                                    ,movil 	 
                                                                    ,email 	 
                                                                    ,observa 	 
                                                                    ,digver  
                                                                    ,perjuridic 	 
                                                                    ,ciudadID  
                                                                    ,zonaID 	 
                                                                    ,nom_canal 	 
                                                                    ,vendedorID  
                                                                    ,IIF(ISNULL(listprecioID) OR listprecioID='' OR lower(listprecioID)='xxx','001',listprecioID) as listprecioID
                                        FROM ( 
                                                            SELECT  alltrim(cast(alltrim(nit) as v(20))) as codigo 
                                                                    ,CAST(.NULL. as v(20)) as idpadre 
                                                                    ,cast(alltrim(nombre) as v(80)) as nombre 
                                                                    ,cast(alltrim(nombre2) as v(20)) as nombre2 
                                                                    ,cast(alltrim(nombrec) as v(100)) as nombrec 
                                                                    ,cast(alltrim(apellido1) as v(20)) as apellido1 
                                                                    ,cast(alltrim(apellido2) as v(20)) as apellido2 
                                                                    ,cast(alltrim(dir) as v(250)) as direccion 
                                                                    ,cast(alltrim(tel) as v(22)) as telefono 
                                                                    ,cast(cupo as n(15,2)) as cupo 	 
                                                                    ,cast(alltrim(claseID) as v(1)) as claseid  
                                                                    ,cast(alltrim(telmovil) as v(22)) as movil 	 
                                                                    ,cast(alltrim(email) as v(50)) as email 	 
                                                                    ,cast(alltrim(codigo) as v(100)) as observa 	 
                                                                    ,cast(digver as i) as digver  
                                                                    ,cast(perjuridic as l) as perjuridic 	 
                                                                    ,cast(alltrim(ciudad) as v(8)) as ciudadID  
                                                                    ,cast(alltrim(zona) as v(3)) as zonaID 	 
                                                                    ,cast(allt(cobrador) as v(20)) as nom_canal 	 
                                                                    ,cast(alltrim(vendedor) as v(20)) AS vendedorID  
                                                                    ,cast(alltrim(precio) as v(3)) as listprecioID 
                                                                    ,(SELECT TOP 1 codigo FROM precio ORDER BY codigo) as listprecioID2 
                                                            FROM tercero 
                                               )r             
                                    ";

                //Ciudades que no se relacionan
                List<string> ciudadesInexistentes = new List<string>();
                // City codes in this list are treated like an empty city and stored as null, so
                // they never reach the local city reference.
                ciudadesInexistentes.Add("27");
                ciudadesInexistentes.Add("27002");
                ciudadesInexistentes.Add("27027");
                var Result = (VfpDataReader)(await cmd.ExecuteReaderAsync());
                // idpadre is selected as NULL, so cod_subcanal is never filled. GetAsString adds a
                // second '001' default for listprecioID, and cupo defaults to 0 when missing. A
                // city of "" or one of the listed codes becomes null.
                return Result.Cast<IDataRecord>().Select(r => new tmpTerceroTrack()
                {
                    codigo = (string)r["codigo"],
                    cod_subcanal = r.GetAs<string>("idpadre"),
                    nombre = r.GetAs<string>("nombre"),
                    nombre2 = r.GetAs<string>("nombre2"),
                    nombrec = r.GetAs<string>("nombrec"),
                    apellido1 = r.GetAs<string>("apellido1"),
                    apellido2 = r.GetAs<string>("apellido2"),
                    direccion = r.GetAs<string>("direccion"),
                    telefono = r.GetAs<string>("telefono"),
                    claseid = r.GetAs<string>("claseid"),
                    movil = r.GetAs<string>("movil"),
                    email = r.GetAs<string>("email"),
                    observa = r.GetAs<string>("observa"),
                    ciudadID = r.GetAs<string>("ciudadID") == "" || ciudadesInexistentes.Contains(r.GetAs<string>("ciudadID")) ? null : r.GetAs<string>("ciudadID"),
                    zonaID = r.GetAs<string>("zonaID"),
                    nom_canal = r.GetAs<string>("nom_canal"),
                    vendedorID = r.GetAs<string>("vendedorID"),
                    listprecioID = r.GetAsString("listprecioID", "001"),
                    digver = r.GetAs<int>("digver"),
                    cupo = r.GetAs<decimal?>("cupo", 0m),
                    perjuridic = r.GetAs<bool>("perjuridic"),
                }).ToList();
            }
        }
        #endregion

        #region Formas de pago
        /// <summary>
        /// Payment methods from the fpago table, with their usage flags.
        /// </summary>
        public async Task<List<fpagoTrack>> GetFpago(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            using (VfpCommand cmd = ConnVFP.CreateCommand())
            {
                cmd.Connection = ConnVFP;

                // Every flag is cast to logical. enpedido is a second copy of enfaventa, under
                // another name.
                cmd.CommandText = $@"
                                    SELECT CAST(alltrim(codigo) as v(3)) as codigo 
		                                    ,CAST(alltrim(detalle) as v(50)) as detalle 
		                                    ,CAST(alltrim(cuenta) as v(15)) as cuentaID 
		                                    ,CAST(escaja as l) as escaja 
		                                    ,CAST(esbanco as l) as esbanco 
		                                    ,CAST(escxc as l) as escxc 
		                                    ,CAST(escxp as l) as escxp 
		                                    ,CAST(estardb as l) as estardb 
		                                    ,CAST(estarcr as l) as estarcr 
		                                    ,CAST(esanticic as l) as esanticic 
		                                    ,CAST(esanticip as l) as esanticip 
		                                    ,CAST(enfacompra as l) as enfacompra 
		                                    ,CAST(enfaventa as l) as enfaventa 
		                                    ,CAST(enfapos as l) as enfapos 
		                                    ,CAST(enrbopag as l) as enrbopag 
		                                    ,CAST(encompegr as l) as encompegr 
                                            ,CAST(enfaventa as l) as enpedido
                                    FROM fpago 
                                  ";

                var Result = (VfpDataReader)(await cmd.ExecuteReaderAsync());
                // Flags use direct (bool) casts, so a NULL flag throws. ennotacreditocxp comes
                // from estarcr and ennotadebitocxc from estardb, and enpedido repeats enfaventa.
                return Result.Cast<IDataRecord>().Select(r => new fpagoTrack()
                {
                    codigo = (string)r["codigo"],                                        
                    detalle = r.GetAsString("detalle"),
                    cuentaID = r.GetAsString("cuentaID"),
                    enfaventa = (bool)r["enfaventa"],
                    enrbopag = (bool)r["enrbopag"],
                    enfapos = (bool)r["enfapos"],
                    encompegr = (bool)r["encompegr"],
                    enfacompra = (bool)r["enfacompra"],
                    ennotacreditocxp = (bool)r["estarcr"],
                    ennotadebitocxc = (bool)r["estardb"],
                    enpedido = (bool)r["enfaventa"]
                }).ToList();
            }
        }
        #endregion

        #region Bodegas
        /// <summary>
        /// Warehouses. The code is capped at 6 characters.
        /// </summary>
        public async Task<List<bodegaTrack>> GetBodega(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            using (VfpCommand cmd = ConnVFP.CreateCommand())
            {
                cmd.Connection = ConnVFP;

                cmd.CommandText = $@"
                SELECT 	 CAST(ALLTRIM(codigo) as v(6)) as codigo,
		                CAST(ALLTRIM(nombre) as v(50)) as nombre 
                FROM bodega
                ";

                var Result = (VfpDataReader)(await cmd.ExecuteReaderAsync());
                // A NULL code becomes "0", the same code GetDocumento makes sure exists locally as
                // the main warehouse.
                return Result.Cast<IDataRecord>().Select(r => new bodegaTrack()
                {
                    codigo = r.GetAsString("codigo", "0"),
                    nombre = r.GetAs<string>("nombre")
                }).ToList();
            }
        }
        #endregion

        #region Articulos
        /// <summary>
        /// Reads every article with its group, subgroup, brand and cost-center data, resolves the
        /// cost center against local data, filters incomplete rows and keeps one row per reference.
        /// </summary>
        public async Task<List<tmpArticuloTrack>> GetTmpArticulo(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            using (VfpCommand cmd = ConnVFP.CreateCommand())
            {
                cmd.Connection = ConnVFP;

                // Unlike GetTmpInventario, inactive articles are included and inactivo is returned
                // as a flag. Left joins keep articles whose group, subgroup, brand or cost center
                // is missing; those fields come back NULL. The rows are ordered by grupoID, then
                // subgroup.
                cmd.CommandText = @"
                Select   alltrim(cast(alltrim(a.referencia) as v(15))) as codigo, 
		                alltrim(CAST(ALLTRIM(a.codigo) as v(15))) as codigo2,
                        alltrim(cast(alltrim(a.detalle) as v(254)))   as detalle, 
                        alltrim(cast(alltrim(a.refprovee) as v(15))) as refprovee, 
                        cast(alltrim(a.refagru) as v(15)) as refagru, 
                        NVL(cast(a.peso as n(15,4)),0) peso, 
                        cast(alltrim(a.unidad) as v(50))   as nombrepres, 
                        cast(alltrim(g.codigo) as v(50)) as grupoID, 
                        cast(alltrim(sg.codigo) as v(50)) as subgrupo, 
                        cast(alltrim(g.nombre) as v(100)) as nomgrupo, 
                        cast(alltrim(sg.nombre) as v(100)) as nomsubgrupo, 
                        cast(a.inactivo as l) as inactivo, 
                        cast(alltrim(a.linea) as v(3))    as lineaID, 
                        cast(alltrim(m.codigo) as v(8))   as marcaID, 
                        cast(alltrim(a.tariva) as v(3))   as tarivaID, 
                        cast(alltrim(a.ccosto) as v(8)) 	as ccostoID, 
                        NVL(cast(a.sugerido as n(15,4)),0) as sugerido, 
                        NVL(cast(a.sugeridop as n(15,4)),0) as sugeridop, 
                        NVL(cast(a.costo as n(15,4)),0) as costo, 
                        cast(alltrim(cco.nombre) as v(50)) as nomccosto, 
                        cast(alltrim(m.nombre) as v(50)) as nommarca 
                From articulo a 
                Left Join grupo g ON g.codigo = a.grupo 
                Left Join subgrupo sg ON sg.codigo=a.subgrupo 
                Left Join marca m ON m.codigo = a.marca 
                Left Join ccosto cco ON cco.centro=a.ccosto
                order by 8,9
                ";

                var Result = (VfpDataReader)(await cmd.ExecuteReaderAsync());
                // Local cost centers are loaded synchronously, so the FoxPro cost center can be
                // checked against existing local codes.
                var ccostos = (this.UOW.CCostoRepo.GetQuery()).ToList();
                List<tmpArticuloTrack> listado = new List<tmpArticuloTrack>();
                List<tmpArticuloTrack> listadoFinal = new List<tmpArticuloTrack>();
                // Acts as a left join: each record pairs with every local cost center whose codigo
                // equals its ccostoID, or with null when none matches (a DBNull ccostoID becomes
                // null through 'as string' and matches nothing). Rows are then dropped when line,
                // VAT rate, brand or group is an empty string, or when the VAT rate is 'tar'.
                var query = Result.Cast<IDataRecord>()
                    .SelectMany(r => (ccostos.Where(f => f.codigo == (r["ccostoID"] as string)).DefaultIfEmpty()), (r, cco) => new { r, cco })
                    .Where(a => a.r.GetAs<string>("lineaID") != "" &&
                               a.r.GetAs<string>("tarivaID") != "" &&
                               a.r.GetAs<string>("tarivaID") != "tar" &&
                               a.r.GetAs<string>("marcaID") != "" &&
                               a.r.GetAs<string>("grupoID") != "");
                // The name fields default to "0" and the numeric fields to 0 when missing.
                // ccostoID is set only when the code exists locally, so an unknown cost center
                // becomes null instead of a dangling key. tipo_inv is fixed to "A".
                listado = query.Select(a => new tmpArticuloTrack()
                {
                    codigo = (string)a.r["codigo"],
                    codigo2 = a.r.GetAs<string>("codigo2"),
                    refprovee = a.r.GetAs<string>("refprovee"),
                    refagru = a.r.GetAs<string>("refagru"),
                    nombrepres = a.r.GetAs<string>("nombrepres"),
                    grupoID = a.r.GetAs<string>("grupoID"),
                    subgrupo = a.r.GetAs<string>("subgrupo"),
                    grupoctasID = a.r.GetAs<string>("lineaID"),
                    tarivaID = a.r.GetAs<string>("tarivaID"),
                    marcaID = a.r.GetAs<string>("marcaID"),
                    nomgrupo = a.r.GetAs<string>("nomgrupo", "0"),
                    nomsubgrupo = a.r.GetAs<string>("nomsubgrupo", "0"),
                    nomccosto = a.r.GetAs<string>("nomccosto", "0"),
                    nommarca = a.r.GetAs<string>("nommarca", "0"),
                    peso = a.r.GetAs<decimal?>("peso", 0m),
                    sugerido = a.r.GetAs<decimal?>("sugerido", 0m),
                    sugeridop = a.r.GetAs<decimal?>("sugeridop", 0m),
                    costo = a.r.GetAs<decimal?>("costo", 0m),
                    detalle = (string)a.r["detalle"],
                    inactivo = (bool)a.r["inactivo"],
                    ccostoID = a.cco != null ? a.cco.codigo : null,
                    tipo_inv = "A",//Articulos
                    facturarconpreciokit = false,
                }).ToList();
                // Tracks the previous reference in code order, so repeated references can be
                // skipped.
                string referenciaActual = null;
                // Sorting by codigo puts equal references next to each other. OrderBy is stable,
                // so the first of each run is the one that came first in the group and subgroup
                // order of the query.
                foreach (tmpArticuloTrack reg in listado.OrderBy(t => t.codigo))
                {
                    // Only the first row of each reference is kept. Example: two FoxPro articles
                    // with reference 'X1' give one entry.
                    if (referenciaActual != reg.codigo)
                    {
                        tmpArticuloTrack finalRow = new tmpArticuloTrack();
                        finalRow = reg.CloneTo<tmpArticuloTrack>(null, null, true);
                        listadoFinal.Add(finalRow);
                    }
                    referenciaActual = reg.codigo;
                }
                // One cloned track per distinct reference, in ascending reference order.
                return listadoFinal;
            }
        }
        #endregion

        #region Listado de precios
        /// <summary>
        /// Price-list headers from the FoxPro precio table.
        /// </summary>
        public async Task<List<listprecioTrack>> GetListprecio(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            using (VfpCommand cmd = ConnVFP.CreateCommand())
            {
                cmd.Connection = ConnVFP;
                cmd.CommandText = $@"
                Select   cast(alltrim(lpre.codigo) as v(3)) as codigo, 
                        cast(alltrim(lpre.nombre) as v(80)) as nombre, 
                        cast(lpre.inactivo as l) as inactivo
                From precio lpre
                                    ";

                var Result = (VfpDataReader)(await cmd.ExecuteReaderAsync());
                // exclumovil, comun, esprebase and interad are not read from FoxPro. Every list
                // gets false for all four.
                return new List<listprecioTrack>(Result.Cast<IDataRecord>().Select(r => new listprecioTrack()
                {
                    codigo = r.GetAs<string>("codigo"),
                    nombre = r.GetAs<string>("nombre"),
                    inactivo = r.GetAs<bool>("inactivo"),
                    exclumovil = false,
                    comun = false,
                    esprebase = false,
                    interad = false
                }).ToList());
            }
        }
        /// <summary>
        /// Finds price-list codes used in artpre, for existing articles, that have no header in the
        /// precio table.
        /// </summary>
        public async Task<List<listprecioTrack>> GetListpreciosNoExistentes(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            using (VfpCommand cmd = ConnVFP.CreateCommand())
            {
                cmd.Connection = ConnVFP;
                // The left join to precio with ISNULL on its code keeps only references to missing
                // lists, and DISTINCT returns each code once. The name is a fixed placeholder
                // text.
                cmd.CommandText = $@"
                    Select distinct cast(ALLTRIM(pre.precio) as v(3)) as codigo, 
		                    '(NOMBRE PENDIENTE)' as nombre 
                    From artpre pre INNER JOIN articulo a ON alltrim(a.referencia)=alltrim(pre.referencia)
                        left join precio lpre on lpre.codigo=pre.precio
                    WHERE ISNULL(lpre.codigo) 
                                    ";

                var Result = (VfpDataReader)(await cmd.ExecuteReaderAsync());
                return new List<listprecioTrack>(Result.Cast<IDataRecord>().Select(r => new listprecioTrack()
                {
                    codigo = (string)r["codigo"],
                    nombre = (string)r["nombre"]
                }).ToList());

            }
        }
        #endregion

        #region Precios
        /// <summary>
        /// Returns remote prices that are new locally or whose values differ from the local row,
        /// keyed by article and price list.
        /// </summary>
        public async Task<List<precioTrack>> GetPrecio(object preciosLocalesGeneric, bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            #region Llavear completamente la tabla precio
            // Inserts local price list '001' only if it is missing, so running this repeatedly is
            // harmless. It has to exist because article-level suggested prices and missing list
            // codes are all assigned to '001'.
            await this.UOW.DC.Database.ExecuteSqlRawAsync("insert into dbo.listprecio(codigo, nombre) select '001','LISTA DE PRECIOS BASE' where '001' not in(select codigo from dbo.listprecio where codigo = '001')");

            #endregion
            List<precio> preciosLocales = new List<precio>();
            // A null argument leaves the empty local list in place, so every remote price then
            // counts as new.
            if (preciosLocalesGeneric != null)
            {
                // Direct cast: any object that is not a List<precio> throws InvalidCastException.
                preciosLocales = (List<precio>)preciosLocalesGeneric;
            }
            VfpDataReader Result = null;
            using (VfpCommand cmd = ConnVFP.CreateCommand())
            {
                #region Precios
                cmd.Connection = ConnVFP;
                // Part one takes explicit artpre prices with a positive net or POS price. Part two
                // adds each article's suggested prices under list '001'. Net values are computed
                // from VAT-inclusive prices and the other way round. Example: valorpos 11900, piva
                // 19 gives valor 11900/1.19 = 10000.00 and valormiva 11900. valorpos 0, valor
                // 10000, piva 19 gives valormiva 11900.00. The inner join to tariva drops articles
                // whose VAT code is unknown.
                cmd.CommandText = $@"
                                Select alltrim(cast(alltrim(pre.referencia) as v(15))) as articuloID, 
                                        alltrim(cast(alltrim(pre.precio) as v(3))) as listprecioID,  
                                        CAST(ROUND(IIF(pre.valorpos>0,pre.valorpos/(1+piva/100),pre.valor),2) as n(15,2)) as valor,  
                                        cast(ROUND(IIF(pre.valorpos=0.0,valor*(1+piva/100),valorpos),2) as n(15,2)) as valormiva  
                                From artpre pre INNER JOIN articulo a ON alltrim(a.referencia)=alltrim(pre.referencia)
		                                INNER JOIN tariva tari ON tari.codigo=a.tariva  
                                WHERE !ISNULL(ALLTRIM(pre.referencia)) AND pre.referencia!=' '  
                                  and  !ISNULL(ALLTRIM(a.referencia)) AND a.referencia!=' '  
                                and (pre.valor > 0.0 or pre.valorpos>0.0)
                                UNION ALL  
                                SELECT alltrim(articuloID) as articuloID, 
		                                r.precio as listprecioID,   
		                                valor,  
	                                    valormiva
                                FROM ( 		  
	                                Select ALLTRIM(a.referencia) as articuloID,   
			                               cast(ROUND(IIF(a.sugeridop>0.0,a.sugeridop/(1+piva/100.0),a.sugerido),2) as n(15,2)) as valor,   
		                                   cast(ROUND(IIF(a.sugeridop=0.0,a.sugerido*(1+piva/100),a.sugeridop),2) as n(15,2)) as valormiva,  
		                                   tari.piva ,  
		                                   CAST('001' AS v(3)) precio 
	                                From articulo a INNER JOIN tariva tari ON tari.codigo=a.tariva 
	                               WHERE (a.sugerido >0 OR a.sugeridop>0.0) 
                                   and !ISNULL(ALLTRIM(a.referencia)) AND a.referencia!=' '
                                            ) r
                                order by 1,2
                                    ";

                Result = (VfpDataReader)(await cmd.ExecuteReaderAsync());

                // A NULL list code becomes '001'. valor and valormiva use direct decimal casts.
                var precios = Result.Cast<IDataRecord>().Select(r => new precioTrack()
                {
                    articuloID = (string)r["articuloID"],
                    listprecioID = r.GetAsString("listprecioID", "001"),
                    valor = (decimal)r["valor"],
                    valormiva = (decimal)r["valormiva"],
                }).ToList();


                #endregion

                // Local VAT rates are loaded into list, but the comparison below does not use
                // them.
                List<tariva> list = (this.UOW.TarIvaRepo.GetQuery()).Select(r => r).ToList();
                // Only code and description of local articles are projected, just enough to check
                // that each priced article exists locally.
                var listarticulos = (this.UOW.ArticuloRepo.GetQuery()).Select(r => new { r.codigo, r.detalle }).ToList();

                List<precioTrack> articulosNoExistentes = new List<precioTrack>();
                List<precioTrack> articulosMalIdentificados = new List<precioTrack>();

                #region getting list of prices whose article exists on article file

                // Inner join on trimmed article codes keeps only prices whose article exists
                // locally. An article code that appears twice locally would duplicate its prices.
                articulosMalIdentificados = precios.Join(listarticulos,
                                     r => r.articuloID.Trim(),
                                     art => art.codigo.Trim(),
                                     (r, art) => new precioTrack()
                                     {
                                         articuloID = r.articuloID,
                                         listprecioID = r.listprecioID,
                                         valor = r.valor,
                                         valormiva = r.valormiva
                                     }
                                     ).ToList();

                #endregion

                //Precios que en DB no cuadren con el nuevo erp
                var precioPorActualizar = articulosMalIdentificados.Join(preciosLocales,
                    preremoto => new {preremoto.articuloID, preremoto.listprecioID }, 
                    prelocal => new { articuloID = prelocal.articuloID, listprecioID = prelocal.listprecioID }, 
                    (preremoto, prelocal) => new { preremoto, prelocal })
                    .Where(ent => ent.prelocal.articuloID == ent.preremoto.articuloID && 
                    ent.prelocal.listprecioID == ent.preremoto.listprecioID &&
                    (ent.prelocal.valor != ent.preremoto.valor || ent.prelocal.valormiva != ent.preremoto.valormiva)).Select(ent => ent.preremoto).ToList();

                // Left join from remote prices to local prices on (articuloID, listprecioID).
                // Remote rows with no local partner are the inserts. Keys are compared as given,
                // without trimming.
                var preciosPorSerInsertados = articulosMalIdentificados.GroupJoin(preciosLocales,
                    preremoto => new { preremoto.articuloID, preremoto.listprecioID } , 
                    prelocal => new { prelocal.articuloID, prelocal.listprecioID}, 
                    (preremoto, gPrelocal) => new { preremoto, gPrelocal })
                                    .SelectMany(a => a.gPrelocal.DefaultIfEmpty(),
                                                (a, plocal) => new { a, plocal })
                                    .Where(a => a.plocal == null)
                                    .Select(a => a.a.preremoto).ToList();

                //Se insertan los nuevos registros que no existen
                articulosNoExistentes.AddRange(preciosPorSerInsertados);

                //Se actualizan los que no son iguales
                articulosNoExistentes.AddRange(
                    precioPorActualizar.ToList()
                    );

                preciosLocales.GroupJoin(articulosMalIdentificados,
                    prelocal => new { prelocal.articuloID, prelocal.listprecioID},
                    premoto0 => new { premoto0.articuloID, premoto0.listprecioID }, 
                    (prelocal, gPreRemoto) => new { prelocal, gPreRemoto })
                    .SelectMany(a => a.gPreRemoto.DefaultIfEmpty(),
                                (a, preremoto) => new { a, preremoto })
                    .Where(a => a.preremoto == null)
                    .Select(a => a.a.prelocal).ToList();
                // Inserts come first, then the changed prices. Prices whose local values already
                // match are not returned. Example: remote (A, '001', 10000, 11900) against local
                // (A, '001', 9000, 10710) is returned as a change; the same values locally return
                // nothing.
                return articulosNoExistentes;
            }
        }
        #endregion

        #region TipoDOC PDASALDOSCXC de salidas por pos
        /// <summary>
        /// OBTENER TIPOS DE DOCUMENTO
        /// </summary>
        /// <param name="initial_synchronization"></param>
        /// <param name="last_sync_version"></param>
        /// <param name="LastDateSync"></param>
        /// <returns></returns>
        public async Task<List<tipodocTrack>> GetTipodoc(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            // Declared outside the using block so that the reader can be enumerated after the
            // command block ends.
            VfpDataReader Result = null;
            using (VfpCommand cmd = ConnVFP.CreateCommand())
            {
                cmd.Connection = ConnVFP;

                // fpagoID becomes '001' when td.fpago has no fpago row, and bodegaID becomes '0'
                // when there is no bodega row. ccostoID prefers succosto over ccosto. clasedoc
                // 'CC' is renamed 'NC'. tareteivaID is selected as NULL and resolved later in C#
                // from ctaretev.
                cmd.CommandText = $@"
                            SELECT  CAST(alltrim(td.codigo) as v(4)) as codigo, 
		                            CAST(alltrim(td.nombre) as v(50)) as nombre, 
		                            CAST(consec as n(10)) as consec, 
		                            CAST(td.inactivo as l) as inactivo,
		                            CAST(consecmanu as l) as consecman,
		                            CAST(IIF(alltrim(clasedoc)!='CC', alltrim(clasedoc),'NC') as v(2)) clasedoc,
		                            CAST(alltrim(modo) as v(1)) as modo,
		                            CAST(noimp as l) as noimpdoc, 
		                            CAST(alltrim(encabe1) as v(254)) as encabe1,
		                            CAST(alltrim(encabe2) as v(40)) as encabe2,
		                            CAST(alltrim(encabe3) as v(50)) as encabe3,
		                            CAST(alltrim(encabe4) as v(50)) as encabe4,
		                            CAST(bodegaitem as l) as bodegaitem,
		                            CAST(IIF(ISNULL(fp.codigo) or alltrim(fp.codigo)='' ,'001',alltrim(td.fpago)) as v(3)) as fpagoID,
		                            CAST(IIF(ISNULL(b.codigo) or alltrim(b.codigo)='','0',td.bodega) as v(6)) as bodegaID,
		                            CAST(IIF(!EMPTY(alltrim(td.succosto)),alltrim(td.succosto),alltrim(td.ccosto)) as v(6)) as ccostoID,
		                            CAST(forfpago as l) as forfpago,
		                            CAST(forbodega as l) as forbodega,
					                CAST(forvende as l) as forvende,
		                            CAST(td.noiva as l) as noiva,
		                            CAST(inveperio as l) inveperio,
		                            CAST(alltrim(td.vendedor) as v(20)) as vendedorID,
		                            CAST(ALLTRIM(td.precio) as v(3)) listprecioID,
		                            CAST(maneserv as l) as maneserv,
		                            CAST(preconiva as l) as preconiva,
		                            CAST(retiva as l) as retiva,
		                            CAST(contabtr as l) as contabtr,
		                            CAST(lprefij as l)  as listpreciofij,
		                            CAST(diasplazo as i) as diasplazo,
		                            CAST(maxitems as i) as maxitems,
		                            CAST(alltrim(cta1) as v(15)) as ctaID1,
		                            CAST(alltrim(cta2) as v(15)) as ctaID2,
		                            CAST(alltrim(cta3) as v(15)) as ctaID3,
		                            CAST(alltrim(cta4) as v(15)) as ctaID4,
		                            CAST(alltrim(resoldian) as v(15)) as resoldian,
		                            CAST(fechresol as d) as fechresol, 
		                            CAST(alltrim(desde) as v(12)) as resoldesde ,
		                            CAST(alltrim(hasta) as v(12)) as resolhasta,
		                            CAST(alltrim(prefijo) as v(4)) as prefijoresol, 
		                            CAST(alltrim(grupotd) as v(2)) as tipodocgrupoID, 
					                CAST(alltrim(ctaretev) as v(15)) as ctatareteIvaID,
		                            CAST(lretfte as l) as lretefte,
		                            CAST(lretiva as l) as lreteiva,
		                            CAST(lretica as l) as lreteica,
		                            CAST(nomodcosto as l) as nomodcosto,
		                            CAST(LEFT(ALLTRIM(detpie1),254) as v(254)) as piepagina,
		                            CAST(ivaconsu as l) as ivaconsumo,
		                            CAST(recostea as l) as recosteopermitido,
                                    cast(.NULL. as v(3)) as tareteivaID
                            FROM tipodoc td 
                            LEFT JOIN fpago fp ON fp.codigo=td.fpago LEFT JOIN Bodega b ON b.codigo= td.bodega 
                            LEFT JOIN tercero t ON t.nit=td.vendedor  
                                  ";

                Result = (VfpDataReader)(await cmd.ExecuteReaderAsync());

            }
            // A second reader on the same rows. A data reader is forward-only and can be walked
            // once, so the withholding lookup needs its own pass after the first reader has been
            // mapped.
            VfpDataReader Result2 = null;
            using (VfpCommand cmd = ConnVFP.CreateCommand())
            {
                cmd.Connection = ConnVFP;

                // Same SELECT as the first command. Only codigo and ctatareteIvaID are read from
                // this result.
                cmd.CommandText = $@"
                            SELECT  CAST(alltrim(td.codigo) as v(4)) as codigo, 
		                            CAST(alltrim(td.nombre) as v(50)) as nombre, 
		                            CAST(consec as n(10)) as consec, 
		                            CAST(td.inactivo as l) as inactivo,
		                            CAST(consecmanu as l) as consecman,
		                            CAST(IIF(alltrim(clasedoc)!='CC', alltrim(clasedoc),'NC') as v(2)) clasedoc,
		                            CAST(alltrim(modo) as v(1)) as modo,
		                            CAST(noimp as l) as noimpdoc, 
		                            CAST(alltrim(encabe1) as v(254)) as encabe1,
		                            CAST(alltrim(encabe2) as v(40)) as encabe2,
		                            CAST(alltrim(encabe3) as v(50)) as encabe3,
		                            CAST(alltrim(encabe4) as v(50)) as encabe4,
		                            CAST(bodegaitem as l) as bodegaitem,
		                            CAST(IIF(ISNULL(fp.codigo) or alltrim(fp.codigo)='' ,'001',alltrim(td.fpago)) as v(3)) as fpagoID,
		                            CAST(IIF(ISNULL(b.codigo) or alltrim(b.codigo)='','0',td.bodega) as v(6)) as bodegaID,
		                            CAST(IIF(!EMPTY(alltrim(td.succosto)),alltrim(td.succosto),alltrim(td.ccosto)) as v(6)) as ccostoID,
		                            CAST(forfpago as l) as forfpago,
		                            CAST(forbodega as l) as forbodega,
					                CAST(forvende as l) as forvende,
		                            CAST(td.noiva as l) as noiva,
		                            CAST(inveperio as l) inveperio,
		                            CAST(alltrim(td.vendedor) as v(20)) as vendedorID,
		                            CAST(ALLTRIM(td.precio) as v(3)) listprecioID,
		                            CAST(maneserv as l) as maneserv,
		                            CAST(preconiva as l) as preconiva,
		                            CAST(retiva as l) as retiva,
		                            CAST(contabtr as l) as contabtr,
		                            CAST(lprefij as l)  as listpreciofij,
		                            CAST(diasplazo as i) as diasplazo,
		                            CAST(maxitems as i) as maxitems,
		                            CAST(alltrim(cta1) as v(15)) as ctaID1,
		                            CAST(alltrim(cta2) as v(15)) as ctaID2,
		                            CAST(alltrim(cta3) as v(15)) as ctaID3,
		                            CAST(alltrim(cta4) as v(15)) as ctaID4,
		                            CAST(alltrim(resoldian) as v(15)) as resoldian,
		                            CAST(fechresol as d) as fechresol, 
		                            CAST(alltrim(desde) as v(12)) as resoldesde ,
		                            CAST(alltrim(hasta) as v(12)) as resolhasta,
		                            CAST(alltrim(prefijo) as v(4)) as prefijoresol, 
		                            CAST(alltrim(grupotd) as v(2)) as tipodocgrupoID, 
					                CAST(alltrim(ctaretev) as v(15)) as ctatareteIvaID,
		                            CAST(lretfte as l) as lretefte,
		                            CAST(lretiva as l) as lreteiva,
		                            CAST(lretica as l) as lreteica,
		                            CAST(nomodcosto as l) as nomodcosto,
		                            CAST(LEFT(ALLTRIM(detpie1),254) as v(254)) as piepagina,
		                            CAST(ivaconsu as l) as ivaconsumo,
		                            CAST(recostea as l) as recosteopermitido,
                                    cast(.NULL. as v(3)) as tareteivaID
                            FROM tipodoc td 
                            LEFT JOIN fpago fp ON fp.codigo=td.fpago LEFT JOIN Bodega b ON b.codigo= td.bodega 
                            LEFT JOIN tercero t ON t.nit=td.vendedor  
                                  ";

                Result2 = (VfpDataReader)(await cmd.ExecuteReaderAsync());

            }

            List<tipodocTrack> tipodocs = null;
            // Local withholding rules, for matching a document type's withholding account to a
            // rule code.
            var tarete = (await (this.UOW.TaReteRepo.GetQuery()).ToListAsync());

            // Flags use direct (bool) casts, so a NULL flag throws. ccostoID is set to null even
            // though it is selected. tipotraslcuenta is always the General code.
            tipodocs = Result.Cast<IDataRecord>().Select(r => new tipodocTrack()
            {
                codigo = (string)r["codigo"],
                consec = r.GetAs<decimal>("consec"),
                nombre = r.GetAs<string>("nombre"),
                clasedoc = r.GetAs<string>("clasedoc"),
                resoldian = r.GetAs<string>("resoldian"),
                resoldesde = r.GetAs<string>("resoldesde"),
                resolhasta = r.GetAs<string>("resolhasta"),
                prefijoresol = r.GetAs<string>("prefijoresol"),
                encabe1 = r.GetAs<string>("encabe1"),
                encabe2 = r.GetAs<string>("encabe2"),
                modo = r.GetAs<string>("modo"),
                encabe3 = r.GetAs<string>("encabe3"),
                encabe4 = r.GetAs<string>("encabe4"),
                fpagoID = r.GetAs<string>("fpagoID"),
                bodegaID = r.GetAs<string>("bodegaID"),
                tipodocgrupoID = r.GetAsString("tipodocgrupoID"),
                ccostoID = null,
                vendedorID = r.GetAsString("vendedorID"),
                listprecioID = r.GetAsString("listprecioID"),
                tareteIvaID = r.GetAsString("tareteivaID"),
                inactivo = (bool)r["inactivo"],
                consecman = (bool)r["consecman"],
                noimpdoc = (bool)r["noimpdoc"],
                bodegaitem = (bool)r["bodegaitem"],
                preconiva = (bool)r["preconiva"],
                forfpago = (bool)r["forfpago"],
                forbodega = (bool)r["forbodega"],
                forvende = (bool)r["forvende"],
                noiva = (bool)r["noiva"],
                inveperio = (bool)r["inveperio"],
                maneserv = (bool)r["maneserv"],
                retiva = (bool)r["retiva"],
                contabtr = (bool)r["contabtr"],
                listpreciofij = (bool)r["listpreciofij"],
                lretefte = (bool)r["lretefte"],
                lreteiva = (bool)r["lreteiva"],
                lreteica = (bool)r["lreteica"],
                nomodcosto = (bool)r["nomodcosto"],
                ivaconsumo = (bool)r["ivaconsumo"],
                recosteopermitido = (bool)r["recosteopermitido"],
                piepagina = r.GetAs<string>("piepagina"),
                diasplazo = r.GetAs<int?>("diasplazo"),
                maxitems = r.GetAs<int?>("maxitems"),
                tipotraslcuenta = TiposTraslcuenta.General.Codigo
            }).ToList();
            // For each second-pass row whose withholding account is not empty, finds the type by
            // code and the first local rule whose cuentaID equals that account.
            using (IEnumerator<IDataRecord> r = Result2.Cast<IDataRecord>().GetEnumerator())
                while (r.MoveNext())
                {
                    string ctatareteIvaID = r.Current["ctatareteIvaID"] as string;
                    if (!string.IsNullOrEmpty(ctatareteIvaID))
                    {
                        // Matches by code. If codes repeat, only the first mapped track is
                        // updated.
                        tipodocTrack f = tipodocs.FirstOrDefault(f => f.codigo == (r.Current["codigo"] as string));
                        // When several local rules share the account, the first one returned by
                        // the query wins.
                        var tr = tarete.Where(tr => tr.cuentaID == ctatareteIvaID).FirstOrDefault();
                        // Types with no matching rule keep the null selected in SQL.
                        if (tr != null && f != null)
                        {
                            f.tareteIvaID = tr.codigo;
                        }
                    }
                }
            return tipodocs;
        }
        #endregion

        #region documentos POS PREFACTURA
        /// <summary>
        /// OBTENER DOCUMENTO -> POS Prefactura
        /// </summary>
        /// <param name="initial_synchronization"></param>
        /// <param name="last_sync_version"></param>
        /// <param name="LastDateSync"></param>
        /// <returns></returns>
        public async Task<List<documentoTrack>> GetDocumento(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            // Reads sales-type documents and the documents that reference them, then nests each
            // related document under its source document.
            VfpDataReader Result = null;
            using (VfpCommand cmd = ConnVFP.CreateCommand())
            {
                cmd.Connection = ConnVFP;

                // Selects documents of class FV, ND, DV or SI with an empty afecta (they do not
                // point at another document), listed in sdocrela, and with fechar on or after the
                // parameter. docrela is split so its last 10 characters are the number and the
                // rest is the type. The fecha text is built as year-month-day after patching
                // out-of-range year, month and day values. vendedorID is filled only for sales and
                // returns classes, cobradorID only for RC.
                cmd.CommandText = $@"
                            SELECT 	
		                            CAST(ALLTRIM(d.tipo) 	as v(4)) tipo, 
		                            CAST(ALLTRIM(d.numero) 	as v(10)) numero, 
		                            CAST(ALLTRIM(d.tipo)+ALLTRIM(d.numero) as v(14)) as tiponumero, 
		                            CAST(substr(afecta,1,LEN(ALLTRIM(afecta))-10) as v(4)) as td1, 
	   	                            iif(CAST(substr(afecta,1,LEN(ALLTRIM(afecta))-10) as v(4))<>SPACE(4),CAST(right(ALLTRIM(afecta),10) as v(10)),SPACE(10)) as numdoc1, 
		                            CAST(cast(IIF(d.ano='007',2007,IIF(d.ano<'2000','2016',d.ano)) as v(4)) +'-'+CAST(IIF(d.mes>'12','11',d.mes) as v(2))+'-'+PADL(CAST(IIF(d.dia=0,1,d.dia) as v(2)),2,'0') as v(10)) as fecha, 
	   	                            CAST(d.anulado as l) as anulado, 
	   	                            CAST(ALLTRIM(d.detalle) as v(254)) as observac, 
	   	                            alltrim(CAST(d.numexterno as v(20))) as numexterno, 
	   	                            alltrim(d.chequeno) as chequeno, 
	   	                            alltrim(CAST(d.tercero1 as v(20))) as terceroID1, 
	   	                            CAST(ALLTRIM(IIF(td.clasedoc='FP' OR td.clasedoc='FV' OR td.clasedoc='FS' OR td.clasedoc='PE' OR td.clasedoc='DV' OR td.clasedoc='DP',d.tercero2,SPACE(20))) as v(20)) as vendedorID, 
	   	                            alltrim(CAST(ALLTRIM(IIF(td.clasedoc='RC',d.tercero2,SPACE(12))) as v(20))) as cobradorID, 
	   	                            CAST(ALLTRIM(d.fpago) as v(3)) as fpagoID,  
	   	                            CAST(d.vrtotal as n(15,2)) as vrtotal, 
	   	                            CAST(d2.vriva as n(15,2)) as vriva, 
	   	                            CAST(d2.vrretef as n(15,2)) as vrretef, 
	   	                            CAST(d2.vrretei as n(15,2)) as vrretei, 
	   	                            CAST(d2.vrretic as n(15,2)) as vrreteic, 
	   	                            CAST(d2.vrfletes as n(15,2)) as vrfletes, 
	   	                            CAST(d2.ipocon as n(15,2)) as vripocon, 
	   	                            CAST(d2.pretefte  as n(15,2)) as pretefte, 
	   	                            CAST(d2.preteiva as n(15,2)) as preteiva, 
	   	                            CAST(d2.preteica as n(15,2)) as preteica, 
	   	                            CAST(d2.vrsubtotal as n(15,2)) as vrsubtotal, 
	   	                            CAST(d2.vrexcento as n(15,2)) as vrexcento, 
	   	                            CAST(d2.vrgravado as n(15,2)) as vrgravado, 
	   	                            CAST(d2.vrdto as n(15,2)) as vrdto, 
	   	                            CAST(d2.vrbomberil as n(15,2)) as vrbomberil, 
	   	                            CAST(ALLTRIM(IIF(!EMPTY(d.succosto),d.succosto,d.ccosto)) as v(6)) as ccostoID, 
	   	                            CAST(ALLTRIM(d.precio) as v(3)) as listprecioID, 
	   	                            CAST(alltrim(d.bodega1) as v(6)) as bodegaID, 
	   	                            CAST(alltrim(d.bodega2)  as v(6)) as bodega2ID, 
	   	                            CAST(d2.tarica as v(3)) as taricaID, 
	   	                            CAST(d.fechar as d) as fecha1, 
	   	                            CAST(d.fechaven as d) as fecha2, 
	   	                            CAST(d.fechaven2 as d) as fecha3, 
	   	                            CAST(d.fechaven3 as d) as fecha4,  
	   	                            CAST(d.fecheque as d) as fecha5,  
	   	                            CAST(d.saldo as n(15,2)) as vrsaldo,  
	   	                            CAST(d.plazo as i) as plazo,  
	   	                            CAST(d.sumdbcr as n(15,2)) as sumdbcr, 
	   	                            CAST(d.vrfpago as n(15,2)) as vrfpago,  
	   	                            CAST(d.fechaven as d) as fechaven,  
	   	                            CAST(ALLTRIM(d.fpago) as v(3)) as fpagoID,  
	   	                            CAST(d.pdtocond as n(15,2)) as pdtocond,     
	   	                            CAST(d.vrcheque as n(15,2)) as vrcheque, 
	   	                            CAST(d.fechar as d) as fechar, 
	   	                            CAST(ALLTRIM(d.pc) as v(25)) as logpcname,  
	   	                            CAST(ALLTRIM(d.usuario) as v(25)) as logusucreo, 
	   	                            CAST(d.numimp as i) as numimpre  
                            FROM Document d  
	                            INNER JOIN tipodoc td ON td.codigo=d.tipo  
	                            INNER join(SELECT DISTINCT CAST(substr(docrela,1,LEN(ALLTRIM(docrela))-10) as v(4)) as tipo,right(docrela,10) as numero FROM sdocrela) s ON s.tipo=d.tipo AND s.numero=d.numero 
	                            LEFT OUTER JOIN itdoc2 d2 ON d2.tipo+d2.numero = d.tipo+d.numero  
	                        WHERE !EMPTY(d.tipo)  AND EMPTY(afecta) 
                                and d.numero!='rela'  
                                and td.clasedoc in('FV','ND','DV','SI')
                                and d.fechar>=@FechaSincronizacion
                        ";
                // LastDateSync is bound as @FechaSincronizacion. This is the only date filter;
                // initial_synchronization does not widen it.
                cmd.Parameters.AddWithValue("FechaSincronizacion", LastDateSync);

                Result = (VfpDataReader)(await cmd.ExecuteReaderAsync());
            }

            VfpDataReader ResultDr = null;
            using (VfpCommand cmd = ConnVFP.CreateCommand())
            {
                cmd.Connection = ConnVFP;

                // Selects documents whose afecta names a document listed in sdocrela, with the
                // same class and date filters. td1 and numdoc1 hold the referenced type and
                // number. Example: afecta 'FV010000012345' gives td1 'FV01' and numdoc1
                // '0000012345'.
                cmd.CommandText = $@"
                           SELECT 	
		                            CAST(ALLTRIM(d.tipo) 	as v(4)) tipo, 	
		                            CAST(ALLTRIM(d.numero) 	as v(10)) numero, 	
		                            CAST(ALLTRIM(d.tipo)+ALLTRIM(d.numero) as v(14)) as tiponumero, 	
		                            CAST(substr(afecta,1,LEN(ALLTRIM(afecta))-10) as v(4)) as td1, 	
	   	                            iif(CAST(substr(afecta,1,LEN(ALLTRIM(afecta))-10) as v(4))<>SPACE(4),CAST(right(ALLTRIM(afecta),10) as v(10)),SPACE(10)) as numdoc1, 	
		                            CAST(cast(IIF(d.ano='007',2007,IIF(d.ano<'2000','2016',d.ano)) as v(4)) +'-'+CAST(IIF(d.mes>'12','11',d.mes) as v(2))+'-'+PADL(CAST(IIF(d.dia=0,1,d.dia) as v(2)),2,'0') as v(10)) as fecha, 	
	   	                            CAST(d.anulado as l) as anulado, 	
	   	                            CAST(ALLTRIM(d.detalle) as v(254)) as observac, 	
	   	                            alltrim(CAST(d.numexterno as v(20))) as numexterno, 	
	   	                            alltrim(d.chequeno) as chequeno, 	
	   	                            alltrim(CAST(d.tercero1 as v(20))) as terceroID1, 	
	   	                            CAST(ALLTRIM(IIF(td.clasedoc='FP' OR td.clasedoc='FV' OR td.clasedoc='FS' OR td.clasedoc='PE' OR td.clasedoc='DV' OR td.clasedoc='DP',d.tercero2,SPACE(20))) as v(20)) as vendedorID, 	
	   	                            alltrim(CAST(ALLTRIM(IIF(td.clasedoc='RC',d.tercero2,SPACE(20))) as v(20))) as cobradorID, 	
	   	                            CAST(ALLTRIM(d.fpago) as v(3)) as fpagoID,  	
	   	                            CAST(d.vrtotal as n(15,2)) as vrtotal, 	
	   	                            CAST(d2.vriva as n(15,2)) as vriva, 	
	   	                            CAST(d2.vrretef as n(15,2)) as vrretef, 	
	   	                            CAST(d2.vrretei as n(15,2)) as vrretei, 	
	   	                            CAST(d2.vrretic as n(15,2)) as vrreteic, 	
	   	                            CAST(d2.vrfletes as n(15,2)) as vrfletes, 	
	   	                            CAST(d2.ipocon as n(15,2)) as vripocon, 	
	   	                            CAST(d2.pretefte  as n(15,2)) as pretefte, 	
	   	                            CAST(d2.preteiva as n(15,2)) as preteiva, 	
	   	                            CAST(d2.preteica as n(15,2)) as preteica, 	
	   	                            CAST(d2.vrsubtotal as n(15,2)) as vrsubtotal, 	
	   	                            CAST(d2.vrexcento as n(15,2)) as vrexcento, 	
	   	                            CAST(d2.vrgravado as n(15,2)) as vrgravado, 	
	   	                            CAST(d2.vrdto as n(15,2)) as vrdto, 	
	   	                            CAST(d2.vrbomberil as n(15,2)) as vrbomberil, 	
	   	                            CAST(ALLTRIM(IIF(!EMPTY(d.succosto),d.succosto,d.ccosto)) as v(6)) as ccostoID, 	
	   	                            CAST(ALLTRIM(d.precio) as v(3)) as listprecioID, 	
	   	                            CAST(alltrim(d.bodega1) as v(6)) as bodegaID, 	
	   	                            CAST(alltrim(d.bodega2)  as v(6)) as bodega2ID, 	 
	   	                            CAST(d2.tarica as v(3)) as taricaID, 	
	   	                            CAST(d.fechar as d) as fecha1, 	
	   	                            CAST(d.fechaven as d) as fecha2, 	
	   	                            CAST(d.fechaven2 as d) as fecha3, 	
	   	                            CAST(d.fechaven3 as d) as fecha4,  	
	   	                            CAST(d.fecheque as d) as fecha5,  	
	   	                            CAST(d.saldo as n(15,2)) as vrsaldo,  	
	   	                            CAST(d.plazo as i) as plazo,  	
	   	                            CAST(d.sumdbcr as n(15,2)) as sumdbcr, 	
	   	                            CAST(d2.vrsubtotal + d2.vriva as n(15,2)) as vrfpago,  	
	   	                            CAST(d.fechaven as d) as fechaven,  	
	   	                            CAST(d.pdtocond as n(15,2)) as pdtocond,     	
	   	                            CAST(d.vrcheque as n(15,2)) as vrcheque, 	
	   	                            CAST(d.fechar as d) as fechar, 	
	   	                            CAST(ALLTRIM(d.pc) as v(25)) as logpcname,  	
	   	                            CAST(ALLTRIM(d.usuario) as v(25)) as logusucreo, 	
	   	                            CAST(d.numimp as i) as numimpre  	
                            FROM Document d  	
	                            inner  JOIN tipodoc td ON td.codigo=d.tipo  	
	                            INNER join(SELECT DISTINCT CAST(substr(docrela,1,LEN(ALLTRIM(docrela))-10) as v(4)) as tipo,right(docrela,10) as numero FROM sdocrela) s ON s.tipo=substr(d.afecta,1,LEN(ALLTRIM(d.afecta))-10) AND s.numero=right(d.afecta,10) 
								LEFT OUTER JOIN itdoc2 d2 ON d2.tipo+d2.numero = d.tipo+d.numero  	
                            WHERE !EMPTY(d.tipo) AND !EMPTY(CAST(substr(afecta,1,LEN(ALLTRIM(afecta))-10) as v(4))) 	
                            and d.numero!='rela'
                            and td.clasedoc in('FV','ND','DV','SI')
                            and d.fechar>=@FechaSincronizacion
                           ";
                // Bound to the same cutoff, so a referencing document older than LastDateSync is
                // not attached even if its source document is newer.
                cmd.Parameters.AddWithValue("FechaSincronizacion", LastDateSync);

                ResultDr = (VfpDataReader)(await cmd.ExecuteReaderAsync());
            }
            // Makes sure local warehouse '0' exists, because bodegaID and bodega2ID fall back to
            // '0' below and would otherwise point to a missing row.
            await this.UOW.DC.Database.ExecuteSqlRawAsync("insert into dbo.bodega(codigo, nombre) select '0','BODEGA PRINCIPAL' where not exists(select 1 from dbo.bodega where codigo = '0')");

            // Null only if no reader was obtained. Otherwise the join below runs.
            if (Result != null)
            {
                // Left join of source documents to the referencing documents on type and number. A
                // source with no referencing document gets docrela1 null. A source with several
                // appears once per referencing document, each with one docrela1. condipagoID is
                // fixed to "0001", and fechaven defaults to the current time when missing.
                return Result.Cast<IDataRecord>().GroupJoin(ResultDr.Cast<IDataRecord>(),
                     r => new { tipo = r.GetAs<string>("tipo"), numero = r.GetAs<string>("numero") },
                     dr => new { tipo = dr.GetAs<string>("td1"), numero = dr.GetAs<string>("numdoc1") },
                      (r, gDocRela0) => new { r, gDocRela0 }).
                      SelectMany(a => a.gDocRela0.DefaultIfEmpty(),
                     (a, gDocRela) => new documentoTrack()
                     {
                         tipo = a.r.GetAs<string>("tipo"),
                         numero = a.r.GetAs<string>("numero"),
                         docrela1 = gDocRela == null ? null : new documentoTrack()
                         {
                             tipo = gDocRela.GetAs<string>("tipo"),
                             numero = gDocRela.GetAs<string>("numero"),
                             fecha = gDocRela.GetAs<DateTime>("fecha"),
                             fechaven = gDocRela.GetAs<DateTime?>("fecha2", DateTime.Now),
                             fpagoID = gDocRela.GetAsString("fpagoID"),
                             plazo = gDocRela.GetAs<int?>("plazo"),
                             condipagoID = "0001",
                             anulado = gDocRela.GetAs<bool>("anulado"),
                             observac = gDocRela.GetAsString("observac"),
                             numexterno = gDocRela.GetAsString("numexterno"),
                             terceroID1 = gDocRela.GetAsString("terceroID1"),
                             vendedorID = gDocRela.GetAsString("vendedorID"),
                             cobradorID = gDocRela.GetAsString("cobradorID"),
                             vrtotal = gDocRela.GetAs<decimal>("vrtotal"),
                             vriva = gDocRela.TryGetAs<decimal>("vriva"),
                             vrretef = gDocRela.TryGetAs<decimal>("vrretef"),
                             vrretei = gDocRela.TryGetAs<decimal>("vrretei"),
                             vrreteic = gDocRela.TryGetAs<decimal>("vrreteic"),
                             vrfletes = gDocRela.TryGetAs<decimal>("vrfletes"),
                             vripocon = gDocRela.TryGetAs<decimal>("vripocon"),
                             pretefte = gDocRela.TryGetAs<decimal>("pretefte"),
                             preteiva = gDocRela.TryGetAs<decimal>("preteiva"),
                             preteica = gDocRela.TryGetAs<decimal>("preteica"),
                             vrsubtotal = gDocRela.TryGetAs<decimal>("vrsubtotal"),
                             vrexcento = gDocRela.TryGetAs<decimal>("vrexcento"),
                             vrgravado = gDocRela.TryGetAs<decimal>("vrgravado"),
                             vrdto = gDocRela.TryGetAs<decimal>("vrdto"),
                             vrbomberil = gDocRela.TryGetAs<decimal>("vrbomberil"),
                             bodegaID = gDocRela.GetAsString("bodegaID", "0"),
                             bodega2ID = gDocRela.GetAsString("bodega2ID", "0")
                         },
                         fecha = a.r.GetAs<System.DateTime>("fecha"),
                         fechaven = a.r.GetAs<DateTime?>("fecha2", DateTime.Now),
                         fpagoID = a.r.GetAsString("fpagoID"),
                         plazo = a.r.GetAs<int?>("plazo"),
                         condipagoID = "0001",
                         anulado = a.r.GetAs<bool>("anulado"),
                         observac = a.r.GetAsString("observac"),
                         numexterno = a.r.GetAsString("numexterno"),
                         terceroID1 = a.r.GetAsString("terceroID1"),
                         vendedorID = a.r.GetAsString("vendedorID"),
                         cobradorID = a.r.GetAsString("cobradorID"),
                         vrtotal = a.r.GetAs<decimal>("vrtotal"),
                         vriva = a.r.TryGetAs<decimal>("vriva"),
                         vrretef = a.r.TryGetAs<decimal>("vrretef"),
                         vrretei = a.r.TryGetAs<decimal>("vrretei"),
                         vrreteic = a.r.TryGetAs<decimal>("vrreteic"),
                         vrfletes = a.r.TryGetAs<decimal>("vrfletes"),
                         vripocon = a.r.TryGetAs<decimal>("vripocon"),
                         pretefte = a.r.TryGetAs<decimal>("pretefte"),
                         preteiva = a.r.TryGetAs<decimal>("preteiva"),
                         preteica = a.r.TryGetAs<decimal>("preteica"),
                         vrsubtotal = a.r.TryGetAs<decimal>("vrsubtotal"),
                         vrexcento = a.r.TryGetAs<decimal>("vrexcento"),
                         vrgravado = a.r.TryGetAs<decimal>("vrgravado"),
                         vrdto = a.r.TryGetAs<decimal>("vrdto"),
                         vrbomberil = a.r.TryGetAs<decimal>("vrbomberil"),
                         bodegaID = a.r.GetAsString("bodegaID", "0"),
                         bodega2ID = a.r.GetAsString("bodega2ID", "0")
                     }).ToList();

            }
            // Null is returned instead of an empty list when there is no main reader.
            return null;
        }
        #endregion

        #region POS SALDOS CXC a clientes
        /// <summary>
        /// OBTENER SALDOS CXC POS
        /// </summary>
        /// <param name="initial_synchronization"></param>
        /// <param name="last_sync_version"></param>
        /// <param name="LastDateSync"></param>
        /// <returns></returns>
        public async Task<List<pdasaldoscxcTrack>> GetPdasaldoscxc(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            // Reads receivable balances from sdocrela for the month and year of LastDateSync,
            // summed per document.
            VfpDataReader Result = null;
            using (VfpCommand cmd = ConnVFP.CreateCommand())
            {
                cmd.Connection = ConnVFP;

                // Only FV documents, rows with non-zero saldo and accounts starting with '1305'
                // are included. The outer GROUP BY sums saldo over rows that match in every other
                // column. The mes and ano columns come from today's date minus one month, not from
                // the parameters. Example: in the fourth month mes is '03'.
                cmd.CommandText = $@"
                        SELECT   action 
                                ,sincronizado  
                                ,codpda  
                                ,tipo   
                                ,numero  
                                ,docrelaID  
                                ,fechadoc  
                                ,fechaven  
                                ,cuentaID   
                                ,terceroID  
                                ,cuota  
                                ,SUM(saldo) as saldo 
                                ,plazo  
                                ,vrtotal   
                                ,vrsubtotal  
                                ,vriva   
                                ,numexterno  
                                ,vendedorID  
                                ,sucursalID  
                                ,empresaID  
                                ,areadatosID  
                                ,mes 
                                ,ano 
                         FROM (  
                                SELECT CAST('UPDATE' as v(20)) as action   
                                        ,CAST(.t. as l) as sincronizado     
                                        ,CAST('0' as v(4)) as codpda     
                                        ,CAST(alltrim(d.tipo) as v(4)) as tipo     
                                        ,CAST(alltrim(d.numero) as v(10)) as numero    
                                        ,CAST(s.docrela as v(14)) as docrelaID     
                                        ,cast(d.ano as v(4))+'-'+CAST(d.mes as v(2))+'-'+PADL(CAST(d.dia as v(2)),2,'0') fechadoc     
                                        ,CAST(d.fechaven as d) as fechaven     
                                        ,CAST(alltrim(codpuc) as v(15)) as cuentaID     
                                        ,CAST(alltrim(d.tercero1) as v(20)) as terceroID     
                                        ,CAST('0001' as v(4)) as cuota     
                                        ,CAST(s.saldo as n(15,2)) as saldo     
                                        ,CAST(d.plazo as i) as plazo     
                                        ,CAST(d.vrtotal  as n(15,2)) as vrtotal     
                                        ,CAST(d2.vrsubtotal as n(15,2)) as vrsubtotal     
                                        ,CAST(d2.vriva as n(15,2)) as vriva     
                                        ,CAST(alltrim(d.numexterno) as v(10)) as numexterno     
                                        ,CAST(alltrim(d.tercero2) as v(20)) as vendedorID     
                                        ,CAST(.NULL. as v(20)) as sucursalID      
                                        ,CAST(0 as i) as empresaID     
                                        ,CAST(0 as i) as areadatosID     
                                        ,PADl(ALLTRIM(STR(MONTH(DATE())-1)),2,'0') as mes  
                                        ,ALLTRIM(STR(year(DATE())))  as ano  
                                FROM sdocrela s INNER JOIN document d ON s.docrela=d.tipo+d.numero   
                                    inner join tipodoc td on td.codigo=d.tipo     
                                    LEFT OUTER JOIN itdoc2 d2 ON d2.tipo+d2.numero = d.tipo+d.numero     
                                Where td.clasedoc='FV'  
                                AND s.mes =@Mes
                                AND s.ano =@Anio
                                AND left(s.codpuc,4)='1305'
                                AND s.saldo<>0
                        )r GROUP BY 
                                 action  
                                 ,sincronizado  
                                 ,codpda  
                                ,tipo   
                                ,numero  
                                ,fechadoc  
                                ,docrelaID 
                                ,fechaven  
                                ,cuentaID   
                                ,terceroID  
                                ,cuota  
                                ,plazo  
                                ,vrtotal   
                                ,vrsubtotal  
                                ,vriva   
                                ,numexterno  
                                ,vendedorID  
                                ,sucursalID  
                                ,empresaID  
                                ,areadatosID 
                                ,mes 
                                ,ano
                                    ";

                // LastDateSync is required: .Value throws InvalidOperationException when it is
                // null. Month 3 becomes '03', which matches the zero-padded text month in
                // sdocrela.
                string Mes = LastDateSync.Value.Month.ToString().PadLeft(2, '0');
                string Anio = LastDateSync.Value.Year.ToString().Trim();
                // The parameters are added after CommandText is set and before execution. The year
                // is its plain four-digit text.
                cmd.Parameters.AddWithValue("Anio", Anio);
                cmd.Parameters.AddWithValue("Mes", Mes);
                Result = (VfpDataReader)(await cmd.ExecuteReaderAsync());
            }

            // Direct casts throw on NULL in plazo, vrsubtotal, vriva, vendedorID and the other
            // cast fields, for example a document with no itdoc2 row. fechaven defaults to the
            // current time.
            return Result.Cast<IDataRecord>().Select(r => new pdasaldoscxcTrack()
            {
                action = (string)r["action"],
                tipo = (string)r["tipo"],
                numero = (string)r["numero"],
                sincronizado = (bool)r["sincronizado"],
                codpda = (string)r["codpda"],
                fechadoc = r.GetAs<DateTime>("fechadoc"),
                fechaven = r.GetAs<DateTime>("fechaven",DateTime.Now),
                cuentaID = (string)r["cuentaID"],
                terceroID = (string)r["terceroID"],
                cuota = (string)r["cuota"],
                saldo = (decimal)r["saldo"],
                plazo = (int)r["plazo"],
                vrtotal = (decimal)r["vrtotal"],
                vrsubtotal = (decimal)r["vrsubtotal"],
                vriva = (decimal)r["vriva"],
                numexterno = r.GetAs<string>("numexterno"),
                sucursalID = r.GetAs<string>("sucursalID"),
                vendedorID = (string)r["vendedorID"],
                empresaID = (int)r["empresaID"],
                areadatosID = (int)r["areadatosID"],
            }).ToList();
        }
        #endregion

        #region POS SALDOS ARTICULOS A BODEGA
        /// <summary>
        /// OBTENER PDASINCROSALDOSART
        /// </summary>
        /// <param name="initial_synchronization"></param>
        /// <param name="last_sync_version"></param>
        /// <param name="LastDateSync"></param>
        /// <returns></returns>
        public async Task<List<pdasincrosaldosartTrack>> GetPdasincrosaldosart(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            // Sums positive stock quantities per article for the month and year of LastDateSync,
            // all under warehouse '0'.
            VfpDataReader Result = null;
            using (VfpCommand cmd = ConnVFP.CreateCommand())
            {
                cmd.Connection = ConnVFP;

                // Only sartrela rows with cantidad above zero are summed, and the inner join on
                // trimmed reference drops stock rows whose article no longer exists. One row is
                // produced per article reference.
                cmd.CommandText = $@"
                Select cast(LTrim(RTrim(referencia)) As v(15)) As articuloID,
                       sum(s.cantidad) as cantidad,
                       cast('0' as v(6)) as bodegaID
                From sartrela s inner Join articulo a on alltrim(a.referencia)=alltrim(s.artrela)
                Where s.cantidad > 0
                 AND s.mes =@Mes
                 AND s.ano =@Anio
                 GROUP BY
                     a.referencia
                                    ";

                // Same month and year derivation as GetPdasaldoscxc: a null LastDateSync throws,
                // and month 9 becomes '09'.
                string Mes = LastDateSync.Value.Month.ToString().PadLeft(2, '0');
                string Anio = LastDateSync.Value.Year.ToString().Trim();
                cmd.Parameters.AddWithValue("Anio", Anio);
                cmd.Parameters.AddWithValue("Mes", Mes);
                Result = (VfpDataReader)(await cmd.ExecuteReaderAsync());
            }

            // Each total becomes an INSERT action already marked as synchronised, with the fixed
            // codpda "0001" and the warehouse '0' from the query.
            return Result.Cast<IDataRecord>().Select(r => new pdasincrosaldosartTrack()
            {
                articuloID = (string)r["articuloID"],
                cantidad = (decimal)r["cantidad"],
                codpda = "0001",
                bodegaID = (string)r["bodegaID"],
                sincronizado = true,
                action = "INSERT",
            }).ToList();
        }
        #endregion

    }
}
