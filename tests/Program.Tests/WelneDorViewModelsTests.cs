using ERP.Constants;
using ERP.DAL;
using ERP.DAL.Repositories;
using ERP.Entities;
using Microsoft.Data.Sqlite;
using Pritetra.WelneDor;
using Pritetra.WelneDor.ViewModels;

namespace Program.Tests;

/// <summary>
/// 021 Pritetra.WelneDor view models driven as a screen drives them, on the SQLite stand-in of the ERP
/// database: a fixed-asset document's lines edited through the document view model.
/// </summary>
// The document view model reads the process-wide ERPApplication.Current, set here as WelneDorDocumentsTests
// does: both classes run in one test collection, so never at the same time.
[Collection("Test collection for Program.Tests.WelneDorDocumentsTests")]
public class WelneDorViewModelsTests : IDisposable
{
    private readonly string _dbPath = Path.Combine(Path.GetTempPath(), $"erp-welnedor-vm-{Guid.NewGuid():N}.db");

    private string ConnectionString => $"Data Source={_dbPath};Foreign Keys=False";

    private UnitOfWorkEF NewUnitOfWork() => UnitOfWorkEFFactory.Create(DCUtil.CreateOC2(ConnectionString));

    public WelneDorViewModelsTests()
    {
        ERPApplication.Start(ConnectionString);
    }

    public void Dispose()
    {
        SqliteConnection.ClearAllPools();
        if (File.Exists(_dbPath)) File.Delete(_dbPath);
    }

    [Fact]
    public void Asset_line_takes_an_account_its_document_did_not_use_yet_or_none()
    {
        using (var uow = NewUnitOfWork())
        {
            uow.DC.Add(new tipodoc { codigo = "AF", clasedoc = ClasesComprobante.NotaDeContabilidad.Codigo });
            uow.DC.Add(new cuenta { codigo = "1105", nombre = "Caja" });
            uow.DC.Add(new cuenta { codigo = "1520", nombre = "Maquinaria y equipo" });
            var doc = new documento { id = 901, tipo = "AF", numero = "1", fecha = new DateTime(2026, 3, 2) };
            doc.ittrans.Add(new ittran { cuentaID = "1105", detalle = "Caja", orden = 1, vrdebito = 100 });
            uow.DC.Add(doc);
            uow.DC.SaveChanges();
        }

        using (var uow = NewUnitOfWork())
        {
            var documentoVM = new DocumentBaseViewModel(AssetDocumentFactory.Create(uow, uow.DocumentoRepo.GetById(901), NewUnitOfWork), NewUnitOfWork);
            var linea = Assert.Single(documentoVM.IttransVM);

            // the search list holds only the accounts the lines used when the document was opened
            linea.cuentaID = "1520";
            Assert.Equal(("1520", (string)null), (linea.Itemx.cuentaID, linea.Itemx.detalle));

            linea.cuentaID = "1105";
            Assert.Equal("Caja", linea.Itemx.detalle);

            linea.cuentaID = null;
            Assert.Equal(((string)null, (string)null), (linea.Itemx.cuentaID, linea.Itemx.detalle));
        }
    }
}
