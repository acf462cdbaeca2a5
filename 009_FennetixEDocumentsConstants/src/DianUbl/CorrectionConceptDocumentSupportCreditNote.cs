/*
 * Lists correction concepts for credit notes on support documents. Codes run 1 to 5, each with a
 * Spanish description readable through DescriptionAttribute. None is 0, which is the value of an
 * uninitialized field.
 */
namespace Fennetix.EDocuments.Constants.DianUbl
{
    public enum CorrectionConceptDocumentSupportCreditNote
    {
        None =0,
        [System.ComponentModel.Description("Devolución parcial de los bienes y/o no aceptación parcial del servicio")]
        DevolucionParcial =1,
        [System.ComponentModel.Description("Anulación del documento soporte en adquisiciones efectuadas a sujetos no obligados a expedir factura de venta o documento equivalente")]
        AnulacionDelDocumentoSoporte=2,
        [System.ComponentModel.Description("Rebaja o descuento parcial o total")]
        RebajaODescuentoTotalOParcial=3,
        [System.ComponentModel.Description("Ajuste de precio")]
        AjusteDePrecio=4,
        [System.ComponentModel.Description("Otros")]
        Otros=5
    }
}
