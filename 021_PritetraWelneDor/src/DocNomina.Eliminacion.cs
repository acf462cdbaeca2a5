/*
 * Deletes payroll line items (itnomi) from the loaded document and, through UoWEF, from storage,
 * then drops the per-contract header records that are left with no items, along with their status
 * records. Removals keep three places in step: the in-memory document, the UoWEF repositories and
 * the OC sets. Contracts that EmitidoElectronicamente reports for are protected, so their items
 * and headers stay. The second region removes retention results by document, or by document and
 * contract, from the cached Reteresultados list and from its repository.
 */
using ERP.BC;
using ERP.DAL;
using ERP.DAL.Reports;
using ERP.Entities;
using ERP.Entities.DTO.Payroll;
using ERP.Entities.DTO.Payroll.Ausentismos;
using ERP.Entities.DTO.Payroll.Extras;
using ERP.Entities.Results.Payroll;
using ERP.Constants;
using ERP.Constants.Payroll;
using ERP.Core;
using ERP.Core.Extentions;
using ERP.Interfaces;
using ERP.Library;
using ERP.Utilities.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ERP.DAL.Repositories;


namespace Pritetra.WelneDor
{
    public partial class DocNomina : DocumentBuilderBase
    {
        #region Eliminación de itnomis


        public void EliminarTodo(bool EliminarRegistrosConCalculoCero = false, int? contratoID = null)
        {
            IEnumerable<itnomi> itnomisToDelete;
            // Documents of the NominaIndividualEActualizacionR subtype are left untouched, so
            // nothing is deleted for them.
            if (Documento.tipodoc.subtipodoc == SubTiposNomina.NominaIndividualEActualizacionR.Codigo)
                return;

            if (contratoID == null)
                itnomisToDelete = Documento.itnomis.AsEnumerable();
            else    
                itnomisToDelete = Documento.itnomis.Where(t => t.contratoID == contratoID ).AsEnumerable();

            // When this flag is set, the selection becomes every item whose valor is 0, whatever
            // contract it belongs to, in place of the contract filter above.
            if (EliminarRegistrosConCalculoCero)
                itnomisToDelete = Documento.itnomis.Where(t => t.valor == 0).AsEnumerable();


            // Only contracts present in ContratosVigentesDTO qualify, so items of a contract
            // missing from that list are never removed.
            var contratosToDelete = ContratosVigentesDTO.Where(t => itnomisToDelete.Select(t2 => t2.contratoID).Contains(t.id)).ToList();

            //Eliminar los elementos  de nómina del documento
            // Si son electronicos que no se transmiten se dejan


            foreach (var contratoItem in contratosToDelete.ToList())
                if (EmitidoElectronicamente(contratoItem.id))
                    contratosToDelete.Remove( contratoItem );




            // The loop runs over a snapshot because Documento.itnomis is modified inside it.
            foreach (var it in itnomisToDelete.ToList())
            {
                if (contratosToDelete.Any(ct => ct.id == it.contratoID ))
                {
                    Documento.itnomis.Remove(it);

                    // The formula record linked to an item is removed along with it.
                    if (it.itnomiresolformula != null)
                        UoWEF.ItnomiresolformulaRepo.Remove(it.itnomiresolformula);
                    UoWEF.ItNomiRepo.Remove(it);
                }
            }

            
            foreach (var contratoDTOdel in contratosToDelete)
            {
                var docnomicontrato = GetDocNomiContrato(contratoDTOdel.id);

                if (docnomicontrato == null)
                    continue;

                // The header stays while any item of its contract remains, for example the nonzero
                // items when only zero-value items were selected.
                if (Documento.itnomis.Any(t => t.contratoID == docnomicontrato.contratoID))
                    continue;

                UoWEF.DocnomicontratoRepo.Remove(docnomicontrato);

                OC.docnomicontrato.Remove(docnomicontrato);

                foreach (var it in docnomicontrato.itestadofes)
                {
                    UoWEF.ItEstadoFE.Remove(it);
                    OC.itestadofe.Remove(it);
                }
            }



        }



        #endregion

        #region Reteresultados

        public async void RemoverReteresultados(int docId)
        {
            var items = Reteresultados.Where(t => t.documentID == docId).ToList();
            Reteresultados.RemoveAll(t => t.documentID == docId);

            foreach (var it in items.ToList())
            {
                UoWEF.ReteResultadoRepo.Remove(it);
            }
        }

        public async void RemoverReteresultado(int docId, int contID)
        {
            if (Reteresultados != null)
            {
                var reteresultadosItem = Reteresultados.Where(t => t.documentID == docId && t.contratoID == contID).ToList();
                Reteresultados.RemoveAll(t => t.documentID == docId && t.contratoID == contID);

                foreach (var it in reteresultadosItem)
                {
                    UoWEF.ReteResultadoRepo.Remove(it);
                }
            }
        }

        #endregion
    }
}
