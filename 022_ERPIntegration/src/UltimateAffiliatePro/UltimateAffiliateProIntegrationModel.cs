/*
 * Pulls affiliates from an Ultimate Affiliate Pro source and gives them to the generic
 * synchronization framework as customer (tercero) rows. GetRemoteTable is the override the
 * framework calls. It accepts only the tercero entity and sends that case to GetCustomer.
 * GetCustomer asks UAC for the affiliate list and turns each affiliate into a terceroTrack. Stats,
 * PaymentSettings and Cliente follow the shape of one affiliate record, with property names that
 * match the remote field names so they can be bound by name.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.Core;
using ERP.Integration.EntitiesTrack;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using WooCommerceNET.WooCommerce.v3;
using static Fennetix.Common.DataIO.DbFactory;
using Fennetix.Common.Synchronization;
using ERP.Sales;
using Microsoft.Data.SqlClient;
using ERP.Core;
using static Fennetix.Common.Core.StringHelper;


namespace ERP.Integration.UltimateAffiliatePro
{
    /// <summary>
    /// Totals for one affiliate, nested under Cliente.stats. Payments, referral counts and payment
    /// values are numeric, but affiliates, visits and converted are kept as strings. Any arithmetic
    /// on those three must parse them first.
    /// </summary>
    public class Stats
    {
        public string affiliates { get; set; }
        public int payments { get; set; }
        public decimal paid_payments_value { get; set; }
        public decimal unpaid_payments_value { get; set; }
        public int unpaid_referrals_count { get; set; }
        public int paid_referrals_count { get; set; }
        public int referrals { get; set; }
        public string visits { get; set; }
        public string converted { get; set; }
    }

    /// <summary>
    /// The payout setup of an affiliate. The settings field is kept as one raw string and is not
    /// parsed into an object.
    /// </summary>
    public class PaymentSettings
    {
        public string type { get; set; }
        public bool is_active { get; set; }
        public string settings { get; set; }
    }
    /// <summary>
    /// One affiliate record. Its uid becomes the local tercero id in GetCustomer. start_data is
    /// kept as text, with no date parsing.
    /// </summary>
    public class Cliente
    {
        public string uid { get; set; }
        public string username { get; set; }
        public string name { get; set; }
        public string email { get; set; }
        public string start_data { get; set; }
        public string rank_label { get; set; }
        public string rank_id { get; set; }
        public string rank_color { get; set; }
        public string role { get; set; }
        public Stats stats { get; set; }
        public PaymentSettings payment_settings { get; set; }
        public string email_status { get; set; }


    }

    public class UltimateAffiliateProIntegrationModel : IntegrationModelBase
    {
        #region propiedades
        public UltimateAffiliateProModel UAC { get; set; }
        public UltimateAffiliateProIntegrationModel(UnitOfWorkEF uow, Func<UnitOfWorkEF> delegateCreateUoWEFDC, string company) : base(uow, delegateCreateUoWEFDC)
        {
            // UAC reads the affiliate plugin's settings from the company's own database, so it is
            // built for every company.
            UAC = new UltimateAffiliateProModel(uow, delegateCreateUoWEFDC);

        }
        #endregion

        #region SincronizacionBase

        /// <summary>
        /// The entity is chosen by comparing simple type names, so namespaces are ignored.
        /// changesOnly is inverted before it is passed on, so a full run counts as an initial
        /// synchronization. The final cast succeeds only when TRemote is terceroTrack; for any
        /// other TRemote it throws InvalidCastException at runtime. Any entity other than tercero
        /// throws before anything is fetched.
        /// </summary>
        public async override Task<List<TRemote>> GetRemoteTable<TLocal, TRemote>(Type localType, List<TLocal> localEntities,
             bool changesOnly, int last_Sync_Version, DateTime last_Sync_Date)
        {

            object remoteentities = null;

            if (localType.Name == typeof(ERP.Entities.tercero).Name)
            {
                remoteentities = await GetCustomer(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else
            {
                throw new Exception("La sincronización de la entidad no se ha configurado. " + "Entidad: " + localType.Name
                    + ". Sincronizacion Base.");
            }
            return (List<TRemote>)remoteentities;
        }

        public async Task<List<terceroTrack>> GetCustomer(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {

            // Every affiliate returned by UAC becomes one row. uid maps to id, name to nombre and
            // username to nombrec. Address and phone are set to empty strings, not null, and
            // escliente is true for every row.
            return (await UAC.HttpCommunicationUltimateAffiliateProClientes())
                .Select(cli => new terceroTrack
                {
                    id = cli.uid,
                    direccion = "",
                    escliente = true,
                    nombre = cli.name,
                    nombrec = cli.username,
                    telefono = ""
                }).ToList();
        }


        #endregion
    }
}
