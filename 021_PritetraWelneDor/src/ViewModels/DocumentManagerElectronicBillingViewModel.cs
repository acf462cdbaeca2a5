/*
 * Loads electronic billing documents that match the chosen states into a bindable list, lets the
 * user select rows, and then processes each selected row through the provider client built in the
 * constructor from the company's connection setting. Processing can send documents, refresh their
 * state or build a test set, depending on the command text and the provider type. IsBusy keeps
 * public operations from overlapping. IsDirty forces LoadAllDocumentsResults to run again before
 * another SendUpdateAll, and Cancel stops the send loop at the next selected row. FilteredState,
 * IsNotFilterSelector and NotityProgress must be assigned before loading or sending, since they
 * are used without null checks.
 */
using Fennetix.Common.Core;
using Fennetix.Common.Data.Core.Repositories;
using Fennetix.EDocuments.Constants;
using Fennetix.EDocuments.Entities.Client;
using Fennetix.EDocuments.Entities.Client.Dian;
using ERP.Constants;
using ERP.Core;
using ERP.Core.Exceptions;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.EB;
using ERP.EB.EDocuments;
using ERP.EB.OblelorIntegration;
using ERP.EB.ObvifenIntegration;
using ObvifenIntegration = ERP.EB.ObvifenIntegration;
using OblelorIntegration = ERP.EB.OblelorIntegration;
using ERP.Entities;
using ERP.Entities.Queries.Common;
using ERP.Entities.Results.BillingElectronic;
using ERP.Entities.Results.Document;
using Pritetra.WelneDor.Extensions;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Pritetra.WelneDor.ViewModels
{
    public partial class DocumentManagerElectronicBillingViewModel : BindableUI
    {
        /// <summary>
        /// Database context taken from the unit of work; SendUpdateAll uses it for the per-document
        /// transactions and raw SQL.
        /// </summary>
        private readonly ERPContext OCAsERPEntities;
        private readonly UnitOfWorkEF UoWDAL;
        /// <summary>
        /// Plain field with no thread synchronization. Each public async operation sets it on entry
        /// and clears it on its normal exit.
        /// </summary>
        public bool IsBusy = false;
        /// <summary>
        /// Receives the processed count and the floored percentage after each processed document,
        /// then (0, 100) once the run ends.
        /// </summary>
        public Action<int, int> NotityProgress;
        /// <summary>
        /// Stays null when the company has no connection setting, and then none of the provider
        /// clients below are created.
        /// </summary>
        public ElectronicInvoicingConnection ElectroniConnection;
        private readonly ObviFenModel CenetModel;
        /// <summary>
        /// Called with a row index in DocumentsElectroBillingResults; a true result marks the row
        /// as visible to SelectAllVisibleDocs.
        /// </summary>
        public Func<int, bool> IsNotFilterSelector;


        public BindingList<DocumentElectronicBillingResult> DocumentsElectroBillingResults { get; set; }

        public ElectronicModule ElectronicModule { get; set; }

        protected POSCompanySettings POSCompanySettings { get; set; }

        /// <summary>
        /// Set by Cancel and cleared at the start of each SendUpdateAll; the send loop reads it
        /// before each selected document.
        /// </summary>
        public bool IsCanceled { get; set; } = false;
        /// <summary>
        /// Set as soon as a SendUpdateAll run passes the busy check, and cleared only by a
        /// completed load.
        /// </summary>
        public bool IsDirty { get; set; }

        /// <summary>
        /// When true, SendUpdateAll unselects and logs every selected document whose Fecha is not
        /// today.
        /// </summary>
        public bool ValidateDocsDates { get; set; }

        /// <summary>
        /// Replaced only when a date check finds at least one rejected document, so text from an
        /// earlier run remains when a later run rejects none.
        /// </summary>
        public StringBuilder DateErrorsLogs { get; set; } = new StringBuilder();

        public EstadoDocumentoFE[] FilteredState { get; set; }

        /// <summary>
        /// Keeps the EstadoDocumentoFE constants, in the order ConstantsHelper returns them, that
        /// also appear in FinalesStatesDoc.
        /// </summary>
        public EstadoDocumentoFE[] FinalStates => ConstantsHelper.GetCollection<EstadoDocumentoFE>().Where(t => FinalesStatesDoc.Contains(t)).ToArray();

        /// <summary>
        /// Passed unchanged to the repository query as the row limit argument.
        /// </summary>
        public int TopRows { get; set; } = -1;
        public List<int> DocsAFiltraIds { get; set; }


        public ObvifenIntegration.InvoiceTemp CenetEBManagerInvoice { get; set; }
        public ObvifenIntegration.NoteTemp CenetEBManagerNote { get; set; }
        public DocumentLoader OblelorEBManagerInvoice { get; set; }

        public InvoiceWsClient EDocumentInvoiceWsClient { get; set; }

        /// <summary>
        /// Both date filters are cleared by LoadAllDocumentsResults when every filtered state is an
        /// initial state.
        /// </summary>
        public DateTime? FiltroFechaEstadoDesde { get; set; }

        public DateTime? FiltroFechaEstadoHasta { get; set; }

        /// <summary>
        /// Provider clients are created only when the connection type matches, so the client for
        /// any other provider type stays null.
        /// </summary>
        public DocumentManagerElectronicBillingViewModel(UnitOfWorkEF uoWDAL, Action<int, int> progress, ElectronicModule electronicModule)
        {
            this.UoWDAL = uoWDAL;
            this.OCAsERPEntities = uoWDAL.DC;
            DocumentsElectroBillingResults = new BindingList<DocumentElectronicBillingResult>();
            NotityProgress = progress;
            ElectronicModule = electronicModule;
            POSCompanySettings = new POSCompanySettings(uoWDAL);

            // The connection setting is read from the company record. An empty value means no
            // electronic connection is set up.
            var conexionFE = uoWDAL.EmpresaRepo.GetEmpresa().conexfactuelectro;
            if (!string.IsNullOrEmpty(conexionFE))
            {
                ElectroniConnection = ElectronicInvoicingConnection.GetElectronicInvoicingConnectionForInvoice(uoWDAL, conexionFE, ElectronicModule);
                if (ElectroniConnection.TypePT == TipoProveedorPT.OBVIFEN)
                {
                    CenetModel = new ObviFenModel(ElectroniConnection.UrlWebService);
                    CenetEBManagerInvoice = new ObvifenIntegration.InvoiceTemp(uoWDAL, CenetModel, ElectroniConnection);
                    CenetEBManagerNote = new ObvifenIntegration.NoteTemp(uoWDAL, CenetModel, ElectroniConnection);
                }

                if (ElectroniConnection.TypePT == TipoProveedorPT.OBLELOR)
                {
                    OblelorEBManagerInvoice = new OblelorIntegration.DocumentLoader(uoWDAL, ElectroniConnection);
                }

                if (ElectroniConnection.TypePT == TipoProveedorPT.EDOCUMENTS)
                {
                    // A zero TenantId stops construction with an exception, so no EDOCUMENTS
                    // client is created without a tenant.
                    if (ElectroniConnection.TenantId == 0)
                    {
                        throw new InvalidOperationException("No se ha especificado un tenantId válido para la conexión con el servicio. Vaya a la configuración del conector y elija un TenantId válido.");
                    }

                    // Ambiente is cast directly to ApplicationEnvironment, so its stored number
                    // must match an enum member.
                    var modelWsClient = new EDocumentsModel(ElectroniConnection.UrlWebService, (ApplicationEnvironment)ElectroniConnection.Ambiente, ElectroniConnection.TenantId);
                    EDocumentInvoiceWsClient = new InvoiceWsClient(uoWDAL, modelWsClient, ElectroniConnection);
                }
            }
        }

        /// <summary>
        /// Replaces the list contents with the repository results for FilteredState, the document
        /// classes of the current module and the date filters, then calls loadCompleted. Returns at
        /// once, without calling loadCompleted, when another operation is running.
        /// </summary>
        public async Task LoadAllDocumentsResults(Action loadCompleted)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            StatusMessage = "Cargando información...";
            // All returns true for an empty array, so an empty FilteredState also clears both date
            // filters.
            if (FilteredState.All(t => InitialStates.Contains(t)))
            {
                FiltroFechaEstadoDesde = null;
                FiltroFechaEstadoHasta = null;
            }
            // ElectronicInvoice and All use the same six class codes. A module not listed here
            // leaves classes null, and null is passed to the query.
            string[] classes = null;
            if (ElectronicModule == ElectronicModule.ElectronicInvoice)
                classes = new string[6] { ClasesComprobante.FacturaDeVenta.Codigo, ClasesComprobante.NotaDebitoVenta.Codigo, ClasesComprobante.DevolucionesEnVenta.Codigo, ClasesComprobante.FacturaServiciosMensuales.Codigo, ClasesComprobante.FacturaPOS.Codigo, ClasesComprobante.DevolucionEnVentaPOS.Codigo };
            else if (ElectronicModule == ElectronicModule.PayrollDocument)
                classes = new string[1] { ClasesComprobante.Nomina.Codigo };
            else if (ElectronicModule == ElectronicModule.DebitNote)
                classes = new string[2] { ClasesComprobante.Compras.Codigo, ClasesComprobante.DevolucionEnCompra.Codigo };
            else if (ElectronicModule == ElectronicModule.All)
                classes = new string[6] { ClasesComprobante.FacturaDeVenta.Codigo, ClasesComprobante.NotaDebitoVenta.Codigo, ClasesComprobante.DevolucionesEnVenta.Codigo, ClasesComprobante.FacturaServiciosMensuales.Codigo, ClasesComprobante.FacturaPOS.Codigo, ClasesComprobante.DevolucionEnVentaPOS.Codigo };


            var resultado = await UoWDAL.DocumentoRepo.GetEletronicDocumentsByStateResults(FilteredState, classes, TopRows, FiltroFechaEstadoDesde, FiltroFechaEstadoHasta, POSCompanySettings.EmitirDocumentosPOSComoElectronicos.Value);
            DocumentsElectroBillingResults.Clear();
            foreach (var docEB in resultado)
            {
                docEB.Seleccionado = true;
                DocumentsElectroBillingResults.Add(docEB);
            }
            // Clearing IsDirty here is what lets the next SendUpdateAll run.
            IsDirty = false;
            StatusMessage = "";
            OnPropertyChanged(nameof(DocumentsElectroBillingResults));
            SelectAllVisibleDocs();
            IsBusy = false;
            loadCompleted?.Invoke();
        }

        /// <summary>
        /// Processes the selected rows for actionCommand. The values handled are "send",
        /// "updateState", "ActualizarEstados", "SetTestData" and "EnviarSetTestData". Per-document
        /// errors are caught, so one failure does not stop the rest.
        /// </summary>
        public async Task SendUpdateAll(string actionCommand)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            // This throws when the data has not been reloaded since the last run. IsBusy is reset
            // first, so a reload can still run afterwards.
            if (IsDirty)
            {
                IsBusy = false;
                throw new ValidationException("Debe volver a consultar la información para continuar");
            }
            IsCanceled = false;
            // IsDirty is set before any work, so even a run that returns early below requires a
            // reload first.
            IsDirty = true;
            // The count of this snapshot is the denominator for the progress percentage. The loop
            // below goes through the full list again and checks Seleccionado.
            var docs = DocumentsElectroBillingResults.Where(t => t.Seleccionado).ToList();
            var cantDocs = docs.Count;

            // Rejected rows are unselected, so the main loop skips them. For example, with five
            // rows selected and two dated today, three lines are logged and cantDocs becomes 2.
            if (ValidateDocsDates)
            {
                var stringBuilder = new StringBuilder();
                var lstDocs = new List<DocumentElectronicBillingResult>();
                foreach (var item in docs)
                {
                    if (item.Fecha != null && item.Fecha.Value.Date == DateTime.Today)
                    {
                        lstDocs.Add(item);
                    }
                    else
                    {
                        item.Seleccionado = false;
                        var date = item.Fecha == null ? "N/A" : item.Fecha.Value.ToShortDateString();
                        stringBuilder.AppendLine($"El documento {item.Numero} con fecha {date} no se puede procesar porque no es del día de hoy ({DateTime.Today.ToShortDateString()}).");
                    }
                }

                if (stringBuilder.Length > 0)
                {
                    this.DateErrorsLogs = stringBuilder;
                }
                cantDocs = lstDocs.Count;
            }

            // This return comes before the command branches, so "EnviarSetTestData" also needs at
            // least one selected row that passes the date check. IsDirty stays true.
            if (cantDocs == 0)
            {
                IsBusy = false;
                return;
            }

            var cantProcesada = 0;
            var percentProcessed = 0;


            var permisousuario = OCAsERPEntities.permiso.FirstOrDefault(p =>
                                    (p.operacionID == "GestionarDocsPeriodoCerrado") &&
                                    (p.usuarioID == this.OCAsERPEntities.CurrentUserId || p.usuarioID == this.OCAsERPEntities.CurrentUserRoleId));

            if (permisousuario != null)
            {
                var puedecrear = permisousuario.crear;
                var puedeeditar = permisousuario.editar;
                var puedeeliminar = permisousuario.eliminar;
            }

            // Collects the transformed documents for "SetTestData". They are written to a JSON
            // file after the loop.
            var stringDocuments = new List<BaseDocument>();

            // Sends the whole test set that the service returns in one call, with no per-row loop.
            // This happens only for an EDOCUMENTS connection.
            if (actionCommand == "EnviarSetTestData")
            {
                if (ElectroniConnection.TypePT == TipoProveedorPT.EDOCUMENTS)
                {
                    var setTestData = EDocumentInvoiceWsClient.GetSetTestData();
                    var deserialize = new List<Invoice>();
                    deserialize.AddRange(JsonConvert.DeserializeObject<List<Invoice>>(setTestData));

                    await EDocumentInvoiceWsClient.ModifyAndSendInvoices(deserialize);
                }
            }
            else
            {
                // Runs over the full list and acts only on rows still selected, so rows unselected
                // by the date check are left out.
                foreach (var document in DocumentsElectroBillingResults)
                {
                    if (document.Seleccionado)
                    {
                        // The flag is checked before each selected row, so a document already in
                        // progress finishes before the loop stops.
                        if (IsCanceled)
                        {
                            document.StatusMessage = "Cancelado";
                            StatusMessage = document.StatusMessage;
                            OnPropertyChanged(nameof(DocumentsElectroBillingResults));
                            break;
                        }

                        // The counter grows before any skip below, so unposted or locked rows
                        // still count toward progress. For example, 1 of 3 gives 33.33, which is
                        // floored to 33, and 3 of 3 gives 100.
                        cantProcesada += 1;
                        var value = Convert.ToDecimal(((double)cantProcesada / (double)cantDocs) * 100);
                        percentProcessed = Convert.ToInt32(Math.Floor(value));

                        try
                        {
                            // The transformed invoice is collected before the posting check, so
                            // rows that are not Imputado also go into the test set.
                            if (actionCommand == "SetTestData" && ElectroniConnection.TypePT == TipoProveedorPT.EDOCUMENTS)
                            {
                                var currentDocument = await EDocumentInvoiceWsClient.GetInvoiceTransform(document.Id);
                                stringDocuments.Add(currentDocument);
                            }

                            document.StatusMessage = "Validando..";
                            var imputado = document.Imputado;
                            // Unposted documents are skipped before any transaction is opened.
                            if (!imputado)
                            {
                                document.StatusMessage = "No contabilizado..";
                                continue;
                            }
                            // One transaction per document. If an exception leaves the block
                            // before Commit, disposing the transaction rolls its work back.
                            using (var transaction = OCAsERPEntities.Database.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
                            {
                                // When the lock indicator refuses changes, the row is rolled back
                                // and skipped with a cancellation message.
                                var sePuedeModificar = await OCAsERPEntities.GetLockIndicatorAsync();
                                if (!sePuedeModificar)
                                {
                                    transaction.Rollback();
                                    document.StatusMessage = "Operación cancelada";
                                    continue;
                                };

                                if (document.ClaseDoc != ClasesComprobante.Nomina.Codigo)
                                {
                                    // This update changes no data. It matches zero rows when
                                    // versionfila no longer matches the value loaded, and then the
                                    // row is skipped. When it matches, it also holds a row lock
                                    // until the transaction ends.
                                    if ((await OCAsERPEntities.Database.ExecuteSqlRawAsync("UPDATE dbo.documento SET estadofe=estadofe WHERE documento.id={0} AND documento.versionfila={1}", new object[] { document.Id, document.versionfila })) == 0)
                                    {
                                        transaction.Rollback();
                                        document.StatusMessage = "Operación cancelada";
                                        continue;
                                    }
                                }
                                else
                                {
                                    // Payroll rows are matched by id only, so this returns zero
                                    // only when the contract row is missing.
                                    if ((await OCAsERPEntities.Database.ExecuteSqlRawAsync("UPDATE th.docnomicontrato SET estadone=estadone WHERE id={0}", new object[] { document.DocNomiContratoId })) == 0)
                                    {
                                        transaction.Rollback();
                                        document.StatusMessage = "Operación cancelada";
                                        continue;
                                    }
                                }

                                if (actionCommand == "send")
                                {
                                    StatusMessage = "Enviando...";
                                }
                                else if (actionCommand == "updateState")
                                {
                                    StatusMessage = "Actualizando...";
                                }

                                // Each provider handles only some document classes and commands.
                                // Any other combination calls nothing, but the transaction is
                                // still committed and progress is still reported.
                                switch (ElectroniConnection.TypePT)
                                {
                                    // OBVIFEN handles only FacturaDeVenta, through the invoice
                                    // client, and DevolucionesEnVenta, through the note client,
                                    // for "send" and "updateState".
                                    case TipoProveedorPT.OBVIFEN:
                                        if (document.ClaseDoc == ClasesComprobante.FacturaDeVenta.Codigo)
                                        {
                                            if (actionCommand == "send")
                                            {
                                                await CenetEBManagerInvoice.SendDocument(document.Id);
                                            }
                                            else if (actionCommand == "updateState")
                                            {
                                                await CenetEBManagerInvoice.UpdateStateDocument(document);
                                            }
                                        }
                                        else if (document.ClaseDoc == ClasesComprobante.DevolucionesEnVenta.Codigo)
                                        {
                                            if (actionCommand == "send")
                                            {
                                                await CenetEBManagerNote.SendDocument(document.Id);
                                            }
                                            else if (actionCommand == "updateState")
                                            {
                                                await CenetEBManagerNote.UpdateStateDocument(document);
                                            }
                                        }
                                        break;
                                    // OBLELOR handles only "send", for four sale classes, and
                                    // shows the text returned by the loader as the row status.
                                    case TipoProveedorPT.OBLELOR:
                                        if ((document.ClaseDoc == ClasesComprobante.FacturaDeVenta.Codigo || document.ClaseDoc == ClasesComprobante.DevolucionesEnVenta.Codigo || document.ClaseDoc == ClasesComprobante.NotaDebitoVenta.Codigo || document.ClaseDoc == ClasesComprobante.FacturaServiciosMensuales.Codigo) && actionCommand == "send")
                                        {
                                            var info = await OblelorEBManagerInvoice.SendDocument(document.Id);
                                            document.StatusMessage = info;
                                        }
                                        break;
                                    case TipoProveedorPT.EDOCUMENTS:
                                        // EDOCUMENTS "send" covers eight classes. The returned
                                        // status is written to the row, and the emission is logged
                                        // with the Cufe, or with an empty string when the Cufe is
                                        // null.
                                        if ((document.ClaseDoc == ClasesComprobante.FacturaDeVenta.Codigo || document.ClaseDoc == ClasesComprobante.DevolucionesEnVenta.Codigo || document.ClaseDoc == ClasesComprobante.NotaDebitoVenta.Codigo || document.ClaseDoc == ClasesComprobante.FacturaServiciosMensuales.Codigo || document.ClaseDoc == ClasesComprobante.Compras.Codigo || document.ClaseDoc == ClasesComprobante.DevolucionEnCompra.Codigo || document.ClaseDoc == ClasesComprobante.FacturaPOS.Codigo || document.ClaseDoc == ClasesComprobante.DevolucionEnVentaPOS.Codigo) && actionCommand == "send")
                                        {
                                            var documentSent = await EDocumentInvoiceWsClient.SendDocumentTmp(document.Id);
                                            document.StatusMessage = documentSent.EDocumentStatus.GetDescription();
                                            document.EstadoDocFE = documentSent.EDocumentStatus;

                                            var docMovi = new documento { id = document.Id, tipo = document.Tipo, numero = document.Numero, fecha = document.Fecha.GetValueOrDefault() };
                                            LogTran.RegistrarEmisionFacturaElectronica(UoWDAL, docMovi, documentSent.Cufe ?? "");
                                        }
                                        else if ((document.ClaseDoc == ClasesComprobante.FacturaDeVenta.Codigo || document.ClaseDoc == ClasesComprobante.DevolucionesEnVenta.Codigo || document.ClaseDoc == ClasesComprobante.NotaDebitoVenta.Codigo || document.ClaseDoc == ClasesComprobante.FacturaServiciosMensuales.Codigo || document.ClaseDoc == ClasesComprobante.Compras.Codigo || document.ClaseDoc == ClasesComprobante.DevolucionEnCompra.Codigo || document.ClaseDoc == ClasesComprobante.FacturaPOS.Codigo || document.ClaseDoc == ClasesComprobante.DevolucionEnVentaPOS.Codigo) && actionCommand == "ActualizarEstados")
                                        {
                                            var prefijoResol = UoWDAL.DocumentoRepo.GetQuery(x => x.id == document.Id).Select(x => x.tipodoc.prefijoresol).FirstOrDefault();
                                            var resultado = await EDocumentInvoiceWsClient.UpdateDocumentStatus(document.Id, prefijoResol, Convert.ToInt64(document.Numero));
                                            if (resultado.Item1)
                                            {
                                                document.StatusMessage = "El cufe y estado del documento ha sido actualizado correctamente.";
                                                document.EstadoDocFE = resultado.Item2;
                                            }
                                            else
                                            {
                                                document.StatusMessage = resultado.Item3;
                                                document.EstadoDocFE = resultado.Item2;
                                            }
                                        }
                                        else if (document.ClaseDoc == ClasesComprobante.Nomina.Codigo)
                                        {
                                            if (actionCommand == "send")
                                            {
                                                var documentSent = await EDocumentInvoiceWsClient.SendPayrollDocument(document.DocNomiContratoId.Value, document.SubTipoDoc);
                                                document.StatusMessage = documentSent.EDocumentStatus.GetDescription();
                                                document.EstadoDocFE = documentSent.EDocumentStatus;
                                                var docMovi = new documento { id = document.Id, tipo = document.Tipo, numero = document.Numero, fecha = document.Fecha.GetValueOrDefault() };
                                                LogTran.RegistrarEmisionFacturaElectronica(UoWDAL, docMovi, documentSent.Cufe ?? "");
                                            }
                                            else if (actionCommand == "ActualizarEstados")
                                            {
                                                var resultado = await EDocumentInvoiceWsClient.CheckAndUpdateStatus(new List<DocumentElectronicBillingResult> { document }, true, document.SubTipoDoc);
                                                foreach (var item in resultado)
                                                {
                                                    if (item.EDocumentStatus == EDocumentStatus.NotApply)
                                                        document.StatusMessage = "El documento no se encuentra pendiente de actualizar estado.";
                                                    else document.StatusMessage = item.EDocumentStatus.GetDescription();

                                                    document.EstadoDocFE = item.EDocumentStatus;
                                                }
                                            }

                                        }
                                        break;
                                }

                                transaction.Commit();
                            }
                            // Rows that took a continue above skip these lines, so NotityProgress
                            // is called only for rows that reached Commit.
                            OnPropertyChanged(nameof(DocumentsElectroBillingResults));
                            StatusMessage = $"Procesado el {percentProcessed}%.";
                            NotityProgress(cantProcesada, percentProcessed);
                        }
                        catch (Exception ex)
                        {
                            document.StatusMessage = "Error";
                            document.ProcessException = ex;
                            StatusMessage += " Se presentó un error.";
                        }
                    }
                }
            }

            // The completion messages report 100 even when some rows were skipped or failed. After
            // a cancel, the last percentage reached is reported.
            if (!IsCanceled)
            {
                if (actionCommand == "SetTestData")
                {
                    var json = JsonConvert.SerializeObject(stringDocuments);
                    // Test set files go under the user's ApplicationData folder. The folder is
                    // created when missing.
                    var folderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\TestSetInvoices\";

                    if (!Directory.Exists(folderPath))
                    {
                        Directory.CreateDirectory(folderPath);
                    }

                    // The StreamWriter created from a path overwrites any earlier
                    // TestSetInvoices.json.
                    using (System.IO.StreamWriter file = new System.IO.StreamWriter(folderPath + "TestSetInvoices.json"))
                    {
                        file.Write(json);
                        file.Close();
                    }

                    StatusMessage = $"Test set completado {100}%";
                }
                else if (actionCommand == "EnviarSetTestData")
                {
                    StatusMessage = $"Proceso de envío del test set completado {100}%";
                }
                else
                {
                    StatusMessage = $"Proceso completado {100}%";
                }
            }
            else
            {
                StatusMessage = $"Proceso cancelado en el {percentProcessed}%";
            }
            // Sent on every exit from the processing path, including after a cancel.
            NotityProgress(0, 100);
            IsBusy = false;
        }

        /// <summary>
        /// Returns an empty list, without querying, when another operation is running.
        /// </summary>
        public async Task<List<ItEstadoFEResult>> GetItEstadoResults(DocumentElectronicBillingResult currentDocument)
        {
            if (IsBusy)
                return new List<ItEstadoFEResult>();
            IsBusy = true;
            var result = await UoWDAL.DocumentoRepo.GetItEstadoFEResults(currentDocument);
            IsBusy = false;
            return result;
        }

        /// <summary>
        /// When chequear is null, it becomes true if no row is selected and false otherwise, so
        /// repeated calls toggle the visible rows. When filterChanged is true, visible rows keep
        /// their selection and hidden rows are still cleared.
        /// </summary>
        public void SelectAllVisibleDocs(bool? chequear = null, bool filterChanged = false)
        {
            chequear = chequear ?? DocumentsElectroBillingResults.All(it => !it.Seleccionado);
            foreach (var item in DocumentsElectroBillingResults.AsEnumerable())
            {
                // The row's position in the list, found with IndexOf, is the index passed to the
                // filter selector.
                if (IsNotFilterSelector(DocumentsElectroBillingResults.IndexOf(item)))
                {
                    if (!filterChanged) item.Seleccionado = chequear.Value;
                }
                else
                {
                    item.Seleccionado = false;
                }
            }
        }

        /// <summary>
        /// Only raises the flag; SendUpdateAll reads it before the next selected document.
        /// </summary>
        public void Cancel()
        {
            IsCanceled = true;
        }

        /// <summary>
        /// Maps every loaded row, selected or not, to an Excel record and writes it to rutaarchivo
        /// on a worker thread when exportar is true.
        /// </summary>
        public async Task ComandoExportImportExcelPlanilla(bool exportar, string rutaarchivo)
        {
            ExcelFileIntegration<FacturaElectronicaEstadoExcel> ExcelFileFacturaElectronicaEstado = new ExcelFileIntegration<FacturaElectronicaEstadoExcel>(rutaarchivo);

            if (exportar)
            {
                var docBillingResult = DocumentsElectroBillingResults.Select(docResult =>
                {
                    return new FacturaElectronicaEstadoExcel
                    {
                        id = docResult.Id,
                        statusmessage = docResult.StatusMessage,
                        fecha = docResult.Fecha,
                        tipo = docResult.Tipo,
                        numero = docResult.Numero,
                        terceroid = docResult.TerceroID1,
                        terceronombre = docResult.NomTercero,
                        valortotal = docResult.VrTotal,
                        estadodocumento = docResult.NomEstadoDocumentoFE,
                        cufe = docResult.Cufe,
                        fechadecreacion = docResult.LogFeCreoDocumento
                    };
                }).ToList();

                await Task.Run(() => {
                    ExcelFileFacturaElectronicaEstado.Export(docBillingResult);
                });
            }
        }
    }
}
