/*
 * Replaces the local service orders and their item and repair-item lines with the remote copy in
 * one pass, then stores the sync version and time for this table. SynchronizeAsync reads the
 * stored sync marker, downloads the remote table, and deletes local orders: only the ones matching
 * the remote batch on a changes-only run, or every order with its details otherwise. It then maps
 * each remote record to a new entity and saves everything, marker included, through the shared
 * unit of work in one SaveAsync. LoadLocalEntitiesAsync and GetLocalEntity key on idexterno, and
 * ShouldDelete never flags a record.
 */
using Fennetix.Common.Synchronization;
using ERP.DAL;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Exceptions;

using ERP.Integration.EntitiesTrack;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using AutoMapper;

namespace ERP.Integration
{
    public class gspedidoservicio_synchronizer : Synchronizer <ERP.Entities.gspedidoservicio, gspedidoservicioTrack>
    {

        public gspedidoservicio_synchronizer(): base() { }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
        }


        /// <summary>
        /// Never throws: any failure is written to the debug output and ends in SyncState.Failed,
        /// and FinishTracking runs in every case, so callers must check State rather than catch
        /// exceptions.
        /// </summary>
        public async override Task SynchronizeAsync()
        {
            base.StartTracking();
            State = SyncState.Synchronizing;
            var gsPedidoServicioREPO = UOW.gspedidoservicioRepo;

            try
            {
                var localTableVersionSincro = UOW.versionsincroRepo.GetQuery().Where(vr => vr.tabla == EntityName).FirstOrDefault();

                // With no stored marker the table counts as never synced, with version 0 and a 1
                // January 1900 date.
                Last_Sync_Version = (localTableVersionSincro == null) ? 0: localTableVersionSincro.numversion;
                Last_Sync_Date = (localTableVersionSincro == null) ? new DateTime(1900, 01, 01) : localTableVersionSincro.fechahora;

                State = SyncState.Downloading;
                // Captured before the download starts and saved as the marker time once the data
                // is stored.
                DateTime currentServerLastDateSync = DateTime.UtcNow;
                // Tables listed in SiempresyncCompleta always take the full-delete path below,
                // even when a changes-only run was requested; the flag is cleared on this
                // instance.
                if (ChangesOnly && SiempresyncCompleta.Contains(LocalType.Name))
                {
                    ChangesOnly = false;
                }

                State = SyncState.DeletingAll;

                List<gspedidoservicioTrack> remoteEntities =  null;
                try
                {
                    // A download failure is rewrapped and reaches the outer handler before
                    // anything local has been deleted, so the local tables stay as they were.
                    remoteEntities = await GetRemoteTable(IntegrationModel);
                }
                catch (Exception e) { 
                   throw new Exception("Error cargando entidades remotas", e);
                }

                try
                {
                    // Changes-only: only local orders whose idexterno matches a remote record are
                    // loaded with their lines and removed; all other local orders stay.
                    if (ChangesOnly) {
                        LocalEntities = await LoadLocalEntitiesAsync(UOW, remoteEntities);
                        CountToDelete = LocalEntities.Count;
                        State = SyncState.Synchronizing;

                        foreach (var item in LocalEntities.ToList())
                        {

                            // The loops run over snapshot copies of the child collections, so
                            // removing lines cannot disturb the enumeration; both kinds of line
                            // are removed before their order.
                            foreach (var subitem in item.gsitpedidoservicios.ToList())
                            {
                                UOW.gsitpedidoservicioRepo.Remove(subitem);
                            }
                            foreach (var subitem in item.gsitreparapedidoservicios.ToList())
                            {
                                UOW.gsitreparapedidoservicioRepo.Remove(subitem);
                            }

                            gsPedidoServicioREPO.Remove(item);

                        }
                    }
                    else {
                        // Por cada pedidoservicio primero borramos todos los items ( artículos ) y los items de las herramientas. 
                        await UOW.gspedidoservicioRepo.DeleteAllServiceOrderWithDetails();
                    }

                }
                catch (Exception e)
                {
                    throw new Exception("Error cargando entidades locales en memoria", e);
                }

                 
                State = SyncState.Synchronizing;
                int i = 0;

                // Remote orders carry their item lines in gsitpedidoserviciosTrack; the explicit
                // member map routes them into gsitpedidoservicios, and each line goes through the
                // child map.
                var configuration = new MapperConfiguration(cfg => {
                    cfg.CreateMap<gspedidoservicioTrack, gspedidoservicio>()
                    .ForMember(dest => dest.gsitpedidoservicios, b => b.MapFrom(src => src.gsitpedidoserviciosTrack));

                    cfg.CreateMap<gsitpedidoservicioTrack, gsitpedidoservicio>();
                });

                // EntitiesToAdd is instance state; clearing it keeps entities from an earlier run
                // from being added again.
                EntitiesToAdd.Clear();

                foreach (var entRemota in remoteEntities.ToList())
                {
                   i++;
 
                   // Every remote order becomes a new entity and nothing is matched against local
                   // rows here, which is why the old rows were removed first.
                   gspedidoservicio ent = configuration.CreateMapper().Map<gspedidoservicio>(entRemota);

                   // The unbraced if below governs only the Progress assignment: with
                   // IterationsToProgressStep 50 and 200 remote orders, progress is set at i = 50,
                   // 100, 150 and 200 to 25, 50, 75 and 100.
                   EntitiesToAdd.Add(ent);

                   // IMPORTANT: progress indicator SLOWS DOWN speed. So, it should be used just when required
                   if (i % IterationsToProgressStep == 0)
                                  
                   Progress =  Convert.ToInt32(((double)i / remoteEntities.Count) * 100.0);
                 }


                 // All new orders are handed to the repository in one batch.
                 gsPedidoServicioREPO.Add(EntitiesToAdd);
                 Progress = 100;

                // Update versionsincro 
                versionsincro versionSincro = (localTableVersionSincro == null) ? null : localTableVersionSincro;

                // Upserts the marker for this table: a new versionsincro row on the first sync,
                // otherwise the loaded row is changed in place.
                if (versionSincro == null)
                {
                    versionSincro = new versionsincro()
                    {
                        tabla = EntityName,
                        numversion = (int)currentServerVersion,
                        fechahora = currentServerLastDateSync

                    };
                    UOW.versionsincroRepo.Add(versionSincro);
                }
                else
                {
                    localTableVersionSincro.numversion = (int)currentServerVersion;
                    localTableVersionSincro.fechahora = currentServerLastDateSync;

                    UOW.versionsincroRepo.Update(localTableVersionSincro);
                }



                // Counted before SaveAsync, while new rows are still in the Added state; after the
                // save they no longer are.
                CountToSave = UOW.DC.ChangeTracker.Entries().Where(e => e.State == EntityState.Added).Count();
                State = SyncState.Saving;

                await UOW.SaveAsync();

                // solo configuramos el Estado a unchaged no destachamos las entidades del contexto.
                // porquie al final de la operación destachamos todas con el método Dispose
                foreach (var entry in UOW.DC.ChangeTracker.Entries())
                {
                    entry.State = EntityState.Unchanged;
                }

                // Read back after the save, so it reflects the stored table rather than the number
                // of records mapped.
                int countFinal = await gsPedidoServicioREPO.CountAsync();
                CountFinal = countFinal;
                State = SyncState.Completed;

             

            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(string.Format("Error sincronizando datos de tabla {0} ------- ESTADO: {1}  ------->>> {2}", EntityName, State.ToString(), ex.ToString()));
                State = SyncState.Failed;
            }
            finally {
                base.FinishTracking();
            }
      }



        protected override async Task<List<gspedidoservicio>> LoadLocalEntitiesAsync(UnitOfWorkEF uow, List<gspedidoservicioTrack> remoteEntities)
        {
            // A remote order with no idexterno contributes key 0.
            List<long> listKeys = remoteEntities.Select(t => t.idexterno.GetValueOrDefault(0)).ToList();
            return await uow.gspedidoservicioRepo.GetAllWithDetailsAsync(listKeys);
        }


        protected override gspedidoservicio GetLocalEntity(gspedidoservicioTrack entRemota, UnitOfWorkEF UoW,  bool porPK)
        {
            // Both branches use idexterno, so porPK has no effect; the search runs over the
            // LocalEntities list loaded earlier, not the database, and returns null when nothing
            // matches.
            var clave = porPK ? entRemota.idexterno : entRemota.idexterno;
            return LocalEntities.FirstOrDefault(t => t.idexterno == clave);
        }

        protected override bool ShouldDelete(gspedidoservicioTrack ent)
        {
            // No remote order is ever flagged for deletion.
            return false;
        }

    }
}
