/*
 * Prepares payroll lines for a set of contracts before the payroll document is liquidated.
 * PreLiquidarContratos works out which period of the year the document's period is, keeps only the
 * fixed and novelty concepts due in that period, and hands the filtered lists to
 * PreLiquidarContrato for each contract. PreLiquidarContrato narrows the concepts to one contract.
 * For each applicable base salary it runs the novelty, special, fixed-concept and
 * dependent-concept steps in an order chosen by the document subtype. Two properties must be
 * loaded first: periodonomiTodoDTO for the period count, and ItnomiPeriodonominaSinDocActualDTO
 * for the items already liquidated in the same period.
 */
using ERP.Core;
using ERP.Entities;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using Fennetix.Common.Core;
using ERP.DAL.Core;
using ERP.Mensajeria;
using ERP.Constants;
using Newtonsoft.Json;
using ERP.Core.Factories;
using ERP.Entities.Results;
using ERP.Entities.Results.Payroll;
using ERP.Entities.DTO.Payroll;

namespace Pritetra.WelneDor
{
    public partial class DocNomina : DocumentBuilderBase
    {
        /// <summary>
        /// Payroll items read by PreLiquidarContrato when the shared-period parameter is off; only
        /// non-annulled, top-level items of the document's period for the same contract and base
        /// salary are used.
        /// </summary>
        public List<ERP.Entities.DTO.Payroll.ItNomiDTO> ItnomiPeriodonominaSinDocActualDTO { get; set; }
        public List<ctasconceptonomi> CtasconceptonomiTodoDTO { get; set; }
        /// <summary>
        /// Periods counted by PreLiquidarContratos to get numpera; if it is null, the Where call
        /// throws before any contract is processed.
        /// </summary>
        public List<PeriodoNomiDTO> periodonomiTodoDTO { get; set; }


        /// <summary>
        /// Comma-joins the codes of the accounts of worker-loan type and asks OC for receivable
        /// balances of that employee, passing the period end date as both date arguments; the other
        /// flags and the enterprise ID are fixed values passed through.
        /// </summary>
        public List<SaldosCXCPTer_Result> ObtenerPrestamosTrabajadorComercial(string empleadoID, string areadatosID = null)
        {
            string cuentas = string.Join(",", UoWEF.CuentaRepo.GetCtasPorTipo(TipoCuentaEnum.PrestamoTrab).ToArray());
            return OC.GetSaldosCXCPTer(Documento.periodonomi.fechafin, Documento.periodonomi.fechafin, false, cuentas, empleadoID, null, null, true, 0, false, areadatosID, OC.CurrentTransactionStrEnterpriseID, true).ToList();
        }


        public void PreLiquidarContratos(IEnumerable<ContratoDTO> contratosDTO,
            List<ConceptoFijoDTO> conceptosfijosTodoDTO, List<ConceptonominaResult> conceptosnomiTodoDTO, List<ctasconceptonomi> CtasconceptonomiTodoDTO,
            List<ConceptoNovDTO> conceptosNOVTodoDTO, List<ConceptoNovDTO> conceptosNovESPECIALESTodoDTO,
            List<FondoEmpleadoDTO> FondosEmpleadosTodoDTO, List<ItNomiDTO> itnomiPeriodonominaDTO)
        {
            // The electronic-update subtype gets no preliquidation at all; this returns before any
            // list is filtered.
            if (TipDoc.subtipodoc == SubTiposNomina.NominaIndividualEActualizacionE.Codigo)
                return;

            var PeriodicidadID = Documento.periodonomi.periocidadnominaID;
            var fechainiper = Documento.periodonomi.fechainicio;
            //Se calcula el número de la periocidad
            var numpera = periodonomiTodoDTO.Where(p => p.periodonomi.periocidadnominaID == PeriodicidadID && p.fechainicio <= fechainiper && p.fechainicio.Date.Year == Documento.periodonomi.fechainicio.Year).OrderBy(p => p.fechainicio).Count();

            if(Documento.tipodoc.subtipodoc != SubTiposNomina.LiquidacionFinal.Codigo)
            {
                // The cada rule: 0 means every period, 1 means odd-numbered periods only, and any
                // other value means periods whose number is a multiple of cada. So cada 2 passes
                // with numpera 4 and fails with 3, and cada 1 passes with 3. Because cada == 0 is
                // tested first, the modulo never divides by zero. Outside final liquidation, a
                // concept not marked to liquidate still passes when it is tied to a contract.
                conceptosfijosTodoDTO = conceptosfijosTodoDTO.Where(q => (q.conceptofijo.cada == 0 || (q.conceptofijo.cada == 1 && numpera % 2 != 0) || (q.conceptofijo.cada != 1 && numpera % q.conceptofijo.cada == 0))
                && (q.conceptofijo.liquidar || (!q.conceptofijo.liquidar && q.conceptofijo.contratoID != null))).ToList();
            }
            else
            {
                // Final liquidation keeps only concepts marked to liquidate and drops the
                // ApropiacionPrestacional type, so contract-bound non-liquidating concepts are
                // excluded.
                conceptosfijosTodoDTO = conceptosfijosTodoDTO.Where(q => (q.conceptofijo.cada == 0 || (q.conceptofijo.cada == 1 && numpera % 2 != 0) || (q.conceptofijo.cada != 1 && numpera % q.conceptofijo.cada == 0))
                && q.conceptofijo.liquidar &&  q.conceptofijo.tipo != TiposConceptoNomina.ApropiacionPrestacional.Codigo ).ToList();
            }

 
            // Novelties follow the same cada rule and are kept only when they have no document
            // type.
            conceptosNOVTodoDTO = conceptosNOVTodoDTO.Where(q => (q.conceptonov.cada == 0 || (q.conceptonov.cada == 1 && numpera % 2 != 0) || (q.conceptonov.cada != 1 && numpera % q.conceptonov.cada == 0)) 
            && q.conceptonov.tipodocID == null).ToList();

            
            // Every contract receives the same filtered lists and numpera; narrowing to each
            // contract happens inside PreLiquidarContrato.
            foreach (ContratoDTO c in contratosDTO)
            {
                PreLiquidarContrato(c, conceptosfijosTodoDTO, conceptosnomiTodoDTO, conceptosNOVTodoDTO, CtasconceptonomiTodoDTO, conceptosNovESPECIALESTodoDTO,
                    FondosEmpleadosTodoDTO, numpera);
            }
        }

        public void PreLiquidarContrato(
            ContratoDTO contratoDTO,
            List<ConceptoFijoDTO> conceptosfijosTodoDTO, List<ConceptonominaResult> conceptosnomiTodoDTO,
            List<ConceptoNovDTO> conceptosNovTodoDTO, List<ctasconceptonomi> CtasconceptonomiTodoDTO,
            List<ConceptoNovDTO> conceptosNovESPECIALESTodoDTO, List<FondoEmpleadoDTO> FondosEmpleadosTodoDTO, int numpera)
        {
            if (TipDoc.subtipodoc == SubTiposNomina.NominaIndividualEActualizacionE.Codigo)
                return;
            // A document with no subtype is skipped, since every later branch compares on the
            // subtype.
            if (Documento.tipodoc.subtipodoc == null)
                return;
            try
            {

                #region ExisteNominaPrevio


                // When EmitidoElectronicamente returns true, the contract gets no new lines. The
                // method simply returns.
                if (EmitidoElectronicamente(contratoDTO.id)) //Validacion TOP
                    return;


                #endregion

            

                #region Filtrar y ordenar conceptos para liquidar
                // A fixed concept applies when its payroll is unset or equals the contract's, and
                // its contract is unset or equals this one. Ordering by id fixes the sequence in
                // which later steps see the concepts.
                List<ConceptoFijoDTO> conceptosfijoLiquidar =
                    conceptosfijosTodoDTO.Where(cpfijo => (cpfijo.conceptofijo.nominaID == null || cpfijo.conceptofijo.nominaID == contratoDTO.NominaID) &&
                        (cpfijo.conceptofijo.contratoID == null ||
                        cpfijo.conceptofijo.contratoID == contratoDTO.id) || (cpfijo.conceptofijo.nominaID == null &&
                        cpfijo.conceptofijo.contratoID == null && cpfijo.conceptofijo.conceptonominaID != null))
                    .OrderBy(cpfijo => cpfijo.conceptofijo.id)
                    .ToList();

                // Novelties use the same scope test and must also belong to the document's own
                // period.
                List<ConceptoNovDTO> conceptonovLiquidar =
                    conceptosNovTodoDTO.Where(cpnov => ((cpnov.conceptonov.nominaID == null || cpnov.conceptonov.nominaID == contratoDTO.NominaID) &&
                        (cpnov.conceptonov.contratoID == null ||
                        cpnov.conceptonov.contratoID == contratoDTO.id) && cpnov.conceptonov.periodonomiID == Documento.periodonomiID))
                    .OrderBy(cpnov => cpnov.conceptonov.id)
                    .ToList();

                #endregion


                // Each applicable base salary is handled separately, and prior items are matched
                // on that same salary value, so each salary only sees items liquidated with it.
                foreach (ERP.Entities.DTO.Payroll.HistoSalarioDTO variacionSalario in contratoDTO.SueldosbasicosAplican)
                {
                    List<ERP.Entities.DTO.Payroll.ConceptoFijoDTO> conceptosfijoEspeciales = null;
                    // This stays null when the parameter is on, and it is then passed as null to
                    // the later steps.
                    List<ERP.Entities.DTO.Payroll.ConceptoNomiDTO> conceptononomiEspeciales = null;
                    //Se traen los conceptos fijos especiales
                    conceptosfijoEspeciales = conceptosfijoLiquidar.Where(
                        cfijo => cfijo.conceptofijo.contratoID == contratoDTO.id && cfijo.conceptofijo.liquidar == false).ToList();

                    ////////////////////////////////Manejando la generación de variables en base en la diferencia de previas nóminas/////////////////////////////
                    if (!ParametrosNomina.LiquidarUnMismoConceptoEnUnMismoPeriodoDifsComprobantes.Value)
                    {
                        // With the parameter off, fixed concepts whose code already appears on a
                        // prior item for this period, contract and salary are added to the
                        // specials; Union drops duplicates under default equality, so a concept
                        // already present is not added twice.
                        conceptosfijoEspeciales = conceptosfijoEspeciales.Union(conceptosfijoLiquidar.Where(cfijo => (from r in ItnomiPeriodonominaSinDocActualDTO
                                                                                           where r.itnomi.documento.periodonomiID == Documento.periodonomiID
                                                                                                 && r.itnomi.itnomipadreID == null
                                                                                                 && r.itnomi.salariobasico == variacionSalario.salariobasico
                                                                                                 && r.contratoID == contratoDTO.id
                                                                                                 && r.itnomi.documento.anulado == false
                                                                                           select r.itnomi.conceptoID).Contains(cfijo.conceptofijo.conceptonomina.codigo))).ToList();
                    }

                    // Builds a concept list from those same prior items but skips items from
                    // ConsolidarPrestaciones documents; each item yields one entry, so a concept
                    // found on several items appears several times.
                    if (!ParametrosNomina.LiquidarUnMismoConceptoEnUnMismoPeriodoDifsComprobantes.Value)
                    {
                        //Se traen los conceptos NOM que aplicaran del periodo solo si no es periodica o consolidacion de prestaciones
                        conceptononomiEspeciales = ItnomiPeriodonominaSinDocActualDTO
                                                .Where(r => r.itnomi.documento.periodonomiID == Documento.periodonomiID
                                                && r.contratoID == contratoDTO.id
                                                && r.itnomi.documento.anulado == false
                                                && r.itnomi.salariobasico == variacionSalario.salariobasico
                                                && r.itnomi.documento.tipodoc.subtipodoc != SubTiposNomina.ConsolidarPrestaciones.Codigo
                                                && r.itnomi.itnomipadreID == null).Select(r => new ERP.Entities.DTO.Payroll.ConceptoNomiDTO()
                                                {
                                                    conceptonomina = r.itnomi.conceptonomina
                                                })
                                                .ToList();
                    }
                    ////////////////////////////////FIN Manejando la generación de variables en base en la diferencia de previas nóminas/////////////////////////

                    if (Documento.tipodoc.subtipodoc != SubTiposNomina.LiquidacionPeriodica.Codigo &&
                        Documento.tipodoc.subtipodoc != SubTiposNomina.NominaIndividualEActualizacionR.Codigo)
                    {
                        // For a primas liquidation the novelties are skipped, but the special
                        // concepts still run.
                        if (Documento.tipodoc.subtipodoc != SubTiposNomina.LiquidacionPrimas.Codigo)
                        {
                            PreLiquidarNovedades(conceptonovLiquidar, contratoDTO, conceptononomiEspeciales, variacionSalario.salariobasico);
                        }

                        // Receives the full period-filtered fixed list, not the contract-scoped
                        // conceptosfijoLiquidar.
                        PreLiquidarEspeciales(contratoDTO, conceptosfijosTodoDTO, conceptosnomiTodoDTO, conceptosNovESPECIALESTodoDTO,
                            numpera, conceptononomiEspeciales, conceptosfijoEspeciales, variacionSalario.salariobasico);

                        if (Documento.tipodoc.subtipodoc == SubTiposNomina.LiquidacionFinal.Codigo)
                        {

                            // In final liquidation, fixed concepts are liquidated only when the
                            // contract has at least one novelty in this period.
                            if (conceptonovLiquidar.Count() > 0)
                            {
                                PreLiquidarConceptosFijos(conceptosfijoLiquidar, contratoDTO, conceptosfijoEspeciales, conceptononomiEspeciales, variacionSalario.salariobasico);
                            }
                            else //si hubo no novedades, se calcula de todas maneras los conceptos causados diferentes a la prima
                            {
                                //Se traen los conceptos dependientes ya calculados
                                var conceptosDependientesCalculados = (from cPadre in Itnomis
                                                                       join cDep in conceptosnomiTodoDTO on cPadre.conceptoID equals cDep.codigo
                                                                       select new { cPadre, cDep }).Where(
                                                                       a => a.cDep.conceptonomina.conceptosdependientes != null && a.cDep.conceptonomina.conceptosdependientes != "").Select(
                                                                       a => new { a.cPadre, a.cDep }).ToList();

                                // Pairs each line already in Itnomis with its concept definition
                                // when that definition lists dependent concepts. A line whose code
                                // matches several definitions gives several pairs, and each pair
                                // triggers its dependents.
                                foreach (var cdependiente in conceptosDependientesCalculados)
                                {
                                    PreLiquidarConceptosDependientes(contratoDTO, cdependiente.cDep.ConceptosDependientes, cdependiente.cPadre, variacionSalario.salariobasico);
                                }
                            }
                        }
                        // This return leaves the method after the first salary in
                        // SueldosbasicosAplican, so for these subtypes later salaries are not
                        // processed.
                        return;
                    }
                    else
                    {
                        // Periodic liquidation and the R-update subtype run novelties and then
                        // fixed concepts for every salary, with no special or dependent step.
                        PreLiquidarNovedades(conceptonovLiquidar, contratoDTO, conceptononomiEspeciales, variacionSalario.salariobasico);
                        PreLiquidarConceptosFijos(conceptosfijoLiquidar, contratoDTO, conceptosfijoEspeciales, conceptononomiEspeciales, variacionSalario.salariobasico);
                    }
                }

            }
            catch (Exception e)
            {
                // Any failure, including failures from the called steps, is rethrown with the
                // contract number added, and the original is kept as the inner exception.
                throw new ApplicationException("Error procesando conceptos para la liquidación del contrato: " + contratoDTO.NumContrato, e);
            }
        }
    }
}
