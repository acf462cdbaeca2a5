/*
 * Maps a document's customer data into a Note and sends it to the service as a note, following the
 * same sequence as the invoice class. SendDocument(int) builds the Note with GetDocument and
 * passes it to SendDocument(Note, int). That method logs in when the model holds no token, posts
 * through NoteInsertion, and on a non-null response stores the returned document id, an in-process
 * state and a log row. The customer block is filled from the repository result as in
 * InvoiceTemp.GetDocument. A separate helper maps note concept codes to ConceptoNotaCredito
 * values.
 */
using ERP.Constants;
using ERP.Core;
using ERP.DAL;
using ERP.DAL.Repositories;
using ERP.EB.EBCommon;
using ERP.Entities;
using Fennetix.EDocuments.Entities.Client;
using Microsoft.EntityFrameworkCore;
using System;
using System.Threading.Tasks;

namespace ERP.EB.ObvifenIntegration
{
    public class NoteTemp : ObvifenBaseDocument
    {
        /// <summary>
        /// Sets the four inherited fields that GetDocument and SendDocument read; the base class
        /// leaves them unset.
        /// </summary>
        public NoteTemp(UnitOfWorkEF uow, ObviFenModel model,
                          ElectronicInvoicingConnection electroniConnection)
        {
            UoW = uow;
            docRep = uow.DocumentoRepo;
            Model = model;
            ElectroniConnection = electroniConnection;
        }


        /// <summary>
        /// Get a document EB Obvifen.
        /// </summary>
        /// <param name="documentID"></param>
        /// <returns></returns>
        public async Task<Note> GetDocument(int documentID)
        {
            // All customer fields below come from this single repository result.
            var r = await docRep.GetEletronicDocumentByIdResult(documentID);
            Note crediNote = new Note();
            crediNote.CustomerInformation = new CustomerInformation();
            crediNote.CustomerInformation.IdentificationType = r.TerceroClaseID.ClaseidToTipoidentificacion();
            crediNote.CustomerInformation.Identification = Convert.ToInt32(r.TerceroID1).ToString();
            if (crediNote.CustomerInformation.IdentificationType == Fennetix.EDocuments.Constants.IdentificationType.NIT)
                crediNote.CustomerInformation.Dv = Convert.ToInt32(r.TerceroID1DigVer);
            crediNote.CustomerInformation.IdentificationType = r.TerceroClaseID.ClaseidToTipoidentificacion();
            crediNote.CustomerInformation.Identification = Convert.ToInt32(r.TerceroID1).ToString();
            crediNote.CustomerInformation.Dv = Convert.ToInt32(r.TerceroID1DigVer);
            if (r.TerceroPerjuridic.EsperjuridicToTipoPersona() == "2")
            {
                // Null name parts become empty text, and Trim only strips the ends, so the inner
                // spaces stay.
                crediNote.CustomerInformation.RegistrationName = Convert.ToString(r.TerceroApellido1 + " " + r.TerceroApellido2 + " " + r.TerceroNombre1).Trim(' ');
            }
            else
            {
                crediNote.CustomerInformation.RegistrationName = Convert.ToString(r.TerceroNomComercial).Trim(' ');
            }
            crediNote.CustomerInformation.CountryCode = "107";
            crediNote.CustomerInformation.CountryName = "Colombia";
            crediNote.CustomerInformation.SubdivisionCode = r.TerceroCodDpto;
            crediNote.CustomerInformation.SubdivisionName = r.TerceroNomDpto;
            crediNote.CustomerInformation.CityCode = r.TerceroCodCiudad;
            crediNote.CustomerInformation.CityName = r.TerceroNomCiudad;
            crediNote.CustomerInformation.AddressLine = Convert.ToString(r.TerceroDireccion)?.Trim(' ');
            // Falls back to the mobile number only when TerceroTelefono is null; both null gives
            // "0", and non-digit text throws.
            crediNote.CustomerInformation.Telephone = Convert.ToInt64(r.TerceroTelefono == null ? r.TerceroMovil : r.TerceroTelefono).ToString();
            crediNote.CustomerInformation.Email = Convert.ToString(r.TerceroEmail)?.Trim(' ');
            crediNote.CustomerInformation.TaxLevelCodeListName = "";
            crediNote.CustomerInformation.AdditionalAccountID = (Fennetix.EDocuments.Constants.DianUbl.LegalOrganizationType)Convert.ToInt32(r.TerceroPerjuridic.EsperjuridicToTipoPersona());
            crediNote.CustomerInformation.CustomerCode = Convert.ToInt32(r.TerceroID1);
            throw new NotImplementedException("Se debe descomentarear y analizar.");
        }

        public async Task SendDocument(int documentID)
        {
            // The task is awaited right away, so the Note is fully built before the send starts.
            Task<Note> noteTask = GetDocument(documentID);
            Note note = await noteTask;

            await SendDocument(note, documentID);
        }

        public async Task SendDocument(Note crediNote, int documentID)
        {
            int SchemaID = 31; // Para ambiente de pruebas es 12 y producción 31 y 13

            string IDNumber = ElectroniConnection.NumberIdThird;

            // Logs in only when the model has no token yet, as in the invoice class.
            if (String.IsNullOrEmpty(Model.AuthorizationToken))
            {
                await Model.LoginAndSetAutorization(ElectroniConnection.UserName, ElectroniConnection.Password);
            }

            // Notes share InvoiceInsertionResponse with invoices; only its DocumentId is read
            // below.
            InvoiceInsertionResponse invoiceResponse = await Model.NoteInsertion(crediNote, SchemaID, IDNumber, 91);
            // A null response leaves the local document and its log unchanged.
            if (invoiceResponse != null)
            {
                // {0} is the local id, {1} the service Guid and {2} the state; the statement runs
                // right away, before the log row below is saved.
                await this.UoW.DC.Database.ExecuteSqlRawAsync(
                    "UPDATE dbo.documento SET ebdocumentid={1}, estadofe={2} WHERE id={0}",
                    documentID, invoiceResponse.DocumentId, EstadoDocumentoFE.EnProceso);

                itestadofe log_DocEB = new itestadofe()
                {
                    documentID = documentID,
                    fechahora = UoW.DC.GetDateTime(),
                    estadofe = (short)EstadoDocumentoFE.EnProceso
                };

                UoW.ItEstadoFE.Add(log_DocEB);

                // Saves the itestadofe row added just above; the UPDATE was already sent on its
                // own.
                await UoW.BulkSaveChangesAsync(false);
            }
        }

        /// <summary>
        /// Input and output codes differ for two cases: 1→1, 2→3, 3→4 and 6→6; any other input,
        /// such as 4 or 5, throws ArgumentException whose message ends with the base class suffix.
        /// The result is a boxed int.
        /// </summary>
        public object ConceptoNotaToConcepto(int nota)
        {
            switch (nota)
            {
                case 1:
                    return ConceptoNotaCredito.DEVOLUCION_BIENES;
                case 2:
                    return ConceptoNotaCredito.REBAJA_EN_PRECIO;
                case 3:
                    return ConceptoNotaCredito.DESCUENTO_COMERCIAL;
                case 6:
                    return ConceptoNotaCredito.OTROS;
                default:
                    throw new ArgumentException($"La clase  '{nota}' {MSG_NO_TIENE_EQUIVALENTE} ", nameof(nota));
            }
        }
    }

    /// <summary>
    /// These values are what ConceptoNotaToConcepto returns, so the codes that callers pass in are
    /// not the same as the ones stored here.
    /// </summary>
    public class ConceptoNotaCredito
    {
        /// <summary>
        /// Id: 1 - Devolución de bienes
        /// </summary>
        public const int DEVOLUCION_BIENES = 1;
        /// <summary>
        /// Id: 3 - Rebaja en Precio
        /// </summary>
        public const int REBAJA_EN_PRECIO = 3;
        /// <summary>
        /// Id: 4 - Descuento Comercial
        /// </summary>
        public const int DESCUENTO_COMERCIAL = 4;
        /// <summary>
        /// Id: 6 - Otros
        /// </summary>
        public const int OTROS = 6;
    }
}
