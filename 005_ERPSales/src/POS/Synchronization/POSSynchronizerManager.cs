/*
 * Synchronizes POS data from a remote database into the local one by plugging table-specific
 * synchronizers into the shared integration manager base. The constructor stores the POS
 * integration model, and OtherAssignations hands it to each synchronizer. Before a run, the
 * presence of any versionsincro row decides whether remote change detection is on. When it is on,
 * GetNotificationRemoteChangeTables sends one UNION ALL query to the remote context, comparing
 * each tracked table's stored timestamp with its insert, update and delete dates. After tracking
 * ends with no failed records, FinishTracking writes the sync date back into versionsincro under
 * the LastSuccessfulPOSSyncDate key, which the change query leaves out.
 */
using ERP.Integration;
using ERP.Core;
using ERP.Entities.Results.SQL;
using System.Data;
using ERP.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;

namespace ERP.Sales.POS.Synchronization
{
    public class POSSynchronizerManager : ERP.Integration.Core.IntegrationSynchronizationManagerBase
    {

        /// <summary>
        /// A null model throws ArgumentNullException with the parameter name POSIntegrationModel;
        /// otherwise it becomes the manager's IntegrationModel.
        /// </summary>
        public POSSynchronizerManager(DAL.Repositories.UnitOfWorkEF uow, POSIntegrationModel posIntegrationModel) : base(uow)
        {
            if (posIntegrationModel == null)
            {
                throw new ArgumentNullException("POSIntegrationModel");
            }

            _IntegrationModel = posIntegrationModel;

        }

        /// <summary>
        /// The cast requires every synchronizer to derive from SynchronizerEFBase; any other type
        /// raises InvalidCastException here.
        /// </summary>
        protected override void OtherAssignations(Fennetix.Common.Synchronization.SynchronizerBase s)
        {

            ((ERP.Integration.Core.SynchronizerEFBase)s).IntegrationModel = this.IntegrationModel;

        }

        /// <summary>
        /// Always reports version 0, wrapped in a task so it fits the asynchronous override.
        /// </summary>
        protected override Task<int> GetVersionSyncActual()
        {
            return Task.Run(() =>
            {
                return 0;
            });
        }

        protected override async Task<bool> ValidationsBeforeSynchronizing()
        {
            // Every row counts, including the LastSuccessfulPOSSyncDate marker row, so the flag is
            // on even when that marker is the only row.
            var rvct = await UOWBase.versionsincroRepo.GetQuery().CountAsync();
            EnableNotificationRemoteChangeTables = rvct > 0;

            // The check never stops the run; its only effect is setting the flag.
            return true;
        }

        protected override async Task<List<Fennetix.Common.Synchronization.SynchronizerBase>> FilterDefinitiveSyncs(List<Fennetix.Common.Synchronization.SynchronizerBase> definitiveSyncs, bool changeInvertFilter = false)
        {

            // The caller's changeInvertFilter value is ignored, and the base filter always runs
            // with inversion on.
            return await  base.FilterDefinitiveSyncs(definitiveSyncs, true);
            
        }

        public override async Task<List<string>> GetNotificationRemoteChangeTables()
        {

            // Stays empty when change notification is disabled.
            List<string> result = new List<string>();

            if (EnableNotificationRemoteChangeTables)
            {
                // One entry per tracked table with its last recorded sync time; the marker row for
                // the last successful POS sync is excluded.
                var rversionsincro = UOWBase.versionsincroRepo.GetQuery().Where(t=>t.tabla != LastSuccessfulPOSSyncDateName).Select(t => new {t.tabla, t.fechahora}).ToList();

                // Obtener multiples resultados en 1 solo Query.
                StringBuilder sbQuery = new System.Text.StringBuilder();
                List<object> parameters = new List<object>();
                // ai numbers the parameters, so the N-th table compares against @pN, which binds
                // to parameters[N].
                int ai = 0;
                string parameterString = "";
                
                List<ERP.Entities.Results.SQL.ChangeTrackingTableName> result_ctt = new List<ERP.Entities.Results.SQL.ChangeTrackingTableName>();

                foreach (var item in rversionsincro)
                {
                    // Preparo parametros.
                    parameterString = $"@p{ai}";
                    // The value is added in the same pass that builds the SQL using @p{ai}, which
                    // keeps the positional parameters in step with the placeholders.
                    parameters.Add(item.fechahora);

                    // Doubling single quotes keeps the name inside the SQL string literal, and
                    // doubling closing brackets keeps it inside the bracketed identifier.
                    string tableLiteral = item.tabla?.Replace("'", "''");
                    string tableIdentifier = "[" + item.tabla?.Replace("]", "]]") + "]";

                    // Preparo Query
                    string strDb = "dbo";
                    // permiso is read from the lic schema; the other branches that use strDb read
                    // from dbo.
                    if (item.tabla == "permiso")
                    {
                        strDb = "lic";
                    }
                    // These tables skip the fcreo check. tergrupo, ctasingredev,
                    // grupoctasfideprograma and artcostoarticulo test only fupdate, and
                    // artgrupoctasvigencia tests only fechacreacion.
                    if (item.tabla == "tergrupo")
                    {
                        sbQuery.AppendLine($" SELECT DISTINCT '{tableLiteral}' as tablename FROM {strDb}.{tableIdentifier} WHERE (fupdate>={parameterString})");
                    }
                    else if (item.tabla == "artgrupoctasvigencia")
                    {
                        sbQuery.AppendLine($" SELECT DISTINCT '{tableLiteral}' as tablename FROM {strDb}.{tableIdentifier} WHERE (fechacreacion>={parameterString})");
                    }
                    else if (item.tabla == "ctasingredev")
                    {
                        sbQuery.AppendLine($" SELECT DISTINCT '{tableLiteral}' as tablename FROM {strDb}.{tableIdentifier} WHERE (fupdate>={parameterString})");
                    }
                    else if (item.tabla == "grupoctasfideprograma")
                    {
                        sbQuery.AppendLine($" SELECT DISTINCT '{tableLiteral}' as tablename FROM {strDb}.{tableIdentifier} WHERE (fupdate>={parameterString})");
                    }
                    else if (item.tabla == "articulobase")
                    {
                        // articulobase counts as changed when a joined articulo row was created or
                        // updated at or after the stored time, not by its own columns.
                        sbQuery.AppendLine($" SELECT DISTINCT '{tableLiteral}' as tablename FROM dbo.articulobase INNER JOIN articulo art ON articulobase.id = art.articulobaseID \r\n" +
                                            $"\t\t\t\t\t\t\t\t\t\t\t\t\t\tWHERE (art.fcreo>={parameterString} OR art.fupdate>={parameterString})");
                    }
                    else if (item.tabla == "codbar")
                    {
                        // codbar and presentacion also count as changed when their parent articulo
                        // was updated while active (inactivo = 0).
                        sbQuery.AppendLine($" SELECT DISTINCT '{tableLiteral}' as tablename FROM dbo.codbar INNER JOIN dbo.articulo art ON codbar.articuloID = art.codigo\r\n" +
                                            $"                                                        WHERE (codbar.fcreo>={parameterString} OR codbar.fupdate>={parameterString} OR (art.fupdate>={parameterString} AND art.inactivo=0) ) ");
                    }
                    else if (item.tabla == "presentacion")
                    {
                        sbQuery.AppendLine($" SELECT DISTINCT '{tableLiteral}' as tablename FROM dbo.presentacion INNER JOIN dbo.articulo art ON presentacion.articuloID = art.codigo\r\n" +
                                            $"                                                        WHERE (presentacion.fcreo>={parameterString} OR presentacion.fupdate>={parameterString} OR (art.fupdate>={parameterString} AND art.inactivo=0) ) ");
                    }
                    else if (item.tabla == "artcostoarticulo")
                    {
                        sbQuery.AppendLine($" SELECT DISTINCT '{tableLiteral}' as tablename FROM {strDb}.{tableIdentifier} WHERE (fupdate>={parameterString})");
                    }
                    else if (item.tabla == "tercerobase")
                    {
                        // tercerobase, like articulobase, is judged by the creation and update
                        // dates of its joined tercero rows.
                        sbQuery.AppendLine($" SELECT DISTINCT '{tableLiteral}' as tablename FROM dbo.tercerobase INNER JOIN tercero ter ON tercerobase.id = ter.tercerobaseID \r\n" +
                                            $"\t\t\t\t\t\t\t\t\t\t\t\t\t\tWHERE (ter.fcreo>={parameterString} OR ter.fupdate>={parameterString})");
                    }
                    else if (item.tabla == "cliente")
                    {
                        sbQuery.AppendLine($" SELECT DISTINCT '{tableLiteral}' as tablename FROM dbo.cliente cli\r\n" +
                                            $"\t\t\t\t\t\t\t\t\t\t\t\t\t\tWHERE (cli.fupdate>={parameterString})");
                    }
                    else
                    {
                        // Default rule: any row created or updated at or after the stored
                        // timestamp marks the table.
                        sbQuery.AppendLine($" SELECT DISTINCT '{tableLiteral}' as tablename FROM {strDb}.{tableIdentifier} WHERE (fcreo>={parameterString} OR fupdate>={parameterString}) ");
                    }
                    // Each table also reports deletions logged in __trackentitiesdeleted at or
                    // after the same timestamp, reusing that table's parameter.
                    sbQuery.AppendLine(" UNION ALL ");
                    // Eliminados
                    sbQuery.AppendLine($" SELECT DISTINCT '{tableLiteral}' as tablename FROM dbo.__trackentitiesdeleted WHERE tablename = '{tableLiteral}' AND (eventdatetime>={parameterString})");

                    ai++;

                    // UNION ALL goes between tables but not after the last one. Example: tracked
                    // tables A and B give A-changes UNION ALL A-deletes UNION ALL B-changes UNION
                    // ALL B-deletes, bound to @p0 and @p1.
                    if (rversionsincro.IndexOf(item) != rversionsincro.Count() - 1)
                    {
                        sbQuery.AppendLine(" UNION ALL ");
                    }


                }
                // Resultados de las tablas que actualmente se han modificado en el remoto
                result_ctt = await ((POSIntegrationModel)IntegrationModel).RemoteUoW.DC.Set<ChangeTrackingTableName>().FromSqlRaw(sbQuery.ToString(), parameters.ToArray()).ToListAsync();

                // Permite agregar a la lista de sincronización, las tablas que se han perdido por el cambio del tiempo.
                // ya que solo se esta filtrando por su fecha hora.
                // Por ejemplo, se jebo algunos registros o la compu de la punta estuvo mucho tiempo apagada.
                foreach(var item in rversionsincro)
                {

                    // A tracked table is added to result only when the remote query returned no
                    // row naming it. Example: tracked A and B with only A returned yields [B].
                    if (!result_ctt.Any(t=>t.tablename == item.tabla))
                    {
                        result.Add(item.tabla);
                    }

                }

                foreach (var item in result_ctt)
                {

                    if (result.Any(tableName => item.tablename == tableName))
                    {
                        result.Remove(item.tablename);
                    }

                }


            }
            

            return result;

        }

        /// <summary>
        /// Synchronizers are appended in this sequence; for example, articulobase comes before
        /// articulo and tercerobase before tercero.
        /// </summary>
        protected override void InitializeSynchronizers()
        {

            Synchronizers.Add(new empresa_synchronizer());
            Synchronizers.Add(new areadatos_synchronizer());
            Synchronizers.Add(new paramconfig_synchronizer());
            Synchronizers.Add(new periodos_synchronizer());
            Synchronizers.Add(new permisoapp_synchronizer());
            Synchronizers.Add(new permiso_synchronizer());
            Synchronizers.Add(new usuario_synchronizer());
            Synchronizers.Add(new ctas_synchronizer());
            Synchronizers.Add(new grupoctas_synchronizer());
            Synchronizers.Add(new artgrupoctasvigencia_synchronizer());
            Synchronizers.Add(new grupoctasfideprograma_synchronizer());
            Synchronizers.Add(new ctasingredev_synchronizer());
            Synchronizers.Add(new cuenta_synchronizer());
            Synchronizers.Add(new concepto_synchronizer());
            Synchronizers.Add(new marca_synchronizer());
            Synchronizers.Add(new linea_synchronizer());
            Synchronizers.Add(new grupo_synchronizer());
            Synchronizers.Add(new grupoImpto_synchronizer());
            Synchronizers.Add(new grupoImptodetalle_synchronizer());
            Synchronizers.Add(new articulobase_synchronizer());
            // The articulo and tercero synchronizers receive CRUD helpers built on this manager's
            // unit-of-work context.
            Synchronizers.Add(new articulo_synchronizer(new ProductCRUDHelper(UOWBase.DC)));
            Synchronizers.Add(new artkit_synchronizer());
            Synchronizers.Add(new codbar_synchronizer());
            Synchronizers.Add(new presentacion_synchronizer());
            Synchronizers.Add(new artcostoarticulo_synchronizer());
            Synchronizers.Add(new listprecio_synchronizer());
            Synchronizers.Add(new precio_synchronizer());
            Synchronizers.Add(new grupopromo_synchronizer());
            Synchronizers.Add(new promocion_synchronizer());
            Synchronizers.Add(new artspromo_synchronizer());
            Synchronizers.Add(new condicionpromo_synchronizer());
            Synchronizers.Add(new limitepromo_synchronizer());
            Synchronizers.Add(new bodega_synchronizer());
            Synchronizers.Add(new ccosto_synchronizer());
            Synchronizers.Add(new dpto_synchronizer());
            Synchronizers.Add(new ciudad_synchronizer());
            Synchronizers.Add(new tercerobase_synchronizer());
            Synchronizers.Add(new tercero_synchronizer(new ThirdCRUDHelper(UOWBase.DC)));
            Synchronizers.Add(new cliente_synchronizer());
            Synchronizers.Add(new grupoter_synchronizer());
            Synchronizers.Add(new tergrupo_synchronizer());
            Synchronizers.Add(new fpago_synchronizer());
            Synchronizers.Add(new condipago_synchronizer());
            Synchronizers.Add(new tarete_synchronizer());
            Synchronizers.Add(new tariva_synchronizer());
            Synchronizers.Add(new tarica_synchronizer());
            Synchronizers.Add(new tarbomb_synchronizer());
            Synchronizers.Add(new tipodoc_synchronizer());
            Synchronizers.Add(new tipodocgrupo_synchronizer());

        }


        protected override void FinishTracking(List<Fennetix.Common.Synchronization.SynchronizerBase> targetSyncs, int realNumberOfAttempts)
        {

            // The base call runs first, and the date is stamped only when SyncRecordFailedMessages
            // is empty afterwards.
            base.FinishTracking(targetSyncs, realNumberOfAttempts);

            if (!SyncRecordFailedMessages.Any())
            {

                int ri = 0;
                // Upserts the marker row with @p0 as SyncRecordDate, @p1 as the company id ri (0)
                // and @p2 as the marker name. The existence check matches on tabla alone, while
                // the UPDATE also requires empresaID = 0. The INSERT writes the name as literal
                // text, so it equals @p2 only while LastSuccessfulPOSSyncDateName keeps its value.
                UOWBase.ExecuteSqlRawAsync(@"IF NOT EXISTS(SELECT 1 FROM versionsincro WHERE tabla=@p2)
                                                BEGIN
	                                                INSERT INTO dbo.versionsincro(tabla,numversion,fechahora,empresaID)
	                                                VALUES('LastSuccessfulPOSSyncDate',0,@p0,@p1)
                                                END
                                                ELSE
	                                                UPDATE dbo.versionsincro SET fechahora=@p0 WHERE tabla=@p2 and empresaID=@p1", SyncRecordDate, ri, LastSuccessfulPOSSyncDateName);

            }
            
        }

        /// <summary>
        /// Key of the versionsincro row that holds the last successful POS sync time; change
        /// detection skips it and FinishTracking upserts it.
        /// </summary>
        public static string LastSuccessfulPOSSyncDateName = "LastSuccessfulPOSSyncDate";

    }

}
