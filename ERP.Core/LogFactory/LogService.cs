using System.Diagnostics;

namespace ERP.Core.LogFactory
{
    /// <summary>Log of a service: errors with their message template and arguments.</summary>
    public interface ILogService
    {
        void TraceError(string messageTemplate, params object[] args);
        void TraceInformation(string messageTemplate, params object[] args);
        void TraceWarning(string messageTemplate, params object[] args);

        /// <summary>Everything this log wrote, one line per entry (the detailed account of what happened).</summary>
        string detallado { get; }
    }

    /// <summary>
    /// Log written to the trace listeners and, when a folder is given, to a daily file
    /// (log-yyyyMMdd.txt). Message templates may name their arguments ({@name}); they are filled in
    /// order of the arguments.
    /// </summary>
    public class LogService : ILogService
    {
        private readonly string folder;
        private static readonly object sync = new object();

        public LogService(string folder = null)
        {
            this.folder = folder;
        }

        public void TraceError(string messageTemplate, params object[] args) => Write("ERROR", messageTemplate, args);

        public void TraceInformation(string messageTemplate, params object[] args) => Write("INFO", messageTemplate, args);

        public void TraceWarning(string messageTemplate, params object[] args) => Write("WARN", messageTemplate, args);

        /// <summary>The template with its {placeholders} replaced by the arguments in order; exceptions with their inner messages.</summary>
        public static string Render(string template, object[] args)
        {
            var text = template ?? string.Empty;
            int i = 0;
            text = System.Text.RegularExpressions.Regex.Replace(text, @"\{@?\w+\}", m => i < (args?.Length ?? 0) ? Describe(args[i++]) : m.Value);
            for (; args != null && i < args.Length; i++) text += " " + Describe(args[i]);
            return text;
        }

        private static string Describe(object o)
        {
            if (o is Exception ex)
            {
                var s = ex.Message;
                for (var inner = ex.InnerException; inner != null; inner = inner.InnerException) s += " " + inner.Message;
                return s;
            }
            return Convert.ToString(o, System.Globalization.CultureInfo.InvariantCulture);
        }

        private readonly System.Text.StringBuilder escrito = new System.Text.StringBuilder();

        public string detallado
        {
            get { lock (escrito) return escrito.ToString(); }
        }

        private void Write(string level, string template, object[] args)
        {
            var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {level} {Render(template, args)}";
            lock (escrito) escrito.AppendLine(line);
            Trace.WriteLine(line);
            if (string.IsNullOrEmpty(folder)) return;
            lock (sync)
            {
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, $"log-{DateTime.Now:yyyyMMdd}.txt"), line + Environment.NewLine);
            }
        }
    }
}
