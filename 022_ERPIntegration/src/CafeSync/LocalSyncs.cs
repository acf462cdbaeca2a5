/*
 * Two synchronizers on the generic Synchronizer base bring Cafe integration data into the local
 * grupo and listprecio tables. Both cast IntegrationModel to CafeIntegrationModel, so another
 * model type makes the cast throw. grupo_synchronizer replaces the whole sync with one raw SQL
 * batch over the tmpinventario table. listprecio_synchronizer instead overrides the base hooks
 * that load local matches, find the local twin of each remote record and decide deletions. After
 * the base run completes, it bulk-inserts price lists the model reports as missing.
 */
using Fennetix.Common.Synchronization;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.Cafe;
using ERP.Integration.EntitiesTrack;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WooCommerceNET.WooCommerce.v3;

namespace ERP.Integration.CafeSync
{

    /// <summary>
    /// Builds the grupo hierarchy from tmpinventario with set-based SQL rather than row-by-row
    /// entity updates.
    /// </summary>
    public class grupo_synchronizer : Synchronizer<grupo, ProductCategory>
    {

        public grupo_synchronizer()
        {
        }
        protected override void SetupFieldsDontUpdate()
        {
            // codigo is added to the base class's FieldsToNotUpdate list.
            FieldsToNotUpdate.Add("codigo");
        }

        /// <summary>
        /// Overrides the full synchronization, so no per-record base processing runs for grupo.
        /// </summary>
        public override async Task SynchronizeAsync()
        {
            try
            {
                CafeIntegrationModel im = (CafeIntegrationModel)IntegrationModel;

                // The fetched list is only tested for null below; the SQL then works on the
                // tmpinventario table directly.
                List<tmpInventarioTrack> GruposCafe = await im.GetTmpInventario(true, (int)currentServerVersion);

                List<grupo> listaGruposExistentes = await UOW.GrupoRepo.GetQuery().ToListAsync();

                if (GruposCafe != null)
                {
                    // Order matters: whitespace-only values become null first, so the "is not
                    // null" filters skip them, and an observacion of '0' is also nulled. Parents
                    // are inserted next, one per distinct grupoID, named max(nommarca). Children
                    // follow from descripcion, skipping any codigo already present, including
                    // parents just added. Links are set only where grupopadre is null, so existing
                    // links are kept. For example, a row with grupoID 'A', descripcion 'A1',
                    // nommarca 'Bebidas' and observacion 'Frias' yields grupo A 'Bebidas' and
                    // grupo A1 'Frias' with grupopadre A.
                    await UOW.DC.Database.ExecuteSqlRawAsync(@"

                                            update tmpinventario set grupoID =null where LTRIM(rtrim(grupoID))=''
                                            update tmpinventario set descripcion =null where LTRIM(rtrim(descripcion))=''
                                            update tmpinventario set nommarca =null where LTRIM(rtrim(nommarca))=''
                                            update tmpinventario set observacion =null where LTRIM(rtrim(observacion))=''
                                            update tmpinventario set observacion =null where LTRIM(rtrim(observacion))='0'
                                            update tmpinventario set descripcion =null where LTRIM(rtrim(descripcion))=''

                                            -- Crear los padres
                                            insert into grupo(codigo,nombre)
                                            select grupoID, 
		                                            max(nommarca) as nomgrupo
                                            from tmpinventario
                                            where grupoID is not null 
                                            and grupoID not in(select codigo from grupo)
                                            group by grupoID

                                            -- hijos que no existen como padres
                                            insert into grupo(codigo,nombre)
                                            select descripcion as grupoID, 
  	                                                max(cast(observacion as nvarchar(50))) as nombre
                                            from tmpinventario
                                            where descripcion is not null
                                            and descripcion not in (select codigo from grupo)
                                            group by descripcion

                                            -- Actualizar los padres de los hijos
                                            update dbo.grupo set grupopadre=i.grupoID
                                            From dbo.grupo gr
	                                            inner join dbo.tmpinventario i on i.descripcion = gr.codigo
                                            where grupopadre is null
                                            ");
                }
                // Reached also when the fetch returned null, in which case no SQL ran.
                State = SyncState.Completed;
            }
            catch (Exception ex)
            {
                // Stays empty when there is no inner exception, leaving that part of the log
                // message blank.
                string innerMessage = String.Empty;

                if (ex.InnerException != null)
                {
                    innerMessage = ex.InnerException.Message;
                }

                // State is logged before being set to Failed, so the log shows the state at the
                // moment of failure; the exception is not rethrown.
                Trace.Error($"Error sincronizando datos de tabla {EntityName} ------- ESTADO: {State.ToString()}  ------->>> {innerMessage}. Detalle de excepción: {ex.ToString()} ");
                State = SyncState.Failed;
            }
        }
    }

    public class listprecio_synchronizer : Synchronizer<listprecio, listprecioTrack>
    {

        public listprecio_synchronizer()
        {
        }
        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("codigo");
        }

        protected override List<listprecio> LoadLocalEntities(UnitOfWorkEF uow, List<listprecioTrack> remoteEntities)
        {
            // Loads only local rows whose codigo appears among the remote records; a codigo
            // repeated in the remote list returns its local row once per repeat.
            var remoteKeys = remoteEntities.Select(t => t.codigo).ToList();

            return uow.ListPrecioRepo.GetQuery()
                        .Join(
                            remoteKeys.AsQueryable(),
                            t => t.codigo,
                            key => key,
                            (t, key) => t
                        ).ToList();
        }


        protected override listprecio GetLocalEntity(listprecioTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            // Both branches yield codigo, so the lookup is by codigo whatever porPK is.
            string clave = porPK ? entRemota.codigo : entRemota.codigo;

            // Searches the in-memory LocalEntities list without querying, and returns null when no
            // local row matches.
            return LocalEntities.FirstOrDefault(t => t.codigo == clave);
        }

        protected override bool ShouldDelete(listprecioTrack ent)
        {
            // A remote record with a null or empty codigo is treated as a deletion.
            return string.IsNullOrEmpty(ent.codigo);
        }

        protected override async Task<bool> AfterSynchronizeComplete(RepositoryEF<listprecio> localREPO)
        {
            //SOLUCION provisiona l para insertar los precios existentes en el terminal
            //mientras se valida como resolver el caso de eliminados , editados y nuevos en
            //el sincronizador porque ningun flag representa un campo editado

            List<listprecioTrack> listpreciosNoExistentesEnBD = await ((CafeIntegrationModel)IntegrationModel).GetListpreciosNoExistentes(true, Last_Sync_Version);
            // All existing price lists are loaded so each candidate can be checked against the
            // database.
            List<listprecio> listprecios = await UOW.ListPrecioRepo.GetQuery().ToListAsync();
            List<listprecio> listprecioList = new List<listprecio>();

            await UOW.DC.tarete.ToListAsync();
            foreach (listprecioTrack lpre in listpreciosNoExistentesEnBD)
            {
                
                listprecio listpre = new listprecio();
                listpre.codigo =lpre.codigo;
                listpre.nombre =lpre.nombre; 
                

                // Only candidates whose codigo is not already stored are queued.
                if (listprecios.Find(f => f.codigo == lpre.codigo) == null)
                {
                    listprecioList.Add(listpre);
                }
            }

            // The batch insert is skipped when nothing is new.
            if (listprecioList.Count > 0)
            {
                await UOW.ListPrecioRepo.BatchInsertAsync(listprecioList);
            }

            // Returns true on every path that does not throw.
            return true;

        }
    }


}
