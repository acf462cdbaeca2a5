/*
 * Stages a synchronizer reports through its State property, including the final outcomes.
 */
namespace Fennetix.Common.Synchronization
{
    public enum SyncState
    {
        None,
        Starting,
        CheckingVersions,
        DeletingAll,
        Downloading,
        Synchronizing,
        Saving,
        Completed,
        SpecialChecks,
        Failed,
        WithoutChanges
    }
}
