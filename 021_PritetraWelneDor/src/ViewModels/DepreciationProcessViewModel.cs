/*
 * Holds the depreciation period start date bound from the UI and forwards Generate to a
 * DepreciationProcessModel. That model is built with the same unit of work and unit-of-work
 * factory.
 */
using Fennetix.Common.Core;
using Fennetix.Common.Flee;
using ERP.Constants;
using ERP.Constants.ResourcesMessages;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Sales.Comprob;
using System;
using System.Threading.Tasks;

namespace Pritetra.WelneDor.ViewModels
{
    public class DepreciationProcessViewModel : BindableUI
    {
        public UnitOfWorkEF UoW { get; set; }
        public DepreciationProcessModel DepreciationProcessMod { get; set; }
        private Func<ERPContext> DelegateCreateDC;
        private DateTime _PeriodoDesde;
        /// <summary>
        /// Notification fires only when the value actually changes.
        /// </summary>
        public DateTime PeriodoDesde { get { return _PeriodoDesde; } set { if (_PeriodoDesde != value) { _PeriodoDesde = value; OnPropertyChanged("PeriodoDesde"); } } }

        public DepreciationProcessViewModel(UnitOfWorkEF UoW, Func<UnitOfWorkEF> DelegateCreateUoW)
        {
            this.UoW = UoW;
            DepreciationProcessMod = new DepreciationProcessModel(UoW, DelegateCreateUoW);
        }

        public Task Generate(string td)
        {
            // Returns the model's task without awaiting it. If PeriodoDesde was never set, it is
            // DateTime.MinValue.
            return DepreciationProcessMod.GenerateDepreciation(PeriodoDesde, td);
        }
    }
}
