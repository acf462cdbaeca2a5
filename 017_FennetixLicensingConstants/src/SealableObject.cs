/*
 * Provides one-way sealing. Seal sets a flag that nothing clears, and CheckIfSealed makes any
 * setter called after that throw. Composites override Seal to seal their children first.
 */
using System;

namespace Fennetix.Licensing.Constants {
    public class SealableObject {

        private bool isSealed;

        public bool IsSealed {
            get { return this.isSealed; }
        }

        public virtual void Seal() {
            this.isSealed = true;
        }

        protected void CheckIfSealed() {
            if (this.IsSealed) {
                throw new Exception("Este es un objeto sellado y es de solo lectura");
            }
        }
    }


}
