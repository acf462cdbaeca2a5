/*
 * Wraps a ConversionRemisionAFacturaCompra for data binding. The supplier, date and external
 * number properties read and write straight through to it, and the item list is exposed read-only
 * from it. ComandoCargar loads the receipt remissions for the ids given at construction, then
 * raises change notifications so bound views refresh.
 */
using Fennetix.Common.Core;
using ERP.DAL.Core;
using System.Collections.Generic;
using System;
using ERP.Entities.Results;
using ERP.DAL;
using ERP.DAL.Repositories;
using ERP.Entities;
using System.Threading.Tasks;

namespace Pritetra.WelneDor.ViewModels
{
    public class ConversionRemisionAFacturaCompraViewModel : BindableUI
    {
        /// <summary>
        /// Same context as the unit of work's DC, assigned once in the constructor.
        /// </summary>
        public ERPContext OC;

        ERP.DAL.Repositories.UnitOfWorkEF UoW;
        System.Func<ERP.DAL.Repositories.UnitOfWorkEF> DelegateCreateUoW;
        List<int> RemisionRecepcionCompraIds;
        private ConversionRemisionAFacturaCompra ConversionRemision { get; set; }
        public tercero ProveedorNuevaCompra { get => ConversionRemision.ProveedorNuevaCompra; set { ConversionRemision.ProveedorNuevaCompra = value; } }
        public System.DateTime FechaNuevaCompra { get => ConversionRemision.FechaNuevaCompra; set { ConversionRemision.FechaNuevaCompra = value; } }
        public string NumeroExternoNuevaCompra { get => ConversionRemision.NumeroExternoNuevaCompra; set { ConversionRemision.NumeroExternoNuevaCompra = value; } }

        public List<ItartRemisionRecepcionCompraResult> ItartsRemisionResults { get => ConversionRemision.ItartsRemisionResults; }

        public ConversionRemisionAFacturaCompraViewModel(ERP.DAL.Repositories.UnitOfWorkEF UoW, List<int> RemisionRecepcionCompraIds, System.Func<ERP.DAL.Repositories.UnitOfWorkEF> delegateCreateUoW)
        {
            this.UoW = UoW;
            OC = UoW.DC;
            this.DelegateCreateUoW = delegateCreateUoW;
            // The conversion receives both the shared unit of work and the factory delegate.
            ConversionRemision = new ConversionRemisionAFacturaCompra(UoW, delegateCreateUoW);
            this.RemisionRecepcionCompraIds = RemisionRecepcionCompraIds;
        }

        public async Task ComandoCargar()
        {
            await ConversionRemision.CargarRemisionesSinCruzar(RemisionRecepcionCompraIds);
			// Notifications are raised by name here because loading changes values inside the
			// conversion object, not through these properties' setters.
			OnPropertyChanged("ItartsRemisionResults");
			OnPropertyChanged("ProveedorNuevaCompra");
		}

        public async Task ComandoCrearCompra()
        {
            await ConversionRemision.ConvertirRemision();
        }
    }
}
