/*
 * Holds the view models for receivable-balance screens: one reads and writes a configuration list
 * stored as JSON in a receivables setting, and the other loads open balances up to a cut-off date
 * as bindable rows and passes them to the DeterioroCartera process. Each row wraps one balance
 * result and adds a rate and a computed value that raise change notifications. Callers set the
 * date, data-area and company fields and the rate before loading, then run the calculation on the
 * loaded rows.
 */
using ERP.Core.Extensions;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities.Views;
using ERP.Entities.Views.Resultados;
using Microsoft.EntityFrameworkCore;
using Fennetix.Common.Core;
using Fennetix.Common.Data.Core;
using Newtonsoft.Json;
using ERP.Core;
using Fennetix.Common.Exceptions;
using Fennetix.Common.DAL.UnitOfWork;
using ERP.Core.Exceptions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;
using System.Linq;
using System.Threading.Tasks;
using ERP.Procesos.Mipyme.DeterioroCartera.Objetos;

namespace Pritetra.WelneDor.ViewModels
{
    /// <summary>
    /// Keeps the configuration list in memory between Load and SaveConfiguracion; both use the same
    /// settings object built from the unit of work.
    /// </summary>
    public class ConfigDeterioroCarteraViewModel : BindableBase
    {
        private ERPContext OC;
        private UnitOfWorkEF UoW;
        private List<ConfigDeterioroCartera> _configuracionesDeterioroCartera;

        private AccountsReceivableSettings ParametrosCartera;

        public List<ConfigDeterioroCartera> ConfiguracionesDeterioroCartera
        {
            get { return _configuracionesDeterioroCartera; }
            set { _configuracionesDeterioroCartera = value; }
        }

        public ConfigDeterioroCarteraViewModel(UnitOfWorkEF UoW)
        {
            this.UoW = UoW;
            OC = UoW.DC;
            ParametrosCartera = new ERP.Core.AccountsReceivableSettings(UoW);
        }

        public void Load()
        {
            // Replaces the whole list with what is stored in the setting, so unsaved edits to the
            // previous list are lost.
            ConfiguracionesDeterioroCartera = JsonConvert.DeserializeObject<List<ConfigDeterioroCartera>>(ParametrosCartera.ConfigDeterioroCartera.Value);
        }
        public void SaveConfiguracion()
        {
            // Groups entries by CuentaCarteraID, and any account with two or more entries blocks
            // the save. The list must already be loaded or assigned, since LINQ throws on a null
            // source.
            if (ConfiguracionesDeterioroCartera.GroupBy(t => t.CuentaCarteraID).Select(g => new { g, ncuenta = g.Count() }).Where(a => a.ncuenta > 1).Select(a => a.ncuenta).Any())
            {
                throw new ApplicationException("Se encontraron cuentas de cartera repetidas en las configuraciones y esto no está permitido");
            }

            // The whole list is serialized and overwrites the stored value, so an entry removed
            // here is removed from the setting too.
            var strConfiguracion = JsonConvert.SerializeObject(ConfiguracionesDeterioroCartera);
            ParametrosCartera.ConfigDeterioroCartera.Value = strConfiguracion;
            ParametrosCartera.ConfigDeterioroCartera.Save(false);
        }
    }

    /// <summary>
    /// One row per receivable balance; every display property reads straight from saldocartera, so
    /// it must be set before any of them is read.
    /// </summary>
    public class DeterioroCarteraFacturaViewModel : BindableBase
    {
        public int id { get; set; }
        public ERP.Entities.Results.SaldosCXCP_Result saldocartera { get; set; }
        /// <summary>
        /// Joins the two fields with a dash, e.g. "FV" and 123 become "FV-123".
        /// </summary>
        public string tiponumero { get { return saldocartera.tdr + "-" + saldocartera.numdocr; } }
        public string nomcliente { get { return saldocartera.nomter; } }
        public string nomsucursal { get { return saldocartera.nomsucursal; } }

        /// <summary>
        /// A missing balance or missing overdue day count shows as 0.
        /// </summary>
        public decimal saldo { get { return saldocartera.saldo.GetValueOrDefault(); } }
        public int diasvencidos { get { return saldocartera.mora.GetValueOrDefault(0); } }

        private decimal _tasa;
        public decimal tasa
        {
            get
            {
                return _tasa;
            }
            set
            {
                // Notifies only on a real change, so assigning the same rate again raises nothing.
                if (value != _tasa)
                {
                    _tasa = value;
                    OnPropertyChanged("tasa");
                }
            }
        }
        private decimal _vrdeterioro;
        public decimal vrdeterioro
        {
            get
            {
                return _vrdeterioro;
            }
            set
            {
                if (value != _vrdeterioro)
                {
                    _vrdeterioro = value;
                    OnPropertyChanged("vrdeterioro");
                }
            }
        }
    }

    /// <summary>
    /// fechahasta, areadatosID and empresaID must be set before CargarCartera, which passes them as
    /// the query filter.
    /// </summary>
    public class DeterioroCarteraViewModel : BindableBase
    {
        public DeterioroCartera DeterioroCartProces;
        private ERPContext OC;
        private UnitOfWorkEF UoW;

        public ObservableCollection<DeterioroCarteraFacturaViewModel> DeterioroCarterasFacturasVM { get; set; }

        public DateTime fechahasta;
        private decimal _tasa;
        public decimal tasa
        {
            get
            {
                return _tasa;
            }
            // Copies the rate onto every loaded row, overwriting any per-row rate; rows loaded
            // later take it in CargarCartera. No notification is raised for this property itself.
            set
            {
                _tasa = value;
                foreach (var item in DeterioroCarterasFacturasVM)
                {
                    item.tasa = value;
                }
            }
        }

        public string areadatosID;
        public string empresaID;

        public DeterioroCarteraViewModel(UnitOfWorkEF UoW)
        {
            this.UoW = UoW;
            OC = UoW.DC;
            DeterioroCartProces = new DeterioroCartera(UoW);
            DeterioroCarterasFacturasVM = new ObservableCollection<DeterioroCarteraFacturaViewModel>();
        }

        public async Task CargarCartera()
        {
            var datosorigen = await DeterioroCartProces.GetSaldosCartera(fechahasta, areadatosID, empresaID);
            // The result is fully built before the collection is cleared, so the old rows stay
            // shown while the query is awaited.
            var datosview = datosorigen.Select(sald => new DeterioroCarteraFacturaViewModel { saldocartera = sald, tasa = this.tasa }).ToList();

            DeterioroCarterasFacturasVM.Clear();

            foreach (var datoview in datosview)
            {
                this.DeterioroCarterasFacturasVM.Add(datoview);
            }
        }
        /// <summary>
        /// Rows are passed with their current rates; the notification makes bound views refresh the
        /// collection after the calculation.
        /// </summary>
        public void ProcesarDeterioro()
        {
            DeterioroCartProces.CalcularDeterioro(DeterioroCarterasFacturasVM);
            OnPropertyChanged("DeterioroCarterasFacturasVM");
        }

    }
}
