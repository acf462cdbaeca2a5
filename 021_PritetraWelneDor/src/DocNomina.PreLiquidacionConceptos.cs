/*
 * Builds a payroll document's lines for one contract. It works through fixed concepts, novelties,
 * special novelties and the dependent concepts of each line, and it reuses, removes or adds itnomi
 * lines through shared helpers such as ConceptoYaAgregado, AddConcepto, Eliminar, SetValor and
 * AgregarTercerofondo. The three top-level methods return at once for the
 * NominaIndividualEActualizacionE subtype and skip worker health and pension concepts for
 * apprentice contributor types. A concept already liquidated in another payroll of the same
 * period, and, in the fixed and special methods, one listed in conceptosNoLiquidaContrato, has any
 * existing line removed instead of added. Novelty and special lines then pass to
 * PreLiquidarConceptosDependientes unless the subtype is ConsolidarPrestaciones.
 */
using Fennetix.Common.Core.Extensions;
using ERP.Constants;
using ERP.Core;
using ERP.DAL;
using ERP.Entities;
using ERP.Entities.DTO;
using ERP.Entities.DTO.Payroll;
using ERP.Entities.Results;
using ERP.Entities.Results.Payroll;
using Pritetra.WelneDor.ViewModels;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Pritetra.WelneDor
{
    public partial class DocNomina : DocumentBuilderBase
    {
        /// <summary>
        /// Goes through the contract's fixed concepts and keeps, removes or creates one line per
        /// concept. variacionSalario is a local copy: once an absence-class concept overwrites it,
        /// every later concept in the same loop also uses the overwritten value.
        /// </summary>
        public void PreLiquidarConceptosFijos(List<ConceptoFijoDTO> conceptosFijosDTO,
            ContratoDTO contratoDTO, List<ConceptoFijoDTO> conceptosNoLiquidaContrato,
            List<ConceptoNomiDTO> conceptosYaLiquidadosEnOtraNominaDelMismoPeriodo, decimal variacionSalario)
        {

            // For this subtype no fixed-concept lines are created or removed.
            if (TipDoc.subtipodoc == SubTiposNomina.NominaIndividualEActualizacionE.Codigo)
            {
                return;
            }

            foreach (var cpfijoDTO in conceptosFijosDTO)
            {



                // For both apprentice contributor types, SaludTrabajador and PensionTrabajador
                // concepts are skipped before the existing-line lookup, so a line already present
                // for them is neither removed nor updated.
                if ((contratoDTO.tipocotizante == TipoCotizante.AprendiSenaProductiva.Codigo || contratoDTO.tipocotizante == TipoCotizante.AprendSenaLectiva.Codigo) &&
                    (cpfijoDTO.conceptofijo.conceptonomina.clase == ClaseConceptoNomina.SaludTrabajador.Codigo ||
                        cpfijoDTO.conceptofijo.conceptonomina.clase == ClaseConceptoNomina.PensionTrabajador.Codigo))
                {
                    continue;
                }


                if (UoWEF.ConceptoNominaRepo.ClasesConceptoNomiAusencias.Contains(cpfijoDTO.conceptofijo.conceptonomina.clase))
                {

                    // Absence classes are valued on the last entry of SueldosbasicosAplican rather
                    // than on the incoming variacionSalario.
                    variacionSalario = contratoDTO.SueldosbasicosAplican.LastOrDefault().salariobasico;
                }







                var conceptonominaID = cpfijoDTO.conceptofijo.conceptonominaID;
                // The existing line is looked up once here and is used by every branch below:
                // removal, AgregarTercerofondo, or the decision to create a new line.
                var ItNomiExistente = ConceptoYaAgregado(conceptonominaID, contratoDTO.id, variacionSalario);
                var valorCredito = 0M;

                // SingleOrDefault yields null when no cached concept has this code and throws when
                // two share it.
                var conceptoNoDTO = ConceptosnomiDTO.SingleOrDefault(t => t.conceptonomina.codigo == conceptonominaID);
                // Fixed concepts always start with Base 0, and they carry the fixed concept's Id
                // and Nota, which novelty lines do not set.
                InfoLiquiConcepto infoLiqui = new InfoLiquiConcepto
                {
                    ConceptoNomiDTO = conceptoNoDTO,
                    ContratoDTO = contratoDTO,
                    FondosEmpleadosTodoDTO = FondosempleadosTodoDTO,
                    Cada = cpfijoDTO.conceptofijo.cada,
                    Base = 0,
                    Id = cpfijoDTO.conceptofijo.id,
                    Nota = cpfijoDTO.conceptofijo.nota
                };


                // Only for the Prestamos class, the third party's account balance becomes
                // valorCredito, the fallback amount used further down when valorfijo is zero.
                if (cpfijoDTO.conceptofijo.conceptonomina.clase ==
                    ClaseConceptoNomina.Prestamos.Codigo)
                {
                    // Takes the first account row for this concept whose cost area equals the
                    // contract's and which has either a credit or a debit account.
                    var cts = CtasconceptonomiTodoDTO.Where(c => c.conceptonominaID == conceptonominaID)
                    .Where(ct =>
                        (ct.ctacreditoID != null || ct.ctadebitoID != null) && ct.areacostoID == contratoDTO.areacostoID)
                    .FirstOrDefault();
                    if (cts == null)
                    {


                        // Without such a row the whole pre-liquidation stops, and the message
                        // names the contract, the concept class and the cost area so the setup can
                        // be completed.
                        throw new ApplicationException(
                            $"Error procesando conceptos para la liquidación del contrato: {contratoDTO.NumContrato}. " +
                            $"Debe alimentar la cuenta crédito en el concepto de préstamos: {cpfijoDTO.conceptofijo.conceptonomina.clase}, con " +
                            $"el area de costo: {contratoDTO.nomareacosto}");
                    }
                    // The credit account is preferred, and the debit account is used only when no
                    // credit account is set.
                    var ctaID = cts.ctacreditoID ?? cts.ctadebitoID;

                    // aqui averiguar por el saldo en la cuenta del tercero en este contrato
                    valorCredito = base.UoWEF.TerceroRepo.Saldo(contratoDTO.TerceroID, Documento.periodonomi.fechafin, ctaID,
                        null, true,
                        null);
                }

                //aqui verificamos si el concepto no lo necesita contrato Salud Pension (es apenado o pasante)
                if (conceptosNoLiquidaContrato != null &&
                    conceptosNoLiquidaContrato.Any(cf => cf.conceptofijo.conceptonominaID == conceptonominaID))
                {
                    // A concept the contract does not liquidate loses its existing line and gets
                    // no new one.
                    if (ItNomiExistente != null)
                    {
                        Eliminar(ItNomiExistente);
                    }
                }

                else if (conceptosYaLiquidadosEnOtraNominaDelMismoPeriodo != null &&
                    conceptosYaLiquidadosEnOtraNominaDelMismoPeriodo.Any(cf => cf.conceptonomina.codigo == conceptonominaID))
                {
                    // The same rule applies when another payroll of the same period already
                    // liquidated the concept, which keeps it from being paid twice.
                    if (ItNomiExistente != null)
                    {
                        Eliminar(ItNomiExistente);
                    }
                }
                else
                {

                    if (ItNomiExistente != null)
                    {


                        // An existing line is kept as is and only passed to AgregarTercerofondo
                        // with amount 0. No new line is made, whatever the value of liquidar.
                        AgregarTercerofondo(ItNomiExistente, infoLiqui, 0M);
                    }

                    else if (cpfijoDTO.conceptofijo.liquidar)
                    {

                        // Instalment loans create a line only if NomiSaldoPrestamosDCEmpleados has
                        // a row with this fixed concept's id and this contract. That line is
                        // valued at 0 and loses its account, related document and instalment.
                        if (cpfijoDTO.conceptofijo.conceptonomina.clase == ClaseConceptoNomina.PrestamosPorCuotas.Codigo)
                        {
                            var prestamoscdpc = NomiSaldoPrestamosDCEmpleados.FirstOrDefault(t =>
                            t.id == cpfijoDTO.conceptofijo.id && t.contratoID == contratoDTO.id);

                            if (prestamoscdpc != null)
                            {
                                var itnomiprestamo = AddConcepto(true, infoLiqui, variacionSalario, null);
                                SetValor(0, itnomiprestamo);
                                itnomiprestamo.cuentaID = null;
                                itnomiprestamo.docrelaID = null;
                                itnomiprestamo.cuota = null;
                                itnomiprestamo.cada = cpfijoDTO.conceptofijo.cada;

                                if (ItnomiViewModel != null)
                                {
                                    var valorCreditoFinal = prestamoscdpc.valorcredito;
                                    var valorDebito = prestamoscdpc.valor.Value;

                                    // The first view row tied to this fixed concept gets the
                                    // remaining credit balance, for example valorcredito 1,000,000
                                    // minus valor 200,000 gives 800,000.
                                    if (ItnomiViewModel.Where(t => t.itnomi.conceptofijoID == cpfijoDTO.conceptofijo.id).FirstOrDefault() != null)
                                        ItnomiViewModel.Where(t => t.itnomi.conceptofijoID == cpfijoDTO.conceptofijo.id).FirstOrDefault().ValorSaldoCredito = valorCreditoFinal - valorDebito;
                                }


                            }
                        }
                        else
                        {
                            // A nonzero valorfijo always wins. At zero the loan balance is used,
                            // for example valorfijo 0 with a balance of 350,000 gives 350,000,
                            // while non-loan classes stay at 0.
                            var valor = cpfijoDTO.conceptofijo.valorfijo;
                            if (valor == 0M)
                            {
                                valor = (valorCredito != 0 ? valorCredito : valor);
                            }
                            // A positive amount creates the line with the first flag set to true
                            // and assigns the value. Zero or a negative amount creates it with the
                            // flag false and assigns no value.
                            if (valor > 0.0M)
                            {
                                var ItNomiNuevo = AddConcepto(true, infoLiqui,
                                           variacionSalario, null);
                                SetValor(valor, ItNomiNuevo);

                                if (cpfijoDTO.conceptofijo.conceptonomina.clase ==
                                    ClaseConceptoNomina.Prestamos.Codigo)
                                {
                                    // Loan lines made from a fixed concept drop the account,
                                    // related document and instalment data and keep only the fixed
                                    // concept's cada.
                                    ItNomiNuevo.cuentaID = null;
                                    ItNomiNuevo.docrelaID = null;
                                    ItNomiNuevo.cuota = null;
                                    ItNomiNuevo.cada = cpfijoDTO.conceptofijo.cada;
                                }

                            }
                            else
                            {
                                var ItNomiNuevo = AddConcepto(false, infoLiqui,
                                           variacionSalario, null);

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns each novelty of the contract into a line, or reuses an existing one. It also
        /// expands its dependent concepts unless the subtype is ConsolidarPrestaciones.
        /// </summary>
        public void PreLiquidarNovedades(List<ConceptoNovDTO> conceptosNovDTO, ContratoDTO contratoDTO,
            List<ConceptoNomiDTO> conceptosYaLiquidadosEnOtraNominaDelMismoPeriodo, decimal variacionSalario)
        {

            if (TipDoc.subtipodoc == SubTiposNomina.NominaIndividualEActualizacionE.Codigo)
            {
                return;
            }
            foreach (var cpnov in conceptosNovDTO)
            {

                if ((contratoDTO.tipocotizante == TipoCotizante.AprendiSenaProductiva.Codigo || contratoDTO.tipocotizante == TipoCotizante.AprendSenaLectiva.Codigo) &&
                    (cpnov.claseconceptonomina == ClaseConceptoNomina.SaludTrabajador.Codigo ||
                    cpnov.claseconceptonomina == ClaseConceptoNomina.PensionTrabajador.Codigo))
                {
                    continue;
                }

                // Unlike in the other methods, every novelty resets variacionSalario to the last
                // applicable basic salary, whatever its class.
                variacionSalario = contratoDTO.SueldosbasicosAplican.LastOrDefault().salariobasico;

                var conceptonominaID = cpnov.conceptonov.conceptonominaID;
                // The lookup also passes the novelty's docrelaID, which the fixed-concept lookup
                // does not.
                var ItNomiExistente = ConceptoYaAgregado(cpnov.conceptonov.conceptonominaID, contratoDTO.id, variacionSalario, cpnov.conceptonov.docrelaID);

                // Novelties whose tipodocID is set to anything other than "GE" are skipped, and
                // any existing line for them is left untouched.
                if (cpnov.conceptonov.tipodocID != null && cpnov.conceptonov.tipodocID != "GE")
                {
                    continue;
                }
                // Searches the whole novelty list, not just this entry. If any novelty with this
                // concept has liquidar set, its tipodocID equal to Documento.tipo, and nominaID
                // null or the contract's NominaID, the existing line is removed and this novelty
                // is skipped.
                if (conceptosNovDTO.Any(c => ((c.conceptonov.nominaID == null || c.conceptonov.nominaID == contratoDTO.NominaID) && c.conceptonov.tipodocID == Documento.tipo) && c.conceptonov.conceptonominaID == cpnov.conceptonov.conceptonominaID && c.conceptonov.liquidar))
                {
                    if (ItNomiExistente != null)
                    {
                        Eliminar(ItNomiExistente);
                    }
                    continue;
                }

                //aqui verificamos si el concepto no fue liquidado para un contrato a propósito
                if (conceptosYaLiquidadosEnOtraNominaDelMismoPeriodo != null &&
                    conceptosYaLiquidadosEnOtraNominaDelMismoPeriodo.Any(cf => cf.conceptonomina.codigo == conceptonominaID))
                {
                    if (ItNomiExistente != null)
                    {
                        Eliminar(ItNomiExistente);
                    }
                    continue;

                }

                // SingleOrDefault yields null when no cached concept has this code and throws when
                // two share it.
                var conceptoNoDTO = ConceptosnomiDTO.SingleOrDefault(c => c.conceptonomina.codigo == cpnov.conceptonov.conceptonominaID);
                // Base comes from the novelty itself. Id and Nota are not set here.
                InfoLiquiConcepto infoLiqui = new InfoLiquiConcepto
                {
                    ConceptoNomiDTO = conceptoNoDTO,
                    ContratoDTO = contratoDTO,
                    FondosEmpleadosTodoDTO = FondosempleadosTodoDTO,
                    Cada = cpnov.conceptonov.cada,
                    Base = cpnov.conceptonov.@base
                };

                if (ItNomiExistente != null)
                {
                    // The amount given to AgregarTercerofondo is the valor of the first novelty
                    // for this concept that passes the same nominaID/tipo filter, ignoring
                    // liquidar, or the default when none matches.
                    var cantcomoCredito = conceptosNovDTO.Where(c => ((c.conceptonov.nominaID == null || c.conceptonov.nominaID == contratoDTO.NominaID) && c.conceptonov.tipodocID == Documento.tipo) && c.conceptonov.conceptonominaID == cpnov.conceptonov.conceptonominaID)
                        .Select(c => c.conceptonov.valor).FirstOrDefault();

                    AgregarTercerofondo(ItNomiExistente, infoLiqui, cantcomoCredito);

                    // Dependents are expanded for a reused line as well, so that lines missing
                    // under it are added.
                    if (Documento.tipodoc.subtipodoc != SubTiposNomina.ConsolidarPrestaciones.Codigo)
                    {
                        PreLiquidarConceptosDependientes(contratoDTO,
                            cpnov.ConceptosDependientes, ItNomiExistente,
                            variacionSalario);
                    }
                }
                else if (cpnov.conceptonov.liquidar)
                {

                    // New novelty lines are linked to the novelty's id and receive its related
                    // document.
                    var ItNomiNuevo = AddConcepto(true, infoLiqui,
                        variacionSalario, cpnov, cpnov.conceptonov.docrelaID);

                    SetNovedadID(cpnov.conceptonov.id, ItNomiNuevo);

                    _ = OC.Entry(ItNomiNuevo).State;
                    // Loan novelties carry the value, instalment, instalment number and related
                    // document. All other classes get value, hours and date range and are flagged
                    // calculado.
                    if (cpnov.claseconceptonomina == ClaseConceptoNomina.Prestamos.Codigo)
                    {
                        SetValor(cpnov.conceptonov.valor, ItNomiNuevo);
                        SetCuota(cpnov.conceptonov.cuotadocr, ItNomiNuevo);
                        SetNCuota(cpnov.conceptonov.ncuota, ItNomiNuevo);
                        SetDocrelaID(cpnov.conceptonov.docrelaID, ItNomiNuevo);
                    }
                    else
                    {
                        SetValor(cpnov.conceptonov.valor, ItNomiNuevo);
                        SetHoras(cpnov.conceptonov.horas, ItNomiNuevo, contratoDTO);
                        SetFechasNov(cpnov.conceptonov.fechadesde, cpnov.conceptonov.fechahasta, ItNomiNuevo);
                        // Vacation classes also record horasfiscal as discountable hours.
                        if (UoWEF.ConceptoNominaRepo.ConceptosVacaciones.Contains(ItNomiNuevo.conceptonomina.clase))
                        {
                            SetHorasDescontables(cpnov.conceptonov.horasfiscal, ItNomiNuevo, contratoDTO);
                        }

                        ItNomiNuevo.calculado = true;
                    }

                    if (cpnov.claseconceptonomina == ClaseConceptoNomina.HorasExtra.Codigo)
                    {
                        // Runs after SetValor and SetHoras above, so the overtime calculation sees
                        // the novelty's hours and value.
                        LiquidarConcepto(ItNomiNuevo, contraDTO: contratoDTO);
                        ItNomiNuevo.calculado = true;
                    }

                    if (Documento.tipodoc.subtipodoc != SubTiposNomina.ConsolidarPrestaciones.Codigo)
                    {
                        PreLiquidarConceptosDependientes(contratoDTO,
                            cpnov.ConceptosDependientes, ItNomiNuevo,
                            variacionSalario);
                    }
                }

            }

        }

        /// <summary>
        /// Handles the special novelties tied to this contract's payroll, or to none, whose
        /// document type matches the current document. Each one becomes a new line, or an existing
        /// line is passed to AgregarTercerofondo.
        /// </summary>
        public void PreLiquidarEspeciales(ContratoDTO contratoDTO, List<ConceptoFijoDTO> conceptosfijosTodoDTO,
            List<ConceptonominaResult> conceptosnomiTodoDTO,
            List<ConceptoNovDTO> conceptosNovESPECIALESTodoDTO, int numpera, List<ConceptoNomiDTO> conceptosYaLiquidadosEnOtraNominaDelMismoPeriodo, List<ConceptoFijoDTO> conceptosNoLiquidaContrato
            , decimal variacionSalario)
        {
            if (TipDoc.subtipodoc == SubTiposNomina.NominaIndividualEActualizacionE.Codigo)
            {
                return;
            }

            var conceptosFijosEspecialesIDs = conceptosfijosTodoDTO.Where(cf => !(cf.conceptofijo.liquidar)).Select(cf => cf.conceptofijo.conceptonominaID).ToList();
            // Novelties are processed in ascending id order, so lines are created in that order.
            var filtroCompletoNovedades = conceptosNovESPECIALESTodoDTO
                .Where(cpnov =>
                    ((cpnov.conceptonov.nominaID == null || cpnov.conceptonov.nominaID == contratoDTO.NominaID) && cpnov.conceptonov.tipodocID == base.Documento.tipo)).OrderBy(cpnov => cpnov.conceptonov.id).ToList();
            var filtroNovedadesDeseadas = conceptosNovESPECIALESTodoDTO
                .Where(c => c.conceptonov.contratoID == contratoDTO.id).Select(
                c => new
                {
                    c.conceptonov.conceptonominaID,
                    c.conceptonov.contratoID,
                    c.conceptonov.liquidar,
                    c.conceptonov.tipodocID
                }).ToList();

            foreach (var cpnov in filtroCompletoNovedades)
            {//Conceptos relacionados con Novedad

                // The absence-class salary reset happens before the apprentice check, so it
                // applies even to novelties that are then skipped.
                if (UoWEF.ConceptoNominaRepo.ClasesConceptoNomiAusencias.Contains(cpnov.claseconceptonomina))
                {
                    variacionSalario = contratoDTO.SueldosbasicosAplican.LastOrDefault().salariobasico;
                }
                if ((contratoDTO.tipocotizante == TipoCotizante.AprendiSenaProductiva.Codigo || contratoDTO.tipocotizante == TipoCotizante.AprendSenaLectiva.Codigo) &&
                    (cpnov.claseconceptonomina == ClaseConceptoNomina.SaludTrabajador.Codigo ||
                        cpnov.claseconceptonomina == ClaseConceptoNomina.PensionTrabajador.Codigo))
                {
                    continue;
                }
                var conceptonominaID = cpnov.conceptonov.conceptonominaID;
                var ItNomiExistente =
                    ConceptoYaAgregado(cpnov.conceptonov.conceptonominaID, contratoDTO.id, variacionSalario);

                //aqui verificamos si el concepto no fue liquidado para un contrato a propósito
                if (conceptosYaLiquidadosEnOtraNominaDelMismoPeriodo != null &&
                    conceptosYaLiquidadosEnOtraNominaDelMismoPeriodo.Any(cn => cn.conceptonomina.codigo == conceptonominaID) && Documento.tipodoc.subtipodoc != SubTiposNomina.ConsolidarPrestaciones.Codigo)
                {
                    if (ItNomiExistente != null)
                    {
                        Eliminar(ItNomiExistente);
                    }
                    continue;

                }


                //aqui verificamos si el concepto no lo necesita contrato Salud Pension (es apenado o pasante)
                if (conceptosNoLiquidaContrato != null &&
                    conceptosNoLiquidaContrato.Any(cf => cf.conceptofijo.conceptonominaID == conceptonominaID))
                {
                    if (ItNomiExistente != null)
                    {
                        Eliminar(ItNomiExistente);
                    }
                    continue;
                }

                // The concept comes from the conceptosnomiTodoDTO argument, not from the
                // ConceptosnomiDTO field used by the other methods. SingleOrDefault yields null
                // when none matches and throws when two share a code.
                InfoLiquiConcepto infoLiqui = new InfoLiquiConcepto
                {
                    ConceptoNomiDTO = conceptosnomiTodoDTO.SingleOrDefault(c => c.conceptonomina.codigo == cpnov.conceptonov.conceptonominaID),
                    ContratoDTO = contratoDTO,
                    FondosEmpleadosTodoDTO = FondosempleadosTodoDTO,
                    Cada = cpnov.conceptonov.cada,
                    Base = cpnov.conceptonov.@base
                };


                if (ItNomiExistente != null)
                {
                    // An existing line passes its own valor to AgregarTercerofondo, and the method
                    // moves on with no dependent expansion for it.
                    var cantcomoCredito = ItNomiExistente.valor;

                    AgregarTercerofondo(ItNomiExistente, infoLiqui, cantcomoCredito);

                    continue;
                }

                // The flag given to AddConcepto is true only when no entry in the
                // ConceptofijoTodoDTO field uses this concept code.
                var ConceptoFijodto = !ConceptofijoTodoDTO.Any(t => t.conceptofijo.conceptonominaID == cpnov.conceptonov.conceptonominaID);

                var ItNomiNuevo = AddConcepto(ConceptoFijodto, infoLiqui, variacionSalario, cpnov);

                if (cpnov != null)
                {
                    SetValor(cpnov.conceptonov.valor, ItNomiNuevo);

                    SetHoras(cpnov.conceptonov.horas, ItNomiNuevo, contratoDTO);
                }
                else
                {
                    SetValor(cpnov.conceptonov.valor, ItNomiNuevo);
                }

                // New special lines get their dependents, except under ConsolidarPrestaciones.
                if (Documento.tipodoc.subtipodoc != SubTiposNomina.ConsolidarPrestaciones.Codigo)
                {
                    PreLiquidarConceptosDependientes(infoLiqui.ContratoDTO, cpnov.ConceptosDependientes, ItNomiNuevo, variacionSalario);
                }
            }
        }

        /// <summary>
        /// Adds a line under itnomipadre for each dependent concept not already present. A null
        /// list does nothing.
        /// </summary>
        public void PreLiquidarConceptosDependientes(ContratoDTO contratoDTO, List<conceptonomina> ConceptosDependientes, itnomi itnomipadre, decimal variacionSalario)
        {
            if (ConceptosDependientes == null)
            {
                return;
            }
            foreach (conceptonomina cpdepen in ConceptosDependientes)
            {
                // As in the callers, an absence class switches the salary to the last applicable
                // basic salary for this and all later dependents.
                if (UoWEF.ConceptoNominaRepo.ClasesConceptoNomiAusencias.Contains(cpdepen.clase))
                {
                    variacionSalario = contratoDTO.SueldosbasicosAplican.LastOrDefault().salariobasico;
                }
                // The lookup passes itnomipadre, so presence is checked against this parent line,
                // and an existing dependent is left untouched.
                if (ConceptoYaAgregado(cpdepen.codigo, contratoDTO.id, null, variacionSalario: variacionSalario, Itnomipadre: itnomipadre) == null)
                {
                    var conceptonominaID = cpdepen.codigo;
                    var conceptoNoDTO = ConceptosnomiDTO.SingleOrDefault(t => t.conceptonomina.codigo == conceptonominaID);
                    // Dependents inherit the parent's cada and base, with a null parent base
                    // becoming 0.
                    InfoLiquiConcepto infoLiqui = new InfoLiquiConcepto
                    {
                        ConceptoNomiDTO = conceptoNoDTO,
                        ContratoDTO = contratoDTO,
                        FondosEmpleadosTodoDTO = FondosempleadosTodoDTO,
                        Cada = itnomipadre.cada,
                        Base = itnomipadre.@base ?? 0M
                    };

                    // The null check below guards a null result from AddConcepto, in which case
                    // nothing more is done.
                    var ItNomiNuevo = AddConcepto(true, infoLiqui, variacionSalario, null, null, true, itnomipadre);
                    if (ItNomiNuevo != null)
                    {
                        // Hours are copied from the parent, for example 8 parent hours give the
                        // dependent 8, and a parent with null hours gives 0.
                        if (itnomipadre.horas != null)
                        {
                            SetHoras(itnomipadre.horas.Value, ItNomiNuevo, contratoDTO);
                        }
                        else
                        {
                            SetHoras(0M, ItNomiNuevo, contratoDTO);
                        }
                        ItNomiNuevo.calculado = true;
                    }
                }
            }
        }

    }
}
