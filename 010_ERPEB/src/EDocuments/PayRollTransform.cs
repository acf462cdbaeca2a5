/*
 * Turns one payroll document read from the database into a list of per-worker electronic payroll
 * documents, either as new individual payrolls or as adjustments (replace or delete) of an earlier
 * document. MapToPayRollDocument loads the document, its employer and its period once, then picks
 * the payroll type and note type from the document subtype and hands everything to
 * GetIndividualPayrolls. That method loops over the workers and, for each contract, filters the
 * shared list of payroll items by contract and concept class to fill accruals, deductions and
 * totals. The nested GetPayRollPart helpers build the employer, the period with worked time, and
 * the prefixed sequence number that each document and each deleting predecessor carries.
 */
using Fennetix.EDocuments.Constants.DianPayRoll;
using Fennetix.EDocuments.Entities.Client.DianPayRoll;
using ERP.Constants;
using ERP.Core;
using ERP.Core.Utils;
using ERP.DAL;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results.Payroll;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ConceptoNominaBO = ERP.Constants.ConceptoNominaBO;
using PeriodoNominaBO = ERP.Constants.PeriodoNominaBO;
using TipoIdComercianteBO = ERP.Constants.TipoIdComercianteBO;
using TipoRegimenFiscalBO = ERP.Constants.TipoRegimenFiscalBO;
using TiposIdTercero = ERP.Constants.TiposIdTercero;
using TiposTercero = ERP.Constants.TiposTercero;
using Strings = Microsoft.VisualBasic.Strings;
using PayRollTypeXML = Fennetix.EDocuments.Constants.DianPayRoll.PayRollTypeXML;
using PayrollAdjustmentTypeAccountingNote = Fennetix.EDocuments.Constants.DianPayRoll.PayrollAdjustmentTypeAccountingNote;

namespace ERP.EB.EDocuments
{
    /// <summary>
    /// Builds electronic payroll documents from the ERP payroll data reached through one unit of
    /// work. Instances hold the repositories taken from that unit of work, so each call reads
    /// through the same data context. MapToPayRollDocument is the public entry point, and
    /// GetIndividualPayrolls does the per-worker mapping. GetPayRollPart holds static builders for
    /// the sub-objects that do not depend on instance state.
    /// </summary>
    public class PayRollTransform
    {
        /// <summary>
        /// Document repository taken from the unit of work. MapToPayRollDocument uses it to load
        /// the payroll document together with its workers, items, employer and period.
        /// </summary>
        protected DocumentRepositoryEF docRep;
        /// <summary>
        /// Repository that lists the per-contract rows (docnomicontrato) of a payroll document.
        /// Each row's id and cune feed the sequence number and the predecessor references.
        /// </summary>
        protected DocnomicontratoRepositoryEF DocnomicontratoRepositoryEF;
        /// <summary>
        /// Unit of work that supplies every repository used here, including the concept-class sets
        /// used for incapacity and accrued-benefit filtering.
        /// </summary>
        protected UnitOfWorkEF UoW;

        protected const string MSG_NO_TIENE_EQUIVALENTE = $"No tiene un equivalente en la integración con 'FACTURACIÓN ELECTRÓNICA DE EDOCUMENTS'.";
        /// <summary>
        /// Rebuilt from the unit of work at the start of every MapToPayRollDocument call, so its
        /// values belong to the latest call on this instance.
        /// </summary>
        protected PayRollSettings ParametrosNomina { get; set; }
        /// <summary>
        /// Takes both repositories from the given unit of work, so all reads in this class share
        /// that unit of work's context and lifetime.
        /// </summary>
        public PayRollTransform(UnitOfWorkEF uow)
        {
            UoW = uow;
            docRep = uow.DocumentoRepo;
            DocnomicontratoRepositoryEF = uow.DocnomicontratoRepo;
        }

        /// <summary>
        /// Loads the payroll document for the given contract-document id and subtype, then routes
        /// by the subtype it returns. The six liquidation and consolidation subtypes produce plain
        /// individual payrolls. The two adjustment subtypes produce adjustment documents with a
        /// Replace or a Delete note. Any other subtype matches no branch and the method returns
        /// null rather than an empty list, so callers must handle null.
        /// </summary>
        public async Task<List<PayRollDocument>> MapToPayRollDocument(int docNomiContratoId, string subTipodoc)
        {
            // Stays null unless one of the subtype branches below assigns it.
            List<PayRollDocument> payRollDocuments = null;
            // Passed as null to every branch. GetIndividualPayrolls loads the predecessor document
            // itself for each worker from DocRela1ID.
            ERP.Entities.documento docAntecesorParaRemplazarDTO = null;

            // Created before the document is loaded, so a new settings object exists for each
            // mapping call.
            ParametrosNomina = new PayRollSettings(UoW);
            // The third argument is passed as false. The result carries the workers, every payroll
            // item of the document, and the employer and period data that are unpacked just below.
            DocumentForElectronicPayRollResult nominaDTO = await docRep.GetDocumentForElectronicPayRollResult(docNomiContratoId, subTipodoc, false);
            EmployedForElectronicPayRollResult employedForElectronicPayRollResult = nominaDTO.EmployedForElectronicPayRollResult;
            PayRollPeriodForElectronicPayRollResult payRollPeriodForElectronicPayRollResult = nominaDTO.PayRollPeriodForElectronicPayRollResult;

            // Checks membership against the subtype codes held in this inline array. Adding a new
            // non-adjustment subtype means adding its code here, or that subtype falls through to
            // the null result.
            if (new string[] { SubTiposNomina.LiquidacionFinal.Codigo, SubTiposNomina.LiquidacionPeriodica.Codigo, SubTiposNomina.LiquidacionPrimas.Codigo, SubTiposNomina.LiquidacionVacaciones.Codigo, SubTiposNomina.RetroactivoNomina.Codigo, SubTiposNomina.ConsolidarPrestaciones.Codigo}.Contains(nominaDTO.SubTipodoc))
            {
                // No predecessor and no note type are passed, so GetIndividualPayrolls skips its
                // adjustment block and reads each contract's row from this document itself.
                payRollDocuments = GetIndividualPayrolls(nominaDTO, null, employedForElectronicPayRollResult, payRollPeriodForElectronicPayRollResult, PayRollTypeXML.IndividualPayroll);
            }
            else if (nominaDTO.SubTipodoc == SubTiposNomina.NominaIndividualEActualizacionR.Codigo)
            {
                // A replacement must point at the document it replaces. Without DocRela1ID the
                // predecessor's CUNE, date and number cannot be read, so the method stops here
                // with an ApplicationException.
                if (nominaDTO.DocRela1ID.HasValue == false)
                    throw new ApplicationException($"Un documento antecesor para reemplazar debe traer el documento de reemplazo documentID");

                // The Replace note makes each worker's document carry a ReplacingPredecessor built
                // from the predecessor's row for the same contract.
                payRollDocuments = GetIndividualPayrolls(nominaDTO, docAntecesorParaRemplazarDTO, employedForElectronicPayRollResult, payRollPeriodForElectronicPayRollResult, PayRollTypeXML.IndividualPayrollAdjustment, PayrollAdjustmentTypeAccountingNote.Replace);
            }
            else if (nominaDTO.SubTipodoc == SubTiposNomina.NominaIndividualEActualizacionE.Codigo)
            {
                // This branch does not pre-check DocRela1ID. The adjustment block in
                // GetIndividualPayrolls reads DocRela1ID.Value, which throws
                // InvalidOperationException when it is null.
                payRollDocuments = GetIndividualPayrolls(nominaDTO, docAntecesorParaRemplazarDTO, employedForElectronicPayRollResult, payRollPeriodForElectronicPayRollResult, PayRollTypeXML.IndividualPayrollAdjustment, PayrollAdjustmentTypeAccountingNote.Delete);
            }

            return payRollDocuments;
        }

        /// <summary>
        /// Builds one document per worker in nominaDTO, filtering the shared item list by
        /// ContratoId for every section. When a note type is given, the per-contract row comes from
        /// the predecessor document, and a worker whose contract has no row there gets no document.
        /// Otherwise the row comes from the current document. Several data conditions throw and
        /// abort the whole list: a missing vacation date, a zero base salary, a health or pension
        /// item with no percentage, a negative total, or no positive shift hours anywhere in the
        /// document.
        /// </summary>
        private List<PayRollDocument> GetIndividualPayrolls(DocumentForElectronicPayRollResult nominaDTO, ERP.Entities.documento docAntecesorParaRemplazarDTO, EmployedForElectronicPayRollResult employedForElectronicPayRollResult, PayRollPeriodForElectronicPayRollResult payRollPeriodForElectronicPayRollResult, PayRollTypeXML payRollTypeXML, PayrollAdjustmentTypeAccountingNote? payrollAdjustmentTypeAccountingNote = null)
        {
            var payRollDocuments = new List<PayRollDocument>();
            // Each worker is handled independently. The only early exit is the continue in the
            // adjustment block, so the returned list can be shorter than the worker list.
            foreach (var worker in nominaDTO.PayRollWorkerForElectronicPayRollResults)
            {
                var payRollDocument = new PayRollDocument();
                payRollDocument.OriginClientApp = Fennetix.EDocuments.Constants.OriginClientApplication.PritelorErpDesktop;
                payRollDocument.PayRollGenerationCityCode = nominaDTO.EmpresaCodCiudad;
                payRollDocument.PayRollType = payRollTypeXML;
                payRollDocument.OriginClientApp = Fennetix.EDocuments.Constants.OriginClientApplication.PritelorErpDesktop;
                // True when any item of this contract is flagged as a novelty. In that case an
                // empty PayRollNovelty marker is attached further down.
                var anyNovedad = nominaDTO.ItnomiForElectronicPayRollResults.Any(t => t.ContratoId == worker.ContratoId && t.EsNovedad);

                // Filled by the adjustment block or by the lookup on the current document below.
                // It must end up non-null, because SequenceNumber reads its id.
                docnomicontrato docnomicontrato = null;

                // Every worker's document carries the same source document id. Workers are told
                // apart by the contract-based sequence number and WorkerCode.
                payRollDocument.DocumentID = nominaDTO.Id;

                // Only adjustment calls pass a note type. Plain individual payrolls skip this
                // whole block.
                if (payrollAdjustmentTypeAccountingNote.HasValue)
                {
                    // Links the adjustment to the document it adjusts.
                    payRollDocument.RelatedDocumentID = nominaDTO.DocRela1ID ?? null;
                    // The predecessor is reloaded for each worker. Its fecha, numero and observac
                    // fill the predecessor references below.
                    docAntecesorParaRemplazarDTO = this.UoW.DocumentoRepo.GetById(nominaDTO.DocRela1ID.Value);

                    // SingleOrDefault throws when the predecessor has more than one row for this
                    // contract. The catch turns any exception raised here, including one from the
                    // repository call, into the single-contract message.
                    try
                    {
                        docnomicontrato = this.DocnomicontratoRepositoryEF.GetDocnomicontratos(nominaDTO.DocRela1ID.Value)
                            .Where(t => t.contratoID == worker.ContratoId).SingleOrDefault();
                    }
                    catch (Exception)
                    {
                        throw new Exception($"No puede haber más de un contrato en el Reemplazo");
                    }

                    // A worker with no row in the predecessor is skipped entirely, so no
                    // adjustment document is produced for that contract.
                    if (docnomicontrato == null)
                        continue;

                    // PredecessorNumber joins the predecessor's number, as an integer, with the
                    // contract id. For example, numero 15 and ContratoId 42 give "1542".
                    if (payrollAdjustmentTypeAccountingNote == PayrollAdjustmentTypeAccountingNote.Replace)
                    {
                        payRollDocument.ReplacingPredecessor = new PayRollReplacingPredecessor
                        {
                            PredecessorCUNE = docnomicontrato.cune,
                            PredecessorGenerationDate = docAntecesorParaRemplazarDTO.fecha,
                            PredecessorNumber = $"{Convert.ToInt32(docAntecesorParaRemplazarDTO.numero)}{worker.ContratoId}"
                        };
                    }

                    // The deleting predecessor repeats the employer, city and a sequence number of
                    // its own. That sequence number is built with the adjustment type, so it
                    // always takes the "88"/"NR" branch of SequenceNumber.
                    if (payrollAdjustmentTypeAccountingNote == PayrollAdjustmentTypeAccountingNote.Delete)
                    {
                        payRollDocument.DeletingPredecessor = new PayRollDeletingPredecessor
                        {
                            PredecessorCUNE = docnomicontrato.cune,
                            PredecessorGenerationDate = docAntecesorParaRemplazarDTO.fecha,
                            PredecessorNumber = $"{Convert.ToInt32(docAntecesorParaRemplazarDTO.numero)}{worker.ContratoId}",
                            Notes = docAntecesorParaRemplazarDTO.observac ?? null,
                            PayRollEmployer = GetPayRollPart.Employer(employedForElectronicPayRollResult),
                            PayRollGenerationCityCode = nominaDTO.EmpresaCodCiudad,
                            PayRollSequenceNumber = GetPayRollPart.SequenceNumber(nominaDTO, PayRollTypeXML.IndividualPayrollAdjustment, docnomicontrato, worker: worker),
                            PayRollType = PayRollTypeXML.IndividualPayrollAdjustment
                        };
                    }

                    payRollDocument.PayRollGenerationCityCode = nominaDTO.EmpresaCodCiudad;

                    // Safe to read Value here because HasValue was checked on entering the block.
                    payRollDocument.NoteType = payrollAdjustmentTypeAccountingNote.Value;
                }

                // Every worker's document gets the same employer, built again from the document's
                // employer data each time.
                payRollDocument.PayRollEmployer = GetPayRollPart.Employer(employedForElectronicPayRollResult);
                // The period includes worked time measured from the worker's contract start, so it
                // differs per worker even within one document.
                payRollDocument.PayRollPeriod = GetPayRollPart.Period(payRollPeriodForElectronicPayRollResult, worker, nominaDTO);

                // Reached for plain payrolls, and never for adjustments that got this far, because
                // a null row in the adjustment block has already skipped the worker.
                if (docnomicontrato == null)
                {
                    // Unlike the predecessor lookup, an exception from SingleOrDefault here is not
                    // rewrapped. If no row matches, docnomicontrato stays null and the
                    // SequenceNumber call below fails on it.
                    docnomicontrato = this.DocnomicontratoRepositoryEF.GetDocnomicontratos(nominaDTO.Id)
                        .Where(t => t.contratoID == worker.ContratoId).SingleOrDefault();
                }
                // Uses the type already stored on the document, so adjustments get the "88"/"NR"
                // numbering and plain payrolls get the subtype-specific prefix.
                payRollDocument.PayRollSequenceNumber = GetPayRollPart.SequenceNumber(nominaDTO, payRollDocument.PayRollType, docnomicontrato, worker: worker);
                payRollDocument.PaymentDate = nominaDTO.Fecha;
                // The marker object has no data of its own. Only its presence signals that the
                // contract has novelty items.
                if (anyNovedad)
                    payRollDocument.PayRollNovelty = new PayRollNovelty();

                // The term is fixed to cash payment for every worker. MedioPago codes map as
                // follows: 5 gives consignment, 2 and 6 give credit transfer, 1 gives cash, 3 and
                // 4 give an undefined instrument, and 7 or any unlisted code gives mutual
                // agreement. The account type becomes the name of the savings or current account
                // constant, or null for any other code.
                payRollDocument.PayRollPayment = new PayRollPayment
                {
                    TermOfPayment = Fennetix.EDocuments.Constants.DianPayRoll.PayRollTermOfPayment.CashPayment,
                    Method = worker.MedioPago == 5 ? PayRollPaymentMethod.BankConsignment :
                                worker.MedioPago == 2 ? PayRollPaymentMethod.BankCreditTransfer :
                                worker.MedioPago == 6 ? PayRollPaymentMethod.BankCreditTransfer :
                                worker.MedioPago == 1 ? PayRollPaymentMethod.Cash :
                                worker.MedioPago == 4 ? PayRollPaymentMethod.UndefinedInstrument :
                                worker.MedioPago == 3 ? PayRollPaymentMethod.UndefinedInstrument :
                                worker.MedioPago == 7 ? PayRollPaymentMethod.MutualAgreement :
                               PayRollPaymentMethod.MutualAgreement,
                    BankName = worker.NombreBanco,
                    BankAccountNumber = worker.NumeroCuentaBancaria,
                    BankAccountType = worker.TipoCuentaBanco == Constants.TipoCuentaBancaria.Ahorros.Codigo ? Constants.TipoCuentaBancaria.Ahorros.Nombre.ToString() :
                                    worker.TipoCuentaBanco == Constants.TipoCuentaBancaria.Corriente.Codigo ? Constants.TipoCuentaBancaria.Corriente.Nombre.ToString() : null
                };
                // Salary and prestational-factor items of this worker are summed. Each item is
                // rounded to 2 decimals before summing.
                decimal totalSalaryWorked = nominaDTO.ItnomiForElectronicPayRollResults
                                                .Where(t => t.ContratoId == worker.ContratoId && (t.ClaseConcepto == ClaseConceptoNomina.Salario.Codigo || t.ClaseConcepto == ClaseConceptoNomina.FactorPrestacional.Codigo))
                                                .Sum(t => Math.Round(t.Valor, 2));
                // Unlike the salary sum, hours are added across every item of the contract,
                // whatever its class, and rounded only once after summing. For example, 95.333 +
                // 95.333 gives 190.67.
                decimal totalHorasLaboradas = Math.Round(nominaDTO.ItnomiForElectronicPayRollResults
                                                .Where(t => t.ContratoId == worker.ContratoId)
                                                .Sum(t => t.CantidadHorasLaboradas), 2);

                // The transport list created here is a placeholder. It is replaced by the query
                // result on the next statement.
                payRollDocument.Accruals = new PayRollAccruals
                {
                    PayrollBasicSalary = new PayRollBasicSalary
                    {
                        SalaryWorked = totalSalaryWorked,
                        HoursWorked = totalHorasLaboradas
                    },
                    PayRollTransport = new List<PayRollTransport>()
                };

                // The class filter is a Contains test on one joined text of the three codes. Each
                // matching item becomes its own transport entry with its rounded value in the one
                // field that fits its class and 0 in the other two.
                payRollDocument.Accruals.PayRollTransport = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(r => r.ContratoId == worker.ContratoId && $"{ClaseConceptoNomina.AuxilioDeTransporte.Codigo},{ClaseConceptoNomina.ViaticosSalario.Codigo}, {ClaseConceptoNomina.ViaticosNoSalario.Codigo}".Contains(r.ClaseConcepto))
                    .Select(r => new PayRollTransport()
                    {
                        TransportationAid = r.ClaseConcepto == ClaseConceptoNomina.AuxilioDeTransporte.Codigo ? Math.Round(r.Valor, 2) : 0,
                        ViaticsMaintenanceAccommodationSalary = r.ClaseConcepto == ClaseConceptoNomina.ViaticosSalario.Codigo ? Math.Round(r.Valor, 2) : 0,
                        ViaticsMaintenanceNonSalaryAccommodationSalary = r.ClaseConcepto == ClaseConceptoNomina.ViaticosNoSalario.Codigo ? Math.Round(r.Valor, 2) : 0,
                    }).ToList();

                // Each day-overtime item becomes one entry. Porcentaje is a fraction scaled to
                // percent, so 0.25 gives 25.00, and a null or zero value defaults to 25.00. Hours
                // are rounded to 2 decimals, and the novelty dates pass through or stay null.
                payRollDocument.Accruals.PayRollDayOverTime = nominaDTO.ItnomiForElectronicPayRollResults
                   .Where(r => r.ContratoId == worker.ContratoId && r.ClaseConcepto == ClaseConceptoNomina.HorasExtra.Codigo && r.SubClaseConcepto == SubClaseConceptoNomina.HED.Codigo)
                   .Select(r => new PayRollDayOverTime()
                   {
                       StarTime = r.FechaInicioNovedad != null ? r.FechaInicioNovedad.Value : null,
                       EndTime = r.FechaFinNovedad != null ? r.FechaFinNovedad.Value : null,
                       Payment = Math.Round(r.Valor, 2),
                       Percentage = r.Porcentaje != null && r.Porcentaje != 0 ? Math.Round(r.Porcentaje.Value * 100, 2) : 25.00m,
                       Quantity = Math.Round(r.Horas, 2)
                   }).ToList();

                // Night overtime uses no default. A null Porcentaje gives 0.00, and a stored zero
                // also stays 0.00.
                payRollDocument.Accruals.PayRollNightOverTime = nominaDTO.ItnomiForElectronicPayRollResults
                   .Where(r => r.ContratoId == worker.ContratoId && r.ClaseConcepto == ClaseConceptoNomina.HorasExtra.Codigo && r.SubClaseConcepto == SubClaseConceptoNomina.HEN.Codigo)
                   .Select(r => new PayRollNightOverTime()
                   {
                       StarTime = r.FechaInicioNovedad != null ? r.FechaInicioNovedad.Value : null,
                       EndTime = r.FechaFinNovedad != null ? r.FechaFinNovedad.Value : null,
                       Payment = Math.Round(r.Valor, 2),
                       Percentage = r.Porcentaje == null ? 0.00m : Math.Round(r.Porcentaje.Value * 100, 2),
                       Quantity = Math.Round(r.Horas, 2)
                   }).ToList();

                // Same mapping as night overtime, for the HERN subclass. A null percentage gives
                // 0.00.
                payRollDocument.Accruals.PayRollNightlySurchargeOverTime = nominaDTO.ItnomiForElectronicPayRollResults
                   .Where(r => r.ContratoId == worker.ContratoId && r.ClaseConcepto == ClaseConceptoNomina.HorasExtra.Codigo && r.SubClaseConcepto == SubClaseConceptoNomina.HERN.Codigo)
                   .Select(r => new PayRollNightlySurchargeOverTime()
                   {
                       StarTime = r.FechaInicioNovedad != null ? r.FechaInicioNovedad.Value : null,
                       EndTime = r.FechaFinNovedad != null ? r.FechaFinNovedad.Value : null,
                       Payment = Math.Round(r.Valor, 2),
                       Percentage = r.Porcentaje == null ? 0.00m : Math.Round(r.Porcentaje.Value * 100, 2),
                       Quantity = Math.Round(r.Horas, 2)
                   }).ToList();

                // Sunday and holiday day overtime defaults to 100.00 percent when Porcentaje is
                // null or zero, for example 0 gives 100.00. A stored 0.75 gives 75.00.
                payRollDocument.Accruals.PayRollSundayHolidayDayOvertimeHours = nominaDTO.ItnomiForElectronicPayRollResults
                   .Where(r => r.ContratoId == worker.ContratoId && r.ClaseConcepto == ClaseConceptoNomina.HorasExtra.Codigo && r.SubClaseConcepto == SubClaseConceptoNomina.HEDDF.Codigo)
                   .Select(r => new PayRollSundayHolidayDayOvertimeHours()
                   {
                       StarTime = r.FechaInicioNovedad != null ? r.FechaInicioNovedad.Value : null,
                       EndTime = r.FechaFinNovedad != null ? r.FechaFinNovedad.Value : null,
                       Payment = Math.Round(r.Valor, 2),
                       Percentage = r.Porcentaje != null && r.Porcentaje != 0 ? Math.Round(r.Porcentaje.Value * 100, 2) : 100.00m,
                       Quantity = Math.Round(r.Horas, 2)
                   }).ToList();

                // HERDDF items map like the others without a default: a null percentage gives
                // 0.00.
                payRollDocument.Accruals.PayRollSundayHolidayDaySurchargeHours = nominaDTO.ItnomiForElectronicPayRollResults
                   .Where(r => r.ContratoId == worker.ContratoId && r.ClaseConcepto == ClaseConceptoNomina.HorasExtra.Codigo && r.SubClaseConcepto == SubClaseConceptoNomina.HERDDF.Codigo)
                   .Select(r => new PayRollSundayHolidayDaySurchargeHours()
                   {
                       StarTime = r.FechaInicioNovedad != null ? r.FechaInicioNovedad.Value : null,
                       EndTime = r.FechaFinNovedad != null ? r.FechaFinNovedad.Value : null,
                       Payment = Math.Round(r.Valor, 2),
                       Percentage = r.Porcentaje == null ? 0.00m : Math.Round(r.Porcentaje.Value * 100, 2),
                       Quantity = Math.Round(r.Horas, 2)
                   }).ToList();

                // HENDF items map without a default percentage. A null value gives 0.00.
                payRollDocument.Accruals.PayRollSundayHolidayNightOvertimeHours = nominaDTO.ItnomiForElectronicPayRollResults
                   .Where(r => r.ContratoId == worker.ContratoId && r.ClaseConcepto == ClaseConceptoNomina.HorasExtra.Codigo && r.SubClaseConcepto == SubClaseConceptoNomina.HENDF.Codigo)
                   .Select(r => new PayRollSundayHolidayNightOvertimeHours()
                   {
                       StarTime = r.FechaInicioNovedad != null ? r.FechaInicioNovedad.Value : null,
                       EndTime = r.FechaFinNovedad != null ? r.FechaFinNovedad.Value : null,
                       Payment = Math.Round(r.Valor, 2),
                       Percentage = r.Porcentaje == null ? 0.00m : Math.Round(r.Porcentaje.Value * 100, 2),
                       Quantity = Math.Round(r.Horas, 2)
                   }).ToList();

                // HERNDF items map without a default percentage. A null value gives 0.00.
                payRollDocument.Accruals.PayRollSundayHolidaysNightSurchargeHours = nominaDTO.ItnomiForElectronicPayRollResults
                   .Where(r => r.ContratoId == worker.ContratoId && r.ClaseConcepto == ClaseConceptoNomina.HorasExtra.Codigo && r.SubClaseConcepto == SubClaseConceptoNomina.HERNDF.Codigo)
                   .Select(r => new PayRollSundayHolidaysNightSurchargeHours()
                   {
                       StarTime = r.FechaInicioNovedad != null ? r.FechaInicioNovedad.Value : null,
                       EndTime = r.FechaFinNovedad != null ? r.FechaFinNovedad.Value : null,
                       Payment = Math.Round(r.Valor, 2),
                       Percentage = r.Porcentaje == null ? 0.00m : Math.Round(r.Porcentaje.Value * 100, 2),
                       Quantity = Math.Round(r.Horas, 2)
                   }).ToList();

                payRollDocument.Accruals.PayRollCommonVacations = new List<PayRollCommonVacations>();

                // Both settled and accrued vacation classes are included. The query is deferred
                // and enumerated twice, once by the date check and once by the mapping.
                var disfrutesVacaciones = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(r => r.ContratoId == worker.ContratoId && (r.ClaseConcepto == ClaseConceptoNomina.VacacionesLiquidadas.Codigo || r.ClaseConcepto == ClaseConceptoNomina.VacacionesCausadas.Codigo));

                // The mapping below reads both dates through .Value, so every vacation item is
                // checked first. The loop throws with the concept name and contract in the
                // message.
                foreach (var item in disfrutesVacaciones)
                {
                    if (!item.FechaInicioNovedad.HasValue || !item.FechaFinNovedad.HasValue)
                        throw new InvalidOperationException($"No se especificó una fecha de inicio y fecha final para la novedad {item.ConceptoNombre}, contratoID: {item.ContratoId}");
                }

                // Quantity is the number of days: hours divided by shift hours, rounded to a whole
                // number. For example, 120 h over 8 h shifts gives 15. HorasTurnoLaboral must be
                // non-zero, because decimal division by zero throws.
                payRollDocument.Accruals.PayRollCommonVacations = disfrutesVacaciones
                   .Select(r => new PayRollCommonVacations()
                   {
                       StarTime = r.FechaInicioNovedad.Value,
                       EndTime = r.FechaFinNovedad.Value,
                       Payment = Math.Round(r.Valor, 2),
                       Quantity = Math.Round(r.Horas / r.HorasTurnoLaboral, 0)
                   }).ToList();

                payRollDocument.Accruals.PayRollCompensedVacations = new List<PayRollCompensedVacations>();
                // Vacations paid in money carry no dates. Each item gives its rounded payment and
                // its day count, computed as hours over shift hours rounded to whole days.
                payRollDocument.Accruals.PayRollCompensedVacations = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(r => r.ContratoId == worker.ContratoId && r.ClaseConcepto == ClaseConceptoNomina.VacacionesLiquidadasPagadasEnDinero.Codigo)
                   .Select(r => new PayRollCompensedVacations()
                   {
                       Payment = Math.Round(r.Valor, 2),
                       Quantity = Math.Round(r.Horas / r.HorasTurnoLaboral, 0)
                   }).ToList();

                // Each value is rounded to 2 decimals before it is added, and items outside this
                // contract or these two classes add 0.
                decimal totalPrimas = nominaDTO.ItnomiForElectronicPayRollResults.Sum(t => t.ContratoId == worker.ContratoId && (t.ClaseConcepto == ClaseConceptoNomina.PrimaLiquidada.Codigo || t.ClaseConcepto == ClaseConceptoNomina.PrimaCausada.Codigo) ? Math.Round(t.Valor, 2) : 0);
                // Non-salary bonus payments are summed apart from the salary ones, but they still
                // count toward the day total below.
                decimal totalPrimasNoSalarial = nominaDTO.ItnomiForElectronicPayRollResults.Sum(t => t.ContratoId == worker.ContratoId && t.ClaseConcepto == ClaseConceptoNomina.PrimaLiquidadaNoSalarial.Codigo ? Math.Round(t.Valor, 2) : 0);
                // Days are computed per item from hours over shift hours, rounded to whole days,
                // then summed across all three bonus classes. For example, items of 240 h and 120
                // h on 8 h shifts give 30 + 15 = 45.
                decimal totalHorasPrimas = nominaDTO.ItnomiForElectronicPayRollResults.Sum(t => t.ContratoId == worker.ContratoId && (t.ClaseConcepto == ClaseConceptoNomina.PrimaLiquidadaNoSalarial.Codigo || t.ClaseConcepto == ClaseConceptoNomina.PrimaLiquidada.Codigo || t.ClaseConcepto == ClaseConceptoNomina.PrimaCausada.Codigo) ? Math.Round(t.Horas / t.HorasTurnoLaboral, 0) : 0);

                payRollDocument.Accruals.PayRollAwards = new PayRollAwards
                {
                    SalaryPayment = totalPrimas,
                    Quantity = totalHorasPrimas,
                    NonSalaryPayment = totalPrimasNoSalarial
                };

                // Adds settled and accrued severance values for the contract, each rounded to 2
                // decimals.
                decimal totalCesantias = nominaDTO.ItnomiForElectronicPayRollResults.Sum(t => t.ContratoId == worker.ContratoId && (t.ClaseConcepto == ClaseConceptoNomina.CesantiasLiquidadas.Codigo || t.ClaseConcepto == ClaseConceptoNomina.CesantiasCausadas.Codigo) ? Math.Round(t.Valor, 2) : 0);
                // The percentages of all accrued-severance items are summed after scaling. For
                // example, one item at 0.12 gives 12.00, and two such items would give 24.00.
                decimal porcentajeCesantiasCausada = nominaDTO.ItnomiForElectronicPayRollResults.Sum(t => t.ContratoId == worker.ContratoId && t.ClaseConcepto == ClaseConceptoNomina.CesantiasCausadas.Codigo && t.Porcentaje != null ? Math.Round((decimal)t.Porcentaje * 100, 2) : 0.00m);

                // When no accrued item carries a percentage, the settled-severance items supply it
                // in the same way.
                if (porcentajeCesantiasCausada == 0)
                    porcentajeCesantiasCausada = nominaDTO.ItnomiForElectronicPayRollResults.Sum(t => t.ContratoId == worker.ContratoId && t.ClaseConcepto == ClaseConceptoNomina.CesantiasLiquidadas.Codigo && t.Porcentaje != null ? Math.Round((decimal)t.Porcentaje * 100, 2) : 0.00m);

                // Severance interest follows the same pattern: a sum of settled and accrued
                // values, and a percentage taken from accrued items first and from settled items
                // when that sum is 0.
                decimal totalInteresesCesantias = nominaDTO.ItnomiForElectronicPayRollResults.Sum(t => t.ContratoId == worker.ContratoId && (t.ClaseConcepto == ClaseConceptoNomina.InteresesCesantiasLiquidados.Codigo || t.ClaseConcepto == ClaseConceptoNomina.InteresesCesantiasCausados.Codigo) ? Math.Round(t.Valor, 2) : 0);
                decimal porcentajeInteresCesantia = nominaDTO.ItnomiForElectronicPayRollResults.Sum(t => t.ContratoId == worker.ContratoId && t.ClaseConcepto == ClaseConceptoNomina.InteresesCesantiasCausados.Codigo && t.Porcentaje != null ? Math.Round((decimal)t.Porcentaje * 100, 2) : 0.00m);

                if (porcentajeInteresCesantia == 0)
                    porcentajeInteresCesantia = nominaDTO.ItnomiForElectronicPayRollResults.Sum(t => t.ContratoId == worker.ContratoId && t.ClaseConcepto == ClaseConceptoNomina.InteresesCesantiasLiquidados.Codigo && t.Porcentaje != null ? Math.Round((decimal)t.Porcentaje * 100, 2) : 0.00m);

                // The severance entry combines the severance and interest sums with the severance
                // percentage.
                payRollDocument.Accruals.PayRollSeverance = new PayRollSeverance
                {
                    Payment = totalCesantias,
                    InterestPayment = totalInteresesCesantias,
                    Percentage = porcentajeCesantiasCausada
                };

                // The base salary is read from the contract's first item only. A contract with no
                // items makes FirstOrDefault return null, and reading SalarioBasico then throws
                // NullReferenceException.
                var totalSalario = (nominaDTO.ItnomiForElectronicPayRollResults.Where(t => t.ContratoId == worker.ContratoId).FirstOrDefault()).SalarioBasico;
                // A zero salary stops the whole mapping, not just this worker.
                if (totalSalario == 0.0m)
                    throw new ApplicationException("El valor del Salario no puede ser cero");

                // The identity type maps to a numeric code through the chain below, and an
                // unmatched type falls back to 13, the same code as CedulaCiudadania. For the
                // contract type, a "0" contract is resolved by its link type (fixed or indefinite
                // term). Three other contract values are compared against the ToString() of their
                // constants. Any other value passes through unchanged. IdentificationNumber must
                // convert to decimal, or Convert.ToDecimal throws.
                payRollDocument.PayrollWorker = new PayRollWorker()
                {
                    WorkerType = worker.TipoTrabajador,
                    WorkerSubType = worker.SubTipoTrabajador,
                    HighRiskPension = worker.AltoRiesgoDePension,
                    IdentificationType = worker.TipoIdentificacion == TiposIdTercero.RegistroCivilNacimiento.Codigo ? 11 :
                                        worker.TipoIdentificacion == TiposIdTercero.TarjetaIdentidad.Codigo ? 12 :
                                        worker.TipoIdentificacion == TiposIdTercero.CedulaCiudadania.Codigo ? 13 :
                                        worker.TipoIdentificacion == TiposIdTercero.TarjetaExtranjeria.Codigo ? 21 :
                                        worker.TipoIdentificacion == TiposIdTercero.PermisoProteccionTemporal.Codigo ? 21 :
                                        worker.TipoIdentificacion == TiposIdTercero.CedulaExtranjeria.Codigo ? 22 :
                                        worker.TipoIdentificacion == TiposIdTercero.Nit.Codigo ? 31 :
                                        worker.TipoIdentificacion == TiposIdTercero.Pasaporte.Codigo ? 41 :
                                        worker.TipoIdentificacion == TiposIdTercero.DocumentoIdentificacionExtranjero.Codigo ? 42 :
                                        worker.TipoIdentificacion == TiposIdTercero.PermisoEspecial.Codigo ? 47 :
                                        worker.TipoIdentificacion == TiposIdTercero.NITDeOtroPais.Codigo ? 50 :
                                        worker.TipoIdentificacion == TiposIdTercero.Nuip.Codigo ? 91 : 13,
                    IdentificationNumber = Convert.ToDecimal(worker.NumeroIdentificacion),
                    FirstLastName = worker.PrimerApellido,
                    LastName = worker.SegundoApellido,
                    FirstName = worker.PrimerNombre,
                    OtherNames = worker.OtrosNombres,
                    WorkLocationyCityCode = worker.CodigoCiudadDeTrabajo,
                    WorkplaceAddress = worker.Direccion,
                    ComprehensiveSalary = worker.EsSalarioIntegral,
                    ContractType = worker.TipoContrato == "0" && worker.TipoVinculacion == TipoVinculacion.TerminoFijo.Codigo ? PayrollContractType.FixedTerm.Code :
                                    worker.TipoContrato == "0" && worker.TipoVinculacion == TipoVinculacion.TerminoIndefinido.Codigo ? PayrollContractType.IndefiniteTerm.Code :
                                    worker.TipoContrato == TipoContrato.PrestacionServicios.ToString() ? PayrollContractType.WorkOrLabor.Code :
                                    worker.TipoContrato == TipoContrato.Aprendizaje.ToString() ? PayrollContractType.Learning.Code :
                                    worker.TipoContrato == TipoContrato.TemporalAgencias.ToString() ? PayrollContractType.Internships.Code :
                                     worker.TipoContrato,
                    Salary = totalSalario,
                    WorkerCode = worker.CodigoTrabajador,
                    ContractID = worker.ContratoId,
                    WorkerEmail = worker.Email,
                    DocNomiContratoID = (int)nominaDTO.DocNomiContratoID
                };

                // Incapacity items are selected by the repository's general-illness and work-risk
                // class sets plus IncapacidadLaboral. They are grouped by start, end, class and
                // shift hours, so same-span items merge. For example, two 16 h items on 8 h shifts
                // give Quantity 4. Missing dates fall back to the document date. Type follows the
                // first matching class in the chain, with Common for anything unmatched.
                payRollDocument.Accruals.PayRollIncapacityToWork = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(r => r.ContratoId == worker.ContratoId && (UoW.ConceptoNominaRepo.ConceptosIncapacidadEnfermedadGral.Contains(r.ClaseConcepto) || UoW.ConceptoNominaRepo.ConceptosIncapacidadRiesgosLaborales.Contains(r.ClaseConcepto) || r.ClaseConcepto == ClaseConceptoNomina.IncapacidadLaboral.Codigo))
                    .GroupBy(r => new { r.FechaInicioNovedad, r.FechaFinNovedad, r.ClaseConcepto, r.HorasTurnoLaboral })
                    .Select(g => new PayRollIncapacityToWork
                    {
                        StarTime = g.Key.FechaInicioNovedad.HasValue ? g.Key.FechaInicioNovedad.Value : nominaDTO.Fecha,
                        EndTime = g.Key.FechaFinNovedad.HasValue ? g.Key.FechaFinNovedad.Value : nominaDTO.Fecha,
                        Payment = g.Sum(t => Math.Round(t.Valor, 2)),
                        Quantity = g.Sum(t => t.Horas) / g.Key.HorasTurnoLaboral,
                        Type = g.Key.ClaseConcepto == ClaseConceptoNomina.IncapacidadEnfermedadGeneral.Codigo ? PayrollIncapacityToWorkType.Common :
                               g.Key.ClaseConcepto == ClaseConceptoNomina.IncapacidadEnfermedadGeneralEmpresa.Codigo ? PayrollIncapacityToWorkType.Common :
                               g.Key.ClaseConcepto == ClaseConceptoNomina.IncapacidadEnfermedadGeneral.Codigo ? PayrollIncapacityToWorkType.Common :
                               g.Key.ClaseConcepto == ClaseConceptoNomina.IncapacidadEnfermedadProfesionalARP.Codigo ? PayrollIncapacityToWorkType.IndividualPayrollAdjustmentProfessional :
                               g.Key.ClaseConcepto == ClaseConceptoNomina.IncapacidadEnfermedadGeneral.Codigo ? PayrollIncapacityToWorkType.IndividualPayrollAdjustmentProfessional :
                               g.Key.ClaseConcepto == ClaseConceptoNomina.IncapacidadLaboral.Codigo ? PayrollIncapacityToWorkType.Labour : PayrollIncapacityToWorkType.Common
                    }).ToList();

                // Maternity and paternity leave uses the same grouping, so items sharing dates,
                // class and shift hours become one entry with summed payment and days. Days are
                // not rounded.
                payRollDocument.Accruals.PayRollPaternityMaternityLicence = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(r => r.ContratoId == worker.ContratoId && r.ClaseConcepto == ClaseConceptoNomina.LicenciaMaternidadPaternidad.Codigo)
                    .GroupBy(r => new { r.FechaInicioNovedad, r.FechaFinNovedad, r.ClaseConcepto, r.HorasTurnoLaboral })
                    .Select(g => new PayRollPaternityMaternityLicence
                    {
                        StarTime = g.Key.FechaInicioNovedad.HasValue ? g.Key.FechaInicioNovedad.Value : nominaDTO.Fecha,
                        EndTime = g.Key.FechaFinNovedad.HasValue ? g.Key.FechaFinNovedad.Value : nominaDTO.Fecha,
                        Payment = g.Sum(t => Math.Round(t.Valor, 2)),
                        Quantity = g.Sum(t => t.Horas) / g.Key.HorasTurnoLaboral
                    }).ToList();

                // Paid leave is grouped and summed exactly like the maternity and paternity
                // entries.
                payRollDocument.Accruals.PayRollPaidLicence = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(r => r.ContratoId == worker.ContratoId && r.ClaseConcepto == ClaseConceptoNomina.LicenciaOComisionRemunerada.Codigo)
                    .GroupBy(r => new { r.FechaInicioNovedad, r.FechaFinNovedad, r.ClaseConcepto, r.HorasTurnoLaboral })
                    .Select(g => new PayRollPaidLicence
                    {
                        StarTime = g.Key.FechaInicioNovedad.HasValue ? g.Key.FechaInicioNovedad.Value : nominaDTO.Fecha,
                        EndTime = g.Key.FechaFinNovedad.HasValue ? g.Key.FechaFinNovedad.Value : nominaDTO.Fecha,
                        Payment = g.Sum(t => Math.Round(t.Valor, 2)),
                        Quantity = g.Sum(t => t.Horas) / g.Key.HorasTurnoLaboral
                    }).ToList();

                // Unpaid leave and unpaid incapacity both report as unpaid leave. These classes
                // are also left out of the accrued and deducted totals further down.
                var payRollUnPaidLicence = new string[] { ClaseConceptoNomina.LicenciaSuspensionOComisionNoRemunerada.Codigo, ClaseConceptoNomina.IncapacidadNoRemunerada.Codigo };
                // Only the day count comes from the items. NoPayed is fixed at 0.00 for every
                // group.
                payRollDocument.Accruals.PayRollUnPaidLicence = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(r => r.ContratoId == worker.ContratoId && payRollUnPaidLicence.Contains(r.ClaseConcepto))
                    .GroupBy(r => new { r.FechaInicioNovedad, r.FechaFinNovedad, r.ClaseConcepto, r.HorasTurnoLaboral })
                    .Select(g => new PayRollUnPaidLicence
                    {
                        StarTime = g.Key.FechaInicioNovedad.HasValue ? g.Key.FechaInicioNovedad.Value : nominaDTO.Fecha,
                        EndTime = g.Key.FechaFinNovedad.HasValue ? g.Key.FechaFinNovedad.Value : nominaDTO.Fecha,
                        Quantity = g.Sum(t => t.Horas) / g.Key.HorasTurnoLaboral,
                        NoPayed = 0.00m
                    }).ToList();

                // The grouping key wraps the item itself, so items fall into one group only when
                // they compare equal. Each group splits its sum into salary and non-salary parts
                // by class.
                payRollDocument.Accruals.PayRollBonuses = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(r => r.ContratoId == worker.ContratoId && (r.ClaseConcepto == ClaseConceptoNomina.BonificacionesSalariales.Codigo || r.ClaseConcepto == ClaseConceptoNomina.BonificacionesNoSalariales.Codigo))
                    .GroupBy(r => new { r })
                    .Select(g => new PayRollBonuses
                    {
                        SalaryPaiment = g.Sum(t => t.ClaseConcepto == ClaseConceptoNomina.BonificacionesSalariales.Codigo ? Math.Round(t.Valor, 2) : 0),
                        NonSalaryPaiment = g.Sum(t => t.ClaseConcepto == ClaseConceptoNomina.BonificacionesNoSalariales.Codigo ? Math.Round(t.Valor, 2) : 0)
                    }).ToList();

                // Aid items use the same one-item grouping as bonuses. Each group has its salary
                // and non-salary parts summed by class.
                payRollDocument.Accruals.PayRollAid = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(r => r.ContratoId == worker.ContratoId && (r.ClaseConcepto == ClaseConceptoNomina.AuxilioSalarial.Codigo || r.ClaseConcepto == ClaseConceptoNomina.AuxilioNoSalarial.Codigo))
                    .GroupBy(r => new { r })
                    .Select(g => new PayRollAid()
                    {
                        SalaryPayment = g.Sum(t => t.ClaseConcepto == ClaseConceptoNomina.AuxilioSalarial.Codigo ? Math.Round(t.Valor, 2) : 0),
                        NonSalaryPayment = g.Sum(t => t.ClaseConcepto == ClaseConceptoNomina.AuxilioNoSalarial.Codigo ? Math.Round(t.Valor, 2) : 0)
                    }).ToList();

                // Strike dates are read through .Value with no prior check, so a strike item
                // missing either date throws InvalidOperationException. Days are hours over shift
                // hours, not rounded.
                payRollDocument.Accruals.PayRollLegalStrike = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(r => r.ContratoId == worker.ContratoId && r.ClaseConcepto == ClaseConceptoNomina.HuelgasLegales.Codigo)
                    .Select(r => new PayRollLegalStrike()
                    {
                        StarTime = r.FechaInicioNovedad.Value,
                        EndTime = r.FechaFinNovedad.Value,
                        Quantity = r.Horas / r.HorasTurnoLaboral
                    }).ToList();

                // Earned items of the listed classes, and every non-base-salary benefit item.
                payRollDocument.Accruals.PayRollAnotherConcept = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(t => t.ContratoId == worker.ContratoId
                            && (t.TipoConcepto == Constants.TiposConceptoNomina.Devengado.Codigo || t.TipoConcepto == Constants.TiposConceptoNomina.BeneficioNoBaseSalarial.Codigo)
                            && (t.ClaseConcepto == ClaseConceptoNomina.OtrosIngresosOriginadosRelacionLaboral.Codigo
                                || t.ClaseConcepto == ClaseConceptoNomina.OtrosNOOriginadosRelacionLaboral.Codigo
                                || t.TipoConcepto == Constants.TiposConceptoNomina.BeneficioNoBaseSalarial.Codigo
                                || t.ClaseConcepto == ClaseConceptoNomina.VacacionesLiquidadasFactorPrestacional.Codigo))
                    .Select(r => new PayRollAnotherConcept()
                    {
                        ConceptDescription = r.ConceptoNombre,
                        SalaryPayment = r.ClaseConcepto == ClaseConceptoNomina.OtrosIngresosOriginadosRelacionLaboral.Codigo ? Math.Round(r.Valor, 2) : 0,
                        NonSalaryPayment = r.ClaseConcepto == ClaseConceptoNomina.OtrosNOOriginadosRelacionLaboral.Codigo
                                           || r.ClaseConcepto == ClaseConceptoNomina.VacacionesLiquidadasFactorPrestacional.Codigo
                                           || r.TipoConcepto == Constants.TiposConceptoNomina.BeneficioNoBaseSalarial.Codigo ? Math.Round(r.Valor, 2) : 0,
                    }).ToList();

                // Each compensation item becomes one entry, with its value in the ordinary or the
                // extraordinary field according to its class.
                payRollDocument.Accruals.PayRollCompensation = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(r => r.ContratoId == worker.ContratoId && (r.ClaseConcepto == ClaseConceptoNomina.CompensacionOrdinaria.Codigo || r.ClaseConcepto == ClaseConceptoNomina.CompensacionExtraOrdinaria.Codigo))
                    .Select(r => new PayRollCompensation()
                    {
                        OrdinaryPayment = r.ClaseConcepto == ClaseConceptoNomina.CompensacionOrdinaria.Codigo ? Math.Round(r.Valor, 2) : 0,
                        ExtraordinaryPayment = r.ClaseConcepto == ClaseConceptoNomina.CompensacionExtraOrdinaria.Codigo ? Math.Round(r.Valor, 2) : 0
                    }).ToList();

                // Each voucher item becomes one entry with its rounded value in the single field
                // that matches its class. The ContratoId tests inside the projection always hold,
                // because the filter has already applied them.
                payRollDocument.Accruals.PayRollElectronicPaperServiceVoucherCheckCardVoucherEtc = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(r => r.ContratoId == worker.ContratoId && (r.ClaseConcepto == ClaseConceptoNomina.BonoAlimentacionSalarial.Codigo || r.ClaseConcepto == ClaseConceptoNomina.BonoAlimentacionNoSalarial.Codigo || r.ClaseConcepto == ClaseConceptoNomina.BeneficioBonoNOSalarial.Codigo || r.ClaseConcepto == ClaseConceptoNomina.BonoSalarial.Codigo))
                    .Select(r => new PayRollElectronicPaperServiceVoucherCheckCardVoucherEtc()
                    {
                        SalaryFoodPayment = r.ContratoId == worker.ContratoId && r.ClaseConcepto == ClaseConceptoNomina.BonoAlimentacionSalarial.Codigo ? Math.Round(r.Valor, 2) : 0,
                        NonSalaryFoodPayment = r.ContratoId == worker.ContratoId && r.ClaseConcepto == ClaseConceptoNomina.BonoAlimentacionNoSalarial.Codigo ? Math.Round(r.Valor, 2) : 0,
                        SalaryPayment = r.ContratoId == worker.ContratoId && r.ClaseConcepto == ClaseConceptoNomina.BonoSalarial.Codigo ? Math.Round(r.Valor, 2) : 0,
                        NonSalaryPayment = r.ContratoId == worker.ContratoId && r.ClaseConcepto == ClaseConceptoNomina.BeneficioBonoNOSalarial.Codigo ? Math.Round(r.Valor, 2) : 0,
                    }).ToList();

                // This and the sums that follow each add the rounded values of one class for this
                // contract. They give 0 when the contract has no such item.
                payRollDocument.Accruals.CommissionPayment = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(t => t.ContratoId == worker.ContratoId && t.ClaseConcepto == ClaseConceptoNomina.Comisiones.Codigo)
                    .Sum(t => Math.Round(t.Valor, 2));

                // Sums the contract's third-party payment items the same way.
                payRollDocument.Accruals.ThirdPartyPayment = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(t => t.ContratoId == worker.ContratoId && t.ClaseConcepto == ClaseConceptoNomina.PagosDeTerceros.Codigo)
                    .Sum(t => Math.Round(t.Valor, 2));

                // Advance payments made to the worker are reported here. Advance discounts are
                // reported separately under deductions.
                payRollDocument.Accruals.AdvancePayment = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(t => t.ContratoId == worker.ContratoId && t.ClaseConcepto == ClaseConceptoNomina.PagoDeAnticipoDeNominaAlTrabajador.Codigo)
                    .Sum(t => Math.Round(t.Valor, 2));

                // Sums the contract's endowment items, each rounded first.
                payRollDocument.Accruals.EndowmentPayment = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(t => t.ContratoId == worker.ContratoId && t.ClaseConcepto == ClaseConceptoNomina.Dotacion.Codigo)
                    .Sum(t => Math.Round(t.Valor, 2));

                // Sums the contract's non-salary support-for-sustenance items.
                payRollDocument.Accruals.PaymentSupportSustainment = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(t => t.ContratoId == worker.ContratoId && t.ClaseConcepto == ClaseConceptoNomina.ApoyoSostenimientoNoSalarial.Codigo)
                    .Sum(t => Math.Round(t.Valor, 2));

                // Sums the contract's telework items.
                payRollDocument.Accruals.PayTeleWork = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(t => t.ContratoId == worker.ContratoId && t.ClaseConcepto == ClaseConceptoNomina.TeleTrabajo.Codigo)
                    .Sum(t => Math.Round(t.Valor, 2));

                // Sums the contract's withdrawal-bonus items.
                payRollDocument.Accruals.PaymentBonusWithdrawal = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(t => t.ContratoId == worker.ContratoId && t.ClaseConcepto == ClaseConceptoNomina.BonoDeRetiro.Codigo)
                    .Sum(t => Math.Round(t.Valor, 2));

                // Sums the contract's indemnification items.
                payRollDocument.Accruals.PaymentIndemnification = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(t => t.ContratoId == worker.ContratoId && t.ClaseConcepto == ClaseConceptoNomina.Indemnizacion.Codigo)
                    .Sum(t => Math.Round(t.Valor, 2));

                // Refunds paid to the worker are reported here. The refund deduction class is
                // summed separately under deductions.
                payRollDocument.Accruals.PaymentRefund = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(t => t.ContratoId == worker.ContratoId && t.ClaseConcepto == ClaseConceptoNomina.ReintegroAlTrabajador.Codigo)
                    .Sum(t => Math.Round(t.Valor, 2));

                #region Deductions

                // The deductions object is created empty and each section is assigned separately
                // below.
                payRollDocument.Deductions = new PayRollDeductions();

                // The first health item supplies the percentage, while the deduction value sums
                // every health item of the contract.
                var salud = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(t => t.ContratoId == worker.ContratoId && t.ClaseConcepto == ClaseConceptoNomina.SaludTrabajador.Codigo).FirstOrDefault();

                // The percentage is scaled from a fraction, so 0.04 gives 4.00. With no health
                // item it is 0.00.
                payRollDocument.Deductions.PayRollHealthDeduc = new PayRollHealthDeduc
                {
                    DeductionValue = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(t => t.ContratoId == worker.ContratoId && t.ClaseConcepto == ClaseConceptoNomina.SaludTrabajador.Codigo).Sum(t => Math.Round(t.Valor, 2)),
                    Percentage = salud == null || salud.Porcentaje == null ? 0.00m : Math.Round(((decimal)salud.Porcentaje) * 100, 2)
                };



                // Checked after the object is built. A health item present without a usable
                // percentage aborts the whole mapping, while a contract with no health item at all
                // is accepted with 0.00.
                if (salud != null && (salud.Porcentaje == null || salud.Porcentaje == 0))
                    throw new InvalidOperationException("La nómina trae un registro de salud, pero el porcentaje es cero");

                // The first pension item supplies the percentage, while the value sums every
                // pension item of the contract.
                var pension = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(t => t.ContratoId == worker.ContratoId && t.ClaseConcepto == ClaseConceptoNomina.PensionTrabajador.Codigo).FirstOrDefault();

                // Scaled from a fraction in the same way as health, for example 0.04 gives 4.00,
                // and 0.00 when there is no pension item.
                payRollDocument.Deductions.PayRollPensionFund = new PayRollPensionFund
                {
                    DeductionValue = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(t => t.ContratoId == worker.ContratoId && t.ClaseConcepto == ClaseConceptoNomina.PensionTrabajador.Codigo).Sum(t => Math.Round(t.Valor, 2)),
                    Percentage = pension == null || pension.Porcentaje == null ? 0.00m : Math.Round(((decimal)pension.Porcentaje) * 100, 2)
                };

                // Same rule as health: a pension item with a null or zero percentage stops the
                // mapping.
                if (pension != null && (pension.Porcentaje == null || pension.Porcentaje == 0))
                    throw new InvalidOperationException("La nómina trae un registro de pensión, pero el porcentaje es cero");

                // Each value sums its class. Each percentage comes from the first item of its
                // class, or 0 when there is none, because FirstOrDefault on decimals yields 0. The
                // solidarity percentage is scaled but not rounded, while the subsistence one is
                // rounded to 2 decimals.
                payRollDocument.Deductions.PayRollPensionSolidarityFund = new PayRollPensionSolidarityFund
                {
                    DeductionValue = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(t => t.ContratoId == worker.ContratoId && t.ClaseConcepto == ClaseConceptoNomina.FondoSolidaridadPensional.Codigo).Sum(t => Math.Round(t.Valor, 2)),

                    Percentage = nominaDTO.ItnomiForElectronicPayRollResults.Where(t => t.ContratoId == worker.ContratoId && t.ClaseConcepto == ClaseConceptoNomina.FondoSolidaridadPensional.Codigo)
                                                                            .Select(t => t.Porcentaje != null ? t.Porcentaje.Value * 100 : 0.00m)
                                                                            .FirstOrDefault(),

                    DeductionSubsistenceValue = nominaDTO.ItnomiForElectronicPayRollResults.Where(t => t.ContratoId == worker.ContratoId && t.ClaseConcepto == ClaseConceptoNomina.FondoSubsistenciaSolidaridadPensionalTrabajador.Codigo)
                                                                                         .Sum(t => Math.Round(t.Valor, 2)),
                    DeductionPercentageSubsistence = nominaDTO.ItnomiForElectronicPayRollResults
                                                        .Where(t => t.ContratoId == worker.ContratoId && t.ClaseConcepto == ClaseConceptoNomina.FondoSubsistenciaSolidaridadPensionalTrabajador.Codigo)
                                                        .Select(t => t.Porcentaje != null ?Math.Round(t.Porcentaje.Value * 100, 2) : 0.00m).FirstOrDefault()
                };

                // One union entry per item. The class tests inside the projection always hold,
                // because the filter has already applied them.
                payRollDocument.Deductions.PayRollUnion = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(r => r.ContratoId == worker.ContratoId && r.ClaseConcepto == ClaseConceptoNomina.Sindicato.Codigo)
                    .Select(r => new PayRollUnion()
                    {
                        DeductionValue = r.ClaseConcepto == ClaseConceptoNomina.Sindicato.Codigo ? Math.Round(r.Valor, 2) : 0,
                        Percentage = r.ClaseConcepto == ClaseConceptoNomina.Sindicato.Codigo && r.Porcentaje != null ? Math.Round(r.Porcentaje.Value * 100, 2) : 0.00m,
                    }).ToList();

                // One sanction entry per item, with its value in the public or the private field
                // by class.
                payRollDocument.Deductions.PayRollSanction = nominaDTO.ItnomiForElectronicPayRollResults
                   .Where(r => r.ContratoId == worker.ContratoId && (r.ClaseConcepto == ClaseConceptoNomina.SancionPublica.Codigo || r.ClaseConcepto == ClaseConceptoNomina.SancionPrivada.Codigo))
                   .Select(r => new PayRollSanction()
                   {
                       PrivateSanctionValue = r.ClaseConcepto == ClaseConceptoNomina.SancionPrivada.Codigo ? Math.Round(r.Valor, 2) : 0,
                       PublicSanctionValue = r.ClaseConcepto == ClaseConceptoNomina.SancionPublica.Codigo ? Math.Round(r.Valor, 2) : 0
                   }).ToList();

                // One entry per loan-deduction item, described by the concept name.
                payRollDocument.Deductions.PayRollBills = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(r => r.ContratoId == worker.ContratoId && r.ClaseConcepto == ClaseConceptoNomina.Libranzas.Codigo)
                    .Select(r => new PayRollBills()
                    {
                        DeductionValue = r.ClaseConcepto == ClaseConceptoNomina.Libranzas.Codigo ? Math.Round(r.Valor, 2) : 0,
                        Description = r.ConceptoNombre
                    }).ToList();

                // Third-party payments and insurance are reported together as one summed amount.
                var thirdPayments = new string[] { ClaseConceptoNomina.PagosATerceros.Codigo, ClaseConceptoNomina.Seguros.Codigo };
                payRollDocument.Deductions.ThirdPayments = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(t => t.ContratoId == worker.ContratoId && thirdPayments.Contains(t.ClaseConcepto))
                    .Sum(t => Math.Round(t.Valor, 2));

                // Sums the discounts that recover advances paid to the worker.
                payRollDocument.Deductions.AdvancesValues = nominaDTO.ItnomiForElectronicPayRollResults
               .Where(t => t.ContratoId == worker.ContratoId && t.ClaseConcepto == ClaseConceptoNomina.DescuentoPorDeAnticipoDeNominaAlTrabajador.Codigo)
               .Sum(t => Math.Round(t.Valor, 2));

                // Requires the deducted concept type as well as the class.
                // OtrosNOOriginadosRelacionLaboral also appears in the accruals for earned or
                // benefit types, and the type test keeps those items out of this sum.
                payRollDocument.Deductions.OtherDeductionsValues = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(t => t.ContratoId == worker.ContratoId && t.TipoConcepto == Constants.TiposConceptoNomina.Deducido.Codigo && (t.ClaseConcepto == ClaseConceptoNomina.OtrasDeducciones.Codigo || t.ClaseConcepto == ClaseConceptoNomina.OtrosNOOriginadosRelacionLaboral.Codigo))
                    .Sum(t => Math.Round(t.Valor, 2));

                // Sums voluntary-pension items for the contract, each rounded first.
                payRollDocument.Deductions.VoluntaryPensionValue = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(t => t.ContratoId == worker.ContratoId && t.ClaseConcepto == ClaseConceptoNomina.BeneficioPensionVoluntariaEmpleadoNOSalarial.Codigo)
                    .Sum(t => Math.Round(t.Valor, 2));
                // Sums withholding-at-source items for the contract.
                payRollDocument.Deductions.WithholdingValueAtSourceValue = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(t => t.ContratoId == worker.ContratoId && t.ClaseConcepto == ClaseConceptoNomina.RetencionEnLaFuenteSalariosYOtrosLaborales.Codigo)
                    .Sum(t => Math.Round(t.Valor, 2));

                // Sums voluntary AFC contribution items.
                payRollDocument.Deductions.ValueSavingsPromotionconstructionValue = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(t => t.ContratoId == worker.ContratoId && t.ClaseConcepto == ClaseConceptoNomina.AportesVoluntariosAFondosAFC.Codigo)
                    .Sum(t => Math.Round(t.Valor, 2));

                // Sums cooperative deduction items.
                payRollDocument.Deductions.CooperativeValue = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(t => t.ContratoId == worker.ContratoId && t.ClaseConcepto == ClaseConceptoNomina.DeduccionCooperativa.Codigo)
                    .Sum(t => Math.Round(t.Valor, 2));

                // Sums garnishment items.
                payRollDocument.Deductions.TaxGarnishmentValue = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(t => t.ContratoId == worker.ContratoId && t.ClaseConcepto == ClaseConceptoNomina.Embargos.Codigo)
                    .Sum(t => Math.Round(t.Valor, 2));

                // Sums complementary health plan items.
                payRollDocument.Deductions.ComplementaryPlanValue = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(t => t.ContratoId == worker.ContratoId && t.ClaseConcepto == ClaseConceptoNomina.DeduccionPlanComplementarioSalud.Codigo)
                    .Sum(t => Math.Round(t.Valor, 2));

                // Sums education benefit items reported as deductions.
                payRollDocument.Deductions.EducationValue = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(t => t.ContratoId == worker.ContratoId && t.ClaseConcepto == ClaseConceptoNomina.BeneficioEducativoNOSalarial.Codigo)
                    .Sum(t => Math.Round(t.Valor, 2));

                // Sums the refund deduction items.
                payRollDocument.Deductions.RefundValue = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(t => t.ContratoId == worker.ContratoId && t.ClaseConcepto == ClaseConceptoNomina.DeduccionReintegroDelTrabajador.Codigo)
                    .Sum(t => Math.Round(t.Valor, 2));

                // Loans and instalment loans are added into one debt value.
                payRollDocument.Deductions.DebtValue = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(t => t.ContratoId == worker.ContratoId && (t.ClaseConcepto == ClaseConceptoNomina.Prestamos.Codigo || t.ClaseConcepto == ClaseConceptoNomina.PrestamosPorCuotas.Codigo))
                    .Sum(t => Math.Round(t.Valor, 2));

                #endregion Deductions

                //Total devengados
                var totalDevengosF = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(t=>t.ContratoId == worker.ContratoId && (t.TipoConcepto == ERP.Constants.TiposConceptoNomina.Devengado.Codigo 
                        || t.TipoConcepto == ERP.Constants.TiposConceptoNomina.BeneficioNoBaseSalarial.Codigo
                        || UoW.ConceptoNominaRepo.ClasePrestacionesCausadas.Contains(t.ClaseConcepto)))
                    .Where(t => t.ClaseConcepto != ERP.Constants.ClaseConceptoNomina.DevengoBaseCalculoAusenciasNoRemuneradas.Codigo
                        && t.ClaseConcepto != ERP.Constants.ClaseConceptoNomina.LicenciaSuspensionOComisionNoRemunerada.Codigo
                        && t.ClaseConcepto != ERP.Constants.ClaseConceptoNomina.CesantiasConsolidadasAnosAnteriores.Codigo
                        && t.ClaseConcepto != ERP.Constants.ClaseConceptoNomina.InteresesCesantiasConsolidadosAnosAnteriores.Codigo);
                // Accrued total: earned, non-base benefit, or accrued-benefit class items of the
                // contract, minus the four excluded classes, each rounded before summing. The
                // total is computed independently of the section sums above, so a class can count
                // toward it without appearing in any section.
                decimal totalDevengos = totalDevengosF.Sum(t => Math.Round(t.Valor, 2));
                //Total deducciones
                var totalDeduccionesF = nominaDTO.ItnomiForElectronicPayRollResults
                   .Where(t => t.ContratoId == worker.ContratoId && t.TipoConcepto == ERP.Constants.TiposConceptoNomina.Deducido.Codigo)
                   .Where(t => t.ClaseConcepto != ERP.Constants.ClaseConceptoNomina.LicenciaSuspensionOComisionNoRemunerada.Codigo);
                // Deducted total: every item of deducted type for the contract except unpaid-leave
                // items, each rounded first.
                decimal totalDeducciones = totalDeduccionesF.Sum(t => Math.Round(t.Valor, 2));

                //Total Document
                var totalDocument = totalDevengos - totalDeducciones;
                // A negative net total aborts the mapping. The message names the document, the
                // worker and both totals. For example, 80,000 accrued and 100,000 deducted give
                // -20,000 and throw, while 1,000,000 and 80,000 give 920,000.
                if (totalDocument < 0)
                    throw new InvalidOperationException($"La nómina: {nominaDTO.Tipo}-{nominaDTO.Numero} contrato {nominaDTO.DocNomiContratoID}. {payRollDocument.PayrollWorker.FirstName}-{payRollDocument.PayrollWorker.LastName}-{payRollDocument.PayrollWorker.IdentificationNumber}. Trae un valor total menor a cero " +
                        $"Devengos: {totalDevengos} - Deducciones: {totalDeducciones}= Total: {totalDocument}");

                // Rounding items are summed into their own field. They enter the totals above only
                // if their concept type is one of the types those totals include.
                payRollDocument.Rounding = nominaDTO.ItnomiForElectronicPayRollResults
                    .Where(t => t.ContratoId == worker.ContratoId && t.ClaseConcepto == ClaseConceptoNomina.RedondeoDelDocumento.Codigo)
                    .Sum(t => Math.Round(t.Valor, 2));

                // The three totals are stored as computed, so TotalDocument always equals
                // TotalAccrued minus TotalDeductions.
                payRollDocument.TotalAccrued = totalDevengos;
                payRollDocument.TotalDeductions = totalDeducciones;
                payRollDocument.TotalDocument = totalDocument;
                // Taken from the first item in the whole document with positive shift hours, not
                // only this worker's items. First throws when no item has them, and
                // Convert.ToInt32 rounds a fractional value to the nearest integer, ties to even.
                payRollDocument.WorkingShiftHours = Convert.ToInt32(nominaDTO.ItnomiForElectronicPayRollResults
                                                        .Where(t => t.HorasTurnoLaboral > 0)
                                                        .Select(t => t.HorasTurnoLaboral).First());
                // Only workers that reach this point without skipping or throwing appear in the
                // result, in worker order.
                payRollDocuments.Add(payRollDocument);
            }
            return payRollDocuments;
        }

        /// <summary>
        /// Static builders shared by the adjustment and plain paths. None of them reads instance
        /// state, so they depend only on their arguments.
        /// </summary>
        public class GetPayRollPart
        {
            /// <summary>
            /// Copies the employer data. NombreORazonSocial fills both Name and FirstName, and the
            /// identification must convert to decimal.
            /// </summary>
            public static PayRollEmployer Employer(EmployedForElectronicPayRollResult employedForElectronicPayRollResult)
            {
                return new PayRollEmployer()
                {
                    Address = employedForElectronicPayRollResult.Direccion,
                    CityCode = employedForElectronicPayRollResult.CodCiudad,
                    DV = employedForElectronicPayRollResult.DV,
                    Name = employedForElectronicPayRollResult.NombreORazonSocial,
                    FirstName = employedForElectronicPayRollResult.NombreORazonSocial,
                    FirstLastName = employedForElectronicPayRollResult.Apellido1,
                    LastName = employedForElectronicPayRollResult.Apellido2,
                    OtherNames = employedForElectronicPayRollResult.OtrosNombresOSegundoNombre,
                    IdentificationNumber = Convert.ToDecimal(employedForElectronicPayRollResult.NumeroIdentificacion)
                };
            }

            /// <summary>
            /// Builds the settlement period from the period data and the worker's contract. Worked
            /// time runs from contract start to the earlier of contract end and today, and is split
            /// on a 360-day year of 30-day months.
            /// </summary>
            public static PayRollPeriod Period(PayRollPeriodForElectronicPayRollResult payRollPeriodForElectronicPayRollResult, PayRollWorkerForElectronicPayRollResult worker, DocumentForElectronicPayRollResult nominaDTO)
            {
                // Caps the end at today. For a contract ending next month, worked time is measured
                // only up to the current date.
                var endContratoDate = worker.FechaFinContrato < DateTime.Now.Date ? worker.FechaFinContrato : DateTime.Now.Date;
                var workingDays = Math.Round(ERP.Core.Utils.FuncionesComunes.GetDiasLaboradosCumplidos(worker.FechaInicioContrato, endContratoDate), 2);
                // For example, 800 worked days gives 2 years, 800 mod 360 = 80 gives 2 months, and
                // 80 mod 30 = 20 leaves 20 days.
                var workingYears = Math.Floor(workingDays / 360);
                var workingMonths = Math.Floor((workingDays % 360) / 30);
                var workingRestDays = Math.Floor((workingDays % 360) % 30);

                return new PayRollPeriod()
                {
                    DocumentGenerationDate = nominaDTO.Fecha,
                    PayRollPeriodCode = (PayRollPeriodType)payRollPeriodForElectronicPayRollResult.PeriodoId,
                    PayrollSettlementStartDate = payRollPeriodForElectronicPayRollResult.FechaInicio,
                    PayrollSettlementEndDate = payRollPeriodForElectronicPayRollResult.FechaFin,
                    WorkedTime = new PayrollWorkedTime
                    {
                        WorkedYears = workingYears,
                        WorkedMonths = workingMonths,
                        WorkedDays = workingRestDays
                    },
                    WorkStartDate = worker.FechaInicioContrato,
                    WorkWithdrawalDate = worker.FechaFinContrato,
                };
            }

            /// <summary>
            /// Builds a numeric consecutive from the contract-row id, the payroll period id and the
            /// contract id, with a two-digit lead and a prefix chosen by type and subtype. Although
            /// worker is optional, it is dereferenced, so both worker and docnomicontrato must be
            /// non-null.
            /// </summary>
            public static PayRollSequenceNumber SequenceNumber(DocumentForElectronicPayRollResult nominaDTO, PayRollTypeXML payRollType, docnomicontrato docnomicontrato, PayRollWorkerForElectronicPayRollResult worker = null)
            {
                // The three ids are joined as text and the first 10 characters are kept. For
                // example, id 12345, period 7 and contract 98765 give "12345798765", cut to
                // 1234579876. Short joins like 12, 3 and 456 stay whole as 123456.
                var numeroContraloIdPeriodoIdContratoId = Convert.ToDecimal(Strings.Left($"{docnomicontrato.id}{nominaDTO.PeriodoNominaId}{worker.ContratoId}", 10));

                string number = null;
                string prefix = string.Empty;

                // Plain individual payrolls that are not bonus, final or vacation settlements take
                // "99" with prefix A. Continuing the example, "991234579876" is cut back to
                // 9912345798, so the lead digits push out trailing digits of the joined ids.
                if (payRollType == PayRollTypeXML.IndividualPayroll && nominaDTO.SubTipodoc != SubTiposNomina.LiquidacionPrimas.Codigo && nominaDTO.SubTipodoc != SubTiposNomina.LiquidacionFinal.Codigo && nominaDTO.SubTipodoc != SubTiposNomina.LiquidacionVacaciones.Codigo)
                {
                    number = Strings.Left($"99{numeroContraloIdPeriodoIdContratoId}", 10);
                    prefix = "A";
                }
                else if (payRollType == PayRollTypeXML.IndividualPayroll && nominaDTO.SubTipodoc == SubTiposNomina.LiquidacionPrimas.Codigo)
                {
                    // Bonus settlements take lead "77" and prefix PR.
                    number = Strings.Left($"77{numeroContraloIdPeriodoIdContratoId}", 10);
                    prefix = "PR";
                }
                else if (payRollType == PayRollTypeXML.IndividualPayroll && nominaDTO.SubTipodoc == SubTiposNomina.LiquidacionFinal.Codigo)
                {
                    // Final settlements take lead "66" and prefix LF.
                    number = Strings.Left($"66{numeroContraloIdPeriodoIdContratoId}", 10);
                    prefix = "LF";
                }
                else if (payRollType == PayRollTypeXML.IndividualPayroll && nominaDTO.SubTipodoc == SubTiposNomina.LiquidacionVacaciones.Codigo)
                {
                    // Vacation settlements take lead "55" and prefix VA.
                    number = Strings.Left($"55{numeroContraloIdPeriodoIdContratoId}", 10);
                    prefix = "VA";
                }
                else
                {
                    // Every adjustment type, and any other case not matched above, takes lead "88"
                    // and prefix NR.
                    number = Strings.Left($"88{numeroContraloIdPeriodoIdContratoId}", 10);
                    prefix = "NR";
                }

                // WorkerCode is the contract id as text, and the consecutive is the truncated
                // digit string parsed back to a decimal.
                return new PayRollSequenceNumber()
                {
                    WorkerCode = $"{worker.ContratoId}",
                    Consecutive = Convert.ToDecimal(number),
                    Prefix = prefix
                    
                };
            }
        }
    }
}
