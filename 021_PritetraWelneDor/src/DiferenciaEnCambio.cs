/*
 * Computes exchange-rate difference adjustments on foreign-currency balances and posts them as one
 * accounting voucher. ObtenerSaldosCuentasExtranjero must run first: it fills the shared
 * SaldosCXCPListViewmodel list with payable and receivable balances. AjustarTasaCambio then writes
 * each row's vrajuste from a new rate. GenerarComprobante turns every nonzero vrajuste into a pair
 * of balancing entries on a new document and saves it. The totals methods read the same list and
 * return 0 before it is loaded, while progress, per-row results and cancellation polling go out
 * through events.
 */
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results;
using ERP.Constants;
using ERP.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Fennetix.Common.MVVM.Messaging;
using Fennetix.Common.Flee;

namespace Pritetra.WelneDor
{

	public class DiferenciaEnCambio
    {   
        
        #region Variables locales y Propiedades

        /// <summary>
        /// Built from the unit of work in the constructor; it supplies the five concept codes that
        /// GetNewItcontabsAjuste needs for the counterpart accounts.
        /// </summary>
        ERP.Core.CurrencyCompanySettings ParametrosMoneda;

        public ERPContext DC { get; set; }
        public UnitOfWorkEF UoW { get; set; }
	

        #endregion

        #region Constructor
        public DiferenciaEnCambio(UnitOfWorkEF UoW)
        {

            this.UoW = UoW;
            // DC is taken from the unit of work, so the queries here and the repository writes run
            // against the same context.
            DC = UoW.DC;
            ParametrosMoneda = new CurrencyCompanySettings(UoW);			

        }

        #endregion

        #region Events

        /// <summary>
        /// Reports a percentage from 0 to 100; both loops send a final 100 after they finish.
        /// </summary>
        public event Action<int> PorcenGenProceso;

        /// <summary>
        /// Reports (current row, total rows) for the row being processed.
        /// </summary>
        public event Action<int, int> ProgresoGenProceso;

        /// <summary>
        /// Raised once per row in AjustarTasaCambio with the computed adjustment and the row, after
        /// vrajuste has been stored on it.
        /// </summary>
        public event Action<decimal, ERP.Entities.Results.SaldosCXCP_TRM_Result> ValorAjuste_Async;

        public event Action<int, int> ProgresoAjustarCambio;

        /// <summary>
        /// Invoked after each row so a subscriber can set ProcesoCAncelado; the loop checks that
        /// flag right after this call.
        /// </summary>
        public event Action AveriguaSiProcesoCancelado;

        public bool ProcesoCAncelado { get; set; }

		#endregion

		#region Funciones
        /// <summary>
        /// Shared state for the whole class: replaced by each ObtenerSaldosCuentasExtranjero call
        /// and read by every other method. AjustarTasaCambio and GenerarComprobante enumerate it
        /// directly, so it must be loaded before they run.
        /// </summary>
        private List<SaldosCXCP_TRM_Result> SaldosCXCPListViewmodel;

        /// <summary>
        /// Rule-of-three adjustment: rate change times foreign amount, rounded to whole units. For
        /// example, (4100 - 4000) * 250 = 25000. Math.Round without a mode rounds halves to even,
        /// so a product of 2.5 gives 2.
        /// </summary>
        public decimal ValorAjusteREgla3(decimal valorextranjero, decimal tasaanterior, decimal tasavigente)
        {
            return Math.Round((tasavigente - tasaanterior) * valorextranjero, 0);
        }

        public List<SaldosCXCP_TRM_Result> ObtenerSaldosCuentasExtranjero(DateTime fechahasta, string areadatosID = null)
        {

            // Multiplier that flips the sign of payable balances, so credit balances come out
            // positive.
            var UseCreditAsPositive = -1;
            DateTime d_Hasta = fechahasta;

            SaldosCXCPListViewmodel = new List<SaldosCXCP_TRM_Result>();

            TipoCuentaEnum[] TiposCuentasCXP_EXT = { TipoCuentaEnum.CuentaXPagarExtranjera, TipoCuentaEnum.CuentaXPagarExtraEmp };
            var _ctasByTipsCxp_Ex = string.Join(",", UoW.CuentaRepo.GetCtasPorTipo(TiposCuentasCXP_EXT).ToArray());
            // The same date is passed as both bounds, giving balances as of fechahasta. The
            // payable query passes 1 here, and the receivable query below passes 0.
            var resCuentasxPagarEx = DC.GetSaldosCXCP_TRM(d_Hasta, d_Hasta, _ctasByTipsCxp_Ex, null, null, 1, false, areadatosID, DC.CurrentTransactionStrEnterpriseID).ToList();
			SaldosCXCPListViewmodel.AddRange(resCuentasxPagarEx);

            TipoCuentaEnum[] TiposCuentasACP_EXT = { TipoCuentaEnum.CuentaXCobrarExtranjera, TipoCuentaEnum.CuentaXCobrarExtraEmp };
            var _ctasByTiposAcP_Ex = string.Join(",", UoW.CuentaRepo.GetCtasPorTipo(TiposCuentasACP_EXT).ToArray());
            var resCuentaxCobrarEx = DC.GetSaldosCXCP_TRM(d_Hasta, d_Hasta, _ctasByTiposAcP_Ex, null, null, 0, false, areadatosID, DC.CurrentTransactionStrEnterpriseID).ToList();
			SaldosCXCPListViewmodel.AddRange(resCuentaxCobrarEx);

            // Keys are turned into strings so they can be compared with item.tipocuentaEnum, which
            // is a string.
            var dtlTiposCuentaEnum = ConstantsHelper.GetDiccionario<TipoCuentaEnum>().Select(kv => new KeyValuePair<string, string>(kv.Key.ToString(), kv.Value)).ToList();

            foreach (var item in SaldosCXCPListViewmodel)
            {
                // If no key matches, the default pair has a null Key and Value, so the row gets no
                // sign change and a null nomtipocta. Duplicate matching keys would make
                // SingleOrDefault throw.
                var paridxNom = dtlTiposCuentaEnum.SingleOrDefault(t => t.Key == item.tipocuentaEnum);
                // Only CuentaXPagarExtranjera rows are negated; CuentaXPagarExtraEmp rows keep the
                // sign the query returned.
                if (paridxNom.Key == TipoCuentaEnum.CuentaXPagarExtranjera.ToString())
                {
                    item.saldo = item.saldo * UseCreditAsPositive;
                    item.saldoextranjero = item.saldoextranjero * UseCreditAsPositive;
                }
                item.nomtipocta = paridxNom.Value;
            }
            return SaldosCXCPListViewmodel;
        }

        public void AjustarTasaCambio(decimal tasavigentef)
        {
            // The flag is cleared at the start, so a cancellation from an earlier run does not
            // stop this one.
            ProcesoCAncelado = false;
            int totalregistros = TotalRegistros();
            int contadorregistros = 0;
            
            foreach (var item in SaldosCXCPListViewmodel)
            {
                contadorregistros++;
                ProgresoGenProceso?.Invoke(contadorregistros, totalregistros);

                var ValorAjuste = AjustarTasaCambio(tasavigentef, item.saldoextranjero.GetValueOrDefault(), item);
                ValorAjuste_Async?.Invoke(ValorAjuste, item);

                // The percentage comes from the running count. For example, row 3 of 4 gives 0.75
                // * 100 = 75.
                PorcenGenProceso?.Invoke(Convert.ToInt32(((double)contadorregistros / (double)totalregistros) * 100));

                AveriguaSiProcesoCancelado?.Invoke();
                // Cancellation is checked after the current row is fully processed, so rows
                // already handled keep their vrajuste.
                if (ProcesoCAncelado) break;
            }

            PorcenGenProceso?.Invoke(100);
        }

        /// <summary>
        /// Rows without a stored rate (tasacambiof null) get an adjustment of 0. The result is
        /// written to scxp.vrajuste and also returned.
        /// </summary>
        public decimal AjustarTasaCambio(decimal tasavigentef, decimal vrextranjero, SaldosCXCP_TRM_Result scxp)
        {
            decimal _ValorAjuste = default(decimal);
            if (scxp.tasacambiof.HasValue)
            {
                _ValorAjuste = ValorAjusteREgla3(vrextranjero, scxp.tasacambiof.Value, tasavigentef);
            }
            scxp.vrajuste = _ValorAjuste;
            return _ValorAjuste;
        }
      
        public async Task GenerarComprobante(string td, decimal TasaNueva, string ccostoID)
        {
            var docnew = new documento();
            UoW.DocumentoRepo.Add(docnew);
            // The document type is found by code, and First throws if no tipodoc has codigo td.
            // Setting the reference through the change tracker fills docnew.tipodoc, which the
            // numbering line below reads.
            DC.Entry(docnew).Reference(t => t.tipodoc).CurrentValue = DC.tipodoc.First(r => r.codigo == td);
			docnew.observac = "NOTA CONTABLE AJUSTE EN CAMBIO DE TASA";
			docnew.fecha = DateTime.Now.Date;
			docnew.revisado = false;
			docnew.anulado = false;
			// The document number is the type's consecutive counter, zero-padded to ten
			// characters. For example, consec 57 becomes "0000000057".
			docnew.numero = docnew.tipodoc.consec.ToString().PadLeft(10, '0');
			docnew.tasacambiof = TasaNueva;
			docnew.tasacambioID = "USD-COP*";
			// The company's nit becomes the document's third party; FirstOrDefault yields null if
			// no company matches the current enterprise ID.
			docnew.terceroID1 = DC.empresa.Where(e => e.id == DC.CurrentTransactionEnterpriseID).Select(e => e.nit).FirstOrDefault();
			docnew.ccostoID = ccostoID;
            var esnuevoreg = (DC.Entry(docnew).State == EntityState.Added);

            int contadorregistros = 0;
            int totalregistros = TotalRegistrosParaComprobante();

            foreach (var item in SaldosCXCPListViewmodel)
            {
                // Rows with a null or zero adjustment produce no entries and are not counted.
                if (item.vrajuste != null && item.vrajuste != 0)
                {
                    contadorregistros++;
                    ProgresoGenProceso?.Invoke(contadorregistros, totalregistros);

                    var newitcontab = GetNewItcontabsAjuste(TasaNueva, item, ccostoID);

                    foreach (var it in newitcontab)
                    {
                        docnew.itcontabs.Add(it);
                    }
                    // The divisor is recomputed on every pass from the current list.
                    PorcenGenProceso?.Invoke(Convert.ToInt32(((double)contadorregistros / TotalRegistrosParaComprobante()) * 100));
                }
            }

            PorcenGenProceso?.Invoke(100);

			try
			{
                var cm = new DocSaveManager(UoW, docnew);
				// The document is saved once, after all entry pairs are attached. A configuration
				// exception thrown by GetNewItcontabsAjuste escapes before this save is reached.
				await cm.SaveDocumentAsync(EsNuevoDoc: true);
				ERPApplication.Current.Messaging.ShowMsgBox($"Comprobante {docnew.tipo}-{docnew.numero} creado correctamente", "Comprobante generado", 0, null, null);
			}
			catch (Exception ex)
			{
				throw ex;
			}
        }

        /// <summary>
        /// Returns either no entries or exactly two: one on the row's own account and one on an
        /// income or expense account from the matching concept. The debit of one always equals the
        /// credit of the other, so the pair balances.
        /// </summary>
        public List<itcontab> GetNewItcontabsAjuste(decimal TasaFNueva, SaldosCXCP_TRM_Result scxp, string ccostoID=null)
        {
            var newitems = new List<itcontab>();

            // A null vrajuste is not equal to 0, so it does not return here. All later comparisons
            // on null are false, so such a row yields two zero-amount entries.
            if (scxp.vrajuste == 0)
                return newitems;

            // All five concept codes must be configured, even when this row needs only one. Each
            // missing code throws ApplicationException before any entry is built.
            string concepajuscxcID = ParametrosMoneda.conceptoAjusDifCxc.Value;
            if (concepajuscxcID == null)
				throw new ApplicationException("Falta configurar la cuenta de ajuste por diferencia en cambio para las cuentas por cobrar");
            // This is null when no concepto has the code, and dereferencing it in the switch below
            // then throws.
            var cuentass_AjusteCambioCXC = DC.concepto.Where(c => c.codigo == concepajuscxcID).Select(c => new { cuentaID = c.cuentaID, cuenta2ID = c.cuenta2ID }).SingleOrDefault();

            string concepajuscxpID = ParametrosMoneda.conceptoAjusDifCxp.Value;
            if (concepajuscxpID == null)
				throw new ApplicationException("Falta configurar la cuenta de ajuste por diferencia en cambio para las cuentas por pagar");
            var cuentass_AjusteCambioCXP = DC.concepto.Where(c => c.codigo == concepajuscxpID).Select(c => new { cuentaID = c.cuentaID, cuenta2ID = c.cuenta2ID }).SingleOrDefault();

            string concepajusBancoID = ParametrosMoneda.conceptoAjusDifBanco.Value;
            if (concepajusBancoID == null)
                throw new ApplicationException("Falta configurar la cuenta de ajuste por diferencia en cambio para los bancos exterior");
			var conceptoAjusteCambioMonedaBanco = DC.concepto.Where(c => c.codigo == concepajusBancoID).Select(c => new { cuentaID = c.cuentaID, cuenta2ID = c.cuenta2ID }).SingleOrDefault();

			string concepajusCajaID = ParametrosMoneda.conceptoAjusDifCaja.Value;
			if (concepajusCajaID == null)
				throw new ApplicationException("Falta configurar la cuenta de ajuste por diferencia en cambio para la caja exterior");
			var conceptoAjusteCambioMonedaCaja = DC.concepto.Where(c => c.codigo == concepajusCajaID).Select(c => new { cuentaID = c.cuentaID, cuenta2ID = c.cuenta2ID }).SingleOrDefault();

			string concepajusInversionID = ParametrosMoneda.conceptoAjusDifInversion.Value;
			if (concepajusInversionID == null)
				throw new ApplicationException("Falta configurar la cuenta de ajuste por diferencia en cambio para las inversiones exterior");
			var conceptoAjusteCambioMonedaInversion = DC.concepto.Where(c => c.codigo == concepajusInversionID).Select(c => new { cuentaID = c.cuentaID, cuenta2ID = c.cuenta2ID }).SingleOrDefault();

			// The type checks run in a fixed order, and the first match wins. An account that
			// matches none keeps the enum's default value.
			var tipocuentaenume = default(TipoCuentaEnum);
            if (UoW.CuentaRepo.CuentaPerteneceAlTipoEspecificado(scxp.cuentaID, TipoCuentaEnum.Activo))
				tipocuentaenume = TipoCuentaEnum.Activo;
            else
				if (UoW.CuentaRepo.CuentaPerteneceAlTipoEspecificado(scxp.cuentaID, TipoCuentaEnum.Banco))
					tipocuentaenume = TipoCuentaEnum.Banco;
            else
            if (UoW.CuentaRepo.CuentaPerteneceAlTipoEspecificado(scxp.cuentaID, TipoCuentaEnum.Inversion))
				tipocuentaenume = TipoCuentaEnum.Inversion;
            else
            if (UoW.CuentaRepo.CuentaPerteneceAlTipoEspecificado(scxp.cuentaID, TipoCuentaEnum.CuentaXPagarExtranjera))
				tipocuentaenume = TipoCuentaEnum.CuentaXPagarExtranjera;
            else
            if (UoW.CuentaRepo.CuentaPerteneceAlTipoEspecificado(scxp.cuentaID, TipoCuentaEnum.CuentaXCobrarExtranjera))
				tipocuentaenume = TipoCuentaEnum.CuentaXCobrarExtranjera;
            else
            if (UoW.CuentaRepo.CuentaPerteneceAlTipoEspecificado(scxp.cuentaID, TipoCuentaEnum.CuentaXCobrarExtraEmp))
				tipocuentaenume = TipoCuentaEnum.CuentaXCobrarExtraEmp;
			else
            if (UoW.CuentaRepo.CuentaPerteneceAlTipoEspecificado(scxp.cuentaID, TipoCuentaEnum.CuentaXPagarExtraEmp))
				tipocuentaenume = TipoCuentaEnum.CuentaXPagarExtraEmp;

			// Payables are debited on a negative adjustment and credited on a positive one.
			// Receivables and all other types do the reverse. For example, a payable with vrajuste
			// 25000 gets a credit of 25000 here and a debit of 25000 to the expense account below.
			// areadatosID.Value throws if the row has no area.
			var newitcontab1 = new itcontab
			{
				areadatosID = scxp.areadatosID.Value,
				terceroID = scxp.terceroID,
				cuentaID = scxp.cuentaID,
				docrelaID = scxp.docrelaID,
				cuotadocr = scxp.cuotadocr,
				debito = tipocuentaenume == TipoCuentaEnum.CuentaXPagarExtranjera || tipocuentaenume == TipoCuentaEnum.CuentaXPagarExtraEmp ?
				(scxp.vrajuste < 0 ? Math.Abs(scxp.vrajuste.GetValueOrDefault()) : 0) : tipocuentaenume == TipoCuentaEnum.CuentaXCobrarExtranjera || tipocuentaenume == TipoCuentaEnum.CuentaXCobrarExtraEmp ? (scxp.vrajuste > 0 ? scxp.vrajuste.GetValueOrDefault() : 0) : (scxp.vrajuste > 0 ? scxp.vrajuste.GetValueOrDefault() : 0),
				credito = tipocuentaenume == TipoCuentaEnum.CuentaXPagarExtranjera || tipocuentaenume == TipoCuentaEnum.CuentaXPagarExtraEmp ?
				(scxp.vrajuste > 0 ? scxp.vrajuste.GetValueOrDefault() : 0) : tipocuentaenume == TipoCuentaEnum.CuentaXCobrarExtranjera || tipocuentaenume == TipoCuentaEnum.CuentaXCobrarExtraEmp ? (scxp.vrajuste < 0 ? Math.Abs(scxp.vrajuste.GetValueOrDefault()) : 0) : (scxp.vrajuste < 0 ? Math.Abs(scxp.vrajuste.GetValueOrDefault()) : 0),
				detalle = "AJUSTE EN CAMBIO TASA -Doc:" + scxp.tdr + "-" + scxp.numdocr + " TO:" + scxp.tasacambiof.ToString().Trim() + " TD:" + TasaFNueva.ToString().Trim()
			};

			// Only the counterpart entry carries ccostoID; this entry on the row's account does
			// not.
			newitems.Add(newitcontab1);

			//libro inverso
			var newitcontab2 = new itcontab { areadatosID = scxp.areadatosID.Value, terceroID = scxp.terceroID, ccostoID = ccostoID };

			// In every concept, cuentaID is the income account and cuenta2ID is the expense
			// account. For payables, a positive adjustment is an expense; for receivables, banks,
			// Activo (which uses the cash concept) and investments, a positive adjustment is
			// income. If the type matches no case, the counterpart keeps a null account and zero
			// amounts.
			switch (tipocuentaenume)
			{
				case TipoCuentaEnum.CuentaXPagarExtranjera:
				case TipoCuentaEnum.CuentaXPagarExtraEmp:
					if (scxp.vrajuste > 0)
					{
						newitcontab2.cuentaID = cuentass_AjusteCambioCXP.cuenta2ID; newitcontab2.debito = scxp.vrajuste.Value; newitcontab2.credito = 0; newitcontab2.detalle = "GASTO POR CAMBIO TASA -Doc:" + scxp.tdr + "-" + scxp.numdocr + " TO:" + scxp.tasacambiof.ToString().Trim() + " TD:" + TasaFNueva.ToString().Trim();
					}
					else
					{
						newitcontab2.cuentaID = cuentass_AjusteCambioCXP.cuentaID; newitcontab2.debito = 0; newitcontab2.credito = Math.Abs(scxp.vrajuste.GetValueOrDefault()); newitcontab2.detalle = "INGRESO EN CAMBIO TASA -Doc:" + scxp.tdr + "-" + scxp.numdocr + " TO:" + scxp.tasacambiof.ToString().Trim() + " TD:" + TasaFNueva.ToString().Trim();
					}
					break;
				case TipoCuentaEnum.CuentaXCobrarExtranjera:
				case TipoCuentaEnum.CuentaXCobrarExtraEmp:
					if (scxp.vrajuste > 0)
					{
						newitcontab2.cuentaID = cuentass_AjusteCambioCXC.cuentaID; newitcontab2.debito = 0; newitcontab2.credito = scxp.vrajuste.GetValueOrDefault(); newitcontab2.detalle = "INGRESO EN CAMBIO TASA -Doc:" + scxp.tdr + "-" + scxp.numdocr + " TO:" + scxp.tasacambiof.ToString().Trim() + " TD:" + TasaFNueva.ToString().Trim();
					}
					else
					{
						newitcontab2.cuentaID = cuentass_AjusteCambioCXC.cuenta2ID; newitcontab2.debito = Math.Abs(scxp.vrajuste.GetValueOrDefault()); newitcontab2.credito = 0; newitcontab2.detalle = "GASTO POR CAMBIO TASA -Doc:" + scxp.tdr + "-" + scxp.numdocr + " TO:" + scxp.tasacambiof.ToString().Trim() + " TD:" + TasaFNueva.ToString().Trim();
					}
					break;
				case TipoCuentaEnum.Banco:
					if (scxp.vrajuste > 0)
					{
						newitcontab2.cuentaID = conceptoAjusteCambioMonedaBanco.cuentaID; newitcontab2.debito = 0; newitcontab2.credito = scxp.vrajuste.GetValueOrDefault(); newitcontab2.detalle = "INGRESO EN CAMBIO TASA -Doc:" + scxp.tdr + "-" + scxp.numdocr + " TO:" + scxp.tasacambiof.ToString().Trim() + " TD:" + TasaFNueva.ToString().Trim();
					}
					else
					{
						newitcontab2.cuentaID = conceptoAjusteCambioMonedaBanco.cuenta2ID; newitcontab2.debito = Math.Abs(scxp.vrajuste.GetValueOrDefault()); newitcontab2.credito = 0; newitcontab2.detalle = "GASTO POR CAMBIO TASA -Doc:" + scxp.tdr + "-" + scxp.numdocr + " TO:" + scxp.tasacambiof.ToString().Trim() + " TD:" + TasaFNueva.ToString().Trim();
					}
					break;
				case TipoCuentaEnum.Activo:
					if (scxp.vrajuste > 0)
					{
						newitcontab2.cuentaID = conceptoAjusteCambioMonedaCaja.cuentaID; newitcontab2.debito = 0; newitcontab2.credito = scxp.vrajuste.GetValueOrDefault(); newitcontab2.detalle = "INGRESO EN CAMBIO TASA -Doc:" + scxp.tdr + "-" + scxp.numdocr + " TO:" + scxp.tasacambiof.ToString().Trim() + " TD:" + TasaFNueva.ToString().Trim();
					}
					else
					{
						newitcontab2.cuentaID = conceptoAjusteCambioMonedaCaja.cuenta2ID; newitcontab2.debito = Math.Abs(scxp.vrajuste.GetValueOrDefault()); newitcontab2.credito = 0; newitcontab2.detalle = "GASTO POR CAMBIO TASA -Doc:" + scxp.tdr + "-" + scxp.numdocr + " TO:" + scxp.tasacambiof.ToString().Trim() + " TD:" + TasaFNueva.ToString().Trim();
					}
					break;
				case TipoCuentaEnum.Inversion:
					if (scxp.vrajuste > 0)
					{
						newitcontab2.cuentaID = conceptoAjusteCambioMonedaInversion.cuentaID; newitcontab2.debito = 0; newitcontab2.credito = scxp.vrajuste.GetValueOrDefault(); newitcontab2.detalle = "INGRESO EN CAMBIO TASA -Doc:" + scxp.tdr + "-" + scxp.numdocr + " TO:" + scxp.tasacambiof.ToString().Trim() + " TD:" + TasaFNueva.ToString().Trim();
					}
					else
					{
						newitcontab2.cuentaID = conceptoAjusteCambioMonedaInversion.cuenta2ID; newitcontab2.debito = Math.Abs(scxp.vrajuste.GetValueOrDefault()); newitcontab2.credito = 0; newitcontab2.detalle = "GASTO POR CAMBIO TASA -Doc:" + scxp.tdr + "-" + scxp.numdocr + " TO:" + scxp.tasacambiof.ToString().Trim() + " TD:" + TasaFNueva.ToString().Trim();
					}
					break;
			}

			newitems.Add(newitcontab2);
			return newitems;
        }

        /// <summary>
        /// Null adjustments count as 0 in the sum; returns 0 before the list is loaded.
        /// </summary>
        public decimal TotalAjuste()
        {
            if (SaldosCXCPListViewmodel != null)
                return SaldosCXCPListViewmodel.Select(r => r).Sum(r => r.vrajuste.GetValueOrDefault());
            return 0;
        }

        public int TotalRegistros()
        {
            if(SaldosCXCPListViewmodel!=null)
                return SaldosCXCPListViewmodel.Count();
            return 0;
        }

        public int TotalRegistrosParaComprobante()
        {
            if (SaldosCXCPListViewmodel != null)
                return SaldosCXCPListViewmodel.Where(x => x.vrajuste != 0).Count();
            return 0;
        }
        #endregion

        public enum TipoSaldoExtranjera
        {
            CuentasPorPagarEx,
            CuentasPorCobrarEx,
            InversionesEx,
        }
    }
}
