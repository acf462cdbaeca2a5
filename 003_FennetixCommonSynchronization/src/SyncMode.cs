/*
 * Whether synchronizers run one after another or concurrently.
 */
namespace Fennetix.Common.Synchronization
{
    public enum SyncMode
    {
        Sequential,
        Simultaneous
    }
}
