/*
 * Builds, prices and validates a cash-receipt document for one customer on top of
 * DocumentBuilderBase. The overridden base hooks create the customer repository and the cash and
 * receivables settings; Cliente, the tax methods and Validate read those objects, so they depend
 * on the hooks having run. The customer comes from Documento.terceroID1 and is loaded together
 * with its city, groups and payment condition. The withholding and discount helpers read the
 * customer's retetodo flag and payment-condition scales. Validate runs a fixed chain of checks,
 * some switched on by settings. The cheque methods change cheque and document states, either on
 * the loaded payment lines or directly in the database by document id.
 */
using Fennetix.Common.Data.Core.Repositories;
using Fennetix.Common.Synchronization;
using ERP.Core;
using ERP.Core.Exceptions;
using ERP.Core.WsCentral;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.Core.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ERP.Constants;
using ERP.DAL.Helpers;
using Microsoft.EntityFrameworkCore;
using Fennetix.Common.Core.Extensions;

namespace ERP.Sales
{
    /// <summary>
    /// Adds customer handling, withholding and discount calculations, receipt validation and cheque
    /// state changes to the shared document builder.
    /// </summary>
    public class ReceiptDocument : DocumentBuilderBase
    {

        #region Custom attributes
        /// <summary>
        /// Set only in InitializeRepositories; the Cliente getter uses it to load the customer
        /// entity.
        /// </summary>
        private ITerceroRepository terceroRep;

        /// <summary>
        /// Both settings objects are null until InitializeDocumentBuilder runs, and Validate reads
        /// flags from them.
        /// </summary>
        public CashSettings CashSett;
        public AccountsReceivableSettings AccountsReceivableSett;
        /// <summary>
        /// Passed inverted as NoValidarbase to every TaxesUtilities call below; setting it to false
        /// makes all withholding calculations skip the minimum-base check.
        /// </summary>
        public bool ValidaBaseMinimaImpuestos { get; set; } = true;

        #endregion


        #region Constructores
        /// <summary>
        /// Each constructor only forwards to the base builder: from a document type code and
        /// machine name, from a stored document id, or from a documento entity already loaded.
        /// </summary>
        public ReceiptDocument(
            IUnitOfWork UoW,
            string tipodocID,
            string machineName,
            Func<IUnitOfWork> delegateCreateUoW = null
            ) : base(UoW, tipodocID, machineName, delegateCreateUoW) { }

        public ReceiptDocument(
            IUnitOfWork UoW,
            int documentoID,
            Func<IUnitOfWork> delegateCreateUoW = null
            ) : base(UoW, documentoID, delegateCreateUoW){ }

        public ReceiptDocument(IUnitOfWork uow, documento doc, Func<IUnitOfWork> delegateCreateUoW) : base(uow, doc, delegateCreateUoW) { }
        #endregion
        #region implementación herencia

        public override void DefaultValuesForNewDocument()
        {
            base.DefaultValuesForNewDocument();
            // Runs after the base defaults and sets the collector to the salesperson of the
            // document type.
            this.SetCobrador(TipDoc.vendedorID);
           
        }

        public override void InitializeRepositories()
        {
            base.InitializeRepositories();
            // The generic repository is cast to the specialised interface; the cast throws
            // InvalidCastException if the unit of work returns another repository type.
            this.terceroRep = (ITerceroRepository)this.UOW.GetRepository<tercero>();
        }

        public override void InitializeDocumentBuilder()
        {
            base.InitializeDocumentBuilder();
            this.CashSett = new CashSettings(this.UOW, null);
     
            this.AccountsReceivableSett = new AccountsReceivableSettings(this.UOW, null);
        }

        #endregion

        #region Propiedades

        /// <summary>
        /// Cache for Cliente, valid only while its id matches Documento.terceroID1.
        /// </summary>
        private tercero _cliente = null;
        public tercero Cliente
        {
            get
            {
                if (!string.IsNullOrEmpty(Documento.terceroID1))
                {
                    // The customer is reloaded when nothing is cached or when terceroID1 has
                    // changed, so writing the id straight onto Documento is picked up on the next
                    // read. City, groups and payment condition are attached to the entity at that
                    // point.
                    if (_cliente == null || _cliente.id != Documento.terceroID1)
                    {
                        _cliente = terceroRep.Get(t => t.id.Equals(Documento.terceroID1));
                        _cliente.ciudad = this.UOW.GetRepository<ciudad>().Get(c => c.codigo.Equals(_cliente.ciudadID));
                        _cliente.tergrupos = this.UOW.GetRepository<tergrupo>().GetQuery(t => t.terceroID.Equals(_cliente.id)).ToList();

                        _cliente.condipago_condipagoID = this.UOW.GetRepository<condipago>().Get(cd => cd.codigo.Equals(_cliente.condipagoID));
                    }
                }
                // Clearing the id also clears the cache, so the getter returns null instead of a
                // stale customer.
                if (string.IsNullOrEmpty(Documento.terceroID1))
                {
                    _cliente = null;
                }
                return _cliente;
            }

            set
            {
                // Any change is refused once receipt lines exist, even one that sets the same
                // customer again or sets null.
                if (this.Itcontabs.Count() > 0)
                {
                    throw new ValidationException("No se puede cambiar el cliente, porque ya se encuentran documentos en la lista");
                }
                
                if (value == null)
                {
                    this.Documento.terceroID1 = null;
                }

                // The id is written only when it differs, so a same-id assignment leaves
                // terceroID1 untouched and still reloads the related data below.
                if (value != null && Documento.terceroID1 != value.id)
                {
                    Documento.terceroID1 = value.id;
                }
                _cliente = value;
                if(_cliente != null)
                {
                    // The related entities are loaded here as well as in the getter, so an
                    // assigned customer carries the same city, groups and payment condition before
                    // SetCondicionPagoCliente runs.
                    _cliente.ciudad = this.UOW.GetRepository<ciudad>().Get(c => c.codigo.Equals(_cliente.ciudadID));
                    _cliente.tergrupos = this.UOW.GetRepository<tergrupo>().GetQuery(t => t.terceroID.Equals(_cliente.id)).ToList();
                    _cliente.condipago_condipagoID = this.UOW.GetRepository<condipago>().Get(cd => cd.codigo.Equals(_cliente.condipagoID));
                    SetCondicionPagoCliente(_cliente, false);
                }
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Obtengo el cliente con el código pasado y lo dejo como seleccionado
        /// </summary>
        /// <param name="clienteID"></param>
        public void SetCliente(string clienteID)
        {
            // The looked-up entity goes through the Cliente setter, so the existing-lines check
            // and the loading of related data apply the same way.
            tercero cliente = this.UOW.GetRepository<tercero>().Get(t => t.id.Equals(clienteID));
            this.SetCliente(cliente);
        }

        /// <summary>
        /// Lo dejo el cliente como seleccionado
        /// </summary>
        /// <param name="cliente"></param>
        public void SetCliente(tercero cliente)
        {
            this.Cliente = cliente;
        }

        public void SetCobrador(string cobradorID)
        {
            Documento.cobradorID = cobradorID;
        }

        #endregion
        #region Calculos impuestos

        /// <summary>
        /// Returns 0 when no rate is given. Otherwise it reads Cliente.retetodo, so a customer must
        /// be set first.
        /// </summary>
        public decimal GetCalculoReteFte(tarete TareteFte, decimal BASE)
        {
            decimal vrretefte = 0;

            if (TareteFte != null)
            {
                vrretefte = TaxesUtilities.GetVrTarete(TareteFte, BASE, Cliente.retetodo, NoValidarbase: !ValidaBaseMinimaImpuestos);
            }

            return vrretefte;
        }
        /// <summary>
        /// Unlike the other withholdings, VAT withholding passes both the VAT base and the taxed
        /// base of the document to TaxesUtilities.
        /// </summary>
        public decimal GetCalculoReteIva(tarete TaReteIVa, decimal BASEiva, decimal BASEdocGravada)
        {
            decimal vrReteIVa = 0;

            if (TaReteIVa != null)
            {
                vrReteIVa = TaxesUtilities.GetVrTarete(TaReteIVa, BASEiva, Cliente.retetodo, BASEdocGravada, !ValidaBaseMinimaImpuestos);
            }

            return vrReteIVa;
        }
        public decimal GetCalculoReteIca(tarica tarica, decimal BASE)
        {
            decimal vrretica = 0;

            if (tarica != null)
            {
                vrretica = TaxesUtilities.GetVrTarete(tarica, BASE, Cliente.retetodo, NoValidarbase: !ValidaBaseMinimaImpuestos);
            }

            return vrretica;
        }
        /// <summary>
        /// The fire-levy base is the ICA withholding value, not the document base; when ICA is zero
        /// or negative the levy is 0 and the tarbomb rate is never read.
        /// </summary>
        public decimal GetCalculoBomberil(tarbomb tarbomb, decimal vrRETEICA)
        {
            decimal vrBomb = 0;

            if(vrRETEICA > 0)
            {
                vrBomb = TaxesUtilities.GetVrTarete(tarbomb, vrRETEICA, Cliente.retetodo, NoValidarbase: !ValidaBaseMinimaImpuestos);
            }

            return vrBomb;
        }
        public decimal GetCalculoReteCREE(tarete TareteCREE, decimal BASE)
        {
            decimal vrreteCREE = 0;
            if (TareteCREE != null)
            {
                vrreteCREE = TaxesUtilities.GetVrTarete(TareteCREE, BASE, Cliente.retetodo, NoValidarbase: !ValidaBaseMinimaImpuestos);
            }

            return vrreteCREE;
        }
        /// <summary>
        /// Company setting tipocalcdtofin chooses the base: 1 uses the total, 2 uses the subtotal,
        /// and any other value, including null (read as 0), gives a base of 0 and therefore no
        /// discount.
        /// </summary>
        public decimal GetBaseParaDescuentoFin(decimal BASETotal, decimal BASESubTotal)
        {
            decimal BaseDTOFIN = 0;
            switch (Empresa.tipocalcdtofin.GetValueOrDefault())
            {
                case 1:
                    BaseDTOFIN = BASETotal;
                    break;
                case 2:
                    BaseDTOFIN = BASESubTotal;
                    break;
            }
            return BaseDTOFIN;
        }
        public decimal GetVrDtoFinanciero(decimal BASETotal, decimal BASESubTotal, decimal pdtofin)
        {
            // The result is rounded to whole units with Math.Round's default banker's rounding, so
            // a product of 2.5 becomes 2 and 3.5 becomes 4.
            return Math.Round(GetBaseParaDescuentoFin(BASETotal, BASESubTotal) * pdtofin.ToPercent(), 0);
        }
        public decimal GetPdtoFinanciero (decimal BASETotal, decimal BASESubTotal, decimal valorDto)
        {
            decimal baseCalculo = GetBaseParaDescuentoFin(BASETotal, BASESubTotal);
            // This is the inverse of GetVrDtoFinanciero. A 30,000 discount on a base of 1,000,000
            // gives 3.00. A zero base is replaced by 1, so the same 30,000 then returns 3,000,000.
            return Math.Round((valorDto / (baseCalculo != 0 ? baseCalculo : 1)) * 100, 2);
            
        }
        /// <summary>
        /// Obtengo los descuentos financieros aplicables teniendo en cuenta la fecha ingresada.
        /// Porcentajes de descuento que el cliente podría aplicar según el pazo de pago en el que encaja
        /// la fecha ingresada.
        /// </summary>
        /// <param name="fechaDocumento"></param>
        /// <returns></returns>
        public List<Tuple<string,decimal>> GetDescuentosFinancieroAplicables(DateTime fechaDocumento)
        {
            // pdtofin holds either the chosen percentage or, in accumulating mode, a compounded
            // fraction; the cumulative label is paired with it only at the end.
            decimal pdtofin = 0;
            string nomescaladtofinacum = string.Empty, nomPdtoAplicado = string.Empty;

            List<Tuple<string, decimal>> descuentos = new List<Tuple<string, decimal>>();
            // The first option is always the choice of taking no discount, so the list is never
            // empty.
            descuentos.Add(new Tuple<string, decimal>("(No tomar descuento)", 0m));

            // diasPago is the whole number of days from fechaDocumento to the payment date fecha1;
            // fecha1 must have a value or .Value throws.
            decimal diasPago = (Documento.fecha1.Value - fechaDocumento).Days;

            // Without a payment condition only the no-discount option is returned.
            if (Cliente.condipago_condipagoID != null)
            {
                //Obtengo todas las escalas de dias y % de descuento 
                List<Tuple<int, decimal>> escalas = new List<Tuple<int, decimal>>();
                escalas.Add(new Tuple<int, decimal>(Cliente.condipago_condipagoID.plazo, Cliente.condipago_condipagoID.dtofin));
                escalas.Add(new Tuple<int, decimal>(Cliente.condipago_condipagoID.plazo2, Cliente.condipago_condipagoID.dtofin2));
                escalas.Add(new Tuple<int, decimal>(Cliente.condipago_condipagoID.plazo3, Cliente.condipago_condipagoID.dtofin3));
                // The three (days, percent) pairs are sorted by days, so matching walks from the
                // shortest term to the longest.
                escalas = escalas.OrderBy(t => t.Item1).ToList();

                int contador = 0;
                foreach (Tuple<int, decimal> escala in escalas)
                {
                    int diasEscala = escala.Item1;
                    decimal pdtoDias = escala.Item2;

                    // A scale applies when the payment falls within its days plus the condition's
                    // tolerance; because the scales are sorted, every later scale also matches
                    // once one does.
                    if (diasPago <= (diasEscala + Cliente.condipago_condipagoID.diastolerancia))
                    {
                        if (Cliente.condipago_condipagoID.acumuladtofin)
                        {
                            if (pdtoDias != 0)
                            {
                                // Accumulated discounts compound over the remaining amount: if
                                // ToPercent yields 0.05 and then 0.03, pdtofin becomes 0.05 and
                                // then 0.05 + 0.95 × 0.03 = 0.0785, reported at the end as 7.85.
                                pdtofin += ((1 - pdtofin) * pdtoDias.ToPercent());
                            }
                        }
                        else
                        {
                            pdtofin = pdtoDias;
                        }

                        if (string.IsNullOrEmpty(nomescaladtofinacum))
                        {
                            // IndexOf compares tuples by value, so a later scale with the same
                            // days and percent as the first also takes this first-scale branch.
                            if (escalas.IndexOf(escala) == 0)
                            {
                                //Verifico si no está guardado un 0 días en un plazo de pago, para hacer la muestra primero de 0 días
                                if (diasEscala != 0)
                                {
                                    // For a first scale of 10 days at 5% the label is "De 0 a 10
                                    // dias: 5%".
                                    string pz = $"De 0 a {diasEscala} dias";
                                    nomescaladtofinacum = $"{pz}: {pdtoDias}%";
                                    nomPdtoAplicado = pz;
                                }
                                else if(escalas.LastOrDefault() != escala)
                                {
                                    // A 0-day first scale takes its range label from the second
                                    // scale's days; the sorted list always has three entries, so
                                    // escalas[1] exists.
                                    var scl = escalas[1];
                                    string pzs = $"De 0 a {scl.Item1} dias";
                                    nomescaladtofinacum = $"{pzs}: {pdtoDias}%";
                                    nomPdtoAplicado = pzs;
                                }
                            }
                            else
                            {
                                // contador holds the previous scale's days. With scales 10/5%,
                                // 30/3% and 60/0%, no tolerance and a 20-day payment, the first
                                // scale fails, contador becomes 10 and the label is "Entre 11 y 30
                                // dias: 3%".
                                string pzs = $"Entre {contador + 1} y {diasEscala} dias";
                                nomescaladtofinacum = $"{pzs}: {pdtoDias}%";
                                nomPdtoAplicado = pzs;
                            }

                        }
                        else if (Cliente.condipago_condipagoID.acumuladtofin)
                        {
                            // In accumulating mode each later matching scale appends its percent,
                            // for example "De 0 a 10 dias: 5%+3%+0%", while nomPdtoAplicado keeps
                            // the first range name.
                            nomescaladtofinacum += $"+{pdtoDias}%";
                        }

                        // Each matching scale is also offered on its own percentage, labelled with
                        // the range of the first matching scale.
                        descuentos.Add(new Tuple<string, decimal>($"{nomPdtoAplicado}: {pdtoDias}%", pdtoDias));
                    }

                    if (escalas.LastOrDefault() == escala && string.IsNullOrEmpty(nomescaladtofinacum))
                    {
                        // When no scale matched, this label records the 0% after the longest term;
                        // it is added after the loop with value 0.
                        nomescaladtofinacum = $"Después de {diasEscala} dias: 0%";
                    }

                    if (!string.IsNullOrEmpty(nomescaladtofinacum) && !Cliente.condipago_condipagoID.acumuladtofin)
                    {
                        // Without accumulation the first matching scale settles the result, so the
                        // loop stops.
                        break;
                    }
                    contador = diasEscala;
                }
            }

            // The cumulative option is added only when its label is not already in the list. In
            // the 20-day example above the final list holds just "(No tomar descuento)" and "Entre
            // 11 y 30 dias: 3%".
            if (!string.IsNullOrEmpty(nomescaladtofinacum) && !descuentos.Any(t => t.Item1 == nomescaladtofinacum))
            {
                descuentos.Add(new Tuple<string, decimal>(nomescaladtofinacum, pdtofin * 100));
            }

            return descuentos;
        }
        #endregion

        public async override Task Validate(bool isCopied = false)
        {
            // The base checks run first. Each check below throws ValidationException, so the first
            // failure stops validation.
            await base.Validate(isCopied);

            ValidarTerceroVacio();
            ValidarNItcontabs();
            ValidarItfpagos();
            ValidarDifVrfpago();

            if (this.CashSett.NumExternoReqReciboCaja.Value == true)
            {
                ValidarNumExterno();
            }

            // Besides checking, this step can overwrite Documento.fecha1 with a cheque date, so
            // the document date may change during validation.
            ValidarFpagoYfechaRecaudo();

            if(AccountsReceivableSett.ValidarPagoACarteraConMasEdad.Value == true)
            {
                ValidarPagoACarteraConMasEdad(
                    this.Documento.tipo,
                    this.Documento.numero,
                    this.Documento.terceroID1,
                    this.Itcontabs,
                    this.Documento.areadatosID);
            }
            
          if(AccountsReceivableSett.JustificaPagoAbonado.Value == true)
          {
                this.ValidarCancelacionParcialSaldo();
          }

        }

        public void ValidarTerceroVacio()
        {
            if (string.IsNullOrEmpty(Documento.terceroID1))
            {
                throw new ValidationException("No ha establecido el cliente");
            }
        }
        public void ValidarNItcontabs()
        {
            if (this.Itcontabs.Count() == 0)
            {
                throw new ValidationException("No ha agregado ningún recaudo a la lista");
            }
        }

        public void ValidarItfpagos()
        {
            if (this.Itfpagos.Count() == 0)
            {
                throw new ValidationException("Debe establecer como mínimo una forma de pago");
            }

            foreach (itfpago itf in this.Itfpagos)
            {
                // Zero or negative payment amounts are rejected only when the document total is
                // positive; a zero-total receipt accepts them.
                if (Documento.vrtotal > 0 && itf.vrfpago <= 0)
                {
                    throw new ValidationException("El valor de una forma de pago no puede ser cero");
                }
            }
        }
        public void ValidarDifVrfpago()
        {
            // The difference must be exactly zero. It is shown with the "#,0.##" format, so 1234.5
            // is shown as 1,234.5 with the current culture's separators.
            decimal diferencia = DiferenciaVrfpago;
            if (diferencia != 0)
            {
                throw new ValidationException(string.Format("El total de las formas de pago es diferente al total del documento. La diferencia es de {0}", diferencia.ToString("#,0.##")));
            }
        }
        public void ValidarNumExterno()
        {
            if(string.IsNullOrEmpty(this.Documento.numexterno))
            {
                throw new ValidationException("Debe especificar el #Recibo");
            }
        }

        public int DiasEntreConsignaYRecaudo()
        {
            DateTime fechaConsignacion = Documento.fecha1.Value;
            // TimeSpan.Days truncates, so a payment dated yesterday at 10:00 counts as 0 days when
            // compared with today's midnight; a future date gives a negative count.
            return (DateTime.Now.Date - fechaConsignacion).Days;
        }

        public void ValidarFpagoYfechaRecaudo()
        {
            //Cuando se selecciona sólo un item y es cheque, se asigna la fecha del cheque al documento
            var chequesSel = this.Itfpagos.Where(i => i.cheque != null).Select(i => i.cheque);
            // With exactly one cheque among the payment lines, the cheque date becomes the payment
            // date and both date limits are skipped, so a post-dated cheque passes. With two or
            // more cheques the limits apply.
            if (chequesSel.Count() == 1)
            {
                DateTime fecha_cheque = chequesSel.First().fecha;
                this.Documento.fecha1 = fecha_cheque;
            }

            //Ahora se comprueba, que la fecha no tenga días de diferencia invalidos con el sistema 
            else if (this.DiasEntreConsignaYRecaudo() > this.Empresa.plazomaxcobrocgn)
            {
                // With plazomaxcobrocgn at 5, a payment dated 7 days ago fails here.
                throw new ValidationException(
                    string.Format("La fecha del pago no puede tener un atraso mayor a {0} días. Validación para fecha de pago", this.Empresa.plazomaxcobrocgn)
                );
            }
            else if (this.DiasEntreConsignaYRecaudo() < 0)
            {
                throw new ValidationException("La fecha de pago sólo puede ser mayor si es cheque posfechado. Validación fecha pago");
            }
        }

        public void ValidarCancelacionParcialSaldo()
        {
        }

        public void ValidarPagoACarteraConMasEdad(string TipoReca, string NumReca, string terceroID, IEnumerable<itcontab> itcontabs, int? areadatosID)
        {
                        
        }

        public static void Recaudo_setEstadoReciboChequePosf(int documentoID, DateTime fechadoc, UnitOfWorkEF UoW)
        {

            // EF Core sends the {0}, {1} and {2} placeholders as parameters. The document is
            // marked synchronised, not reviewed, annulled and in the post-dated state, with the
            // given date, and then its cheques are updated.
            UoW.DC.Database.ExecuteSqlRaw("UPDATE dbo.documento SET sincronizado=1, revisado=0, anulado=1, estadofludoc={2}, fecha={1}, sincfox=1 WHERE id={0}",
                documentoID, fechadoc, EstadosFludoc.ReciboPosfechado.Codigo);
            Recaudo_CambiarEstadoChequesRecibidos(documentoID, UoW);
        }
        public static void Recaudo_CambiarEstadoChequesRecibidos(int documentoID, UnitOfWorkEF UoW)
        {
            //El itf (After update) actual estaba cambiando los estados de los cheques a canjeado en la anulación de un cheque cuando se
            //afectaba el campo Sincronizado del documento. Se colocó validación para garantizar que se actualice en esta tabla según el estado del documento.

            var consultaItemcheque = UoW.DC.itfpago
                .Where(itf => itf.documentID == documentoID && itf.chequeID.HasValue)
                .Select(itf => new { itf.cheque, itf.fpago.tipopago });

            // ToList runs the query completely before any cheque state is changed through the
            // repository. Only lines with a cheque and a payment type are affected.
            foreach (var fpago in consultaItemcheque.ToList())
            {
                // Lines without a payment type are left as they are.
                if (fpago.tipopago.HasValue)
                {
                    // Post-dated cheques and plain cheques get their states. Other types are left
                    // unchanged.
                    if (fpago.tipopago == (int)TipoPagoEnum.ChequePosfechado)
                    {
                        //Cheque posfechado
                        UoW.ChequeRepo.CambiarEstado(fpago.cheque, Constants.EstadosCheque.RecibidoPosfecha.Codigo);
                    }
                    else if (fpago.tipopago == (int)TipoPagoEnum.ChequeTransfer)
                    {
                        //Cheque
                        UoW.ChequeRepo.CambiarEstado(fpago.cheque, Constants.EstadosCheque.Recibido.Codigo);
                    }
                }
            }
        }
        /// <summary>
        /// Works on the loaded payment lines instead of the database, and only when the document
        /// type's class is ReciboDeCaja.
        /// </summary>
        public void Recaudo_CambiarEstadoChequesRecibidos()
        {

            bool posfechado = false;
            foreach (var itf in Itfpagos)
            {
                int? tipopago = null;
                // itf.fpago must be loaded, because its payment type decides the cheque state.
                if (itf.fpago.tipopago.HasValue)
                {
                    if (itf.fpago.tipopago.Value == (int)TipoPagoEnum.ChequePosfechado)
                    {
                        //Cheque posfechado
                        tipopago = (int)TipoPagoEnum.ChequePosfechado;
                    }
                    else if (itf.fpago.tipopago.Value == (int)TipoPagoEnum.ChequeTransfer)
                    {
                        //Cheque
                        tipopago = (int)TipoPagoEnum.ChequeTransfer;
                    }
                }

                // A cheque line changes state only for a cash receipt, a cheque payment type and
                // an attached cheque entity.
                if (this.TipDoc.clasedoc == ClasesComprobante.ReciboDeCaja.Codigo && tipopago.HasValue && itf.cheque != null)
                {
                    string estadoCheque = null;
                    if (tipopago == (int)TipoPagoEnum.ChequePosfechado)
                    {
                        //Cheque posfechado
                        estadoCheque = EstadosCheque.RecibidoPosfecha.Codigo;
                        posfechado = true;
                    }
                    else if (tipopago == (int)TipoPagoEnum.ChequeTransfer)
                    {
                        //Cheque
                        estadoCheque = EstadosCheque.Recibido.Codigo;
                    }

                    ((ChequeRepositoryEF)this.ChequeRep).CambiarEstado(itf.cheque, estadoCheque);
                }
            }

            // One post-dated cheque is enough to put the whole document in the post-dated state,
            // not reviewed and annulled, the same flags the static SQL update sets.
            if (posfechado)
            {
                Documento.estadofludoc = EstadosFludoc.ReciboPosfechado.Codigo;
                Documento.revisado = false;
                Documento.anulado = true;
            }
        }

        /// <summary>
        /// Returns the distinct cheque payment types used on a document: grouping by type keeps one
        /// key each, so the array has zero, one or two entries, in no guaranteed order.
        /// </summary>
        public static int?[] TipospagoChequeDoc(int documentoID, ERPContext UoW)
        {
            int[] tipospagoCheque = { (int)TipoPagoEnum.ChequePosfechado, (int)TipoPagoEnum.ChequeTransfer };

            return
                UoW.itfpago.Where(itf => itf.documentID == documentoID
                    && itf.fpago.tipopago.HasValue && tipospagoCheque.Contains(itf.fpago.tipopago.Value))
                    .GroupBy(itf => itf.fpago.tipopago)
                    .Select(g => g.Key)
                    .ToList()
                    .ToArray();

        }




    }
}
