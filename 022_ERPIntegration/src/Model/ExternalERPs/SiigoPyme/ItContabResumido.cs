/*
 * Plain data holder for one line: an account ID, debit and credit amounts, a detail text and two
 * further decimal values.
 */
namespace ERP.Integration.Model.ExternalERPs.SiigoPyme
{
    public class ItContabResumido
    {
        public long CuentaID { get; set; }
        public decimal Debito { get; set; }
        public decimal Credito { get; set; }
        public string Detalle { get; set; }
        public decimal Porcent { get; set; }
        public decimal VrBaseRete { get; set; }
    }

}
