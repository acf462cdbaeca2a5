/*
 * Checks a sales document's payment lines against the customer's advance balances, credit limit,
 * credit expiry and overdue receivables, and moves attached cheques to their received states. Each
 * payment line is sorted by the type of the ledger account behind its payment method. Prepayment
 * accounts feed the advance check, and receivable (CxC) accounts feed the credit check. Lines
 * already loaded from the database are measured through the Entity Framework change tracker (OC),
 * so an edited document does not count its own earlier payments against the customer.
 * ValidarCarteraYCupo reports each failed rule by throwing, and it consults optional callbacks to
 * override the limit or to warn about an allowed overdue balance.
 */
using ERP.Constants;
using ERP.Core;
using ERP.Core.Exceptions;
using ERP.DAL;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Default;
using ERP.Entities.Queries.Sales;
using ERP.Entities.Results.Accounting;
using ERP.Entities.Results.Sales.Documents;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using ERP.Entities.Results.AccountsReceivable;

namespace ERP.Sales
{
    public partial class SalesDocument
    {

        /// <summary>
        /// Verifica si alguna forma de pago de anticipo supera el saldo disponible de su cuenta
        /// y retorna el total del saldo de anticipo
        /// </summary>
        /// <param name="FormasPago">Liniestdoc de la factura FormasPago</param>
        public (bool, decimal) ValidarPagoAnticipo(IEnumerable<itfpago> FormasPago)
        {
            // Keeps only lines whose payment method uses a PagoAnticipadoCXP account, and reads
            // the customer's advance balance for that account with its sign flipped. Lines that
            // are not new have their stored vrfpago added back, because that amount already
            // reduced the balance. Example: a balance of 100 and a stored line of 40 edited to 120
            // give a real balance of 140 against a total of 120, so the account passes. Lines are
            // grouped by account, and the balance read for the first line in each group is used.
            var result = FormasPago.Where(itf => itf.fpago != null && this.UoWEF.CuentaRepo.CuentaPerteneceAlTipoEspecificado(itf.fpago.cuentaID, TipoCuentaEnum.PagoAnticipadoCXP))
                .Select(itf => new { itf, saldocuenta = this.UoWEF.TerceroRepo.SaldoAnticipoCXP_Cli(this.Documento.terceroID1, itf.fpago.cuentaID, false) * -1 })
                .Select(a => new { a, ItfOriginalValue = OC.Entry(a.itf).State != EntityState.Added ? OC.Entry(a.itf).OriginalValues : null })
                .Select(a => new { itf = a.a.itf, saldocuenta = a.a.saldocuenta, ItfOriginalValue = a.ItfOriginalValue })
                .GroupBy(a => a.itf.fpago.cuentaID)
                .Select(g => new { g, Key = g.Key })
                .Select(a => new { a, totalvrfpago = a.g.Sum(t => t.itf.vrfpago) })
                .Select(a => new { a, saldocuentareal = a.a.g.First().saldocuenta + a.a.g.Sum(t => t.ItfOriginalValue != null ? Convert.ToDecimal(t.ItfOriginalValue["vrfpago"]) : 0) })
                .Select(a => new { cuentaID = a.a.a.Key, totalvrfpago = a.a.totalvrfpago, saldocuentareal = a.saldocuentareal })
                .ToList();

            // The available balance is counted once per account, even when several payment
            // lines use the same account.
            var totalanticipo = result.Sum(r => r.saldocuentareal);

            // The flag is true when any single account's payment total exceeds its real balance.
            // The second value is the sum of real balances across all accounts.
            return (result.Where(p => p.totalvrfpago > p.saldocuentareal).Any(), totalanticipo);
        }

        /// <summary>
        /// Runs only for sales invoices, for POS invoices, and for orders when the company setting
        /// allows it, and never for an independent cash register (EsCajaIndependiente). Nothing is
        /// checked when the document has no credit payment.
        /// </summary>
        public void ValidarCarteraYCupo()
        {
            if ((TipDoc.clasedoc == ClasesComprobante.FacturaDeVenta.Codigo || TipDoc.clasedoc == ClasesComprobante.FacturaPOS.Codigo ||
            (TipDoc.clasedoc == ClasesComprobante.Pedido.Codigo &&
            SalesCompanySett.PermitirValidarCupoCarteraPedido.Value)) && !EsCajaIndependiente)
            {
                

                var vrpago = VrPagoAcredito();
                if (vrpago > 0)
                {



                    // The new credit amount is passed together with the credit total of deleted
                    // payment lines and the payment condition's tolerance days, which may be null.
                    var carteraInfo = this.TerceroRep!.GetCarteraInfo(Documento.terceroID1, vrpago, TotalVrPagoCreditoAlmacenado, diasTolerancia: Cliente.condipago_condipagoID?.diastolerancia);

                    // Expiry is compared with today's date at midnight, so credit that expires
                    // today is still accepted. The date in the message is formatted as a long date
                    // in the es-MX culture.
                    if (carteraInfo.FechaExpira != null)
                        if (carteraInfo.FechaExpira < new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day))
                            throw new FechaExpiracionCarteraException($"La cartera del cliente {Documento.tercero.nombrecompleto} " +
                                $"ha expirado el dia {carteraInfo.FechaExpira.Value.ToString("D", System.Globalization.CultureInfo.CreateSpecificCulture("es-MX"))}" +
                                ", debe renovar la fecha de expiracion de cartera");

                    // A customer with a zero limit skips the limit check when
                    // NOValidarCupoCeroCliente is set.
                    if (!(carteraInfo.Cupo == decimal.Zero && (bool)SalesCompanySett.NOValidarCupoCeroCliente!))
                    {

                        if (carteraInfo.Cupodisponible <= 0)
                        {
                            // When the callback is set, its answer replaces
                            // PermitidoSobrepasarCupo; otherwise the value already held decides.
                            // Example: a limit of 1000 and a balance of 1250 produce a message
                            // showing $250.
                            if (LlamarHabilitacionCupoPorUsuario != null) PermitidoSobrepasarCupo = LlamarHabilitacionCupoPorUsuario(carteraInfo);

                            if (!PermitidoSobrepasarCupo)
                            {
                                throw new CupoNoDisponibleException("El cupo de cartera no es suficiente, se sobrepasó el cupo en: " +
                                                (carteraInfo.SaldoCartera - carteraInfo.Cupo).ToString("$#,0.##"));
                            }
                        }
                    }

                    //Verificar la calificacion en el estado de cartera principal
                    if (SalesCompanySett.NoFacturarConCarteraVencida.Value)
                    {

                        // Applies only when the setting forbids invoicing with overdue balances,
                        // and only to customers whose rating is not Excelente.
                        if (carteraInfo.CarteraVencida > 0 && carteraInfo.Calificacion != CalificacionesCartera.Excelente.Codigo)
                        {
                            var msg = "El cliente tiene cartera vencida por valor de: " + carteraInfo.CarteraVencida.ToString("$#,0.##");

                            // Invoicing goes ahead when the user is not in the role denied this
                            // permission, or when the customer holds a temporary permission.
                            if (!OC.CurrentUserIsMemberRoleDenied(RolesPermiso.PermitirFacturarClientesConCarteraVencida, false) ||
                                    carteraInfo.PermitidoTemporalFacturarConCarteraVencida)
                            {
                                if (carteraInfo.PermitidoTemporalFacturarConCarteraVencida)
                                {
                                    // The temporary permission is cleared on the tracked client
                                    // entity once it has been used.
                                    Cliente.cliente.permcartvencidatmp = false;
                                }

                                LlamarMensajeCarteraVencidaPermitidaTemporal?.Invoke("El cliente tiene cartera vencida, sin embargo se dejará facturar porque el usuario o cliente actual tiene permiso");
                            }
                            else
                            {
                                throw new CarteraVencidaException(msg);
                            }
                        }
                    }

                }

            }
        }

        /// <summary>
        /// The customer's total receivable balance is queried once and then cached in
        /// _CarteraActual for the life of this object.
        /// </summary>
        private decimal CarteraActual
        {
            get
            {
                if (_CarteraActual == null)
                {
                    _CarteraActual = this.TerceroRep!.GetTotalCartera(Cliente.id, Documento.tipo, Documento.numero, Documento.areadatosID, TipDoc.clasedoc);
                }
                return _CarteraActual!.Value;
            }
        }

        private decimal CupoCliente
        {
            get
            {

                // Unlike CarteraActual, the limit is queried again on every read, and the field
                // only keeps the last value.
                _CupoCliente = ((UnitOfWorkEF)UOW).TerceroRepo.Cupo(Cliente?.id);
                return _CupoCliente;
            }
        }

        /// <summary>
        /// Obtiene el valor total de Pagos a Credito
        /// </summary>
        public decimal VrPagoAcredito()
        {
            // Only lines that have a payment method code and whose account is a receivable (CxC)
            // account count as credit.
            return Itfpagos.Where(itf => !string.IsNullOrEmpty(itf.fpagoID) 
                && ((UnitOfWorkEF)UOW).CuentaRepo.CuentaPerteneceAlTipoEspecificado(itf.fpago.cuentaID, TipoCuentaEnum.CxC))
                .Sum(itf => itf.vrfpago);

        }

        /// <summary>
        /// Hace la suma de las forma de pago en cuenta de cartera que ya estaban agregadas en el foreach de validación
        /// </summary>
        public decimal TotalVrPagoCreditoAlmacenado
        {
            get
            {
                decimal total = 0;
                // Reads the change tracker's entries marked Deleted, whose original values still
                // hold the payment method code and amount. The list is materialized before the
                // loop starts.
                foreach (var entity in OC.ChangeTracker.Entries<itfpago>().Where(itf => itf.State == EntityState.Deleted).ToList())
                {
                    string fpagoorigID = entity.OriginalValues["fpagoID"].ToString();
                    fpago fp = OC.fpago.SingleOrDefault(fp => fp.codigo == fpagoorigID);
                    // A deleted line counts when its account is either a receivable account or a
                    // customer prepayment account.
                    if (((UnitOfWorkEF)UOW).CuentaRepo.CuentaPerteneceAlTipoEspecificado(fp.cuentaID, TipoCuentaEnum.CxC)
                        | ((UnitOfWorkEF)UOW).CuentaRepo.CuentaPerteneceAlTipoEspecificado(fp.cuentaID, TipoCuentaEnum.PagoAnticipadoCXC))
                    {
                        // Adds the originally stored vrfpago, not any later edited value.
                        total += (decimal)entity.OriginalValues["vrfpago"];
                    }
                }
                return total;

            }
        }

        /// <param name="documentoID"></param>
        /// <param name="UoW"></param>
        public static void setEstadoReciboChequePosf(int documentoID, UnitOfWorkEF UoW)
        {
            // Loads the cheques on this document's postdated-received payment lines and sets each
            // one to RecibidoPosfecha through the repository of the unit of work passed in.
            var cheques = UoW.DC.itfpago
                .Where(itf => itf.documentID == documentoID && itf.chequeID != null
                && itf.fpago.tipopago == FormaPagoTipo.PosfechadoRecibido).Select(itf => itf.cheque).ToList();

            foreach (var cheque in cheques)
            {
                UoW.ChequeRepo.CambiarEstado(cheque, EstadosCheque.RecibidoPosfecha.Codigo);
            }
        }


        public void CambiarEstadoCheques()
        {
            foreach (var itf in Itfpagos)
            {
                String estado = null;
                // Postdated-received payments map to RecibidoPosfecha and plain cheques map to
                // Recibido. Other types leave estado null, so their lines are skipped.
                switch (itf.fpago.tipopago)
                {
                    case ERP.Constants.FormaPagoTipo.PosfechadoRecibido:
                        estado = EstadosCheque.RecibidoPosfecha.Codigo;

                        break;
                    case ERP.Constants.FormaPagoTipo.cheque:
                        estado = EstadosCheque.Recibido.Codigo;
                        break;
                    default:
                        break;
                }

                // State changes apply only to sales invoices, POS invoices and sales debit notes.
                if (!String.IsNullOrEmpty(estado) &&
                            (TipDoc.clasedoc == ClasesComprobante.FacturaDeVenta.Codigo ||
                             TipDoc.clasedoc == ClasesComprobante.FacturaPOS.Codigo ||
                             TipDoc.clasedoc == ClasesComprobante.NotaDebitoVenta.Codigo))
                {
                    // Lines without an attached cheque are ignored, even when their payment type
                    // is a cheque.
                    if (itf.cheque is not null)
                        ((ChequeRepositoryEF)ChequeRep!).CambiarEstado(itf.cheque, estado);
                }
            }
        }



    }
}
