/*
 * Constant base addresses for the services, grouped by service and by environment (legacy,
 * production, test, local), for use as the serviceUri of HttpModelBase; only the strings are
 * defined here, and nothing chooses among them.
 */
namespace Fennetix.Common.WebApi.Client
{
	public class URIs
	{
		//Old Accounts
		public const string ClasicoLicencias_Remote_Production = "http://legacy-portal.example/servicios/licenciaservice.svc/";
		/// <summary>
		/// Ends in a slash, so relative URIs resolve under the service path rather than replacing
		/// its last segment.
		/// </summary>
		public const string ClasicoVentapp_Remote_Production = "http://legacy-portal.example/servicios/ventasservice.svc/";
		public const string ClasicoVentApp_Remote_Test = "http://legacy-portal-test.example/servicios/ventasservice.svc/";

		//Sales
		public const string Sales_Remote_Production_OldAccount = "http://sales-old.example/";
		public const string Sales_Remote_Test_OldAccount = "http://sales-old-test.example/";
		/// <summary>
		/// Host-only addresses need no trailing slash, because Uri gives them the root path and
		/// relative URIs still resolve under it.
		/// </summary>
		public const string Sales_Remote_Production = "https://sales-api.example";
		public const string Sales_Remote_Test = "https://sales-api-test.example";
		/// <summary>
		/// Same value as Picking_Local.
		/// </summary>
		public const string Sales_Local_Test = "https://localhost:22954//";

		//Licenses
		public const string Licenses_Remote_OldAccount = "https://licenses-old.example/";
		public const string Licenses_Remote_Testing_OldAccount = "https://licenses-old-test.example/";
		public const string Licenses_Remote_Production = "https://licenses-api.example";
		public const string Licenses_Remote_Test = "https://licenses-api-test.example/";
		/// <summary>
		/// Same value as ERPManagement_Local.
		/// </summary>
		public const string Licenses_Local = "https://localhost:20455/";

		//Picking
		public const string Picking_Local = "https://localhost:22954//";

		//Serviceman
		public const string Serviceman_Local = "http://localhost:25304/";
		public const string Serviceman_Remote_Production = "http://serviceman.example/";

		//ERPManagement
		public const string ERPManagement_Remote = "http://licenses-api.example/";
		public const string ERPManagement_Remote_Testing = "http://management-api-test.example/";
		public const string ERPManagement_Local = "http://localhost:20455/";
	}

}
