using System;

namespace Pritetra.WelneDor
{
    /// <summary>
    /// Argumentos que se pasan al evento cuando un validador (fisCarritoValidador) trae un constItem (NuevoicmGestorItems)
    /// para que se cree en el carrito ppal
    /// </summary>
    public class AgregaItemEventArgs : EventArgs
    {
        /// <summary>
        /// Row of the item the validator hands over to be created in the main cart; it is passed in
        /// as given.
        /// </summary>
        private ERP.Entities.itart _FilaItems;
        /// <summary>
        /// Indica si la validación permitió agregar el item, pero como es modificación en el carrito por acción Modificarlinea, hubo que 
        /// eliminarle la fila ppal original registrada en la UI
        /// </summary>
        private bool _ModificandoItem;
        /// <summary>
        /// Modificaitem defaults to false, so callers adding a new line need not pass it; only the
        /// Modificarlinea path sets it true.
        /// </summary>
        public AgregaItemEventArgs(ERP.Entities.itart filaitems, bool Modificaitem = false)
        {
            FilaItems = filaitems;
            ModificandoItem = Modificaitem;
        }

        /// <summary>
        /// Fila que contiene el item en el carrito 
        /// </summary>
        public ERP.Entities.itart FilaItems
        {
            get => _FilaItems;
            set => _FilaItems = value;
        }

        /// <summary>
        /// True when the main row originally shown in the UI was already removed because the line
        /// is being modified rather than added.
        /// </summary>
        public bool ModificandoItem
        {
            get => _ModificandoItem;
            set => _ModificandoItem = value;
        }
    }
}
