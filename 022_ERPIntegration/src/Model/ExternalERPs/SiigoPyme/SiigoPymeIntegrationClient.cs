/*
 * Converts sales invoices, sales returns and cash receipts from the EF Core unit of work into
 * lists of MovContabGenTemplate rows, one row per accounting line, and writes them to an Excel
 * workbook. ExportarBloqueFacturas loads each document with its type and third party, passes it to
 * ConvertirFactura or ConvertirReciboCaja, and joins the non-null results. It then writes the file
 * and calls SaveChanges, which stores the state value each successful conversion set on its
 * document. ConvertirFactura builds its rows in a fixed order, and the withholding pairs it uses
 * come from GetItcontabsReteItem. Account codes pass through GetCuentaFormatoSiigo, and
 * withholding and missing-cross-document problems go into the shared Errores text while the
 * affected document returns null.
 */
using Fennetix.Common.DataIO.Excel;
using Fennetix.Common.Core.Extensions;
using ERP.Constants;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results.Document;
using ERP.Integration.Dtos.SiigoPyme.Templates;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace ERP.Integration.Model.ExternalERPs.SiigoPyme
{
    /// <summary>
    /// One instance works on one unit of work, and its Errores text keeps growing across every
    /// document it converts.
    /// </summary>
    public class SiigoPymeIntegrationClient
    {
        /// <summary>
        /// Gives both raw table access through DC and the document projection through
        /// DocumentoRepo. Entity changes made by the converters, such as estado, stay pending until
        /// ExportarBloqueFacturas saves through the same context.
        /// </summary>
        private readonly UnitOfWorkEF _UoW;
        /// <summary>
        /// Messages are added with +=, so the first one is appended to a null value. Nothing in
        /// this class clears it, so text from earlier calls stays for later readers.
        /// </summary>
        public string Errores { get; set; }

        public SiigoPymeIntegrationClient(UnitOfWorkEF unitOfWorkEF)
        {
            _UoW = unitOfWorkEF;
        }

        /// <summary>
        /// Reads doc.tipodoc and doc.tercero directly, so both must already be loaded. Secuencia is
        /// always movs.Count + 1, so the order of the five loops below sets the sequence numbers:
        /// item income or return lines first, then payment-form lines, grouped remaining ledger
        /// lines, withholding pairs, and zero-value inventory lines. Returns null without touching
        /// estado when withholding errors are found.
        /// </summary>
        public async Task<List<MovContabGenTemplate>> ConvertirFactura(documento doc)
        {
            List<MovContabGenTemplate> movs = new List<MovContabGenTemplate>();

            // Ledger lines of the document, with their account and the related document's
            // installments. Lines tied to a payment installment feed the payment-form loop, and
            // the rest feed the grouped loop.
            var itContabImportacion = _UoW.DC.itcontab.Include(itc => itc.cuenta).Include(itc => itc.documentorela.itfpagos).Where(itc => itc.documentID == doc.id).ToList();
            // Projection that gives, per article, its account group: income, sales-return and
            // inventory accounts, looked up by ArticuloID in the loops below.
            var docForExport = _UoW.DocumentoRepo.GetDocumentForContabResult(doc.id);
            var itartsForRete = docForExport.ItartsForContabResults;
            var itartsConIngre = docForExport.ItartsForContabResults;
            // Document items with each article's withholding rate and both of its accounts, so
            // GetItcontabsReteItem can build withholding pairs without further queries.
            var itarsDoc = _UoW.DC.itart.Include(ita => ita.articulo.tarete.cuenta_cuentaID).Include(ita => ita.articulo.tarete.cuentainversa).Where(ita => ita.documentID == doc.id).ToList();

            string vendedor = "";
            // Stays ' ' for any other document class. In that case, like 'J', the income loop
            // takes the return account and the withholding pairs use the non-'F' sides.
            char tipoComp = ' ';
            // Default cost center used only by the payment-form rows; it is replaced by the first
            // item cost center found below.
            int ccosto = 1;
            // Document type codes for which withholding lines are not computed, leaving the
            // default empty result.
            List<string> ccostosDefault = new List<string>
            {
                "F316",
                "F317"
            };

            if (doc.tipodoc.clasedoc == ClasesComprobante.FacturaDeVenta.Codigo
                || doc.tipodoc.clasedoc == ClasesComprobante.FacturaPOS.Codigo)
            {
                tipoComp = 'F';
                vendedor = doc.vendedorID;
            }
            else if (doc.tipodoc.clasedoc == ClasesComprobante.DevolucionesEnVenta.Codigo)
            {
                tipoComp = 'J';
                vendedor = doc.vendedorID;
            }

            // Default of an empty list and empty text, so the error check and the withholding loop
            // still work when the calculation is skipped.
            var itcontabsResumidosErrorCalcRetes = (new List<ItContabResumido>(), string.Empty);
            if (!ccostosDefault.Contains(doc.tipodoc.codigo))
            {
                itcontabsResumidosErrorCalcRetes = GetItcontabsReteItem(itarsDoc, tipoComp);
            }
            
            // A single withholding error rejects the whole document. No rows are returned, estado
            // is left unchanged, and ExportarBloqueFacturas just skips the null.
            if (!string.IsNullOrEmpty(itcontabsResumidosErrorCalcRetes.Item2))
            {
                Errores += $"El documento de tipo y numero {doc.tipo}-{doc.numero} tiene errores en las retenciones.\n" +
                           $"{itcontabsResumidosErrorCalcRetes.Item2}";
                return null;
            }

            int codigoComprobante;
            // Drops a leading letter from the type code, so "F12" and "12" both give 12.
            if (Char.IsLetter(doc.tipo[0]))
            {
                codigoComprobante = Convert.ToInt32(doc.tipo.Substring(1));
            }
            else
            {
                codigoComprobante = Convert.ToInt32(doc.tipo);
            }

            string tercero;
            int sucursal = 0;
            // With no parent, the third party's own ID is the NIT and the branch stays 0.
            if (doc.tercero.idpadre == null)
            {
                tercero = doc.terceroID1;
            }
            else
            {
                // With a parent, the parent's ID is the NIT and the branch is the number after the
                // first underscore, so "123_2" gives branch 2. With no underscore, IndexOf gives
                // -1 and the whole ID is converted.
                tercero = doc.tercero.idpadre;
                var lastIndex = doc.terceroID1.IndexOf('_');
                sucursal = Convert.ToInt32(doc.terceroID1.Substring(lastIndex + 1));
            }

            // Takes the cost center of the first item whose article has one, for example items
            // with null then "5" give 5. Otherwise the default 1 is kept.
            if (itarsDoc.Count > 0)
            {
                var itDoc = itarsDoc.FirstOrDefault(a => a.articulo.ccostoID != null);
                if (itDoc != null)
                {
                    ccosto = Convert.ToInt32(itDoc.articulo.ccostoID);
                }
            }
            // One row per item on its income account for invoices, or its return account
            // otherwise, valued at the item total with its VAT rate and amount. It is credited, or
            // debited for returns. First throws when the article has no projection entry or its
            // group has no income or return accounts.
            foreach (var itConIngre in itarsDoc)
            {
                string cuentaID;
                if (tipoComp == 'F')
                {
                    cuentaID = itartsConIngre.First(itcon => itcon.ArticuloID == itConIngre.articuloID).GrupoCtasResult.CtasIngreDevResults.First()
                        .CtaIngreID;
                }
                else
                {
                    cuentaID = itartsConIngre.First(itcon => itcon.ArticuloID == itConIngre.articuloID).GrupoCtasResult.CtasIngreDevResults.First()
                        .CtaDevVenID;

                }
                // First throws when no account has this code.
                var cuenta = _UoW.DC.cuenta.First(c => c.codigo == cuentaID);

                // ZonaID reuses the seller ID parsed as a number. GrupoArtID and ArticuloID keep
                // only the last 4 and 6 characters of their codes, so "AB000123" gives 123.
                // Modification date and time are packed as yyyyMMdd and HHmmss integers, or 0 when
                // absent.
                var movContabCtaIngreDev = new MovContabGenTemplate
                {
                    TipoComprobante = tipoComp,
                    CodigoComprobante = codigoComprobante,
                    Numerocomprobante = Convert.ToInt64(doc.numero),
                    CuentaContable = GetCuentaFormatoSiigo(cuenta),
                    DebitoCredito = tipoComp == 'J' ? 'D' : 'C',
                    VrSecuencia = itConIngre.vrtotal,
                    AnoDoc = doc.fecha.Year,
                    MesDoc = doc.fecha.Month,
                    DiaDoc = doc.fecha.Day,
                    VendedorID = vendedor,
                    CiudaID = doc.tercero.ciudadID == null ? 0 : Convert.ToInt32(doc.tercero.ciudadID),
                    ZonaID = Convert.ToInt32(vendedor),
                    Secuencia = movs.Count + 1,
                    CCostoID = itConIngre.articulo.ccostoID == null ? 1 : Convert.ToInt32(itConIngre.articulo.ccostoID),
                    SubCCostoID = Convert.ToInt32(doc.tipodoc.ccostoID),
                    NIT = tercero,
                    SucursalID = sucursal,
                    DescripcionSecuencia = itConIngre.articulo.detalle,
                    NumCheque = 0,
                    Anulado = doc.anulado ? 'S' : 'N',
                    MotivoDevolucionID = 0,
                    FechaModificacionDoc = doc.logfemodi == null ? 0 : Convert.ToInt32(doc.logfemodi.Value.ToString("yyyyMMdd")),
                    HoraModificacionDoc = doc.logfemodi == null ? 0 : Convert.ToInt32(doc.logfemodi.Value.ToString("HHmmss")),
                    PorcentIVA = itConIngre.piva,
                    VrIVA = itConIngre.vriva,
                    SecuenciaGravadaExcenta = itConIngre.piva == 0 ? 'N' : 'S',
                    LineaArtID = Convert.ToInt32(itConIngre.articulo.lineaID),
                    GrupoArtID = Convert.ToInt32(itConIngre.articulo.grupoID.Substring(itConIngre.articulo.grupoID.Length - 4)),
                    ArticuloID = Convert.ToInt32(itConIngre.articuloID.Substring(itConIngre.articuloID.Length - 6)),
                    Cantidad = itConIngre.cantidad ?? 0,
                    BodegaID = Convert.ToInt32(itConIngre.bodegaID),

                };
                movs.Add(movContabCtaIngreDev);
            }

            // One row per ledger line tied to a payment installment. A zero credit means a debit
            // row carrying the debit amount; otherwise it is a credit row carrying the credit
            // amount. The VAT rate is always 0 here.
            foreach (var itcontabFpago in itContabImportacion.Where(i => i.itfpagoID != null))
            {
                var tipoDebitoCredito = itcontabFpago.credito == 0 ? 'D' : 'C';
                var valorItcontab = itcontabFpago.credito == 0 ? itcontabFpago.debito : itcontabFpago.credito;
                decimal porcentIva = 0;
                // Loads the installment with its payment form, whose tipo and tipopago decide the
                // cross-reference fields and whose fpagoID becomes FPagoID.
                var itFPago = _UoW.DC.itfpago.Include(it => it.fpago).FirstOrDefault(it => it.id == itcontabFpago.itfpagoID.Value);

                var movContabFpago = new MovContabGenTemplate
                {
                    TipoComprobante = tipoComp,
                    CodigoComprobante = codigoComprobante,
                    Numerocomprobante = Convert.ToInt64(doc.numero),
                    CuentaContable = GetCuentaFormatoSiigo(itcontabFpago.cuenta),
                    DebitoCredito = tipoDebitoCredito,
                    VrSecuencia = valorItcontab,
                    AnoDoc = doc.fecha.Year,
                    MesDoc = doc.fecha.Month,
                    DiaDoc = doc.fecha.Day,
                    VendedorID = vendedor,
                    CiudaID = Convert.ToInt32(doc.tercero.ciudadID),
                    ZonaID = Convert.ToInt32(vendedor),
                    Secuencia = movs.Count + 1,
                    CCostoID = ccosto,
                    SubCCostoID = Convert.ToInt32(doc.tipodoc.ccostoID),
                    NIT = tercero,
                    SucursalID = sucursal,
                    DescripcionSecuencia = doc.tercero.nombrecompleto,
                    NumCheque = 0,
                    Anulado = doc.anulado ? 'S' : 'N',
                    MotivoDevolucionID = 0,
                    FechaModificacionDoc = doc.logfemodi == null ? 0 : Convert.ToInt32(doc.logfemodi.Value.ToString("yyyyMMdd")),
                    HoraModificacionDoc = doc.logfemodi == null ? 0 : Convert.ToInt32(doc.logfemodi.Value.ToString("HHmmss")), 
                    PorcentIVA = porcentIva,
                    BaseRetencion = itcontabFpago.@base,
                    SecuenciaGravadaExcenta = 'N',
                    FPagoID = Convert.ToInt32(itFPago.fpagoID)
                };

                var docRelacionado = itcontabFpago.documentorela;
                // Due date of the related document's installment whose number matches cuotadocr.
                // It is null when there is no related document or no match, and then the due-date
                // fields below become 0.
                var fechaCruce = docRelacionado?.itfpagos.FirstOrDefault(it => it.num == itcontabFpago.cuotadocr)?.fechaven;
                string tipoDocRel;
                // Builds the three-digit cross type: "F5" gives "5" and then "005". With no
                // related document it is the empty text, which pads to "000".
                if (docRelacionado != null && Char.IsLetter(docRelacionado.tipo[0]))
                {
                    tipoDocRel = docRelacionado.tipo.Substring(1);
                }
                else
                {
                    tipoDocRel = docRelacionado?.tipo ?? string.Empty;
                }
                if (tipoDocRel.Length < 3)
                {
                    tipoDocRel = tipoDocRel.PadLeft(3, '0');

                }
                // Only payment forms with tipo 1 or tipopago 7 get cross-reference fields. These
                // read docRelacionado.numero directly and always use due number 1.
                if (itFPago.fpago.tipo == 1 || itFPago.fpago.tipopago == 7)
                {
                    movContabFpago.TipoYComprobanteCruce = "F-" + tipoDocRel;
                    movContabFpago.NumeroDocCruce = Convert.ToInt64(docRelacionado.numero);
                    movContabFpago.NumeroVencimiento = 1;
                    movContabFpago.AnoVencimientoDocCruce = fechaCruce == null ? 0 : fechaCruce.Value.Year;
                    movContabFpago.MesVencimientoDocCruce = fechaCruce == null ? 0 : fechaCruce.Value.Month;
                    movContabFpago.DiaVencimientoDocCruce = fechaCruce == null ? 0 : fechaCruce.Value.Day;
                }

                movs.Add(movContabFpago);
            }

            // Ledger lines without an installment, grouped by account so that each account gives
            // at most one row.
            foreach (var itContab in itContabImportacion.Where(it => it.itfpagoID == null)
                                        .GroupBy(it => it.cuentaID, it => new
                                        {
                                            it.credito,
                                            it.debito,
                                            it.detalle,
                                            it.@base
                                        })
                                        .Select(itGroup => itGroup))
            {
                // Skips accounts that are the inventory, income or return account of any item,
                // because the item loops already produce rows for those accounts.
                var existsInGroupAndItArts = itartsForRete.Any(it => it.GrupoCtasResult.ctainventID == itContab.Key) ||
                                            itartsConIngre.Any(it => it.GrupoCtasResult.CtasIngreDevResults.First().CtaIngreID == itContab.Key) ||
                                            itartsConIngre.Any(it => it.GrupoCtasResult.CtasIngreDevResults.First().CtaDevVenID == itContab.Key);
                if (!existsInGroupAndItArts)
                {
                    // The first line of the group decides the side, then the matching column of
                    // all lines is summed. For example, lines with debits 100 and 50 and no credit
                    // give 'D' and 150.
                    var tipoDebitoCredito = itContab.First().credito == 0 ? 'D' : 'C';
                    var valorItcontab = itContab.First().credito == 0 ? 
                        itContab.Sum(d => d.debito) : 
                        itContab.Sum(c => c.credito);
                    decimal porcentIva = 0;
                    // The rate is looked up only when the document has any withholding or ICA rate
                    // set. A withholding rate on this account takes priority over an ICA rate
                    // whose account code matches.
                    if (doc.tareteID != null || doc.tarete_ivaID != null || doc.taricaID != null || doc.taretecreeID != null)
                    {
                        var tarete = _UoW.DC.tarete.FirstOrDefault(t => t.cuentaID == itContab.Key);
                        if (tarete != null)
                        {
                            porcentIva = tarete.porcentaje;
                        }
                        else
                        {
                            var tarica = _UoW.DC.tarica.FirstOrDefault(ti => ti.cuenta.codigo == itContab.Key);
                            if (tarica != null)
                            {
                                porcentIva = tarica.pica;
                            }
                        }
                    }
                    var valorAuxiliar = itContab.First().detalle == null ? doc.tercero.nombrecompleto : itContab.First().detalle;
                    // Accounts starting with "2408" always describe the line with the third
                    // party's full name, even when a detail exists.
                    if (itContab.Key.StartsWith("2408"))
                    {
                        valorAuxiliar = doc.tercero.nombrecompleto;
                    }

                    // FirstOrDefault may yield null here, and GetCuentaFormatoSiigo reads its
                    // codigo.
                    var cuenta = _UoW.DC.cuenta.FirstOrDefault(c => c.codigo == itContab.Key);
                    var movContabCtaIventario = new MovContabGenTemplate
                    {
                        TipoComprobante = tipoComp,
                        CodigoComprobante = codigoComprobante,
                        Numerocomprobante = Convert.ToInt64(doc.numero),
                        CuentaContable = GetCuentaFormatoSiigo(cuenta),
                        DebitoCredito = tipoDebitoCredito,
                        VrSecuencia = valorItcontab,
                        AnoDoc = doc.fecha.Year,
                        MesDoc = doc.fecha.Month,
                        DiaDoc = doc.fecha.Day,
                        VendedorID = vendedor,
                        CiudaID = Convert.ToInt32(doc.tercero.ciudadID),
                        ZonaID = Convert.ToInt32(vendedor),
                        Secuencia = movs.Count + 1,
                        CCostoID = 1,
                        SubCCostoID = Convert.ToInt32(doc.tipodoc.ccostoID),
                        NIT = tercero,
                        SucursalID = sucursal,
                        DescripcionSecuencia = valorAuxiliar,
                        NumCheque = 0,
                        Anulado = doc.anulado ? 'S' : 'N',
                        MotivoDevolucionID = 0,
                        FechaModificacionDoc = doc.logfemodi == null ? 0 : Convert.ToInt32(doc.logfemodi.Value.ToString("yyyyMMdd")),
                        HoraModificacionDoc = doc.logfemodi == null ? 0 : Convert.ToInt32(doc.logfemodi.Value.ToString("HHmmss")),
                        PorcentIVA = porcentIva,
                        BaseRetencion = itContab.Sum(b => b.@base),
                        SecuenciaGravadaExcenta = 'N',
                    };
                    movs.Add(movContabCtaIventario);
                }
            }

            // Withholding pairs from GetItcontabsReteItem. Their CuentaID is already in the target
            // format, so it is used as given, with FPagoID set to 0.
            foreach (var itContab in itcontabsResumidosErrorCalcRetes.Item1)
            {
                var tipoDebitoCredito = itContab.Credito == 0 ? 'D' : 'C';
                var valorItcontab = itContab.Credito == 0 ? itContab.Debito :
                        itContab.Credito;

                var movContabReten = new MovContabGenTemplate
                {
                    TipoComprobante = tipoComp,
                    CodigoComprobante = codigoComprobante,
                    Numerocomprobante = Convert.ToInt64(doc.numero),
                    CuentaContable = itContab.CuentaID,
                    DebitoCredito = tipoDebitoCredito,
                    VrSecuencia = valorItcontab,
                    AnoDoc = doc.fecha.Year,
                    MesDoc = doc.fecha.Month,
                    DiaDoc = doc.fecha.Day,
                    VendedorID = vendedor,
                    CiudaID = Convert.ToInt32(doc.tercero.ciudadID),
                    ZonaID = Convert.ToInt32(vendedor),
                    Secuencia = movs.Count + 1,
                    CCostoID = 1,
                    SubCCostoID = Convert.ToInt32(doc.tipodoc.ccostoID),
                    NIT = tercero,
                    SucursalID = sucursal,
                    DescripcionSecuencia = itContab.Detalle == null ? doc.tercero.nombrecompleto : itContab.Detalle,
                    NumCheque = 0,
                    Anulado = doc.anulado ? 'S' : 'N',
                    MotivoDevolucionID = 0,
                    FechaModificacionDoc = doc.logfemodi == null ? 0 : Convert.ToInt32(doc.logfemodi.Value.ToString("yyyyMMdd")),
                    HoraModificacionDoc = doc.logfemodi == null ? 0 : Convert.ToInt32(doc.logfemodi.Value.ToString("HHmmss")),
                    PorcentIVA = itContab.Porcent,
                    BaseRetencion = itContab.VrBaseRete,
                    FPagoID = 0,
                    SecuenciaGravadaExcenta = 'N',
                };
                movs.Add(movContabReten);
            }


            // One zero-value row per item whose article type is the Articulo code, posted on the
            // group's inventory account. It is credited, or debited for returns, and carries item,
            // warehouse and quantity data.
            foreach (var it in itarsDoc.Where(i => i.articulo.tipo == TiposArticulo.Articulo.Codigo).ToList())
            {
                var cuentaID = itartsConIngre.First(itcon => itcon.ArticuloID == it.articuloID).GrupoCtasResult.ctainventID;
                var cuenta = _UoW.DC.cuenta.FirstOrDefault(c => c.codigo == cuentaID);
                var movContabInv = new MovContabGenTemplate
                {
                    TipoComprobante = tipoComp,
                    CodigoComprobante = codigoComprobante,
                    Numerocomprobante = Convert.ToInt64(doc.numero),
                    CuentaContable = GetCuentaFormatoSiigo(cuenta),
                    DebitoCredito = tipoComp == 'J' ? 'D' : 'C',
                    VrSecuencia = 0.0m,
                    AnoDoc = doc.fecha.Year,
                    MesDoc = doc.fecha.Month,
                    DiaDoc = doc.fecha.Day,
                    VendedorID = vendedor,
                    CiudaID = doc.tercero.ciudadID == null ? 0 : Convert.ToInt32(doc.tercero.ciudadID),
                    ZonaID = Convert.ToInt32(vendedor),
                    Secuencia = movs.Count + 1,
                    CCostoID = it.articulo.ccostoID == null ? 1 : Convert.ToInt32(it.articulo.ccostoID),
                    SubCCostoID = Convert.ToInt32(doc.tipodoc.ccostoID),
                    NIT = tercero,
                    SucursalID = sucursal,
                    DescripcionSecuencia = it.articulo.detalle,
                    NumCheque = 0,
                    Anulado = doc.anulado ? 'S' : 'N',
                    MotivoDevolucionID = 0,
                    FechaModificacionDoc = doc.logfemodi == null ? 0 : Convert.ToInt32(doc.logfemodi.Value.ToString("yyyyMMdd")),
                    HoraModificacionDoc = doc.logfemodi == null ? 0 : Convert.ToInt32(doc.logfemodi.Value.ToString("HHmmss")),
                    SecuenciaGravadaExcenta = it.piva == 0 ? 'N' : 'S',
                    LineaArtID = Convert.ToInt32(it.articulo.lineaID),
                    GrupoArtID = Convert.ToInt32(it.articulo.grupoID.Substring(it.articulo.grupoID.Length - 4)),
                    ArticuloID = Convert.ToInt32(it.articuloID.Substring(it.articuloID.Length - 6)),
                    Cantidad = it.cantidad ?? 0,
                    BodegaID = Convert.ToInt32(it.bodegaID),
                };
                movs.Add(movContabInv);
            }

            // Marks the document as converted; this only reaches the database through SaveChanges
            // in ExportarBloqueFacturas.
            doc.estado = 18;
            return movs;
        }

        /// <summary>
        /// Builds one row per ledger line of the receipt, using the collector as seller and zone.
        /// Lines without an installment must point to a related document and get cross-reference
        /// fields. Returns null if any of them lacks one.
        /// </summary>
        public async Task<List<MovContabGenTemplate>> ConvertirReciboCaja(documento recibo)
        {
            bool exportError = false;
            List<MovContabGenTemplate> movs = new List<MovContabGenTemplate>();
            // Ordering by a bool puts false before true, so lines without an installment come
            // first and get the lowest sequence numbers.
            var itContabs = _UoW.DC.itcontab.Where(itc => itc.documentID == recibo.id).OrderBy(fp => fp.itfpagoID != null).ToList();
            var docForExport = _UoW.DocumentoRepo.GetDocumentForContabResult(recibo.id);
            char tipoComp = 'R';
            var idrVendedor = recibo.cobradorID;
            int codigoComprobante;
            // Same type-code rule as for invoices: a leading letter is dropped before parsing.
            if (Char.IsLetter(recibo.tipo[0]))
            {
                codigoComprobante = Convert.ToInt32(recibo.tipo.Substring(1));
            }
            else
            {
                codigoComprobante = Convert.ToInt32(recibo.tipo);
            }
            string tercero;
            int sucursal = 0;
            if (recibo.tercero.idpadre == null)
            {
                tercero = recibo.terceroID1;
            }
            else
            {
                tercero = recibo.tercero.idpadre;
                // Unlike the invoice path, only the last character of the third-party ID is parsed
                // as the branch, so "123_4" gives 4.
                sucursal = Convert.ToInt32(recibo.terceroID1.Substring(recibo.terceroID1.Length - 1));
            }

            foreach (var itContab in itContabs.ToList())
            {
                var tipoDebitoCredito = itContab.credito == 0 ? 'D' : 'C';
                var valorItcontab = itContab.credito == 0 ? itContab.debito : itContab.credito;
                decimal porcentIva = 0;
                // Same lookup order as the invoice's grouped lines: a withholding rate on the
                // account first, then an ICA rate, and only when the receipt has any such rate
                // set.
                if (recibo.tareteID != null || recibo.tarete_ivaID != null || recibo.taricaID != null || recibo.taretecreeID != null)
                {
                    var tarete = _UoW.DC.tarete.FirstOrDefault(t => t.cuentaID == itContab.cuentaID);
                    if (tarete != null)
                    {
                        porcentIva = tarete.porcentaje;
                    }
                    else
                    {
                        var tarica = _UoW.DC.tarica.FirstOrDefault(ti => ti.cuenta.codigo == itContab.cuentaID);
                        if (tarica != null)
                        {
                            porcentIva = tarica.pica;
                        }
                    }
                }
                var valorAuxiliar = itContab.detalle == null ? recibo.tercero.nombrecompleto : itContab.detalle;

                var movContab = new MovContabGenTemplate
                {
                    TipoComprobante = tipoComp,
                    CodigoComprobante = codigoComprobante,
                    Numerocomprobante = Convert.ToInt64(recibo.numero),
                    CuentaContable = GetCuentaFormatoSiigo(itContab.cuenta),
                    DebitoCredito = tipoDebitoCredito,
                    VrSecuencia = valorItcontab,
                    AnoDoc = recibo.fecha.Year,
                    MesDoc = recibo.fecha.Month,
                    DiaDoc = recibo.fecha.Day,
                    VendedorID = idrVendedor,
                    CiudaID = Convert.ToInt32(recibo.tercero.ciudadID),
                    ZonaID = Convert.ToInt32(idrVendedor),
                    Secuencia = movs.Count + 1,
                    CCostoID = 1,
                    SubCCostoID = Convert.ToInt32(recibo.tipodoc.ccostoID),
                    NIT = tercero,
                    SucursalID = sucursal,
                    DescripcionSecuencia = valorAuxiliar,
                    NumCheque = 0,
                    Anulado = recibo.anulado ? 'S' : 'N',
                    MotivoDevolucionID = 0,
                    FechaModificacionDoc = recibo.logfemodi == null ? 0 : Convert.ToInt32(recibo.logfemodi.Value.ToString("yyyyMMdd")),
                    HoraModificacionDoc = recibo.logfemodi == null ? 0 : Convert.ToInt32(recibo.logfemodi.Value.ToString("HHmmss")),
                    PorcentIVA = porcentIva,
                    BaseRetencion = itContab.@base,
                    SecuenciaGravadaExcenta = 'N',
                };

                // The first line with no related document records an error and break ends the
                // loop. Its row is never added, and the method returns null below.
                if (itContab.itfpagoID == null)
                {
                    var docRelacionado = itContab.documentorela;
                    if (docRelacionado == null)
                    {
                        exportError = true;
                        Errores += $"El documento de tipo y numero {recibo.tipo}-{recibo.numero} no tiene asignado un documento cruce \n";
                        break;
                    }

                    // First throws when the related document has no installment numbered
                    // cuotadocr.
                    var fechaCruce = docRelacionado.itfpagos.First(it => it.num == itContab.cuotadocr).fechaven;
                    string tipoDocRel;
                    // Cross type is built as for invoices, for example "R7" gives "007".
                    if (Char.IsLetter(docRelacionado.tipo[0]))
                    {
                        tipoDocRel = docRelacionado.tipo.Substring(1);
                    }
                    else
                    {
                        tipoDocRel = docRelacionado.tipo;
                    }
                    if (tipoDocRel.Length < 3)
                    {
                        tipoDocRel = tipoDocRel.PadLeft(3, '0');

                    }
                    movContab.TipoYComprobanteCruce = "F-" + tipoDocRel;
                    movContab.NumeroDocCruce = Convert.ToInt64(docRelacionado.numero);
                    movContab.NumeroVencimiento = 1;
                    movContab.AnoVencimientoDocCruce = fechaCruce == null ? 0 : fechaCruce.Value.Year;
                    movContab.MesVencimientoDocCruce = fechaCruce == null ? 0 : fechaCruce.Value.Month;
                    movContab.DiaVencimientoDocCruce = fechaCruce == null ? 0 : fechaCruce.Value.Day;
                }
                movs.Add(movContab);
            }
            // On error no rows of this receipt are exported and estado keeps its value.
            if (exportError)
            {
                return null;
            }

            // Marks the receipt as converted; ExportarBloqueFacturas saves it later.
            recibo.estado = 18;
            return movs;
        }

        /// <summary>
        /// Converts every ID with the same converter, chosen by sonRecibos, one after another.
        /// Documents that return null add nothing while the rest are still written. The file is
        /// written before SaveChanges, so an exception while writing leaves every estado change
        /// unsaved.
        /// </summary>
        public async Task ExportarBloqueFacturas(List<int> documentIds, string ruta, bool sonRecibos)
        {
            try
            {
                List<MovContabGenTemplate> movContabGenTemplates = new List<MovContabGenTemplate>();
                foreach (var documentId in documentIds)
                {
                    // the conversions read the document type and the customer (loaded lazily before EF Core)
                    var doc = _UoW.DC.documento.Include(d => d.tipodoc).Include(d => d.tercero).FirstOrDefault(d => d.id == documentId);
                    List<MovContabGenTemplate> movs = null;
                    if (sonRecibos)
                    {
                        movs = await ConvertirReciboCaja(doc);
                    }
                    else
                    {
                        movs = await ConvertirFactura(doc);
                    }

                    if (movs != null)
                    {
                      movContabGenTemplates.AddRange(movs);
                    }
                }

                // FileMode.Create replaces any existing file at ruta.
                using (FileStream fileStream = new FileStream(ruta, FileMode.Create))
                {
                    // All rows from every document are collected first, then handed over in a
                    // single EndWrite after BeginWrite.
                    using (ExcelFileManager manager = new ExcelFileManager(fileStream, "Docs", 5))
                    {
                        manager.BeginWrite();
                        manager.EndWrite(movContabGenTemplates); //sends data to excel
                    }
                }

                // One save stores the estado values of all documents converted in this batch.
                _UoW.DC.SaveChanges();

            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Groups items that have a withholding rate by the article's tareterentaID, and each group
        /// uses the rate of its first item. A group whose total reaches the rate's minimum base
        /// gives two rows: the withholding account and its inverse account. With 'F' the first is
        /// debited and the inverse credited, and with any other type the sides swap.
        /// </summary>
        public (List<ItContabResumido>, string) GetItcontabsReteItem(List<itart> artsDoc, char tipoComp)
        {
            List<ItContabResumido> itcontabsRetesArt = new List<ItContabResumido>();
            // A local variable with the same name as the property, so messages go back in the
            // tuple and the property is not changed here.
            string Errores = "";
            foreach (var itRT in artsDoc.Where(it => it.articulo.tarete != null)
            .GroupBy(it => it.articulo.tareterentaID, it => new
            {
                it.articulo.tarete,
                it.vrtotal
            })
            .Select(itGroup => itGroup))
            {
                var tarete = itRT.First().tarete;
                // A rate with no inverse account adds one message and skips only that group, so
                // other groups still produce rows. Any message makes ConvertirFactura reject the
                // document.
                if (tarete.cuentainversa == null)
                {
                    Errores += $"La retención {tarete.codigo} - {tarete.nombre} no tiene asignada cuenta inversa\n";
                    continue;
                }
                var valor = itRT.Sum(i => i.vrtotal);
                var porcentaje = tarete.porcentaje.ToPercent();

                // The comparison includes equality. Item totals of 300 and 400 sum to 700, which
                // qualifies against a minimum of 600 but gives no rows against 800.
                if (valor >= tarete.baseminima)
                {
                    var valRete = valor * porcentaje;
                    ItContabResumido contabReteArtCuenta = new ItContabResumido
                    {
                        CuentaID = GetCuentaFormatoSiigo(tarete.cuenta_cuentaID),
                        Debito = tipoComp == 'F' ? valRete : 0,
                        Credito = tipoComp != 'F' ? valRete : 0,
                        Detalle = tarete.nombre,
                        Porcent = tarete.porcentaje,
                        VrBaseRete = valor,
                    };
                    itcontabsRetesArt.Add(contabReteArtCuenta);
                    // Mirror row for the same amount and base, marked by the "A. " prefix on its
                    // detail.
                    ItContabResumido contabReteArtCuentaInversa = new ItContabResumido
                    {
                        CuentaID = GetCuentaFormatoSiigo(tarete.cuentainversa),
                        Credito = tipoComp == 'F' ? valRete : 0,
                        Debito = tipoComp != 'F' ? valRete : 0,
                        Detalle = "A. " + tarete.nombre,
                        Porcent = tarete.porcentaje,
                        VrBaseRete = valor
                    };
                    itcontabsRetesArt.Add(contabReteArtCuentaInversa);
                }
            }
            return (itcontabsRetesArt, Errores);
        }

        /// <summary>
        /// Turns an account code into the integer code used in the export rows. Codes longer than 6
        /// characters lose the character at index 6, and 12-character codes first lose the one at
        /// index 9. Shorter results are padded right with zeros to 10 digits. For example, "123456"
        /// gives 1234560000, "12345678" gives 1234568000, and "123456789012" gives 1234568912.
        /// </summary>
        public long GetCuentaFormatoSiigo(cuenta cuenta)
        {
            string cuentaID = cuenta.codigo;
            if (cuenta.tienemenor)
            {
                // An account with children is replaced by the first account whose parent code is
                // this code. First throws when there is none.
                cuentaID = _UoW.DC.cuenta.First(c => c.codigopadre == cuentaID).codigo;
            }
            if (cuentaID.Length > 6)
            {
                if (cuentaID.Length == 12)
                {
                    cuentaID = cuentaID.Remove(9, 1);
                }
                cuentaID = cuentaID.Remove(6, 1);
            }
            if (cuentaID.Length < 10)
            {
                cuentaID = cuentaID.PadRight(10, '0');
            }
            return Convert.ToInt64(cuentaID);
        }
    }
}
