/*
 * Maps an AdditionalDocumentReferenceTypeCode value to its fixed string code. Only four values are
 * mapped, and the codes differ in length.
 */
namespace Fennetix.EDocuments.Constants.DianUbl;

public static class AdditionalDocumentReferenceTypeCodeConverter
{
    public static string GetEquivalent(AdditionalDocumentReferenceTypeCode additionalDocumentReferenceTypeCode)
    {
        string codeValue = null;
        switch (additionalDocumentReferenceTypeCode)
        {
            case AdditionalDocumentReferenceTypeCode.OrdenDeEntregaRemision:
                codeValue = "AAJ";
                break;
            case AdditionalDocumentReferenceTypeCode.ReferenciasInternasR1:
                codeValue = "R1";
                break;
            case AdditionalDocumentReferenceTypeCode.ReferenciasInternasR2:
                codeValue = "R2";
                break;
            case AdditionalDocumentReferenceTypeCode.FacturaTalonarioContingencia:
                codeValue = "FTC";
                break;
        }
        // Stays null for any enum value without a case, including undefined numeric casts.
        return codeValue;
    }
}
