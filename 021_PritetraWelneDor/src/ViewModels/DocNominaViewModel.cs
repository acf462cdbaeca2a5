/*
 * Wraps the payroll lines (itnomi) of a payroll document in bindable view models and keeps them in
 * step with the document's context. The constructor loads the lines of an existing document with
 * their related data. It wraps each one with its contract, concept and loan balance, then
 * subscribes to the context's local itnomi collection so later additions and removals are mirrored
 * in ItnomisVM. RefrescarConceptosTodos reloads the shared lookup lists and re-points every
 * wrapper's contract and concept; RefrescarDatos does the same for one line. Both do their reload
 * work inside Task.Run.
 */
using Fennetix.Common.Core;
using Fennetix.Common.Core.Extensions;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.DTO.Payroll;
using ERP.Entities.Results;
using ERP.Entities.Results.Payroll;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using ERP.Constants;
using Microsoft.EntityFrameworkCore;
using ERP.Entities.DTO.ThirdParty;
using ERP.Entities.DTO.Document;
using ERP.Entities.DTO.FinancialResult;
using ERP.Core;

namespace Pritetra.WelneDor.ViewModels
{
    public class DocNominaViewModel : BindableBase
    {

        /// <summary>
        /// The document's own context, taken from docBNomina.OC; used only to load the lines of an
        /// existing document.
        /// </summary>
        private ERPContext DC;
        /// <summary>
        /// The document's payroll period; RefrescarConceptosTodos uses its id to reload the
        /// period's hours.
        /// </summary>
        private periodonomi periodonomi { get; set; }
        public DocNomina docBNomina { get; set; }
        /// <summary>
        /// Backing field, created on first read of ItnomisVM.
        /// </summary>
        private BindingList<itnomiViewModel> _ItnomisViewModel;

        public DocNominaViewModel(DocNomina docBNomina)
        {
            // A null document fails with a plain Exception before any field is set.
            if (docBNomina == null)
            {
                throw new Exception("docBNomina no puede ser nulo");
            }
            else
            {
                this.docBNomina = docBNomina;
                periodonomi = docBNomina.Documento.periodonomi;
                DC = docBNomina.OC;
            }

            // New documents load nothing here; their lines reach the list only through
            // Itnomis_Changed as they are added to the context.
            if (!docBNomina.IsNewDocument)
            {

                // cargue concepto empleado
                if (!DC.Entry(docBNomina.Documento).Collection(t => t.itnomis).IsLoaded)
                {
                    // Loads once per context, eagerly bringing in concept, contract with its third
                    // party, fund third party and formula results; the ranking below reads
                    // conceptonomina.tipo from each line.
                    DC.Entry(docBNomina.Documento).Collection(t => t.itnomis).Query().Include(t => t.conceptonomina).Include(t => t.contrato.tercero1).Include(t => t.tercero).Include(t2 => t2.itnomiresolformula).Load();
                }

                // Projects each loaded line into a DTO whose third party carries only the fund id,
                // with no name.
                foreach (ItNomiDTO itnDTO in docBNomina.Documento.itnomis.Select(itn => new ItNomiDTO()
                {
                    itnomi = itn,
                    conceptonomiDTO = new ConceptonominaResult()
                    {
                        conceptonomina = itn.conceptonomina
                    },
                    terceroDTO = new Tercero2DTO()
                    {
                        id = itn.tercerofondoID,
                    }

                }).ToList())
                {

                    // Null when the line's contract is not among the document's current contracts;
                    // SingleOrDefault throws if two share the id.
                    itnDTO.contratoDTO = this.docBNomina.ContratosVigentesDTO.SingleOrDefault(t => t.id == itnDTO.itnomi.contratoID);

                    decimal ValorSaldoCredito = 0;

                    // A balance is worked out only for lines tied to a fixed concept that has a
                    // loan entry for the same contract; otherwise it stays 0.
                    if (itnDTO.itnomi.conceptofijoID != null)
                    {
                        if (docBNomina.NomiSaldoPrestamosDCEmpleados.Where(t => t.id == itnDTO.itnomi.conceptofijoID && t.contratoID == itnDTO.itnomi.contratoID).Any())
                        {
                            // Balance is the first matching entry's valorcredito minus its valor,
                            // e.g. a credit of 1,000,000 with 400,000 already taken gives 600,000.
                            ValorSaldoCredito =  (from t in docBNomina.NomiSaldoPrestamosDCEmpleados
                                 where t.id == itnDTO.itnomi.conceptofijoID
                && t.contratoID == itnDTO.itnomi.contratoID
                                 select t).Select(t=> t.valorcredito).FirstOrDefault() - (from t in docBNomina.NomiSaldoPrestamosDCEmpleados
                                 where t.id == itnDTO.itnomi.conceptofijoID
                && t.contratoID == itnDTO.itnomi.contratoID
                                 select t).Select(t=> t.valor).FirstOrDefault()!.Value;
                        }
                        
                    }

                    // The combined id is the parent line's concept when there is a parent, else
                    // the line's own concept for a novelty with hours, else null. Types rank
                    // devengado 1, deducido 2, seguridad social 3, apropiación prestacional 4,
                    // apropiación parafiscal 5, anything else 6. PermitirEdicion is not set, so
                    // loaded lines keep false.
                    itnomiViewModel itnVM = new itnomiViewModel()
                    {
                        itnomi = itnDTO.itnomi,
                        ConceptoYConceptoPadreCombinadoID = itnDTO.itnomi.itnomipadre != null ? itnDTO.itnomi.itnomipadre.conceptoID :
                            itnDTO.itnomi.esnovedad && itnDTO.itnomi.horas != null ? itnDTO.itnomi.conceptoID : null,
                        OrdenTipoConceptoNumerico = itnDTO.itnomi.conceptonomina.tipo == TiposConceptoNomina.Devengado.Codigo ? 1 :
                                itnDTO.itnomi.conceptonomina.tipo == TiposConceptoNomina.Deducido.Codigo ? 2 :
                                itnDTO.itnomi.conceptonomina.tipo == TiposConceptoNomina.SeguridadSocial.Codigo ? 3 :
                                itnDTO.itnomi.conceptonomina.tipo == TiposConceptoNomina.ApropiacionPrestacional.Codigo ? 4 :
                                itnDTO.itnomi.conceptonomina.tipo == TiposConceptoNomina.ApropiacionParafiscal.Codigo ? 5 : 6,
                        docNominaVM = this,
                        ConceptonomiResult = itnDTO.conceptonomiDTO,
                        contratoDTO = itnDTO.contratoDTO,
                        terceroDTO = itnDTO.terceroDTO,
                        tiponumdocrela = itnDTO.tiponumdocrela,
                        ValorSaldoCredito = ValorSaldoCredito
                    };

                    // Added before the handler is attached, so this loading does not pass through
                    // Itnomis_Changed.
                    ItnomisVM.Add(itnVM);
                }

            }
            // Attached for new and existing documents alike; the handler checks for an existing
            // wrapper, so lines already wrapped above are not added twice.
            this.docBNomina.OC.itnomi.Local.CollectionChanged += Itnomis_Changed;

        }

        /// <summary>
        /// Only Add and Remove change ItnomisVM; Replace, Move and Reset fall to the default branch
        /// and leave it as it is.
        /// </summary>
        protected virtual void Itnomis_Changed(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyCollectionChangedAction action = e.Action;

            switch (action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        foreach (itnomi itn in e.NewItems)
                        {
                            // Lines already wrapped are skipped, matched by reference.
                            if (ObtenerItnomiVM(itn) == null)
                            {
                                ConceptoNovDTO concepnovDTO = null;

                                // The concept must be present in ConceptosnomiDTO, because its
                                // tipo is read for the ranking below.
                                var conceptonDTO = docBNomina.ConceptosnomiDTO.SingleOrDefault(t => t.conceptonomina.codigo == itn.conceptoID);

                                ContratoDTO contratoDTO = docBNomina.ContratosVigentesDTO.SingleOrDefault(t => t.id == itn.contratoID);

                                Tercero2DTO terceroDTO = null;
                                // The fund's name comes from the employee fund list first, then
                                // from a query on the context's tercero set; it stays null when
                                // neither has the id.
                                if (itn.tercerofondoID != null)
                                {
                                    var fondoEmpDTO = docBNomina.FondosempleadosTodoDTO.FirstOrDefault(t => t.fondoID == itn.tercerofondoID);
                                    if (fondoEmpDTO != null)
                                    {
                                        terceroDTO = new Tercero2DTO()
                                        {
                                            id = fondoEmpDTO.fondoID,
                                            nombrecompleto = fondoEmpDTO.nomfondo,
                                        };
                                    }
                                    if (terceroDTO == null)
                                    {
                                        // This lookup queries through the document's context, and
                                        // SingleOrDefault throws if more than one tercero matches.
                                        terceroDTO = docBNomina.OC.tercero.Where(ter => ter.id == itn.tercerofondoID).Select(ter => new Tercero2DTO()
                                        {
                                            id = ter.id,
                                            nombrecompleto = ter.nombrecompleto,
                                        }).SingleOrDefault();
                                    }

                                }

                                // A new line is editable only when its contract has a
                                // Docnomicontratos entry whose estadone is one of these two
                                // values; with no Docnomicontratos it stays false.
                                var estadosValidosNE = new int[] {  2, 32 };
                                bool PermitirEdicion = false;
                                if (docBNomina.Docnomicontratos != null)
                                {
                                    PermitirEdicion = docBNomina.Docnomicontratos.Where(t => t.contratoID == itn.contratoID && estadosValidosNE.Contains(t.estadone)).Any();
                                }

                                // Unlike the load path, the type ranking here reads the type
                                // from the concept DTO rather than the line's own
                                // conceptonomina navigation.
                                itnomiViewModel itnVM = new itnomiViewModel()
                                {
                                    itnomi = itn,
                                    ConceptoYConceptoPadreCombinadoID = itn.itnomipadre != null ? itn.itnomipadre.conceptoID :
                                        itn.esnovedad && itn.horas != null ? itn.conceptoID : null,
                                    OrdenTipoConceptoNumerico = conceptonDTO.tipo == TiposConceptoNomina.Devengado.Codigo ? 1 :
                                        conceptonDTO.tipo == TiposConceptoNomina.Deducido.Codigo ? 2 :
                                        conceptonDTO.tipo == TiposConceptoNomina.SeguridadSocial.Codigo ? 3 :
                                        conceptonDTO.tipo == TiposConceptoNomina.ApropiacionPrestacional.Codigo ? 4 :
                                        conceptonDTO.tipo == TiposConceptoNomina.ApropiacionParafiscal.Codigo ? 5 : 6,
                                    docNominaVM = this,
                                    concepnovDTO = concepnovDTO,
                                    ConceptonomiResult = conceptonDTO,
                                    contratoDTO = contratoDTO,
                                    terceroDTO = terceroDTO,
                                    PermitirEdicion = PermitirEdicion
                                };

                                // Same ranking and combined id as the load path, but this wrapper
                                // also carries PermitirEdicion and a null concepnovDTO.
                                ItnomisVM.Add(itnVM);
                            }

                        }
                    }
                    break;
                // Removed lines lose their wrapper; lines that never had one are ignored.
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        foreach (itnomi itn in e.OldItems)
                        {
                            itnomiViewModel itnVM = ObtenerItnomiVM(itn);
                            if (itnVM != null)
                            {
                                ItnomisVM.Remove(itnVM);
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// Linear search comparing the wrapped line with ==; returns null when no wrapper holds it.
        /// </summary>
        public itnomiViewModel ObtenerItnomiVM(itnomi it)
        {
            return ItnomisVM.Where(ivm => ivm.itnomi == it).FirstOrDefault();
        }


        /// <summary>
        /// Never returns null; the list is created empty on first access.
        /// </summary>
        public BindingList<itnomiViewModel> ItnomisVM
        {
            get
            {
                if (_ItnomisViewModel == null)
                {
                    _ItnomisViewModel = new BindingList<itnomiViewModel>();
                }
                return _ItnomisViewModel;
            }
        }


        /// <summary>
        /// Runs on a thread-pool thread through a fresh unit of work, reloading shared lookups on
        /// the document and then updating every existing wrapper from them.
        /// </summary>
        public async Task RefrescarConceptosTodos()
        {
            await Task.Run(() =>
            {

                using (UnitOfWorkEF uOW = ERPApplication.Current.CreateNewUnitOfworkWithERPContext())
                {
                    // Called for the first day of the current month; its return value is not kept
                    // here.
                    uOW.HistoSalarioRepo.GetHistosalarioDTO(DateTime.Now.FechaConPrimerDia());

                    docBNomina.ContratosVigentesDTO = docBNomina.CargarContratosVigentesLoad(false);


                    docBNomina.ConceptosnomiDTO = uOW.ConceptoNominaRepo.GetConceptosnomiResult();

                    // conceptos de los empleados para novedades en novedad de pago de nómina
                    docBNomina.ItformulaTodoDTO = uOW.ItFormulaRepo.GetItformulasDTO();


                    docBNomina.horaslabPeriodoDTO = uOW.HorasLabRepo.GetHorasLabDTO(periodonomi.id);

                    // Each wrapper is re-pointed at the freshly loaded contract and concept;
                    // either becomes null when the new lists no longer hold its id.
                    foreach (var itnVM in ItnomisVM)
                    {
                        itnVM.contratoDTO = docBNomina.ContratosVigentesDTO.SingleOrDefault(t => t.id == itnVM.itnomi.contratoID);
                        itnVM.ConceptonomiResult = docBNomina.ConceptosnomiDTO.SingleOrDefault(c => c.conceptonomina.codigo == itnVM.itnomi.conceptoID);
                    }
                }
            });


        }

        /// <summary>
        /// Declared async void, so callers cannot await it or catch its exceptions; it returns to
        /// the caller at the first await while the reload continues.
        /// </summary>
        public async void RefrescarDatos(itnomiViewModel itnVM)
        {
            // Lines without a concept are left as they are.
            if (itnVM.itnomi.conceptoID == null)
            {
                return;
            }

            // The ids are copied before the background work starts, so the lambda uses the values
            // the line had at call time.
            string conceptoID = itnVM.itnomi.conceptoID;
            int contratoID = itnVM.itnomi.contratoID;

            // cargar configuración de nómina
            PayRollSettings payRollSettings = new PayRollSettings(docBNomina.UOW);
            // cargar tasas de sueldo para el mes actual
            docBNomina.UoWEF.HistoSalarioRepo.GetHistosalarioDTO(DateTime.Now.FechaConPrimerDia());
     
            // Only the contract and concept of this one wrapper are replaced, though the
            // document's contract list is replaced as well.
            await Task.Run(() =>
            {
                // The background work reads through a unit of work of its own, so it never runs at
                // the same time as other work on the document's context.
                using var uOW = docBNomina.DelegateCreateUoW();
                // Reloads the current contracts with this line's contract id passed as a filter.
                // The result replaces the document's whole ContratosVigentesDTO list; this line's
                // contract is taken from that result, not from the list another refresh may have
                // put there since.
                var contratosVigentesDTO = docBNomina.ContratosVigentesDTO = uOW.ContratoRepo.GetContratosNomina(
                    payRollSettings.MesesParaPromediarLiquidacionesPrimas.Value,
                    payRollSettings.ValidarHorasMaximasxQuincenaOPeriodo.Value,
                    docBNomina.Documento.tipodoc.subtipodoc, // aquí se le pasa not cuando es edición, porque subtipodoc edicion=32 no lista empleados
                                                             // cuando se hace la consulta
                    docBNomina.Documento.periodonomi.fechainicio,
                    docBNomina.Documento.periodonomi.fechafin,
                    docBNomina.Documento.periodonomi.id,
                    docBNomina.Documento.periodonomi.periocidadnominaID,
                                                         // se carga sin este filtro para nóminas de gestión humana (empleados)
                                                         // los trae todos, y luego en pantalla se hace el filtro de contratos no vigentes
                                                         // se le pasa null, porque cuando está por fuera del periodo y tienen nóminas en el periodo no carga
                    null,
                    contratoID,
                    null, // se le pasa null por si hay errores al momento de eliminar itnomis y el contratoID es null
                    vigentesPeriodo: true
                    );

                // Null when the reloaded list has no contract with this id.
                itnVM.contratoDTO = contratosVigentesDTO.SingleOrDefault(t => t.id == contratoID);
                // carga los conceptos procesados
                var concepto = uOW.ConceptoNominaRepo.GetConceptosnomiResult(conceptoId: conceptoID).SingleOrDefault(c => c.conceptonomina.codigo == conceptoID);
                // Null when the concept is not found; the line's concept is looked up on its own,
                // without touching the document's ConceptosnomiDTO list.
                itnVM.ConceptonomiResult = concepto;



            });
        }

       
    }

    /// <summary>
    /// Pairs one itnomi with the lookup data shown beside it and a back reference to its document
    /// view model; its properties are plain auto-properties that raise no change notifications
    /// themselves.
    /// </summary>
    public class itnomiViewModel : BindableBase
    {
        public itnomi itnomi { get; set; }
        public decimal ValorSaldoCredito { get; set; }
        public string tiponumdocrela { get; set; }
        public string ConceptoYConceptoPadreCombinadoID { get; set; }
        public string TipoConceptoPadre { get; set; }
        public int OrdenTipoConceptoNumerico { get; set; }
        public bool PermitirEdicion { get; set; }
        public ContratoDTO contratoDTO { get; set; }
        public ConceptonominaResult ConceptonomiResult { get; set; }
        public ConceptoNovDTO concepnovDTO { get; set; }
        public Tercero2DTO terceroDTO { get; set; }
        public DocNominaViewModel docNominaVM { get; set; }





        public itnomiViewModel()
        {
        }
    }



}
