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
/// database: a fixed-asset document's lines edited through the document view model, and a payroll
/// document's lines refreshed through the payroll view model.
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

    [Fact]
    public async Task Two_payroll_lines_refreshed_one_after_the_other_each_get_their_contract_and_concept()
    {
        using (var uow = NewUnitOfWork())
        {
            uow.DC.Add(new tipodoc { codigo = "NOM", clasedoc = ClasesComprobante.Nomina.Codigo, subtipodoc = SubTiposNomina.LiquidacionPeriodica.Codigo, consecman = true });
            uow.DC.Add(new periodonomi { id = 3, fechainicio = new DateTime(2024, 3, 1), fechafin = new DateTime(2024, 3, 15), diasapagar = 15, numeroperiodo = 5, periocidadnominaID = 2 });
            uow.DC.Add(new tercero { id = "E1", nombre = "Empleado uno" });
            uow.DC.Add(new nomina { codigo = "1", nombre = "Administrativa", periocidadnominaID = 2 });
            uow.DC.Add(new contrato { id = 7, terceroID = "E1", nominaID = "1", fechaini = new DateTime(2020, 1, 1), fechafin = new DateTime(2030, 12, 31) });
            uow.DC.Add(new conceptonomina { codigo = "SUELDO", nombre = "Sueldo", tipo = TiposConceptoNomina.Devengado.Codigo });
            uow.DC.Add(new conceptonomina { codigo = "SALUD", nombre = "Salud", tipo = TiposConceptoNomina.Deducido.Codigo });
            uow.DC.SaveChanges();
        }

        using (var uow = NewUnitOfWork())
        {
            var documento = new documento { tipo = "NOM", tipodocID = "NOM", numero = "100", fecha = new DateTime(2024, 3, 15), periodonomiID = 3 };
            uow.DC.documento.Add(documento);
            var nominaVM = new DocNominaViewModel(DocNominaFactory.Create(documento, uow, NewUnitOfWork, periodonomiID: 3));
            var sueldo = new itnomiViewModel { itnomi = new itnomi { conceptoID = "SUELDO", contratoID = 7 } };
            var salud = new itnomiViewModel { itnomi = new itnomi { conceptoID = "SALUD", contratoID = 7 } };

            // the refresh runs in the background and cannot be awaited (async void)
            nominaVM.RefrescarDatos(sueldo);
            nominaVM.RefrescarDatos(salud);
            for (int i = 0; i < 100 && (sueldo.ConceptonomiResult == null || salud.ConceptonomiResult == null); i++) await Task.Delay(50);

            Assert.Equal((7, "SUELDO"), (sueldo.contratoDTO?.id, sueldo.ConceptonomiResult?.conceptonomina.codigo));
            Assert.Equal((7, "SALUD"), (salud.contratoDTO?.id, salud.ConceptonomiResult?.conceptonomina.codigo));
        }
    }
}
