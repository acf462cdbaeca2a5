/*
 * Loads the period's payroll reference data into the builder's cached lists, then builds and
 * registers itnomi payroll lines. The cached lists are novelties, special novelties, commission
 * results and employee fund affiliations. Each loader opens its own unit of work, stores its
 * result on the builder and returns the same list. AddConcepto turns an InfoLiquiConcepto into a
 * line, fills its times and fund third party, and adds it to Documento.itnomis unless an equal
 * line exists. It can re-liquidate dependent concepts and registers a docnomicontrato the first
 * time a contract appears. The Set helpers and ConceptoYaAgregado overloads edit or find lines.
 */
using ERP.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.DTO.Commissions;
using ERP.Entities.DTO.Payroll;
using ERP.Entities.Results.Payroll;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using ERP.Constants;
using static ERP.Core.DocumentBuilderBase;
using Fennetix.Common.Core.Extensions;

namespace Pritetra.WelneDor
{
    public partial class DocNomina : DocumentBuilderBase
    {
        /// <summary>
        /// Queries novelties filtered by the id and start and end dates of Documento.periodonomi,
        /// so SetPeriodoNomi or an equivalent assignment must run first. The result is cached in
        /// ConceptonovTodoDTO as well as returned.
        /// </summary>
        public List<ConceptoNovDTO> GetConceptosNovLoad()
        {
            using (UnitOfWorkEF UoWEF = ERPApplication.Current.CreateNewUnitOfworkWithERPContext())
            {
                List<ConceptoNovDTO> conceptonovdto = UoWEF.ConceptoNovRepo.GetConceptosNovDTO(null, Documento.periodonomi.id, Documento.periodonomi.fechainicio, Documento.periodonomi.fechafin);
                ConceptonovTodoDTO = conceptonovdto;
                return conceptonovdto;
            }
        }
        /// <summary>
        /// Passes no period or date filters and true as the fifth argument, so the result does not
        /// depend on the current period; it is cached in ConceptosNovEspecialesTodoDTO.
        /// </summary>
        public List<ConceptoNovDTO> GetConceptosNovEspecialesLoad()
        {
            using (UnitOfWorkEF UoWEF = ERPApplication.Current.CreateNewUnitOfworkWithERPContext())
            {
                List<ConceptoNovDTO> conceptonovdto = UoWEF.ConceptoNovRepo.GetConceptosNovDTO(null, null, null, null, true);
                ConceptosNovEspecialesTodoDTO = conceptonovdto;
                return conceptonovdto;
            }
        }
        /// <summary>
        /// The local variable shadows the field of the same name, which is why the assignment below
        /// needs this.
        /// </summary>
        public List<ResulComiDTO> GetResulcomiLoad()
        {
            using (UnitOfWorkEF UoWEF = ERPApplication.Current.CreateNewUnitOfworkWithERPContext())
            {
                List<ResulComiDTO> resulcomiDTO = UoWEF.ResulComiRepo.GetResulcomiDTO(PeriodonomiDTO, CancelarComisionElMismoMes);
                this.resulcomiDTO = resulcomiDTO;
                return resulcomiDTO;
            }
        }
        /// <summary>
        /// Keeps one fund affiliation per third party and fund type, and only for third parties
        /// with a contract overlapping the payroll period. ContratosVigentesDTO and PeriodonomiDTO
        /// must already be loaded.
        /// </summary>
        public List<FondoEmpleadoDTO> GetFondosempleadoLoad()
        {
            using (ERP.DAL.Repositories.UnitOfWorkEF UoWEF = ERPApplication.Current.CreateNewUnitOfworkWithERPContext())
            {
                DateTime perNomiFin = PeriodonomiDTO.fechafin;
                // The date handed to the repository is derived from the period end date through
                // FechaConPrimerDia, with the time part dropped first.
                DateTime perNomiFinFondoInicioCalc = perNomiFin.Date.FechaConPrimerDia();
                List<FondoEmpleadoDTO> fondosempleados = UoWEF.FondoEmpleadoRepo.GetFondosempleadoDTO(perNomiFinFondoInicioCalc);
                string concepID = null;
                FondosempleadosTodoDTO = new List<FondoEmpleadoDTO>();
                DateTime perNomiIni = PeriodonomiDTO.fechainicio;
                DateTime perNomiFinC = PeriodonomiDTO.fechafin;
                // Sorting by third party, then type, then fhasta descending puts the record with
                // the latest fhasta first in each group. concepID holds the previous group key, so
                // only that first record is considered. If affiliations A and B share a third
                // party and type and A has the later fhasta, A is examined and B is skipped.
                foreach (var item in fondosempleados.OrderBy(t => t.terceroID).ThenBy(t => t.tipo).ThenByDescending(t => t.fhasta))
                {
                    // This fresh object is replaced by item when the key is new and is simply
                    // discarded when the key repeats.
                    FondoEmpleadoDTO fondosempleadod = new FondoEmpleadoDTO();
                    if (item.terceroID + item.tipo != concepID)
                    {
                        fondosempleadod = item;
                        // A contract overlaps the period when it ends on or after the period start
                        // and starts on or before the period end.
                        var contrato = ContratosVigentesDTO.Where(t => t.TerceroID == item.terceroID && t.fechafin >= perNomiIni && t.fechaini <= perNomiFinC).FirstOrDefault();
                        if (contrato != null)
                        {
                            // fondosempleadod is the same object as item, so the contract start
                            // date is carried by the entry added to the list.
                            item.FechaIniContrato = contrato.fechaini;
                            FondosempleadosTodoDTO.Add(fondosempleadod);
                        }
                    }
                    // The key is updated even when no contract was found, so older records of that
                    // group are never tried as a fallback.
                    concepID = item.terceroID + item.tipo;
                }

                return FondosempleadosTodoDTO;
            }
        }
        /// <summary>
        /// Uses the builder's own unit of work, unlike the loaders above.
        /// </summary>
        public void SetPeriodoNomi(int periodnomiID)
        {
            Documento.periodonomi = this.UoWEF.PeriodoNomiRepo.GetById(periodnomiID);
        }
        public List<conceptofijo> ListaConceptosFijos { get; set; }
        /// <summary>
        /// Returns null without adding anything for the NominaIndividualEActualizacionE subtype or
        /// when the contract was already issued electronically. Otherwise it returns the built
        /// line, even when a duplicate check below kept it out of Documento.itnomis.
        /// </summary>
        public itnomi AddConcepto(bool esNovedad, InfoLiquiConcepto infoliq, decimal variacionSalario,
            ConceptoNovDTO conceptoNovDTO = null, int? docrelaID = null, bool PermitirAgregarVariosConceptosIguales = false, itnomi itnomipadre = null, bool LiquidarDependientes=false)
        {
            if (TipDoc.subtipodoc == SubTiposNomina.NominaIndividualEActualizacionE.Codigo)
            {
                return null;
            }

            if (EmitidoElectronicamente(infoliq.ContratoDTO.id))
            {
                return null;
            }

            itnomi it = new itnomi
            {

                conceptoID = infoliq.ConceptoNomiDTO.conceptonomina.codigo,
                contratoID = infoliq.ContratoDTO.id,
                esnovedad = esNovedad,
                fechaininov = infoliq?.FechaIniNov,
                fechafinnov = infoliq?.FechaFinNov,
                docrelaID = docrelaID,

                solotiempo = PermitirAgregarVariosConceptosIguales,
                itnomipadre = itnomipadre,
                conceptonomina = infoliq.ConceptoNomiDTO.conceptonomina
            };
            // The percentage is computed with an empty dictionary of values.
            it.porcen = CalcularPorcentaje(it, infoliq.ContratoDTO, new Dictionary<string, decimal>());
            it.salariobasico = variacionSalario;
            it.cada = infoliq.Cada;
            it.@base = infoliq.Base;
            // The concept's own note wins over the note in infoliq. With a novelty, both are
            // overwritten further down by the novelty's note.
            it.nota = infoliq.ConceptoNomiDTO.conceptonomina.nota != null ? infoliq.ConceptoNomiDTO.conceptonomina.nota : infoliq.Nota != null ? infoliq.Nota : null;
            // Only loan-by-installment concepts keep a link to the fixed concept id.
            it.conceptofijoID = infoliq.ConceptoNomiDTO.conceptonomina.clase == ClaseConceptoNomina.PrestamosPorCuotas.Codigo ? infoliq.Id : null;

            SetTiemposLaboralesContrato(it, infoliq.ContratoDTO);

            // With a novelty, hours are copied and days are hours divided by the shift length,
            // rounded to whole days. Decimal Math.Round uses banker's rounding, so 20 hours on an
            // 8-hour shift gives 2.5 and then 2 days, and 28 hours gives 3.5 and then 4.
            if (conceptoNovDTO != null && conceptoNovDTO.conceptonov != null)
            {
                if (infoliq.ConceptoNomiDTO != null && infoliq.ConceptoNomiDTO.conceptonomina != null && infoliq.ConceptoNomiDTO.conceptonomina.subclase != SubClaseConceptoNomina.IncapacidadEnfermedadEmpresaBeneficio.Codigo)
                {
                    it.horasfiscal = conceptoNovDTO.conceptonov.horasfiscal;
                    it.diasfiscal = Math.Round(conceptoNovDTO.conceptonov.horasfiscal / infoliq.ContratoDTO.HorasTurnoLaboral, 0);
                    it.horas = conceptoNovDTO.conceptonov.horas;
                    it.dias = Math.Round(conceptoNovDTO.conceptonov.horas / infoliq.ContratoDTO.HorasTurnoLaboral);
                }
                else
                {
                    it.horasfiscal = 0;
                    it.diasfiscal = 0;
                    it.horas = 0;
                    it.dias = 0;
                }
                it.nota = conceptoNovDTO.conceptonov.nota;
            }

            AgregarTercerofondo(it, infoliq);
            // For the R update subtype a line is a duplicate of an existing top-level line with
            // the same concept, salary and contract. The docrela must also match when the new line
            // has one. Lines noted "Delete" do not count as duplicates, so a deleted concept can
            // be added again.
            if (Documento.tipodoc != null && Documento.tipodoc.subtipodoc == SubTiposNomina.NominaIndividualEActualizacionR.Codigo)
            {
                if (!Documento.itnomis.Any(r => r.itnomipadre == null && r.conceptoID == it.conceptoID && r.salariobasico == variacionSalario && r.contratoID == it.contratoID
                && ((it.docrelaID != null && r.docrelaID == it.docrelaID) || it.docrelaID == null)
                && r.nota != "Delete"))
                {
                    Documento.itnomis.Add(it);
                }
            }
            else if (PermitirAgregarVariosConceptosIguales == true || !Documento.itnomis.Any(r => r.itnomipadre == null && r.conceptoID == it.conceptoID && r.salariobasico == variacionSalario && r.contratoID == it.contratoID
                && ((it.docrelaID != null && r.docrelaID == it.docrelaID) || it.docrelaID == null)))
            {
                // For other subtypes the same duplicate check applies unless several equal
                // concepts are allowed. Apprentice contributors never get worker health or pension
                // lines; the early return also skips the dependent and contract steps below.
                if (infoliq.ContratoDTO.tipocotizante == TipoCotizante.AprendiSenaProductiva.Codigo ||
                    infoliq.ContratoDTO.tipocotizante == TipoCotizante.AprendSenaLectiva.Codigo)
                {
                    if ((it.conceptonomina.clase == ClaseConceptoNomina.SaludTrabajador.Codigo ||
                        it.conceptonomina.clase == ClaseConceptoNomina.PensionTrabajador.Codigo))
                    {
                        return null;
                    }
                }
                Documento.itnomis.Add(it);
            }

            //RecalcularConceptosDependientes
            if (LiquidarDependientes && Documento.tipodoc.subtipodoc != SubTiposNomina.ConsolidarPrestaciones.Codigo)
            {
                // Every line in Itnomis whose concept declares dependent concepts is
                // re-liquidated, not only the line just built. This is skipped for the
                // ConsolidarPrestaciones subtype.
                var conceptosdependientes = Itnomis
           .Join(ConceptosnomiDTO, cPadre => cPadre.conceptoID, cDep => cDep.codigo, (cPadre, cDep) => new { cPadre, cDep })
           .Where(a => a.cDep.conceptonomina.conceptosdependientes != null && a.cDep.conceptonomina.conceptosdependientes != "")
           .Select(a => new { a.cPadre, a.cDep }).ToList();

                foreach (var cPad in conceptosdependientes)
                {
                    PreLiquidarConceptosDependientes(infoliq.ContratoDTO, cPad.cDep.ConceptosDependientes, cPad.cPadre, variacionSalario);
                };
            }

            bool ExisteContrato = false;
            // When Docnomicontratos is null, ExisteContrato stays false and a new list is started
            // for the contract.
            if (Docnomicontratos != null)
            {
                // A contract counts as registered only if a docnomicontrato exists for this
                // document id and contract.
                ExisteContrato = Docnomicontratos.Where(r => r.documentID == Documento.id && r.contratoID == it.contratoID).Any();
            }
 
            if (!ExisteContrato)
            {
                docnomicontrato cont = new docnomicontrato();
                cont.documento = Documento;
                cont.contratoID = it.contratoID;
                // New contract entries start with estadone set to 40.
                cont.estadone = 40;
                (Docnomicontratos ??= new List<docnomicontrato>()).Add(cont);
                // The entry goes into the local list, so later calls for the same contract find
                // it. It also goes into the unit of work's repository so it is saved with the
                // document.
                this.UoWEF.DocnomicontratoRepo.Add(cont);
            }

            return it;
        }
        /// <summary>
        /// Detaches the Itnomi_Changed handler from the tracked local itnomi collection.
        /// </summary>
        public void RemoveDelegateItnomi_Changed()
        {
            OC.itnomi.Local.CollectionChanged -= Itnomi_Changed;
        }
        /// <summary>
        /// Fills loan installment data on an existing line from a novelty and returns it. Nothing
        /// is done for the NominaIndividualEActualizacionE subtype, which returns null.
        /// </summary>
        public itnomi CalcularCuotaPrestamo(itnomi it, ConceptoNovDTO conceptonovDTO)
        {
            if (TipDoc.subtipodoc == SubTiposNomina.NominaIndividualEActualizacionE.Codigo)
            {
                return null;
            }

            if (conceptonovDTO != null)
            {
                if (conceptonovDTO.conceptonov.docrelaID != null)
                {
                    it.docrelaID = conceptonovDTO.conceptonov.docrelaID;
                }
                it.novedadID = conceptonovDTO.conceptonov.id;
                if (conceptonovDTO.conceptonov.fechadesde != null)
                {
                    it.fechaininov = conceptonovDTO.conceptonov.fechadesde;
                }
                if (conceptonovDTO.conceptonov.fechahasta != null)
                {
                    it.fechafinnov = conceptonovDTO.conceptonov.fechahasta;
                }
                // This novelty value remains the line value when there is no related loan
                // document, the loan is annulled or its balance is zero or less.
                it.valor = conceptonovDTO.conceptonov.valor;
                decimal valorprestamo_cuota = new decimal();
                decimal valor = new decimal();

                if (conceptonovDTO.conceptonov.docrelaID != null && conceptonovDTO.anuladodocrela == false)
                {
                    int? docID = conceptonovDTO.conceptonov.docrelaID;
                    int? AreaDatoId = conceptonovDTO.areadatosdocrelaID;
                    // Installments already paid are the accounting lines tied to the loan document
                    // on non-annulled documents whose ref1 is this employee. They are read without
                    // tracking.
                    int cuotasPagadas = OC.itcontab.AsNoTracking().Join(OC.documento.AsNoTracking(), r => r.documentID, d => d.id, (r, d) => new { r, d })
                   .Where(r => r.r.docrelaID == docID && r.d.anulado == false && r.r.ref1 == conceptonovDTO.empleadoID
                   ).Select(r => r.r).Count();

                    ERP.Entities.Results.SaldosCXCPTer_Result datoContaTer = UoWEF.TerceroRepo.GetSaldoCarteraTerDoc(conceptonovDTO.docrelaID, conceptonovDTO.tercerodocrelaID, Ctasx);
                    if (datoContaTer != null)
                    {
                        valor = datoContaTer.saldo.Value;
                    }
                    // The loan total is valor2, or the related document total when valor2 is zero.
                    decimal valorPrestamo = conceptonovDTO.conceptonov.valor2;
                    if (valorPrestamo == 0)
                    {
                        valorPrestamo = conceptonovDTO.vrtotaldocrela.GetValueOrDefault(0);
                    }

                    // A fixed novelty value is the installment. Otherwise the installment is the
                    // total divided by the number of installments, or the whole balance when no
                    // count is set. For example, a loan of 1200 in 12 installments gives 100.
                    if (conceptonovDTO.conceptonov.valor == 0)
                    {
                        if (conceptonovDTO.conceptonov.cuotas > 0)
                        {
                            valorprestamo_cuota = (valorPrestamo / conceptonovDTO.conceptonov.cuotas);
                        }
                        else
                        {
                            valorprestamo_cuota = valor;
                        }
                    }
                    else
                    {
                        valorprestamo_cuota = conceptonovDTO.conceptonov.valor;
                    }

                    // The installment is capped at the remaining balance. With balance 250,
                    // installment 100 and 3 lines paid, the value is 100 and ncuota is "4/12".
                    // With balance 60 the value is 60 and ncuota is "12/12".
                    if (valor > 0)
                    {
                        if (valor >= valorprestamo_cuota)
                        {
                            it.valor = valorprestamo_cuota;
                            it.cuota = conceptonovDTO.conceptonov.cuotadocr;
                            it.ncuota = (cuotasPagadas + 1).ToString() + "/" + conceptonovDTO.conceptonov.cuotas.ToString();
                        }
                        else if ((valor - valorprestamo_cuota) < 0)
                        {
                            it.valor = valor;
                            it.cuota = conceptonovDTO.conceptonov.cuotadocr;
                            it.ncuota = conceptonovDTO.conceptonov.cuotas.ToString() + "/" + conceptonovDTO.conceptonov.cuotas.ToString();
                        }

                    }

                }

            }
            return it;
        }
        /// <summary>
        /// Looks only in Documento.itnomis and only at lines with no related document.
        /// </summary>
        public itnomi ConceptoYaAgregadoSinDocr(conceptonomina concep, contrato contra)
        {
            return Documento.itnomis.FirstOrDefault(it => it.conceptoID == concep.codigo && it.contratoID == contra.id && it.docrelaID == null);
        }
        /// <summary>
        /// The fund third party depends on both concept and contract, so it is resolved again after
        /// either changes, unless procesar is false.
        /// </summary>
        public void SetConcepto(InfoLiquiConcepto Infoliq, itnomi it, bool procesar = true)
        {
            it.conceptoID = Infoliq.ConceptoNomiDTO.conceptonomina.codigo;
            if (procesar) { AgregarTercerofondo(it, Infoliq); }
        }
        public void SetContrato(InfoLiquiConcepto Infoliq, itnomi it, bool procesar = true)
        {
            it.contratoID = Infoliq.ContratoDTO.id; if (procesar) { AgregarTercerofondo(it, Infoliq); }
        }
        /// <summary>
        /// A third party fixed on the concept takes precedence. Otherwise the contract's third
        /// party is matched by fund type in Infoliq.FondosEmpleadosTodoDTO. With neither,
        /// tercerofondoID keeps its current value.
        /// </summary>
        public virtual void AgregarTercerofondo(itnomi it, InfoLiquiConcepto Infoliq, decimal Value = 0)
        {
            if (!string.IsNullOrEmpty(Infoliq.ConceptoNomiDTO.conceptonomina.terceroID))
            {
                it.tercerofondoID = Infoliq.ConceptoNomiDTO.conceptonomina.terceroID;
            }
            else if (!string.IsNullOrEmpty(Infoliq.ConceptoNomiDTO.conceptonomina.tipofondo) && Infoliq.FondosEmpleadosTodoDTO.Where(t => t.terceroID == Infoliq.ContratoDTO.TerceroID && t.tipo == Infoliq.ConceptoNomiDTO.conceptonomina.tipofondo).FirstOrDefault() != null)
            {
                it.tercerofondoID = Infoliq.FondosEmpleadosTodoDTO.Where(t => t.terceroID == Infoliq.ContratoDTO.TerceroID && t.tipo == Infoliq.ConceptoNomiDTO.conceptonomina.tipofondo).FirstOrDefault().fondoID;
            }
        }
        public void SetValor(decimal valor, itnomi it)
        {
            it.valor = valor;
        }
        /// <summary>
        /// Days are rounded to two decimals here, so 20 hours on an 8-hour shift gives 2.50, not
        /// the whole days used in AddConcepto.
        /// </summary>
        public static void SetHoras(decimal horas, itnomi it, ContratoDTO contratoDTO)
        {
            it.horas = horas;
            it.dias = Math.Round(horas / contratoDTO.HorasTurnoLaboral, 2);
        }
        /// <summary>
        /// Copies the contract's shift and month time bases onto the line.
        /// </summary>
        public static void SetTiemposLaboralesContrato(itnomi it, ContratoDTO contratoDTO)
        {
            it.horasturnolaboral = contratoDTO.HorasTurnoLaboral;
            it.diasmeslaboral = contratoDTO.DiasMesLaboral;
            it.horasmeslaboral = contratoDTO.HorasMesLaboral;
            it.horasturnolaboralapagar = contratoDTO.HorasTurnoLaboralAPagar;
        }
        /// <summary>
        /// Fiscal hours follow the same two-decimal day rounding as SetHoras.
        /// </summary>
        public void SetHorasDescontables(decimal horas, itnomi it, ContratoDTO contratoDTO)
        {
            it.horasfiscal = horas;
            it.diasfiscal = Math.Round(horas / contratoDTO.HorasTurnoLaboral, 2);
        }
        public void SetCuota(string cuotadocr, itnomi it)
        {
            it.cuota = cuotadocr;
        }
        public void SetNCuota(string ncuota, itnomi it)
        {
            it.ncuota = ncuota;
        }
        public void SetNovedadID(int novedadID, itnomi it)
        {
            it.novedadID = novedadID;
        }
        public void SetDocrelaID(int? docrelaID, itnomi it)
        {
            it.docrelaID = docrelaID;
        }
        public void SetFechasNov(DateTime? FechaIni, DateTime? FechaFin, itnomi it)
        {
            it.fechaininov = FechaIni;
            it.fechafinnov = FechaFin;
        }
        public void CalcularTotales()
        {

        }
        // Metodo para Buscar el Concepto
        public itnomi ConceptoYaAgregado(string concepID, int contratoID, decimal variacionSalario)
        {
            // Searches Itnomis, not Documento.itnomis, and matches only top-level lines regardless
            // of related document.
            return Itnomis.FirstOrDefault(it => it.conceptoID == concepID && it.contratoID == contratoID && it.itnomipadre == null && it.salariobasico == variacionSalario);
        }
        public itnomi ConceptoYaAgregado(string concepID, int contratoID, decimal variacionSalario, int? docID)
        {
            // Matches top-level and child lines alike; a null docID accepts any related document.
            return Itnomis.FirstOrDefault(it => it.conceptoID == concepID && it.contratoID == contratoID && it.salariobasico == variacionSalario
            && (docID != null ? it.docrelaID == docID : true));
        }
        public itnomi ConceptoYaAgregado(string concepID, int contratoID, int? docID,decimal variacionSalario, itnomi Itnomipadre)
        {
            // Matches only child lines whose parent has the same concept as Itnomipadre, with no
            // related document or the given one.
            return Itnomis.Where(it => it.contratoID == contratoID && it.salariobasico == variacionSalario && it.itnomipadre != null).ToList()
                .FirstOrDefault(it => it.conceptoID == concepID && it.salariobasico == variacionSalario 
                && ((it.docrelaID == null || it.docrelaID == docID) && it.itnomipadre.conceptoID == Itnomipadre.conceptoID));
        }
    }
}
