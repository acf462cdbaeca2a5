/*
 * Resource adds nothing to PlatformElement; GlobalPlatform builds one for each Resource XML
 * element.
 */
using System.Xml.Linq;

namespace Fennetix.Licensing.Constants {
    public class Resource : PlatformElement {
        public Resource() { }
        public Resource(XElement element) : base(element) { }
    }

}
