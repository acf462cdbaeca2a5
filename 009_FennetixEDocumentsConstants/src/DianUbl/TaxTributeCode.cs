/*
 * Lists tax and withholding kinds numbered 0 to 21 without gaps, so a value can index a 22-entry
 * table in declaration order. The summary above IVA documents only that member, and
 * default(TaxTributeCode) is IVA.
 */
namespace Fennetix.EDocuments.Constants.DianUbl;

public enum TaxTributeCode
{
    /// <summary>
    /// Index de tablas de ref
    /// 146 https://micrositios.dian.gov.co/estrategia-virtual-para-servicios/index.php/docs/Anexo_Tecnico_v1_8_Servicios_Registro_de_Factura_firmado.pdf
    /// 152 https://micrositios.dian.gov.co/estrategia-virtual-para-servicios/index.php/docs/Anexo_121_Nomina20191213.pdf
    /// </summary>
    IVA = 0,
    IC = 1,
    ICA = 2,
    INC = 3,
    ReteIVA = 4,
    ReteRenta = 5,
    ReteICA = 6,
    FtoHorticultura = 7,
    Timbre = 8,
    INCBolsas = 9,
    INCarbono = 10,
    INCombustibles = 11,
    SobretasaCombustibles = 12,
    Sordicom = 13,
    NombreDeLaFiguraTributaria = 14,
    ICPorcentual = 15,
    ICDatos = 16,
    ICL = 17,
    INPP = 18,
    IBUA = 19,
    ICUI = 20,
    ADV = 21
}
