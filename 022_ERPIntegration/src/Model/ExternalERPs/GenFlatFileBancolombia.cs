/*
 * Produces a bank payment flat file from the payment orders returned by GetNomiOrdenPago. Rows are
 * queried, filtered and mapped into AuxPlanoBancolombiaDetalleResult with decimal amounts, then
 * rebuilt as text records in PlanoBancolombiaDetalleResult; a header record and those records are
 * serialized with FileHelpers and appended to a file. Both lists live on the instance and are
 * rebuilt by GetDatosParaPlanoBancolombia, so call order matters: GeneratePlanoBancolombia sums
 * the rows already held before it reloads them, and CargarDatosPlanoPagosBancolombia attaches
 * whatever rows the last load left.
 */
using ERP.Constants;
using ERP.Constants.Bancolombia;
using ERP.Core;
using ERP.DAL.Repositories;
using ERP.Entities.Results.Payroll;
using ERP.Integration.Dtos.Bancolombia.PagoNomina;
using FileHelpers;
using System.Globalization;

namespace ERP.Integration.Model.ExternalERPs
{
    public class GenFlatFileBancolombia
    {
        /// <summary>
        /// Loaded rows with decimal amounts; null until CargarDatosParaElPlano first runs, and
        /// replaced, never merged, on each load. GeneratePlanoBancolombia reassigns it to a sorted
        /// copy.
        /// </summary>
        private List<AuxPlanoBancolombiaDetalleResult> AuxPlanoBancolombiaDetalleResult;
        /// <summary>
        /// Text detail records that ProcesoGenerarPlano builds from the loaded rows;
        /// GetTextPlanoDetalle writes exactly these, in build order.
        /// </summary>
        private List<PlanoBancolombiaDetalleResult> PlanoBancolombiaDetalleResult { get; set; }
        public PlanoPagosBancolombia AuxPlanoPagosBancolombia { get; set; }
        private UnitOfWorkEF UoW;
        private UnitOfWorkEF UoWEF;
        /// <summary>
        /// Checked only in GetTextPlanoDetalle, just before the detail records are serialized.
        /// </summary>
        private Func<bool> IsCancelRequest { get; set; }
        private DateTime Perini { get; set; }
        private DateTime Perfin { get; set; }
        /// <summary>
        /// Docs, Centrostrabajo, Banco and AreasdatosID go straight to GetNomiOrdenPago as query
        /// arguments.
        /// </summary>
        private string Docs { get; set; }
        private string Centrostrabajo { get; set; }
        private string AreasdatosID { get; set; }
        private string Banco { get; set; }
        /// <summary>
        /// IndicadorLugarPago through OficinaEntrega are copied unchanged into every detail row;
        /// TipoTransaccion also decides each row's document type and authorized id.
        /// </summary>
        private string IndicadorLugarPago { get; set; }
        private string TipoTransaccion { get; set; }
        private string FechaAplicacionTransaccion { get; set; }
        private string Referencia { get; set; }
        private string OficinaEntrega { get; set; }
        private readonly PayRollSettings PayRollSettings;
        private int contador;



        /// <summary>
        /// Only stores its arguments; nothing is read from the database until a load runs. The
        /// comprobantes argument is kept as Docs.
        /// </summary>
        public GenFlatFileBancolombia(UnitOfWorkEF UoW, Func<bool> isCancelRequest, DateTime Perini, DateTime Perfin, string centrostrabajo, string comprobantes, string banco, string areasdatosID, string indicadorLugarPago, string tipoTransaccion, string fechaAplicacionTransaccion, string referencia, string oficinaEntrega)
        {
            this.UoW = UoW;
            IsCancelRequest = isCancelRequest;
            PayRollSettings = new PayRollSettings(this.UoW);
            this.Perini = Perini;
            this.Perfin = Perfin;
            Centrostrabajo = centrostrabajo;
            Banco = banco;
            Docs = comprobantes;
            AreasdatosID = areasdatosID;
            IndicadorLugarPago = indicadorLugarPago;
            TipoTransaccion = tipoTransaccion;
            FechaAplicacionTransaccion = fechaAplicacionTransaccion;
            Referencia = referencia;
            OficinaEntrega = oficinaEntrega;
        }

        /// <summary>
        /// Returns new row objects copying every value of the given rows except NombreBeneficiario,
        /// which gets the same cleanup as in CargarDatosParaElPlano. The given list and its objects
        /// are left unmodified, and a row whose name is null throws when Trim is called.
        /// </summary>
        public List<AuxPlanoBancolombiaDetalleResult> GetPlanoBancolombiaVistaPrevia(List<AuxPlanoBancolombiaDetalleResult> ListPlano)
        {
            var options = TipoCotizante.Coleccion.Select(en => en).ToList();

            return ListPlano.Select(r => new AuxPlanoBancolombiaDetalleResult()
            {
                tipoRegistro = r.tipoRegistro,
                IdBeneficiario = r.IdBeneficiario,
                NombreBeneficiario = r.NombreBeneficiario.Trim().Replace(",", "")
                .Replace("¥", "N")
                .Replace("á", "a")
                .Replace("Á", "A")
                .Replace("é", "e")
                .Replace("É", "E")
                .Replace("í", "i")
                .Replace("Í", "I")
                .Replace("ó", "o")
                .Replace("Ó", "O")
                .Replace("ú", "u")
                .Replace("Ú", "U")
                .Replace("ñ", "n")
                .Replace("Ñ", "N")
                .Replace("#", "NO ")
                .Replace("$", string.Empty),
                BancoID = r.BancoID,
                NumeroCuentaBeneficiacio = r.NumeroCuentaBeneficiacio,
                TipoCuentaBeneficiacio = r.TipoCuentaBeneficiacio,
                IndicadorLugarPago = r.IndicadorLugarPago,
                TipoTransaccion = r.TipoTransaccion,
                ValorTransaccion = r.ValorTransaccion,
                FechaAplicacionTransaccion = r.FechaAplicacionTransaccion,
                Referencia = r.Referencia,
                TipoDocumentoIdentificacion = r.TipoDocumentoIdentificacion,
                OficinaEntrega = r.OficinaEntrega,
                NumeroFax = r.NumeroFax,
                EMail = r.EMail,
                NumeroIdentificacionAutorizado = r.NumeroIdentificacionAutorizado,
                Filler = r.Filler
            }).ToList();

        }

        /// <summary>
        /// Appends a header record followed by the detail records to infoArch; FileInfo.AppendText
        /// creates the file if it does not exist. AuxPlanoBancolombiaDetalleResult must already
        /// hold rows from an earlier load, because the header total is summed from them before the
        /// reload further down.
        /// </summary>
        public void GeneratePlanoBancolombia(FileInfo infoArch, PlanoBancolombiaEncabezadoResult Encabezado)
        {
            // Taken from the rows held at call time; the reload below does not recompute it.
            decimal totalPagar = AuxPlanoBancolombiaDetalleResult.Sum(t => t.ValorTransaccion);

            var formatoNumero = FormatoNumero(totalPagar);
            // The total is written with 15 integer digits and 2 decimal digits and the point
            // removed, so the last two characters act as implied cents.
            var totalDebito = totalPagar.ToString("000000000000000.00", CultureInfo.InvariantCulture).Replace(".", "");

            decimal totalCreditos = 0;
            FormatoNumero(totalCreditos);
            // Zero formatted with that pattern shows no decimal point, since no fractional digits
            // appear, and PadRight fills it to 17 characters; for a total of 1234.5 the pattern is
            // 00000000000####.## and the result is seventeen zeros.
            var totalCredito = totalCreditos.ToString(formatoNumero).Replace(".", "").PadRight(17, '0');

            List<PlanoBancolombiaEncabezadoResult> ListPlanoBancolombiaEncabezado = new List<PlanoBancolombiaEncabezadoResult>();

            // Every header field is copied from Encabezado except the sums: SumCreditos receives
            // the payout total and SumDebitos the zero total. NumeroRegistros is taken as given,
            // not counted from the rows.
            var PlanoBancolombiaEncabezado = new PlanoBancolombiaEncabezadoResult()
            {
                TipoRegistro = Encabezado.TipoRegistro,
                IdPagador = Encabezado.IdPagador,
                Aplicacion = Encabezado.Aplicacion,
                Filler = Encabezado.Filler,
                ClaseTransaccion = Encabezado.ClaseTransaccion,
                Descripcion = Encabezado.Descripcion,
                FechaTransmision = Encabezado.FechaTransmision,
                SecuenciaDia = Encabezado.SecuenciaDia,
                FechaAplicacionTransacciones = Encabezado.FechaAplicacionTransacciones,
                NumeroRegistros = Encabezado.NumeroRegistros,
                SumDebitos = totalCredito,
                SumCreditos = totalDebito,
                NumeroCuentaClientePagador = Encabezado.NumeroCuentaClientePagador,
                TipoCuentaClientePagador = Encabezado.TipoCuentaClientePagador,
                Filler2 = Encabezado.Filler2
            };
            // Reloads from the database, which also rebuilds PlanoBancolombiaDetalleResult from
            // the unsorted rows; the OrderBy sorts only the held rows, so the detail records
            // written below keep the query's order.
            AuxPlanoBancolombiaDetalleResult = GetDatosParaPlanoBancolombia(Encabezado).OrderBy(t => t.IdBeneficiario).ToList();
            // An empty result stops here, before the file is opened, so nothing is appended.
            if (AuxPlanoBancolombiaDetalleResult.Count() == 0) { throw new ERP.Core.Exceptions.ValidationException("No existen datos para generar el plano"); }
            ListPlanoBancolombiaEncabezado.Add(PlanoBancolombiaEncabezado);
            var engine = new FileHelperEngine<PlanoBancolombiaEncabezadoResult>();
            // Serializes the single header record with the FileHelpers layout declared on
            // PlanoBancolombiaEncabezadoResult.
            string PlanoBancolombiaEncabezadoRegistro = engine.WriteString(ListPlanoBancolombiaEncabezado);

            if (string.IsNullOrEmpty(PlanoBancolombiaEncabezadoRegistro)) { throw new ERP.Core.Exceptions.ValidationException("No existen datos para generar el plano"); }

            // Null when cancellation is requested; TextWriter.Write writes nothing for a null
            // string, so the header is then appended alone.
            string PlanoBancolombiaDetalleRegistro = GetTextPlanoDetalle();

            // Opened only after both texts are ready, so a failure while serializing leaves the
            // file untouched; disposing the writer flushes and closes it.
            using (StreamWriter w = infoArch.AppendText())
            {
                if (w == null)
                {
                    throw new ApplicationException("No se pudo crear el archivo físico para el plano");
                }
                else
                {
                    w.Write(PlanoBancolombiaEncabezadoRegistro);
                    w.Write(PlanoBancolombiaDetalleRegistro);
                }
            }
        }

        /// <summary>
        /// Copies the records ProcesoGenerarPlano built into a new list and serializes them with
        /// the layout of PlanoBancolombiaDetalleResult; it must run after a load has set that list.
        /// </summary>
        private string GetTextPlanoDetalle()
        {
            if (this.IsCancelRequest()) return null;

            List<PlanoBancolombiaDetalleResult> ListPlanoDetalle = new List<PlanoBancolombiaDetalleResult>();

            foreach (var PlanoDetalle in PlanoBancolombiaDetalleResult)
            {
                ListPlanoDetalle.Add(PlanoDetalle);
            }
            var engine = new FileHelperEngine<PlanoBancolombiaDetalleResult>();
            return engine.WriteString(ListPlanoDetalle);
        }
        /// <summary>
        /// Runs the load in two fixed steps, querying and mapping rows and then turning them into
        /// text records, and returns the held list itself rather than a copy, so changes the caller
        /// makes persist on the instance.
        /// </summary>
        public List<AuxPlanoBancolombiaDetalleResult> GetDatosParaPlanoBancolombia(PlanoBancolombiaEncabezadoResult planoBancolombiaEncabezadoResult)
        {
            CargarDatosParaElPlano();
            ProcesoGenerarPlano(AuxPlanoBancolombiaDetalleResult);
            return this.AuxPlanoBancolombiaDetalleResult;
        }

        private void ProcesoGenerarPlano(List<AuxPlanoBancolombiaDetalleResult> auxPlanoBancolombiaDetalleResult)
        {
            List<PlanoBancolombiaDetalleResult> listPlanoBancolombiaDetalleResult = new List<PlanoBancolombiaDetalleResult>();
            foreach (var item in auxPlanoBancolombiaDetalleResult)
            {
                // Writes the amount with 15 integer and 2 decimal digits in the invariant culture,
                // then drops the point so the last two digits are implied cents: 1500000.5 gives
                // 000000001500000.50 and then 00000000150000050. Amounts of 10^15 or more yield
                // more than 17 characters.
                var valorTransaccion = item.ValorTransaccion.ToString("000000000000000.00", CultureInfo.InvariantCulture).Replace(".", "");
                var PlanoBancolombiaDetalle = new PlanoBancolombiaDetalleResult()
                {
                    tipoRegistro = item.tipoRegistro,
                    IdBeneficiario = item.IdBeneficiario,
                    BancoID = item.BancoID,
                    NombreBeneficiario = item.NombreBeneficiario,
                    NumeroCuentaBeneficiacio = item.NumeroCuentaBeneficiacio,
                    IndicadorLugarPago = item.IndicadorLugarPago,
                    TipoTransaccion = item.TipoTransaccion,
                    ValorTransaccion = valorTransaccion,
                    FechaAplicacionTransaccion = item.FechaAplicacionTransaccion,
                    Referencia = item.Referencia,
                    TipoDocumentoIdentificacion = item.TipoDocumentoIdentificacion,
                    OficinaEntrega = item.OficinaEntrega,
                    NumeroFax = item.NumeroFax,
                    EMail = item.EMail,
                    NumeroIdentificacionAutorizado = item.NumeroIdentificacionAutorizado,
                    Filler = item.Filler
                };
                listPlanoBancolombiaDetalleResult.Add(PlanoBancolombiaDetalle);
            }
            this.PlanoBancolombiaDetalleResult = listPlanoBancolombiaDetalleResult;
        }
        /// <summary>
        /// Builds a custom format pattern from the length of the number's current-culture text.
        /// With a decimal point it yields 15 - p zeros, then p '#' characters, then ".##", where p
        /// is the separator index. Example: "1234.5" gives p=4 and the pattern
        /// "00000000000####.##". A whole number gives one '0' per digit, so 500 stays "500". Only
        /// the header's credit total, always 0, still uses it.
        /// </summary>
        private string FormatoNumero(decimal ValorTransaccion)
        {
            string notSeparador = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            string FormatoMonto;
            if (ValorTransaccion.ToString().Contains(notSeparador))
            {
                var posDecimal = ValorTransaccion.ToString().IndexOf(notSeparador);
                // With more than 15 integer digits resta is negative and the string constructor
                // throws ArgumentOutOfRangeException.
                var resta = 15 - posDecimal;
                FormatoMonto = new string('0', resta) + new string('#', posDecimal) + ".##";
            }
            else
            {
                FormatoMonto = new string('0', ValorTransaccion.ToString().Length);

            }
            return FormatoMonto;
        }

        private void CargarDatosParaElPlano()
        {
            // Rows whose totpagar is zero, negative or null are dropped, since a lifted comparison
            // with null is false.
            List<NomiOrdenPago_Result> busqueda = UoW.DC.GetNomiOrdenPago(null, Centrostrabajo
            , Docs
            , Banco
            , null
            , AreasdatosID
            , UoW.DC.CurrentTransactionStrEnterpriseID).Where(s => s.totpagar > 0).ToList();

            // Rows missing a bank id, account number or account type are skipped without notice,
            // so they never reach the file or the empty check in GeneratePlanoBancolombia.
            var auxRegistros = busqueda.Where(reg => reg.bancoID != null && reg.cuentabancaria != null && reg.tipocuenta != null).Select(reg =>
            {
                var plano = new AuxPlanoBancolombiaDetalleResult();
                plano.tipoRegistro = 6;
                plano.IdBeneficiario = reg.terceroID;
                // Trim runs before the replacements, so the space added by the "#" rule can
                // survive at the end: " Ñandú #2 " becomes "Nandu NO 2" and "Ñandú#" becomes
                // "Nandu NO ". A null nomter throws here.
                plano.NombreBeneficiario = reg.nomter.Trim().Replace(",", "")
                .Replace("¥", "N")
                .Replace("á", "a")
                .Replace("Á", "A")
                .Replace("é", "e")
                .Replace("É", "E")
                .Replace("í", "i")
                .Replace("Í", "I")
                .Replace("ó", "o")
                .Replace("Ó", "O")
                .Replace("ú", "u")
                .Replace("Ú", "U")
                .Replace("ñ", "n")
                .Replace("Ñ", "N")
                .Replace("#", "NO ")
                .Replace("$", string.Empty); ;
                plano.BancoID = reg.codigo;
                plano.NumeroCuentaBeneficiacio = reg.cuentabancaria;
                // Savings and current account codes map to their file codes; every other value,
                // including unknown ones, falls through to the ContableBancolombia code.
                plano.TipoCuentaBeneficiacio = reg.tipocuenta == TipoCuentaBancaria.Ahorros.Codigo ? TipoCuentaBancariaPlanoBanco.AhorrosBancolombia.Codigo
                                                    : reg.tipocuenta == TipoCuentaBancaria.Corriente.Codigo ? TipoCuentaBancariaPlanoBanco.CorrienteBancolombia.Codigo
                                                    : TipoCuentaBancariaPlanoBanco.ContableBancolombia.Codigo;
                plano.IndicadorLugarPago = IndicadorLugarPago;
                plano.TipoTransaccion = TipoTransaccion;
                // Math.Round with two places rounds halves to even by default: 10.125 becomes
                // 10.12 and 10.135 becomes 10.14.
                plano.ValorTransaccion = reg.totpagar != null ? Math.Round((decimal)reg.totpagar, 2) : 0;
                plano.FechaAplicacionTransaccion = FechaAplicacionTransaccion;
                plano.Referencia = Referencia;
                // A document type is chosen only when TipoTransaccion is the PagoPorVentanilla
                // code; otherwise it is Ninguno. CedulaExtranjeria serves both foreign ids and
                // PermisoProteccionTemporal, and any unmatched claseid falls back to Cedula.
                plano.TipoDocumentoIdentificacion = TipoTransaccion != TipoTransaccionPlanoBanco.PagoPorVentanilla.Codigo ? TipoDocumentoPlanoBanco.Ninguno.Codigo
                                                    : reg.claseid == TiposIdTercero.CedulaCiudadania.Codigo ? TipoDocumentoPlanoBanco.Cedula.Codigo
                                                    : reg.claseid == TiposIdTercero.CedulaExtranjeria.Codigo ? TipoDocumentoPlanoBanco.CedulaExtranjeria.Codigo
                                                    : reg.claseid == TiposIdTercero.PermisoProteccionTemporal.Codigo ? TipoDocumentoPlanoBanco.CedulaExtranjeria.Codigo
                                                    : reg.claseid == TiposIdTercero.Nit.Codigo ? TipoDocumentoPlanoBanco.Nit.Codigo
                                                    : reg.claseid == TiposIdTercero.Pasaporte.Codigo ? TipoDocumentoPlanoBanco.Pasaporte.Codigo
                                                    : reg.claseid == TiposIdTercero.TarjetaIdentidad.Codigo ? TipoDocumentoPlanoBanco.TarjetaIdentidad.Codigo
                                                    : TipoDocumentoPlanoBanco.Cedula.Codigo;

                plano.OficinaEntrega = OficinaEntrega;
                plano.NumeroFax = reg.telefono;
                plano.EMail = reg.email;
                // Same PagoPorVentanilla test: the beneficiary's own terceroID becomes the
                // authorized id; other transaction types send an empty string.
                plano.NumeroIdentificacionAutorizado = TipoTransaccion == TipoTransaccionPlanoBanco.PagoPorVentanilla.Codigo ? reg.terceroID : "";
                plano.Filler = "";
                return plano;
            }).ToList();
            AuxPlanoBancolombiaDetalleResult = auxRegistros;
        }
        /// <summary>
        /// Builds a new PlanoPagosBancolombia from the given header on each call, discarding the
        /// previous one; sums and counts come from the argument, not from the rows.
        /// </summary>
        public void CargarDatosPlanoPagosBancolombia(PlanoBancolombiaEncabezadoResult planoBancolombiaEncabezadoResult)
        {
            AuxPlanoPagosBancolombia = new PlanoPagosBancolombia();
            AuxPlanoPagosBancolombia.TipoRegistro = planoBancolombiaEncabezadoResult.TipoRegistro;
            AuxPlanoPagosBancolombia.IdPagador = planoBancolombiaEncabezadoResult.IdPagador;
            AuxPlanoPagosBancolombia.Aplicacion = planoBancolombiaEncabezadoResult.Aplicacion;
            AuxPlanoPagosBancolombia.Filler = planoBancolombiaEncabezadoResult.Filler;
            AuxPlanoPagosBancolombia.ClaseTransaccion = planoBancolombiaEncabezadoResult.ClaseTransaccion;
            AuxPlanoPagosBancolombia.Descripcion = planoBancolombiaEncabezadoResult.Descripcion;
            AuxPlanoPagosBancolombia.FechaTransmision = planoBancolombiaEncabezadoResult.FechaTransmision;
            AuxPlanoPagosBancolombia.SecuenciaDia = planoBancolombiaEncabezadoResult.SecuenciaDia;
            AuxPlanoPagosBancolombia.FechaAplicacionTransacciones = planoBancolombiaEncabezadoResult.FechaAplicacionTransacciones;
            AuxPlanoPagosBancolombia.NumeroRegistros = planoBancolombiaEncabezadoResult.NumeroRegistros;
            AuxPlanoPagosBancolombia.SumDebitos = planoBancolombiaEncabezadoResult.SumDebitos;
            AuxPlanoPagosBancolombia.SumCreditos = planoBancolombiaEncabezadoResult.SumCreditos;
            AuxPlanoPagosBancolombia.NumeroCuentaClientePagador = planoBancolombiaEncabezadoResult.NumeroCuentaClientePagador;
            AuxPlanoPagosBancolombia.TipoCuentaClientePagador = planoBancolombiaEncabezadoResult.TipoCuentaClientePagador;
            AuxPlanoPagosBancolombia.Filler2 = planoBancolombiaEncabezadoResult.Filler2;
            // Attaches the rows from the most recent load; before any load the field is null and
            // the object carries the header alone.
            if (AuxPlanoPagosBancolombia != null && AuxPlanoBancolombiaDetalleResult != null)
            {
                AuxPlanoPagosBancolombia.AuxPlanoBancolombiaDetalleResults.AddRange(AuxPlanoBancolombiaDetalleResult);
            }
        }

    }
}
