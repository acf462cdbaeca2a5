/*
 * Computes per-contract payroll base values for social benefits and withholdings: previous-year
 * consolidated severance and its interest, an earned-pay base, a monthly-average base, and a
 * windowed sum with an optional month-by-month check. Every calculation reads the contract,
 * period, settings and preloaded payroll rows from the shared DatosFNomi object.
 * GetValorPromedioBasen writes its per-row detail to info.ValoresParaPromedio, which
 * CreateExcelFile can export. The sum and month-check methods read and move date windows stored on
 * info, so their call order matters. ReteresultadoADD inserts or updates withholding results in a
 * list the caller owns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClosedXML.Excel;
using Fennetix.Common.Core.Extensions;
using ERP.Constants;
using ERP.Entities;
using ERP.Entities.DTO.Payroll;

namespace Pritetra.WelneDor
{
    public partial class FuncionNomi
    {
        /// <summary>
        /// Upserts a withholding result. The key is document id, contract id, detalle and
        /// withholding class. If a match exists, only its valor is overwritten and orden is left as
        /// it was. Otherwise a new row is built from the payroll document and contract and appended
        /// to the caller's list.
        /// </summary>
        private static void ReteresultadoADD(DatosFNomi info, string detalle, int claseretecodid, decimal valor, List<reteresultado> reteresultados, int orden)
        {
            var r = new reteresultado();
            var toupdate = reteresultados.Where(t => t.documentID == info.DocumentoNomina.id &&
                                                     t.contratoID == info.ContratoDTO.id &&
                                                     t.detalle == detalle &&
                                                     t.claseretecodigoid == claseretecodid).FirstOrDefault();
            if (toupdate == null)
            {
                r.empresaID = info.DocumentoNomina.empresaID;
                r.documento = info.DocumentoNomina;
                r.contratoID = info.ContratoDTO.id;
                r.terceroID = info.ContratoDTO.TerceroID;
                r.fecha = info.DocumentoNomina.fecha;
                // The procedure code is stored as Int16, so ProcedimientoUno.Codigo must parse to
                // a number in that range or Convert throws.
                r.procedimiento = Convert.ToInt16(ProcedimientoAplica.ProcedimientoUno.Codigo);
                r.claseretecodigoid = claseretecodid;
                r.valor = valor;
                r.detalle = detalle;
                r.orden = orden;

                reteresultados.Add(r);
            }
            else
            {
                toupdate.valor = valor;
            }
        }

        /// <summary>
        /// Sums this contract's liquidated or prior-year consolidated severance rows that fall in
        /// the year before the period start. It returns 0 when nothing matches.
        /// </summary>
        private static decimal? fnCesantiasConsolidadasAnosAnteriores(DatosFNomi info)
        {
            // Both bounds are taken from the period start through the FechaPrimerDiaDelAñoAnterior
            // and FechaUltimoDiaDelAñoAnterior extensions and cut to the date, so the filter below
            // includes both end days.
            var fechaIni = info.periodonomiDTO.fechainicio.FechaPrimerDiaDelAñoAnterior().Date;
            var fechaFin = info.periodonomiDTO.fechainicio.FechaUltimoDiaDelAñoAnterior().Date;

            return info.ItnomiPrestacionesConsolidadasDTO.Where(it => it.fecha >= fechaIni && it.fecha <= fechaFin &&
                (it.clasecn == ClaseConceptoNomina.CesantiasLiquidadas.Codigo ||
                 it.clasecn == ClaseConceptoNomina.CesantiasConsolidadasAnosAnteriores.Codigo) && it.contratoID == info.ContratoDTO.id)
                .Sum(it => it.valor);
        }

        /// <summary>
        /// Works the same way as the severance total above, but for liquidated or prior-year
        /// consolidated severance interest.
        /// </summary>
        private static decimal fnInteresesCesantiasConsolidadasAnosAnteriores(DatosFNomi info)
        {
            var fechaIni = info.periodonomiDTO.fechainicio.FechaPrimerDiaDelAñoAnterior().Date;
            var fechaFin = info.periodonomiDTO.fechainicio.FechaUltimoDiaDelAñoAnterior().Date;

            return info.ItnomiPrestacionesConsolidadasDTO.Where(it => it.contratoID == info.ContratoDTO.id &&
                it.fecha >= fechaIni && it.fecha <= fechaFin &&
                (it.clasecn == ClaseConceptoNomina.InteresesCesantiasLiquidados.Codigo ||
                 it.clasecn == ClaseConceptoNomina.InteresesCesantiasConsolidadosAnosAnteriores.Codigo) && it.contratoID == info.ContratoDTO.id)
                .Sum(it => it.valor);
        }

        /// <summary>
        /// Returns the base for the contract's liquidation type. Salario_Basico_Devengado gives the
        /// basic salary, plus transport aid when asked. Valor_Variable gives a plain total of
        /// earnings since GetFechaPromedio, with no division into a monthly average. Any other type
        /// returns 0.
        /// </summary>
        private static decimal GetValorDevengadoBasen(string clasesCN, DatosFNomi info, bool incluirAT = false)
        {
            decimal SueldoBase = info.Itnomi.salariobasico;
            var Tipoliquidacion = (TipoLiquidacion)Convert.ToInt32(info.ContratoDTO.Tipoliquidacion);
            if (info.SMLV != 0)
            {
                if (incluirAT)
                {
                    // Transport aid is added only up to twice the minimum wage. With SMLV
                    // 1,000,000, a salary of 1,800,000 gets the aid and 2,500,000 does not. The
                    // check is skipped when SMLV is 0.
                    SueldoBase = SueldoBase <= info.SMLV * 2 ? SueldoBase + AuxilioTransporteBase.GetValor(info) : SueldoBase;
                }
            }

            decimal val = 0;
            switch (Tipoliquidacion)
            {
                case ERP.Constants.TipoLiquidacion.Salario_Basico_Devengado: //Basico
                    val = SueldoBase;
                    break;
                case ERP.Constants.TipoLiquidacion.Valor_Variable: //Variable

                    var FechaPromedio = GetFechaPromedio(info);

                    if (info.PayRollSettings.IncluirMesActualEnPromediosParaLiquidacionesFinales.Value)
                    {
                        // This part of the current month ignores clasesCN. It takes every
                        // Devengado item for the contract except those whose class is in the
                        // repository's benefit-and-vacation class list.
                        var devengadosMesActual = info.ItnomidocActual
                            .Where(t => t.contratoID == info.ContratoDTO.id && t.conceptonomina.tipo == TiposConceptoNomina.Devengado.Codigo && !info.UoW.ConceptoNominaRepo.ClasesConceptoPrestacionesYVacaciones.Contains(t.conceptonomina.clase))
                            .Sum(t => t.valor);

                        // clasesCN is one string, so a row's class counts when string Contains
                        // finds its code inside it.
                        var devengadosDesdeFechaTodo = Convert.ToDecimal(info.itnomiDevengosDesdeFechaTodoResult.Where(r => r.contratoID == info.ContratoDTO.id
                                && clasesCN.Contains(r.clasecn)
                                && r.fecha >= FechaPromedio
                                ).Select(r => r.valor).Sum());

                        val = devengadosDesdeFechaTodo + devengadosMesActual;
                    }
                    else
                    {
                        val = Convert.ToDecimal(info.itnomiDevengosDesdeFechaTodoResult.Where(r => r.contratoID == info.ContratoDTO.id
                                && clasesCN.Contains(r.clasecn)
                                && r.fecha >= FechaPromedio
                                ).Select(r => r.valor).Sum());
                    }

                    break;
            }

            return val;
        }

        /// <summary>
        /// Si el tipo de liquidación es "Salario Básico Devengado" == Salario básico
        /// Si el tipo de liquidación es "Valor Variable" == Promedio de los devengos en el tiempo
        /// </summary>
        private static decimal GetValorPromedioBasen(string clasesCN, DatosFNomi info, decimal dias, bool incluirAT = false)
        {
            // A missing minimum wage stops the whole calculation with a message naming the
            // employee and the document year, instead of returning a base.
            if (info.SMLV == 0)
            {
                throw new ApplicationException($"El empleado: {info.ContratoDTO.nomempleado} no tiene asignado el salario mínimo vigente para el año {info.DocumentoNomina.fecha.Year}");
            }

            decimal SueldoBase = info.Itnomi.salariobasico;
            var Tipoliquidacion = (TipoLiquidacion)Convert.ToInt32(info.ContratoDTO.Tipoliquidacion);
            if (info.SMLV != 0)
            {
                if (incluirAT)
                {
                    SueldoBase = SueldoBase <= info.SMLV * 2 ? SueldoBase +
                        AuxilioTransporteBase.GetValor(info) : SueldoBase;
                }
            }

            decimal val = 0;
            switch (Tipoliquidacion)
            {
                case ERP.Constants.TipoLiquidacion.Salario_Basico_Devengado: // Salario Básico Devengado
                    val = SueldoBase;
                    break;
                case ERP.Constants.TipoLiquidacion.Valor_Variable:  // Valor Variable

                    // Overtime and commissions are totalled from the contract start date up to the
                    // averaging date. They are added to SueldoBase, which is then the per-row
                    // SalarioBase and the lower bound checked further down.
                    var FechaAntesParaPromedioMeses = info.ContratoDTO.fechaini;
                    var FechaPromedio = GetFechaPromedio(info);

                    #region HorasExtrras

                    decimal HE = HorasExtra.GetValor(info, FechaAntesParaPromedioMeses, FechaPromedio);
                    decimal ComisionesPorPagarN = ComisionesPorPagar.GetValor(info, FechaAntesParaPromedioMeses, FechaPromedio);

                    SueldoBase += HE + ComisionesPorPagarN;

                    #endregion

                    // Current-month earnings are looked at when the setting asks for it, or always
                    // for a PrimaLiquidada concept.
                    if (info.PayRollSettings.IncluirMesActualEnPromediosParaLiquidacionesFinales.Value || info.ConceptonominaDTO.clase == ClaseConceptoNomina.PrimaLiquidada.Codigo)
                    {
                        List<itnomi> valorDevengosMesActual = new List<itnomi>();
                        // For a LiquidacionPrimas subtype, or when there is no current document,
                        // the current-month list stays empty.
                        if (info.ItnomidocActual != null && info.subtipodoc != SubTiposNomina.LiquidacionPrimas.Codigo) //Por bug No 1109927
                        {
                            valorDevengosMesActual = info.ItnomidocActual
                                .Where(t => clasesCN.Contains(t.conceptonomina.clase) &&
                                            t.contratoID == info.Itnomi.contratoID)
                                .ToList();
                        }

                        // Keeps only positive history rows between the averaging date and the
                        // period end, in date order, and stores them on info for later export. The
                        // detail text takes the first 10 characters of the concept name, padded to
                        // 10, so short names still line up.
                        info.ValoresParaPromedio = info.itnomiDevengosDesdeFechaTodoResult.Where(r => r.contratoID == info.ContratoDTO.id &&
                                                                                                      clasesCN.Contains(r.clasecn) &&
                                                                                                      r.fecha >= FechaPromedio &&
                                                                                                      r.fecha <= info.periodonomiDTO.fechafin &&
                                                                       r.valor > 0)
                            .OrderBy(r => r.fecha)
                            .Select(r => new ValorParaPromedio
                            {
                                Fecha = r.fecha.Value,
                                Dias = dias,
                                Detalle = $"{r.Tipo}-{r.Numero} Cpto {r.conceptoID} {r.NombreConcepto.Substring(0, r.NombreConcepto.Length < 10 ? r.NombreConcepto.Length : 10).PadRight(10)}",
                                Valor = r.valor,
                                SalarioBase = SueldoBase,
                                ValorDevMesSinPrestaciones = valorDevengosMesActual.Sum(t => t.valor)
                            }).ToList();

                        val = info.ValoresParaPromedio.Sum(t => t.Valor);

                        // Current-month items are added only if some exist and either the setting
                        // is on or no prima projection date is set. A final liquidation leaves out
                        // the two vacation-liquidation classes.
                        if (valorDevengosMesActual.Count > 0 &&
                            (info.PayRollSettings.IncluirMesActualEnPromediosParaLiquidacionesFinales.Value ||
                             info.fechaProyPri == null))
                        {
                            if (info.subtipodoc == SubTiposNomina.LiquidacionFinal.Codigo)
                            {
                                val += valorDevengosMesActual.Where(t => t.conceptonomina.clase != ClaseConceptoNomina.VacacionesLiquidadasPagadasEnDinero.Codigo &&
                                                                         t.conceptonomina.clase != ClaseConceptoNomina.VacacionesLiquidadas.Codigo)
                                                             .Sum(t => t.valor);
                            }
                            else
                            {
                                val += valorDevengosMesActual.Sum(t => t.valor);
                            }

                            // With no history rows the raw total is returned at once. That skips
                            // the 30-day scaling, the basic-salary floor and the
                            // DiasHastaMesAnterior reset below.
                            if (info.ValoresParaPromedio.Count == 0)
                            {
                                return val;
                            }
                        }
                    }
                    else
                    {
                        // Unlike the branch above, this sum keeps zero and negative rows and does
                        // not fill ValoresParaPromedio.
                        val = Convert.ToDecimal(info.itnomiDevengosDesdeFechaTodoResult.Where(r => r.contratoID == info.ContratoDTO.id &&
                                                                                                   clasesCN.Contains(r.clasecn) &&
                                                                                                   r.fecha >= FechaPromedio &&
                                                                                                   r.fecha <= info.periodonomiDTO.fechafin
                                                                           ).Select(r => r.valor).Sum());
                    }

                    // Turns the total into a 30-day month. For example, 1,800,000 over 60 days
                    // gives 900,000. When dias is 0 the unscaled total is kept.
                    if (dias > 0)
                    {
                        val = (val / dias) * 30;
                    }

                    // When the setting is on, the result is never below SueldoBase, which by now
                    // includes overtime and commissions.
                    if (info.PayRollSettings.TomarElMayorValorEntrePromedioYBasicoDelContrato.Value && SueldoBase > val)
                    {
                        val = SueldoBase;
                    }

                    break;
            }

            // Reset on every path that reaches here. The early return above does not.
            info.DiasHastaMesAnterior = 0;

            return val;
        }

        /// <summary>
        /// Writes one sheet with a header row and then one row per item, in enumeration order,
        /// starting at row 2. An empty sequence gives a file with headers only.
        /// </summary>
        public void CreateExcelFile(IEnumerable<ValorParaPromedio> valoresParaPromedio, string filePath)
        {
            // The using block disposes the workbook after saving, even if writing a cell or SaveAs
            // throws.
            using (var workbook = new XLWorkbook())
            {
                // Add the worksheet
                var worksheet = workbook.Worksheets.Add("Datos");

                // Set the headers
                worksheet.Cell(1, 1).Value = "Fecha";
                worksheet.Cell(1, 2).Value = "Días";
                worksheet.Cell(1, 3).Value = "Detalle";
                worksheet.Cell(1, 4).Value = "Valor";
                worksheet.Cell(1, 5).Value = "Salario Base";
                worksheet.Cell(1, 6).Value = "Valor Dev Mes Sin Prestaciones";

                // Fill the worksheet with data
                int row = 2;
                foreach (var valor in valoresParaPromedio)
                {
                    worksheet.Cell(row, 1).Value = valor.Fecha;
                    worksheet.Cell(row, 2).Value = valor.Dias;
                    worksheet.Cell(row, 3).Value = valor.Detalle;
                    worksheet.Cell(row, 4).Value = valor.Valor;
                    worksheet.Cell(row, 5).Value = valor.SalarioBase;
                    worksheet.Cell(row, 6).Value = valor.ValorDevMesSinPrestaciones;
                    row++;
                }

                // Adjust the column widths to fit the content
                worksheet.Columns().AdjustToContents();

                // Save the workbook to a file
                workbook.SaveAs(filePath);
            }
        }

        /// <summary>
        /// Sums clasesCN earnings for the contract inside the window on info.FechaIniPromModelo2 to
        /// FechaFinPromModelo2. It can add the current document's items. When validation is
        /// requested, it returns 0 if any required month had no earnings.
        /// </summary>
        private static decimal GetValorDevengadoSumarotiaMesn(string clasesCN, DatosFNomi info, int mesesAtras, bool validarMesesMinVariacion, string concepto)
        {
            decimal val = 0;

            // Called before the filter below, which reads the window dates held on info.
            // mesesAtras and concepto are passed on here.
            SetFechasPomModelo2(info, mesesAtras, concepto);

            if (info.ValoresParaSumatoriasList.Count > 0)
            {
                val = Convert.ToDecimal(info.ValoresParaSumatoriasList.Where(r => r.contratoID == info.ContratoDTO.id &&
                                                                                  clasesCN.Contains(r.clasecn) &&
                                                                                  r.fecha >= info.FechaIniPromModelo2 &&
                                                                                  r.fecha <= info.FechaFinPromModelo2).Select(r => r.valor).Sum());
            }

            // Current-document items are added by class and contract only, with no date check,
            // when the sums setting includes the current month.
            if (info.ItnomidocActual != null && info.PayRollSettings.IncluirMesActualEnSumatoriasParaCalcularPrestacionesSociales.Value)
            {
                val += info.ItnomidocActual.Where(t => t.contratoID == info.ContratoDTO.id &&
                                                       clasesCN.Contains(t.conceptonomina.clase))
                                            .Sum(t => t.valor);
            }

            // A zero total skips the check, because the result would be 0 either way. The check is
            // called with the severance averaging months setting and the CesantiasCausadas code.
            if (validarMesesMinVariacion && val != 0)
            {
                if (!ValidarMesesMinimosVaracionValorDevengadoSumarotiaMesn(clasesCN, info, info.PayRollSettings.MesesParaPromediarLiquidacionesCesantias.Value, ClaseConceptoNomina.CesantiasCausadas.Codigo))
                {
                    val = 0;
                }
            }

            return val;
        }

        /// <summary>
        /// Checks that each of the last MesesMinimosVarSalarioParaPromediar monthly windows has a
        /// positive earnings total. It passes at once for a variable salary or when that setting is
        /// 0.
        /// </summary>
        private static bool ValidarMesesMinimosVaracionValorDevengadoSumarotiaMesn(string clasesCN, DatosFNomi info, int mesesAtras, string concepto)
        {
            List<ItnomiResult> valoresParaSumatoriasListAux = null;

            if (EsSalarioVariable.GetValor(info) == 1)
                return true;

            if (info.PayRollSettings.MesesMinimosVarSalarioParaPromediar.Value == 0)
                return true;

            // Filtered once by contract and class. Each loop pass then only narrows it by date.
            valoresParaSumatoriasListAux = info.ValoresParaSumatoriasList
                                                .Where(r => r.contratoID == info.ContratoDTO.id &&
                                                            clasesCN.Contains(r.clasecn))
                                                .ToList();

            int i = 1;
            decimal val = 0;
            var validacionesOk = new List<bool>();

            // Each pass sums the current window from info.FechaValidacionIni to
            // FechaValidacionFin, then moves both dates one month back on info. For example, with
            // 3 months whose totals are 500, 0 and 700, the result is false. A later call starts
            // from where this one stopped.
            while (i <= info.PayRollSettings.MesesMinimosVarSalarioParaPromediar.Value)
            {
                val = Convert.ToDecimal(valoresParaSumatoriasListAux.Where(r => r.fecha >= info.FechaValidacionIni &&
                                                                                r.fecha <= info.FechaValidacionFin).Select(r => r.valor).Sum());

                if (info.ItnomidocActual != null && info.PayRollSettings.IncluirMesActualEnSumatoriasParaCalcularPrestacionesSociales.Value)
                {
                    // The date test uses the document date, not the item date. So current items
                    // count only in the window that contains the document's date.
                    val += info.ItnomidocActual.Where(t => t.contratoID == info.ContratoDTO.id &&
                                                           clasesCN.Contains(t.conceptonomina.clase) &&
                                                           info.DocumentoNomina.fecha >= info.FechaValidacionIni &&
                                                           info.DocumentoNomina.fecha <= info.FechaValidacionFin)
                                                .Sum(t => t.valor);
                }

                info.FechaValidacionIni = info.FechaValidacionIni.AddMonths(-1);
                info.FechaValidacionFin = info.FechaValidacionFin.Date.AddMonths(-1);
                // After stepping back, an end date past the 15th is passed through FechaUltimoDia.
                if (info.FechaValidacionFin.Day > 15)
                {
                    info.FechaValidacionFin = info.FechaValidacionFin.FechaUltimoDia();
                }

                // Any total of zero or less marks that month as failed. A single failed month
                // makes the method return false.
                if (val > 0)
                {
                    validacionesOk.Add(true);
                }
                else
                {
                    validacionesOk.Add(false);
                }

                i++;
            }

            if (validacionesOk.Where(t => t == false).Any())
            {
                return false;
            }

            return true;
        }
    }
}
