/*
 * Exposes purchase agreements as flat ProvArt rows and writes them back. Storage holds one provart
 * header per article and supplier, with provartdetalle children. Reads turn each child into a row
 * that also carries the header's article, supplier and supplier reference, while an insert folds a
 * list of rows into one new header. Updates find the header by article and supplier and the child
 * by the row's id, then ask PurchaseOrderSupplierUtility to refresh the current cost. Write
 * methods report results through RequestResponses instead of throwing, and save in a single
 * SaveChangesAsync call at the end.
 */
using ERP.Constants.Others;
using ERP.Core;
using ERP.Core.Purchase;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Integration;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace ERP.Services.Base
{
    public class PurchaseAgreementService : CatalogBaseService
    {

        #region Constructor(es)

        public PurchaseAgreementService(ERPContext OC, int userLicenseID) : base(OC, userLicenseID) { }

        public PurchaseAgreementService(int userLicenseID) : base(userLicenseID) { }

        public PurchaseAgreementService(HttpRequestMessage request) : base(request) { }

        #endregion

        #region Read methods

        /// <summary>
        /// obtiene los acuerdos de compra
        /// </summary>
        /// <returns>entidad</returns>
        public IEnumerable<ProvArt> GetProvArts() => GetInternalProvart();

        /// <summary>
        /// Obtiene un acuerdo de compra por ID
        /// </summary>
        /// <returns>entidad</returns>
        public List<ProvArt> GetProvArt(int id)
        {
            // The id here is a header id. Checking for it first means an unknown id raises
            // ApplicationException instead of returning an empty list, while a header with no
            // details still yields an empty list.
            if (OC.provart.Where(a => a.id == id).SingleOrDefault() == null)
            {
                throw new ApplicationException($"El acuerdo de compra: {id} no existe en la base de datos");
            }
            // Each returned row's id is a detail id, not the header id passed in, which is the id
            // UpdateProvart matches details against.
            return GetInternalProvart(id);
        }

        #endregion

        #region Write methods

        /// <summary>
        /// Inserta un acuerdo de compra en la base de datos
        /// </summary>
        /// <param name="paramProvArts">detalles del acuerdo de compra</param>
        /// <returns>respuestas de la operación</returns>
        public async Task<List<RequestResponse>> InsertProvArt(List<ProvArt> paramProvArts)

        {
            try
            {
                PurchaseOrderSupplierUtility purchaseOrderSupplierUtility = new(UOW);

                // Null or empty input ends early with one error response and touches no data.
                if (paramProvArts == null || paramProvArts.Count() == 0)
                {
                    AddRequestResponse(new RequestResponse("", ResponseTypeMessage.Error, "No hay registros para agregar en el sistema"));
                    return RequestResponses;
                }

                // Only the first row supplies article, supplier and supplier reference, and every
                // row, the first included, becomes a detail. For example, two rows for different
                // cities give one header with two details.
                provart provartToAdd = TransformProvArtToProvart(paramProvArts);

                provart provartToAdded = purchaseOrderSupplierUtility.InsertPurchaseAgreement(provartToAdd);
                // The header and its details are written together here, after the utility has
                // received the header.
                await OC.SaveChangesAsync();

                AddRequestResponse(new RequestResponse($"{provartToAdd.articuloID}-{provartToAdded.proveedorID}", ResponseTypeMessage.Success, "Acuerdo de compra agregado exitosamente"));

            }
            catch (Exception ex)
            {
                // Any failure, including one from the utility or the save, becomes an error
                // response that carries only the exception message.
                AddRequestResponse(new RequestResponse("", ResponseTypeMessage.Error, ex.Message));
            }

            return RequestResponses;
        }
        /// <summary>
        /// Builds an unsaved header for InsertProvArt. The caller has already rejected an empty
        /// list, so FirstOrDefault returns a row here.
        /// </summary>
        private provart TransformProvArtToProvart(List<ProvArt> provArtsToTransformToProvart)
        {
            var provartResult = new provart();
            provartResult.proveedorID = provArtsToTransformToProvart.FirstOrDefault().proveedorID;
            provartResult.articuloID = provArtsToTransformToProvart.FirstOrDefault().articuloID;
            // The header gets the open-ended range, zero cost and the active flag, while the real
            // dates and costs sit on the details.
            provartResult.fechadesde = FechaDesdeSinVigencia;
            provartResult.fechahasta = FechaHastaSinVigencia;
            provartResult.refprovee = provArtsToTransformToProvart.FirstOrDefault().refprovee;
            provartResult.vrcosto = 0;
            provartResult.activo = true;
            foreach (var provArt in provArtsToTransformToProvart)
            {
                provartdetalle provartDetallesToAdd = new provartdetalle();
                provartDetallesToAdd.activo = provArt.activo;
                provartDetallesToAdd.ciudadID = provArt.ciudadID;
                provartDetallesToAdd.fechadesde = provArt.fechadesde;
                provartDetallesToAdd.fechahasta = provArt.fechahasta;
                provartDetallesToAdd.tarivafleteID = provArt.tarivafleteID;
                provartDetallesToAdd.vrcostoflete = provArt.vrcostoflete;
                provartDetallesToAdd.vrcosto = provArt.vrcosto;
                provartResult.provartdetalles.Add(provartDetallesToAdd);
            }
            return provartResult;
        }

        /// <summary>
        /// Actualiza acuerdos de compra en la base de datos
        /// </summary>
        /// <param name="provArts">detalles del acuerdo de compra</param>
        /// <returns>respuestas de la operación</returns>
        public async Task<List<RequestResponse>> UpdateProvart(List<ProvArt> provArts)
        {
            try
            {
                // Checked before any lookup, so an empty request makes no queries.
                if (provArts == null || provArts.Count == 0)
                {
                    AddRequestResponse(new RequestResponse("", ResponseTypeMessage.Error, $"No hay Acuerdo de compra para actualizar"));
                    return RequestResponses;
                }
                PurchaseOrderSupplierUtility purchaseOrderSupplierUtility = new(UOW);
                foreach (var provArt in provArts)
                {
                    // Details are loaded with the header so the row's detail can be matched in
                    // memory below.
                    provart provartToUpdate = OC.provart.Include(t => t.provartdetalles).Where(a => a.articuloID == provArt.articuloID && a.proveedorID == provArt.proveedorID).SingleOrDefault();
                    if (provartToUpdate == null)
                    {
                        // Because this is thrown inside the loop, SaveChangesAsync is skipped, so
                        // changes made for earlier rows in this call are not saved by it.
                        throw new ApplicationException($"El acuerdo de compra artículo: {provArt.articuloID} - proveedor: {provArt.proveedorID} no existe en el sistema");
                    }
                    // The header keeps the open-ended range; its cost and active flag take this
                    // row's values, so when several rows share an agreement the last one wins. The
                    // cost refresh below copies the header's cost to the article's last cost.
                    provartToUpdate.vrcosto = provArt.vrcosto;
                    provartToUpdate.fechadesde = FechaDesdeSinVigencia;
                    provartToUpdate.fechahasta = FechaHastaSinVigencia;
                    provartToUpdate.activo = provArt.activo;
                    // The row's id must be a detail id of this header, as GetProvArt returns. If
                    // it matches none, only the header changes. The detail's active flag is never
                    // copied.
                    provartdetalle provartDetalle = provartToUpdate.provartdetalles.Where(t => t.id == provArt.id).SingleOrDefault();
                    if (provartDetalle != null)
                    {
                        provartDetalle.ciudadID = provArt.ciudadID;
                        provartDetalle.fechadesde = provArt.fechadesde;
                        provartDetalle.fechahasta = provArt.fechahasta;
                        provartDetalle.vrcosto = provArt.vrcosto;
                        provartDetalle.vrcostoflete = provArt.vrcostoflete;
                        provartDetalle.tarivafleteID = provArt.tarivafleteID ?? null;
                    }
                    // Runs for each row after the header's cost is set, so the refresh sees this
                    // row's cost.
                    purchaseOrderSupplierUtility.UpdateCurrentCostByPurchaseAgreement(provartToUpdate);
                }
                await OC.SaveChangesAsync();

                // The success key names only the first row's article and supplier, even when
                // several agreements were updated.
                AddRequestResponse(new RequestResponse($"{provArts.FirstOrDefault().articuloID}-{provArts.FirstOrDefault().proveedorID}", ResponseTypeMessage.Success, "Acuerdo de compra actualizado exitosamente"));
            }
            catch (Exception ex)
            {

                // As in InsertProvArt, the exception becomes an error response, here prefixed to
                // say the update failed.
                AddRequestResponse(new RequestResponse("", ResponseTypeMessage.Error, "Error al actualizar el acuerdo de compra: " + ex.Message));
            }

            return RequestResponses;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Bounds of the open-ended validity range that every header receives on insert and update.
        /// </summary>
        private DateTime FechaDesdeSinVigencia = new DateTime(1900, 1, 1);
        private DateTime FechaHastaSinVigencia = new DateTime(2999, 12, 31);
        private List<ProvArt> GetInternalProvart(int? id = null)

        {
            // A null id returns every agreement. With AsNoTracking the loaded entities are not
            // tracked by the context, so the mapped rows change nothing until they are sent back
            // through UpdateProvart.
            var provArts = OC.provart.AsNoTracking().Include(t => t.provartdetalles).Where(t => id == null || t.id == id).ToList();
            List<ProvArt> provArtsToGet = new List<ProvArt>();
            foreach (var provart in provArts)
            {
                foreach (var pruovartDetalle in provart.provartdetalles)
                {
                    // One row per detail: a header with three details yields three rows sharing
                    // article, supplier and reference. Freight cost and freight tariff are not
                    // copied into the row.
                    var provartToAdd = new ProvArt();

                    provartToAdd.id = pruovartDetalle.id;
                    provartToAdd.articuloID = provart.articuloID;
                    provartToAdd.proveedorID = provart.proveedorID;
                    provartToAdd.refprovee = provart.refprovee;
                    provartToAdd.activo = pruovartDetalle.activo;
                    provartToAdd.fechadesde = pruovartDetalle.fechadesde;
                    provartToAdd.fechahasta = pruovartDetalle.fechahasta;
                    provartToAdd.ciudadID = pruovartDetalle.ciudadID;
                    provartToAdd.vrcosto = pruovartDetalle.vrcosto;

                    provArtsToGet.Add(provartToAdd);
                }
            }
            return provArtsToGet;
        }


        #endregion
    }
}
