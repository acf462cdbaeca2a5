using System.Data.Common;
using ERP.Constants;
using ERP.DAL.Core;
using ERP.Entities;
using Fennetix.Common.Data.Core.Repositories;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ERP.Core
{
    /// <summary>Data of the machine the program runs on.</summary>
    public static class OSUtil
    {
        /// <summary>Name of this computer (recorded on the documents it creates).</summary>
        public static string GetComputerName() => Environment.MachineName;
    }

    /// <summary>Connections to SQL Server databases and role checks of the current user.</summary>
    public static class SQLUtil
    {
        public static SqlConnectionStringBuilder CrearSqlCStringBuilder(string servidor, string baseDatos, string usuario, string clave)
        {
            var b = new SqlConnectionStringBuilder { DataSource = servidor, InitialCatalog = baseDatos, MultipleActiveResultSets = true, TrustServerCertificate = true };
            if (string.IsNullOrEmpty(usuario)) b.IntegratedSecurity = true;
            else
            {
                b.UserID = usuario;
                b.Password = clave;
            }
            return b;
        }

        public static SqlConnection GetSQLConnection(string connectionString) => new SqlConnection(connectionString);

        public static SqlConnection GetSQLConnection(string server, int? port, string database, string userId, string password)
        {
            var b = CrearSqlCStringBuilder(port.HasValue ? $"{server},{port.Value}" : server, database, userId, password);
            return new SqlConnection(b.ConnectionString);
        }

        public static SqlConnection GetSQLConnection(string server, string port, string database, string userId, string password)
            => GetSQLConnection(server, int.TryParse(port, out var p) ? p : (int?)null, database, userId, password);

        /// <summary>
        /// True when the current database user is a member of the role (the context's
        /// CurrentUserIsMember). showMessage is the caller's choice to tell the user about a denial;
        /// this check shows nothing itself (no UI here).
        /// </summary>
        public static bool CurrentUserIsMember(ERPContext dc, string role, bool showMessage) => dc.CurrentUserIsMember(role);

        public static Task<bool> CurrentUserIsMemberAsync(ERPContext dc, string role, bool showMessage) => dc.CurrentUserIsMemberAsync(role);
    }

    /// <summary>Helpers for saving files and records.</summary>
    public static class GestionArchivos
    {
        /// <summary>True when the exception (or an inner one) is an Entity Framework concurrency conflict.</summary>
        public static bool IsValidEntityFrameworkConcurrencyException(Exception ex)
        {
            for (var e = ex; e != null; e = e.InnerException)
                if (e is DbUpdateConcurrencyException) return true;
            return false;
        }
    }

    /// <summary>Version of the ERP.</summary>
    public static class ERPGlobal
    {
        public static string ERPVER => typeof(ERPGlobal).Assembly.GetName().Version?.ToString(3) ?? "0.0.0";
    }

    /// <summary>Functions (purposes) that document types of the sales settings are tied to.</summary>
    public static class Functions
    {
        /// <summary>Sales orders of the loyalty-redemption billing.</summary>
        public const string pedidosvtascomp = "pedidosvtascomp";
    }

    public partial class SalesCompanySettings
    {
        /// <summary>
        /// Document types tied to the function: paramconfig row "TiposDoc_&lt;function&gt;" with the
        /// type codes separated by comma or semicolon. Empty list when not configured.
        /// </summary>
        public List<string> ObtenerTiposDocAsociadosAFunction(string function)
        {
            var text = ReadValue("TiposDoc_" + function);
            if (string.IsNullOrWhiteSpace(text)) return new List<string>();
            return text.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();
        }
    }

    /// <summary>Connection to the electronic-invoicing provider of the company (empresa.conexfactuelectro, JSON).</summary>
    public class ElectronicInvoicingConnection
    {
        /// <summary>Module the connection serves (All: every module).</summary>
        public ElectronicModule Modulo { get; set; } = ElectronicModule.All;
        public TipoProveedorPT TypePT { get; set; }
        /// <summary>Environment (ApplicationEnvironment / AmbientesFe).</summary>
        public int Ambiente { get; set; }
        public int TenantId { get; set; }
        public string UrlWebService { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string NumberIdThird { get; set; }

        /// <summary>
        /// The connection for the module from the company's JSON (one object, or a list of them with
        /// their Modulo); the one of the module wins over a general one. Null when there is none.
        /// </summary>
        public static ElectronicInvoicingConnection GetElectronicInvoicingConnectionForInvoice(IUnitOfWork uow, string conexionJson, ElectronicModule module)
        {
            if (string.IsNullOrWhiteSpace(conexionJson)) return null;
            var token = JToken.Parse(conexionJson);
            var list = token is JArray arr ? arr.ToObject<List<ElectronicInvoicingConnection>>() : new List<ElectronicInvoicingConnection> { token.ToObject<ElectronicInvoicingConnection>() };
            return list.FirstOrDefault(c => c.Modulo == module) ?? list.FirstOrDefault(c => c.Modulo == ElectronicModule.All) ?? (list.Count == 1 ? list[0] : null);
        }
    }
}

namespace ERP.Core.Utils
{
    /// <summary>Date counts of payroll (commercial 360-day year).</summary>
    public static class FuncionesComunes
    {
        /// <summary>
        /// Days between two dates in a 360-day year (30-day months, US/NASD rule: day 31 counts as 30,
        /// the end of February as 30 when the start is the end of February).
        /// </summary>
        public static int Getdias360(DateTime fechaInicial, DateTime fechaFinal)
        {
            int d1 = fechaInicial.Day, d2 = fechaFinal.Day;
            bool finFebrero1 = fechaInicial.Month == 2 && fechaInicial.Day == DateTime.DaysInMonth(fechaInicial.Year, 2);
            bool finFebrero2 = fechaFinal.Month == 2 && fechaFinal.Day == DateTime.DaysInMonth(fechaFinal.Year, 2);
            if (finFebrero1 && finFebrero2) d2 = 30;
            if (finFebrero1) d1 = 30;
            if (d2 == 31 && d1 >= 30) d2 = 30;
            if (d1 == 31) d1 = 30;
            return (fechaFinal.Year - fechaInicial.Year) * 360 + (fechaFinal.Month - fechaInicial.Month) * 30 + (d2 - d1);
        }

        /// <summary>Days worked from the start to the end date, both included, in a 360-day year.</summary>
        public static decimal GetDiasLaboradosCumplidos(DateTime fechaInicio, DateTime fechaFin) => Getdias360(fechaInicio, fechaFin) + 1;

        /// <summary>True when the debits equal the credits (to the cent).</summary>
        public static bool SumasIguales(decimal debitos, decimal creditos) => Math.Round(debitos - creditos, 2) == 0m;

        private static decimal Dec(object o, string p) => Convert.ToDecimal(EntityMapper.Get(o, p) ?? 0m, System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>
        /// Rounds debits and credits of the accounting lines to the decimals; when the totals then
        /// differ by no more than the tolerance, the difference goes to the largest line of the smaller
        /// side so that debits equal credits. Returns the same lines.
        /// </summary>
        public static List<itcontab> SumasIguales(List<itcontab> itcontabs, int decimales, decimal tolerancia)
        {
            foreach (var it in itcontabs)
            {
                EntityMapper.Set(it, "debito", Math.Round(Dec(it, "debito"), decimales, MidpointRounding.AwayFromZero));
                EntityMapper.Set(it, "credito", Math.Round(Dec(it, "credito"), decimales, MidpointRounding.AwayFromZero));
            }
            decimal db = itcontabs.Sum(i => Dec(i, "debito")), cr = itcontabs.Sum(i => Dec(i, "credito"));
            decimal dif = db - cr;
            if (dif != 0 && Math.Abs(dif) <= tolerancia)
            {
                string lado = dif > 0 ? "credito" : "debito";
                var mayor = itcontabs.Where(i => Dec(i, lado) != 0).OrderByDescending(i => Dec(i, lado)).FirstOrDefault();
                if (mayor != null) EntityMapper.Set(mayor, lado, Dec(mayor, lado) + Math.Abs(dif));
            }
            return itcontabs;
        }
    }
}

namespace ERP.Core.Taxes
{
    /// <summary>Tax amounts of documents.</summary>
    public static class ImpuestosUtil
    {
        /// <summary>VAT of a cost: cost x rate; costoIncluyeIva: the VAT contained in a cost that includes it.</summary>
        public static decimal CalcularVrIvaCosto(decimal costo, decimal piva, bool costoIncluyeIva = false)
        {
            if (piva == 0) return 0m;
            return Math.Round(costoIncluyeIva ? costo - costo / (1 + piva / 100m) : costo * piva / 100m, 2);
        }

        /// <summary>
        /// Withholding of the rate over the base: nothing when the base is below the rate's minimum
        /// base, unless the third party is withheld always.
        /// </summary>
        public static decimal GetVrTarete(tarete tar, decimal vrBase, bool retenerSiempre = false, decimal? baseComparacion = null)
        {
            if (tar == null) return 0m;
            var comparar = baseComparacion ?? vrBase;
            if (!retenerSiempre && comparar < tar.baseminima) return 0m;
            return Math.Round(vrBase * tar.porcentaje / 100m, 0, MidpointRounding.AwayFromZero);
        }

        /// <summary>The same withholding from the rate as searched (its percentage and minimum base).</summary>
        public static decimal GetVrTarete(ERP.Entities.DTO.Taxes.TaReteSearchDTO tar, decimal vrBase, bool retenerSiempre = false, decimal? baseComparacion = null)
        {
            if (tar == null) return 0m;
            var comparar = baseComparacion ?? vrBase;
            if (!retenerSiempre && comparar < tar.baseminima) return 0m;
            return Math.Round(vrBase * tar.porcentaje / 100m, 0, MidpointRounding.AwayFromZero);
        }

        /// <summary>ICA withholding: base x rate per thousand (pica), from the minimum amount.</summary>
        public static decimal GetVrTarete(tarica tar, decimal vrBase, bool retenerSiempre = false, decimal? baseComparacion = null)
        {
            if (tar == null) return 0m;
            var comparar = baseComparacion ?? vrBase;
            if (!retenerSiempre && comparar < tar.monto) return 0m;
            return Math.Round(vrBase * tar.pica / 1000m, 0, MidpointRounding.AwayFromZero);
        }

        /// <summary>Fire-brigade surcharge: percentage of the ICA withholding.</summary>
        public static decimal GetVrTarete(tarbomb tar, decimal vrReteIca, bool retenerSiempre = false)
        {
            if (tar == null) return 0m;
            return Math.Round(vrReteIca * tar.porcentaje / 100m, 0, MidpointRounding.AwayFromZero);
        }
    }
}

namespace ERP.Core
{
    /// <summary>Identity of the user the process runs for.</summary>
    public static class SecurityManager
    {
        /// <summary>Login of the current user: the ERP session's when started, else the operating-system user.</summary>
        public static string UserLogin => Pritetra.WelneDor.ERPApplication.IsStarted && !string.IsNullOrEmpty(Pritetra.WelneDor.ERPApplication.Current.CurrentUser)
            ? Pritetra.WelneDor.ERPApplication.Current.CurrentUser
            : Environment.UserName;
    }
}
