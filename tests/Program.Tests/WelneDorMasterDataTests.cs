using System.Diagnostics;
using System.Globalization;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using Microsoft.Data.Sqlite;
using Pritetra.WelneDor;

namespace Program.Tests;

/// <summary>
/// 021 master data: the seed from the XML templates (the loaders read MisPlantillas from the assembly), the
/// third-party validator, and the number formats.
/// </summary>
public class WelneDorMasterDataTests : IDisposable
{
    private readonly string _dbPath = Path.Combine(Path.GetTempPath(), $"erp-wd-master-{Guid.NewGuid():N}.db");

    private UnitOfWorkEF NewUnitOfWork()
    {
        var dc = DCUtil.CreateOC2($"Data Source={_dbPath};Foreign Keys=False");
        dc.SetConfigAppDataAccess(new ConfigAppDataAccess { CurrentTransactionEnterpriseID = 1, CurrentUser = "tester" });
        return UnitOfWorkEFFactory.Create(dc);
    }

    public void Dispose()
    {
        SqliteConnection.ClearAllPools();
        if (File.Exists(_dbPath)) File.Delete(_dbPath);
    }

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

    // A third party without email passes a validator that does not force the email; one that forces it
    // reports the missing email once.
    [Fact]
    public void Third_party_email_is_required_only_when_the_validator_forces_it()
    {
        using (var uow = NewUnitOfWork())
        {
            uow.DC.empresa.Add(new empresa { id = 1 });
            uow.DC.SaveChanges();
        }

        using (var uow = NewUnitOfWork())
        {
            var tercero = new tercero { claseid = "31", id = "900123456", nombre = "Ferreteria", direccion = "Calle 10 # 20-30" };
            Assert.True(new ValidadorTercero(uow, forzarEmailTer: false).Validate(tercero).IsValid);
            var forzado = new ValidadorTercero(uow, forzarEmailTer: true).Validate(tercero);
            Assert.Equal("Debe especificar un correo electronico", Assert.Single(forzado.Errors).ErrorMessage);
        }
    }

    // In a culture that groups with a period and separates decimals with a comma (as Colombia's), the
    // money and quantity formats still group the thousands and keep the decimals.
    [Fact]
    public void Money_and_quantity_formats_group_thousands_in_a_culture_with_decimal_comma()
    {
        var anterior = CultureInfo.CurrentCulture;
        var cultura = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        cultura.NumberFormat.NumberGroupSeparator = ".";
        cultura.NumberFormat.NumberDecimalSeparator = ",";
        CultureInfo.CurrentCulture = cultura;
        try
        {
            Assert.Equal("$ 1.234.567,5", 1234567.5m.ToString(VariablesGlobales.FormatoDinero2D));
            Assert.Equal(" 1.234,568", 1234.5678m.ToString(VariablesGlobales.FormatoNumerico3D));
        }
        finally
        {
            CultureInfo.CurrentCulture = anterior;
        }
    }
}
