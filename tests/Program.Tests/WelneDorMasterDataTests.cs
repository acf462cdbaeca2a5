using System.Diagnostics;
using Pritetra.WelneDor;

namespace Program.Tests;

/// <summary>021 master-data seed from the XML templates: the loaders read MisPlantillas from the assembly.</summary>
public class WelneDorMasterDataTests
{
    /// <summary>The lines the session's messaging (TraceMessagingService) writes.</summary>
    private sealed class Lines : TraceListener
    {
        public List<string> Written { get; } = new();
        public override void Write(string message) => WriteLine(message);
        public override void WriteLine(string message) { lock (Written) Written.Add(message); }
    }

    [Fact]
    public void Template_loader_reads_its_template_without_reporting_an_error()
    {
        if (!ERPApplication.IsStarted) ERPApplication.Start("Data Source=:memory:");
        var lines = new Lines();
        Trace.Listeners.Add(lines);
        try
        {
            TablasMaestras.RetornarEstadofludocXML();
        }
        finally
        {
            Trace.Listeners.Remove(lines);
        }
        Assert.DoesNotContain(lines.Written, l => l.Contains("Error cargando estadofludoc"));
    }
}
