/*
 * Carries an accounting line (itcontab) as event data, plus a flag that tells handlers whether the
 * line is being modified; the flag is false unless the constructor is told otherwise.
 */
using System;
using ERP.Entities;

namespace Pritetra.WelneDor
{
	public class AgregaItcontabEventArgs : EventArgs
	{
		private itcontab _filaItc;

		private bool _modificandoItem;

		public itcontab FilaItc
		{
			get
			{
				return this._filaItc;
			}
			set
			{
				this._filaItc = value;
			}
		}

		public bool ModificandoItem
		{
			get
			{
				return this._modificandoItem;
			}
			set
			{
				this._modificandoItem = value;
			}
		}

		public AgregaItcontabEventArgs(itcontab filaitc, bool Modificaitem = false)
		{
            FilaItc = filaitc;
			ModificandoItem = Modificaitem;
		}
	}
}
