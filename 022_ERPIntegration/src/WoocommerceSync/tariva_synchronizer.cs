/*
 * Imports WooCommerce tax rates into the local tariva table through the unit of work UOW and
 * records the outcome in State. Both sides are loaded into memory and matched by comparing the
 * remote id, as text, with the local codigo_externo. With SoloCrear set to true, each unmatched
 * remote rate becomes a new local row and each matched one only gets its name refreshed. All
 * changes are saved in one SaveChangesAsync call. Any exception ends the run with State set to
 * Failed instead of being rethrown.
 */
namespace ERP.Integration.WoocommerceSync
{
    using Fennetix.Common.Synchronization;
    using ERP.Entities;
    using ERP.Integration.EntitiesTrack;
    using ERP.Integration.WoocommerceIntegration;
    using Microsoft.EntityFrameworkCore;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;
    using WooCommerceNET.Base;

    public class tariva_synchronizer : Synchronizer<tariva, tarivaTrack>
    {
        public tariva_synchronizer() : base() { }

        protected override void SetupFieldsDontUpdate()
        {
            // codigo is filled from the remote id only when a row is created, so it is kept out of
            // updates.
            FieldsToNotUpdate.Add("codigo");
        }

        public override async Task SynchronizeAsync()
        {
            // With this value the else branch runs, so data only flows from WooCommerce into the
            // local table.
            bool SoloCrear = true;

            try
            {

                // IntegrationModel must be a WooCommerceIntegrationModel; any other type throws
                // here, and the catch turns that into a Failed state.
                var TaxesWC = await ((WooCommerceIntegrationModel)IntegrationModel).GetTaxes();
                var TaxesRendaria = await UOW.TarIvaRepo.GetQuery().ToListAsync();

                // Left join: each local rate is paired with every remote rate whose id text equals
                // its codigo_externo, or with null if none does. A local row with codigo_externo
                // "9" and no remote id 9 yields one pair whose aremoto is null.
                var MatchTaxesDC = TaxesRendaria.SelectMany(alocal => TaxesWC.Where(tx => Convert.ToString(tx.id) == alocal.codigo_externo).DefaultIfEmpty(), (alocal, aremoto) => new
                {
                    alocal,
                    aremoto
                }).ToList();

                // Collects rates for a WooCommerce batch create; only the first branch adds to it.
                var TaxesRequest = new BatchObject<WooCommerceNET.WooCommerce.v3.TaxRate>();
                TaxesRequest.create = new List<WooCommerceNET.WooCommerce.v3.TaxRate>();

                if (!SoloCrear)
                {

                    foreach (var TaxMatch in MatchTaxesDC)
                    {
                        if (TaxMatch.aremoto == null)
                        {
                            var TotalTax = new WooCommerceNET.WooCommerce.v3.TaxRate();

                                    if (TaxMatch.alocal.codigo_externo != null)
                                TotalTax.id = Convert.ToInt32(NumericHelper.Val(TaxMatch.alocal.codigo_externo));

                            TotalTax.name = TaxMatch.alocal.nombre;
                            // decimal.ToString() formats with the current culture.
                            TotalTax.rate = TaxMatch.alocal.piva.ToString();
                            TotalTax.priority = TaxMatch.alocal.priodidad;
                            TotalTax.order = TaxMatch.alocal.orden;
                            TotalTax._class = TaxMatch.alocal.clase;
                            TotalTax.compound = TaxMatch.alocal.compuesto;
                            TotalTax.country = TaxMatch.alocal.paisID;
                            TotalTax.shipping = TaxMatch.alocal.aplica_envio;
                            TotalTax.state = TaxMatch.alocal.estado_provincia_dpto;

                            TaxesRequest.create.Add(TotalTax);
                        }

                        if (TaxMatch.alocal == null)
                        {
                            var NewTax = new tariva();
                            NewTax.codigo = TaxMatch.aremoto.id.ToString();
                            NewTax.nombre = TaxMatch.aremoto.name;
                            NewTax.piva = Convert.ToDecimal(TaxMatch.aremoto.rate);
                            NewTax.priodidad = TaxMatch.aremoto.priority.Value;
                            NewTax.orden = TaxMatch.aremoto.order.Value;
                            NewTax.clase = TaxMatch.aremoto._class;
                            NewTax.compuesto = TaxMatch.aremoto.compound.Value;
                            NewTax.paisID = TaxMatch.aremoto.country;
                            NewTax.aplica_envio = TaxMatch.aremoto.shipping.Value;
                            NewTax.estado_provincia_dpto = TaxMatch.aremoto.state;

                            NewTax.codigo_externo = TaxMatch.aremoto.id.ToString();
                            UOW.TarIvaRepo.Add(NewTax);
                        }
                    }

                }
                else
                {
                    foreach (var tax in TaxesWC)
                    {
                        var NewTax = new tariva();
                        // Takes the first local row whose codigo_externo equals the remote id
                        // text; later duplicates are ignored.
                        var TomatchTari = TaxesRendaria.Where(tari => tari.codigo_externo == tax.id.ToString()).FirstOrDefault();

                        if (TomatchTari == null)
                        {
                            NewTax.codigo = tax.id.ToString();
                            NewTax.nombre = tax.name;
                            // Convert.ToDecimal parses the rate text using the invariant culture.
                            // Text that doesn't parse throws, and the catch below turns that into
                            // a Failure state.
                            NewTax.piva = Convert.ToDecimal(tax.rate, CultureInfo.InvariantCulture);
                            // These .Value calls throw if WooCommerce leaves the field unset,
                            // which ends the run as Failed before anything is saved.
                            NewTax.priodidad = tax.priority.Value;
                            NewTax.orden = tax.order.Value;
                            NewTax.clase = tax._class;
                            NewTax.compuesto = tax.compound.Value;
                            NewTax.paisID = tax.country;
                            NewTax.aplica_envio = tax.shipping.Value;
                            // An empty state string is stored as null rather than "".
                            NewTax.estado_provincia_dpto = Convert.ToString(tax.state == "" ? null : tax.state);

                            NewTax.codigo_externo = tax.id.ToString();
                            UOW.TarIvaRepo.Add(NewTax);
                        }
                        else
                        {
                            // For an existing row only the name is refreshed; rate, priority and
                            // the other fields keep their local values.
                            TomatchTari.nombre = tax.name;
                        }
                    }
                }

                // All adds and name edits are written together here, so an exception earlier in
                // the loop leaves the table unchanged.
                await UOW.DC.SaveChangesAsync();
                State = SyncState.Completed;
            }
            catch (Exception ex)
            {
                string wmsg = string.Empty;

                // When there is no inner exception, wmsg stays empty.
                if (ex.InnerException != null)
                {
                    wmsg = ex.InnerException.Message;
                }

                _ = $"Error sincronizando datos de tabla {EntityName} ------- ESTADO: {State.ToString()}  ------->>> {wmsg}. Detalle de excepción: {ex.ToString()} ";

                // The exception is not rethrown, so callers learn of the failure only through
                // State.
                State = SyncState.Failed;
            }
        }
    }
}
