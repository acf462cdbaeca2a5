using ERP.Constants;
using ERP.DAL;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Pritetra.WelneDor;

namespace Program.Tests;

/// <summary>
/// Payroll and commissions of 021 on the SQLite stand-in of the ERP database.
/// Payroll: the company's payroll is seeded in its tables (contract, salary history, funds, period, formulas,
/// concepts, fixed concepts, novelties, withholding tables); DocNominaFactory builds the half-month
/// document and loads its environment from them in a fresh unit of work, PreLiquidarContratos adds the
/// lines of the fixed concepts and novelties, LiquidarConceptos works out each line with the concept
/// formulas, which FuncionNomi's system variables feed (basic salary, period and shift hours, unpaid
/// leave, the transport aid and its limit of two minimum salaries), and the income tax by procedure 1
/// (UVT brackets); the document is saved through DocSaveManager.
/// Commissions: the commission rules are read by Comisiones, checked against a sale and each rule's formula is
/// worked out by FormulaComisionUtil with FuncionComi's variables.
/// Withholding: CalculadoraRetencionEmpleados' fixed-rate procedure of 2016 reads the employee's payroll data
/// (lines, limits, UVT, rates, codes, deductions) and clears only his monthly results of the application window.
/// Hand-worked figures: salary 2,000,000 a month, 240 hours a month, 8-hour shifts, a 15-day
/// period (120 hours), minimum salary 1,300,000, transport aid 162,000 a month, health and pension
/// 4% each of the salary earned.
/// </summary>
// The tests here set the process-wide ERPApplication.Current, as WelneDorDocumentsTests does in its
// constructor: both classes run in one test collection (xunit's default collection of that class),
// so never at the same time.
[Collection("Test collection for Program.Tests.WelneDorDocumentsTests")]
public class WelneDorPayrollTests : IDisposable
{
    private readonly string _dbPath = Path.Combine(Path.GetTempPath(), $"erp-payroll-{Guid.NewGuid():N}.db");

    private string ConnectionString => $"Data Source={_dbPath};Foreign Keys=False";

    private UnitOfWorkEF NewUnitOfWork() => UnitOfWorkEFFactory.Create(DCUtil.CreateOC2(ConnectionString));

    public WelneDorPayrollTests()
    {
        ERPApplication.Start(ConnectionString);
    }

    public void Dispose()
    {
        SqliteConnection.ClearAllPools();
        if (File.Exists(_dbPath)) File.Delete(_dbPath);
        if (File.Exists(_dbPath + ".th")) File.Delete(_dbPath + ".th");
    }

    private const int ContratoId = 7;
    private const string EmpleadoId = "80123456";
    private static readonly DateTime Inicio = new DateTime(2024, 3, 1);
    private static readonly DateTime Fin = new DateTime(2024, 3, 15);

    // Concept formulas of the company (table formula/itformula): each concept names its formula.
    private const string FSueldo = "SalarioBasico / HorasMesLaboral * (HorasPeriocidad - HorasLicenciaNoRemunerada)";
    private const string FAuxilio = "(SalarioBasicoMasAuxilioTransporteAplica - SalarioBasico) / HorasMesLaboral * (HorasPeriocidad - HorasLicenciaNoRemunerada)";

    /// <summary>
    /// The company's payroll in its tables: the NOM document type, the half-month period, the employee's
    /// contract (240 hours a month, 8-hour shifts, transport aid 162,000) with its salary in force and his
    /// health fund, the formulas (with the minimum salary and the contribution rates), the concepts naming
    /// them, each paid by a fixed concept of the payroll, and the unpaid leave registered as a novelty.
    /// </summary>
    private void SembrarNomina(decimal salario, string sueldoFormula = FSueldo, int horasLicencia = 0, bool conRetencion = false)
    {
        using var uow = NewUnitOfWork();
        var dc = uow.DC;
        dc.Database.EnsureCreated();
        dc.tipodoc.Add(new tipodoc { codigo = "NOM", clasedoc = ClasesComprobante.Nomina.Codigo, subtipodoc = SubTiposNomina.LiquidacionPeriodica.Codigo, consecman = true });
        dc.periodonomi.Add(new periodonomi { id = 3, fechainicio = Inicio, fechafin = Fin, diasapagar = 15, numeroperiodo = 5, periocidadnominaID = 2 });
        dc.tercero.AddRange(new tercero { id = EmpleadoId, nombre = "Empleado de prueba" }, new tercero { id = "EPS1", nombre = "Salud EPS" });
        dc.nomina.Add(new nomina { codigo = "1", nombre = "Administrativa", periocidadnominaID = 2 });
        dc.contrato.Add(new contrato
        {
            id = ContratoId, terceroID = EmpleadoId, nominaID = "1", fechaini = new DateTime(2020, 1, 1), fechafin = new DateTime(2030, 12, 31),
            horasmeslaboral = 240, horasturnolaboral = 8, horasturnolaboralapagar = 8, diasmeslaboral = 30, auxtrans = 162000m, tipocotizante = "1", tipoliquidacion = "1",
        });
        dc.histosalario.Add(new histosalario { contratoID = ContratoId, fechadesde = new DateTime(2023, 1, 1), fechahasta = new DateTime(2024, 12, 31), salariobasico = salario });
        dc.fondoempleado.Add(new fondoempleado { terceroID = EmpleadoId, fondoID = "EPS1", tipo = "EPS", fdesde = new DateTime(2020, 1, 1), fhasta = new DateTime(2030, 12, 31) });
        var formulas = new (string Codigo, string Expresion)[]
        {
            ("F_SUELDO", sueldoFormula), ("F_AUXTRA", FAuxilio), ("F_SALUD", "F_SUELDO * PORCSALUD / 100"), ("F_PENSION", "F_SUELDO * PORCPENSION / 100"),
            ("F_LICNR", "0"), ("F_RETEFTE", "RetencionEnLaFuente"), ("PORCSALUD", "4"), ("PORCPENSION", "4"), ("SMLV", "1300000"),
        }.ToDictionary(f => f.Codigo, f => (Formula: new formula { codigo = f.Codigo, nombre = f.Codigo }, f.Expresion));
        dc.formula.AddRange(formulas.Values.Select(f => f.Formula));
        dc.SaveChanges();
        dc.itformula.AddRange(formulas.Values.Select(f => new itformula { formulaID = f.Formula.id, expresion = f.Expresion, año = 2024, fechainicio = new DateTime(2024, 1, 1), fechafin = new DateTime(2024, 12, 31), vigente = true }));
        void Concepto(string codigo, CodNom clase, CodNom tipo, string varporcen = null, CodNom subclase = null, bool fijo = true)
        {
            dc.conceptonomina.Add(new conceptonomina { codigo = codigo, clase = clase.Codigo, subclase = subclase?.Codigo, tipo = tipo.Codigo, nombre = codigo, formula = formulas["F_" + codigo].Formula, varporcen = varporcen });
            if (fijo)
                dc.conceptofijo.Add(new conceptofijo { conceptonominaID = codigo, nominaID = "1", liquidar = true, tipo = tipo.Codigo });
        }
        Concepto("SUELDO", ClaseConceptoNomina.Salario, TiposConceptoNomina.Devengado);
        Concepto("AUXTRA", ClaseConceptoNomina.AuxilioDeTransporte, TiposConceptoNomina.Devengado);
        Concepto("SALUD", ClaseConceptoNomina.SaludTrabajador, TiposConceptoNomina.Deducido, "PORCSALUD");
        Concepto("PENSION", ClaseConceptoNomina.PensionTrabajador, TiposConceptoNomina.Deducido, "PORCPENSION");
        Concepto("LICNR", ClaseConceptoNomina.LicenciaSuspensionOComisionNoRemunerada, TiposConceptoNomina.Devengado, fijo: false);
        Concepto("RETEFTE", ClaseConceptoNomina.RetencionEnLaFuenteSalariosYOtrosLaborales, TiposConceptoNomina.Deducido, subclase: SubClaseConceptoNomina.RetencionEnLaFuente, fijo: conRetencion);
        if (horasLicencia > 0)
            dc.conceptonov.Add(new conceptonov { conceptonominaID = "LICNR", contratoID = ContratoId, periodonomiID = 3, horas = horasLicencia, liquidar = true });
        if (conRetencion)
        {
            // withholding classes of the concepts (conceptoretecod): income, pension, health; the UVT; the exempt
            // quarter (13), limit of exempt income and deductions: 40% of net income (16) and 1,340 UVT (17); the
            // brackets of the table (UVT): 0-95 nothing, 95-150 19%, 150-360 28% + 10 UVT
            dc.conceptoretecod.AddRange(new conceptoretecod { conceptonominaID = "SUELDO", claseid = 1, subclaseid = 1 },
                new conceptoretecod { conceptonominaID = "PENSION", claseid = 2, subclaseid = 20 }, new conceptoretecod { conceptonominaID = "SALUD", claseid = 2, subclaseid = 3 });
            dc.uvt.Add(new uvt { año = 2024, valor = 47065m });
            dc.limite.AddRange(new limite { año = 2024, claseid = 13, valor = 0.25m }, new limite { año = 2024, subclaseid = 16, valor = 0.40m }, new limite { año = 2024, subclaseid = 17, valor = 1340m });
            dc.reteporcefijo.AddRange(new reteporcefijo { vrdesde = 0, vrhasta = 95, tasa = 0 }, new reteporcefijo { vrdesde = 95, vrhasta = 150, tasa = 19, deduccion = 95 },
                new reteporcefijo { vrdesde = 150, vrhasta = 360, tasa = 28, deduccion = 150, adicion = 10 });
        }
        dc.SaveChanges();
    }

    /// <summary>
    /// The half-month payroll document as the program builds it in a fresh unit of work: DocNominaFactory
    /// (which loads the environment), the withholding tables when asked, the lines of the fixed concepts and
    /// novelties (PreLiquidarContratos) and, when asked, their liquidation.
    /// </summary>
    private static DocNomina Liquidar(UnitOfWorkEF uow, bool conRetencion = false, bool liquidar = true)
    {
        var documento = new documento { tipo = "NOM", tipodocID = "NOM", numero = "100", fecha = Fin, periodonomiID = 3 };
        uow.DC.documento.Add(documento);
        var doc = DocNominaFactory.Create(documento, uow, () => UnitOfWorkEFFactory.Create(ERPApplication.Current.CreateNewERPContext()), periodonomiID: 3);
        if (conRetencion)
        {
            doc.GetUvtResultsLoad();
            doc.GetLimiteResultsLoad();
            doc.GetRetePorceFijoResultsLoad();
            doc.GetConceptoReteCodResultsLoad();
            doc.GetRetePoliticaAplicaResultsLoad();
        }
        var contrato = Assert.Single(doc.ContratosVigentesDTO);
        doc.PreLiquidarContratos(doc.ContratosVigentesDTO, doc.ConceptofijoTodoDTO, doc.ConceptosnomiDTO, doc.CtasconceptonomiTodoDTO, doc.ConceptonovTodoDTO,
            doc.ConceptosNovEspecialesTodoDTO, doc.FondosempleadosTodoDTO, doc.ItnomiPeriodonominaSinDocActualDTO);
        if (liquidar)
            doc.LiquidarConceptos(contrato, null);
        return doc;
    }

    private static itnomi Line(DocNomina doc, string concepto) => doc.Documento.itnomis.Single(i => i.conceptoID == concepto);

    [Fact]
    public async Task W6_half_month_payroll_is_liquidated_from_the_tables_saved_and_posted_up_to_the_payroll_results_procedure()
    {
        SembrarNomina(2000000m);
        int id;
        using (var uow = NewUnitOfWork())
        {
            var doc = Liquidar(uow);

            // 2,000,000 / 240 hours x 120 hours
            Assert.Equal(1000000m, Line(doc, "SUELDO").valor);
            Assert.Equal(120m, Line(doc, "SUELDO").horas);
            Assert.Equal(15m, Line(doc, "SUELDO").dias);
            // 2,000,000 is at most twice 1,300,000: the aid applies, 162,000 / 240 x 120
            Assert.Equal(81000m, Line(doc, "AUXTRA").valor);
            // 4% of the salary earned, the percentage kept on the line
            Assert.Equal(40000m, Line(doc, "SALUD").valor);
            Assert.Equal(4m, Line(doc, "SALUD").porcen);
            Assert.Equal(40000m, Line(doc, "PENSION").valor);

            Assert.True(await doc.SaveDocumentAsync(new DocSaveManager(uow, doc.Documento)));
            id = doc.Documento.id;
        }

        using (var uow = NewUnitOfWork())
        {
            Assert.Equal(new[] { 40000m, 40000m, 81000m, 1000000m }, uow.DC.itnomi.Where(i => i.documentID == id).Select(i => i.valor).ToList().OrderBy(v => v));
            Assert.Equal(9, uow.DC.formula.Count());   // the concepts' formulas were not inserted again
        }

        // Its posting reads its lines, none from a novelty, and goes on to the procedure GetNomiResuLiquidaNomina
        using (var uow = NewUnitOfWork())
        {
            var error = Assert.ThrowsAny<SqliteException>(() => contabUtil.Imputar(id, ClasesComprobante.Nomina.Codigo, true, NewUnitOfWork, uow));
            Assert.Contains("EXEC", error.Message);
        }
    }

    [Fact]
    public void Salary_above_twice_the_minimum_gets_no_transport_aid()
    {
        SembrarNomina(3000000m);
        using var uow = NewUnitOfWork();

        var doc = Liquidar(uow);

        Assert.Equal(1500000m, Line(doc, "SUELDO").valor);
        Assert.Equal(0m, Line(doc, "AUXTRA").valor);
        Assert.Equal(60000m, Line(doc, "PENSION").valor);
    }

    [Fact]
    public void Unpaid_leave_in_the_period_is_neither_paid_nor_counted_for_the_aid_and_contributions()
    {
        // three days (24 hours) of unpaid leave registered as a novelty of the period
        SembrarNomina(2000000m, horasLicencia: 24);
        using var uow = NewUnitOfWork();

        var doc = Liquidar(uow);

        // 2,000,000 / 240 x (120 - 24)
        Assert.Equal(800000m, Line(doc, "SUELDO").valor);
        Assert.Equal(96m, Line(doc, "SUELDO").horas);
        Assert.Equal(64800m, Line(doc, "AUXTRA").valor);
        Assert.Equal(32000m, Line(doc, "SALUD").valor);
        Assert.Equal(32000m, Line(doc, "PENSION").valor);
    }

    [Fact]
    public void A_formula_that_does_not_parse_stops_the_liquidation_of_its_concept()
    {
        SembrarNomina(2000000m, sueldoFormula: "SalarioBasico / / HorasMesLaboral");
        using var uow = NewUnitOfWork();

        // the concepts are worked out one by one below, so the failing one can be seen on its own
        var doc = Liquidar(uow, liquidar: false);

        var contrato = doc.ContratosVigentesDTO.Single();
        var lineas = doc.Documento.itnomis.ToList();
        Assert.ThrowsAny<Flee.PublicTypes.ExpressionCompileException>(() => doc.CalcularConcepto(Line(doc, "SUELDO"), contrato, lineas, new Dictionary<string, decimal>()));
        Assert.Equal(0m, Line(doc, "SUELDO").valor);
        // a concept whose formula parses still liquidates
        Assert.Equal(81000m, doc.CalcularConcepto(Line(doc, "AUXTRA"), contrato, lineas, new Dictionary<string, decimal>()));
    }

    [Fact]
    public void Income_tax_is_withheld_by_procedure_1_over_the_month_less_contributions_and_the_exempt_quarter()
    {
        SembrarNomina(20000000m, conRetencion: true);
        using var uow = NewUnitOfWork();

        var doc = Liquidar(uow, conRetencion: true);

        // salary 10,000,000 for the half month; pension and health 400,000 each
        Assert.Equal(10000000m, Line(doc, "SUELDO").valor);
        // net income 9,200,000; less the exempt 25% (2,300,000, under the 40% limit): 6,900,000 =
        // 146.6 UVT, in the 19% bracket: (146.6 - 95) x 19% x 47,065 = 461,476.75, to thousands
        Assert.Equal(461000m, Line(doc, "RETEFTE").valor);
        var traza = uow.DC.reteresultado.Local.Where(r => r.contratoID == ContratoId).ToList();
        Assert.Contains(traza, r => r.detalle.StartsWith("Cálculo resultado: subtotal3") && r.valor == 6900000m);
        Assert.Contains(traza, r => r.detalle.StartsWith("*Retención resultado") && r.valor == 461000m);
    }

    [Fact]
    public void Company_formulas_are_read_from_the_database_in_the_version_in_force_at_the_document_date()
    {
        using (var uow = NewUnitOfWork())
        {
            var sueldo = new formula { codigo = "F_SUELDO", nombre = "Sueldo" };
            var dias = new formula { codigo = "DIASMES", nombre = "Dias del mes" };
            uow.DC.formula.AddRange(sueldo, dias);
            uow.DC.SaveChanges();
            uow.DC.itformula.AddRange(
                new itformula { formulaID = sueldo.id, expresion = "SalarioBasico / DIASMES * 10", fechainicio = new DateTime(2023, 1, 1), fechafin = new DateTime(2023, 12, 31) },
                new itformula { formulaID = sueldo.id, expresion = "SalarioBasico / HorasMesLaboral * HorasPeriocidad", fechainicio = new DateTime(2024, 1, 1), fechafin = new DateTime(2024, 12, 31) },
                new itformula { formulaID = dias.id, expresion = "30", fechainicio = new DateTime(2020, 1, 1), fechafin = new DateTime(2030, 12, 31) });
            uow.DC.conceptonomina.Add(new conceptonomina { codigo = "SUELDO", clase = ClaseConceptoNomina.Salario.Codigo, formulaID = sueldo.id });
            uow.DC.SaveChanges();
        }

        using (var uow = NewUnitOfWork())
        {
            var vars = VarsCollection.ConstruirColeccion(Fin, () => NewUnitOfWork(), uow);
            Assert.Equal("SalarioBasico / HorasMesLaboral * HorasPeriocidad", vars["F_SUELDO"].Expresion);
            Assert.Equal(TipoVarNomi.FormulaConcepto, vars["F_SUELDO"].Tipo);
            Assert.Equal(TipoVarNomi.FormulaLibre, vars["DIASMES"].Tipo);
            Assert.Equal(TipoVarNomi.FuncionSistema, vars["SalarioBasico"].Tipo);

            // the collection of a document of 2023 takes the 2023 version
            var vars2023 = VarsCollection.ConstruirColeccion(new DateTime(2023, 6, 30), () => NewUnitOfWork(), uow);
            Assert.Equal("SalarioBasico / DIASMES * 10", vars2023["F_SUELDO"].Expresion);
            Assert.Equal(new[] { "DIASMES", "SalarioBasico" }, vars2023["F_SUELDO"].Variables.OrderBy(v => v, StringComparer.Ordinal));
        }
    }

    [Fact]
    public void Fixed_rate_withholding_2016_reads_the_employee_data_and_clears_only_his_monthly_results_of_the_window()
    {
        var desde = new DateTime(2023, 12, 1);            // 12 months accumulated ...
        var hasta = new DateTime(2024, 11, 30);
        var iniAplica = new DateTime(2024, 12, 1);        // ... for the month of application
        var finAplica = new DateTime(2024, 12, 31);
        const string otro = "79000111";

        // The withholding results live in schema th of the ERP database: here a database of their own, attached
        // to the connection of the job's unit of work.
        using (var th = new SqliteConnection($"Data Source={_dbPath}.th"))
        {
            th.Open();
            void Sql(string sql, params object[] valores)
            {
                using var cmd = th.CreateCommand();
                cmd.CommandText = sql;
                for (int i = 0; i < valores.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, valores[i]);
                cmd.ExecuteNonQuery();
            }
            Sql("CREATE TABLE reteresultado (id INTEGER PRIMARY KEY, terceroID TEXT, fechainiaplica TEXT, fechafinaplica TEXT, procedimiento INTEGER)");
            void Resultado(int id, string tercero, DateTime ini, DateTime fin, int procedimiento) =>
                Sql("INSERT INTO reteresultado VALUES (@p0, @p1, @p2, @p3, @p4)", id, tercero, ini, fin, procedimiento);
            Resultado(1, EmpleadoId, iniAplica, finAplica, ReteProcedimiento.Mensualmente);     // the one to clear
            Resultado(2, EmpleadoId, iniAplica, finAplica, 2);                                  // another procedure
            Resultado(3, EmpleadoId, new DateTime(2024, 11, 1), finAplica, ReteProcedimiento.Mensualmente);  // another start
            Resultado(4, EmpleadoId, iniAplica, new DateTime(2024, 12, 15), ReteProcedimiento.Mensualmente); // another end
            Resultado(5, otro, iniAplica, finAplica, ReteProcedimiento.Mensualmente);          // another employee
        }
        using (var uow = NewUnitOfWork())
        {
            var dc = uow.DC;
            dc.Database.EnsureCreated();

            // The employee's data: minimum salary of the next year, UVT, fixed rates, concept codes (salary
            // class 1/1, health class 3), monthly deductions and his payroll lines (with another employee's).
            var smlv = new formula { codigo = "SMLV", nombre = "Salario minimo" };
            dc.formula.Add(smlv);
            dc.SaveChanges();
            dc.itformula.Add(new itformula { formulaID = smlv.id, año = 2025, expresion = "1423500", fechainicio = new DateTime(2025, 1, 1), fechafin = new DateTime(2025, 12, 31) });
            dc.AddRange(new limite { año = 2024, subclaseid = 9, valor = 95 }, new limite { año = 2024, subclaseid = 10, valor = 0.25m }, new limite { año = 2024, subclaseid = 11, valor = 240 },
                        new limite { año = 2024, claseid = 12, valor = 100 }, new limite { año = 2024, claseid = 4, valor = 0.3m });
            dc.AddRange(new uvt { año = 2023, valor = 42412m }, new uvt { año = 2024, valor = 47065m }, new uvt { año = 2025, valor = 49799m });
            dc.Add(new reteporcefijo { vrdesde = 0m, vrhasta = 95m, tasa = 0m });
            dc.AddRange(new conceptoretecod { conceptonominaID = "SUELDO", claseid = 1, subclaseid = 1 }, new conceptoretecod { conceptonominaID = "SALUD", claseid = 3, subclaseid = 1 });
            dc.Add(new retededucmensual { terceroID = EmpleadoId, clase = 5, subclase = 1, fechaini = desde, fechafin = hasta, valor = 100000m });
            dc.AddRange(new tercero { id = EmpleadoId, nombre = "Empleado" }, new tercero { id = otro, nombre = "Otro" });
            dc.AddRange(new contrato { id = ContratoId, terceroID = EmpleadoId, fechaini = new DateTime(2020, 1, 1), fechafin = new DateTime(2030, 12, 31) },
                        new contrato { id = 8, terceroID = otro, fechaini = new DateTime(2020, 1, 1), fechafin = new DateTime(2030, 12, 31) });
            var nomina = new documento { tipo = "NOM", tipodocID = "NOM", numero = "200", fecha = new DateTime(2024, 6, 30), empresaID = 1 };
            nomina.itnomis.Add(new itnomi { contratoID = ContratoId, terceroID = EmpleadoId, conceptoID = "SUELDO", valor = 4000000m, salariobasico = 4000000m });
            nomina.itnomis.Add(new itnomi { contratoID = ContratoId, terceroID = EmpleadoId, conceptoID = "SALUD", valor = 160000m, salariobasico = 4000000m });
            nomina.itnomis.Add(new itnomi { contratoID = 8, terceroID = otro, conceptoID = "SUELDO", valor = 1500000m, salariobasico = 1500000m });
            dc.Add(nomina);
            dc.SaveChanges();
        }

        using var uow2 = NewUnitOfWork();
        uow2.DC.Database.OpenConnection();
        uow2.DC.Database.ExecuteSqlRaw("ATTACH DATABASE {0} AS th", _dbPath + ".th");
        var calculadora = new CalculadoraRetencionEmpleados(uow2);
        Assert.Equal(decimal.Zero, calculadora.fnProc2CalculoReteporceAplicaFijoMetodo2016(EmpleadoId, desde, hasta, 1, iniAplica, finAplica));

        // Only the employee's monthly-procedure results of that application window are gone.
        Assert.Equal(new long[] { 2, 3, 4, 5 }, uow2.DC.Database.SqlQueryRaw<long>("SELECT id AS Value FROM th.reteresultado ORDER BY id").ToList());
    }

    [Fact]
    public void A_minimum_wage_line_without_year_begun_in_an_earlier_year_still_sets_the_transport_aid_limit()
    {
        SembrarNomina(2000000m);
        using (var uow = NewUnitOfWork())
        {
            // the minimum salary's line has no year and is in force since 2023
            var formulaID = uow.DC.formula.Single(f => f.codigo == "SMLV").id;
            var smlv = uow.DC.itformula.Single(i => i.formulaID == formulaID);
            smlv.año = null;
            smlv.fechainicio = new DateTime(2023, 1, 1);
            uow.DC.SaveChanges();
        }
        using var uow2 = NewUnitOfWork();

        var doc = Liquidar(uow2);

        Assert.Equal(1300000m, doc.SMLV);
        Assert.Equal(81000m, Line(doc, "AUXTRA").valor);
    }

    [Fact]
    public void Bonus_averages_company_paid_illness_hours_and_filed_hours_are_known_to_formulas()
    {
        using var uow = NewUnitOfWork();
        var vars = VarsCollection.ConstruirColeccion(Fin, () => NewUnitOfWork(), uow);

        foreach (var nombre in new[] { "PromedioSalarioVariablePrima", "PromedioSalarioVariableSinAuxTransPrima", "HorasIncEnfermedadGeneralEmpresa", "CantidadHorasLaboradasRadicadas" })
            Assert.Equal(TipoVarNomi.FuncionSistema, vars[nombre].Tipo);
    }

    [Fact]
    public void A_negative_appropriation_line_is_posted_on_the_opposite_sides_of_a_positive_one()
    {
        SembrarNomina(2000000m);
        int id;
        using (var seed = NewUnitOfWork())
        {
            // a severance appropriation (expense 510530 against the provision 261005) reversed by 50,000
            seed.DC.conceptonomina.Add(new conceptonomina { codigo = "CESCAU", clase = ClaseConceptoNomina.CesantiasCausadas.Codigo, tipo = TiposConceptoNomina.ApropiacionPrestacional.Codigo, nombre = "Cesantias" });
            seed.DC.ctasconceptonomi.Add(new ctasconceptonomi { conceptonominaID = "CESCAU", ctadebitoID = "510530", ctacreditoID = "261005" });
            var nomina = new documento { tipo = "NOM", tipodocID = "NOM", numero = "300", fecha = Fin };
            nomina.itnomis.Add(new itnomi { contratoID = ContratoId, terceroID = EmpleadoId, conceptoID = "CESCAU", valor = -50000m });
            seed.DC.documento.Add(nomina);
            seed.DC.SaveChanges();
            id = nomina.id;
        }
        using var uow = NewUnitOfWork();
        var lineas = uow.DC.itnomi.Include(t => t.contrato.nomina).Include(t => t.conceptonomina.ctasconceptonomis).Where(t => t.documentID == id).ToList();
        ImpuNomina.TercerosDTO = uow.DC.tercero.ToList();
        var asientos = new List<itcontab>();

        ImpuNomina.ImputarEmpleadoOtrosConceptos(uow, new DocumentNominaInfoResult { documentID = id }, lineas, asientos);

        Assert.Equal((0m, 50000m), asientos.Where(a => a.cuentaID == "510530").Select(a => (a.debito, a.credito)).Single());
        Assert.Equal((50000m, 0m), asientos.Where(a => a.cuentaID == "261005").Select(a => (a.debito, a.credito)).Single());
    }

    [Fact]
    public void An_earning_line_that_carries_its_own_account_is_posted_as_a_debit()
    {
        SembrarNomina(2000000m);
        int id;
        using (var seed = NewUnitOfWork())
        {
            // overtime of 300,000 on the line's own account 510515; salaries payable 250505 from the payroll's account group
            seed.DC.grupoctas.Add(new grupoctas { id = "G1", nombre = "Nomina", ctasalariopagarID = "250505" });
            seed.DC.nomina.Single().grupoctasID = "G1";
            seed.DC.conceptonomina.Add(new conceptonomina { codigo = "HEXTRA", clase = ClaseConceptoNomina.HorasExtra.Codigo, tipo = TiposConceptoNomina.Devengado.Codigo, nombre = "Horas extra" });
            seed.DC.ctasconceptonomi.Add(new ctasconceptonomi { conceptonominaID = "HEXTRA", ctadebitoID = "510506" });
            var nomina = new documento { tipo = "NOM", tipodocID = "NOM", numero = "400", fecha = Fin };
            nomina.itnomis.Add(new itnomi { contratoID = ContratoId, terceroID = EmpleadoId, conceptoID = "HEXTRA", cuentaID = "510515", valor = 300000m });
            seed.DC.documento.Add(nomina);
            seed.DC.SaveChanges();
            id = nomina.id;
            // the rows of the final-adjustments procedure (GetNomiResuLiquidaNomina): none for a plain period
            seed.DC.Database.ExecuteSqlRaw("CREATE TABLE proc_GetNomiResuLiquidaNomina (contratoID INTEGER)");
        }
        using var uow = UnitOfWorkEFFactory.Create(IntegrationExternalTests.DialectContext(ConnectionString));
        var lineas = uow.DC.itnomi.Where(t => t.documentID == id).ToList();
        var asientos = new List<itcontab>();

        ImpuNomina.ImputarEmpleadoDV_DD_SS(uow, new DocumentNominaInfoResult { documentID = id, Tipodoc = uow.DC.tipodoc.Single(), subtipodoc = SubTiposNomina.LiquidacionPeriodica.Codigo }, lineas, asientos);

        Assert.Equal((300000m, 0m), asientos.Where(a => a.cuentaID == "510515").Select(a => (a.debito, a.credito)).Single());
        Assert.Equal((0m, 300000m), asientos.Where(a => a.cuentaID == "250505").Select(a => (a.debito, a.credito)).Single());
    }

    // ---------------------------------------------------------------- commissions

    [Fact]
    public void Salesperson_commission_on_collections_comes_from_the_rule_formula()
    {
        using (var uow = NewUnitOfWork())
        {
            uow.DC.grupoter.Add(new grupoter { codigo = "VEND-NORTE", fcreo = DateTime.Today, fupdate = DateTime.Today });
            uow.DC.tergrupo.Add(new tergrupo { grupoterID = "VEND-NORTE", terceroID = "V01", fcreo = DateTime.Today, fupdate = DateTime.Today });
            var grupo = new gruporegla { tipo = TipoRegla.Comision.Codigo, tipocomision = TipoComision.Recaudo.Codigo };
            uow.DC.gruporegla.Add(grupo);
            var norte = new regla { nombre = "RecaudoNorte", formula = "Recaudo * TASA_RECAUDO", activa = true, gruporegla = grupo, grupovendID = "VEND-NORTE" };
            norte.reglaarts.Add(new reglaart { lineaID = "L1" });   // only sales of line L1
            uow.DC.regla.Add(norte);
            uow.DC.regla.Add(new regla { nombre = "Inactiva", formula = "Recaudo", activa = false, gruporegla = grupo });
            // the company's commission formulas
            uow.DC.varformula.Add(new varformula { codigo = "TASA_RECAUDO", expresion = "0.025", tipo = TipoFormula.Comisiones.Codigo });
            uow.DC.SaveChanges();
        }

        using (var uow = NewUnitOfWork())
        {
            var reglas = Comisiones.ObtenerReglasAEvaluar(TipoComision.Recaudo.Codigo, uow.DC, Inicio, Fin);
            var regla = Assert.Single(reglas);
            Assert.Equal("V01", Assert.Single(regla.grupovendedor.tergrupos).terceroID);

            // the rule takes the sales of its seller group in its line only
            Assert.True(new Comisiones().ValidarReglaParaVenta(new VentasComi_Result { grupovendID = "VEND-NORTE", lineaID = "L1" }, uow, regla));
            Assert.False(new Comisiones().ValidarReglaParaVenta(new VentasComi_Result { grupovendID = "VEND-NORTE", lineaID = "L2" }, uow, regla));
            Assert.False(new Comisiones().ValidarReglaParaVenta(new VentasComi_Result { grupovendID = "VEND-SUR", lineaID = "L1" }, uow, regla));

            // the commission formulas and the system variables
            var vars = FormulaComisionUtil.ConstruirColeccionVariablesGlobales(() => NewUnitOfWork(), uow);
            var info = new DatosParaFormulComision
            {
                OC = uow.DC,
                Regla = regla,
                vendedorID = "V01",
                Recaudo = new RecaudoComi_Result { RecaudoTotalPeriodo = 8400000m },
            };

            // 2.5% of 8,400,000 collected
            Assert.Equal(210000m, FormulaComisionUtil.CalcularFComision(info, vars));
            // the rule's own variable is taken out again, so the next rule can be worked out
            Assert.False(vars.ContainsKey(regla.nombre));
        }
    }

    [Fact]
    public async Task Sales_commission_rate_follows_the_goal_compliance()
    {
        using (var uow = NewUnitOfWork())
        {
            // a sales rule whose article item carries the seller's goal of 10,000,000
            var meta = new meta { clasemeta = 1 };
            meta.metaitems.Add(new metaitem { vendedorID = "V01", valormeta = 10000000m, valorcumplido = 10000000m });
            var grupo = new gruporegla { tipo = TipoRegla.Comision.Codigo, tipocomision = "Ventas" };
            var nueva = new regla { nombre = "VentasEscalonadas", formula = "If(PCumplimientoMeta >= 1.0, VentasVend * 0.05, VentasVend * 0.02)", activa = true, gruporegla = grupo };
            nueva.reglaarts.Add(new reglaart { meta = meta });
            uow.DC.regla.Add(nueva);
            uow.DC.SaveChanges();
        }

        using var uow2 = NewUnitOfWork();
        var regla = Assert.Single(Comisiones.ObtenerReglasAEvaluar("Ventas", uow2.DC, Inicio, Fin));
        Assert.Equal("V01", Assert.Single(await new Comisiones().GetMetas(uow2, 1, FechaDesde: Inicio, FechaHasta: Fin)).VendedorID);
        var vars = FormulaComisionUtil.ConstruirColeccionVariablesGlobales(() => NewUnitOfWork(), uow2);

        decimal Comision(decimal ventas) => FormulaComisionUtil.CalcularFComision(new DatosParaFormulComision
        {
            Regla = regla,
            vendedorID = "V01",
            ReglaartMetas = regla.reglaarts.ToList(),
            Venta = new VentasComi_Result { vrtotventaNeta = ventas },
        }, vars);

        // 12,000,000 sold against a goal of 10,000,000: 120% reached, 5%
        Assert.Equal(600000m, Comision(12000000m));
        // 8,000,000 sold: 80% reached, 2%
        Assert.Equal(160000m, Comision(8000000m));
    }

    [Fact]
    public void A_commission_formula_that_does_not_parse_is_refused()
    {
        using var uow = NewUnitOfWork();
        var vars = FormulaComisionUtil.ConstruirColeccionVariablesGlobales(() => NewUnitOfWork(), uow);
        var info = new DatosParaFormulComision { Regla = new regla { nombre = "Rota", formula = "Recaudo * * 2" }, Recaudo = new RecaudoComi_Result { RecaudoTotalPeriodo = 100m } };

        Assert.ThrowsAny<Flee.PublicTypes.ExpressionCompileException>(() => FormulaComisionUtil.CalcularFComision(info, vars));
    }

    // A rule whose formula fails for one seller (a division by a zero collection) is still worked
    // out for the next seller with the same collection of variables.
    [Fact]
    public void A_commission_rule_that_fails_for_one_seller_is_worked_out_for_the_next()
    {
        using var uow = NewUnitOfWork();
        var vars = FormulaComisionUtil.ConstruirColeccionVariablesGlobales(() => NewUnitOfWork(), uow);
        var regla = new regla { nombre = "PorRecaudo", formula = "1000 / Recaudo" };
        DatosParaFormulComision Datos(decimal recaudo) => new DatosParaFormulComision { Regla = regla, Recaudo = new RecaudoComi_Result { RecaudoTotalPeriodo = recaudo } };

        Assert.Throws<DivideByZeroException>(() => FormulaComisionUtil.CalcularFComision(Datos(0m), vars));
        Assert.Equal(20m, FormulaComisionUtil.CalcularFComision(Datos(50m), vars));
    }

    [Fact]
    public void Goal_compliance_and_provider_percentages_are_taken_over_the_goal_and_the_provider_sales()
    {
        // the seller's goal is 10,000,000, of which 6,000,000 were reached so far; 8,000,000 sold: 80%
        var meta = new meta { clasemeta = 1 };
        meta.metaitems.Add(new metaitem { vendedorID = "V01", valormeta = 10000000m, valorcumplido = 6000000m });
        var cumplimiento = new DatosParaFormulComision
        {
            vendedorID = "V01",
            ReglaartMetas = new List<reglaart> { new reglaart { meta = meta } },
            Venta = new VentasComi_Result { vrtotventaNeta = 8000000m },
        };
        Assert.Equal(0.8m, (decimal)FuncionComi.GetValor("PCumplimientoMeta", cumplimiento));

        // the rule's provider P1 sold 2,000 with a discount of 100 and a cost of 1,500 (P2's sale is left out)
        var regla = new regla { nombre = "Proveedor" };
        regla.reglaarts.Add(new reglaart { proveedorID = "P1" });
        var proveedor = new DatosParaFormulComision
        {
            Regla = regla,
            ProveedoresArt = new List<KeyValuePair<string, string>> { new("A1", "P1"), new("A2", "P2") },
            ListadoVentasVendedor = new List<VentasComi_Result>
            {
                new VentasComi_Result { articuloID = "A1", vrsubtotal = 2000m, vrdto = 100m, vrcostotal = 1500m },
                new VentasComi_Result { articuloID = "A2", vrsubtotal = 9000m, vrdto = 900m, vrcostotal = 1000m },
            },
        };
        // discount 100 / 2,000 = 5%; profit (2,000 - 1,500) / 2,000 = 25%
        Assert.Equal(0.05m, (decimal)FuncionComi.GetValor("PorcentajeDescuentoPorProveedor", proveedor));
        Assert.Equal(0.25m, (decimal)FuncionComi.GetValor("PorcentajeUtilidadPorProveedor", proveedor));
    }

    // The rule's lines, articles and providers are matched as whole codes: a sale of line L1 or of no line is not
    // one of line L10, article A1 is not A10, and a rule with two providers takes the sales of both.
    [Fact]
    public void Sales_by_line_and_provider_take_only_the_rule_codes()
    {
        using var uow = NewUnitOfWork();
        var vars = FormulaComisionUtil.ConstruirColeccionVariablesGlobales(() => NewUnitOfWork(), uow);
        var regla = new regla { nombre = "PorLinea", formula = "VrSubTotalVentaLineaVendedor" };
        regla.reglaarts.Add(new reglaart { lineaID = "L10", proveedorID = "P1" });
        regla.reglaarts.Add(new reglaart { proveedorID = "P2" });
        regla.reglaarts.Add(new reglaart { articuloID = "A10" });
        var info = new DatosParaFormulComision
        {
            Regla = regla,
            ProveedoresArt = new List<KeyValuePair<string, string>> { new("A1", "P1"), new("A2", "P2"), new("A3", "P3") },
            ListadoVentasVendedor = new List<VentasComi_Result>
            {
                new VentasComi_Result { articuloID = "A1", lineaID = "L10", vrsubtotal = 1000m },
                new VentasComi_Result { articuloID = "A2", lineaID = "L1", vrsubtotal = 200m },
                new VentasComi_Result { articuloID = "A3", lineaID = "", vrsubtotal = 30m },
            },
        };

        Assert.Equal(1000m, FormulaComisionUtil.CalcularFComision(info, vars));
        Assert.Equal(1200m, (decimal)FuncionComi.GetValor("VrSubTotalVentaProveedorVendedor", info));
        Assert.Equal(0m, (decimal)FuncionComi.GetValor("VrSubTotalVentaArticuloVendedor", info));
    }

    // With no child groups the group's sales come to 0, and the rule's formula works out on it like on any amount.
    [Fact]
    public void A_rule_on_the_group_sales_with_no_child_groups_comes_to_zero()
    {
        using var uow = NewUnitOfWork();
        var vars = FormulaComisionUtil.ConstruirColeccionVariablesGlobales(() => NewUnitOfWork(), uow);
        var regla = new regla { nombre = "PorGrupo", formula = "VrSubTotalVentaGrupoVendedor * 0.05" };

        Assert.Equal(0m, FormulaComisionUtil.CalcularFComision(new DatosParaFormulComision { Regla = regla, ListadoVentasVendedor = new() }, vars));
    }
}
