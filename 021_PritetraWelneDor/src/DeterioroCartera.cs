/*
 * Estimates impairment of overdue receivables for a cutoff date. GetSaldosCartera loads the
 * receivable balances and, as a side effect, the per-account impairment configuration deserialized
 * from a JSON setting; CalcularDeterioro relies on that configuration, so GetSaldosCartera must
 * run first. For each invoice, the days overdue select a rate band, and the balance is discounted
 * over those days to give the impairment, which is written back into the invoice view model.
 */
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Core;
using Fennetix.Common.Core;
using ERP.Entities.Results;
using System;
using System.Collections.Generic;
using ERP.DAL.Entities;
using Fennetix.Common.Data.Core.Entities;
using Pritetra.WelneDor.FormulasFinancieras;
using Pritetra.WelneDor.ViewModels;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Microsoft.VisualBasic;
using Newtonsoft.Json;

namespace Pritetra.WelneDor
{
    /// <summary>
    /// Settings for one receivable account: the accounts used for impairment entries and its rate
    /// bands. Setters raise property-change notifications so bound UI controls refresh.
    /// </summary>
    public class ConfigDeterioroCartera : BindableUI
    {
        private string _cuentaCarteraID;

        private string _cuentaDebitoDeterioroID;

        private string _cuentaCreditoDeterioroID;

        private string _cuentaReversionDeterioroID;

        private List<ConfigTasaDeterioro> _configuracionesTasaDeterioro;

        public string CuentaCarteraID
        {
            get => _cuentaCarteraID;
            set
            {
                _cuentaCarteraID = value;
                OnPropertyChanged(nameof(CuentaCarteraID));
            }
        }
        public string CuentaDebitoDeterioroID
        {
            get => _cuentaDebitoDeterioroID;
            set
            {
                _cuentaDebitoDeterioroID = value;
                OnPropertyChanged(nameof(CuentaDebitoDeterioroID));
            }
        }
        public string CuentaCreditoDeterioroID
        {
            get => _cuentaCreditoDeterioroID;
            set
            {
                _cuentaCreditoDeterioroID = value;
                OnPropertyChanged(nameof(CuentaCreditoDeterioroID));
            }
        }
        public string CuentaReversionDeterioroID
        {
            get => _cuentaReversionDeterioroID;
            set
            {
                _cuentaReversionDeterioroID = value;
                OnPropertyChanged(nameof(CuentaReversionDeterioroID));
            }
        }
        public List<ConfigTasaDeterioro> ConfiguracionesTasaDeterioro
        {
            get => _configuracionesTasaDeterioro;
            set
            {
                _configuracionesTasaDeterioro = value;
                OnPropertyChanged(nameof(ConfiguracionesTasaDeterioro));
            }
        }
        /// <summary>
        /// A new configuration starts with an empty band list, so CalcularDeterioro finds no band
        /// and the rate stays 0.
        /// </summary>
        public ConfigDeterioroCartera()
        {
            _configuracionesTasaDeterioro = new List<ConfigTasaDeterioro>();
        }
    }

    /// <summary>
    /// One rate band: an inclusive range of days overdue and an annual-style rate that
    /// CalcularDeterioro divides by 360. A diasvencimientohasta of 0 means the band has no upper
    /// limit.
    /// </summary>
    public class ConfigTasaDeterioro
    {
        public string cuentaCarteraID { get; set; }
        public int diasvencimientodesde { get; set; }
        public int diasvencimientohasta { get; set; }
        public decimal tasadeterioro { get; set; }
    }
    public class DeterioroCartera
    {
        private ERPContext OC;
        private UnitOfWorkEF UOW;
        private Formula ffinan ;
        List<ConfigDeterioroCartera> configuracionesDeterioroCartera;
        AccountsReceivableSettings ParametrosCartera;

        public DeterioroCartera(UnitOfWorkEF UoW)
		{
            UOW = UoW;
            OC = UoW.DC;
            ParametrosCartera = new AccountsReceivableSettings(UoW);
            ffinan = new Formula();
        }

        /// <summary>
        /// Runs the balance query on a worker thread, passing fechahasta as both range dates, so
        /// balances are as of that single day.
        /// </summary>
        public async Task<List<SaldosCXCP_Result>> GetSaldosCartera(DateTime fechahasta, string areadatosID, string empresaID)
        {
            List<SaldosCXCP_Result> Saldoscartera = new List<SaldosCXCP_Result>();
            try
            {
                await Task.Run(() =>
   {
       Saldoscartera = OC.GetSaldosCXCP(fechahasta, fechahasta, null, null, null, null, true, 0, false, areadatosID, empresaID, true).ToList();

   });
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Loaded only here; this list is what CalcularDeterioro matches invoices against by
            // account.
            configuracionesDeterioroCartera = JsonConvert.DeserializeObject<List<ConfigDeterioroCartera>>(ParametrosCartera.ConfigDeterioroCartera.Value);

            return Saldoscartera;

        }
        /// <summary>
        /// Fills vrdeterioro and tasa on every view model in place; the returned amounts are
        /// discarded.
        /// </summary>
        public void CalcularDeterioro(ObservableCollection<DeterioroCarteraFacturaViewModel> deteriorosVM)
        {
            foreach(DeterioroCarteraFacturaViewModel d in deteriorosVM)
            {
                CalcularDeterioro(d);
            }
        }
        public decimal CalcularDeterioro(DeterioroCarteraFacturaViewModel deteriorofacturaVM)
        {
            var mora = deteriorofacturaVM.saldocartera.mora.GetValueOrDefault();
            var saldo = deteriorofacturaVM.saldocartera?.saldo.GetValueOrDefault() ?? 0;
            decimal tasa = 0;

            // Invoices whose account has no configuration get a rate and impairment of zero.
            ConfigDeterioroCartera configcuenta = configuracionesDeterioroCartera.FirstOrDefault(t => t.CuentaCarteraID == deteriorofacturaVM.saldocartera.cuentaID);
            if(configcuenta is null)
            {
                deteriorofacturaVM.vrdeterioro = 0;
                deteriorofacturaVM.tasa = 0;
                return 0;
            }

            // Every band is checked and a later match overwrites an earlier one, so the last
            // matching band wins. E.g. bands 0–30 at 12 and 31–0 at 36 with mora 45: only the
            // second matches, giving tasa 36/360 = 0.1.
            foreach (var configuracion in configcuenta.ConfiguracionesTasaDeterioro)
            {
                if(mora >= configuracion.diasvencimientodesde)
                {
                    if (mora <= configuracion.diasvencimientohasta || configuracion.diasvencimientohasta == 0)
                    {
                        tasa = configuracion.tasadeterioro /360;
                        deteriorofacturaVM.tasa = tasa;
                    }
                }
            }
                // Discounts the balance over mora periods at tasa with no payments, end-of-period
                // timing; the result is added to saldo and rounded to whole units. With no
                // matching band, tasa is 0.
                var vadeterioro = ffinan.PV(Convert.ToDouble(tasa), mora, 0, Convert.ToDouble(saldo), DueDate.EndOfPeriod);
                deteriorofacturaVM.vrdeterioro = Math.Round(saldo+vadeterioro, 0);
                return deteriorofacturaVM.vrdeterioro;

            

        }

        public bool CrearComprobante()
        {
            return false;
        }
    }
}
