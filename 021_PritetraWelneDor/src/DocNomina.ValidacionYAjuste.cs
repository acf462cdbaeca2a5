/*
 * Checks, adjusts and removes payroll document lines for the partial DocNomina builder, working on
 * the shared Documento, its itnomis collection and the UoWEF repositories. ValidarBasePorcentajes
 * throws on the first nonzero line whose concept class or subclass needs a percentage but has
 * none. AjusteMensual recomputes a concept's formula over a monthly base, combining earlier
 * liquidations of the same contract and concept, and corrects the current value by the difference.
 * It evaluates through VarsNomi, which builds its variable collection on first read and keeps it
 * until UpdateVarsNomi replaces it. Eliminar deletes a line and its direct dependents, except
 * negative lines on the NominaIndividualEActualizacionR subtype.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fennetix.Common.Core.Extensions;
using ERP.Collections.Nomina;
using ERP.Constants;
using ERP.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.CustomObjects;
using ERP.Entities.DTO.Payroll;

namespace Pritetra.WelneDor
{
    public partial class DocNomina : DocumentBuilderBase
    {
        /// <summary>
        /// Returns true when every line passes, including for an empty list, and never returns
        /// false: a failing line raises an Exception whose message names the concept, the contract
        /// and the employee. Callers must treat the exception, not the return value, as the failure
        /// signal, and iteration stops at the first failing line.
        /// </summary>
        public bool ValidarBasePorcentajes(List<itnomi> itnomis)
        {
         
            // Each line is checked against every class and subclass test below in turn, and one
            // line can match at most one class test and one subclass test.
            foreach (var detalle in itnomis)
            {
                // The employee name is only used in the messages; with no contract or no tercero1
                // it becomes an empty string, so the message still builds.
                string empleado = detalle.contrato?.tercero1 != null ? detalle.contrato?.tercero1.nombrecompleto : "";
                // Every block from here to the end of the loop has the same shape. It applies only
                // when the line's concept has the given class and a nonzero value, so zero-value
                // lines are skipped, while negative values are still checked. It throws when
                // porcen is missing or zero.
                if (detalle.conceptonomina.clase == ClaseConceptoNomina.SaludEmpleador.Codigo && detalle.valor != 0)
                {
                    // Null and zero are treated alike, so a percentage that was stored as 0 fails
                    // the same way as one that was never set.
                    if (detalle.porcen == null || detalle.porcen == 0)
                    {
                        throw new Exception($"El concepto {detalle.conceptoID} - {ClaseConceptoNomina.SaludEmpleador.Nombre} no tiene parametrizado el porcentaje. " +
                                            $"Vaya al concepto y en el campo %, asignele la fórmula de porcentaje respectiva, y en la parte inferior de la página " +
                                            $"en Recargar novedades, haga clic en: Regarcar conceptos de nómina, luego preliquide nuevamente el contrato: {detalle.contratoID} - {empleado}");
                    }
                }
                if (detalle.conceptonomina.clase == ClaseConceptoNomina.SaludTrabajador.Codigo && detalle.valor != 0)
                {
                    if (detalle.porcen == null || detalle.porcen == 0)
                    {
                        throw new Exception($"El concepto {detalle.conceptoID} - {ClaseConceptoNomina.SaludTrabajador.Nombre} no tiene parametrizado el porcentaje. " +
                                            $"Vaya al concepto y en el campo %, asignele la fórmula de porcentaje respectiva, y en la parte inferior de la página " +
                                            $"en Recargar novedades, haga clic en: Regarcar conceptos de nómina, luego preliquide nuevamente el contrato: {detalle.contratoID} - {empleado}");
                    }
                }
                if (detalle.conceptonomina.clase == ClaseConceptoNomina.PensionEmpleador.Codigo && detalle.valor != 0)
                {
                    if (detalle.porcen == null || detalle.porcen == 0)
                    {
                        throw new Exception($"El concepto {detalle.conceptoID} - {ClaseConceptoNomina.PensionEmpleador.Nombre} no tiene parametrizado el porcentaje. " +
                                            $"Vaya al concepto y en el campo %, asignele la fórmula de porcentaje respectiva, y en la parte inferior de la página " +
                                            $"en Recargar novedades, haga clic en: Regarcar conceptos de nómina, luego preliquide nuevamente el contrato: {detalle.contratoID} - {empleado}");
                    }
                }
                if (detalle.conceptonomina.clase == ClaseConceptoNomina.PensionTrabajador.Codigo && detalle.valor != 0)
                {
                    if (detalle.porcen == null || detalle.porcen == 0)
                    {
                        throw new Exception($"El concepto {detalle.conceptoID} - {ClaseConceptoNomina.PensionTrabajador.Nombre} no tiene parametrizado el porcentaje. " +
                                            $"Vaya al concepto y en el campo %, asignele la fórmula de porcentaje respectiva, y en la parte inferior de la página " +
                                            $"en Recargar novedades, haga clic en: Regarcar conceptos de nómina, luego preliquide nuevamente el contrato: {detalle.contratoID} - {empleado}");
                    }
                }
                if (detalle.conceptonomina.clase == ClaseConceptoNomina.RiesgosProfesionales.Codigo && detalle.valor != 0)
                {
                    if (detalle.porcen == null || detalle.porcen == 0)
                    {
                        throw new Exception($"El concepto {detalle.conceptoID} - {ClaseConceptoNomina.RiesgosProfesionales.Nombre} no tiene parametrizado el porcentaje. " +
                                            $"Vaya al concepto y en el campo %, asignele la fórmula de porcentaje respectiva, y en la parte inferior de la página " +
                                            $"en Recargar novedades, haga clic en: Regarcar conceptos de nómina, luego preliquide nuevamente el contrato: {detalle.contratoID} - {empleado}");
                    }
                }
                if (detalle.conceptonomina.clase == ClaseConceptoNomina.CajaCompensacion.Codigo && detalle.valor != 0)
                {
                    if (detalle.porcen == null || detalle.porcen == 0)
                    {
                        throw new Exception($"El concepto {detalle.conceptoID} - {ClaseConceptoNomina.CajaCompensacion.Nombre} no tiene parametrizado el porcentaje. " +
                                            $"Vaya al concepto y en el campo %, asignele la fórmula de porcentaje respectiva, y en la parte inferior de la página " +
                                            $"en Recargar novedades, haga clic en: Regarcar conceptos de nómina, luego preliquide nuevamente el contrato: {detalle.contratoID} - {empleado}");
                    }
                }
                if (detalle.conceptonomina.clase == ClaseConceptoNomina.CesantiasCausadas.Codigo && detalle.valor != 0)
                {
                    if (detalle.porcen == null || detalle.porcen == 0)
                    {
                        throw new Exception($"El concepto {detalle.conceptoID} - {ClaseConceptoNomina.CesantiasCausadas.Nombre} no tiene parametrizado el porcentaje. " +
                                            $"Vaya al concepto y en el campo %, asignele la fórmula de porcentaje respectiva, y en la parte inferior de la página " +
                                            $"en Recargar novedades, haga clic en: Regarcar conceptos de nómina, luego preliquide nuevamente el contrato: {detalle.contratoID} - {empleado}");
                    }
                }
                if (detalle.conceptonomina.clase == ClaseConceptoNomina.CesantiasConsolidadasAnosAnteriores.Codigo && detalle.valor != 0)
                {
                    if (detalle.porcen == null || detalle.porcen == 0)
                    {
                        throw new Exception($"El concepto {detalle.conceptoID} - {ClaseConceptoNomina.CesantiasConsolidadasAnosAnteriores.Nombre} no tiene parametrizado el porcentaje. " +
                                            $"Vaya al concepto y en el campo %, asignele la fórmula de porcentaje respectiva, y en la parte inferior de la página " +
                                            $"en Recargar novedades, haga clic en: Regarcar conceptos de nómina, luego preliquide nuevamente el contrato: {detalle.contratoID} - {empleado}");
                    }
                }
                if (detalle.conceptonomina.clase == ClaseConceptoNomina.CesantiasLiquidadas.Codigo && detalle.valor != 0)
                {
                    if (detalle.porcen == null || detalle.porcen == 0)
                    {
                        throw new Exception($"El concepto {detalle.conceptoID} - {ClaseConceptoNomina.CesantiasLiquidadas.Nombre} no tiene parametrizado el porcentaje. " +
                                            $"Vaya al concepto y en el campo %, asignele la fórmula de porcentaje respectiva, y en la parte inferior de la página " +
                                            $"en Recargar novedades, haga clic en: Regarcar conceptos de nómina, luego preliquide nuevamente el contrato: {detalle.contratoID} - {empleado}");
                    }
                }
                if (detalle.conceptonomina.clase == ClaseConceptoNomina.CesantiasLiquidadasPagadasEfectivamenteAlEmpleado.Codigo && detalle.valor != 0)
                {
                    if (detalle.porcen == null || detalle.porcen == 0)
                    {
                        throw new Exception($"El concepto {detalle.conceptoID} - {ClaseConceptoNomina.CesantiasLiquidadasPagadasEfectivamenteAlEmpleado.Nombre} no tiene parametrizado el porcentaje. " +
                                            $"Vaya al concepto y en el campo %, asignele la fórmula de porcentaje respectiva, y en la parte inferior de la página " +
                                            $"en Recargar novedades, haga clic en: Regarcar conceptos de nómina, luego preliquide nuevamente el contrato: {detalle.contratoID} - {empleado}");
                    }
                }
                if (detalle.conceptonomina.clase == ClaseConceptoNomina.VacacionesCausadas.Codigo && detalle.valor != 0)
                {
                    if (detalle.porcen == null || detalle.porcen == 0)
                    {
                        throw new Exception($"El concepto {detalle.conceptoID} - {ClaseConceptoNomina.VacacionesCausadas.Nombre} no tiene parametrizado el porcentaje. " +
                                            $"Vaya al concepto y en el campo %, asignele la fórmula de porcentaje respectiva, y en la parte inferior de la página " +
                                            $"en Recargar novedades, haga clic en: Regarcar conceptos de nómina, luego preliquide nuevamente el contrato: {detalle.contratoID} - {empleado}");
                    }
                }
                if (detalle.conceptonomina.clase == ClaseConceptoNomina.VacacionesLiquidadas.Codigo && detalle.valor != 0)
                {
                    if (detalle.porcen == null || detalle.porcen == 0)
                    {
                        throw new Exception($"El concepto {detalle.conceptoID} - {ClaseConceptoNomina.VacacionesLiquidadas.Nombre} no tiene parametrizado el porcentaje. " +
                                            $"Vaya al concepto y en el campo %, asignele la fórmula de porcentaje respectiva, y en la parte inferior de la página " +
                                            $"en Recargar novedades, haga clic en: Regarcar conceptos de nómina, luego preliquide nuevamente el contrato: {detalle.contratoID} - {empleado}");
                    }
                }
                if (detalle.conceptonomina.clase == ClaseConceptoNomina.VacacionesLiquidadasPagadasEnDinero.Codigo && detalle.valor != 0)
                {
                    if (detalle.porcen == null || detalle.porcen == 0)
                    {
                        throw new Exception($"El concepto {detalle.conceptoID} - {ClaseConceptoNomina.VacacionesLiquidadasPagadasEnDinero.Nombre} no tiene parametrizado el porcentaje. " +
                                            $"Vaya al concepto y en el campo %, asignele la fórmula de porcentaje respectiva, y en la parte inferior de la página " +
                                            $"en Recargar novedades, haga clic en: Regarcar conceptos de nómina, luego preliquide nuevamente el contrato: {detalle.contratoID} - {empleado}");
                    }
                }
                if (detalle.conceptonomina.clase == ClaseConceptoNomina.InteresesCesantiasCausados.Codigo && detalle.valor != 0)
                {
                    if (detalle.porcen == null || detalle.porcen == 0)
                    {
                        throw new Exception($"El concepto {detalle.conceptoID} - {ClaseConceptoNomina.InteresesCesantiasCausados.Nombre} no tiene parametrizado el porcentaje. " +
                                            $"Vaya al concepto y en el campo %, asignele la fórmula de porcentaje respectiva, y en la parte inferior de la página " +
                                            $"en Recargar novedades, haga clic en: Regarcar conceptos de nómina, luego preliquide nuevamente el contrato: {detalle.contratoID} - {empleado}");
                    }
                }
                if (detalle.conceptonomina.clase == ClaseConceptoNomina.InteresesCesantiasConsolidadosAnosAnteriores.Codigo && detalle.valor != 0)
                {
                    if (detalle.porcen == null || detalle.porcen == 0)
                    {
                        throw new Exception($"El concepto {detalle.conceptoID} - {ClaseConceptoNomina.InteresesCesantiasConsolidadosAnosAnteriores.Nombre} no tiene parametrizado el porcentaje. " +
                                            $"Vaya al concepto y en el campo %, asignele la fórmula de porcentaje respectiva, y en la parte inferior de la página " +
                                            $"en Recargar novedades, haga clic en: Regarcar conceptos de nómina, luego preliquide nuevamente el contrato: {detalle.contratoID} - {empleado}");
                    }
                }
                if (detalle.conceptonomina.clase == ClaseConceptoNomina.InteresesCesantiasLiquidados.Codigo && detalle.valor != 0)
                {
                    if (detalle.porcen == null || detalle.porcen == 0)
                    {
                        throw new Exception($"El concepto {detalle.conceptoID} - {ClaseConceptoNomina.InteresesCesantiasLiquidados.Nombre} no tiene parametrizado el porcentaje. " +
                                            $"Vaya al concepto y en el campo %, asignele la fórmula de porcentaje respectiva, y en la parte inferior de la página " +
                                            $"en Recargar novedades, haga clic en: Regarcar conceptos de nómina, luego preliquide nuevamente el contrato: {detalle.contratoID} - {empleado}");
                    }
                }
                if (detalle.conceptonomina.clase == ClaseConceptoNomina.PrimaCausada.Codigo && detalle.valor != 0)
                {
                    if (detalle.porcen == null || detalle.porcen == 0)
                    {
                        throw new Exception($"El concepto {detalle.conceptoID} - {ClaseConceptoNomina.PrimaCausada.Nombre} no tiene parametrizado el porcentaje. " +
                                            $"Vaya al concepto y en el campo %, asignele la fórmula de porcentaje respectiva, y en la parte inferior de la página " +
                                            $"en Recargar novedades, haga clic en: Regarcar conceptos de nómina, luego preliquide nuevamente el contrato: {detalle.contratoID} - {empleado}");
                    }
                }
                if (detalle.conceptonomina.clase == ClaseConceptoNomina.PrimaLiquidada.Codigo && detalle.valor != 0)
                {
                    if (detalle.porcen == null || detalle.porcen == 0)
                    {
                        throw new Exception($"El concepto {detalle.conceptoID} - {ClaseConceptoNomina.PrimaLiquidada.Nombre} no tiene parametrizado el porcentaje. " +
                                            $"Vaya al concepto y en el campo %, asignele la fórmula de porcentaje respectiva, y en la parte inferior de la página " +
                                            $"en Recargar novedades, haga clic en: Regarcar conceptos de nómina, luego preliquide nuevamente el contrato: {detalle.contratoID} - {empleado}");
                    }
                }
                if (detalle.conceptonomina.clase == ClaseConceptoNomina.PrimaLiquidadaNoSalarial.Codigo && detalle.valor != 0)
                {
                    if (detalle.porcen == null || detalle.porcen == 0)
                    {
                        throw new Exception($"El concepto {detalle.conceptoID} - {ClaseConceptoNomina.PrimaLiquidadaNoSalarial.Nombre} no tiene parametrizado el porcentaje. " +
                                            $"Vaya al concepto y en el campo %, asignele la fórmula de porcentaje respectiva, y en la parte inferior de la página " +
                                            $"en Recargar novedades, haga clic en: Regarcar conceptos de nómina, luego preliquide nuevamente el contrato: {detalle.contratoID} - {empleado}");
                    }
                }
                if (detalle.conceptonomina.clase == ClaseConceptoNomina.FondoSolidaridadPensional.Codigo && detalle.valor != 0)
                {
                    if (detalle.porcen == null || detalle.porcen == 0)
                    {
                        throw new Exception($"El concepto {detalle.conceptoID} - {ClaseConceptoNomina.FondoSolidaridadPensional.Nombre} no tiene parametrizado el porcentaje. " +
                                            $"Vaya al concepto y en el campo %, asignele la fórmula de porcentaje respectiva, y en la parte inferior de la página " +
                                            $"en Recargar novedades, haga clic en: Regarcar conceptos de nómina, luego preliquide nuevamente el contrato: {detalle.contratoID} - {empleado}");
                    }
                }
                // From here on the tests compare the concept's subclass instead of its class, with
                // SubClaseConceptoNomina codes such as HEN and HERN, using the same value and
                // percentage rule.
                if (detalle.conceptonomina.subclase == SubClaseConceptoNomina.HEN.Codigo && detalle.valor != 0)
                {
                    if (detalle.porcen == null || detalle.porcen == 0)
                    {
                        throw new Exception($"El concepto {detalle.conceptoID} - {SubClaseConceptoNomina.HEN.Nombre} no tiene parametrizado el porcentaje. " +
                                            $"Vaya al concepto y en el campo %, asignele la fórmula de porcentaje respectiva, y en la parte inferior de la página " +
                                            $"en Recargar novedades, haga clic en: Regarcar conceptos de nómina, luego preliquide nuevamente el contrato: {detalle.contratoID} - {empleado}");
                    }
                }
                if (detalle.conceptonomina.subclase == SubClaseConceptoNomina.HERN.Codigo && detalle.valor != 0)
                {
                    if (detalle.porcen == null || detalle.porcen == 0)
                    {
                        throw new Exception($"El concepto {detalle.conceptoID} - {SubClaseConceptoNomina.HERN.Nombre} no tiene parametrizado el porcentaje. " +
                                            $"Vaya al concepto y en el campo %, asignele la fórmula de porcentaje respectiva, y en la parte inferior de la página " +
                                            $"en Recargar novedades, haga clic en: Regarcar conceptos de nómina, luego preliquide nuevamente el contrato: {detalle.contratoID} - {empleado}");
                    }
                }
                if (detalle.conceptonomina.subclase == SubClaseConceptoNomina.HERNDF.Codigo && detalle.valor != 0)
                {
                    if (detalle.porcen == null || detalle.porcen == 0)
                    {
                        throw new Exception($"El concepto {detalle.conceptoID} - {SubClaseConceptoNomina.HERNDF.Nombre} no tiene parametrizado el porcentaje. " +
                                            $"Vaya al concepto y en el campo %, asignele la fórmula de porcentaje respectiva, y en la parte inferior de la página " +
                                            $"en Recargar novedades, haga clic en: Regarcar conceptos de nómina, luego preliquide nuevamente el contrato: {detalle.contratoID} - {empleado}");
                    }
                }
                if (detalle.conceptonomina.subclase == SubClaseConceptoNomina.HED.Codigo && detalle.valor != 0)
                {
                    if (detalle.porcen == null || detalle.porcen == 0)
                    {
                        throw new Exception($"El concepto {detalle.conceptoID} - {SubClaseConceptoNomina.HED.Nombre} no tiene parametrizado el porcentaje. " +
                                            $"Vaya al concepto y en el campo %, asignele la fórmula de porcentaje respectiva, y en la parte inferior de la página " +
                                            $"en Recargar novedades, haga clic en: Regarcar conceptos de nómina, luego preliquide nuevamente el contrato: {detalle.contratoID} - {empleado}");
                    }
                }
                if (detalle.conceptonomina.subclase == SubClaseConceptoNomina.HENDF.Codigo && detalle.valor != 0)
                {
                    if (detalle.porcen == null || detalle.porcen == 0)
                    {
                        throw new Exception($"El concepto {detalle.conceptoID} - {SubClaseConceptoNomina.HENDF.Nombre} no tiene parametrizado el porcentaje. " +
                                            $"Vaya al concepto y en el campo %, asignele la fórmula de porcentaje respectiva, y en la parte inferior de la página " +
                                            $"en Recargar novedades, haga clic en: Regarcar conceptos de nómina, luego preliquide nuevamente el contrato: {detalle.contratoID} - {empleado}");
                    }
                }
                if (detalle.conceptonomina.subclase == SubClaseConceptoNomina.HERDDF.Codigo && detalle.valor != 0)
                {
                    if (detalle.porcen == null || detalle.porcen == 0)
                    {
                        throw new Exception($"El concepto {detalle.conceptoID} - {SubClaseConceptoNomina.HERDDF.Nombre} no tiene parametrizado el porcentaje. " +
                                            $"Vaya al concepto y en el campo %, asignele la fórmula de porcentaje respectiva, y en la parte inferior de la página " +
                                            $"en Recargar novedades, haga clic en: Regarcar conceptos de nómina, luego preliquide nuevamente el contrato: {detalle.contratoID} - {empleado}");
                    }
                }
                if (detalle.conceptonomina.subclase == SubClaseConceptoNomina.HEDDF.Codigo && detalle.valor != 0)
                {
                    if (detalle.porcen == null || detalle.porcen == 0)
                    {
                        throw new Exception($"El concepto {detalle.conceptoID} - {SubClaseConceptoNomina.HEDDF.Nombre} no tiene parametrizado el porcentaje. " +
                                            $"Vaya al concepto y en el campo %, asignele la fórmula de porcentaje respectiva, y en la parte inferior de la página " +
                                            $"en Recargar novedades, haga clic en: Regarcar conceptos de nómina, luego preliquide nuevamente el contrato: {detalle.contratoID} - {empleado}");
                    }
                }

            }
            // Reached only when no line raised an exception.
            return true;
      
        }

        /// <summary>
        /// Looks up the contract's payroll document among Docnomicontratos that already carry a
        /// cune and are in the Transmitida or Anulada state.
        /// </summary>
        public docnomicontrato GetDocNomiContrato(int contratoId)
        {
            // SingleOrDefault returns null when no record matches and throws
            // InvalidOperationException when two or more do, so at most one such record per
            // contract is expected.
            return Docnomicontratos.SingleOrDefault(t => t.contratoID == contratoId && t.cune != null && (t.estadone == (byte) EstadosDocNomina.Transmitida || t.estadone == (byte) EstadosDocNomina.Anulada)) ;
        }

        /// <summary>
        /// Corrects resValorActual in place, through ref, so that together with the values already
        /// liquidated this month for the same contract and concept it equals what the concept's
        /// formula gives over the whole month's base. It also writes the base it used onto the
        /// line.
        /// </summary>
        private void AjusteMensual(ref decimal resValorActual, itnomi it, DatosFNomi Info, VariableInfo varconcept)
        {
            // varbase names the calculated variable that holds the concept's base; concepts
            // without one are left unchanged.
            var varBase = Info.ConceptonominaDTO.conceptonomina.varbase;

            if (string.IsNullOrEmpty(varBase)) return;

            var primerFecha = Documento.periodonomi.fechafin.FechaConPrimerDia();
            var ultimaFecha = Documento.periodonomi.fechafin.FechaUltimoDia();
            var contratId = it.contratoID;
            var periodicIdNomina = Documento.periodonomi.periocidadnominaID;
            var periodonominaId = Documento.periodonomi.id;
            var conceptNomiID = it.conceptoID;

            var sumValueHisto = default(Decimal);
            var sumBaseHisto = default(Decimal);
            // Earlier liquidations of this contract and concept, for example previous periods of
            // the same month, supply the historical value and base totals.
            var infoMensual = Info.InfoLiquiConceptoAjusteMensual
                .Where(r => r.contratoID == contratId && r.conceptoID == conceptNomiID);
            // With no earlier liquidations both totals stay zero, and the adjustment then compares
            // the formula only against the current value.
            if (infoMensual.Any())
            {
                // Null historical values and bases count as zero in these sums.
                sumValueHisto = infoMensual.Sum(p => p._valorhisto.GetValueOrDefault());
                sumBaseHisto = infoMensual.Sum(p => p._basehist.GetValueOrDefault());
            }

            decimal? calmenual = null;
            var sumBaseHistAnteriores = default(Decimal);
            var sumTotal = default(Decimal);
            // When the base variable has been calculated, its value is combined with the
            // historical base. Example: current base 1,200,000 plus historical base 800,000 gives
            // 2,000,000, and that total is what the formula evaluates against.
            if (Info.VariablesCalculadas.ContainsKey(varBase))
            {
                // This value is kept apart because it becomes the line's base at the end; it stays
                // zero when varBase was not calculated.
                sumBaseHistAnteriores = Info.VariablesCalculadas[varBase];
                sumTotal = sumBaseHistAnteriores + sumBaseHisto;
                // Clearing first leaves varBase with the cumulative total as the only calculated
                // variable during the formula evaluation. Any other calculated values are dropped
                // at this point.
                Info.VariablesCalculadas.Clear();
                Info.VariablesCalculadas.Add(varBase, sumTotal);
            }

            // Reading VarsNomi here builds the variable collection on first use if it does not
            // exist yet.
            calmenual = FormulaNomiUtil.CalcularFNomina(varconcept, VarsNomi, Info);

            // A concept-level rounding setting takes precedence; the general payroll rounding
            // applies only when the concept has none and the general flag is set.
            if (Info.ConceptonominaDTO.conceptonomina.aplicarredondeoparticular)
            {
                calmenual = calmenual.RoundCustom(Info.ConceptonominaDTO.factorparticularredondeo, Info.ConceptonominaDTO.formulaparticularredondeo) ;
            }
            else if (Info.PayRollSettings.AplicarRedondeoGeneralEnConceptosDeNomina.Value)
            {
                // The general flag, factor and formula are read with .Value, so these nullable
                // settings need to hold values for this branch.
                calmenual =  calmenual.RoundCustom(Info.PayRollSettings.FactorGeneralRedondeoConceptosNomina.Value, Info.PayRollSettings.FormulaGeneralRedondeoConceptosNomina.Value) ;

            }

            // Cleared again after evaluation, so the cumulative total put in at the start does not
            // remain among the calculated variables afterwards.
            Info.VariablesCalculadas.Clear();
                        
            // Example: a monthly formula result of 300,000, historical value 100,000 and current
            // value 150,000 give an adjustment of 50,000, which brings the current value to
            // 200,000.
            var ajuste = calmenual - (resValorActual + sumValueHisto);

            // The value before adjustment is kept so it can be restored when the adjustment would
            // leave the line at zero or below.
            var resValorAnterior = resValorActual;

            if (ajuste != 0)
            {
                resValorActual = resValorActual + ajuste.Value;
            }

            // Example: a result of 80,000 with historical 100,000 and current 50,000 gives
            // -70,000, which would leave -20,000. The line therefore keeps its 50,000.
            if (resValorActual <= 0)
            {
                resValorActual = resValorAnterior;
            }

            // The line's base is the calculated base variable without the historical base added,
            // or zero when varBase was not among the calculated variables.
            it.@base = sumBaseHistAnteriores;

        }


        /// <summary>
        /// Builds the formula variable collection from the document date, the unit-of-work delegate
        /// and ItformulaTodoDTO on first read, then returns that cached instance on later reads.
        /// </summary>
        public VarsCollection VarsNomi
        {
            get
            {
                // The null check means the collection is built only once per builder unless
                // UpdateVarsNomi replaces it.
                if (_VarsNomi == null)
                {
                    _VarsNomi = VarsCollection.ConstruirColeccion(Documento.fecha, DelegateCreateUoW, null,ItformulaTodoDTO);
                }
                return _VarsNomi;
            }
        }

        /// <summary>
        /// Rebuilds the cached collection at once, so later reads of VarsNomi see fresh data.
        /// </summary>
        public void UpdateVarsNomi()
        {
            // This call passes only the date and the delegate, unlike the getter, which also
            // passes ItformulaTodoDTO.
            _VarsNomi = VarsCollection.ConstruirColeccion(Documento.fecha, DelegateCreateUoW);

        }

        /// <summary>
        /// A line is associated with another when it was liquidated as its dependent
        /// (PreLiquidarConceptosDependientes): its parent line is that one, by reference or, once
        /// saved, by id.
        /// </summary>
        private static bool EsItemAsociado(itnomi itPadre, itnomi it)
        {
            // The it != itPadre test keeps a line from counting as its own dependent. The id != 0
            // test stops an unsaved parent, whose id is still zero, from matching every unsaved
            // line whose itnomipadreID is also zero.
            return it != itPadre && (it.itnomipadre == itPadre || (itPadre.id != 0 && it.itnomipadreID == itPadre.id));
        }

        /// <summary>
        /// Hides the base class's Eliminar with new, so the base version runs only when it is
        /// called through a base-typed reference. The line is removed from the document and from
        /// its repository, and then the same is done for lines whose parent is this line.
        /// </summary>
        public new void Eliminar(itnomi it)
        {

            // On the NominaIndividualEActualizacionR subtype a line with a negative value or base
            // is kept, and its dependents are left in place too, because the method returns before
            // reaching them.
            if ((it.valor < 0 || it.@base < 0) && (Documento.tipodoc.subtipodoc == SubTiposNomina.NominaIndividualEActualizacionR.Codigo))
            {
                return;
            }

            // The line is taken out of the document's collection before the repository removals,
            // and its formula resolution record, when present, is removed along with it.
            Documento.itnomis.Remove(it);

            if (it.itnomiresolformula != null)
            {
                UoWEF.ItnomiresolformulaRepo.Remove(it.itnomiresolformula);
            }

            // The repository removal comes after the formula resolution record has been removed.
            UoWEF.ItNomiRepo.Remove(it);

            // ToList takes a snapshot of the dependents before any of them are removed from
            // Documento.itnomis, so the collection is not changed while it is being enumerated.
            // Only direct dependents are found, so lines that depend on a dependent are not
            // removed by this loop.
            foreach (var validit in Documento.itnomis.Where(t => EsItemAsociado(it, t))
                .AsEnumerable().ToList())
            {
                // Dependents follow the same exemption for negative value or base. This test reads
                // the subtype from base.TipDoc, while the first test reads it from
                // Documento.tipodoc.
                if (((validit.@base < 0 || validit.valor < 0)
                     && (base.TipDoc.subtipodoc == SubTiposNomina.NominaIndividualEActualizacionR.Codigo)) == false)
                {
                    // An exempt dependent stays in the document, and its itnomipadre link still
                    // points to the removed parent.
                    Documento.itnomis.Remove(validit);
                    if (validit.itnomiresolformula != null)
                    {
                        UoWEF.ItnomiresolformulaRepo.Remove(validit.itnomiresolformula);
                    }

                    UoWEF.ItNomiRepo.Remove(validit);
                }
            }
        }
    }
}
