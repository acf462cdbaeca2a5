/*
 * Builds text for treasury entries: a word saying whether a payment settles or partly pays a
 * balance, and a line describing the related document, its remaining balance, its installment and
 * its date.
 */
using Pritetra.WelneDor;
using System;

namespace Pritetra.WelneDor
{
    public class TesoseriaUtil
    {
        public static string DescripCancelaAbona(decimal ValorPagoReal, decimal Saldo)
        {
            // The payment is compared with the absolute balance, so a balance of -500 paid with
            // 500 gives CANCELA; a payment above the balance returns an empty string.
            if (ValorPagoReal == Math.Abs(Saldo))
            {
                return "CANCELA ";
            }
            else if (ValorPagoReal < Math.Abs(Saldo))
            {
                return "ABONA ";
            }
            return string.Empty;
        }

        public static string DetalleDocRela(ERP.Entities.Results.SaldosCXCPTer_Result saldocxcdoc, decimal vrpagoR)
        {
            string cop = string.Empty;
            if (!string.IsNullOrEmpty(saldocxcdoc.nomcopropiedad))
            {
                cop = "Coprop. " + saldocxcdoc.nomcopropiedad;
            }

            // fecha and saldo must have values, because .Value throws on null; with no copropiedad
            // name, the installment text starts empty.
            return DetalleDocRela(saldocxcdoc.tdr, saldocxcdoc.numdocr, saldocxcdoc.numexterno, cop, saldocxcdoc.fecha.Value, vrpagoR, saldocxcdoc.saldo.Value);
        }

        public static string DetalleDocRela(string tipo, string numero, string numexterno, string cuota, DateTime fecha, decimal ValorPagoReal, decimal Saldo)
        {
            // The remaining balance is shown only when the payment differs from the absolute
            // balance; for example, Saldo 1000 paid with 400 gives " SALDO $600".
            string saldoMsg = (ValorPagoReal != Math.Abs(Saldo)) ? " SALDO " + (Saldo - ValorPagoReal).ToString("$#,0.##") : "";
            if (!cuota.StartsWith("Coprop."))
            {
                cuota = string.Format("CUOTA# {0}", cuota);
            }
            // numero must parse as an int, and parsing drops leading zeros, so "000123" prints as
            // "123".
            return string.Format("DOC# {0} {1} {2} {3}. {4}", tipo + "-" + int.Parse(numero).ToString().Trim(), numexterno, saldoMsg, cuota, fecha.ToString("dd-MMM-yyyy"));
        }
    }
}
