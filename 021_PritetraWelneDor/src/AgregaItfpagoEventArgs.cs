/*
 * Carries a payment line (itfpago) as event data, plus a flag that tells handlers whether the line
 * is being modified; the flag is false unless the constructor is told otherwise, and both
 * properties stay settable afterwards.
 */
using System;
using ERP.Entities;

namespace Pritetra.WelneDor
{
    public class AgregaItfpagoEventArgs : EventArgs
    {
        private itfpago _FilaItfps;
        private bool _ModificandoItem;
        public AgregaItfpagoEventArgs(itfpago filaitems, bool Modificaitem = false)
        {
            FilaItfpago = filaitems;
            ModificandoItem = Modificaitem;
        }
        public itfpago FilaItfpago
        {
            get { return _FilaItfps; }
            set { _FilaItfps = value; }
        }
        public bool ModificandoItem
        {
            get { return _ModificandoItem; }
            set { _ModificandoItem = value; }
        }
    }
}
