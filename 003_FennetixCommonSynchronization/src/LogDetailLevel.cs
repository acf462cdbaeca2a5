/*
 * Levels of detail that decide how much status text the synchronizers log.
 */
namespace Fennetix.Common.Synchronization
{
    public enum LogDetailLevel
    {
        None,
        States,
        StatesAndExtraData
    }
}
