/*
 * Pairs a documento with the unit of work it is processed in, rejecting either one when null.
 */
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;

namespace Pritetra.WelneDor.InventoryBalanceControl
{
    public class InventoryBalanceControl
    {
        public documento Documento { get; }
        /// <summary>
        /// Re-read from Documento.itarts on every access, so it reflects the document's current
        /// lines.
        /// </summary>
        public IEnumerable<itart> Itarts => Documento.itarts.AsEnumerable();
        public UnitOfWorkEF UoW { get; set; }

        /// <summary>
        /// Resolved through UoW on every access, so assigning a new UoW also switches the context
        /// returned here.
        /// </summary>
        public ERPContext DC => UoW.DC;



        public InventoryBalanceControl(UnitOfWorkEF UoW, documento documento)
        {
            if ( UoW == null)
            {
                throw new ArgumentNullException(nameof(UoW), $"No se especificó el UoW para la clase '{nameof(InventoryBalanceControl)}'");
            }

            if (documento == null)
            {
                throw new ArgumentNullException(nameof(documento), $"No se especificó el Documento para la clase '{nameof(InventoryBalanceControl)}'");
            }
            this.UoW = UoW;
            Documento = documento;
        }
        
        
    }
}
