/*
 * Maps each TaxTributeCode value to its fixed tax code string through one switch. Most codes are
 * two digits with leading zeros kept as text. The numbering jumps from "08" to "20" and from "26"
 * to "30", with no "31", so the codes cannot be derived from the enum order.
 */
namespace Fennetix.EDocuments.Constants.DianUbl;

public static class TaxTributeCodesConverter
{
    /// <summary>
    /// Every case just assigns a string and breaks, so a value with no case falls through to a null
    /// result.
    /// </summary>
    public static string GetEquivalent(TaxTributeCode taxTypeCodes)
    {
        string codeValue = null;

        switch (taxTypeCodes)
        {
            case TaxTributeCode.IVA:
                codeValue = "01";
                break;

            case TaxTributeCode.IC:
                codeValue = "02";
                break;

            case TaxTributeCode.ICA:
                codeValue = "03";
                break;

            case TaxTributeCode.INC:
                codeValue = "04";
                break;

            case TaxTributeCode.ReteIVA:
                codeValue = "05";
                break;

            case TaxTributeCode.ReteRenta:
                codeValue = "06";
                break;

            case TaxTributeCode.ReteICA:
                codeValue = "07";
                break;

            case TaxTributeCode.ICPorcentual:
                codeValue = "08";
                break;

            case TaxTributeCode.FtoHorticultura:
                codeValue = "20";
                break;

            case TaxTributeCode.Timbre:
                codeValue = "21";
                break;

            case TaxTributeCode.INCBolsas:
                codeValue = "22";
                break;

            case TaxTributeCode.INCarbono:
                codeValue = "23";
                break;

            case TaxTributeCode.INCombustibles:
                codeValue = "24";
                break;

            case TaxTributeCode.SobretasaCombustibles:
                codeValue = "25";
                break;

            case TaxTributeCode.Sordicom:
                codeValue = "26";
                break;

            case TaxTributeCode.ICDatos:
                codeValue = "30";
                break;

            case TaxTributeCode.ICL:
                codeValue = "32";
                break;

            case TaxTributeCode.INPP:
                codeValue = "33";
                break;

            case TaxTributeCode.IBUA:
                codeValue = "34";
                break;

            case TaxTributeCode.ICUI:
                codeValue = "35";
                break;

            case TaxTributeCode.ADV:
                codeValue = "36";
                break;

            case TaxTributeCode.NombreDeLaFiguraTributaria:
                // Returned verbatim, asterisk included. It is the only code that is not numeric.
                codeValue = "ZZ*";
                break;
        }

        // Null means the value had no case.
        return codeValue;
    }
}
