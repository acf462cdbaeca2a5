using ERP.DAL.Repositories;
using ERP.Entities;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Pritetra.WelneDor.ViewModels
{
    // Called by ActualizaOrdenCompraViewModel.LoadOrdenCompraViewModel: an empty view model
    // loads the purchase order with the orders related to it, and the caller sets UltimoDocumento.
    public partial class OrdenCompraViewModel
    {
        /// <summary>Empty view model, used only to load the order and its related orders.</summary>
        public OrdenCompraViewModel()
        {
            ItartsOrdenCompraVM = new ObservableCollection<ItartOrdenCompraViewModel>();
        }

        /// <summary>The last document made from the order (DocumentoRepo.GetUltimoDocumentoOrdenCompra).</summary>
        public documento UltimoDocumento { get; set; }

        /// <summary>
        /// The purchase order and the orders related to it (the original and those left by partial receipts:
        /// orders of the same document type whose docrela1ID is the order), not voided, each with its lines as
        /// view models and its last related document.
        /// </summary>
        public async Task<List<OrdenCompraViewModel>> LoadOrdenComprasConUltimoDocYPuedeModificarse(UnitOfWorkEF uow, int documentoID)
        {
            var tipo = await uow.DC.documento.Where(d => d.id == documentoID).Select(d => d.tipo).SingleOrDefaultAsync();
            var ordenes = await uow.DC.documento.Include(d => d.itarts)
                .Where(d => !d.anulado && (d.id == documentoID || (d.docrela1ID == documentoID && d.tipo == tipo)))
                .OrderBy(d => d.id).ToListAsync();
            var result = new List<OrdenCompraViewModel>();
            foreach (var orden in ordenes)
            {
                var vm = new OrdenCompraViewModel(orden, null) { UltimoDocumento = uow.DocumentoRepo.GetUltimoDocumentoOrdenCompra(orden.id) };
                foreach (var it in orden.itarts.OrderBy(t => t.orden))
                    vm.ItartsOrdenCompraVM.Add(new ItartOrdenCompraViewModel(it) { OrdenCompraVM = vm });
                result.Add(vm);
            }
            return result;
        }
    }
}
