/*
 * Wraps an HTTP client for an affiliate web service whose base URL and Basic credentials come from
 * a JSON configuration stored in settings. The constructor loads that configuration, falling back
 * to an empty object, and sets the Authorization header once on the client. Two fetch methods read
 * affiliates and referrals and copy each one into a new object. The commission method calls both
 * and joins them on affiliate id to build commission rows tagged with account codes supplied by
 * the caller.
 */
namespace ERP.Integration;

using System.Net.Http.Headers;
using System.Text;
using ERP.Core;
using ERP.DAL.Repositories;
using ERP.Integration.Core;
using static ERP.Integration.UltimateAffiliatePro.UltimateAffiliateProIntegrationServices;

public class UltimateAffiliateProModel : IntegrationModelBase {

    /// <summary>
    /// Parsed configuration that supplies Servicioweb as the base URL and Usuario and Clave for the
    /// auth header.
    /// </summary>
    ConfiguracionIntegracionUltimateAffiliatePro ConfigIntegracionUltimateAffiliatePro;
    /// <summary>
    /// One client per model instance, reused by every request, so the header set in the constructor
    /// applies to all calls.
    /// </summary>
    private HttpClient client;

    private UltimateAffiliateProSettings uapSEttings { get; set; }
    public UltimateAffiliateProModel(UnitOfWorkEF uow, Func<UnitOfWorkEF> delegateCreateUoWEFDC) : base(uow, delegateCreateUoWEFDC) {

        this.uapSEttings = new UltimateAffiliateProSettings(uow, null, false);

        // A null or empty stored value yields a default-constructed configuration, so user, key
        // and base URL then hold whatever its defaults are.
        if (string.IsNullOrEmpty(this.uapSEttings.ConfiguracionIntegracionUltimateAffiliatePro.Value)) {
            this.ConfigIntegracionUltimateAffiliatePro = new ConfiguracionIntegracionUltimateAffiliatePro();
        } else {
            this.ConfigIntegracionUltimateAffiliatePro = Fennetix.Common.Serialization.JsonSerialization.Deserialize<ConfiguracionIntegracionUltimateAffiliatePro>(this.uapSEttings.ConfiguracionIntegracionUltimateAffiliatePro.Value);

        }
        string value = this.uapSEttings.ConfiguracionIntegracionUltimateAffiliatePro.Value;

        string user = this.ConfigIntegracionUltimateAffiliatePro.Usuario;
        string key = this.ConfigIntegracionUltimateAffiliatePro.Clave;

        this.client = new HttpClient();
        // Basic auth encodes "user:key" as ASCII bytes and then as Base64; for user "a" and key
        // "b" the header value is "Basic YTpi". Non-ASCII characters in either value become '?'.
        var auth = Convert.ToBase64String(Encoding.ASCII.GetBytes($"{user}:{key}"));
        this.client.DefaultRequestHeaders.Authorization =
            new AuthenticationHeaderValue("Basic", auth);

    }

    /// <summary>
    /// Each affiliate is copied field by field into a fresh Cliente, so the returned list shares no
    /// objects with the deserialized dictionary.
    /// </summary>
    public async Task<List<UltimateAffiliatePro.Cliente>> HttpCommunicationUltimateAffiliateProClientes()
    {
        List<UltimateAffiliatePro.Cliente> Clientes = [];

        // The response is deserialized twice: first as a JSON string, then that string's contents
        // as a dictionary keyed by integer. The keys are discarded and only the values are kept,
        // and an empty dictionary yields an empty list.
        foreach (KeyValuePair<int,UltimateAffiliatePro.Cliente> client1 in Fennetix.Common.Serialization.JsonSerialization.Deserialize<Dictionary<int,UltimateAffiliatePro.Cliente>>(Fennetix.Common.Serialization.JsonSerialization.Deserialize<string>(await this.client.GetStringAsync(this.ConfigIntegracionUltimateAffiliatePro.Servicioweb + "/affiliates")))) {
            UltimateAffiliatePro.Cliente row = new UltimateAffiliatePro.Cliente();

            row.email = client1.Value.email;
            row.email_status = client1.Value.email_status;
            row.name = client1.Value.name;
            row.payment_settings = client1.Value.payment_settings;
            row.rank_color = client1.Value.rank_color;
            row.rank_id = client1.Value.rank_id;
            row.rank_label = client1.Value.rank_label;
            row.role = client1.Value.role;
            row.start_data = client1.Value.start_data;
            row.stats = client1.Value.stats;
            row.uid = client1.Value.uid;
            row.username = client1.Value.username;

            Clientes.Add(row);
        }

        return Clientes;
    }

    /// <summary>
    /// Copies each referral into a new Referral object, keeping the order in which the service
    /// returned them.
    /// </summary>
    public async Task<List<UltimateAffiliatePro.Referral>> HttpCommunicationUltimateAffiliateProReferrals()
    {
        List<UltimateAffiliatePro.Referral> Referrals = [];

        // Uses the same double decoding as the affiliate fetch, but the inner JSON is a list
        // rather than a dictionary.
        foreach (UltimateAffiliatePro.Referral refer in Fennetix.Common.Serialization.JsonSerialization.Deserialize<List<UltimateAffiliatePro.Referral>>(Fennetix.Common.Serialization.JsonSerialization.Deserialize<string>(await this.client.GetStringAsync(this.ConfigIntegracionUltimateAffiliatePro.Servicioweb + "/List-Referrals")))) {
            UltimateAffiliatePro.Referral row = new UltimateAffiliatePro.Referral();

            row.affiliate_id = refer.affiliate_id;
            row.amount = refer.amount;
            row.campaign = refer.campaign;
            row.child_referral_id = refer.child_referral_id;
            row.currency = refer.currency;
            row.date = refer.date;
            row.description = refer.description;
            row.id = refer.id;
            row.parent_referral_id = refer.parent_referral_id;
            row.payment = refer.payment;
            row.reference = refer.reference;
            row.reference_details = refer.reference_details;
            row.refferal_wp_uid = refer.refferal_wp_uid;
            row.source = refer.source;
            row.status = refer.status;
            row.username = refer.username;
            row.visit_id = refer.visit_id;
            row.username = refer.username;

            Referrals.Add(row);
        }

        return Referrals;
    }

    /// <summary>
    /// Makes two sequential requests, affiliates first and then referrals; an exception from either
    /// one propagates, and no rows are returned.
    /// </summary>
    public async Task<List<UltimateAffiliatePro.Commission>> HttpCommunicationUltimateAffiliateProCommissions(string ctaDB, string ctaCR)
    {
        List<UltimateAffiliatePro.Commission> comis = [];

        List<UltimateAffiliatePro.Cliente> clientes = await this.HttpCommunicationUltimateAffiliateProClientes();


        // An inner join on affiliate_id equal to uid drops referrals that have no matching
        // affiliate, and an affiliate uid that appears twice produces one row per match. Example:
        // three referrals, two matching one affiliate and one unmatched, give two rows.
        foreach (var r in from refer in await this.HttpCommunicationUltimateAffiliateProReferrals()
                          join cli in clientes on refer.affiliate_id equals cli.uid
                          select new { refer, cli }) {
            UltimateAffiliatePro.Commission row = new UltimateAffiliatePro.Commission();
            // Every row starts out selected.
            row.Sel = true;
            row.affiliate_email = r.cli.email;
            row.affiliate_id = r.refer.affiliate_id;
            row.affiliate_name = r.cli.name;
            row.amount = r.refer.amount;
            row.campaign = r.refer.campaign;
            row.child_referral_id = r.refer.child_referral_id;
            row.currency = r.refer.currency;
            row.Date = r.refer.date;
            row.parent_referral_id = r.refer.parent_referral_id;
            row.payment = r.refer.payment;
            row.reference = r.refer.reference;
            row.reference_details = r.refer.reference_details;
            row.referral_id = r.refer.id;
            row.refferal_wp_uid = r.refer.refferal_wp_uid;
            row.source = r.refer.source;
            row.status = r.refer.status;
            row.username = r.refer.username;
            row.visit_id = r.refer.visit_id;
            // Both account codes are copied unchanged onto every row.
            row.ctaDB = ctaDB;
            row.ctaCR = ctaCR;

            comis.Add(row);
        }

        return comis;
    }
}
