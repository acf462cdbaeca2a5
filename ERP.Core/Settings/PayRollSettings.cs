/*
 * Holds the payroll parameters: liquidation and averaging rules, rounding factors and formulas,
 * numbered base concept classes and sums, intern salary percentages, IndDias day counts and
 * absence-related flags. Each property is registered through Setting under its own name with a
 * default, and Initialize runs once after all of them. Most flags default to false and text
 * settings to null. Several numeric settings, however, carry non-zero defaults that apply whenever
 * no value is stored.
 */
using Fennetix.Common.Data.Core.Repositories;

namespace ERP.Core
{
    /// <summary>
    /// Parámetros de nómina.
    /// Values in table paramconfig (id = property name); see <see cref="CompanySettingsBase"/>.
    /// </summary>
    public partial class PayRollSettings : CompanySettingsBase
    {
        public CompanySetting<bool> LiquidarUnMismoConceptoEnUnMismoPeriodoDifsComprobantes { get; }
        public CompanySetting<bool> PreliquidarParametrosPorAusentismo { get; }
        public CompanySetting<bool> IncluirMesActualEnSumatoriasParaCalcularPrestacionesSociales { get; }
        public CompanySetting<string> ClaseConceptoBase1 { get; }
        public CompanySetting<string> ClaseConceptoBase2 { get; }
        public CompanySetting<string> ClaseConceptoBase3 { get; }
        public CompanySetting<string> ClaseConceptoBase4 { get; }
        public CompanySetting<string> ClaseConceptoBase5 { get; }
        public CompanySetting<int> MesesParaPromediarLiquidacionesCesantias { get; }
        public CompanySetting<int> MesesParaPromediarLiquidacionesVacaciones { get; }
        public CompanySetting<int> MesesParaPromediarLiquidacionesSalario { get; }
        public CompanySetting<int> MesesParaPromediarLiquidacionesPrimas { get; }
        public CompanySetting<string> Sumatoria1 { get; }
        public CompanySetting<string> Sumatoria2 { get; }
        public CompanySetting<string> Sumatoria3 { get; }
        public CompanySetting<string> Sumatoria4 { get; }
        public CompanySetting<string> Sumatoria5 { get; }
        public CompanySetting<bool> AplicarRedondeoGeneralEnConceptosDeNomina { get; }
        public CompanySetting<bool> IncluirMesActualEnPromediosParaLiquidacionesFinales { get; }
        public CompanySetting<bool> EstablecerDia1DelAñoDeFechaDocumentoProm { get; }
        public CompanySetting<int> FactorGeneralRedondeoConceptosNomina { get; }
        public CompanySetting<string> FormulaGeneralRedondeoConceptosNomina { get; }
        public CompanySetting<bool> LiqATCompletoPrimas { get; }
        public CompanySetting<int> MesesMinimosVarSalarioParaPromediar { get; }
        public CompanySetting<decimal> SueldoPorcenPasantesEtapaLectiva { get; }
        public CompanySetting<decimal> SueldoPorcenPasantesEtapaProductiva { get; }
        public CompanySetting<bool> SumarDiasSiElContratoTerminaEnFebrero28o29 { get; }
        public CompanySetting<bool> TomarElMayorValorEntrePromedioYBasicoDelContrato { get; }
        public CompanySetting<bool> AplicarRedondeoGeneralEnIBCDeConceptosDeNomina { get; }
        public CompanySetting<bool> AuxFullSegSocialPorIncapacidades { get; }
        public CompanySetting<bool> CancelarComisionElMismoMes { get; }
        public CompanySetting<bool> CotizarDiasDeIncapacidadConEl100DelSalario { get; }
        public CompanySetting<int> FactorGeneralRedondeoIBCDeConceptosNomina { get; }
        public CompanySetting<decimal> FijDiasMinimosPagarPorLiquidacionContratoSinJustaCausa { get; }
        public CompanySetting<string> FormulaGeneralRedondeoIBCDeConceptosNomina { get; }
        public CompanySetting<decimal> IndDiasDespuesPrimerAñoMayorIgual10SMLV { get; }
        public CompanySetting<decimal> IndDiasDespuesPrimerAñoMenor10SMLV { get; }
        public CompanySetting<decimal> IndDiasPrimerAñoMayorIgual10SMLV { get; }
        public CompanySetting<decimal> IndDiasPrimerAñoMenor10SMLV { get; }
        public CompanySetting<bool> LiquidarATarifaPlenaPensionXLicenciaNoRemunerada { get; }
        public CompanySetting<bool> LiquidarPensionEnLicenciasNoRemuneradas { get; }
        public CompanySetting<bool> ModPromSalarioBasicoMasPromedioSalarioVariable { get; }
        public CompanySetting<int> PoliticaAplicacionReteFteEmpleados { get; }
        public CompanySetting<bool> RealizarAportesParafiscalesEnDiasDeIncapacidad { get; }
        public CompanySetting<bool> ValidarHorasMaximasxQuincenaOPeriodo { get; }

        public PayRollSettings(IUnitOfWork unitOfWork, Dictionary<string, string> paramConfigs = null, bool omitirValorPredeterminado = false, bool initInmediately = true)
            : base(unitOfWork, paramConfigs, omitirValorPredeterminado, initInmediately)
        {
            LiquidarUnMismoConceptoEnUnMismoPeriodoDifsComprobantes = Setting<bool>(nameof(LiquidarUnMismoConceptoEnUnMismoPeriodoDifsComprobantes), false);
            PreliquidarParametrosPorAusentismo = Setting<bool>(nameof(PreliquidarParametrosPorAusentismo), false);
            IncluirMesActualEnSumatoriasParaCalcularPrestacionesSociales = Setting<bool>(nameof(IncluirMesActualEnSumatoriasParaCalcularPrestacionesSociales), false);
            // ClaseConceptoBase1 to 5 are five fixed, independent slots, each defaulting to null.
            // Adding a sixth needs a new property and its own registration, since nothing here
            // iterates them.
            ClaseConceptoBase1 = Setting<string>(nameof(ClaseConceptoBase1), null);
            ClaseConceptoBase2 = Setting<string>(nameof(ClaseConceptoBase2), null);
            ClaseConceptoBase3 = Setting<string>(nameof(ClaseConceptoBase3), null);
            ClaseConceptoBase4 = Setting<string>(nameof(ClaseConceptoBase4), null);
            ClaseConceptoBase5 = Setting<string>(nameof(ClaseConceptoBase5), null);
            // Month counts for averaging: cesantías, vacaciones and salario default to 12 and
            // primas to 6, so with nothing stored the primas window is half as long as the others.
            MesesParaPromediarLiquidacionesCesantias = Setting<int>(nameof(MesesParaPromediarLiquidacionesCesantias), 12);
            MesesParaPromediarLiquidacionesVacaciones = Setting<int>(nameof(MesesParaPromediarLiquidacionesVacaciones), 12);
            MesesParaPromediarLiquidacionesSalario = Setting<int>(nameof(MesesParaPromediarLiquidacionesSalario), 12);
            MesesParaPromediarLiquidacionesPrimas = Setting<int>(nameof(MesesParaPromediarLiquidacionesPrimas), 6);
            // Sumatoria1 to 5 have the same shape as the ClaseConceptoBase slots: five independent
            // text settings with null defaults.
            Sumatoria1 = Setting<string>(nameof(Sumatoria1), null);
            Sumatoria2 = Setting<string>(nameof(Sumatoria2), null);
            Sumatoria3 = Setting<string>(nameof(Sumatoria3), null);
            Sumatoria4 = Setting<string>(nameof(Sumatoria4), null);
            Sumatoria5 = Setting<string>(nameof(Sumatoria5), null);
            AplicarRedondeoGeneralEnConceptosDeNomina = Setting<bool>(nameof(AplicarRedondeoGeneralEnConceptosDeNomina), false);
            // IncluirMesActualEnPromediosParaLiquidacionesFinales and
            // IncluirMesActualEnSumatoriasParaCalcularPrestacionesSociales are distinct keys. The
            // current month can therefore be counted in sums but left out of averages, or the
            // reverse.
            IncluirMesActualEnPromediosParaLiquidacionesFinales = Setting<bool>(nameof(IncluirMesActualEnPromediosParaLiquidacionesFinales), false);
            EstablecerDia1DelAñoDeFechaDocumentoProm = Setting<bool>(nameof(EstablecerDia1DelAñoDeFechaDocumentoProm), false);
            // The general rounding flag, factor and formula are registered separately, with flag
            // false, factor 0 and formula null. Nothing here requires a factor or a formula when
            // the flag is true.
            FactorGeneralRedondeoConceptosNomina = Setting<int>(nameof(FactorGeneralRedondeoConceptosNomina), 0);
            FormulaGeneralRedondeoConceptosNomina = Setting<string>(nameof(FormulaGeneralRedondeoConceptosNomina), null);
            LiqATCompletoPrimas = Setting<bool>(nameof(LiqATCompletoPrimas), false);
            // Defaults to 0, a minimum that any count of months already meets.
            MesesMinimosVarSalarioParaPromediar = Setting<int>(nameof(MesesMinimosVarSalarioParaPromediar), 0);
            SueldoPorcenPasantesEtapaLectiva = Setting<decimal>(nameof(SueldoPorcenPasantesEtapaLectiva), 50m);
            // Defaults are 50m for the lectiva stage and 75m for the productiva stage, so with
            // nothing stored the productiva percentage is 25 points higher.
            SueldoPorcenPasantesEtapaProductiva = Setting<decimal>(nameof(SueldoPorcenPasantesEtapaProductiva), 75m);
            SumarDiasSiElContratoTerminaEnFebrero28o29 = Setting<bool>(nameof(SumarDiasSiElContratoTerminaEnFebrero28o29), false);
            // TomarElMayorValorEntrePromedioYBasicoDelContrato and
            // ModPromSalarioBasicoMasPromedioSalarioVariable both default to false and are
            // registered independently. Nothing here resolves the case where both are true.
            TomarElMayorValorEntrePromedioYBasicoDelContrato = Setting<bool>(nameof(TomarElMayorValorEntrePromedioYBasicoDelContrato), false);
            AplicarRedondeoGeneralEnIBCDeConceptosDeNomina = Setting<bool>(nameof(AplicarRedondeoGeneralEnIBCDeConceptosDeNomina), false);
            AuxFullSegSocialPorIncapacidades = Setting<bool>(nameof(AuxFullSegSocialPorIncapacidades), false);
            CancelarComisionElMismoMes = Setting<bool>(nameof(CancelarComisionElMismoMes), false);
            CotizarDiasDeIncapacidadConEl100DelSalario = Setting<bool>(nameof(CotizarDiasDeIncapacidadConEl100DelSalario), false);
            // The IBC rounding trio repeats the general one (flag false, factor 0, formula null)
            // under separate keys, so concepts and their IBC can be rounded differently.
            FactorGeneralRedondeoIBCDeConceptosNomina = Setting<int>(nameof(FactorGeneralRedondeoIBCDeConceptosNomina), 0);
            // Decimal with a 0m default, so fractional day counts such as 7.5 can be stored.
            FijDiasMinimosPagarPorLiquidacionContratoSinJustaCausa = Setting<decimal>(nameof(FijDiasMinimosPagarPorLiquidacionContratoSinJustaCausa), 0m);
            FormulaGeneralRedondeoIBCDeConceptosNomina = Setting<string>(nameof(FormulaGeneralRedondeoIBCDeConceptosNomina), null);
            IndDiasDespuesPrimerAñoMayorIgual10SMLV = Setting<decimal>(nameof(IndDiasDespuesPrimerAñoMayorIgual10SMLV), 20m);
            IndDiasDespuesPrimerAñoMenor10SMLV = Setting<decimal>(nameof(IndDiasDespuesPrimerAñoMenor10SMLV), 20m);
            IndDiasPrimerAñoMayorIgual10SMLV = Setting<decimal>(nameof(IndDiasPrimerAñoMayorIgual10SMLV), 20m);
            // The four IndDias settings default to 20m, except IndDiasPrimerAñoMenor10SMLV, which
            // defaults to 30m. Being decimals, they also accept fractional days.
            IndDiasPrimerAñoMenor10SMLV = Setting<decimal>(nameof(IndDiasPrimerAñoMenor10SMLV), 30m);
            LiquidarATarifaPlenaPensionXLicenciaNoRemunerada = Setting<bool>(nameof(LiquidarATarifaPlenaPensionXLicenciaNoRemunerada), false);
            // LiquidarPensionEnLicenciasNoRemuneradas and
            // LiquidarATarifaPlenaPensionXLicenciaNoRemunerada are separate flags, both false by
            // default, and nothing here makes one depend on the other.
            LiquidarPensionEnLicenciasNoRemuneradas = Setting<bool>(nameof(LiquidarPensionEnLicenciasNoRemuneradas), false);
            ModPromSalarioBasicoMasPromedioSalarioVariable = Setting<bool>(nameof(ModPromSalarioBasicoMasPromedioSalarioVariable), false);
            // Defaults to 1, not 0, so with nothing stored readers see policy 1.
            PoliticaAplicacionReteFteEmpleados = Setting<int>(nameof(PoliticaAplicacionReteFteEmpleados), 1);
            RealizarAportesParafiscalesEnDiasDeIncapacidad = Setting<bool>(nameof(RealizarAportesParafiscalesEnDiasDeIncapacidad), false);
            ValidarHorasMaximasxQuincenaOPeriodo = Setting<bool>(nameof(ValidarHorasMaximasxQuincenaOPeriodo), false);
            // Follows all forty-five registrations.
            Initialize();
        }
    }
}
