/*
 * Bindable base for mobile applications that exposes a read-only AppInfo, which derived classes
 * assign through the protected field.
 */
using Fennetix.Common.Core;


namespace Fennetix.Common.Applications
{
    public class MobileApplicationBase : BindableBase
    {
        protected AppInfo _AppInfo;
        public AppInfo AppInfo => _AppInfo;

        public MobileApplicationBase()
        {

        }
    }
}
