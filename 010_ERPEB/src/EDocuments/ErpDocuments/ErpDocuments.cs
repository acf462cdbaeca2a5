/*
 * Turns one DocumentElectronicBillingResult into an electronic document of the Fennetix client
 * library: a sales, POS, export, contingency or support invoice, or a credit or debit note. Each
 * document class owns a private ErpDocumentFiller, so the settings stored by its AsignFiscalInfo
 * methods stay with that one document. AsignFiscalInfoForSalesInvoice and, for POS documents,
 * AsignFiscalInfoForPOS must run before LlenarInvoice, because the copy address and the POS flag
 * they store decide the customer email and the document type. LlenarInvoice then fills the shared
 * fields through Fill and sets the invoice or note header.
 */
using ERP.Constants;
using ERP.Core;
using ERP.DAL.Core;
using ERP.EB.EBCommon;
using ERP.Entities.Results.Document;
using Fennetix.EDocuments.Constants;
using Fennetix.EDocuments.Constants.DianUbl;
using Fennetix.EDocuments.Entities.Client;
using Newtonsoft.Json;

namespace ERP.EB.EDocuments.ErpDocuments;

// The ERP documents InvoiceTransform builds: each one is a 006 document
// (Invoice or Note) filled from the document's electronic-billing result. They live in their own
// namespace, imported only by InvoiceTransform, so that "Invoice" elsewhere in 010 and in 021 stays
// 006's Invoice.

/// <summary>
/// What the ERP documents share: the fiscal settings they are given and the filling of a 006
/// document (customer, items, taxes, totals, payment means) from a DocumentElectronicBillingResult.
/// </summary>
internal sealed class ErpDocumentFiller
{
    public string ModuleName;
    /// <summary>
    /// Null until AsignFiscalInfoForPOS runs. The document types treat null like true, so only an
    /// explicit false selects the POS equivalent documents.
    /// </summary>
    public bool? EmitirPosComoElectronico;
    /// <summary>
    /// Null unless the company asked for a mail copy. When it is set, Fill appends it to the
    /// customer's email.
    /// </summary>
    public string CorreoCopia;

    public void AsignFiscalInfoForSalesInvoice(BaseDocument doc, FiscalSettings fiscal, SpecialCompanySettings special, string moduleName)
    {
        ModuleName = moduleName;
        doc.ManufacturerSoftware = new ManufacturerSoftware();
        // A fresh ManufacturerSoftware is created on every call, which drops earlier entries; this
        // module's entry is then set to the name of this assembly.
        doc.ManufacturerSoftware.SoftwareManufacturerInformations[moduleName] = typeof(ErpDocumentFiller).Assembly.GetName().Name;
        // The company can ask for a copy of each electronic invoice by mail.
        if (special.RecibirCorreoConCopiaDeLaFacturaElectronica.Value && !string.IsNullOrWhiteSpace(special.CorreoNotificacionesEmpresa.Value))
            CorreoCopia = special.CorreoNotificacionesEmpresa.Value.Trim();
    }

    public void AsignFiscalInfoForPOS(BaseDocument doc, POSCompanySettings pos, FiscalSettings fiscal)
    {
        // POS documents go as ordinary electronic documents or as the POS equivalent document.
        EmitirPosComoElectronico = pos.EmitirDocumentosPOSComoElectronicos.Value;
        // The equivalent-document flag is the negation of the setting: POS sent as electronic
        // (true) gives false, and false gives true.
        doc.isEquivalentDocument = !EmitirPosComoElectronico.Value;
    }

    /// <summary>
    /// Export documents are in USD and all others in COP. The same rule feeds both invoice and note
    /// headers.
    /// </summary>
    public static string Currency(DocumentElectronicBillingResult r) => r.TipodocExportacion ? MonedasExtranjeras.USD.Codigo : MonedasExtranjeras.COP.Codigo;

    /// <summary>
    /// Reads CorreoCopia, so the AsignFiscalInfo calls must come first. Items are built before
    /// taxes because the tax totals are summed from each item's own tax list.
    /// </summary>
    public void Fill(BaseDocument doc, DocumentElectronicBillingResult r, DocumentType documentType)
    {
        doc.DocumentType = documentType;
        doc.DocumentID = r.Id;
        doc.OriginClientApp = OriginClientApplication.PritelorErpDesktop;
        // A missing date falls back to the current time, and the issue date-time falls back to
        // that date, so both are always set.
        doc.IssueDate = r.Fecha ?? DateTime.Now;
        doc.IssueDateTime = r.LogFeCreoDocumento ?? doc.IssueDate;
        doc.DocumentName = r.Tipo;
        // Trim removes the leftover space when the salesperson has no name or no surname.
        doc.SalespersonName = $"{r.TerceroNomVendedor} {r.TerceroApeVendedor}".Trim();
        doc.DocumentHeaderText1 = r.Encabezado;
        doc.DocumentFooterText = r.PieDePagina;
        doc.PurchaseOrderNumber = r.NumeroOrdenCompra;
        doc.IsGiftInvoice = r.EsFacturaDeObsequio;
        doc.Weight = r.Peso;
        doc.Bag = r.Bolsas;
        doc.TotalDiscount = r.VrDescuento;
        doc.Note1 = r.Observac;
        // Only notes can be export notes. An export invoice is marked through its document type
        // instead.
        doc.IsExportNote = r.TipodocExportacion && doc is Note;

        doc.CustomerInformation = Customer(r, documentType);
        if (CorreoCopia != null)
            doc.CustomerInformation.Email = string.IsNullOrEmpty(doc.CustomerInformation.Email) ? CorreoCopia : doc.CustomerInformation.Email + ";" + CorreoCopia;

        doc.DocumentItems = Items(r);
        doc.TotalInvoiceTaxes = Taxes(doc.DocumentItems, r);
        // A result without a tax block counts every tax amount as zero.
        var impto = r.ImptoForElectronicBillingResult ?? new ImptoForElectronicBillingResult();
        // Worked case: subtotal 1000 with VAT 190, consumption tax 0 and bag tax 50 gives a
        // tax-inclusive amount of 1240. The payable amount is taken as given from VrTotal.
        doc.InvoiceTotal = new Invoicetotal
        {
            LineExtensionAmount = r.VrSubtotal,
            TaxExclusiveAmount = r.VrSubtotal,
            TaxInclusiveAmount = r.VrSubtotal + impto.VrIva + impto.VrIco + impto.VrImpBolsa,
            AllowanceTotalAmount = r.VrDescuento,
            PayableAmount = r.VrTotal,
            ForeignPayableAmount = r.VrTotalExtranjero,
        };
        // There is one payment mean per payment row. Only the credit type maps to Credit and every
        // other type maps to Cash; the document's observation is repeated as each row's note.
        doc.PaymentMeans = r.ItFpagoForElectronicBillingResults.Select(fp => new PaymentMean
        {
            PaymentType = (TipoFormaPago)fp.tipo == TipoFormaPago.Credito ? PaymentType.Credit : PaymentType.Cash,
            PaymentMeansCode = CommonElements.MetodosPago((TipoFormaPago)fp.tipo, (TipoPago?)fp.tipopago),
            PaymentDueDate = fp.FechaVen,
            LeadTime = fp.Plazo,
            PaymentAmount = fp.vrfpago,
            PaymentMethod = fp.nombrefpago,
            PaymentNote = r.Observac,
        }).ToList();
    }

    private static CustomerInformation Customer(DocumentElectronicBillingResult r, DocumentType documentType)
    {
        // A legal person, or a person with no first name, is registered under NomTercero, falling
        // back to the commercial name. A natural person is registered as first name plus both
        // surnames.
        var c = new CustomerInformation
        {
            IdentificationType = CommonElements.EDocumentClaseidToTipoidentificacion(r.TerceroClaseID, documentType),
            Identification = r.TerceroID1?.Trim(),
            RegistrationName = r.TerceroPerjuridic || string.IsNullOrWhiteSpace(r.TerceroNombre1)
                ? (r.NomTercero ?? r.TerceroNomComercial)?.Trim()
                : $"{r.TerceroNombre1} {r.TerceroApellido1} {r.TerceroApellido2}".Trim(),
            TradingName = r.TerceroNomComercial?.Trim(),
            BranchName = r.TerceroSucursalNomComercial,
            CountryCode = r.TerceroCodPais,
            SubdivisionCode = r.TerceroCodDpto,
            SubdivisionName = r.TerceroNomDpto,
            CityCode = r.TerceroCodCiudad,
            CityName = r.TerceroNomCiudad,
            AddressLine = $"{r.TerceroDireccion} {r.TerceroDireccion2}".Trim(),
            Telephone = r.TerceroTelefono,
            Cellphone = r.TerceroMovil,
            Email = r.TerceroEmail?.Trim(),
            AdditionalAccountID = r.TerceroPerjuridic ? LegalOrganizationType.PersonaJuridica : LegalOrganizationType.PersonaNatural,
            FiscalResponsability = CommonElements.GetEquivalentRegimenFiscalDIAN(r.TerceroRegimen),
        };
        // The check digit is set only when it parses as an integer. A blank or non-numeric value
        // leaves Dv at its default.
        if (int.TryParse(r.TerceroID1DigVer, out int dv))
            c.Dv = dv;
        return c;
    }

    private static List<ItemInformation> Items(DocumentElectronicBillingResult r)
    {
        var items = new List<ItemInformation>();
        // Line numbers are 1-based and consecutive, following the result's item order.
        int line = 0;
        foreach (var it in r.ItartForElectronicBillingResult)
        {
            // Discounts are added as absolute values, so a line discount of -10 and a global share
            // of 5 give 15. The net unit price is the line total over the quantity rounded to
            // cents (100 over 3 gives 33.33), falling back to the unit price when the quantity is
            // zero. Every line is in units, and a gift invoice marks every line free of charge.
            var item = new ItemInformation
            {
                LineNumber = ++line,
                ItemReference = it.ArticuloID,
                Name = it.NomArticulo?.Trim(),
                LineDescription = it.Detalle,
                Presentation = it.Presentacion,
                Quantity = it.Cantidad,
                QuantityPresentation = it.CantidadPres,
                QuantityPackaging = it.Empaques ?? 0,
                Price = it.VrUnit,
                PriceAmount = it.VrUnit,
                LineAllowanceTotal = Math.Abs(it.VrDto) + Math.Abs(it.VrDtoGlobal ?? 0),
                LineExtensionAmount = it.VrTotal,
                LineTotalTaxes = it.VrIva + it.VrIco,
                LineTotal = it.VrTotal + it.VrIva + it.VrIco,
                MeasureUnitCode = ((int)UnidadEmpaqueUBL.UNIDAD).ToString(),
                FreeOFChargeIndicator = r.EsFacturaDeObsequio,
                IsBonusAsAGift = r.EsFacturaDeObsequio,
                NetUnitPrice = it.Cantidad != 0 ? Math.Round(it.VrTotal / it.Cantidad, 2) : it.VrUnit,
                ForeignPrice = it.VrUnitExtranjero ?? 0,
                ForeignLineExtensionAmount = it.VrTotalExtranjero ?? 0,
                TaxesInformation = new List<TaxesInformation>(),
            };
            // The rate of the line is VAT, or consumption tax when the rate is one (as DocumentLoader reads it).
            if (!string.IsNullOrEmpty(it.TarIvaID))
                item.TaxesInformation.Add(new TaxesInformation
                {
                    Id = it.TarIvaEsImpoconsumo ? TaxTributeCode.INC : TaxTributeCode.IVA,
                    Percent = it.PIva,
                    TaxableAmount = it.VrTotal,
                    TaxAmount = it.TarIvaEsImpoconsumo ? Math.Round(it.VrTotal * it.PIva / 100, 2) : it.VrIva,
                    TaxEvidenceIndicator = TaxEvidenceIndicator.IMPUESTO,
                });
            // When the rate itself is consumption tax, the entry above computed its amount as
            // total times rate (1000 at 8 gives 80) instead of taking VrIva. This extra INC entry
            // is added only otherwise, so a line never carries INC twice; its rate is derived, so
            // 80 on 1000 gives 8.
            if (it.VrIco > 0 && !it.TarIvaEsImpoconsumo)
                item.TaxesInformation.Add(new TaxesInformation
                {
                    Id = TaxTributeCode.INC,
                    Percent = it.VrTotal != 0 ? Math.Round(it.VrIco * 100 / it.VrTotal, 2) : 0,
                    TaxableAmount = it.VrTotal,
                    TaxAmount = it.VrIco,
                    PerUnitAmount = it.VrIcoUnit,
                    TaxEvidenceIndicator = TaxEvidenceIndicator.IMPUESTO,
                });
            items.Add(item);
        }
        return items;
    }

    /// <summary>The lines' taxes summed by tax and rate, then the document's withholdings and bag tax.</summary>
    private static List<Invoicetaxtotal> Taxes(List<ItemInformation> items, DocumentElectronicBillingResult r)
    {
        // Entries with the same tax code and rate merge into one total: two VAT 19 lines on 100
        // and 200 give one entry with a taxable amount of 300.
        var totals = items.SelectMany(i => i.TaxesInformation)
            .GroupBy(t => new { t.Id, t.Percent })
            .Select(g => new Invoicetaxtotal
            {
                TaxTributeCode = g.Key.Id,
                Percent = g.Key.Percent,
                TaxableAmount = g.Sum(t => t.TaxableAmount),
                TaxAmount = g.Sum(t => t.TaxAmount),
                TaxEvidenceIndicator = TaxEvidenceIndicator.IMPUESTO,
            }).ToList();
        var impto = r.ImptoForElectronicBillingResult ?? new ImptoForElectronicBillingResult();
        // Bag tax prefers the tax block's amount and falls back to VrImpuestoBolsas. The per-bag
        // amount is that amount over the bag count (150 over 3 bags gives 50) and stays null when
        // there are no bags.
        if (impto.VrImpBolsa > 0 || r.VrImpuestoBolsas > 0)
            totals.Add(new Invoicetaxtotal
            {
                TaxTributeCode = TaxTributeCode.INCBolsas,
                TaxAmount = impto.VrImpBolsa > 0 ? impto.VrImpBolsa : r.VrImpuestoBolsas,
                BaseUnitMeasure = r.Bolsas,
                PerUnitAmount = r.Bolsas > 0 ? Math.Round((impto.VrImpBolsa > 0 ? impto.VrImpBolsa : r.VrImpuestoBolsas) / r.Bolsas, 2) : null,
                TaxEvidenceIndicator = TaxEvidenceIndicator.IMPUESTO,
            });
        // Withholdings are added only when positive and are marked as withholdings rather than
        // taxes.
        void Withholding(TaxTributeCode code, decimal amount, decimal percent, decimal taxable)
        {
            if (amount > 0)
                totals.Add(new Invoicetaxtotal { TaxTributeCode = code, TaxAmount = amount, Percent = percent, TaxableAmount = taxable, TaxEvidenceIndicator = TaxEvidenceIndicator.RETENCION });
        }
        Withholding(TaxTributeCode.ReteRenta, impto.VrRetef, impto.TaretePorcent, r.VrSubtotal);
        Withholding(TaxTributeCode.ReteICA, impto.VrReteIc, impto.TaricaPorcent, r.VrSubtotal);
        // VAT withholding is based on the VAT amount, while income and ICA withholdings are based
        // on the subtotal.
        Withholding(TaxTributeCode.ReteIVA, impto.VrReteI, impto.TareteIVAporcen, impto.VrIva);
        return totals;
    }

    public static NoteGeneralInformation NoteInformation(DocumentElectronicBillingResult r, bool credit)
    {
        // A note counts as referencing an electronic invoice only when the related document's CUFE
        // is present. This chooses between the referenced and unreferenced operation types.
        bool referenced = !string.IsNullOrEmpty(r.DocRela1Cufe);
        // Credit notes set the credit operation and a partial-return discrepancy code and leave
        // the debit operation at its default. Debit notes do the reverse, with no discrepancy
        // code. An unset related date becomes null.
        return new NoteGeneralInformation
        {
            Currency = Currency(r),
            NotePrefix = r.TipodocPrefijResol,
            NoteNumber = Number(r.Numero),
            CUFE = r.DocRela1Cufe,
            IssueDate = r.DocRela1Fecha == default ? null : r.DocRela1Fecha,
            DiscrepancyReferenceID = r.DocRela1Num,
            DiscrepancyDescription = r.Observac,
            Note = r.Observac,
            CreditNoteOperation = credit ? (referenced ? CreditNoteOperationType.NotaCreditoQueReferenciaUnaFacturaElectronica : CreditNoteOperationType.NotaCreditoSinReferenciaAFacturas) : default,
            DiscrepancyCode = credit ? CorrectionConceptCreditNote.DevolucionParcial : default,
            DebitNoteOperation = credit ? default : (referenced ? DebitNoteOperationType.NotaDebitoQueReferenciaUnaFacturaElectronica : DebitNoteOperationType.NotaDebitoSinReferenciaAFacturas),
        };
    }

    /// <summary>
    /// The due date is the latest due date among the credit payment rows.
    /// </summary>
    public static Invoicegeneralinformation InvoiceInformation(DocumentElectronicBillingResult r, DocumentType documentType)
    {
        return new Invoicegeneralinformation
        {
            Currency = Currency(r),
            InvoiceNumber = Number(r.Numero),
            InvoiceAuthorizationPrefix = r.TipodocPrefijResol,
            InvoiceAuthorizationNumber = r.TipodocResol,
            SalesPerson = r.VendedorID,
            Note = r.Observac,
            CustomizationID = documentType,
            InvoiceDueDate = r.ItFpagoForElectronicBillingResults.Where(fp => (TipoFormaPago)fp.tipo == TipoFormaPago.Credito).Max(fp => fp.FechaVen),
        };
    }

    /// <summary>The ERP number without its left zero padding ("0000001001" is "1001").</summary>
    public static string Number(string numero) => string.IsNullOrEmpty(numero) ? numero : (numero.TrimStart('0') is var n && n.Length > 0 ? n : "0");
}

/// <summary>A sales invoice (FV), or a POS invoice (FP) sent as an electronic invoice or as the POS equivalent document.</summary>
internal class Invoice : Fennetix.EDocuments.Entities.Client.Invoice
{
    /// <summary>
    /// Excluded from the JSON serialization of the document.
    /// </summary>
    [JsonIgnore] internal readonly ERPContext Context;
    /// <summary>
    /// Each document has its own filler, so one invoice's POS flag and copy address never reach
    /// another.
    /// </summary>
    private readonly ErpDocumentFiller filler = new ErpDocumentFiller();

    public Invoice(ERPContext context) { Context = context; }

    public void AsignFiscalInfoForSalesInvoice(FiscalSettings fiscal, SpecialCompanySettings special, string moduleName) => filler.AsignFiscalInfoForSalesInvoice(this, fiscal, special, moduleName);
    public void AsignFiscalInfoForPOS(POSCompanySettings pos, FiscalSettings fiscal) => filler.AsignFiscalInfoForPOS(this, pos, fiscal);

    /// <summary>
    /// Checked in order: POS as equivalent document first, then contingency, then export, else an
    /// ordinary sales invoice. A contingency export invoice therefore becomes a contingency
    /// invoice.
    /// </summary>
    protected virtual DocumentType Type(DocumentElectronicBillingResult r) =>
        filler.EmitirPosComoElectronico == false ? DocumentType.EquivalentDocumentPOS
        : r.TipodocContingenciaFE ? DocumentType.FacturaDeContingencia
        : r.TipodocExportacion ? DocumentType.FacturaDeExportacion
        : DocumentType.FacturaDeVenta;

    public void LlenarInvoice(DocumentElectronicBillingResult r)
    {
        // Computed once so that the document type and the header's CustomizationID always agree.
        var type = Type(r);
        filler.Fill(this, r, type);
        InvoiceGeneralInformation = ErpDocumentFiller.InvoiceInformation(r, type);
    }
}

/// <summary>A purchase invoice (support document for purchases from parties that do not invoice).</summary>
internal class PurchaseInvoice : Invoice
{
    public PurchaseInvoice(ERPContext context) : base(context) { }
    /// <summary>
    /// Purchase invoices are always support documents, whatever the POS or export flags say.
    /// </summary>
    protected override DocumentType Type(DocumentElectronicBillingResult r) => DocumentType.DocumentoSoporte;
}

/// <summary>A note (credit or debit) on an earlier document, its relation read from DocRela1*.</summary>
internal abstract class ErpNote : Note
{
    [JsonIgnore] internal readonly ERPContext Context;
    private readonly ErpDocumentFiller filler = new ErpDocumentFiller();

    protected ErpNote(ERPContext context) { Context = context; }

    protected abstract bool Credit { get; }
    /// <summary>
    /// Receives the filler's POS flag, which is set only after AsignFiscalInfoForPOS, so each note
    /// type can decide whether POS matters to it.
    /// </summary>
    protected abstract DocumentType Type(bool? emitirPosComoElectronico);

    public void AsignFiscalInfoForSalesInvoice(FiscalSettings fiscal, SpecialCompanySettings special, string moduleName) => filler.AsignFiscalInfoForSalesInvoice(this, fiscal, special, moduleName);
    public void AsignFiscalInfoForPOS(POSCompanySettings pos, FiscalSettings fiscal) => filler.AsignFiscalInfoForPOS(this, pos, fiscal);

    public void LlenarInvoice(DocumentElectronicBillingResult r)
    {
        filler.Fill(this, r, Type(filler.EmitirPosComoElectronico));
        NoteGeneralInformation = ErpDocumentFiller.NoteInformation(r, Credit);
    }
}

/// <summary>A return on sales (DV), or a POS return (DP) as credit note or as its POS adjustment.</summary>
internal class CreditNote : ErpNote
{
    public CreditNote(ERPContext context) : base(context) { }
    protected override bool Credit => true;
    /// <summary>
    /// Only an explicit false gives the POS adjustment note. Null (no POS settings given) or true
    /// gives an ordinary credit note.
    /// </summary>
    protected override DocumentType Type(bool? emitirPosComoElectronico) =>
        emitirPosComoElectronico == false ? DocumentType.AdjustmentCreditNoteEquivalentDocumentPOS : DocumentType.NotaCredito;
}

/// <summary>A sales debit note (ND).</summary>
internal class DebitNote : ErpNote
{
    public DebitNote(ERPContext context) : base(context) { }
    protected override bool Credit => false;
    protected override DocumentType Type(bool? emitirPosComoElectronico) => DocumentType.NotaDebito;
}

/// <summary>A return on purchases: the adjustment note of the support document.</summary>
internal class PurchasesCreditNote : ErpNote
{
    public PurchasesCreditNote(ERPContext context) : base(context) { }
    protected override bool Credit => true;
    protected override DocumentType Type(bool? emitirPosComoElectronico) => DocumentType.NotaDeAjusteDocumentoSoporte;
}
