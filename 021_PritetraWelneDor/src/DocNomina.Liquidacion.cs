/*
 * Settles payroll item values (itnomis) for each contract of a payroll document and reads back the
 * stored trace of how a formula was resolved. ProcesarTodosConceptos pairs each item with its
 * concept, contract and the employee's funds and passes them to AgregarTercerofondo.
 * LiquidarConceptos picks each contract's items, decides which to recompute, and computes them in
 * three passes through LiquidarConcepto, which calls CalcularConcepto and writes the result to the
 * item. These methods share the class's item list, current contracts, concepts, formulas and
 * document subtype, and they change the items in place.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ERP.Entities;
using ERP.Constants;
using ERP.DAL;
using ERP.Payroll;
using Fennetix.EDocuments.Constants;
using ERP.Entities.DTO;
using Fennetix.EDocuments.Entities;
using Fennetix.Common.Flee;
using ERP.Tax;
using ERP.Tax.Entities;
using ERP.Entities.DTO.Payroll;
using System.Collections;
using static ERP.Tax.TaxConstants;
using Pritetra.WelneDor.ViewModels;
using ERP.Entities.Results.Payroll;
using ERP.Core;
using ERP.Core.Contracts.IPayroll;
using ERP.Core.Enums.Payroll;
using Fennetix.Common.Serialization;

namespace Pritetra.WelneDor
{
    public partial class DocNomina : DocumentBuilderBase
    {
        /// <summary>
        /// Work runs on a thread-pool task; any exception inside it surfaces at the await and is
        /// rethrown wrapped as the inner exception of an ApplicationException.
        /// </summary>
        public async Task ProcesarTodosConceptos(List<ConceptonominaResult> conceptosnomiDTO, List<ContratoDTO> contratosDTO, List<FondoEmpleadoDTO> FondosEmpleadosDTO)
        {
            try
            {
                await Task.Run(() =>
                {
                    // An inner join: items whose concept code is missing from conceptosnomiDTO are
                    // dropped, and results are ordered by contract and then by the concept's
                    // nomformula.
                    var itnomisJoin = Itnomis.Join(conceptosnomiDTO, i => i.conceptoID, cp => cp.conceptonomina.codigo, (i, cp) => new { i, cp })
                                             .OrderBy(a => a.i.contratoID)
                                             .ThenBy(a => a.cp.nomformula)
                                             .Select(a => new { a.i, a.cp })
                                             .ToList();

                    foreach (var it in itnomisJoin)
                    {
                        // SingleOrDefault throws when two concepts share a code or two contracts
                        // share an id, which ends the whole loop through the catch below.
                        var conceptoNomiDTO = conceptosnomiDTO.SingleOrDefault(cp => cp.conceptonomina.codigo.Equals(it.i.conceptoID));
                        var contratDTO = contratosDTO.SingleOrDefault(contra => contra.id.Equals(it.i.contratoID));
                        // Funds are matched to the item's contract through the third-party id, so
                        // every fund of that employee is passed along.
                        var fondosEmpleados = FondosEmpleadosDTO.Where(t => t.terceroID == contratDTO.TerceroID).ToList();

                        var info = new InfoLiquiConcepto()
                        {
                            ConceptoNomiDTO = conceptoNomiDTO,
                            ContratoDTO = contratDTO,
                            FondosEmpleadosTodoDTO = fondosEmpleados,
                            Cada = it.i.cada
                        };

                        AgregarTercerofondo(it.i, info, 0);
                    }
                });
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error procesando todos los conceptos de la liquidación", ex);
            }
        }

        /// <summary>
        /// Filters the current contracts by payroll code and by contract id; a null argument skips
        /// that filter, and two given filters combine, so both must match.
        /// </summary>
        public async Task<List<ContratoDTO>> ObtenerContratosLiquidables(string codCT = null, int? contraID = null)
        {
            IEnumerable<ContratoDTO> r = ContratosVigentesDTO.Select(c => c);
            if (codCT != null) r = r.Where(q => q.NominaID == codCT);
            if (contraID != null) r = r.Where(q => q.id == contraID);
            // ToList runs the deferred query once, so the loop below copies an already fixed set.
            List<ContratoDTO> itNomisList1 = r.ToList();

            // pas a una colección ienumerable sin lazyloading
            List<ContratoDTO> Contratos = new List<ContratoDTO>();
            foreach (ContratoDTO contr in itNomisList1)
            {
                Contratos.Add(contr);
            }

            return Contratos;
        }

        /// <summary>
        /// Recomputes items for one contract, or for every current contract that has items when
        /// contratDTO is null. Progress is reported through notif, and manual entries keep their
        /// value unless ForzarLiquidacion is set.
        /// </summary>
        public void LiquidarConceptos(ContratoDTO contratDTO, List<itnomiViewModel> itnomiViewModel, INotificaCambioIts actualizarSaldoCredito = null, INotificaCambioIts notif = null, decimal? DiasProyPri = null, DateTime? fechaHastaPri = null, bool ForzarLiquidacion = false)
        {
            // For this update subtype nothing is recomputed and no item is touched.
            if (TipDoc.subtipodoc == SubTiposNomina.NominaIndividualEActualizacionE.Codigo)
            {
                return;
            }
            int itNomisCount = 0;
            int itNomisProceCount = 0;
            ItnomiViewModel = itnomiViewModel;
            List<ContratoDTO> contratos = new List<ContratoDTO>();

            if (contratDTO != null)
            {
                contratos = new List<ContratoDTO>() { contratDTO };
            }
            else
            {
                // Only contracts with at least one item are kept; Distinct collapses a contract
                // joined once per item into a single entry.
                contratos = Itnomis.Join(ContratosVigentesDTO, it => it.contratoID, contra => contra.id, (it, contra) => contra).Distinct().ToList();
            }

            // The count covers the whole document, so progress is a share of all items; for
            // example, the 10th item processed out of 40 reports 25.
            itNomisCount = this.Documento.itnomis.Count;

            foreach (ContratoDTO cont in contratos)
            {
                // Contracts already emitted electronically are left unchanged.
                if (EmitidoElectronicamente(cont.id))
                {
                    continue;
                }

                int cID = cont.id;

                List<itnomi> itNomisList = new List<itnomi>();
                var clasesSal = new List<string>();
                clasesSal.Add(ClaseConceptoNomina.Salario.Codigo);
                clasesSal.Add(ClaseConceptoNomina.AuxilioDeTransporte.Codigo);
                clasesSal.Add(ClaseConceptoNomina.AuxilioSalarial.Codigo);


                // For this subtype only items with no negative valor, base, porcen or horas are
                // taken, manual entries first and then by concept id.
                if (TipDoc.subtipodoc == SubTiposNomina.NominaIndividualEActualizacionR.Codigo)
                {
                    itNomisList = Documento.itnomis
                        .Where(t => t.valor >= 0 &&
                            (t.@base == null || t.@base >= 0) &&
                            (t.porcen == null || t.porcen >= 0) &&
                            (t.horas == null || t.horas >= 0))
                        .AsEnumerable()
                        .Where(i => i.contratoID == cID)
                        .OrderByDescending(i => i.esnovedad)
                       .ThenBy(i => i.conceptoID)
                       .ToList();

                    // Every selected item is reset so it is recomputed unless marked below.
                    foreach (itnomi t in itNomisList)
                    {
                        t.calculado = false;
                    }
                }
                else
                {
                    // Salary, transport aid and salary aid concepts come first, then all other
                    // concepts; within each group manual entries come first, then concept id. The
                    // lists of the two groups do not overlap.
                    itNomisList = Documento.itnomis.Where(i => i.contratoID == cID && clasesSal.Contains(i.conceptonomina.clase) == true)
                        .ToList()
                       .OrderByDescending(i => i.esnovedad == true)
                       .ThenBy(i => i.conceptoID)
                       .Union(Documento.itnomis.Where(i => i.contratoID == cID && clasesSal.Contains(i.conceptonomina.clase) == false)
                       .OrderByDescending(i => i.esnovedad == true)
                       .ThenBy(i => i.conceptoID)
                       ).ToList();
                    foreach (itnomi t in itNomisList)
                    {
                        t.calculado = false;
                    }
                }

                // Pairs each concept code with the formula its concept refers to, so the entries
                // can be matched to formulas by concept code.
                var formulasConcepto = ItformulaTodoDTO
                    .Join(ConceptosnomiDTO,
                          itformu => itformu.formula.id,
                          cp => cp.conceptonomina.formulaID,
                          (itformu, cp) => new { conceptonominaID = cp.conceptonomina.codigo, itformu.formula })
                    .ToList();

                // Manual entries with a positive value whose concept has a formula are marked as
                // calculated, so their entered value is kept, unless the settlement is forced.
                itNomisList
                    .Join(formulasConcepto,
                          i => i.conceptoID,
                          itfor => itfor.conceptonominaID,
                          (i, itfor) => new { i, itfor })
                                   .Where(a => (a.i.esnovedad == true && a.i.valor > 0)).Select(a => a.i)
                    .ToList().ForEach(a =>
                    {
                        // With ForzarLiquidacion set, these entries stay uncalculated and are
                        // recomputed with the rest.
                        if (a.valor != 0 && !ForzarLiquidacion)
                        {
                            a.calculado = true;
                        }
                    });

                var itNomisListSal = new List<itnomi>();
                if (TipDoc.subtipodoc == SubTiposNomina.NominaIndividualEActualizacionR.Codigo)
                {
                    // && binds tighter than ||, so an item passes either as a non-manual entry
                    // with no negative fields, or as a manual entry when forced, when horas is
                    // null, or when valor is zero.
                    itNomisListSal = itNomisList
                    .Where(i => i.esnovedad == false && i.valor >= 0 &&
                        ((i.@base == null || i.@base >= 0) &&
                        (i.porcen == null || i.porcen >= 0) &&
                        (i.horas == null || i.horas >= 0)) ||
                        i.esnovedad == true &&
                        (ForzarLiquidacion || i.horas == null || i.valor == 0)).ToList();
                }
                else
                {
                    // Every non-manual item is taken; a manual item only when forced or when its
                    // value is zero, so a manual entry of 50000 keeps its value unless forced.
                    itNomisListSal = itNomisList
                    .Where(i => (!i.esnovedad || (i.esnovedad && (ForzarLiquidacion || i.valor == 0))))
                    .ToList();
                }

                Dictionary<string, decimal> varsCalculadas = new Dictionary<string, decimal>();

                // First pass: items without a parent item, leaving withholding concepts out.
                foreach (itnomi t in itNomisListSal.Where(t => t.itnomipadre == null && t.conceptonomina.subclase != SubClaseConceptoNomina.RetencionEnLaFuente.Codigo))
                {
                    if (notif != null)
                    {
                        itNomisProceCount++;
                        notif.CambioIt(t, Convert.ToInt32((((double)itNomisProceCount) / (double)itNomisCount) * 100));
                    }
                    // Items marked calculated above, or already computed, are skipped, which keeps
                    // their current value.
                    if (t.calculado == false)
                    {
                        this.LiquidarConcepto(t, cont, null, null, itNomisList, varsCalculadas, diasProyPri: DiasProyPri, fechaHastaPri: fechaHastaPri);
                        t.calculado = true;
                    }
                }
                // Second pass: child items, computed after all top-level items of the contract.
                foreach (itnomi t in itNomisListSal.Where(t => t.itnomipadre != null && t.conceptonomina.subclase != SubClaseConceptoNomina.RetencionEnLaFuente.Codigo))
                {
                    if (notif != null)
                    {
                        itNomisProceCount++;
                        notif.CambioIt(t, Convert.ToInt32((((double)itNomisProceCount) / (double)itNomisCount) * 100));
                    }
                    if (t.calculado == false)
                    {
                        this.LiquidarConcepto(t, cont, null, null, itNomisList, varsCalculadas, diasProyPri: DiasProyPri, fechaHastaPri: fechaHastaPri);
                        t.calculado = true;
                    }
                }
                // Last pass: withholding concepts run after every other item of the contract has
                // its value for this run.
                foreach (itnomi t in itNomisListSal.Where(t => t.conceptonomina.subclase == SubClaseConceptoNomina.RetencionEnLaFuente.Codigo))
                {
                    if (notif != null)
                    {
                        itNomisProceCount++;
                        notif.CambioIt(t, Convert.ToInt32((((double)itNomisProceCount) / (double)itNomisCount) * 100));
                    }
                    if (t.calculado == false)
                    {
                        this.LiquidarConcepto(t, cont, null, null, itNomisList, varsCalculadas, diasProyPri: DiasProyPri, fechaHastaPri: fechaHastaPri);
                        t.calculado = true;
                    }
                }
            }
        }

        /// <summary>
        /// Runs synchronously; an exception thrown inside is passed back directly to the caller.
        /// </summary>
        public void LiquidarConcepto(itnomi it, ContratoDTO contraDTO, decimal? HorasManual = null, decimal? ValorManual = null, List<itnomi> itNomisContrato = null, Dictionary<string, decimal> varsCalculadas = null, decimal? diasProyPri = null, DateTime? fechaHastaPri = null, itnomiViewModel itnomiViewModel = null)
        {
            // Without a list, it uses all document items of the item's contract.
            if (itNomisContrato == null)
            {
                itNomisContrato = Documento.itnomis.AsEnumerable()
                .Where(i => i.contratoID == it.contratoID).ToList();
            }
            // A new dictionary is created on every call, so variables computed for one concept are
            // not seen by the next and the caller's dictionary is left unchanged.
            varsCalculadas = new Dictionary<string, decimal>();
            decimal valor = CalcularConcepto(it, contraDTO, itNomisContrato, varsCalculadas, HorasManual, ValorManual, diasProyPri, fechaHastaPri);
            // The computed value overwrites the item's value, including one entered by hand.
            it.valor = valor;
        }



        /// <summary>
        /// Returns null when the item, its trace record or the stored trace is missing; otherwise
        /// it gzip-decompresses the stored trace to a string and deserializes it from JSON into a
        /// list.
        /// </summary>
        public List<SeguimientoVariable> GetSeguimientoVariable(itnomi it)
        {
            if (it == null
                || it.itnomiresolformula == null
                || it.itnomiresolformula.resolucionformula == null)
            {
                return null;
            }
            return JsonConvert.DeserializeObject<List<SeguimientoVariable>>(GZipCompression.DecompressAsString(it.itnomiresolformula.resolucionformula));
        }
    }
}
