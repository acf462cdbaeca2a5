/*
 * Runs a stateful sales-document editing session held in a temporary stored copy. CreateNew and
 * CreateExistent build a SalesDocument, store it with SaveTemp and return its DocumentTempID.
 * Every other method takes that key as tempID, reloads the document with GetTempAsSalesDocument,
 * and saves it back when it changes it. Article lines (itart) and payment lines (itfpago) are
 * staged the same way: a pending line is parked in CurrentNewItart or CurrentNewItfpago, can be
 * edited, and is then confirmed into the document or cancelled. SaveDocument persists the document
 * and then discards the temporary copy.
 */
using Fennetix.Common.Serialization;
using ERP.Constants;
using ERP.Core;
using ERP.DAL.Core;
using ERP.Entities.Mobile;
using ERP.Sales;
using ERP.Services.Base.TempEntities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using tempLic = ERP.Entities.Mobile;

namespace ERP.Services.Base;

public class SalesDocumentService: DocumentServiceBase
{
	/// <summary>
	/// Constructor para proveer un OC determinado
	/// </summary>
	/// <param name="OC"></param>
	/// <param name="userLicenseID"></param>
	public SalesDocumentService(ERPContext OC, int userLicenseID): base(OC, userLicenseID)
	{
	}

	/// <summary>
	/// Constructor que obtiene el OC de los 'contextProviders' del OCTransientProvider
	/// </summary>
	/// <param name="userLicenseID"></param>
	public SalesDocumentService(int userLicenseID): base(userLicenseID)
	{
	}

	/// <summary>
	/// Constructor que obtiene la info de la empresa de la base de datos en un encabezado, se usa para intergración web api
	/// </summary>
	/// <param name="request"></param>
	public SalesDocumentService(HttpRequestMessage request): base(request) { }

	#region Encabezado
	/// <summary>
	/// Metodo encargado de crear un nuevo pedido con el tipodocID y el clienteID que llega por parámetro
	/// </summary>
	/// <param name="tipodocID"></param>
	/// <param name="clienteID"></param>
	/// <returns></returns>
	/// <exception cref="ArgumentException"></exception>
	/// <exception cref="Exception"></exception>
	public DocumentContainer CreateNew(string tipodocID, string? clienteID = null)
	{
		// A null result means the document type code is unknown, and nothing is built for it.
		var tipodoc = UOW.TipoDocRepo.GetById<string>(tipodocID);
		if (tipodoc == null)
			throw new ArgumentException($"El tipodoc '{tipodocID}' no se recuperó de la BD");

		// Only the Pedido, FacturaDeVenta, FacturaPOS and NotaDebitoVenta classes are accepted;
		// any other class throws before a document exists.
		if (new[] { ClasesComprobante.Pedido.Codigo, ClasesComprobante.FacturaDeVenta.Codigo, ClasesComprobante.FacturaPOS.Codigo, ClasesComprobante.NotaDebitoVenta.Codigo }.Contains(tipodoc.clasedoc) == false)
			throw new Exception("El tipodoc elegido no es 'pedido' o 'factura'.");

		// The new document is tagged with the local machine name from OSUtil.GetComputerName.
		var doc = new SalesDocument(UOW, tipodoc.codigo, OSUtil.GetComputerName());

		// The client is optional. A null or empty clienteID leaves it unset so the caller can
		// assign it later through SetCliente.
		if (string.IsNullOrEmpty(clienteID) == false)
			doc.SetCliente(clienteID);

		// The temporary copy is stored before the transport copy is built. The container then
		// returns doc.DocumentTempID, the key every tempID-based method here expects.
		SaveTemp(doc, true);

		var mdoc = CreateMobileDocument(doc, true, true);

		// Unlike CreateExistent, this container carries no Cliente or Vendedor, only the document,
		// the temp key and the price list.
		var result = new DocumentContainer
		{
			Documento = mdoc,
			DocumentTempID = doc.DocumentTempID,
			ListPrecioID = doc.Documento.listprecioID
		};

		return result;
	}

	public DocumentContainer CreateExistent(int documentID)
	{
		// Loads an already persisted document by its numeric id and opens a new temporary copy of
		// it.
		SalesDocument doc = new(UOW, documentID);

		SaveTemp(doc, true);

		var mDoc = CreateMobileDocument(doc, true, true);

		var result = new DocumentContainer();
		result.Documento = mDoc;
		// Cliente and Vendedor are cloned only when present, so the container fields stay null for
		// documents that lack them.
		if (doc.Cliente != null)
			result.Cliente = doc.Cliente.CloneTo<tercero>(prepareForTransport: true);
		if (doc.Vendedor != null)
			result.Vendedor = doc.Vendedor.CloneTo<tercero>(prepareForTransport: true);

		result.ListPrecioID = doc.Documento.listprecioID;
		result.DocumentTempID = doc.DocumentTempID;

		return result;
	}

	/// <summary>
	/// Metodo encargado de retornar el documento, cliente y listprecioID del documento_temp, para la edición del pedido
	/// </summary>
	/// <param name="tempID"></param>
	/// <returns></returns>
	public DocumentContainer GetEdit(Guid tempID)
	{
		// Read-only: the temporary copy is not saved again, and no DocumentTempID is returned
		// because the caller already holds it.
		SalesDocument doc = this.GetTempAsSalesDocument(tempID);
		var mDoc = CreateMobileDocument(doc, true, true);

		var result = new DocumentContainer();
		result.Documento = mDoc;
		if (doc.Cliente != null)
			result.Cliente = doc.Cliente.CloneTo<tercero>(prepareForTransport: true);
		if (doc.Vendedor != null)
			result.Vendedor = doc.Vendedor.CloneTo<tercero>(prepareForTransport: true);

		result.ListPrecioID = doc.Documento.listprecioID;

		return result;
	}

	public DocumentContainer SetCliente(Guid tempID, string clienteID)
	{
		SalesDocument doc = this.GetTempAsSalesDocument(tempID);
		doc.SetCliente(clienteID);
		SaveTemp(doc, false);

		var mDoc = CreateMobileDocument(doc, true, true);

		var docContainer = new DocumentContainer();
		docContainer.Documento = mDoc;
		// Cliente is cloned without a null check, so this relies on doc.SetCliente having
		// populated it.
		docContainer.Cliente = doc.Cliente.CloneTo<tercero>(prepareForTransport: true);
		docContainer.ListPrecioID = doc.Documento.listprecioID;

		return docContainer;
	}

	/// <summary>
	/// Returns only the transport document, not a container with the client or price list.
	/// </summary>
	public documento SetVendedor(Guid tempID, string vendedorID) {
		SalesDocument doc = this.GetTempAsSalesDocument(tempID);
		doc.SetVendedor(vendedorID);
		SaveTemp(doc, false);

		return CreateMobileDocument(doc, false, false);
	}

	public async Task<documento> ApplyPromos(Guid tempID)
	{
		SalesDocument docB = this.GetTempAsSalesDocument(tempID);

		// Promotions and points are applied before SaveTemp, so the stored copy keeps their effect
		// for later calls.
		await docB.AplicarPromosyPuntosAsync();
		SaveTemp(docB, false);

		return CreateMobileDocument(docB, true, true);
	}

	/// <summary>
	/// Metodo encargado de guardar el documento
	/// </summary>
	/// <param name="tempID"></param>
	/// <returns></returns>
	public async Task SaveDocument(Guid tempID)
	{
		SalesDocument docB = GetTempAsSalesDocument(tempID);

		// The document is saved without payment-line validation and without its own SQL
		// transaction. DeleteTemp runs only after the awaited save returns, so an exception keeps
		// the temporary copy and its tempID usable.
		await docB.SaveAsync(validateItFpago: false, crearEnTransaccionSql: false);
		DeleteTemp(tempID);
	}

	public void SetDocumentProperties(Guid tempID, DateTime? fecha = null, int? consec = null, string? observacion = null, string? observacion2 = null)
	{
		SalesDocument doc = GetTempAsSalesDocument(tempID);

		// Each optional argument is applied only when supplied. Null or empty strings leave the
		// current value, so this method cannot blank out an observation.
		if (fecha.HasValue)
			doc.SetFecha(fecha.Value);

		if (consec.HasValue)
			doc.SetConsec(consec.Value);

		if (string.IsNullOrEmpty(observacion) == false)
			doc.SetObservacion(observacion);

		if (string.IsNullOrEmpty(observacion2) == false)
			doc.SetObservacion2(observacion2);

		SaveTemp(doc);
	}
	#endregion

	#region itfpago
	public IEnumerable<fpago> GetValidFpagos(Guid tempID)
	{
		// Read-only lookup; the temporary copy is not saved.
		var doc = GetTempAsSalesDocument(tempID);
		var fpagos = doc.GetValidFpagos();
		var result = fpagos.CloneTo<fpago>(prepareForTransport: true);

		return result;
	}
	#endregion

	#region itart
	public async Task<DocumentContainer> CreateNewItart(Guid tempID, string articleID)
	{
		SalesDocument docB = GetTempAsSalesDocument(tempID);
		var container = new DocumentContainer();

		// Adding the same article twice is refused with IsValid false and a message, and nothing
		// is staged or saved.
		if (docB.ContainsArt(articleID))
		{
			container.IsValid = false;
			container.Message = "El artículo ya se había agregado, seleccione un artículo distinto.";
			return container;
		}

		container.IsValid = true;

		// crear el 'itart' y colgarlo en el Documento.CurrentNewItart
		var itart = await docB.CreateItartX_EXPERIMENTAL_TEMPORAL(articleID, 1);
		docB.CurrentNewItart = itart;

		SaveTemp(docB);

		// The article is cloned and attached to the returned item explicitly, so the caller
		// receives it together with the line.
		container.CurrentItart = itart.CloneTo<itart>(prepareForTransport: true);
		container.CurrentItart.articulo = itart.articulo.CloneTo<articulo>(prepareForTransport: true);
		return container;
	}

	/// <summary>
	/// Confirma el item nuevo (CurrentNewItart) y lo agrega al documento
	/// </summary>
	/// <param name="tempID"></param>
	/// <returns></returns>
	public DocumentContainer ConfirmNewItart(Guid tempID)
	{
		SalesDocument doc = GetTempAsSalesDocument(tempID);

		// Throws when nothing is staged, for example after CancelNewItart or a second confirm.
		if (doc.CurrentNewItart == null)
			throw new InvalidOperationException("No hay un item para confirmar. 'CurrentNewItart' es nulo.");

		var itart = doc.CurrentNewItart;

		// el 1er param de 'true' buscará las bodegas para el artículo
		// el 4to param de 'true' recalculará el Documento.Vrdocto
		doc.AddItart(itart, true, false, true);
		// Clearing the staged line after AddItart makes a repeated confirm throw instead of adding
		// the line twice.
		doc.CurrentNewItart = null;
		SaveTemp(doc);

		var result = new DocumentContainer();
		result.Documento = CreateMobileDocument(doc, false, true);
		result.CurrentItart = itart.CloneTo<itart>(prepareForTransport: true);
		result.CurrentItart.articulo = itart.articulo.CloneTo<articulo>(prepareForTransport: true);

		return result;
	}

	public void CancelNewItart(Guid tempID)
	{
		var doc = GetTempAsSalesDocument(tempID);
		// Drops the staged line. Confirmed lines in Documento.itarts are untouched.
		doc.CurrentNewItart = null;
		SaveTemp(doc);
	}

	public itart GetItart(Guid tempID, int index)
	{
		var doc = GetTempAsSalesDocument(tempID);

		// An index of -1 selects the staged CurrentNewItart; any other value is a position in
		// Documento.itarts, where 0 is the first confirmed line.
		var itart = index == -1
			? doc.CurrentNewItart
			: doc.Documento.itarts.ElementAtOrDefault(index);

		var result = itart.CloneTo<itart>(prepareForTransport: true);
		result.articulo = itart.articulo.CloneTo<articulo>(prepareForTransport: true);
		return result;
	}

	public documento DeleteItart(Guid tempID, int index)
	{
		var docB = GetTempAsSalesDocument(tempID);
		// Only confirmed lines are reachable here; the staged line (-1) is removed with
		// CancelNewItart instead.
		var itart = docB.Documento.itarts.ElementAtOrDefault(index);
		docB.RemoveItart(itart, false, true);
		SaveTemp(docB);
		return CreateMobileDocument(docB, false, true);
	}

	public DocumentContainer GetEditItart(Guid tempID, int index, decimal? cantidad = null)
	{

		var doc = GetTempAsSalesDocument(tempID);

		var itart = index == -1
			? doc.CurrentNewItart
			: doc.Documento.itarts.ElementAtOrDefault(index);

		// The quantity changes only when supplied, but the document is saved and returned either
		// way.
		if (cantidad.HasValue)
			doc.SetCantidadPres(cantidad.Value, itart);

		SaveTemp(doc);

		var result = new DocumentContainer();
		result.Documento = CreateMobileDocument(doc, false, true);
		result.CurrentItart = itart.CloneTo<tempLic.itart>(prepareForTransport: true);
		result.CurrentItart.articulo = itart.articulo.CloneTo<tempLic.articulo>(prepareForTransport: true);

		return result;
	}

	public async Task<List<promocion>> GetPromosForArt(Guid tempID, int index)
	{
		SalesDocument docB = GetTempAsSalesDocument(tempID);

		var it = index == -1
			? docB.CurrentNewItart
			: docB.Documento.itarts.ElementAtOrDefault(index);

		// Current promotions are loaded into the document's cache first, because
		// GetPromosForArticulo reads from that cache.
		await docB.CargarPromocionesVigentesEnCache();
		var promos = docB.GetPromosForArticulo(it);
		var result = promos.CloneTo<tempLic.promocion>(prepareForTransport: true).ToList();
		
		return result;
	}
	#endregion

	#region itfpago
	public DocumentContainer CreateNewItfpago(Guid tempID, string? fpagoID = null)
	{
		var doc = GetTempAsSalesDocument(tempID);
		// fpagoID is optional and passed through to CreateItfpago. The new payment line is staged,
		// not yet part of Documento.itfpagos.
		var  itfpago = doc.CreateItfpago(fpagoID);

		doc.CurrentNewItfpago = itfpago;
		SaveTemp(doc);

		var container = new DocumentContainer();
		container.IsValid = true;
		container.CurrentItfpago = itfpago.CloneTo<tempLic.itfpago>(prepareForTransport: true);
		// A new payment line may have no payment form yet, so fpago is cloned only when set.
		if (itfpago.fpago != null)
			container.CurrentItfpago.fpago = itfpago.fpago.CloneTo<tempLic.fpago>(prepareForTransport: true);

		return container;
	}

	public DocumentContainer ConfirmNewItfpago(Guid tempID)
	{
		var doc = GetTempAsSalesDocument(tempID);
		var itfpago = doc.CurrentNewItfpago;

		// Validation runs before the staged line is cleared and added. An exception from it leaves
		// CurrentNewItfpago in place and the temporary copy unsaved.
		doc.ValidarItFpago(itfpago);

		/* Después de haber hecho la validación, lo eliminamos de CurrentNewItFpago
		 * Eso es necesario? NO
		 * Lo vemos igual que CurrentNewItArt solamente para tenerlo presente a futuro
		 */
		doc.CurrentNewItfpago = null;
		doc.AddItfpago(itfpago);
		SaveTemp(doc);

		var result = new DocumentContainer();
		// Here the document is returned through CloneTo rather than CreateMobileDocument.
		result.Documento = doc.Documento.CloneTo<documento>(prepareForTransport: true);
		result.CurrentItfpago = itfpago.CloneTo<tempLic.itfpago>(prepareForTransport: true);
		result.CurrentItfpago.fpago = itfpago.fpago.CloneTo<tempLic.fpago>(prepareForTransport:true);
		return result;
	}

	public void CancelNewItfpago(Guid tempID)
	{
		var doc = GetTempAsSalesDocument(tempID);
		// Drops the staged payment line. Confirmed payment lines are untouched.
		doc.CurrentNewItfpago = null;
		SaveTemp(doc);
	}

	public itfpago GetItfpago(Guid tempID, int index)
	{
		var doc = GetTempAsSalesDocument(tempID);

		// As with article lines, -1 selects the staged payment line and any other index a position
		// in Documento.itfpagos.
		var itfpago = index == -1
			? doc.CurrentNewItfpago
			: doc.Documento.itfpagos.ElementAtOrDefault(index);

		var result = itfpago.CloneTo<itfpago>(prepareForTransport: true);
		if (itfpago.fpago != null)
			result.fpago = itfpago.fpago.CloneTo<tempLic.fpago>(prepareForTransport: true);

		return result;
	}

	public documento DeleteItfpago(Guid tempID, int index)
	{
		var doc = GetTempAsSalesDocument(tempID);
		var itfpago = doc.Documento.itfpagos.ElementAtOrDefault(index);

		// The removed line is picked by position among the confirmed payment lines.
		doc.RemoveItfpago(itfpago);
		SaveTemp(doc);

		return doc.Documento.CloneTo<tempLic.documento>(prepareForTransport: true);
	}

	public DocumentContainer EditItfpago(Guid tempID, int index, string? fpagoID = null, decimal? vrfpago = null, int? plazo = null, bool confirm = false)
	{
		var doc = GetTempAsSalesDocument(tempID);

		// The target line is the staged one for -1; otherwise it is the confirmed line at that
		// position.
		var it = index == -1
			? doc.CurrentNewItfpago
			: doc.Documento.itfpagos.ElementAtOrDefault(index);

		// Payment form, value and term are each changed only when supplied. For example, vrfpago
		// 100 with no fpagoID changes only the value.
		if (string.IsNullOrEmpty(fpagoID) == false)
			doc.SetFpago(fpagoID, it);

		if (vrfpago.HasValue)
			doc.SetVrfpago(vrfpago.Value, it);

		if (plazo.HasValue)
			doc.SetPlazofpago(plazo.Value, it);

		// Confirming applies only to the staged line (index -1), which is validated and moved into
		// itfpagos. For an existing line, confirm has no effect because the line is already in the
		// list.
		if (confirm && index == -1) // item nuevo
		{
			doc.ValidarItFpago(it);
			doc.CurrentNewItfpago = null;
			doc.AddItfpago(it);
		}

		// Saved even when nothing was supplied, so a call with only tempID and index just returns
		// the current state.
		SaveTemp(doc);

		var result = new DocumentContainer();
		result.Documento = doc.Documento.CloneTo<documento>(prepareForTransport:true);
		result.CurrentItfpago = it.CloneTo<tempLic.itfpago>(prepareForTransport: true);
		if (it.fpago != null)
			result.CurrentItfpago.fpago = it.fpago.CloneTo<tempLic.fpago>(prepareForTransport: true);

		return result;
	}
	#endregion
}
