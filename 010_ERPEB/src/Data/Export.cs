using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using ERP.Core.LogFactory;
using ERP.DAL.SP01Context;
using ERP.EB.Resources.Abstractions;
using ERP.ExportTool;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;

namespace ERP.DAL.Core
{
    /// <summary>
    /// A connection to an environment's services database, as the controllers hand it around:
    /// ERPbd is the EF context of that database.
    /// </summary>
    public class DbContext
    {
        private readonly Lazy<ServicesDbContext> erpbd;

        public DbContext(ServicesDbContext erpbd)
        {
            if (erpbd == null) throw new ArgumentNullException(nameof(erpbd));
            this.erpbd = new Lazy<ServicesDbContext>(erpbd);
        }

        /// <summary>Opens the connection on first use.</summary>
        public DbContext(Func<ServicesDbContext> open)
        {
            erpbd = new Lazy<ServicesDbContext>(open);
        }

        public ServicesDbContext ERPbd => erpbd.Value;
    }

    public static class ServicesQueryExtensions
    {
        /// <summary>AsNoTracking for callers that do not import Microsoft.EntityFrameworkCore.</summary>
        public static IQueryable<T> AsNoTracking<T>(this DbSet<T> set) where T : class
            => EntityFrameworkQueryableExtensions.AsNoTracking(set);
    }

    /// <summary>A search expression: a column (Key) and the value it must equal.</summary>
    public class Search
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }

    /// <summary>The rows of a grid (table) of a process, ready to be written.</summary>
    public class ExportDocument
    {
        public DataTable TableResult { get; set; }
        public string Modo { get; set; }
        public string TransactionType { get; set; }
        public string Extension { get; set; }
    }

    /// <summary>An export of one mode and image format.</summary>
    public class ExportReport
    {
        private static readonly Regex Identifier = new("^[A-Za-z_][A-Za-z0-9_]*$");
        private readonly DbContext conn;
        private readonly ILogService log;

        public ExportReport(DbContext conn, ILogService log, string imageFormat, string mode)
        {
            this.conn = conn;
            this.log = log;
            ImageFormat = imageFormat;
            Mode = mode;
        }

        public string ImageFormat { get; }
        public string Mode { get; }

        /// <summary>
        /// Reads the whole table of the process from the services database. The table name is
        /// checked to be a plain identifier and quoted (a name cannot be a parameter).
        /// </summary>
        public void GenerateDocumentFromGrid(string servicio, string proceso, string tabla, out ExportDocument documento)
        {
            if (string.IsNullOrEmpty(tabla) || !Identifier.IsMatch(tabla))
                throw new ApplicationException($"La tabla '{tabla}' no es válida.");
            var db = conn.ERPbd.Database;
            var connection = db.GetDbConnection();
            var wasClosed = connection.State != ConnectionState.Open;
            if (wasClosed) connection.Open();
            try
            {
                using var cmd = connection.CreateCommand();
                cmd.CommandText = "SELECT * FROM \"" + tabla + "\"";
                if (db.GetCommandTimeout() is int t) cmd.CommandTimeout = t;
                var table = new DataTable(tabla);
                using (var reader = cmd.ExecuteReader())
                    table.Load(reader);
                log?.TraceInformation("Export {Servicio} {Proceso} {Tabla}: {Filas} filas", servicio, proceso, tabla, table.Rows.Count);
                documento = new ExportDocument { TableResult = table, Modo = Mode, TransactionType = proceso, Extension = "csv" };
            }
            finally
            {
                if (wasClosed) connection.Close();
            }
        }
    }

    /// <summary>Makes the exports of one connection.</summary>
    public class ExportReportFactory
    {
        private readonly DbContext conn;
        private readonly ILogService log;

        public ExportReportFactory(DbContext conn, ILogService log)
        {
            this.conn = conn;
            this.log = log;
        }

        public ExportReport Create(string imageFormat, string mode)
        {
            if (mode != ERP.Entities.Tools.Constants.SIMPLE)
                throw new ApplicationException($"El modo de exportación '{mode}' no está soportado.");
            return new ExportReport(conn, log, imageFormat, mode);
        }
    }

    /// <summary>The factory with the host's resources at hand.</summary>
    public class ExportReportWraper
    {
        private readonly ExportReportFactory factory;

        public ExportReportWraper(ExportReportFactory factory, IResourcesProvider resources)
        {
            this.factory = factory;
            Resources = resources;
        }

        public IResourcesProvider Resources { get; }

        public ExportReport Create(string imageFormat, string mode) => factory.Create(imageFormat, mode);
    }

    /// <summary>Writes an exported table in the asked format for the client platform.</summary>
    public class ExportResult
    {
        private readonly ERP.ExportTool.Windows platform;
        private readonly ILogService log;

        public ExportResult(ERP.ExportTool.Windows platform, ILogService log)
        {
            this.platform = platform;
            this.log = log;
        }

        public ExportResultData Result(string format, DataTable table, string tunnel, string name, string modo, string transactionType, string extension)
        {
            if (format != ERP.Constants.DataModel.Constants.CSV)
                throw new ApplicationException($"El formato '{format}' no está soportado.");
            var sb = new StringBuilder();
            sb.Append(string.Join(",", table.Columns.Cast<DataColumn>().Select(c => Csv(c.ColumnName)))).Append(platform.NewLine);
            foreach (DataRow row in table.Rows)
                sb.Append(string.Join(",", row.ItemArray.Select(v => Csv(v == DBNull.Value ? "" : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture))))).Append(platform.NewLine);
            return new ExportResultData
            {
                Content = Encoding.UTF8.GetBytes(sb.ToString()),
                FileName = $"{name}.{extension}",
                Tunnel = tunnel,
                Modo = modo,
                TransactionType = transactionType,
            };
        }

        private static string Csv(string value)
            => value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0 ? "\"" + value.Replace("\"", "\"\"") + "\"" : value;
    }

    /// <summary>An exported file ready to be answered.</summary>
    public class ExportResultData
    {
        public byte[] Content { get; set; }
        public string FileName { get; set; }
        public string Tunnel { get; set; }
        public string Modo { get; set; }
        public string TransactionType { get; set; }

        /// <summary>Through the export tunnel the file goes as an attachment; otherwise as its text in an object result of T.</summary>
        public IActionResult GetContent<T>()
        {
            if (Tunnel == ERP.ResourcesURL.HttpNames.EXPORT_TUNNEL)
                return new FileContentResult(Content, "text/csv") { FileDownloadName = FileName };
            return new ObjectResult((T)(object)Encoding.UTF8.GetString(Content));
        }
    }
}
