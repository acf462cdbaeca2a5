/*
 * Creates or extends sales order documents inside one database transaction, and pushes per-line
 * status updates to an external webhook endpoint. Create takes a lock and looks up the document by
 * type and zero-padded number. It then either builds a new header (customer upsert, city, seller,
 * cost center, price list) or checks the new lines against the existing document; both paths add
 * lines through the object from SalesDocumentFactory, set line status, recalculate, save and
 * commit. GetProductStatus and GetSalesOrderLineById read single lines projected by AutoMapper,
 * and the webhook method builds on the latter. One UnitOfWorkEF serves every method and is
 * disposed with the service.
 */
using AutoMapper;
using ERP.Constants;
using ERP.Core;
using ERP.Core.DatosExtra;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.DTO;
using ERP.Entities.DTO.Article;
using ERP.Entities.DTO.Requests;
using ERP.Entities.DTO.Response;
using ERP.Entities.DTO.Results;
using ERP.Entities.Integration;
using ERP.Sales;
using Pritetra.WelneDor;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using documento = ERP.Entities.documento;
using EstadoDocumento = ERP.Constants.EstadoDocumento;

namespace ERP.Services.Base
{
    /// <summary>
    /// Every query, save and transaction in this class goes through the single UnitOfWorkEF passed
    /// to the constructor, and Dispose releases it, so the instance is not usable after disposal.
    /// </summary>
    public class NewSalesOrderService : IDisposable
    {
        private readonly UnitOfWorkEF _unitOfWorkEF;
        private readonly IServiceProvider _serviceProvider;
        private readonly IMapper _mapper;
        /// <summary>
        /// Built from the same unit of work in the constructor; its values give the webhook base
        /// URL, login endpoint, credentials and notification endpoint.
        /// </summary>
        private readonly ERP.Core.SpecialCompanySettings _parametrosEspeciales;
        /// <summary>
        /// Sent twice: as ProgramId in the login body and as the ProgramId header on every
        /// notification request.
        /// </summary>
        private readonly string _loyaltyProgramId = "79";

        public NewSalesOrderService(UnitOfWorkEF unitOfWorkEF, IServiceProvider serviceProvider, IMapper mapper)
        {
            _unitOfWorkEF = unitOfWorkEF;
            _serviceProvider = serviceProvider;
            _mapper = mapper;
            _parametrosEspeciales = new ERP.Core.SpecialCompanySettings(unitOfWorkEF);
        }

        /// <summary>
        /// ProjectTo builds the DTO inside the query, so only mapped columns are read. The result
        /// is null when no document has the id, and SingleOrDefaultAsync throws if more than one
        /// matches.
        /// </summary>
        public Task<SalesHeaderDto> GetById(int id)
        {
            return _mapper
                .ProjectTo<SalesHeaderDto>(
                    _unitOfWorkEF.DocumentoRepo
                        .GetQuery(d => d.id == id))
                .SingleOrDefaultAsync();
        }

        /// <summary>
        /// Three lookups run in turn: the document by numero, the line by document id and orden,
        /// and the status row by the line's status id. A miss at any step returns null instead of a
        /// partial result.
        /// </summary>
        public async Task<SalesOrderLineStatusResult> GetProductStatus(string number, int position)
        {
            // Matches on numero alone, without tipo, so two documents sharing a number make
            // SingleOrDefaultAsync throw.
            var document = await _unitOfWorkEF.DocumentoRepo
               .GetQuery(d => d.numero == number)
               .SingleOrDefaultAsync();

            if (document is null)
            {
                return null;
            };

            var lineQuery = _unitOfWorkEF.ItartRepo
              .GetQuery(p => p.documentID == document.id && p.orden == position);

            var product = await _mapper.ProjectTo<SalesProductLineDto>(lineQuery)
              .SingleOrDefaultAsync();

            if (product is null)
            {
                return null;
            }

            var status = await _unitOfWorkEF.EstadoFludocRepo
              .GetQuery(d => d.id == product.Status)
              .SingleOrDefaultAsync();

            if (status is null)
            {
                return null;
            }

            // SalesOrderNumber prefers the external number when it is set. For example, numexterno
            // "" and numero "0000001234" give "0000001234". SalesHeaderId always carries the
            // internal numero, and a missing StatusDate becomes default(DateTime).
            return new SalesOrderLineStatusResult
            {
                Id = product.Id,
                Position = product.Position,
                SalesOrderNumber = string.IsNullOrEmpty(document.numexterno) ? document.numero : document.numexterno,
                ProductVariantId = product.ProductVariantId,
                SalesHeaderId = document.numero,
                Status = product.Status,
                StatusName = status.nombre,
                StatusDate = product.StatusDate ?? new DateTime(),
                ExtraData = product.ExtraData,
            };
        }

        /// <summary>
        /// On success this returns 200 with Data set to the document id. Any validation failure
        /// returns 400 with Message or Errors, and nothing is committed. A document with the same
        /// SalesType and padded SalesNumber sends the call down the update path, which only adds
        /// lines; otherwise a new header is built.
        /// </summary>
        public async Task<ServiceResponse<int>> Create(SalesHeaderDto salesHeaderDto)
        {
            var responseService = new ServiceResponse<int>();

            // *********** Creating transaction of the instance of DataContext *************************** //
            using var transaction = await _unitOfWorkEF.DC.Database.BeginTransactionAsync(System.Data.IsolationLevel.ReadCommitted);

            // ********* Bloqueo de tabla para evitar concurrencia ********* //
            var lockTrxCrm = await _unitOfWorkEF.DC.GetLockIndicatorAsync(true);

            // When the lock is refused, this returns 400 before the try block. The using-declared
            // transaction is then disposed at method exit without a commit.
            if (!lockTrxCrm)
            {
                responseService.StatusCode = 400;
                responseService.Success = false;
                responseService.Message = "No se pudo obtener un bloqueo exclusivo para realizar el procesamiento del documento";

                return responseService;
            }

            try
            {
                // Padding makes numbers match the stored format: "1234" becomes "0000001234", and
                // values of ten or more characters are unchanged. A null SalesNumber throws here,
                // and the catch turns that into a 400 with rollback.
                salesHeaderDto.SalesNumber = salesHeaderDto.SalesNumber.PadLeft(10, '0');

                var newOrUpdateSalesOrder = await _unitOfWorkEF.DocumentoRepo.GetAsync(s => s.tipo == salesHeaderDto.SalesType && s.numero == salesHeaderDto.SalesNumber);
                // isUpdated drives the rest of the method. When it is true, only lines and the
                // document status change. Header fields, data area, seller, cost center and
                // payments are set only for new documents.
                var isUpdated = newOrUpdateSalesOrder is not null;

                // Cancelling works only on creation, where the order is stored as Anulado further
                // down; an existing order can't be cancelled through this call.
                if (isUpdated && salesHeaderDto.IsCanceled)
                {
                    var message = "No está permitido cancelar un pedido en curso por este medio";

                    responseService.StatusCode = 400;
                    responseService.Success = false;
                    responseService.Message = message;
                    return responseService;
                }
                
                if (newOrUpdateSalesOrder is null)
                {
                    newOrUpdateSalesOrder = _mapper.Map<documento>(salesHeaderDto);
                    // The document type mapped from the DTO must exist; otherwise the call stops
                    // with a 400 that names the type code.
                    var tipoDoc = await _unitOfWorkEF.TipoDocRepo.GetByIdAsync(newOrUpdateSalesOrder.tipo);

                    if (tipoDoc is null)
                    {
                        responseService.StatusCode = 400;
                        responseService.Success = false;
                        responseService.Message = $"No existe el tipo de comprobante: {newOrUpdateSalesOrder.tipo}";
                        return responseService;
                    }

                    // The cost center is optional. A null, empty or whitespace-only code skips the
                    // lookup, while a code with no matching row fails with 400.
                    if (!string.IsNullOrEmpty(salesHeaderDto.CentralCostCode?.Trim()))
                    {
                        var ccostoDoc = await _unitOfWorkEF.CCostoRepo.GetAsync(x => x.codigo == salesHeaderDto.CentralCostCode.Trim());

                        if (ccostoDoc is null)
                        {
                            responseService.StatusCode = 400;
                            responseService.Success = false;
                            responseService.Message = $"No existe el centro de costos asociado al código: {salesHeaderDto.CentralCostCode.Trim()}";
                            return responseService;
                        }

                        newOrUpdateSalesOrder.ccosto = ccostoDoc;
                        newOrUpdateSalesOrder.ccostoID = ccostoDoc.codigo;
                    }

                    // Recuperacion del DatosExtra desde el primer producto
                    var extraData = salesHeaderDto.ProductLines?.FirstOrDefault()?.ExtraData;
                    // ExtraData on the first product line is read as a JSON array. Null ExtraData
                    // parses "[]" into an empty list, and a parse error is swallowed, leaving
                    // null. In both cases pellarelDatosExtra is null and every customer field
                    // below falls back to its default text.
                    List<ItartPedidoVentaCyrivikDatosExtra> datosExtra = null;
                    try
                    {
                        datosExtra = JsonSerializer.Deserialize<List<ItartPedidoVentaCyrivikDatosExtra>>(extraData ?? "[]");
                    }
                    catch (Exception) { }

                    var pellarelDatosExtra = datosExtra?.FirstOrDefault();

                    var ciudadID = string.Empty;
                    var telefonoCliente = string.Empty;
                    // Phones are joined with a comma. Telefono1 "111" plus Telefono2 "222" give
                    // "111,222", Telefono2 alone gives "222", and neither gives an empty string,
                    // later stored as "Sin telefono".
                    if (!string.IsNullOrEmpty(pellarelDatosExtra?.Telefono1))
                    {
                        telefonoCliente += pellarelDatosExtra?.Telefono1;
                    }
                    if (!string.IsNullOrEmpty(pellarelDatosExtra?.Telefono2))
                    {
                        if (string.IsNullOrEmpty(telefonoCliente))
                        {
                            telefonoCliente += pellarelDatosExtra?.Telefono2;
                        }
                        else
                        {
                            telefonoCliente += "," + pellarelDatosExtra?.Telefono2;
                        }
                    }

                    // Eliminacion del código de area del codigo de ciudad
                    if (!string.IsNullOrEmpty(pellarelDatosExtra?.CodCiudad) && pellarelDatosExtra.CodCiudad.StartsWith("57"))
                    {
                        // Only the deserialized object changes. For example, CodCiudad "57123"
                        // becomes "123" before the city lookup.
                        pellarelDatosExtra.CodCiudad = pellarelDatosExtra.CodCiudad.Substring(2);
                    }

                    // Busqueda de Ciudad
                    ciudad? ciudad = _unitOfWorkEF.CiudadRepo.GetById(pellarelDatosExtra?.CodCiudad ?? "0");
                    // The city is resolved in order: by code ("0" when there is no extra data),
                    // then by a name match that ignores case, then the city of the empresa with id
                    // 0. ciudadID ends up null if that empresa doesn't exist.
                    if (ciudad is null)
                    {

                        if (!string.IsNullOrEmpty(pellarelDatosExtra?.Ciudad))
                        {
                            // ToLower is applied on both sides inside the query, so "BOGOTA" and
                            // "Bogota" match the same row.
                            ciudad = await _unitOfWorkEF.CiudadRepo.GetQuery(x => x.nombre.ToLower() == pellarelDatosExtra.Ciudad.ToLower()).FirstOrDefaultAsync();

                            if (ciudad is null)
                            {
                                empresa? empresa = await _unitOfWorkEF.EmpresaRepo.GetByIdAsync(0);
                                ciudadID = empresa?.ciudadID;
                            }
                            else
                            {
                                ciudadID = ciudad.codigo;
                            }
                        }
                        else
                        {
                            empresa? empresa = await _unitOfWorkEF.EmpresaRepo.GetByIdAsync(0);
                            ciudadID = empresa?.ciudadID;
                        }
                    }
                    else
                    {
                        ciudadID = ciudad.codigo;
                    }

                    // Customer upsert by CustomerId. A missing customer is created with fixed
                    // defaults (class C, 30-day term, price list 002, regimen S). An existing one
                    // has its address, phones, email, city and name overwritten on each new order.
                    // Both saves happen inside the open transaction, so a later failure in Create
                    // rolls them back too.
                    var clientestercero = await _unitOfWorkEF.TerceroRepo.GetByIdAsync(salesHeaderDto.CustomerId);

                    if (clientestercero is null)
                    {
                        var cliente = new Cliente();
                        cliente.id = salesHeaderDto.CustomerId;
                        cliente.nombre1 = salesHeaderDto.CustomerName;
                        cliente.direccion = string.IsNullOrEmpty(pellarelDatosExtra?.Direccion) ? "Sin dirección" : pellarelDatosExtra?.Direccion;
                        cliente.telefonos = string.IsNullOrEmpty(telefonoCliente) ? "Sin telefono" : telefonoCliente;
                        cliente.email = string.IsNullOrEmpty(pellarelDatosExtra?.Email) ? "sincorreo@cyrivik.com" : pellarelDatosExtra?.Email;
                        cliente.claseid = "C";
                        cliente.plazo = 30;
                        cliente.cupo = 10000000000;
                        cliente.cuponfactura = 0;
                        cliente.listprecioID = "002";
                        cliente.ciudadID = ciudadID;
                        // ThirdCRUDHelper returns the created tercero. regimen is set on it
                        // afterwards and written through a separate Update and save.
                        clientestercero = await new ThirdCRUDHelper(_unitOfWorkEF.DC) { BatchMode = false }.CreateCustomer(cliente);
                        clientestercero.regimen = "S";
                        _unitOfWorkEF.TerceroRepo.Update(clientestercero);
                        await _unitOfWorkEF.SaveAsync();
                    }
                    else
                    {
                        clientestercero.direccion = string.IsNullOrEmpty(pellarelDatosExtra?.Direccion) ? "Sin dirección" : pellarelDatosExtra?.Direccion;
                        clientestercero.telefono = string.IsNullOrEmpty(telefonoCliente) ? "Sin telefono" : telefonoCliente;
                        clientestercero.email = string.IsNullOrEmpty(pellarelDatosExtra?.Email) ? "sincorreo@cyrivik.com" : pellarelDatosExtra?.Email;
                        clientestercero.ciudadID = ciudadID;

                        clientestercero.regimen = "S";
                        clientestercero.id = salesHeaderDto.CustomerId;
                        clientestercero.nombre = salesHeaderDto.CustomerName;
                        _unitOfWorkEF.TerceroRepo.Update(clientestercero);
                        await _unitOfWorkEF.SaveAsync();
                    }

                    // Attaches the customer entity itself, so the document refers to the row just
                    // created or updated.
                    newOrUpdateSalesOrder.tercero = clientestercero;

                    // The seller must exist. A missing seller makes vendedorTercero.id throw, and
                    // the catch turns that into a 400 with rollback.
                    var vendedorTercero = await _unitOfWorkEF.TerceroRepo.GetByIdAsync(salesHeaderDto.SalesPersonId);

                    newOrUpdateSalesOrder.vendedor = vendedorTercero;
                    newOrUpdateSalesOrder.vendedorID = vendedorTercero.id;

                    // The message is preset here, so the later "Proceso exitoso" default doesn't
                    // replace it in the response.
                    if (salesHeaderDto.IsCanceled)
                    {
                        newOrUpdateSalesOrder.estado = (short)EstadoDocumento.Anulado;
                        responseService.Message = "Pedido cancelado con éxito";
                    }
                }
                else
                {
                    // The update path checks every requested line before anything changes and
                    // collects all errors instead of stopping at the first. Any error returns 400
                    // with the full Errors list.
                    foreach (var productDto in salesHeaderDto.ProductLines)
                    {
                        var product = await _unitOfWorkEF.ArticuloRepo.GetAsync(pv => pv.codigo == productDto.ProductVariantId);

                        if (product is null)
                        {
                            responseService.Errors.Add($"No existe el producto con id: {productDto.ProductVariantId}");
                            continue;
                        }

                        if (productDto.Position <= 0)
                        {
                            responseService.Errors.Add($"El producto: {product.detalle}, no debe tener una posición inferior o igual a 0");
                            continue;
                        }

                        if (productDto.UomQty <= 0)
                        {
                            responseService.Errors.Add($"El producto: {product.detalle}, no debe tener una cantidad inferior o igual a 0");
                            continue;
                        }


                        // The position must be free in the existing document. If lines sit at
                        // orden 1 and 2, a new line at Position 2 is rejected and one at Position
                        // 3 passes.
                        var itartExists = await _unitOfWorkEF.ItartRepo.GetAsync(p => p.documentID == newOrUpdateSalesOrder.id && p.orden == productDto.Position);
                        if (itartExists is not null)
                        {
                            responseService.Errors.Add($"No se puede agregar el producto: {product.detalle} porque ya existe otro producto en la posición {productDto.Position}");
                        }
                    }

                    if (responseService.Errors.Any())
                    {
                        responseService.Message = "No ha sido posible actualizar el pedido";
                        responseService.StatusCode = 400;
                        responseService.Success = false;

                        return responseService;
                    }
                }

                // Price list "002" is loaded once and reused for the header and for every line
                // that lacks a price list. Its absence fails the call only when a default is
                // actually needed.
                var defaultListprecio = _unitOfWorkEF.ListPrecioRepo.GetById("002");

                if (string.IsNullOrEmpty(newOrUpdateSalesOrder.listprecioID))
                {
                    if (defaultListprecio is null)
                    {
                        responseService.Message = "No encontramos una lista de precios por defecto para el código: 002";
                        responseService.StatusCode = 400;
                        responseService.Success = false;

                        return responseService;
                    }

                    newOrUpdateSalesOrder.listprecio = defaultListprecio;
                    newOrUpdateSalesOrder.listprecioID = defaultListprecio.codigo;
                }

                var presentations = _unitOfWorkEF.PresentacionRepo.GetQuery().ToList();

                if (!isUpdated)
                {
                    // The data area is looked up by DataAreaCode and set only on new documents;
                    // update calls keep the stored one.
                    var areaDatos = _unitOfWorkEF.AreaDatosRepo.Get(a => a.codigo == salesHeaderDto.DataAreaCode);

                    newOrUpdateSalesOrder.areadatos = areaDatos;
                    newOrUpdateSalesOrder.areadatosID = areaDatos.id;
                }

                //Se crea una instancia de documento
                var salesOrder = SalesDocumentFactory.Create(newOrUpdateSalesOrder, _unitOfWorkEF, () => _serviceProvider.GetRequiredService<UnitOfWorkEF>(), false);

                // Seller and cost center go through the document object only for new orders;
                // updates keep the header values already stored.
                if (!isUpdated)
                {
                    salesOrder.SetVendedor(salesHeaderDto.SalesPersonId);
                    salesOrder.SetCcosto(salesHeaderDto.CentralCostCode?.Trim());
                }

                // Holds the lines added in this call. On update, the first one's estado becomes
                // the document status.
                var itartCreated = new List<ERP.Entities.itart>();

                // Each line goes through the same steps. A quantity of zero or less returns at
                // once, unlike the collecting check on the update path. A missing article adds an
                // error and moves on. Every other line is added, recalculated and moved to
                // Confirmado.
                foreach (var productDto in salesHeaderDto.ProductLines)
                {
                    if (productDto.UomQty <= 0)
                    {
                        responseService.Message = $"El producto con código: {productDto.ProductVariantId}, no debe tener una cantidad inferior o igual a 0";
                        responseService.StatusCode = 400;
                        responseService.Success = false;

                        return responseService;
                    }

                    var product = await _unitOfWorkEF.ArticuloRepo.GetAsync(pv => pv.codigo == productDto.ProductVariantId);

                    if (product is null)
                    {
                        responseService.Errors.Add($"No existe el producto con id: {productDto.ProductVariantId}");
                        continue;
                    }

                    // The warehouse is looked up by WarehouseId, and the presentation name is
                    // copied from the article.
                    var warehouseTo = _unitOfWorkEF.BodegaRepo.GetById(productDto.WarehouseId);
                    var itartDoc = _mapper.Map<itart>(productDto);
                    itartDoc.bodega = warehouseTo;
                    itartDoc.presentacion = product.nombrepres;

                    if (string.IsNullOrEmpty(itartDoc.listprecioID))
                    {
                        if (defaultListprecio is null)
                        {
                            responseService.Message = "No encontramos una lista de precios por defecto para el código: 002";
                            responseService.StatusCode = 400;
                            responseService.Success = false;

                            return responseService;
                        }

                        // A zero factorpres becomes 1, but only for lines that receive the default
                        // price list.
                        if (itartDoc.factorpres == 0)
                        {
                            itartDoc.factorpres = 1;
                        }

                        itartDoc.listprecio = defaultListprecio;
                        itartDoc.listprecioID = defaultListprecio.codigo;
                    }

                    // The warehouse is set before AddItart, and CalculoHorzItart runs after it, so
                    // the line's own totals are computed once it belongs to the document.
                    salesOrder.SetBodegaItem(itartDoc, itartDoc.bodegaID);

                    salesOrder.AddItart(itartDoc);
                    salesOrder.CalculoHorzItart(itartDoc);

                    // The line status is set to Confirmado for the connection's current user
                    // before the document is saved.
                    await WorkFlowHelper.ChangeStatusItart(
                            this._unitOfWorkEF.DC,
                            newOrUpdateSalesOrder,
                            itartDoc,
                            EstadoDocumento.Confirmado,
                            _unitOfWorkEF.DC.CurrentUser);

                    itartCreated.Add(itartDoc);
                }

                // A missing article aborts after the loop. The lines already added are dropped,
                // because nothing has been saved or committed.
                if (responseService.Errors.Any())
                {
                    responseService.Message = "No ha sido posible procesar el pedido";
                    responseService.StatusCode = 400;
                    responseService.Success = false;

                    return responseService;
                }

                // On update, the document takes the estado the first new line holds after
                // ChangeStatusItart.
                if (isUpdated && itartCreated.Count > 0)
                {
                    WorkFlowHelper.ChangeStatusDocument(_unitOfWorkEF.DC, salesOrder.Documento, (EstadoDocumento)itartCreated.First().estado, this._unitOfWorkEF.DC.CurrentUser);
                }

                if (!isUpdated)
                {
                    // Payment lines are mapped and added only for new orders; updates leave
                    // existing payments untouched.
                    foreach (var paymentLine in salesHeaderDto.PaymentLines)
                    {
                        var itfpago = _mapper.Map<itfpago>(paymentLine);
                        salesOrder.AddItfpago(itfpago);
                    }
                }

                // Vertical totals run once after all lines and payments have been added, so the
                // header sums include everything from this call.
                salesOrder.CalculoVerticalItart();

                // The save manager wraps the same unit of work and document entity. A false result
                // from SaveDocumentAsync returns 400 without a commit.
                var saveManager = new DocSaveManager(_unitOfWorkEF, newOrUpdateSalesOrder);

                if (!await salesOrder.SaveDocumentAsync(saveManager))
                {
                    var message = "No ha sido posible grabar el pedido";

                    responseService.StatusCode = 400;
                    responseService.Success = false;
                    responseService.Message = message;
                    return responseService;
                }

                // The id is read after saving, so a new document already has its generated key
                // here.
                int consecutivoDocumento = newOrUpdateSalesOrder.id;

                // ********* Se confirman los cambios en la base datos ********* //
                if (string.IsNullOrEmpty(responseService.Message))
                {
                    responseService.Message = "Proceso exitoso";
                }

                // This is the only commit. Every earlier return or exception leaves the customer
                // upsert, lines and document uncommitted.
                await transaction.CommitAsync();

                responseService.StatusCode = 200;
                responseService.Success = true;
                responseService.Data = consecutivoDocumento;

                return responseService;
            }
            catch (Exception ex)
            {
                // The inner exception message is preferred, so a database error wrapped by Entity
                // Framework reports the provider's message to the caller.
                var mensaje = ex.InnerException?.Message ?? ex.Message;
                await transaction.RollbackAsync();
                responseService.StatusCode = 400;
                responseService.Success = false;
                responseService.Message = mensaje;

                return responseService;
            }
        }

        /// <summary>
        /// The method logs in once and collects status records for the given line ids, then sends
        /// them with PUT in batches of 200. It returns the last notification response, or null when
        /// no line qualifies and nothing is sent. Login failures throw InvalidOperationException,
        /// and every exception reaches the caller.
        /// </summary>
        public async Task<HttpResponseMessage> TriggerSalesProductUpdatedWebhook(WebhookEventGroup webhookGroup)
        {
            var apiBase = _parametrosEspeciales.URLBaseWebHookRaldeRel.Value;
            var endpoint = _parametrosEspeciales.EndPointAutenticacionServicioWebHookRaldeRel.Value;
            var webhook = new WebhookConfiguration
            {
                TableType = (int)TablaIntegrarion.PedidoLinea,
            };
            // The login body is built by string interpolation with the credential values inserted
            // as they are, plus the fixed program id.
            var data = @$"
                      {{
                         ""UserName"": ""{_parametrosEspeciales.UsuarioAutenticacionWebHookRaldeRel.Value}"",
                         ""Password"": ""{_parametrosEspeciales.ContrasenaAutenticacionWebHookRaldeRel.Value}"",
                         ""ProgramId"": ""{_loyaltyProgramId}""
                      }}
                ";

            // The notification endpoint is resolved against apiBase, which is set as BaseAddress
            // on each notification client.
            webhook.WebhookUrl = _parametrosEspeciales.EndPointNotificacionEstadoProductosProductoServicioWebHook.Value;
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    client.BaseAddress = new Uri(apiBase);

                    var content = new StringContent(data, Encoding.UTF8, "application/json");
                    string? accessToken = null;
                    string? sessionId = null;
                    var loginResponse = await client.PostAsync(endpoint, content);
                    HttpResponseMessage? lastNotifyResponse = null;

                    // A failed login leaves accessToken null, which throws just below. A
                    // successful body must have the shape
                    // {"data":{"accessToken":...,"sessionId":...}}, and a missing property makes
                    // GetProperty throw.
                    if (loginResponse.IsSuccessStatusCode)
                    {
                        var result = await loginResponse.Content.ReadAsStringAsync();

                        if (!string.IsNullOrEmpty(result))
                        {
                            using JsonDocument doc = JsonDocument.Parse(result);
                            JsonElement root = doc.RootElement;
                            JsonElement dataElement = root.GetProperty("data");
                            accessToken = dataElement.GetProperty("accessToken").GetString(); ;
                            sessionId = dataElement.GetProperty("sessionId").GetString();
                        }
                    }

                    if (string.IsNullOrEmpty(accessToken))
                    {
                        throw new InvalidOperationException($"No se pudo obtener el accessToken para la API Base: {apiBase}");
                    }

                    if (string.IsNullOrEmpty(sessionId))
                    {
                        throw new InvalidOperationException($"No se pudo obtener un sessionId válido para la API Base: {apiBase}");
                    }

                    List<SalesOrderLineStatusResult> salesOrderLineStatus = new List<SalesOrderLineStatusResult>();

                    // A line is skipped when the line or its header is missing. It is also left
                    // out when its article is missing or its ExtraData is empty.
                    foreach (var id in webhookGroup.SalesOrderLineIds)
                    {
                        var salesOrderLineDto = await GetSalesOrderLineById(id);

                        if (salesOrderLineDto is null)
                        {
                            continue;
                        }

                        var salesOrder = await _unitOfWorkEF.DocumentoRepo.GetQuery(d => d.id == salesOrderLineDto.SalesHeaderId).SingleOrDefaultAsync();

                        if (salesOrder is null)
                        {
                            continue;
                        }

                        var product = await _unitOfWorkEF.ArticuloRepo.GetQuery(d => d.codigo == salesOrderLineDto.ProductVariantId).SingleOrDefaultAsync();

                        if (product is not null && !string.IsNullOrEmpty(salesOrderLineDto.ExtraData))
                        {
                            var productStatus = salesOrderLineDto.Status;
                            // Bono-valor articles in PendientePedidoCasaCentral are reported as
                            // ProgramacionPedido. The stored status is not changed.
                            if (product.esbonovalor && productStatus == (short)EstadoDocumento.PendientePedidoCasaCentral)
                            {
                                productStatus = (short)EstadoDocumento.ProgramacionPedido;
                            }

                            // StatusName is the enum member name of productStatus, whereas
                            // GetProductStatus reads the name from the status table. An undefined
                            // value gives its number as text.
                            salesOrderLineStatus.Add(new SalesOrderLineStatusResult
                            {
                                Id = salesOrderLineDto.Id,
                                SalesHeaderId = salesOrder.numero,
                                Position = salesOrderLineDto.Position,
                                SalesOrderNumber = string.IsNullOrEmpty(salesOrder.numexterno) ? salesOrder.numero : salesOrder.numexterno,
                                ProductVariantId = salesOrderLineDto.ProductVariantId,
                                Status = productStatus,
                                StatusName = $"{(ERP.Constants.EstadoDocumento)productStatus}",
                                StatusDate = salesOrderLineDto.StatusDate ?? new DateTime(),
                                ExtraData = salesOrderLineDto.ExtraData
                            });
                        }
                    }

                    // Batches follow from this size: 450 records go out as 0–199, 200–399 and
                    // 400–449, which makes three PUT requests.
                    var consumedEventsAmount = 200;

                    for (int i = 0; i < salesOrderLineStatus.Count; i += consumedEventsAmount)
                    {
                        var newData = new StringContent(
                        JsonSerializer
                        .Serialize(new SalesOrderProductUpdateEventRequest(salesOrderLineStatus.Skip(i).Take(consumedEventsAmount).ToList())
                        {
                            WebhookId = webhookGroup.WebhookId,
                        }),
                         Encoding.UTF8,
                         "application/json");

                        // Each batch uses a new client carrying the SessionId, ProgramId and
                        // Authorization headers. The token is sent as-is, with no scheme prefix.
                        using (var notifyClient = new HttpClient())
                        {
                            notifyClient.BaseAddress = new Uri(apiBase);

                            notifyClient.DefaultRequestHeaders.Clear();
                            notifyClient.DefaultRequestHeaders.Add("SessionId", sessionId);
                            notifyClient.DefaultRequestHeaders.Add("ProgramId", _loyaltyProgramId);
                            notifyClient.DefaultRequestHeaders.Add("Authorization", accessToken);
                            var apiResponse = await notifyClient.PutAsync(webhook.WebhookUrl, newData);
                            // Only the last response is kept, and a non-success status doesn't
                            // stop later batches.
                            lastNotifyResponse = apiResponse;

                            await apiResponse.Content.ReadAsStringAsync();

                            if (apiResponse.IsSuccessStatusCode)
                            {
                                var response = await apiResponse.Content.ReadAsStringAsync();
                                using JsonDocument doc = JsonDocument.Parse(response);
                            }

                            // Persists any tracked changes pending on the shared context after
                            // each batch.
                            await _unitOfWorkEF.DC.SaveChangesAsync();
                        }
                    }

                    return lastNotifyResponse;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Two queries run over the same filter. One is projected to ArticuloDTO, and the other
        /// loads the entity with producto included. The DTO's custom attribute list is then
        /// replaced by a single ClasePremio entry taken from the entity. The result is null when no
        /// article has the code.
        /// </summary>
        public async Task<ArticuloDTO?> GetProductVariantById(string codigo)
        {
            var productVariantQuery = _unitOfWorkEF.ArticuloRepo
                 .GetQuery(t => t.codigo == codigo)
                 .Include(t => t.producto);

            var productVariantDto = _mapper.ProjectTo<ArticuloDTO?>
                             (productVariantQuery);

            // The entity is loaded with producto so that clasepremio can be read; the projected
            // DTO doesn't carry it.
            articulo? productVariant = productVariantQuery.FirstOrDefault();


            ArticuloDTO? productVariantResult = await productVariantDto.SingleOrDefaultAsync();

            if (productVariant is not null && productVariantResult is not null)
            {
                productVariantResult.ProductCustomAttributeValues.Clear();

                productVariantResult.ProductCustomAttributeValues.Add(new ProductCustomAttributeValueDto
                {
                    ProductVariantId = 0,
                    AttributeName = "ClasePremio",
                    AttributeValue = $"{productVariant.producto.clasepremio}",
                });
            }

            return productVariantResult;
        }

        /// <summary>
        /// Projects the line with the given id to SalesProductLineDto. The result is null when none
        /// exists, and the webhook method uses it to fetch each line.
        /// </summary>
        public async Task<SalesProductLineDto?> GetSalesOrderLineById(int id)
        {
            var salesOrderLine = _unitOfWorkEF.ItartRepo
              .GetQuery(t => t.id == id);

            var salesOrderLineDto = _mapper.ProjectTo<SalesProductLineDto?>
                             (salesOrderLine);

            var product = salesOrderLine.FirstOrDefault();

            var salesOrderDto = await salesOrderLineDto.SingleOrDefaultAsync();

            return salesOrderDto;
        }

        /// <summary>
        /// Disposes the shared unit of work, so every other method fails after this call.
        /// </summary>
        public void Dispose()
        {
            if (_unitOfWorkEF is not null)
            {
                _unitOfWorkEF.Dispose();
            }
        }
    }
}
