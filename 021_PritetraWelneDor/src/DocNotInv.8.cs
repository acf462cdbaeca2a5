using ERP.Core;

namespace Pritetra.WelneDor
{
    public partial class DocNotinv : DocumentBuilderItartBase
    {
    }
}
