/*
 * Drives the WMS synchronization from a bindable UI model. The constructor builds an
 * IntegracionWMS and a table of seven named tasks, all switched on. ComandoSincronizar runs those
 * tasks in a fixed order and awaits each integration before starting the next. Before each enabled
 * task, and once more at the end, a fresh ProcessTaskManager reloads its schedulers.
 * ProcesoOcupado is set for the whole run and cleared in finally, so bound UI sees the busy state
 * even when a task fails.
 */
using Fennetix.Common.Core;
using ERP.DAL.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Pritetra.WelneDor
{
    public class WmsIntegracionViewModel : BindableUI
    {
        /// <summary>
        /// Factory for units of work, kept so that every ProcessTaskManager created during a run
        /// gets the same creator the integration object received.
        /// </summary>
        Func<UnitOfWorkEF> UoWCreator;

        public IntegracionWMS IntegraWMS { get; set; }

        public WmsIntegracionViewModel(UnitOfWorkEF noTrackingUoW, Func<UnitOfWorkEF> uoWCreator)
        {
            IntegraWMS = new IntegracionWMS(noTrackingUoW, uoWCreator);
            UoWCreator = uoWCreator;
            // Default interval value; this class sets it but never reads it.
            InvertalTime = 60000;

            // The keys are the task names tested in ComandoSincronizar. Add throws if a key
            // repeats, and setting a value to false skips that task.
            TareasEjecutar = new Dictionary<string, bool>();
            TareasEjecutar.Add("IntegraCompras", true);
            TareasEjecutar.Add("IntegraDevolCompras", true);
            TareasEjecutar.Add("IntegraPedidos", true);
            TareasEjecutar.Add("IntegraFacturarPedidos", true);
            TareasEjecutar.Add("IntegraPlanillarFacturas", true);
            TareasEjecutar.Add("IntegraDevoluciones", true);
            TareasEjecutar.Add("IntegraOtros", true);
        }


        bool _ProcesoOcupado;

        public bool ProcesoOcupado
        {
            get
            {
                return _ProcesoOcupado;
            }
            set
            {
                // Only a real change raises the notification, so setting the same value twice does
                // not notify bindings a second time.
                if (value != _ProcesoOcupado)
                {
                    _ProcesoOcupado = value;
                    OnPropertyChanged("ProcesoOcupado");
                }
            }
        }

        public int InvertalTime { get; set; }

        public Dictionary<string, bool> TareasEjecutar { get; set; }


        public async Task<bool> ComandoSincronizar()
        {
            try
            {
                ProcesoOcupado = true;

                // A task runs only if its key is present and true, so a missing key counts as off.
                // Each enabled task first reloads schedulers through a new manager whose second
                // argument is null.
                if (TareasEjecutar.Any(t => t.Key == "IntegraCompras" && t.Value == true))
                {
                    var tareasProgramadas = new ProcessTaskManager(UoWCreator, null);
                    await tareasProgramadas.LoadTasksSchedulers();
                    await IntegraWMS.IntegrarWmsOrdenesCompra();
                }


                if (TareasEjecutar.Any(t => t.Key == "IntegraDevolCompras" && t.Value == true))
                {
                    var tareasProgramadas2 = new ProcessTaskManager(UoWCreator, null);
                    await tareasProgramadas2.LoadTasksSchedulers();
                    await IntegraWMS.IntegrarWmsDevolCompras();
                }


                if (TareasEjecutar.Any(t => t.Key == "IntegraPedidos" && t.Value == true))
                {
                    var tareasProgramadas3 = new ProcessTaskManager(UoWCreator, null);
                    await tareasProgramadas3.LoadTasksSchedulers();
                    await IntegraWMS.IntegrarWmsPedidosConfirmados();
                }

                if (TareasEjecutar.Any(t => t.Key == "IntegraFacturarPedidos" && t.Value == true))
                {
                    var tareasProgramadas4 = new ProcessTaskManager(UoWCreator, null);
                    await tareasProgramadas4.LoadTasksSchedulers();
                    await IntegraWMS.IntegrarWmsFacturarPedidos();

                }

                if (TareasEjecutar.Any(t => t.Key == "IntegraPlanillarFacturas" && t.Value == true))
                {
                    var tareasProgramadas5 = new ProcessTaskManager(UoWCreator, null);
                    await tareasProgramadas5.LoadTasksSchedulers();
                    await IntegraWMS.IntegrarWmsPlanillarFacturas();
                }

                if (TareasEjecutar.Any(t => t.Key == "IntegraDevoluciones" && t.Value == true))
                {
                    var tareasProgramadas6 = new ProcessTaskManager(UoWCreator, null);
                    await tareasProgramadas6.LoadTasksSchedulers();
                    await IntegraWMS.IntegrarWmsDevolVentas();

                }

                if (TareasEjecutar.Any(t => t.Key == "IntegraOtros" && t.Value == true))
                {
                    var tareasProgramadas7 = new ProcessTaskManager(UoWCreator, null);
                    await tareasProgramadas7.LoadTasksSchedulers();
                    await IntegraWMS.IntegrarWmsNotasInvenYOtros();
                }

                // This final reload runs even when every task is switched off.
                var tareasProgramadas8 = new ProcessTaskManager(UoWCreator, null);
                await tareasProgramadas8.LoadTasksSchedulers();
            }
            catch (Exception x)
            {
                // The log text from CrearLog becomes the new message and the original exception is
                // kept as the inner exception. A failed task therefore stops all later tasks and
                // reaches the caller, and the method never returns false.
                throw new Exception(IntegraWMS.CrearLog(x, tipomensaje: "error"), x);
            }
            finally
            {
                ProcesoOcupado = false;
            }

            return true;
        }
    }
}
