using System;
using ERP.Entities;

namespace ERP.Sales
{
    /// <summary>
    /// Event data for a line added to, or changed in, a document.
    /// </summary>
    public class AgregaItemEventArgs : EventArgs
    {
        private itart _FilaItems;
        private bool _ModificandoItem;

        public AgregaItemEventArgs(itart filaitems, bool Modificaitem = false)
        {
            this.FilaItems = filaitems;
            this.ModificandoItem = Modificaitem;
        }     
        /// <summary>
        /// Fila donde se esta agregando el item.
        /// </summary>
        public itart FilaItems
        {
            get { return _FilaItems; }
            set { _FilaItems = value; }
        }
        /// <summary>
        /// Si se esta modificando el item se envia true, si es nuevo envia false.
        /// </summary>
        public bool ModificandoItem
        {
            get { return _ModificandoItem; }
            set { _ModificandoItem = value; }
        }    
    }

    /// <summary>
    /// Event data for a payment row added to, or changed in, a document.
    /// </summary>
    public class ItfpagoAgregadoEventArgs : EventArgs
    {
        private ERP.Entities.itfpago _Fila;
        private bool _ModificandoItem;

        public ItfpagoAgregadoEventArgs(ERP.Entities.itfpago filaitf, bool Modificaitem = false)
        {
            this.itfp = filaitf; 
            this.ModificandoItem = Modificaitem;
        }
        ~ItfpagoAgregadoEventArgs()
        {
        }
        /// <summary>
        /// Fila donde se esta agregando el item.
        /// </summary>
        public itfpago itfp
        {
            get { return _Fila; }
            set { _Fila = value; }
        }
        /// <summary>
        /// Si se esta modificando el item se envia true, si es nuevo envia false.
        /// </summary>
        public bool ModificandoItem
        {
            get { return _ModificandoItem; }
            set { _ModificandoItem = value; }
        } 
    }
}
