/*
 * Backs a screen that lists logistics sales orders from the Pellarel integration model in a
 * bindable list and lets the user delete or import the selected ones. Initialize must run first:
 * it stores the progress callback, shares it with the model, and replaces the model's empty
 * connection configuration with one deserialized from a company setting. Each operation posts a
 * status text through that callback and null when done, and shows any exception in a message box
 * rather than rethrowing. IsDirty links the steps: an import marks the list stale, and delete or
 * import are refused until LoadData or GetPellarelSalesOrder refill it.
 */
using Fennetix.Common.MVVM;
using Fennetix.Common.MVVM.Messaging;
using Fennetix.Common.Serialization;
using ERP.Core;
using ERP.DAL.Repositories;
using ERP.Integration.Pellarel;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using GalnoLio;

namespace Pritetra.WelneDor.Integraciones.Pellarel.ViewModels
{
    public class PellarelSalesOrderConnectorManagerViewModel : ViewModelBase
    {
        private PellarelSettings PellarelSettings;
        private SpecialCompanySettings SpecialCompanySettings;
        private readonly UnitOfWorkEF _unitOfWorkEF;
        private readonly PellarelIntegrationModel _pellarelIntegrationModel;
        /// <summary>
        /// Every method clears and refills this same instance instead of assigning a new list.
        /// </summary>
        public BindingList<GalnoLio.PedidosLogisticaEntity> PedidosLogisticaEntities { get; set; }
        private Action<string> ReportProcess;
        public bool IsDirty { get; set; }

        /// <summary>
        /// The model starts with a new, empty connection configuration, which Initialize
        /// overwrites.
        /// </summary>
        public PellarelSalesOrderConnectorManagerViewModel(UnitOfWorkEF unitOfWorkEF)
        {
            _unitOfWorkEF = unitOfWorkEF;
            PedidosLogisticaEntities = new BindingList<PedidosLogisticaEntity>();
            _pellarelIntegrationModel = new PellarelIntegrationModel(unitOfWorkEF, ERPApplication.Current.DelegateCreateNewUnitOfworkWithERPContext, new PellarelConnectionConfiguration());
        }

        /// <summary>
        /// Until this runs, ReportProcess is null (the ?. calls skip it) and the model keeps the
        /// empty configuration from the constructor.
        /// </summary>
        public void Initialize(Action<string> reportProcess)
        {
            ReportProcess = reportProcess;
            PellarelSettings = new PellarelSettings(_unitOfWorkEF);
            SpecialCompanySettings = new SpecialCompanySettings(_unitOfWorkEF);
            _pellarelIntegrationModel.ReportProgress = reportProcess;

            // There is no try block here, so any exception from reading or deserializing the
            // setting reaches the caller of Initialize.
            _pellarelIntegrationModel.PellarelConnectionConfiguration = JsonSerialization
                .Deserialize<PellarelConnectionConfiguration>(SpecialCompanySettings.ConfiguracionIntegracionPellarel.Value);
        }

        /// <summary>
        /// Shows a warning and returns true when the data is stale; the callers return at once on
        /// true.
        /// </summary>
        private bool IsDirtyIsTrue()
        {
            if (IsDirty)
            {
                Messaging.ShowMsgBox("Debe volver a consultar los datos. Están desactualizados", "Advertencia");
            }
            return IsDirty;
        }

        /// <summary>
        /// Reloading from the data source, here or by a fresh fetch, is the only way IsDirty is cleared.
        /// </summary>
        public async Task LoadData()
        {
            try
            {
                ReportProcess?.Invoke("Cargando datos..");
                // This is the same model call that DeleteSalesOrders makes with marked rows, here
                // given null; its result replaces the list contents.
                var list = await _pellarelIntegrationModel.UpdateSalesOrderInPellarelPriteLorSalesOrderDataSource(null);
                PedidosLogisticaEntities.Clear();
                list.ForEach(t => PedidosLogisticaEntities.Add(t));
                // Cleared only after the list is refilled, so a failed load leaves IsDirty as it
                // was.
                IsDirty = false;
            }
            catch (Exception e)
            {
                Messaging.ShowMsgException(e);
            }
            finally
            {
                ReportProcess?.Invoke(null);
            }
        }

        public async Task DeleteSalesOrders()
        {
            if (IsDirtyIsTrue())
                return;

            // The deletion runs only inside the callback given for a Yes answer.
            Messaging.ShowMsgBox("Realmente desea eliminar los pedidos seleccionados?", "Eliminar",
                MsgBoxMode.YesNo, async () =>
                {
                    try
                    {
                        ReportProcess?.Invoke("Eliminando pedidos...");

                        // Selected rows are marked with EntityState 1, the marker the next call
                        // filters on.
                        foreach (var pedido in PedidosLogisticaEntities.Where(t => t.Selected)
                                     .ToList())
                        {
                            pedido.EntityState = 1;
                        }

                        // Sends every row whose EntityState is 1, including any that already
                        // carried that value before this call.
                        var list = await _pellarelIntegrationModel.UpdateSalesOrderInPellarelPriteLorSalesOrderDataSource(
                            PedidosLogisticaEntities.Where(t => t.EntityState == 1).ToList());
                        // The returned rows replace the list contents; IsDirty is left unchanged.
                        PedidosLogisticaEntities.Clear();
                        list.ForEach(p => PedidosLogisticaEntities.Add(p));
                    }
                    catch (Exception e)
                    {
                        Messaging.ShowMsgException(e);
                    }
                    finally
                    {
                        ReportProcess?.Invoke(null);
                    }
                });
        }

        public async Task ImportSalesOrder()
        {
            if (IsDirtyIsTrue())
                return;

            try
            {
                ReportProcess?.Invoke("Importando pedidos seleccionados...");
                // Set before awaiting the import, so it stays true even when the import throws,
                // and the next delete or import is refused until a reload.
                IsDirty = true;
                // Only rows with Selected set are passed, together with the literal PEF1.
                await _pellarelIntegrationModel.ConvertPellarelSalesOrderAndImportToPritelor(PedidosLogisticaEntities.Where(t => t.Selected).ToList(), "PEF1");
            }
            catch (Exception e)
            {
                Messaging.ShowMsgException(e);
            }
            finally
            {
                ReportProcess?.Invoke(null);
            }
        }

        public async Task GetPellarelSalesOrder()
        {
            try
            {
                ReportProcess?.Invoke("Invocando web service de pellarel pedidos..");
                // Cleared before the web call, so the list stays empty if that call throws.
                PedidosLogisticaEntities.Clear();
                var listaPedidos = await _pellarelIntegrationModel.GetPedidosRedencionPellarelDesdeServicioWeb(true, true);
                listaPedidos.ForEach(p =>
                {
                    // Every fetched order is selected so the import below takes all of them.
                    p.Selected = true;
                    PedidosLogisticaEntities.Add(p);
                });
                // Cleared first so that ImportSalesOrder's stale check passes; the import then
                // sets it back to true.
                IsDirty = false;

                // ImportSalesOrder catches and shows its own exceptions, so they never reach this
                // catch; both finally blocks report null.
                await ImportSalesOrder();
            }
            catch (Exception e)
            {
                Messaging.ShowMsgException(e);
            }
            finally
            {
                ReportProcess?.Invoke(null);
            }
        }
    }
}
