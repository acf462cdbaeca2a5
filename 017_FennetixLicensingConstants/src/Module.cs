/*
 * Module is a platform element that builds its operation tree from its direct Operation child
 * elements. Inherit is a plain property not guarded by sealing.
 */
using Fennetix.Common.Core;
using System.Collections.ObjectModel;
using System.Xml.Linq;

namespace Fennetix.Licensing.Constants {
    public class Module : PlatformElement {

        public Module() : base() {
        }
        public Module(XElement element) : base(element) {
            this.Operations = Operation.GetOperationTrees(element);
        }

        public string Inherit { get; set; }

        /// <summary>
        /// Starts empty rather than null, so modules made with the parameterless constructor, such
        /// as the copies in GetGroupedSpecificModules, can still be traversed.
        /// </summary>
        private ReadOnlyCollection<Operation> _operations = new ReadOnlyCollection<Operation>(new Operation[0]);
        public ReadOnlyCollection<Operation> Operations {
            get { return this._operations; }
            set {
                CheckIfSealed();
                this._operations = value;
            }
        }

    }
}
