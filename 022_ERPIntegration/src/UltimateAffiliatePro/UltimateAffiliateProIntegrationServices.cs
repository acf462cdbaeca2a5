/*
 * Holds the data types for the Ultimate Affiliate Pro integration. These are a connection-settings
 * record nested inside UltimateAffiliateProIntegrationServices, and Referral and Commission, which
 * carry referral records. None of these types has behaviour. In Referral every field is a string.
 * In Commission every field is a string except Sel, which is a bool, and affiliate_name, which is
 * typed object.
 */
using ERP.DAL.Repositories;
using WooCommerceNET.WooCommerce.v3;
using ERP.Entities;
using System.Net.Http;
using System.Runtime.Serialization.Json;
using ERP.Core;
using ERP.Integration.Core;
using static Fennetix.Common.Core.DateTimeHelper;
using static Fennetix.Common.DataIO.DbFactory;
using Newtonsoft.Json;
using System.Net.NetworkInformation;
using ERP.Constants;
using static Fennetix.Common.Core.EnumExtensionMethods;
using static Fennetix.Common.Core.CoreHelper;
using static Fennetix.Common.Core.Querys;
using System.Security.Cryptography;
using Fennetix.Common.Synchronization;
using static Fennetix.Common.Core.StringHelper;
using Fennetix.Common.DataIO;

namespace ERP.Integration.UltimateAffiliatePro
{
    /// <summary>
    /// Serves only as the containing class for the nested settings type. It declares no members of
    /// its own.
    /// </summary>
    public class UltimateAffiliateProIntegrationServices
    {
        #region Integración_UltimateAffiliatePro

        /// <summary>
        /// Service address, user, credential and an enabled flag. Clave holds the credential as a
        /// plain string.
        /// </summary>
        public class ConfiguracionIntegracionUltimateAffiliatePro
        {
            public string Servicioweb { get; set; }
            public string Usuario { get; set; }
            public string Clave { get; set; }
            public bool IntegracionHabilitada { get; set; }
        }
        #endregion
    }

    /// <summary>
    /// Property names, including the spelling refferal_wp_uid, must match the incoming field names
    /// exactly for binding to fill them. amount and date are strings, so callers convert them.
    /// </summary>
    public class Referral
    {
        public string id { get; set; }
        public string refferal_wp_uid { get; set; }
        public string campaign { get; set; }
        public string affiliate_id { get; set; }
        public string visit_id { get; set; }
        public string description { get; set; }
        public string source { get; set; }
        public string reference { get; set; }
        public string reference_details { get; set; }
        public string parent_referral_id { get; set; }
        public string child_referral_id { get; set; }
        public string amount { get; set; }
        public string currency { get; set; }
        public string date { get; set; }
        public string status { get; set; }
        public string payment { get; set; }
        public string username { get; set; }
    }

    /// <summary>
    /// Repeats the Referral fields with three differences: referral_id takes the place of id, the
    /// date field is named Date, and the Sel flag is added. It also adds the affiliate's name and
    /// email plus the strings ctaDB and ctaCR. affiliate_name is typed object, so it takes whatever
    /// value shape arrives.
    /// </summary>
    public class Commission
    {
        public string referral_id { get; set; }
        public bool Sel { get; set; }
        public string refferal_wp_uid { get; set; }
        public string campaign { get; set; }
        public string affiliate_id { get; set; }
        public string visit_id { get; set; }
        public string description { get; set; }
        public string source { get; set; }
        public string reference { get; set; }
        public string reference_details { get; set; }
        public string parent_referral_id { get; set; }
        public string child_referral_id { get; set; }
        public string amount { get; set; }
        public string currency { get; set; }
        public string Date { get; set; }
        public string status { get; set; }
        public string payment { get; set; }
        public string username { get; set; }
        public object affiliate_name { get; set; }
        public string affiliate_email { get; set; }
        public string ctaDB { get; set; }
        public string ctaCR { get; set; }
    }

}
