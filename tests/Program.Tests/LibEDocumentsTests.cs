/*
 * Checks the converters that map internal document, tax and identification enums to external code
 * strings. It also checks that status display names come from a localization resource. Each
 * assertion pins one mapping. A document type with no external code yields null but still belongs
 * to a general document group.
 */
using Fennetix.Common.Core.Extensions;
using Fennetix.EDocuments.Constants;
using Fennetix.EDocuments.Constants.DianUbl;

namespace Program.Tests;

// DIAN code converters and the localized names of the e-document constants (009).
public class LibEDocumentsTests
{
    [Fact]
    public void DianCodesForDocumentsTaxesAndIdentifications()
    {
        Assert.Equal("01", DocumentTypesConverter.GetEquivalent(DocumentType.FacturaDeVenta));
        Assert.Equal("91", DocumentTypesConverter.GetEquivalent(DocumentType.NotaCredito));
        Assert.Equal("20", DocumentTypesConverter.GetEquivalent(DocumentType.EquivalentDocumentPOS));
        // Payroll documents have no code in this converter and get null. The next line shows
        // GetGeneralDocumentType still classes them as EPayRoll.
        Assert.Null(DocumentTypesConverter.GetEquivalent(DocumentType.NominaIndividual));
        Assert.Equal(GeneralDocumentType.EPayRoll, DocumentTypesConverter.GetGeneralDocumentType(DocumentType.NominaIndividual));
        Assert.Equal(GeneralDocumentType.EInvoice, DocumentTypesConverter.GetGeneralDocumentType(DocumentType.NotaDebito));

        Assert.Equal("01", TaxTributeCodesConverter.GetEquivalent(TaxTributeCode.IVA));
        Assert.Equal("06", TaxTributeCodesConverter.GetEquivalent(TaxTributeCode.ReteRenta));
        // Codes are plain strings and are not always numeric.
        Assert.Equal("ZZ*", TaxTributeCodesConverter.GetEquivalent(TaxTributeCode.NombreDeLaFiguraTributaria));

        Assert.Equal("31", IdentificationTypeConverter.GetEquivalent(IdentificationType.NIT));
        Assert.Equal("13", IdentificationTypeConverter.GetEquivalent(IdentificationType.CedulaDeCiudadania));
    }

    [Fact]
    public void StatusNamesComeFromTheLocalizationResource()
    {
        // GetEnumValues yields one entry per member, with its id and display name. The dictionary
        // lets each status be looked up directly.
        var names = EnumHelper.GetEnumValues<EDocumentStatus>().ToDictionary(e => e.EnumId, e => e.DisplayName);

        Assert.Equal("No aplica", names[EDocumentStatus.NotApply]);
        Assert.Equal("Procesado Correctamente", names[EDocumentStatus.SuccessfullyProcessed]);
    }
}
