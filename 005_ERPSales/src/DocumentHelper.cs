/*
 * Copies a document described by a documentoDTO into a new SalesDocument, optionally for another
 * client, and can save it. The type and client are resolved first, and a missing record stops the
 * copy with an exception. Non-bonus lines are rebuilt from their article IDs and added only if
 * they get a positive price. Totals are then computed once and the notes are set.
 */
using Fennetix.Common.Data.Core.Repositories;
using Fennetix.Common.Settings;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.DTO;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;

namespace ERP.Sales
{
    public class DocumentHelper
    {
        IUnitOfWork UOW;
        IDocumentoRepository DocRepo;
        IRepository<tipodoc> TipodocRepo;
        IDeviceInfoService deviceInfo;

        public DocumentHelper(IUnitOfWork UOW, IDeviceInfoService deviceInfo)
        {
            this.UOW = UOW;
            this.deviceInfo = deviceInfo;
            DocRepo = UOW.GetRepository<documento>() as IDocumentoRepository;
            TipodocRepo = UOW.GetRepository<tipodoc>();

        }

        public async Task<SalesDocument> CopyDocument(documentoDTO docDTO, bool saveCopiedDocument = true, string otherCliente = null)
        {
            string strlogcopia = "Log de copia";

            var TipoDocumento = docDTO.tipo;
            // A non-null otherCliente replaces the source client, so the copy can be issued to
            // someone else; either ID must exist as a tercero below.
            var clientID = otherCliente ?? docDTO.clienteID;
            var claseDoc = docDTO.clasedoc;

            // si no encuentra el tipo de documento por el tipo, lo busca por la clase, ésto es para evitar problemas si el tipo de doc no existe al llegar a la aplicación
            var TipoDoc = UOW.GetRepository<tipodoc>().GetById(TipoDocumento) ?? UOW.GetRepository<tipodoc>().Get(t => t.clasedoc.Equals(claseDoc));
            // Reached only when no tipodoc has the source code and none shares its clasedoc.
            if (TipoDoc == null)
            {
                throw new Exception($"El tipo de documento '{TipoDocumento}' a copiar, no se encuentra en la base de datos. Tampoco se encontró un documento del mismo tipo.");
            }

            var DeviceName = ERP.Core.OSUtil.GetComputerName();
            // Uses the code of the type actually found, which differs from docDTO.tipo when the
            // class fallback matched; the device name comes from the OS, not deviceInfo.
            SalesDocument SalesDoc = new SalesDocument(UOW, TipoDoc.codigo, DeviceName);

            var Cliente = UOW.GetRepository<tercero>().Get(t => t.id.Equals(clientID));
            if (Cliente == null)
            {
                throw new Exception($"El cliente '{clientID}' del documento a copiar '{docDTO.tipo}-{docDTO.numero}', no se encuentra en la base de datos local");
            }

            SalesDoc.SetCliente(Cliente, false);

            var itartsForAdd = new List<itart>();
            var strlogArticleNotCopyByPriceZero = string.Empty;
            var NumArticlesWithoutPrice = 0;
            // Add Products
            foreach (var itDTO in docDTO.Itarts)
            {
                // Lines flagged esbonificado are skipped; a null flag counts as not bonus.
                if (!(itDTO.esbonificado ?? false))
                {
                    var agregarItArt = await SalesDoc.CreateItartX_EXPERIMENTAL_TEMPORAL(itDTO.articuloID, itDTO.cantidadpres);

                    // The presentation is set before the price check, so the price tested is the
                    // one after SetPresentacion ran.
                    SalesDoc.SetPresentacion(itDTO.presentacion, itDTO.factorpres, agregarItArt, false);

                    // Si el precio del artículo es mayor a cero, se agrega, sino no
                    if (agregarItArt.vrprecio > 0)
                    {
                        itartsForAdd.Add(agregarItArt);
                    }
                    else
                    {
                        strlogArticleNotCopyByPriceZero += "\r\n" + $" '{itDTO.articuloID} - {itDTO.nomarticulo}'.MOTIVO: No se encontró precio en la base de datos local";
                        NumArticlesWithoutPrice += 1;
                    }
                }
            }

            // Adding after the loop keeps rejected lines out entirely and adds each accepted one
            // once.
            foreach (var _itArt in itartsForAdd)
            {
                SalesDoc.AddItart(_itArt, true);
            }

            if (NumArticlesWithoutPrice > 0)
            {
                // For example, two priceless articles give "No se copiaron 2 artículos:" followed
                // by one line per article with its ID and name.
                strlogcopia += "\r\n" + $"No se copiaron {NumArticlesWithoutPrice} artículos:";
                if (!string.IsNullOrEmpty(strlogArticleNotCopyByPriceZero))
                {
                    strlogcopia += "\r\n" + strlogArticleNotCopyByPriceZero;
                }
            }

            SalesDoc.CalculoVerticalItart();

            // ASIGNACIÓN DE PROPIEDADES DEL DOCUMENTO
            string strObservacionCopia = $"documento copiado de ({docDTO.tipo}-{docDTO.numero})";
            // With an empty source note the copy's note is just the "copiado de" text; otherwise
            // that text goes on a new line under the original note.
            if (string.IsNullOrEmpty(docDTO.observac))
            {
                SalesDoc.Documento.observac = strObservacionCopia;
            }
            else
            {
                SalesDoc.Documento.observac = docDTO.observac + Environment.NewLine + strObservacionCopia;
            }

            SalesDoc.Documento.observac2 = docDTO.observac2;

            // When false the document is returned unsaved and the caller must save it.
            if (saveCopiedDocument)
            {
                await SalesDoc.SaveAsync(false);
            }

            return SalesDoc;
        }
    }
}
