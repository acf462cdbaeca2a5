using System.Runtime.CompilerServices;
using ERP.Constants;
using ERP.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.EDocuments.Constants;
using Microsoft.EntityFrameworkCore;
using Pritetra.WelneDor;
using Pritetra.WelneDor.ViewModels;

namespace ERP.Services.Electronic
{
    /// <summary>
    /// The sender of ERP.Core's ElectronicDocumentIssuanceTask (DocumentServices.IssueElectronicDocument, for the
    /// electronic invoices uploaded through ProcessMobileDocumentV2), registered when ERP.Services.Base is loaded.
    /// The pending documents are the electronic invoices (sales and POS invoices of an electronic document type,
    /// the classes the mobile upload issues) that are still not sent: DocSaveManager saves every new electronic
    /// document in estadofe NotSent. Each is sent the way 021's DocumentManagerElectronicBillingViewModel sends a
    /// selected row with "send": unposted documents are skipped, and the client of the company's e-invoicing
    /// connection (built by that view model) sends it and writes the provider's answer onto the document. A send
    /// whose answer was written (estadofe no longer NotSent) is recorded as an enviodocumento row of the document.
    /// </summary>
    internal static class ElectronicDocumentIssuer
    {
        [ModuleInitializer]
        internal static void Register()
        {
            ElectronicDocumentIssuanceTask.Issuer ??= IssuePendingAsync;
        }

        /// <summary>
        /// Sends the pending electronic invoices. estado is Error when a send failed, was not answered or was
        /// refused (response error, rejected by the fiscal authority); resultado has one line per document.
        /// </summary>
        internal static async Task<ElectronicIssuanceResult> IssuePendingAsync(UnitOfWorkEF uow)
        {
            var clases = new[] { ClasesComprobante.FacturaDeVenta.Codigo, ClasesComprobante.FacturaPOS.Codigo };
            var pendientes = await uow.DC.documento.AsNoTracking()
                .Where(d => d.estadofe == (short)EDocumentStatus.NotSent && d.tipodoc.eselectronica == true && clases.Contains(d.tipodoc.clasedoc))
                .Select(d => new { d.id, d.tipo, d.numero, d.fecha, d.imputado, d.tipodoc.clasedoc }).ToListAsync();
            if (pendientes.Count == 0)
                return new ElectronicIssuanceResult { estado = (int)EstadoEnvioDocumento.Enviado, resultado = "No hay documentos electrónicos pendientes de envío." };

            var vm = new DocumentManagerElectronicBillingViewModel(uow, (_, _) => { }, ElectronicModule.ElectronicInvoice);
            if (vm.ElectroniConnection == null)
                return new ElectronicIssuanceResult { estado = (int)EstadoEnvioDocumento.Error, resultado = "La empresa no tiene una conexión de facturación electrónica (empresa.conexfactuelectro)." };

            var error = false;
            var lineas = new List<string>();
            foreach (var d in pendientes)
            {
                string mensaje;
                try
                {
                    if (d.imputado != true)
                    {
                        lineas.Add($"{d.tipo}-{d.numero}: No contabilizado");
                        continue;
                    }
                    var rechazado = false;
                    switch (vm.ElectroniConnection.TypePT)
                    {
                        case TipoProveedorPT.EDOCUMENTS:
                            var sent = await vm.EDocumentInvoiceWsClient.SendDocumentTmp(d.id);
                            LogTran.RegistrarEmisionFacturaElectronica(uow, new documento { id = d.id, tipo = d.tipo, numero = d.numero, fecha = d.fecha }, sent.Cufe ?? "");
                            mensaje = sent.EDocumentStatus.GetDescription();
                            rechazado = sent.EDocumentStatus is EDocumentStatus.ResponseError or EDocumentStatus.DocumentRejectedByFiscalAuthority;
                            break;
                        case TipoProveedorPT.OBVIFEN when d.clasedoc == ClasesComprobante.FacturaDeVenta.Codigo:
                            await vm.CenetEBManagerInvoice.SendDocument(d.id);
                            mensaje = "Enviado";
                            break;
                        case TipoProveedorPT.OBLELOR when d.clasedoc == ClasesComprobante.FacturaDeVenta.Codigo:
                            mensaje = await vm.OblelorEBManagerInvoice.SendDocument(d.id);
                            break;
                        default:
                            throw new InvalidOperationException($"El proveedor {vm.ElectroniConnection.TypePT} no emite documentos de la clase {d.clasedoc}.");
                    }
                    if (await uow.DC.documento.AsNoTracking().AnyAsync(x => x.id == d.id && x.estadofe == (short)EDocumentStatus.NotSent))
                        throw new InvalidOperationException("El proveedor no respondió el envío.");
                    uow.DC.enviodocumento.Add(new enviodocumento { documentID = d.id });
                    await uow.SaveAsync();
                    error |= rechazado;
                }
                catch (Exception ex)
                {
                    error = true;
                    mensaje = "Error: " + ex.Message;
                }
                lineas.Add($"{d.tipo}-{d.numero}: {mensaje}");
            }
            return new ElectronicIssuanceResult { estado = (int)(error ? EstadoEnvioDocumento.Error : EstadoEnvioDocumento.Enviado), resultado = string.Join(Environment.NewLine, lineas) };
        }
    }
}
