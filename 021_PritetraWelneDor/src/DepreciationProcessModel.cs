using Fennetix.Common.Core;
using ERP.DAL.Core;
using ERP.DAL.Entities;
using ERP.Entities;
using ERP.Entities.Results;
using ERP.Constants;
using ERP.DAL.Repositories;
using System;

namespace Pritetra.WelneDor
{
    /// <summary>
    /// Keeps the shared unit of work together with a factory that can create further units of work
    /// when one is needed.
    /// </summary>
    public class DepreciationProcessModel
    {
        UnitOfWorkEF UoW;
        private Func<UnitOfWorkEF> DelegateCreateUoW;
        public DepreciationProcessModel(UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW)
        {
            this.UoW = UoW;
            this.DelegateCreateUoW = delegateCreateUoW;
        }

        /// <summary>
        /// Straight-line depreciation for the month of periodoDesde: builds and saves one fixed-asset
        /// document of type td, dated the last day of that month, with one accumulated-depreciation
        /// line per asset that still has value to depreciate. The monthly amount is (cost − residual
        /// value) / useful life in months, never more than what is still pending (cost − residual −
        /// depreciation already posted); e.g. cost 12,000, residual 0, 60 months gives 200 a month.
        /// The amount goes to the line's debit, so ImpuActivosFijos debits the expense
        /// (counter-account of the profile) and credits the accumulated depreciation account.
        /// Assets written off, acquired after the month, or already depreciated in that month are
        /// skipped.
        /// </summary>
        public async Task GenerateDepreciation(DateTime periodoDesde, string td)
        {
            if (string.IsNullOrEmpty(td))
                throw new ApplicationException("No se especificó el tipo de documento para la depreciación");
            var finMes = new DateTime(periodoDesde.Year, periodoDesde.Month, DateTime.DaysInMonth(periodoDesde.Year, periodoDesde.Month));
            int depreciacion = (int)atfTipoTransaccion.DepreciacionAcumulada;
            var depreciaciones = UoW.DC.ittranactivo
                .Where(t => t.tipotransac == depreciacion && !t.ittran.documento.anulado)
                .Select(t => new { t.activoID, t.ittran.vrdebito, t.ittran.documento.fecha }).ToList();
            var activos = UoW.DC.atfactivo.Where(a => !a.dadodebaja && a.fechaadquisicion <= finMes && a.vidautil > 0).ToList();

            AssetDocument doc = AssetDocumentFactory.Create(UoW, td, ERP.Core.OSUtil.GetComputerName(), DelegateCreateUoW);
            doc.Documento.fecha = finMes;
            int lineas = 0;
            foreach (var activo in activos)
            {
                var anteriores = depreciaciones.Where(d => d.activoID == activo.id).ToList();
                if (anteriores.Any(d => d.fecha.Year == finMes.Year && d.fecha.Month == finMes.Month))
                    continue;
                decimal depreciable = activo.costo - activo.valorresidual.GetValueOrDefault();
                decimal pendiente = depreciable - anteriores.Sum(d => d.vrdebito);
                if (pendiente <= 0)
                    continue;
                decimal cuota = Math.Min(Math.Round(depreciable / activo.vidautil, 2), pendiente);
                ittran itt = doc.AddItTransActivo(activo.id, atfTipoTransaccion.DepreciacionAcumulada);
                itt.vrdebito = cuota;
                itt.vrcredito = 0;
                itt.detalle = $"Depreciación {finMes:MM/yyyy} {activo.nombre}";
                lineas++;
            }
            if (lineas == 0)
                throw new ApplicationException($"No hay activos fijos por depreciar en {finMes:MM/yyyy}");
            doc.CalculoVertical();
            await new DocSaveManager(UoW, doc.Documento).SaveDocumentAsync(true);
        }
    }
}
