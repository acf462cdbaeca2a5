/*
 * Constant key names used for the "from", document id and TerceroID navigation parameters.
 */
namespace Fennetix.Common.MVVM.Navigation
{
    public class NavigationParams
    {
        public const string From = "from";
        public const string DocID = "docid";
        public const string TerceroID = "terceroid";
    }
}
