using ERP.Entities;

namespace ERP.DAL
{
    public partial class ItContabRepositoryEF
    {
        /// <summary>
        /// A new accounting line (not yet added to any document) for the data area and account, with
        /// its credit and debit, detail, third party, cost center and the receivable it settles (related
        /// document and instalment), as a receipt posts a payment against an invoice's portfolio.
        /// </summary>
        public itcontab CrearItcontab(int areadatosID, string cuentaID, decimal credito, decimal debito, string detalle,
            tercero tercero, string ccostoID, int? docrelaID, string cuotadocr)
        {
            return new itcontab
            {
                areadatosID = areadatosID,
                cuentaID = cuentaID,
                credito = credito,
                debito = debito,
                detalle = detalle,
                terceroID = tercero?.id,
                ccostoID = ccostoID,
                docrelaID = docrelaID,
                cuotadocr = cuotadocr
            };
        }
    }
}
