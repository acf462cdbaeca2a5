/*
 * Pulls accounts changed in Cafe since Last_Sync_Version and upserts them into the local account
 * table, keyed by codigo. All local accounts are loaded into memory once, and each remote record
 * is matched against that list. New accounts are added to the repository, while matched ones are
 * edited in place. Every change is then written in a single bulk save after the loop. State ends
 * as Completed, or as Failed after the error is logged through Trace.
 */
using Fennetix.Common.Synchronization;
using ERP.DAL;
using ERP.Entities;
using ERP.Integration.Cafe;
using ERP.Integration.EntitiesTrack;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace ERP.Integration.CafeSync
{
    public class cuenta_synchronizer : Synchronizer<ERP.Entities.artatributo, ERP.Integration.EntitiesTrack.artatributoTrack>
    {
        public cuenta_synchronizer() : base()
        {
        }

        protected override void SetupFieldsDontUpdate()
        {
            // codigo is the key that SynchronizeAsync matches on, so it goes in FieldsToNotUpdate;
            // the two fields below go only in FieldsToNotInsert.
            FieldsToNotUpdate.Add("codigo");

            // Evitamos meter el campo codigopadre al insert según mapeo:
            FieldsToNotInsert.Add("codigopadre");
            FieldsToNotInsert.Add("tiposaldo");
        }

        public override async Task SynchronizeAsync()
        {
            try
            {
                CafeIntegrationModel IntegraCafe = (CafeIntegrationModel)IntegrationModel;

                // Loaded once; the Find call further down scans this list for each remote record,
                // so the work grows with local count times remote count.
                var CuentasLocales = UOW.CuentaRepo.GetQuery().ToList();
                var nuevascuentas = new System.Collections.Generic.List<cuenta>();

                // Requests the Cafe accounts changed since Last_Sync_Version, passing true and
                // null as the other two arguments.
                var CuentasDeCafe = await IntegraCafe.GetCuenta(true, Last_Sync_Version, null);
                foreach (EntitiesTrack.cuentaTrack ct in CuentasDeCafe)
                {
                    cuenta c = new cuenta();

                    //Si aquí se crean más propiedades de tracking, AM dará error. O crear nuevamente propiedades adicionales si queremos que se sincronice.
                    //Por tal razón se asignan una por una.

                    c.codigo = ct.codigo;
                    c.nombre = ct.nombre;
                    c.nat = ct.nat;
                    c.reqter = ct.reqter;
                    c.reqteracum = ct.reqteracum;
                    c.reqcco = ct.reqcco;
                    c.reqccoacum = ct.reqccoacum;
                    c.reqdoc = ct.reqdoc;
                    c.reqdocacum = ct.reqdocacum;
                    c.reqart = ct.reqart;
                    c.reqartacum = ct.reqartacum;
                    c.inactivo = ct.inactivo;

                    // Cafe does not supply tienemenor for new accounts, and local rows need
                    // empresaID 0. Updates apply the same values.
                    c.tienemenor = false; //Valor manual dado que no viene
                    c.empresaID = 0; //Necesario en local

                    // Matches on codigo alone; if several local rows shared a codigo, Find would
                    // return the first of them.
                    cuenta localCuenta = CuentasLocales.Find(f => f.codigo == ct.codigo);

                    // Only new accounts take the freshly built object; for an existing row, c is
                    // used just as the source of tienemenor and empresaID.
                    if (localCuenta == null)
                    {
                        //No existe en local, se inserta.
                        UOW.CuentaRepo.Add(c);
                    }
                    else
                    {
                        // Fields are copied one by one onto the tracked row; codigo already
                        // matches, and codigopadre and tiposaldo are not touched.
                        localCuenta.nombre = ct.nombre;
                        localCuenta.nat = ct.nat;
                        localCuenta.reqter = ct.reqter;
                        localCuenta.reqteracum = ct.reqteracum;
                        localCuenta.reqcco = ct.reqcco;
                        localCuenta.reqccoacum = ct.reqccoacum;
                        localCuenta.reqdoc = ct.reqdoc;
                        localCuenta.reqdocacum = ct.reqdocacum;
                        localCuenta.reqart = ct.reqart;
                        localCuenta.reqartacum = ct.reqartacum;
                        localCuenta.inactivo = ct.inactivo;
                        localCuenta.tienemenor = c.tienemenor;
                        localCuenta.empresaID = c.empresaID;
                    }
                }

                // Adds and edits are written only after the whole loop, so an exception on any
                // record means none of this run's changes are saved.
                await UOW.CuentaRepo.BulkSaveChangesAsync(false);

                State = SyncState.Completed;
            }           
            catch (Exception err)
            {
                // err_msg stays empty when there is no inner exception, but the full
                // err.ToString() is still part of the logged message.
                string err_msg = String.Empty;
                if (err.InnerException != null)
                    err_msg = err.InnerException.Message;

                string MensajeError = $"Error sincronizando datos de tabla {EntityName} ------- ESTADO: {State.ToString()}  ------->>> {err_msg}. Detalle de excepción: {err.ToString()} ";
                Trace.Error(MensajeError);

                // Failed is set only after the message has been built, so the logged ESTADO shows
                // the state from before the failure.
                State = SyncState.Failed;
            }
        }
    }
}
