/*
 * Merges one table from a remote source into the local EF database. SynchronizeAsync reads the
 * stored version and date, downloads remote rows through the integration model and loads local
 * rows. It then passes each remote row to ProccesRow, which deletes, updates or queues an insert
 * using hooks that each table's subclass overrides. AfterMergeData inserts the queued rows and
 * saves, then the run records the new version and server time, saves again and detaches
 * everything. Failures are caught, traced and stored in SyncError with State set to Failed rather
 * than thrown.
 */
using Fennetix.Common.Core;
using Fennetix.Common.Synchronization;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.Core;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace ERP.Integration
{
    public abstract class Synchronizer<TLocal, TRemote> : SynchronizerEFBase
        where TLocal : class, new()
        where TRemote : class, new()
    {
        /// <summary>
        /// Because it is static in a generic class, this flag is shared by all instances with the
        /// same TLocal and TRemote pair, and each pair has its own copy.
        /// </summary>
        private static bool _DocsEliminadosLocal = false;
        public static bool EliminacionDocsRealizada { get => _DocsEliminadosLocal; set => _DocsEliminadosLocal = value; }

        public Synchronizer() : base(typeof(TLocal), typeof(TRemote))
        {
        }

        //Entidades nuevas que se agregan a la BD local
        protected List<TLocal> EntitiesToAdd = new List<TLocal>();
        //Esta se usa para guardar solo los modificados
        protected List<TLocal> EntitiesToUpdate = new List<TLocal>();

        protected List<TLocal> LocalEntities = null;
        /// <summary>
        /// Called once per instance, on the first run after the download; later runs skip it.
        /// </summary>
        protected abstract void SetupFieldsDontUpdate();

        public string[] SiempresyncCompleta
        {
            // Returns a new empty array on every read, so the check in SynchronizeAsync finds no
            // match and ChangesOnly is left as it was set.
            get { return new string[] { }; }
        }
        private bool _setupFieldsDontUpdateIsDone = false;
        public bool SetupFieldsDontUpdateIsDone { get { return _setupFieldsDontUpdateIsDone; } }

        protected virtual async Task DeleteAllBeforeSynchronizing(RepositoryEF<TLocal> localREPO)
        {
            await Task.Delay(0);
        }

        protected virtual async Task<bool> AfterMergeData(RepositoryEF<TLocal> localREPO)
        {
            //Los que están en EntitiesToAdd se supone que no están en la BD local
            localREPO.Add(EntitiesToAdd);

            // Rows queued in EntitiesToAdd are added here. Any tracked entities changed by
            // ProccesRow are in the same context, so this one SaveChangesAsync writes both before
            // the versionsincro row is touched.
            State = SyncState.Saving;
            await this.UOW.DC.SaveChangesAsync();

            return true;
        }

        protected virtual async Task<bool> AfterSynchronizeComplete(RepositoryEF<TLocal> localREPO)
        {
            await Task.Delay(0);
            return true;
        }

        protected virtual async Task<List<TRemote>> DownloadLocalAndRemoteData()
        {
            State = SyncState.Downloading;
            List<TRemote> remoteEntities = null;
            try
            {
                // The LocalEntities passed to the model here still holds the previous run's list,
                // or null on the first run, because local rows are loaded only after this
                // download.
                remoteEntities = await GetRemoteTable(IntegrationModel);
            }
            catch (Exception ex)
            {
                throw new Exception("Error cargando entidades remotas", ex);
            }

            try
            {
                LocalEntities = LoadLocalEntities(UOW, remoteEntities);
            }
            catch (Exception ex)
            {
                throw new Exception("Error cargando entidades locales en memoria", ex);
            }


            return remoteEntities;
        }


        /// <summary>
        /// Sincroniza de manera asincrona la tabla local con las entidades descargadas desde el origen remoto
        /// </summary>
        public override async Task SynchronizeAsync()
        {
            // Paired with FinishTracking in the finally block, so tracking ends on success and
            // failure alike.
            StartTracking();

            Log("\r\n[" + EntityName + "]");

            //Borrar la última excepción
            SyncError = null;

            //Al inicio nuevamente indicar como pendiente
            State = SyncState.Starting;

            Progress = 0;

            Trace.WriteLine("Sincronizando entidad " + EntityName);

            var localREPO = UOW.GetRepository<TLocal>();

            string detalleError = string.Empty;
            try
            {
                versionsincro localTableVersionSincro = await UOW.versionsincroRepo.GetAsync(vr => vr.tabla == EntityName);
                //Si la versión no ha sido asignada en la tabla local utilizar la versión 0 para descargar todo completo
                Last_Sync_Version = localTableVersionSincro == null ? 0 : localTableVersionSincro.numversion;
                //Última fecha y hora de sincronización. Si no hay le asigno la fecha mínima posible del sistema
                Last_Sync_Date = localTableVersionSincro == null ? Fennetix.Common.Core.FormatStrings.DateTimeFormats.DateFromMinimum : localTableVersionSincro.fechahora;

                State = SyncState.CheckingVersions;

                // Captured before downloading, so the date stored at the end marks the start of
                // this run. It comes from the model's clock, which by default is this machine's
                // local time.
                DateTime currentServerLastDateSync = IntegrationModel.GetServerDateTime();

                if (ChangesOnly && SiempresyncCompleta.Contains(LocalType.Name))
                {
                    // This change stays on the instance, so later runs of the same synchronizer
                    // also do full downloads.
                    ChangesOnly = false;
                }

                await DeleteAllBeforeSynchronizing(localREPO);

                EntitiesToAdd.Clear();

                List<TRemote> remoteEntities = await DownloadLocalAndRemoteData();

                Trace.WriteLine($"Entidades externas: {remoteEntities.Count}");

                if (!SetupFieldsDontUpdateIsDone)
                {
                    //Setear campos que no se quieren actualizar y que son importantes para que la integridad de los datos se de posteriormente por
                    //procesos automáticos de la sincronización
                    SetupFieldsDontUpdate();
                    _setupFieldsDontUpdateIsDone = true;
                }


                State = SyncState.Synchronizing;

                await Task.Delay(1000);

                int rowNum = 0;
                // Rows are processed one at a time on a thread-pool thread. The await keeps
                // SynchronizeAsync from continuing until every row is merged.
                await Task.Run(() =>
                {
                    foreach (TRemote entRemota in remoteEntities)
                    {
                        rowNum++;
                        ProccesRow(UOW, entRemota, localREPO);
                        // Progress is updated every IterationsToProgressStep rows. With 1000 rows
                        // and a step of 300, it reaches 30, 60 and 90 and stops short of 100. A
                        // step of zero makes the modulo throw DivideByZeroException, which ends
                        // the run as Failed.
                        if (rowNum % IterationsToProgressStep == 0)
                        {
                            Progress = Convert.ToInt32((double)rowNum / (double)remoteEntities.Count * 100);
                        }
                    }

                });


                // Task.Run unwraps the returned Task<bool>, so this await waits for
                // AfterMergeData, including its save, to finish.
                await Task.Run(() => { return AfterMergeData(localREPO); });

                Progress = 100;//El cálculo por pasos no siempre llega al final, por eso se completa al 100%

                // A table's first sync creates its versionsincro row; later syncs overwrite the
                // version and date in place.
                if (localTableVersionSincro == null)
                {
                    localTableVersionSincro = new versionsincro()
                    {
                        tabla = this.EntityName,
                        numversion = (int)this.currentServerVersion,
                        fechahora = currentServerLastDateSync
                    };
                    UOW.versionsincroRepo.Add(localTableVersionSincro);
                }
                else
                {
                    localTableVersionSincro.numversion = (int)this.currentServerVersion;
                    localTableVersionSincro.fechahora = currentServerLastDateSync;
                    UOW.versionsincroRepo.Update(localTableVersionSincro);
                }


                // With the base AfterMergeData, the entries it saved are already Unchanged. This
                // therefore counts only what is pending for the next save, such as the
                // versionsincro row.
                CountToSave = this.UOW.DC.ChangeTracker.Entries().Where(e => e.State == EntityState.Added || e.State == EntityState.Modified).Count();

                State = SyncState.Saving;

                // If this save fails, the rows already saved by AfterMergeData stay stored while
                // versionsincro keeps the old version. The next run then downloads from that old
                // version again.
                await UOW.SaveAsync();
                //Despues de guardar los cambios, limpiar la información de tracking
                foreach (var entry in UOW.DC.ChangeTracker.Entries().ToList())
                {
                    // Detaching every entry empties the context's tracker, so a later run on the
                    // same unit of work starts without this table's entities tracked. Objects in
                    // LocalEntities stay in memory but are no longer tracked.
                    entry.State = EntityState.Detached;
                }


                //Procesos locales al finalizar la sincronización
                await AfterSynchronizeComplete(localREPO);

                Trace.WriteLine("Sincronizacion de entidad: " + EntityName + " completada");

                int countFinal = await localREPO.CountAsync();
                CountFinal = countFinal;

                State = SyncState.Completed;


            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so callers learn of the failure from State and
                // SyncError. strTrace reports the State reached when the error occurred, because
                // State becomes Failed only afterwards.
                detalleError = GetMessageEntityError(ex);
                string strTrace = $"Error sin cronizando datos de tabla {EntityName} ------- ESTADO: {State.ToString()}" +
                    $"  ------->>>. Detalle de excepción: {detalleError} ";
                State = SyncState.Failed;

                SyncError = ex;

                Trace.WriteLine(strTrace);
            }
            finally
            {
                FinishTracking();
            }
        }

        #region Metodos personalizados abstractos para implementar el algoritmo parcilamente por cada sincronizador de tabla

        public void TEMPORAL_BORREMEEEE_VerificarSiNull(List<TRemote> colRemote, List<TLocal> colLocal)
        {
            if (colRemote != null)
            {
                foreach (TRemote entRemota in colRemote)
                {
                    bool b = string.IsNullOrWhiteSpace((entRemota as EntitiesTrack.codbarTrack).articuloID);
                }
            }

            if (colLocal != null)
            {
                foreach (TLocal entLocal in colLocal)
                {
                    bool b = (string.IsNullOrWhiteSpace((entLocal as codbar).articuloID));
                }
            }


        }

        protected virtual void ProccesRow(UnitOfWorkEF uow, TRemote remoteEntity, RepositoryEF<TLocal> localTable)
        {
            // The base ShouldDelete returns false and the base GetLocalEntity returns null.
            // Without overrides, every remote row becomes a new local entity in EntitiesToAdd.
            bool shouldDelete = ShouldDelete(remoteEntity);

            //El registro se debe eliminar
            if (shouldDelete)
            {
                // Looked up with porPK false on the delete path and true on the insert/update
                // path. A row marked for deletion that has no local match is skipped.
                TLocal entLocal = GetLocalEntity(remoteEntity, uow, false);

                if (!object.Equals(entLocal, null))
                {
                    localTable.Remove(entLocal);
                    return;
                }
            }
            else
            {
                TLocal entAux = null;

                entAux = GetLocalEntity(remoteEntity, uow, true);

                if (object.Equals(entAux, null))
                {
                    entAux = new TLocal();

                    // The true argument marks a new entity for CopyEntity. The entity is only
                    // queued, not added to the repository, until AfterMergeData runs.
                    CopyEntity(remoteEntity, entAux, true);
                    if (entAux != null)
                        EntitiesToAdd.Add(entAux);

                    ProcessEntityAdded(entAux, remoteEntity);

                }
                else
                {
                    CopyEntity(remoteEntity, entAux, false);
                    if (entAux != null)
                        EntitiesToUpdate.Add(entAux);

                    ProcessEntityModified(entAux, remoteEntity);
                }
            }
        }

        protected virtual TLocal GetLocalEntity(TRemote entRemota, UnitOfWorkEF uow, bool porPK)
        {
            return null;
        }

        protected virtual bool ShouldDelete(TRemote remoteEnt)
        {
            return false;
        }

        protected virtual void ProcessEntityAdded(TLocal localEntity, TRemote remoteEnt)
        {
        }

        protected virtual void ProcessEntityModified(TLocal localEntity, TRemote remoteEnt)
        {
        }

        /// <summary>
        /// Lo que se carga de la base de datos local
        /// </summary>
        /// <param name="uow"></param>
        /// <returns></returns>
        protected virtual List<TLocal> LoadLocalEntities(UnitOfWorkEF uow, List<TRemote> remoteEntities)
        {
            return null;
        }

        protected virtual Task<List<TLocal>> LoadLocalEntitiesAsync(UnitOfWorkEF uow, List<TRemote> remoteEntities)
        {
            return null;
        }

        #endregion

        #region Helpers, privados y protegidos

        protected async Task<List<TRemote>> GetRemoteTable(IntegrationModelBase integrationModel)
        {
            // The base IntegrationModelBase.GetRemoteTable throws NotSupportedException, so a
            // model used here must override it. A null Last_Sync_Date is sent as the framework's
            // minimum date.
            if (integrationModel == null)
            {
                throw new ArgumentNullException("integrationModel", "No hay un integrationModel definido para el sincronizador actual");
            }

            var list = await integrationModel.GetRemoteTable<TLocal, TRemote>(
                base.LocalType,
                this.LocalEntities,
                base.ChangesOnly,
                this.Last_Sync_Version,
                this.Last_Sync_Date ?? Fennetix.Common.Core.FormatStrings.DateTimeFormats.DateFromMinimum
                );

            return list;
        }

        private string GetMessageEntityError(Exception ex)
        {
            string strMensajesExcepMsj = string.Empty;
            strMensajesExcepMsj = ex.Message;

            // Walks the whole InnerException chain, joining messages with spaces. A download
            // failure gives "Error cargando entidades remotas" followed by the model's own
            // message.
            while (ex.InnerException != null)
            {
                //Concatenar si hay inner exception
                strMensajesExcepMsj = strMensajesExcepMsj + " " + ex.InnerException.Message;
                ex = ex.InnerException;
            }
            return strMensajesExcepMsj;
        }

        #endregion
    }
}
