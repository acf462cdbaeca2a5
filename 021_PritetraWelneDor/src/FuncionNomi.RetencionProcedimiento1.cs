/*
 * Computes one month's income withholding for a single contract and payroll document. It starts
 * from gross income, subtracts non-taxable income, deductions and exempt income, applies a
 * percentage exemption and an overall cap, and arrives at a taxable base that is converted to UVT
 * and looked up in a bracket table. Amounts come from payroll items joined to concept codes by
 * class and subclass, and from monthly deduction records whose dates cover the document date. Each
 * intermediate figure goes through ReteresultadoADD into a local list with increasing order
 * numbers, and that list is handed to the reteresultado set only after the whole calculation
 * succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ERP.DAL;
using ERP.Entities;
using ERP.Entities.Results.Payroll;
using ERP.Entities.Results.Payroll.Taxes;
using ERP.Constants;
using Fennetix.Common.Core.Extensions;
using Pritetra.WelneDor;

namespace Pritetra.WelneDor
{
    public partial class FuncionNomi
    {
        /// <summary>
        /// Returns the withholding as a boxed decimal. The two date arguments are used only to pick
        /// UVT values by calendar year. Only pProcedimiento 1 reads the bracket table.
        /// </summary>
        private static object RetencionEnLaFuenteProcedimiento1(DatosFNomi info, DateTime FechaIniAplicacion, DateTime FechaFinAplicacion, int pProcedimiento)
        {
            decimal ValorRetencion;
            DateTime Fechaini;
            DateTime Fechafin;
            var mes = info.periodonomiDTO.fechainicio.Month;
            ValorRetencion = 0;

            Fechaini = new DateTime();
            Fechafin = new DateTime();

            Fechaini = FechaIniAplicacion;
            Fechafin = FechaFinAplicacion;
            var anoAnterior = FechaIniAplicacion.AddYears(-1).Year;

            decimal primerUVTfacorAño; decimal segundoUVTfacorAño; decimal ultimoUVTfactorAño;  //Valor alores UVT por año

            // UVT values are matched by calendar year, and FirstOrDefault gives 0 when that year
            // has no row. A zero UVT makes every UVT-based limit below 0, which the "> 0" checks
            // treat as no cap, and it makes the later conversion to UVT throw.
            primerUVTfacorAño = info.uvtDTO.Where(r => r.uvt.año == Fechaini.Date.Year).Select(r => r.uvt.valor).FirstOrDefault();
            // segundoUVTfacorAño and ultimoUVTfactorAño both read the year of the end date, so
            // they always hold the same value.
            segundoUVTfacorAño = info.uvtDTO.Where(r => r.uvt.año == Fechafin.Date.Year).Select(r => r.uvt.valor).FirstOrDefault();
            ultimoUVTfactorAño = info.uvtDTO.Where(r => r.uvt.año == Fechafin.Date.Year).Select(r => r.uvt.valor).FirstOrDefault();

            var nivel = 0;
            var tercero = info.ContratoDTO.TerceroID;

            decimal deduccionesApoyoEconomicoEstado = info.UoW.LimiteRepo.fnReteLimite(info.LimiteResults, null, 9) * segundoUVTfacorAño;
            decimal aportesVolSobreRentaExenta = info.UoW.LimiteRepo.fnReteLimite(info.LimiteResults, null, 10) * segundoUVTfacorAño;

            // A limit returned by fnReteLimite becomes a money amount when it is multiplied by a
            // UVT value. When it is used alone it multiplies income directly, so a 10% limit must
            // be stored as 0.10.
            decimal deduccionesPersonasACargoLimitePorcentaje = info.UoW.LimiteRepo.fnReteLimite(info.LimiteResults, 11, null);
            decimal deduccionesPersonasACargoLimiteUVTAnterior = info.UoW.LimiteRepo.fnReteLimite(info.LimiteResults, null, 11) * segundoUVTfacorAño;
            decimal deduccionesPersonasACargoLimiteUVT = info.UoW.LimiteRepo.fnReteLimite(info.LimiteResults, null, 11) * ultimoUVTfactorAño;


            decimal deduccionesInteresesPagadosLimite = info.UoW.LimiteRepo.fnReteLimite(info.LimiteResults, 12, null) * primerUVTfacorAño;

            decimal rentasExcentasLimitePorcentaje = info.UoW.LimiteRepo.fnReteLimite(info.LimiteResults, 4, null);

            decimal otrasDeduccionesMedicinaPrepagada = info.UoW.LimiteRepo.fnReteLimite(info.LimiteResults, 3, null);
            decimal limitePorcentaje = info.UoW.LimiteRepo.fnReteLimite(info.LimiteResults, 13, null);
            decimal relacionRentaExentaAFC = info.UoW.LimiteRepo.fnReteLimite(info.LimiteResults, 2, 6);

            decimal limitePorcentajeRentasExcentasYDeducciones = info.UoW.LimiteRepo.fnReteLimite(info.LimiteResults, null, 16);
            decimal limiteUVTIngresosNetos = info.UoW.LimiteRepo.fnReteLimite(info.LimiteResults, null, 17);

            // Each payroll item of this contract is inner-joined to its concept codes on concept
            // id. Items with no code are left out, and an item whose concept has several codes of
            // the filtered class counts once per matching code. The same pattern, with other class
            // and subclass filters, is repeated for each payroll-based amount below.
            decimal totalIngresosBrutos = info.DocumentoNomina.itnomis.Where(t => t.contratoID == info.ContratoDTO.id)
                                                                        .Join(info.conceptoretecodDTO, r => r.conceptoID, r2 => r2.conceptoretecod.conceptonominaID,
                                                                        (r, r2) => new { r, r2 }).Where(a => a.r2.conceptoretecod.claseid == 1).Select(a => a.r).Sum(r => r.valor);

            var resultados = new List<reteresultado>();
            // nivel++ passes the current value and then increments it, so the recorded rows get
            // consecutive order numbers 0, 1, 2… in the order the calls run.
            ReteresultadoADD(info, "Parte 1: Pagos del mes constitutivos o no de salario: totalIngresosBrutos", 1, totalIngresosBrutos, resultados, nivel++);

            decimal dedAportesObligatoriosFondosPensiones = info.DocumentoNomina.itnomis.Where(t => t.contratoID == info.ContratoDTO.id)
                                                                        .Join(info.conceptoretecodDTO, r => r.conceptoID, r2 => r2.conceptoretecod.conceptonominaID,
                                                                        (r, r2) => new { r, r2 }).Where(a => a.r2.conceptoretecod.subclaseid == 20).Select(a => a.r).Sum(r => r.valor);

            ReteresultadoADD(info, "Parte 1: Aportes obligatorios a fondos de pensiones, Incluído el fondo de solidaridad pensional (Cálculo sobre los ingresos del mismo mes): deduccionesFonsolPensionalPeriodo", 2, dedAportesObligatoriosFondosPensiones, resultados, nivel++);

            // The subclass 20 total is added in again here, so the pension contributions already
            // recorded are part of the non-taxable sum.
            decimal deduccionesFonsolPensionalPeriodo = info.DocumentoNomina.itnomis.Where(t => t.contratoID == info.ContratoDTO.id)
                                                                        .Join(info.conceptoretecodDTO, r => r.conceptoID, r2 => r2.conceptoretecod.conceptonominaID,
                                                                        (r, r2) => new { r, r2 }).Where(a => a.r2.conceptoretecod.claseid == 2 && a.r2.conceptoretecod.subclaseid == 4).Select(a => a.r).Sum(r => r.valor) + dedAportesObligatoriosFondosPensiones;

            decimal deduccionesAportesPensionVoluntariaEmpleadoPeriodo = info.DocumentoNomina.itnomis.Where(t => t.contratoID == info.ContratoDTO.id)
                                                                        .Join(info.conceptoretecodDTO, r => r.conceptoID, r2 => r2.conceptoretecod.conceptonominaID,
                                                                        (r, r2) => new { r, r2 }).Where(a => a.r2.conceptoretecod.claseid == 2 && a.r2.conceptoretecod.subclaseid == 6).Select(a => a.r).Sum(r => r.valor);

            ReteresultadoADD(info, "Parte 2: Aportes voluntarios a los fondos de pensiones obligatorios del régimen de ahorro individual deduccionesAportesPensionVoluntariaEmpleadoPeriodo", 2, deduccionesAportesPensionVoluntariaEmpleadoPeriodo, resultados, nivel++);

            // The cap is applied after the value has been recorded, so the recorded row shows the
            // uncapped amount. Example: gross 10,000,000, ratio 0.3 and contributions 4,000,000
            // give 3,000,000. A ratio of 0 leaves the amount uncapped.
            if(relacionRentaExentaAFC>decimal.Zero && deduccionesAportesPensionVoluntariaEmpleadoPeriodo > totalIngresosBrutos*relacionRentaExentaAFC)
            {
                deduccionesAportesPensionVoluntariaEmpleadoPeriodo = totalIngresosBrutos*relacionRentaExentaAFC;
            }

            decimal deduccionesSaludObligatoriaPeriodo = info.DocumentoNomina.itnomis.Where(t => t.contratoID == info.ContratoDTO.id)
                                                            .Join(info.conceptoretecodDTO, r => r.conceptoID, r2 => r2.conceptoretecod.conceptonominaID,
                                                            (r, r2) => new { r, r2 }).Where(a => a.r2.conceptoretecod.claseid == 2 && a.r2.conceptoretecod.subclaseid == 3).Select(a => a.r).Sum(r => r.valor);

            ReteresultadoADD(info, "Parte 3: Aportes obligatorios a salud, calculado sobre los ingresos del mismo mes deduccionesSaludObligatoriaPeriodo", 2, deduccionesSaludObligatoriaPeriodo, resultados, nivel++);

            // Only monthly deduction records whose fechaini and fechafin both enclose the document
            // date (inclusive) are summed. Subclass 18 is selected regardless of class.
            decimal deduccionesApoyoEconomicoEstadoPeriodo = info.retededucmensualContratoDTO.Where(r => (r.retededucmensual.fechaini <= info.DocumentoNomina.fecha && r.retededucmensual.fechafin >= info.DocumentoNomina.fecha)).Where(r => r.retededucmensual.subclase == 18).Sum(r => r.retededucmensual.valor);

            ReteresultadoADD(info, "Parte 4: Apoyos económicos recibidos del estado deduccionesApoyoEconomicoEstadoPeriodo", 2, deduccionesApoyoEconomicoEstadoPeriodo, resultados, nivel++);

            // This non-taxable total uses the capped voluntary contribution.
            decimal totalIngresosNoGravable = deduccionesFonsolPensionalPeriodo + deduccionesAportesPensionVoluntariaEmpleadoPeriodo + deduccionesSaludObligatoriaPeriodo + deduccionesApoyoEconomicoEstadoPeriodo;

            ReteresultadoADD(info, "Parte 4: Apoyos económicos recibidos del estado totalIngresosNoGravables", 2, totalIngresosNoGravable, resultados, nivel++);

            // subtotal1 (gross minus non-taxable) is the base for the later overall limit.
            decimal subtotal1 = totalIngresosBrutos - totalIngresosNoGravable;



            decimal deduccionesInteresesPagadosAñoAnterior = info.retededucmensualContratoDTO.Where(r => (r.retededucmensual.fechaini <= info.DocumentoNomina.fecha && r.retededucmensual.fechafin >= info.DocumentoNomina.fecha)).Where(r => r.retededucmensual.subclase == 9).Sum(r => r.retededucmensual.valor);

            // A limit of zero or less means no cap is applied. Otherwise the interest amount is
            // lowered to the limit, which was converted at the start date's UVT.
            if (deduccionesInteresesPagadosLimite > decimal.Zero && deduccionesInteresesPagadosAñoAnterior > deduccionesInteresesPagadosLimite)
            {
                deduccionesInteresesPagadosAñoAnterior = deduccionesInteresesPagadosLimite;
            }

            ReteresultadoADD(info, "Parte 1: Intereses por préstamos o costo financiero en un contrato de Leasing para adquisición de vivienda, pagados en el año inmediatamente anterior deduccionesInteresesPagadosAñoAnterior", 3, deduccionesInteresesPagadosAñoAnterior, resultados, nivel++);

            // Unlike the interest query above, this one also requires class 3.
            decimal deduccionesMedicinaPrepagadaAñoAnterior = info.retededucmensualContratoDTO.Where(r => (r.retededucmensual.fechaini <= info.DocumentoNomina.fecha && r.retededucmensual.fechafin >= info.DocumentoNomina.fecha)).Where(r => r.retededucmensual.clase == 3).Where(r => r.retededucmensual.subclase == 10).Sum(r => r.retededucmensual.valor);

            ReteresultadoADD(info, "Parte 2: Pagos por medicina prepagada del trabajador, cónyugue o hijos y dependientes realizados en el año anterior y divididos por los meses a los que correspondieron deduccionesMedicinaPrepagadaAñoAnterior", 3, deduccionesMedicinaPrepagadaAñoAnterior, resultados, nivel++);

            // Dependants are not read from records here; the deduction is a share of gross income.
            // Example: gross 5,000,000 × 0.10 = 500,000. That is kept as is unless it exceeds the
            // UVT limit times ultimoUVTfactorAño.
            decimal deduccionesPersonasACargo = totalIngresosBrutos * deduccionesPersonasACargoLimitePorcentaje;

            if (deduccionesPersonasACargoLimiteUVT > decimal.Zero && deduccionesPersonasACargo > deduccionesPersonasACargoLimiteUVT)
            {
                deduccionesPersonasACargo = deduccionesPersonasACargoLimiteUVT;
            }

            ReteresultadoADD(info, "Parte 3: Deducción por concepto de dependientes o personas a cargo deduccionesPersonasACargo", 3, deduccionesPersonasACargo, resultados, nivel++);
            ReteresultadoADD(info, "Parte 3: Deducción por concepto de dependientes o personas a cargo LimitePersonasACargoUVTActual", 3, deduccionesPersonasACargoLimiteUVT, resultados, nivel++);
            ReteresultadoADD(info, "Parte 3: Deducción por concepto de dependientes o personas a cargo valor UVTActual", 3, ultimoUVTfactorAño, resultados, nivel++);
            ReteresultadoADD(info, "Parte 3: Deducción por concepto de dependientes o personas a cargo valor LimitePorcentajePersonasACargo", 3, deduccionesPersonasACargoLimitePorcentaje, resultados, nivel++);

            // Holds the three capped deductions together. They are subtracted from subtotal1 and
            // later added to the percentage exemption for the overall limit check.
            decimal totaldeducciones387 = deduccionesInteresesPagadosAñoAnterior + deduccionesMedicinaPrepagadaAñoAnterior + deduccionesPersonasACargo;

            ReteresultadoADD(info, "Parte 3: Deducción por concepto de dependientes o personas a cargo valor totaldeducciones387 = deduccionesInteresesPagadosAñoAnterior + deduccionesMedicinaPrepagadaAñoAnterior + deduccionesPersonasACargo", 3, totaldeducciones387, resultados, nivel++);

            // The capped voluntary contributions above are a separate figure. This exempt-income
            // amount is read again from class 4 / subclass 7 items and is capped independently.
            decimal deduccionesAportesVolFondoPensionesYCuentasAFC_AVC = info.DocumentoNomina.itnomis.Where(t => t.contratoID == info.ContratoDTO.id)
                                                                        .Join(info.conceptoretecodDTO, r => r.conceptoID, r2 => r2.conceptoretecod.conceptonominaID,
                                                                        (r, r2) => new { r, r2 }).Where(a => a.r2.conceptoretecod.claseid == 4 && a.r2.conceptoretecod.subclaseid == 7).Select(a => a.r).Sum(r => r.valor);

            ReteresultadoADD(info, "Parte 1: Aportes voluntarios a fondos de pensiones y las cuentas AFC y AVC deduccionesAportesVolFondoPensionesYCuentasAFC_AVC", 4, deduccionesAportesVolFondoPensionesYCuentasAFC_AVC, resultados, nivel++);
            ReteresultadoADD(info, "Parte 1: Aportes voluntarios a fondos de pensiones y las cuentas AFC y AVC LimiteRentasExcentasDiferentesAL25pdpv", 4, rentasExcentasLimitePorcentaje, resultados, nivel++);
            ReteresultadoADD(info, "Parte 1: Aportes voluntarios a fondos de pensiones y las cuentas AFC y AVC totalIngresosBrutos", 4, totalIngresosBrutos, resultados, nivel++);

            // Same pattern as the other percentage caps. A new row is recorded only when the
            // amount is actually lowered.
            if (rentasExcentasLimitePorcentaje > decimal.Zero && deduccionesAportesVolFondoPensionesYCuentasAFC_AVC > totalIngresosBrutos * rentasExcentasLimitePorcentaje)
            {
                deduccionesAportesVolFondoPensionesYCuentasAFC_AVC = totalIngresosBrutos * rentasExcentasLimitePorcentaje;
                ReteresultadoADD(info, "Parte 1: Aportes voluntarios a fondos de pensiones y las cuentas AFC y AVC <if (deduccionesAportesVolFondoPensionesYCuentasAFC_AVC > totalIngresosBrutos * LimiteRentasExcentasDiferentesAL25pdpv)> (Luego de quitar el exceso) deduccionesAportesVolFondoPensionesYCuentasAFC_AVC", 4, deduccionesAportesVolFondoPensionesYCuentasAFC_AVC, resultados, nivel++);
            }

            decimal deduccionesIndemnizacionAccEnfPeriodo = info.DocumentoNomina.itnomis.Where(t => t.contratoID == info.ContratoDTO.id)
                                                                        .Join(info.conceptoretecodDTO, r => r.conceptoID, r2 => r2.conceptoretecod.conceptonominaID,
                                                                        (r, r2) => new { r, r2 }).Where(a => a.r2.conceptoretecod.claseid == 4 && a.r2.conceptoretecod.subclaseid == 15).Select(a => a.r).Sum(r => r.valor);

            ReteresultadoADD(info, "Parte 2: Indemnización por accidente de trabajo o enfermedad deduccionesIndemnizacionAccEnfPeriodo", 4, deduccionesIndemnizacionAccEnfPeriodo, resultados, nivel++);

            decimal DeduccionesIndemnizacionMaternidadPeriodo = info.DocumentoNomina.itnomis.Where(t => t.contratoID == info.ContratoDTO.id)
                                                                        .Join(info.conceptoretecodDTO, r => r.conceptoID, r2 => r2.conceptoretecod.conceptonominaID,
                                                                        (r, r2) => new { r, r2 }).Where(a => a.r2.conceptoretecod.subclaseid == 16).Select(a => a.r).Sum(r => r.valor);

            ReteresultadoADD(info, "Parte 3: Indemnización por protección a la maternidad DeduccionesIndemnizacionMaternidadPeriodo", 4, DeduccionesIndemnizacionMaternidadPeriodo, resultados, nivel++);

            var DeduccionesGastosFunerariosPeriodo = info.retededucmensualContratoDTO.Where(r => (r.retededucmensual.fechaini <= info.DocumentoNomina.fecha && r.retededucmensual.fechafin >= info.DocumentoNomina.fecha)).Where(r => r.retededucmensual.clase == 4).Where(r => r.retededucmensual.subclase == 17).Sum(r => r.retededucmensual.valor);

            ReteresultadoADD(info, "Parte 4: Lo recibido por gastos funerarios del trabajador DeduccionesIndemnizacionMaternidadPeriodo", 4, DeduccionesIndemnizacionMaternidadPeriodo, resultados, nivel++);

            var DeduccionesSegurosYPrestacionesMienbrosFFAAPeriodo = info.retededucmensualContratoDTO.Where(r => (r.retededucmensual.fechaini <= info.DocumentoNomina.fecha && r.retededucmensual.fechafin >= info.DocumentoNomina.fecha)).Where(r => r.retededucmensual.clase == 4).Where(r => r.retededucmensual.subclase == 19).Sum(r => r.retededucmensual.valor);

            ReteresultadoADD(info, "Parte 5: El seguro y las conpensaciones por muerte y las prestaciones sociales por actividad y retiro de los mienbros de las Fuerzas militares y de Policía DeduccionesSegurosYPrestacionesMienbrosFFAAPeriodo", 4, DeduccionesSegurosYPrestacionesMienbrosFFAAPeriodo, resultados, nivel++);

            // Sums all five exempt-income amounts, including the funeral and armed-forces amounts
            // from the monthly records.
            var totalRentasExcentas = deduccionesAportesVolFondoPensionesYCuentasAFC_AVC + deduccionesIndemnizacionAccEnfPeriodo + DeduccionesIndemnizacionMaternidadPeriodo + DeduccionesGastosFunerariosPeriodo +
                                        DeduccionesSegurosYPrestacionesMienbrosFFAAPeriodo;

            ReteresultadoADD(info, "Parte 6,7,8 Magistrados -- No cubertas", 4, decimal.Zero, resultados, nivel++);

            // Example: subtotal1 10,000,000, deductions 1,000,000 and exempt income 500,000 give
            // subtotal2 8,500,000. A limitePorcentaje of 0.25 then gives 2,125,000, so subtotal3
            // is 6,375,000. With a limit factor of 0.4, the limit is 4,000,000 and the combined
            // 3,125,000 stays under it.
            decimal subtotal2 = subtotal1 - totaldeducciones387 - totalRentasExcentas;

            decimal totalRentasExcentas25Porciento = subtotal2 * limitePorcentaje;
            decimal totalRentasExcentas25PorcientoYDeducciones387 = totalRentasExcentas25Porciento + totaldeducciones387;
            decimal subtotal3 = subtotal2 - totalRentasExcentas25Porciento;
            decimal valorLimiteALasRentasExcentasYDeduciones = subtotal1 * limitePorcentajeRentasExcentasYDeducciones;
            decimal valorLimiteALosIngresosNetos = subtotal1 * limitePorcentajeRentasExcentasYDeducciones;

            ReteresultadoADD(info, "Cálculo resultado: totaldeducciones387", 4, totaldeducciones387, resultados, nivel++);
            ReteresultadoADD(info, "Cálculo resultado: LimitePorcentajeSubTotalexe", 4, limitePorcentaje, resultados, nivel++);
            ReteresultadoADD(info, "Cálculo resultado: subtotal1", 4, subtotal2, resultados, nivel++);
            ReteresultadoADD(info, "Cálculo resultado: totalRentasExcentas25Porciento", 4, totalRentasExcentas25Porciento, resultados, nivel++);
            ReteresultadoADD(info, "Cálculo resultado: totalRentasExcentas25PorcientoYDeducciones387", 4, totalRentasExcentas25PorcientoYDeducciones387, resultados, nivel++);
            ReteresultadoADD(info, "Cálculo resultado: subtotal3", 4, subtotal3, resultados, nivel++);
            ReteresultadoADD(info, "Cálculo resultado: valorLimiteALasRentasExcentasYDeduciones", 4, valorLimiteALasRentasExcentasYDeduciones, resultados, nivel++);
            ReteresultadoADD(info, "Cálculo resultado: valorLimiteALosIngresosNetos", 4, valorLimiteALosIngresosNetos, resultados, nivel++);

            // The percentage-based limit is lowered to limiteUVTIngresosNetos UVT at the end
            // date's UVT value, but only when that UVT limit is positive.
            if (limiteUVTIngresosNetos > decimal.Zero && valorLimiteALasRentasExcentasYDeduciones > ultimoUVTfactorAño * limiteUVTIngresosNetos)
            {
                valorLimiteALasRentasExcentasYDeduciones = ultimoUVTfactorAño * limiteUVTIngresosNetos;
                ReteresultadoADD(info, "Cálculo resultado: Se quitó exceso en: valorLimiteALasRentasExcentasYDeduciones de acuerdo al limite: <(valorLimiteALasRentasExcentasYDeduciones > UVTActual * Limite2UVTIngresosNetos)> ", 4, valorLimiteALasRentasExcentasYDeduciones, resultados, nivel++);
            }

            decimal excesoRentasExcentasYDeducciones = 0;
            // Anything over the limit is not exempt and is added back to the taxable base.
            // Example: combined 5,000,000 against a limit of 4,000,000 adds 1,000,000 to
            // subtotal4.
            if (totalRentasExcentas25PorcientoYDeducciones387 > valorLimiteALasRentasExcentasYDeduciones)
            {
                excesoRentasExcentasYDeducciones = totalRentasExcentas25PorcientoYDeducciones387 - valorLimiteALasRentasExcentasYDeduciones;
                valorLimiteALasRentasExcentasYDeduciones = ultimoUVTfactorAño * limiteUVTIngresosNetos;
                ReteresultadoADD(info, "Cálculo resultado: Calculo exceso totalRentasExcentas25PorcientoYDeducciones387: <totalRentasExcentas25PorcientoYDeducciones387 > valorLimiteALasRentasExcentasYDeduciones> ", 4, excesoRentasExcentasYDeducciones, resultados, nivel++);
            }

            decimal subtotal4 = subtotal3 + excesoRentasExcentasYDeducciones;
            decimal VrSubtotalUVT = 0;

            // The bracket rows are used in the order the collection yields them. That order
            // matters because the loop below keeps the last matching row.
            var tablaRetencion = info.reteporcefijoDTO.Select(r => r).ToList();

            // Dividing a decimal by zero throws DivideByZeroException. Here that is rethrown as an
            // ApplicationException carrying the original message, so no result rows are stored for
            // this run.
            try
            {
                VrSubtotalUVT = subtotal4 / ultimoUVTfactorAño;
            }
            catch (Exception error)
            {
                throw new ApplicationException("Error al dividir por cero, el valor de la UVT para el año actual no ha sido definido " + error.Message);
            }

            decimal tasa = 0;
            ReteresultadoADD(info, "Cálculo retención: subtotal4", 4, subtotal4, resultados, nivel++);
            ReteresultadoADD(info, "Cálculo retención: VrSubto2TalUVT", 4, VrSubtotalUVT, resultados, nivel++);

            if (pProcedimiento == 1)
            {
                // The loop has no break, so when ranges overlap the last matching row sets tasa
                // and the result. If no row matches, tasa and ValorRetencion stay 0.
                foreach (var rango in tablaRetencion)
                {
                    if (rango.reteporcefijo.vrhasta.HasValue)
                    {
                        // Rows with an upper bound match on (vrdesde, vrhasta], so a base exactly
                        // equal to vrdesde falls to the previous row.
                        if (VrSubtotalUVT > rango.reteporcefijo.vrdesde && VrSubtotalUVT <= rango.reteporcefijo.vrhasta)
                        {
                            tasa = rango.reteporcefijo.tasa;
                            // The formula is in UVT and then converted to money. Example: base 150
                            // UVT in a row with deduccion 95, tasa 19, adicion 0 and UVT 40,000
                            // gives (55 × 0.19) × 40,000 = 418,000 before RedondeoE.
                            ValorRetencion = ((VrSubtotalUVT - rango.reteporcefijo.deduccion) * tasa / 100 + rango.reteporcefijo.adicion) * ultimoUVTfactorAño;
                            ValorRetencion = ValorRetencion.RedondeoE(1000);
                        }
                    }
                    else if (VrSubtotalUVT >= rango.reteporcefijo.vrdesde)
                    {
                        // Rows with no upper bound are open-ended and match on base ≥ vrdesde.
                        tasa = rango.reteporcefijo.tasa;
                        ValorRetencion = ((VrSubtotalUVT - rango.reteporcefijo.deduccion) * tasa / 100 + rango.reteporcefijo.adicion) * ultimoUVTfactorAño;
                        ValorRetencion = ValorRetencion.RedondeoE(1000);
                    }
                }
            }
            else
            {
                // No table row is read on this path, so the result depends only on subtotal4 and
                // the value tasa holds at this point.
                ValorRetencion = subtotal4 * (tasa / 100);
            }

            ReteresultadoADD(info, "Cálculo retención: TasaPorcefijo", 4, tasa, resultados, nivel++);
            // Both branches pass through RedondeoE(1000) here. For procedure 1 this applies it a
            // second time to a value it has already processed.
            ValorRetencion = ValorRetencion.RedondeoE(1000);
            ReteresultadoADD(info, "*Retención resultado: <<ValorRetencion>>*", 4, ValorRetencion, resultados, nivel++);

            // The rows are added only here, after every step has run. An exception earlier in the
            // method leaves reteresultado without any rows from this call.
            info.UoW.DC.reteresultado.AddRange(resultados);

            // The decimal is boxed because the method returns object, so callers must unbox it as
            // decimal.
            return ValorRetencion;
        }
    }

}
