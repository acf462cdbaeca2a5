using ERP.Constants;
using ERP.DAL;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.DTO.Payroll;
using ERP.Entities.Results;
using ERP.Entities.Results.Payroll;
using ERP.Entities.Results.Payroll.Taxes;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Pritetra.WelneDor;

namespace Program.Tests;

/// <summary>
/// Payroll (job W6) and commissions (job W18) of 021 on the SQLite stand-in of the ERP database.
/// W6: DocNomina liquidates an employee's half-month period line by line with the concept formulas,
/// which FuncionNomi's system variables feed (basic salary, period and shift hours, unpaid leave,
/// the transport aid and its limit of two minimum salaries), and withholds the income tax by
/// procedure 1 (UVT brackets). The data the payroll procedures give on SQL Server (contracts,
/// worked hours, formulas, tax tables) is handed to the builder as those procedures return it.
/// One test builds the document as the program does (DocNominaFactory, CargarEntornoNomina) from
/// the tables, the flat procedure reads answered from proc_ tables (SqlServerDialectConnection).
/// W18: the commission rules are read by Comisiones and each rule's formula is worked out by
/// FormulaComisionUtil with FuncionComi's variables.
/// W6 also: CalculadoraRetencionEmpleados' fixed-rate procedure of 2016 reads the employee's payroll data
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

    public void Dispose()
    {
        SqliteConnection.ClearAllPools();
        if (File.Exists(_dbPath)) File.Delete(_dbPath);
    }

    private const int ContratoId = 7;
    private const string EmpleadoId = "80123456";
    private static readonly DateTime Inicio = new DateTime(2024, 3, 1);
    private static readonly DateTime Fin = new DateTime(2024, 3, 15);

    // Concept formulas of the company (table formula/itformula): each concept names its formula.
    private const string FSueldo = "SalarioBasico / HorasMesLaboral * (HorasPeriocidad - HorasLicenciaNoRemunerada)";
    private const string FAuxilio = "(SalarioBasicoMasAuxilioTransporteAplica - SalarioBasico) / HorasMesLaboral * (HorasPeriocidad - HorasLicenciaNoRemunerada)";

    private sealed class Nomina
    {
        public DocNomina Doc;
        public UnitOfWorkEF UoW;
        public ContratoDTO Contrato;
        public itnomi Line(string concepto) => Doc.Documento.itnomis.Single(i => i.conceptoID == concepto);
    }

    private static ConceptonominaResult Concepto(string codigo, string clase, string tipo, int formulaId, string subclase = null, string varporcen = null) =>
        new ConceptonominaResult
        {
            codigo = codigo,
            codigoformula = "F_" + codigo,
            clase = clase,
            SubClase = subclase,
            tipo = tipo,
            nombre = codigo,
            nomformula = "F_" + codigo,
            conceptonomina = new conceptonomina { codigo = codigo, clase = clase, subclase = subclase, tipo = tipo, nombre = codigo, formulaID = formulaId, varporcen = varporcen },
        };

    private static ItFormulaDTO Formula(int id, string codigo, string expresion, bool deConcepto = true) =>
        new ItFormulaDTO
        {
            formula = new formula { id = id, codigo = codigo, nombre = codigo },
            itformula = new itformula { id = id, formulaID = id, expresion = expresion, fechainicio = new DateTime(2024, 1, 1), fechafin = new DateTime(2024, 12, 31), año = 2024, vigente = true },
            formutieneconcepto = deConcepto,
        };

    private static itnomi Linea(ConceptonominaResult c, decimal salario, bool novedad = false, decimal? horas = null) =>
        new itnomi { conceptoID = c.codigo, conceptonomina = c.conceptonomina, contratoID = ContratoId, terceroID = EmpleadoId, salariobasico = salario, esnovedad = novedad, horas = horas, cada = 0 };

    /// <summary>
    /// A payroll document of the half-month period for one employee, with the lines given (concept,
    /// and for novelties the hours) and the company formulas, as DocNomina has them once
    /// CargarEntornoNomina has read the payroll procedures.
    /// </summary>
    private Nomina NuevaNomina(decimal salario, string sueldoFormula = FSueldo, int horasLicencia = 0, bool conRetencion = false)
    {
        var uow = NewUnitOfWork();
        var sueldo = Concepto("SUELDO", ClaseConceptoNomina.Salario.Codigo, TiposConceptoNomina.Devengado.Codigo, 1);
        var auxilio = Concepto("AUXTRA", ClaseConceptoNomina.AuxilioDeTransporte.Codigo, TiposConceptoNomina.Devengado.Codigo, 2);
        var salud = Concepto("SALUD", ClaseConceptoNomina.SaludTrabajador.Codigo, TiposConceptoNomina.Deducido.Codigo, 3, varporcen: "PORCSALUD");
        var pension = Concepto("PENSION", ClaseConceptoNomina.PensionTrabajador.Codigo, TiposConceptoNomina.Deducido.Codigo, 4, varporcen: "PORCPENSION");
        var licencia = Concepto("LICNR", ClaseConceptoNomina.LicenciaSuspensionOComisionNoRemunerada.Codigo, TiposConceptoNomina.Devengado.Codigo, 5);
        var retencion = Concepto("RETEFTE", ClaseConceptoNomina.RetencionEnLaFuenteSalariosYOtrosLaborales.Codigo, TiposConceptoNomina.Deducido.Codigo, 6, subclase: SubClaseConceptoNomina.RetencionEnLaFuente.Codigo);
        var conceptos = new List<ConceptonominaResult> { sueldo, auxilio, salud, pension, licencia, retencion };

        var formulas = new List<ItFormulaDTO>
        {
            Formula(1, "F_SUELDO", sueldoFormula),
            Formula(2, "F_AUXTRA", FAuxilio),
            Formula(3, "F_SALUD", "F_SUELDO * PORCSALUD / 100"),
            Formula(4, "F_PENSION", "F_SUELDO * PORCPENSION / 100"),
            Formula(5, "F_LICNR", "0"),
            Formula(6, "F_RETEFTE", "RetencionEnLaFuente"),
            Formula(7, "PORCSALUD", "4", deConcepto: false),
            Formula(8, "PORCPENSION", "4", deConcepto: false),
        };
        // each concept points at its formula (conceptonomina.formulaID)
        foreach (var c in conceptos)
            c.conceptonomina.formula = formulas.Single(f => f.formula.id == c.conceptonomina.formulaID).formula;

        var periodo = new periodonomi { id = 3, fechainicio = Inicio, fechafin = Fin, diasapagar = 15, numeroperiodo = 5, periocidadnominaID = 2 };
        var documento = new documento
        {
            tipo = "NOM",
            numero = "100",
            fecha = Fin,
            periodonomiID = periodo.id,
            periodonomi = periodo,
            tipodoc = new tipodoc { codigo = "NOM", clasedoc = ClasesComprobante.Nomina.Codigo, subtipodoc = SubTiposNomina.LiquidacionPeriodica.Codigo },
        };
        documento.itnomis.Add(Linea(sueldo, salario));
        documento.itnomis.Add(Linea(auxilio, salario));
        documento.itnomis.Add(Linea(salud, salario));
        documento.itnomis.Add(Linea(pension, salario));
        if (horasLicencia > 0)
            documento.itnomis.Add(Linea(licencia, salario, novedad: true, horas: horasLicencia));
        if (conRetencion)
            documento.itnomis.Add(Linea(retencion, salario));

        var contrato = new ContratoDTO
        {
            id = ContratoId,
            TerceroID = EmpleadoId,
            NominaID = "1",
            nomempleado = "Empleado de prueba",
            fechaini = new DateTime(2020, 1, 1),
            fechafin = new DateTime(2030, 12, 31),
            HorasMesLaboral = 240,
            HorasTurnoLaboral = 8,
            HorasTurnoLaboralAPagar = 8,
            DiasMesLaboral = 30,
            auxtransAplica = 162000m,
            tipocotizante = "1",
            Tipoliquidacion = "1",
            sueldobasicoperiodo = salario,
        };

        var doc = new DocNomina(documento, uow, () => NewUnitOfWork());
        doc.PayRollSettings = doc.ParametrosNomina;
        doc.SMLV = 1300000m;
        doc.ConceptosnomiDTO = conceptos;
        doc.ItformulaTodoDTO = formulas;
        doc.ContratosVigentesDTO = new List<ContratoDTO> { contrato };
        doc.PeriodonomiDTO = new PeriodoNomiDTO { periodonomi = periodo, fechainicio = Inicio, fechafin = Fin, dias = 15 };
        // The period's worked hours as GetHorasLabDTO gives them: the period's hours less the leave.
        doc.horaslabPeriodoDTO = new List<HorasLabDTO> { new HorasLabDTO { ContratoID = ContratoId, periodonomiID = periodo.id, SalarioBasicoAplica = salario, canthoraslab = 120 - horasLicencia } };
        doc.ItnomiVacacionesTodoDTO = new List<ItNomiDTO>();
        doc.ItnomiPeriodonominaSinDocActualDTO = new List<ItNomiDTO>();
        doc.ConceptonovTodoDTO = new List<ConceptoNovDTO>();
        doc.retepoliticaaplicaDTO = new List<RetePoliticaAplicaResult>();
        return new Nomina { Doc = doc, UoW = uow, Contrato = contrato };
    }

    [Fact]
    public void Half_month_is_liquidated_with_salary_transport_aid_health_and_pension_from_the_formulas()
    {
        var n = NuevaNomina(2000000m);
        using var uow = n.UoW;

        n.Doc.LiquidarConceptos(n.Contrato, null);

        // 2,000,000 / 240 hours x 120 hours
        Assert.Equal(1000000m, n.Line("SUELDO").valor);
        Assert.Equal(120m, n.Line("SUELDO").horas);
        Assert.Equal(15m, n.Line("SUELDO").dias);
        // 2,000,000 is at most twice 1,300,000: the aid applies, 162,000 / 240 x 120
        Assert.Equal(81000m, n.Line("AUXTRA").valor);
        // 4% of the salary earned, the percentage kept on the line
        Assert.Equal(40000m, n.Line("SALUD").valor);
        Assert.Equal(4m, n.Line("SALUD").porcen);
        Assert.Equal(40000m, n.Line("PENSION").valor);
        // the trace of the formula is kept with the line
        Assert.Contains(n.Doc.GetSeguimientoVariable(n.Line("SALUD")), s => s.Variables.ContainsKey("F_SUELDO"));
    }

    [Fact]
    public void Salary_above_twice_the_minimum_gets_no_transport_aid()
    {
        var n = NuevaNomina(3000000m);
        using var uow = n.UoW;

        n.Doc.LiquidarConceptos(n.Contrato, null);

        Assert.Equal(1500000m, n.Line("SUELDO").valor);
        Assert.Equal(0m, n.Line("AUXTRA").valor);
        Assert.Equal(60000m, n.Line("PENSION").valor);
    }

    [Fact]
    public void Unpaid_leave_in_the_period_is_neither_paid_nor_counted_for_the_aid_and_contributions()
    {
        // three days (24 hours) of unpaid leave registered as a novelty of the document
        var n = NuevaNomina(2000000m, horasLicencia: 24);
        using var uow = n.UoW;

        n.Doc.LiquidarConceptos(n.Contrato, null);

        // 2,000,000 / 240 x (120 - 24)
        Assert.Equal(800000m, n.Line("SUELDO").valor);
        Assert.Equal(96m, n.Line("SUELDO").horas);
        Assert.Equal(64800m, n.Line("AUXTRA").valor);
        Assert.Equal(32000m, n.Line("SALUD").valor);
        Assert.Equal(32000m, n.Line("PENSION").valor);
    }

    [Fact]
    public void A_formula_that_does_not_parse_stops_the_liquidation_of_its_concept()
    {
        var n = NuevaNomina(2000000m, sueldoFormula: "SalarioBasico / / HorasMesLaboral");
        using var uow = n.UoW;
        var sueldo = n.Line("SUELDO");
        var contratoLines = n.Doc.Documento.itnomis.ToList();

        Assert.ThrowsAny<Flee.PublicTypes.ExpressionCompileException>(() => n.Doc.CalcularConcepto(sueldo, n.Contrato, contratoLines, new Dictionary<string, decimal>()));
        Assert.Equal(0m, sueldo.valor);
        // a concept whose formula parses still liquidates
        Assert.Equal(81000m, n.Doc.CalcularConcepto(n.Line("AUXTRA"), n.Contrato, contratoLines, new Dictionary<string, decimal>()));
    }

    [Fact]
    public void Income_tax_is_withheld_by_procedure_1_over_the_month_less_contributions_and_the_exempt_quarter()
    {
        var n = NuevaNomina(20000000m, conRetencion: true);
        using var uow = n.UoW;
        var doc = n.Doc;
        // withholding classes of the concepts (conceptoretecod): income, pension, health
        doc.conceptoretecodDTO = new List<ConceptoReteCodResult>
        {
            new() { conceptoretecod = new conceptoretecod { conceptonominaID = "SUELDO", claseid = 1, subclaseid = 1 } },
            new() { conceptoretecod = new conceptoretecod { conceptonominaID = "PENSION", claseid = 2, subclaseid = 20 } },
            new() { conceptoretecod = new conceptoretecod { conceptonominaID = "SALUD", claseid = 2, subclaseid = 3 } },
        };
        doc.UvtDTO = new List<UvtResult> { new() { uvt = new uvt { año = 2024, valor = 47065m } } };
        // exempt quarter (13), limit of exempt income and deductions: 40% of net income (16) and 1,340 UVT (17)
        doc.limiteTodoDTO = new List<LimiteResult>
        {
            new() { claseid = 13, valor = 0.25m },
            new() { subclaseid = 16, valor = 0.40m },
            new() { subclaseid = 17, valor = 1340m },
        };
        // the brackets of the table (UVT): 0-95 nothing, 95-150 19%, 150-360 28% + 10 UVT
        doc.reteporcefijoDTO = new List<RetePorceFijoResult>
        {
            new() { reteporcefijo = new reteporcefijo { vrdesde = 0, vrhasta = 95, tasa = 0 } },
            new() { reteporcefijo = new reteporcefijo { vrdesde = 95, vrhasta = 150, tasa = 19, deduccion = 95 } },
            new() { reteporcefijo = new reteporcefijo { vrdesde = 150, vrhasta = 360, tasa = 28, deduccion = 150, adicion = 10 } },
        };

        doc.LiquidarConceptos(n.Contrato, null);

        // salary 10,000,000 for the half month; pension and health 400,000 each
        Assert.Equal(10000000m, n.Line("SUELDO").valor);
        // net income 9,200,000; less the exempt 25% (2,300,000, under the 40% limit): 6,900,000 =
        // 146.6 UVT, in the 19% bracket: (146.6 - 95) x 19% x 47,065 = 461,476.75, to thousands
        Assert.Equal(461000m, n.Line("RETEFTE").valor);
        var traza = uow.DC.reteresultado.Local.Where(r => r.contratoID == ContratoId).ToList();
        Assert.Contains(traza, r => r.detalle.StartsWith("Cálculo resultado: subtotal3") && r.valor == 6900000m);
        Assert.Contains(traza, r => r.detalle.StartsWith("*Retención resultado") && r.valor == 461000m);
    }

    [Fact]
    public void Income_below_the_first_bracket_has_no_withholding()
    {
        var n = NuevaNomina(2000000m, conRetencion: true);
        using var uow = n.UoW;
        var doc = n.Doc;
        doc.conceptoretecodDTO = new List<ConceptoReteCodResult>
        {
            new() { conceptoretecod = new conceptoretecod { conceptonominaID = "SUELDO", claseid = 1, subclaseid = 1 } },
        };
        doc.UvtDTO = new List<UvtResult> { new() { uvt = new uvt { año = 2024, valor = 47065m } } };
        doc.limiteTodoDTO = new List<LimiteResult> { new() { claseid = 13, valor = 0.25m }, new() { subclaseid = 16, valor = 0.40m } };
        doc.reteporcefijoDTO = new List<RetePorceFijoResult>
        {
            new() { reteporcefijo = new reteporcefijo { vrdesde = 0, vrhasta = 95, tasa = 0 } },
            new() { reteporcefijo = new reteporcefijo { vrdesde = 95, vrhasta = 150, tasa = 19, deduccion = 95 } },
        };

        doc.LiquidarConceptos(n.Contrato, null);

        Assert.Equal(1000000m, n.Line("SUELDO").valor);
        Assert.Equal(0m, n.Line("RETEFTE").valor);
    }

    [Fact]
    public void Withholding_limit_is_found_by_its_class_and_subclass()
    {
        using var uow = NewUnitOfWork();
        var limites = new List<LimiteResult>
        {
            new() { claseid = 11, valor = 0.10m },
            new() { subclaseid = 11, valor = 32m },
            new() { claseid = 2, subclaseid = 6, valor = 0.30m },
        };
        Assert.Equal(0.10m, uow.LimiteRepo.fnReteLimite(limites, 11, null));
        Assert.Equal(32m, uow.LimiteRepo.fnReteLimite(limites, null, 11));
        Assert.Equal(0.30m, uow.LimiteRepo.fnReteLimite(limites, 2, 6));
        Assert.Equal(0m, uow.LimiteRepo.fnReteLimite(limites, 13, null));
    }

    [Fact]
    public void Payroll_concepts_are_read_with_their_formula_and_dependent_concepts()
    {
        using (var uow = NewUnitOfWork())
        {
            var f = new formula { codigo = "F_SUELDO", nombre = "Sueldo del periodo" };
            uow.DC.formula.Add(f);
            uow.DC.conceptonomina.Add(new conceptonomina { codigo = "SUELDO", clase = ClaseConceptoNomina.Salario.Codigo, nombre = "Sueldo", formula = f, conceptosdependientes = "SALUD; PENSION" });
            uow.DC.conceptonomina.Add(new conceptonomina { codigo = "SALUD", clase = ClaseConceptoNomina.SaludTrabajador.Codigo, nombre = "Salud" });
            uow.DC.conceptonomina.Add(new conceptonomina { codigo = "PENSION", clase = ClaseConceptoNomina.PensionTrabajador.Codigo, nombre = "Pension" });
            uow.DC.SaveChanges();
        }
        using (var uow = NewUnitOfWork())
        {
            var sueldo = Assert.Single(uow.ConceptoNominaRepo.GetConceptosnomiResult(conceptoId: "SUELDO"));
            Assert.Equal("SUELDO", sueldo.conceptonomina.codigo);
            Assert.Equal(ClaseConceptoNomina.Salario.Codigo, sueldo.clase);
            Assert.Equal("F_SUELDO", sueldo.codigoformula);
            Assert.Equal(new[] { "SALUD", "PENSION" }, sueldo.ConceptosDependientes.Select(c => c.codigo));
            Assert.Null(uow.ConceptoNominaRepo.GetConceptosnomiResult().Single(c => c.codigo == "SALUD").ConceptosDependientes);
        }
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

            var info = new DatosFNomi
            {
                UoW = uow,
                DC = uow.DC,
                Itnomi = new itnomi { salariobasico = 2400000m },
                ContratoDTO = new ContratoDTO { id = ContratoId, HorasMesLaboral = 240, HorasTurnoLaboral = 8 },
                periodonomiDTO = new PeriodoNomiDTO { fechainicio = Inicio, fechafin = Fin, dias = 15 },
                VariablesCalculadas = new Dictionary<string, decimal>(),
            };
            // 2,400,000 / 240 x (15 x 8)
            Assert.Equal(1200000m, FormulaNomiUtil.CalcularFNomina(vars["F_SUELDO"], vars, info));

            // the collection of a document of 2023 takes the 2023 version: 2,400,000 / 30 x 10
            var vars2023 = VarsCollection.ConstruirColeccion(new DateTime(2023, 6, 30), () => NewUnitOfWork(), uow);
            info.VariablesCalculadas = new Dictionary<string, decimal>();
            Assert.Equal(800000m, FormulaNomiUtil.CalcularFNomina(vars2023["F_SUELDO"], vars2023, info));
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

        // The flat reads stay procedures: their rows come from proc_ tables (SqlServerDialectConnection).
        using var uow = UnitOfWorkEFFactory.Create(IntegrationExternalTests.DialectContext(ConnectionString));
        var dc = uow.DC;
        var db = dc.Database;
        db.EnsureCreated();
        db.OpenConnection(); // th is attached to this connection only
        db.ExecuteSqlRaw("CREATE TABLE proc_GetLimiteResults (claseid INTEGER, subclaseid INTEGER, valor NUMERIC)");
        db.ExecuteSqlRaw("INSERT INTO proc_GetLimiteResults VALUES (NULL, 9, 95), (NULL, 10, 0.25), (NULL, 11, 240), (12, NULL, 100), (4, NULL, 0.3)");
        db.ExecuteSqlRaw("CREATE TABLE proc_GetReteCodigosResults (id INTEGER)");
        db.ExecuteSqlRaw("ATTACH DATABASE ':memory:' AS th");
        db.ExecuteSqlRaw("CREATE TABLE th.reteresultado (id INTEGER PRIMARY KEY, terceroID TEXT, fechainiaplica TEXT, fechafinaplica TEXT, procedimiento INTEGER)");
        void Resultado(int id, string tercero, DateTime ini, DateTime fin, int procedimiento) =>
            db.ExecuteSqlRaw("INSERT INTO th.reteresultado VALUES ({0}, {1}, {2}, {3}, {4})", id, tercero, ini, fin, procedimiento);
        Resultado(1, EmpleadoId, iniAplica, finAplica, ReteProcedimiento.Mensualmente);     // the one to clear
        Resultado(2, EmpleadoId, iniAplica, finAplica, 2);                                  // another procedure
        Resultado(3, EmpleadoId, new DateTime(2024, 11, 1), finAplica, ReteProcedimiento.Mensualmente);  // another start
        Resultado(4, EmpleadoId, iniAplica, new DateTime(2024, 12, 15), ReteProcedimiento.Mensualmente); // another end
        Resultado(5, otro, iniAplica, finAplica, ReteProcedimiento.Mensualmente);          // another employee

        // The employee's data: minimum salary of the next year, UVT, fixed rates, concept codes (salary
        // class 1/1, health class 3), monthly deductions and his payroll lines (with another employee's).
        var smlv = new formula { codigo = "SMLV", nombre = "Salario minimo" };
        dc.formula.Add(smlv);
        dc.SaveChanges();
        dc.itformula.Add(new itformula { formulaID = smlv.id, año = 2025, expresion = "1423500", fechainicio = new DateTime(2025, 1, 1), fechafin = new DateTime(2025, 12, 31) });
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
        dc.ChangeTracker.Clear();

        var calculadora = new CalculadoraRetencionEmpleados(uow);
        Assert.Equal(decimal.Zero, calculadora.fnProc2CalculoReteporceAplicaFijoMetodo2016(EmpleadoId, desde, hasta, 1, iniAplica, finAplica));

        // The sums ran over the employee's lines with their document and contract read.
        Assert.Equal(new[] { 160000m, 4000000m }, uow.ItNomiRepo.GetItNomiTodo(EmpleadoId)
            .Where(r => r.itnomi.documento.fecha >= desde && r.itnomi.documento.fecha <= hasta && r.itnomi.contrato.terceroID == EmpleadoId)
            .Select(r => r.itnomi.valor).OrderBy(v => v));
        // Only the employee's monthly-procedure results of that application window are gone.
        Assert.Equal(new long[] { 2, 3, 4, 5 }, dc.Database.SqlQueryRaw<long>("SELECT id AS Value FROM th.reteresultado ORDER BY id").ToList());
    }

    /// <summary>
    /// The session (ERPApplication) of a host whose connections speak SQL Server's dialect: DocNomina's
    /// loaders open their own units of work through it, and the flat procedure reads among them
    /// (GetHorasLabDTO, GetFondosempleadoDTO ...) then get the rows of the test's proc_ tables.
    /// </summary>
    private sealed class DialectApplication(string connectionString) : ERPApplication(connectionString)
    {
        public override ERP.DAL.Core.ERPContext CreateNewERPContext() => IntegrationExternalTests.DialectContext(ConnectionString);
    }

    [Fact]
    public void Half_month_document_from_the_factory_loads_its_environment_from_the_database_and_liquidates_the_employee()
    {
        var anterior = ERPApplication.IsStarted ? ERPApplication.Current : null;
        ERPApplication.Current = new DialectApplication(ConnectionString);
        try
        {
            UnitOfWorkEF NuevaUoW() => UnitOfWorkEFFactory.Create(ERPApplication.Current.CreateNewERPContext());
            using (var uow = NuevaUoW())
            {
                var dc = uow.DC;
                dc.Database.EnsureCreated();
                // The company's payroll: document type, half-month period, formulas (with the minimum
                // salary and the contribution rates) and the concepts that name them.
                dc.tipodoc.Add(new tipodoc { codigo = "NOM", clasedoc = ClasesComprobante.Nomina.Codigo, subtipodoc = SubTiposNomina.LiquidacionPeriodica.Codigo });
                dc.periodonomi.Add(new periodonomi { id = 3, fechainicio = Inicio, fechafin = Fin, diasapagar = 15, numeroperiodo = 5, periocidadnominaID = 2 });
                var formulas = new (string Codigo, string Expresion)[]
                {
                    ("F_SUELDO", FSueldo), ("F_AUXTRA", FAuxilio), ("F_SALUD", "F_SUELDO * PORCSALUD / 100"), ("F_PENSION", "F_SUELDO * PORCPENSION / 100"),
                    ("PORCSALUD", "4"), ("PORCPENSION", "4"), ("SMLV", "1300000"),
                }.ToDictionary(f => f.Codigo, f => (Formula: new formula { codigo = f.Codigo, nombre = f.Codigo }, f.Expresion));
                dc.formula.AddRange(formulas.Values.Select(f => f.Formula));
                dc.SaveChanges();
                dc.itformula.AddRange(formulas.Values.Select(f => new itformula { formulaID = f.Formula.id, expresion = f.Expresion, año = 2024, fechainicio = new DateTime(2024, 1, 1), fechafin = new DateTime(2024, 12, 31), vigente = true }));
                void ConceptoNomina(string codigo, string clase, string tipo, string varporcen = null) =>
                    dc.conceptonomina.Add(new conceptonomina { codigo = codigo, clase = clase, tipo = tipo, nombre = codigo, formula = formulas["F_" + codigo].Formula, varporcen = varporcen });
                ConceptoNomina("SUELDO", ClaseConceptoNomina.Salario.Codigo, TiposConceptoNomina.Devengado.Codigo);
                ConceptoNomina("AUXTRA", ClaseConceptoNomina.AuxilioDeTransporte.Codigo, TiposConceptoNomina.Devengado.Codigo);
                ConceptoNomina("SALUD", ClaseConceptoNomina.SaludTrabajador.Codigo, TiposConceptoNomina.Deducido.Codigo, "PORCSALUD");
                ConceptoNomina("PENSION", ClaseConceptoNomina.PensionTrabajador.Codigo, TiposConceptoNomina.Deducido.Codigo, "PORCPENSION");
                dc.histosalario.Add(new histosalario { contratoID = ContratoId, fechadesde = new DateTime(2023, 1, 1), fechahasta = new DateTime(2024, 12, 31), salariobasico = 2000000m });
                dc.SaveChanges();
                // The flat procedure reads: the contract in force and its worked hours of the period.
                var db = dc.Database;
                db.ExecuteSqlRaw("CREATE TABLE proc_GetContratosNomina (id INTEGER, TerceroID TEXT, NominaID TEXT, nomempleado TEXT, fechaini TEXT, fechafin TEXT, HorasMesLaboral NUMERIC, HorasTurnoLaboral NUMERIC, HorasTurnoLaboralAPagar NUMERIC, DiasMesLaboral NUMERIC, auxtransAplica NUMERIC, tipocotizante TEXT, Tipoliquidacion TEXT, sueldobasicoperiodo NUMERIC)");
                db.ExecuteSqlRaw("INSERT INTO proc_GetContratosNomina VALUES ({0}, {1}, '1', 'Empleado de prueba', '2020-01-01', '2030-12-31', 240, 8, 8, 30, 162000, '1', '1', 2000000)", ContratoId, EmpleadoId);
                db.ExecuteSqlRaw("CREATE TABLE proc_GetHorasLabDTO (ContratoID INTEGER, periodonomiID INTEGER, SalarioBasicoAplica NUMERIC, canthoraslab NUMERIC)");
                db.ExecuteSqlRaw("INSERT INTO proc_GetHorasLabDTO VALUES ({0}, 3, 2000000, 120)", ContratoId);
                db.ExecuteSqlRaw("CREATE TABLE proc_GetFondosempleadoDTO (terceroID TEXT, tipo TEXT, fondoID TEXT)");
            }

            using (var uow = NuevaUoW())
            {
                var documento = new documento { tipo = "NOM", numero = "100", fecha = Fin, periodonomiID = 3 };
                uow.DC.documento.Add(documento);
                var doc = DocNominaFactory.Create(documento, uow, NuevaUoW, periodonomiID: 3);

                var contrato = Assert.Single(doc.ContratosVigentesDTO);
                Assert.Equal(2000000m, Assert.Single(contrato.SueldosbasicosAplican).salariobasico);   // its salary history in the period
                Assert.Equal(120m, Assert.Single(doc.horaslabPeriodoDTO).canthoraslab);
                Assert.Equal(15m, doc.PeriodonomiDTO.dias);
                Assert.Equal(1300000m, doc.SMLV);
                foreach (var codigo in new[] { "SUELDO", "AUXTRA", "SALUD", "PENSION" })
                    doc.AddConcepto(false, new InfoLiquiConcepto { ConceptoNomiDTO = doc.ConceptosnomiDTO.Single(c => c.codigo == codigo), ContratoDTO = contrato, FondosEmpleadosTodoDTO = doc.FondosempleadosTodoDTO }, contrato.sueldobasicoperiodo.Value);

                doc.LiquidarConceptos(contrato, null);

                decimal Valor(string concepto) => doc.Documento.itnomis.Single(i => i.conceptoID == concepto).valor;
                Assert.Equal(1000000m, Valor("SUELDO"));   // 2,000,000 / 240 x 120
                Assert.Equal(81000m, Valor("AUXTRA"));     // 162,000 / 240 x 120
                Assert.Equal(40000m, Valor("SALUD"));      // 4% of 1,000,000
                Assert.Equal(40000m, Valor("PENSION"));
            }
        }
        finally
        {
            ERPApplication.Current = anterior;
        }
    }

    // ---------------------------------------------------------------- W18: commissions

    private static void IniciarAplicacion(string connectionString)
    {
        if (!ERPApplication.IsStarted)
            ERPApplication.Start(connectionString); // the process user stays the session user
    }

    [Fact]
    public void Salesperson_commission_on_collections_comes_from_the_rule_formula()
    {
        IniciarAplicacion(ConnectionString);
        using (var uow = NewUnitOfWork())
        {
            uow.DC.grupoter.Add(new grupoter { codigo = "VEND-NORTE", fcreo = DateTime.Today, fupdate = DateTime.Today });
            uow.DC.tergrupo.Add(new tergrupo { grupoterID = "VEND-NORTE", terceroID = "V01", fcreo = DateTime.Today, fupdate = DateTime.Today });
            var grupo = new gruporegla { tipo = TipoRegla.Comision.Codigo, tipocomision = TipoComision.Recaudo.Codigo };
            uow.DC.gruporegla.Add(grupo);
            uow.DC.regla.Add(new regla { nombre = "RecaudoNorte", formula = "Recaudo * TASA_RECAUDO", activa = true, gruporegla = grupo, grupovendID = "VEND-NORTE" });
            uow.DC.regla.Add(new regla { nombre = "Inactiva", formula = "Recaudo", activa = false, gruporegla = grupo });
            uow.DC.SaveChanges();
        }

        using (var uow = NewUnitOfWork())
        {
            var reglas = Comisiones.ObtenerReglasAEvaluar(TipoComision.Recaudo.Codigo, uow.DC, Inicio, Fin);
            var regla = Assert.Single(reglas);
            Assert.Equal("V01", Assert.Single(regla.grupovendedor.tergrupos).terceroID);

            // the company's commission formulas (varformula) and the system variables
            var vars = FormulaComisionUtil.ConstruirColeccionVariablesGlobales(() => NewUnitOfWork(), uow, varformulas: new List<varformula>
            {
                new() { codigo = "TASA_RECAUDO", expresion = "0.025", tipo = TipoFormula.Comisiones.Codigo },
            });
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
    public void Sales_commission_rate_follows_the_goal_compliance()
    {
        IniciarAplicacion(ConnectionString);
        using var uow = NewUnitOfWork();
        var vars = FormulaComisionUtil.ConstruirColeccionVariablesGlobales(() => NewUnitOfWork(), uow, varformulas: new List<varformula>());
        var meta = new meta();
        meta.metaitems.Add(new metaitem { vendedorID = "V01", valormeta = 10000000m, valorcumplido = 10000000m });
        var regla = new regla { nombre = "VentasEscalonadas", formula = "If(PCumplimientoMeta >= 1.0, VentasVend * 0.05, VentasVend * 0.02)" };

        decimal Comision(decimal ventas) => FormulaComisionUtil.CalcularFComision(new DatosParaFormulComision
        {
            Regla = regla,
            vendedorID = "V01",
            ReglaartMetas = new List<reglaart> { new reglaart { meta = meta } },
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
        IniciarAplicacion(ConnectionString);
        using var uow = NewUnitOfWork();
        var vars = FormulaComisionUtil.ConstruirColeccionVariablesGlobales(() => NewUnitOfWork(), uow, varformulas: new List<varformula>());
        var info = new DatosParaFormulComision { Regla = new regla { nombre = "Rota", formula = "Recaudo * * 2" }, Recaudo = new RecaudoComi_Result { RecaudoTotalPeriodo = 100m } };

        Assert.ThrowsAny<Flee.PublicTypes.ExpressionCompileException>(() => FormulaComisionUtil.CalcularFComision(info, vars));
    }
}
