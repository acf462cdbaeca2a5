/*
 * Builds, checks and finishes a collection receipt document. It keeps a client and a collector on
 * the document and works out the financial discount. Before saving, it checks the client, the
 * collection lines, the payment lines, the totals, the receipt number and the payment date. After
 * that it changes the state of each cheque that was received. Static methods change stored rows by
 * document id through a unit of work or context. Instance methods change the in-memory Documento
 * and its payment lines, and they need the base class to have loaded the document first.
 */
using Fennetix.Common.Core;
using Fennetix.Common.Core.Extensions;
using Fennetix.Common.Data.Core.Repositories;
using ERP.Constants;
using ERP.Core;
using ERP.DAL;
using ERP.DAL.Common;
using ERP.DAL.Core;
using ERP.DAL.Extensions;
using ERP.Entities;
using ERP.Entities.Extensions;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;

namespace Pritetra.WelneDor
{
    public class DocRecaudo : DocumentBuilderBase
    {
        public DocRecaudo(ERP.DAL.Repositories.UnitOfWorkEF UoW, string tipodocID, string machineName, Func<ERP.DAL.Repositories.UnitOfWorkEF> delegateCreateUoW)
            : base(UoW, tipodocID, machineName, delegateCreateUoW)
        {
            // A new document's payment date starts as today with no time part, which is the date
            // that DiasEntreConsignaYRecaudo later compares against.
            Documento.fecha1 = DateTime.Now.Date;
        }

        public DocRecaudo(documento doc, ERP.DAL.Repositories.UnitOfWorkEF UoW, Func<ERP.DAL.Repositories.UnitOfWorkEF> delegateCreateUoW)
            : base(UoW, doc, delegateCreateUoW)
        {
        }

        /// <summary>
        /// The raw SQL turns {0}, {1} and {2} into parameters for documentoID, fechadoc and the
        /// postdated-receipt flow state, in that order. It marks the stored document as annulled
        /// and not reviewed, changes its date, and then updates the state of its cheques.
        /// </summary>
        public static void Recaudo_setEstadoReciboChequePosf(int documentoID, DateTime fechadoc, ERP.DAL.Repositories.UnitOfWorkEF UoW)
        {
            UoW.DC.Database.ExecuteSqlRaw(
                "UPDATE dbo.documento " +
                "SET sincronizado=1, revisado=0, anulado=1, estadofludoc={2}, fecha={1}, sincfox=1 " +
                "WHERE id={0}",
                    documentoID, fechadoc, EstadosFludoc.ReciboPosfechado.Codigo);

            Recaudo_CambiarEstadoChequesRecibidos(documentoID, UoW);
        }

        public static void Recaudo_CambiarEstadoChequesRecibidos(int documentoID, ERP.DAL.Repositories.UnitOfWorkEF UoW)
        {
            // Only payment lines of this document that carry a cheque are read.
            var itfpago = UoW.DC.itfpago.Where(itf => itf.documentID == documentoID && itf.chequeID != null);
            var queryChequeTipoId = from itf in itfpago
                                    select new
                                    {
                                        itf.cheque,
                                        tipopago = (int?)itf.fpago.tipopago
                                    };

            // The rows are read into a list, so the loop below works on loaded data rather than an
            // open query.
            var dataChequeTipoId = queryChequeTipoId.ToList();

            foreach (var data in dataChequeTipoId)
            {
                // tipopago is read as int?, so a payment with no type matches neither branch, and
                // cheques of any type other than 6 or 2 keep their current state.
                if (data.tipopago == 6)
                {
                    UoW.ChequeRepo.CambiarEstado(data.cheque,
                    EstadosCheque.RecibidoPosfecha.Codigo,
                    0, null,
                    null,
                    null);	// Posfechado

                }
                else if (data.tipopago == 2) // Cheque a la mano
                {
                    UoW.ChequeRepo.CambiarEstado(data.cheque,
                    EstadosCheque.Recibido.Codigo,
                    0, null,
                    null,
                    null);	// Recibido
                }
            }
        }

        /// <summary>
        /// This method does the same work as the static version but on in-memory lines. It sets no
        /// date, and it changes nothing unless the document class is ReciboDeCaja.
        /// </summary>
        public void Recaudo_CambiarEstadoChequesRecibidos()
        {
            bool esPosfechado = false;
            foreach (var itf in Itfpagos)
            {
                int? chequeTipo = null;

                if (itf.fpago.tipopago != null)
                {
                    if (itf.fpago.tipopago.Value == 6)
                        chequeTipo = 6;
                    else if (itf.fpago.tipopago.Value == 2)
                        chequeTipo = 2;
                }

                // A cheque state is set only when the payment type is 6 or 2 and the line really
                // has a cheque.
                if (TipDoc.clasedoc == ClasesComprobante.ReciboDeCaja.Codigo && chequeTipo != null && itf.cheque != null)
                {
                    string estadochequeID = null;
                    if (chequeTipo == 6)
                    {
                        estadochequeID = EstadosCheque.RecibidoPosfecha.Codigo; // Posfechado
                        esPosfechado = true;
                    }
                    else if (chequeTipo == 2)
                        estadochequeID = EstadosCheque.Recibido.Codigo;	// A la mano
                    ((ChequeRepositoryEF)ChequeRep).CambiarEstado(itf.cheque, estadochequeID, 0, null, null, null);
                }
            }

            // If even one cheque is postdated, the whole document takes the postdated flow state
            // and is marked annulled and not reviewed, just as the static method does in the
            // database.
            if (esPosfechado)
            {
                Documento.estadofludoc = EstadosFludoc.ReciboPosfechado.Codigo;
                Documento.revisado = false;
                Documento.anulado = true;
            }
        }

        /// <summary>
        /// Returns the distinct cheque payment types used in the document, limited to 6 and 2. The
        /// array is empty when there is no cheque payment and holds at most two items.
        /// </summary>
        public static int?[] TipospagoChequeDoc(int documentoID, ERPContext UoW)
        {
            var tipospagoCheque = new[] { 6, 2 };
            return UoW.itfpago
                        .Where(itf =>
                            itf.documentID == documentoID &&
                            itf.fpago.tipopago != null &&
                            // Cheque a la mano, Cheque posfechado
                            tipospagoCheque.Contains(itf.fpago.tipopago.Value)
                        )
                        .GroupBy(itf => itf.fpago.tipopago)
                        .Select(g => g.Key)
                        .ToArray();
        }

        /// <summary>
        /// Holds the last client that was looked up, so repeated reads don't query again while
        /// terceroID1 stays the same.
        /// </summary>
        tercero _cliente;
        public tercero Cliente
        {
            get
            {
                if (!string.IsNullOrEmpty(Documento.terceroID1))
                {
                    // The client is loaded again when the cached id no longer matches, so a change
                    // made straight to Documento.terceroID1 is still picked up.
                    if (_cliente == null ||
                        _cliente.id != Documento.terceroID1)
                    {
                        _cliente = OC.tercero.Where(t => string.Equals(t.id, Documento.terceroID1)).FirstOrDefault();
                    }
                }
                if (string.IsNullOrEmpty(Documento.terceroID1))
                    _cliente = null;
                return _cliente;
            }
            set
            {
                // Once collection lines exist, any assignment throws, even setting null or the
                // same client.
                if (Documento.itcontabs.Count > 0)
                    throw new ApplicationException("No se puede cambiar el cliente, porque ya se encuentran recaudos en la lista");

                if (value == null)
                {
                    Documento.terceroID1 = null;
                }
                if (value != null)
                {
                    if (Documento.terceroID1 != value.id)
                    {
                        Documento.terceroID1 = value.id;
                    }
                }

                _cliente = value;
            }
        }

        public void SetCobrador(string cobradorID)
        {
            Documento.cobradorID = cobradorID;
        }

        /// <summary>
        /// Empresa.tipocalcdtofin picks the base: 1 means the total and 2 means the subtotal. Any
        /// other value leaves the base at 0, which makes both discount methods below return 0.
        /// </summary>
        public decimal GetBaseParaDescuentoFin(decimal BASETotal, decimal BASESubTotal)
        {
            decimal BASE = 0;
            switch (Empresa.tipocalcdtofin)
            {
                case 1:
                    BASE = BASETotal;
                    break;
                case 2:
                    BASE = BASESubTotal;
                    break;
            }
            return BASE;
        }

        public decimal GetDescuentoFinanciero(decimal BASETotal, decimal BASESubTotal, decimal pdtofin)
        {
            // The discount is the base times the percentage, rounded to two decimals.
            return decimal.Round(GetBaseParaDescuentoFin(BASETotal, BASESubTotal) * pdtofin.ToPercent(), 2);
        }

        public decimal GetDescuentoFinancieroPorcen(decimal BASETotal, decimal BASESubTotal, decimal valorDto)
        {
            var BASE = GetBaseParaDescuentoFin(BASETotal, BASESubTotal);
            // A zero base is replaced by 1 to avoid dividing by zero. For example, a value of 50
            // on a base of 2000 gives 2.50, but 50 on a base of 0 gives 5000.
            var porcen = (valorDto / ((BASE != 0) ? BASE : 1)) * 100;

            return decimal.Round(porcen, 2);
        }

        #region Validations

        /// <summary>
        /// The checks run in this order and throw on the first failure. The last one can also
        /// change fecha1.
        /// </summary>
        public void Validar()
        {
            ValidarTerceroVacio();
            ValidarNItcontabs();
            ValidarItfpagos();
            ValidarDifVrfpago();
            ValidarNumExterno();
            ValidarFpagoYfechaRecaudo();
        }

        public void ValidarTerceroVacio()
        {
            if (string.IsNullOrEmpty(Documento.terceroID1))
                throw new ApplicationException("No ha establecido el cliente");
        }

        public void ValidarNItcontabs()
        {
            if (Itcontabs.Count() == 0)
                throw new ApplicationException("No ha agregado ningún recaudo a la lista");
        }

        public void ValidarItfpagos()
        {
            if (Itfpagos.Count() == 0)
                throw new ApplicationException("Debe establecer como mínimo una forma de pago");

            foreach (var itf in Itfpagos)
            {
                // The zero-value check applies only when the document total is positive, so a
                // document with a zero total accepts payments of zero.
                if (Documento.vrtotal > 0 && itf.vrfpago <= 0)
                    throw new ApplicationException("El valor de una forma de pago no puede ser cero");
            }
        }

        public void ValidarDifVrfpago()
        {
            // Any difference, above or below zero, is rejected, and the message shows it formatted
            // as currency.
            var diff = DiferenciaVrfpago;
            if (diff != 0)
                throw new ApplicationException(string.Format("El total de las formas de pago es diferente al total del documento. La diferencia es de {0}", diff.ToString("$#,0.##")));
        }

        public void ValidarNumExterno()
        {
            if (string.IsNullOrEmpty(Documento.numexterno))
                throw new ApplicationException(string.Format("Debe especificar el #Recibo"));
        }

        public int DiasEntreConsignaYRecaudo()
        {
            // The result is the number of whole days from fecha1 to today. A date three days ago
            // gives 3, and a date in the future gives a negative number.
            var d1 = (DateTime)Documento.fecha1;
            return (DateTime.Now.Date - d1).Days;

        }

        #region Fpago
        /// <summary>
        /// When there is exactly one cheque, the payment date is taken from that cheque's date and
        /// no range check runs. With no cheques or with several, the current date must fall within
        /// the company's delay limit and cannot be in the future.
        /// </summary>
        public void ValidarFpagoYfechaRecaudo()
        {
            var cheques = Itfpagos.Where(i => i.cheque != null).Select(i => i.cheque);
            if (cheques.Count() == 1)
            {
                var fechaPago = cheques.First().fecha;
                Documento.fecha1 = fechaPago;
            }
            else
            {
                // plazomaxcobrocgn ==> Días máximos de retraso de cobro antes de poder generar la consignación a cuentas de clientes
                if (DiasEntreConsignaYRecaudo() > Empresa.plazomaxcobrocgn)
                    throw new ApplicationException(string.Format("La fecha del pago no puede tener un atraso mayor a {0} días. Validación para fecha de pago", Empresa.plazomaxcobrocgn.ToString()));
                // A negative day count means the payment date is after today, and that is
                // rejected.
                if (DiasEntreConsignaYRecaudo() < 0)
                    throw new ApplicationException("La fecha de pago sólo puede ser mayor si es cheque posfechado. Validación fecha pago");
            }
        }

        #endregion

        public void AsociarDocrelaAITfpagos()
        {
        }

        #endregion


    }
}
