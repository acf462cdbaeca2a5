using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ERP.Constants;
using ERP.Entities;
using ERP.Entities.Results.Payroll.PILAColombia;
using Microsoft.EntityFrameworkCore;

namespace ERP.Integration.Model.ExternalERPs.PILAColombia
{
    /// <summary>
    /// Members that GetDatosParaPlanoAportes (PILAFlatFileGenerator.PlanoDetalle.cs) and ProcesoGenerarPlano
    /// (PILAFlatFileGenerator.ProcesoGenerarPlano.cs) call: they load the payroll lines of the period into the fields the plan generator reads.
    /// </summary>
    public partial class PILAFlatFileGenerator
    {
        /// <summary>Monthly payroll: the payroll documents dated within Perini..Perfin.</summary>
        private void CargarDatosParaElPlanoMensual(DateTime perini, DateTime perfin, string comprobantes)
        {
            CargarDatosParaElPlano(perini, perfin, comprobantes);
        }

        /// <summary>
        /// Biweekly payroll: the contribution file is monthly, so both fortnights of the month (from the first day
        /// of Perini's month to the last day of Perfin's month) are loaded and summed per contract.
        /// </summary>
        private void CargarDatosParaElPlanoQuincenal(DateTime perini, DateTime perfin, string comprobantes)
        {
            var desde = new DateTime(perini.Year, perini.Month, 1);
            var hasta = new DateTime(perfin.Year, perfin.Month, DateTime.DaysInMonth(perfin.Year, perfin.Month));
            CargarDatosParaElPlano(desde, hasta, comprobantes);
        }

        /// <summary>
        /// Loads, for the payroll documents of the period (of the voucher types listed in comprobantes, separated
        /// by commas or semicolons; all types when empty; annulled documents left out):
        /// DatosParaElPlano, one entry per payroll line (a line under a novelty carries ItnomiPadreID and the
        /// parent's class in Clasepadre); PlanoDetalleResumido, one regular entry per contract and basic salary
        /// (days worked summed as ProcesoGenerarPlano sums them) and one novelty entry per top-level novelty line;
        /// DatosParaElPlanoNovedadesSalariales, the lines whose class is a salary novelty; and the contracts
        /// and funds of those people, the minimum wage and transport aid of the year and the company's
        /// city.
        /// </summary>
        private void CargarDatosParaElPlano(DateTime perini, DateTime perfin, string comprobantes)
        {
            var tipos = (comprobantes ?? string.Empty)
                .Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(t => t.Trim())
                .Where(t => t.Length > 0)
                .ToList();

            var lineasQuery = UoW.DC.itnomi
                .Include(l => l.conceptonomina)
                .Include(l => l.documento)
                .Where(l => l.contratoID != 0
                            && !l.documento.anulado
                            && l.documento.fecha >= perini.Date
                            && l.documento.fecha < perfin.Date.AddDays(1));
            if (tipos.Count > 0)
                lineasQuery = lineasQuery.Where(l => tipos.Contains(l.documento.tipo));
            var lineas = lineasQuery.AsNoTracking().ToList();

            var contratoIds = lineas.Select(l => l.contratoID).Distinct().ToList();
            ListContratos = UoW.DC.contrato
                .Include(c => c.tercero1)
                .Include(c => c.cargo).ThenInclude(g => g.riesgo) // the risk class of the post goes to the file
                .Where(c => contratoIds.Contains(c.id))
                .ToList();
            var terceroIds = ListContratos.Select(c => c.terceroID).Distinct().ToList();
            ListFondoEmpleados = UoW.DC.fondoempleado
                .Include(f => f.tercerofondo)
                .Where(f => terceroIds.Contains(f.terceroID))
                .ToList();

            var porId = lineas.ToDictionary(l => l.id);
            var contratoPorId = ListContratos.ToDictionary(c => c.id);

            DatosParaElPlano = lineas.Select(l =>
            {
                int? padreId = l.itnomipadreID > 0 ? l.itnomipadreID : (int?)null;
                porId.TryGetValue(padreId ?? 0, out var padre);
                return new AuxPlanillaDetalleResult
                {
                    ContratoID = l.contratoID,
                    ClaseConcepto = l.conceptonomina?.clase,
                    TipoConcepto = l.conceptonomina?.tipo,
                    Clasepadre = padre?.conceptonomina?.clase,
                    ItnomiPadreID = padreId,
                    EsNovedad = l.esnovedad,
                    NovedadID = l.novedadID,
                    NumeroNovedad = l.novedadID.ToString(CultureInfo.InvariantCulture),
                    Base = l.@base ?? 0m,
                    Porcen = l.porcen ?? 0m,
                    Valor = l.valor,
                    Dias = l.dias ?? 0m,
                    CantDiasLab = l.cantdiaslab,
                    SalarioBasico = l.salariobasico,
                    FechaIniNov = l.fechaininov ?? default,
                    FechaFinNov = l.fechafinnov ?? default,
                };
            }).ToList();

            var principales = lineas.Where(l => !(l.itnomipadreID > 0)).ToList();

            // Regular entries: days as ProcesoGenerarPlano counts them (CantDiasLab when positive, else the days
            // of salary lines), over earned lines only.
            var regulares = principales
                .Where(l => !l.esnovedad)
                .GroupBy(l => new { ContratoID = l.contratoID, l.salariobasico })
                .Select(g => new AuxPlanillaDetalleResumidoResult
                {
                    ContratoID = g.Key.ContratoID,
                    SalarioBasico = g.Key.salariobasico,
                    TerceroID = contratoPorId.TryGetValue(g.Key.ContratoID, out var c) ? c.terceroID : null,
                    EsNovedad = false,
                    ItId = g.Min(l => l.id),
                    ClaseConcepto = ClaseConceptoNomina.Salario.Codigo,
                    Dias = g.Where(l => l.conceptonomina?.tipo == TiposConceptoNomina.Devengado.Codigo)
                            .Sum(l => l.cantdiaslab > 0 ? l.cantdiaslab
                                    : l.conceptonomina?.clase == ClaseConceptoNomina.Salario.Codigo ? (l.dias ?? 0m) : 0m),
                    CantHoraslab = g.Sum(l => l.canthoraslab),
                    Base = g.Sum(l => l.@base ?? 0m),
                    Valor = g.Sum(l => l.valor),
                });

            // Novelty entries: one per top-level novelty line; its child lines hold the contributions on it.
            var novedades = principales
                .Where(l => l.esnovedad)
                .Select(l => new AuxPlanillaDetalleResumidoResult
                {
                    ContratoID = l.contratoID,
                    SalarioBasico = l.salariobasico,
                    TerceroID = contratoPorId.TryGetValue(l.contratoID, out var c) ? c.terceroID : null,
                    EsNovedad = true,
                    ItId = l.id,
                    NovedadID = l.novedadID,
                    NumeroNovedad = l.novedadID.ToString(CultureInfo.InvariantCulture),
                    ClaseConcepto = l.conceptonomina?.clase,
                    SubClaseConcepto = l.conceptonomina?.subclase,
                    Dias = l.dias ?? 0m,
                    CantHoraslab = l.canthoraslab,
                    Base = l.@base ?? 0m,
                    Valor = l.valor,
                });

            PlanoDetalleResumido = regulares.Concat(novedades).ToList();

            var clasesNovedadSalarial = UoW.ConceptoNominaRepo.NovedadesConceptosSalariales;
            DatosParaElPlanoNovedadesSalariales = DatosParaElPlano
                .Where(d => d.ClaseConcepto != null && clasesNovedadSalarial.Contains(d.ClaseConcepto))
                .ToList();

            // Minimum wage of the year, as the payroll reads it (formula SMLV, expression of that year).
            var smlv = (from itf in UoW.DC.itformula
                        join f in UoW.DC.formula on itf.formulaID equals f.id
                        where f.codigo == Varios.SMLV.Codigo && itf.año == perini.Year
                        select itf.expresion)
                .FirstOrDefault();
            SMLV = !string.IsNullOrEmpty(smlv) ? Convert.ToDecimal(smlv, CultureInfo.InvariantCulture) : 0m;
            AuxilioDeTransporte = lineas
                .Where(l => l.conceptonomina?.clase == ClaseConceptoNomina.AuxilioDeTransporte.Codigo && l.dias > 0)
                .Select(l => Math.Round(l.valor / l.dias.Value * 30m, 0))
                .DefaultIfEmpty(0m)
                .Max();

            var empresaId = Convert.ToInt32(UoW.DC.CurrentTransactionStrEnterpriseID);
            var empresa = UoW.DC.empresa.AsNoTracking().FirstOrDefault(e => e.id == empresaId);
            empre = empresa;
            NomCiudad = empresa?.ciudadID;
        }

        /// <summary>
        /// Name text as the contribution file takes it: trimmed, accents removed from vowels (Ñ/ñ kept), and any
        /// character other than letters, Ñ and single spaces dropped; for example " José  María-" gives "Jose Maria".
        /// </summary>
        private string ReemplazarCaracteresEspeciales(string texto)
        {
            if (texto == null)
                return null;

            var sb = new StringBuilder();
            foreach (char ch in texto.Trim())
            {
                char c = ch switch
                {
                    'á' or 'à' or 'ä' or 'â' => 'a',
                    'é' or 'è' or 'ë' or 'ê' => 'e',
                    'í' or 'ì' or 'ï' or 'î' => 'i',
                    'ó' or 'ò' or 'ö' or 'ô' => 'o',
                    'ú' or 'ù' or 'ü' or 'û' => 'u',
                    'Á' or 'À' or 'Ä' or 'Â' => 'A',
                    'É' or 'È' or 'Ë' or 'Ê' => 'E',
                    'Í' or 'Ì' or 'Ï' or 'Î' => 'I',
                    'Ó' or 'Ò' or 'Ö' or 'Ô' => 'O',
                    'Ú' or 'Ù' or 'Ü' or 'Û' => 'U',
                    _ => ch
                };
                if (char.IsLetter(c) && c < 128 || c == 'ñ' || c == 'Ñ')
                    sb.Append(c);
                else if (char.IsWhiteSpace(c) && sb.Length > 0 && sb[sb.Length - 1] != ' ')
                    sb.Append(' ');
            }
            return sb.ToString().Trim();
        }
    }
}
