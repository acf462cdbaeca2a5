/*
 * Drives a synchronizer manager with synchronizers that only log their entity name. Each reports
 * Failed a set number of times and then Completed. Every synchronizer is in Synchronizers; being
 * added also to the first-of-all or long-running list changes only when it runs. The sequential
 * test checks run order, retry, the server version passed on and the summary message. The
 * simultaneous test caps attempts at one and checks that the still-failing synchronizer is
 * recorded.
 */
using Fennetix.Common.Synchronization;

namespace Program.Tests;

// A synchronizer manager runs its synchronizers first-of-all first, then long-running, then
// the rest, and retries the ones that did not complete.
public class LibSynchronizationTests
{
    public class Customer { }
    public class Product { }
    public class Price { }

    private class RecordingSynchronizer : SynchronizerBase
    {
        private readonly List<string> _log;
        private int _failuresLeft;

        /// <summary>
        /// Both type arguments to the base are the same entity type, and EntityName then gives the
        /// type's name seen in the log.
        /// </summary>
        public RecordingSynchronizer(Type local, List<string> log, int failuresLeft = 0) : base(local, local)
        {
            _log = log;
            _failuresLeft = failuresLeft;
        }

        public override Task SynchronizeAsync()
        {
            _log.Add(EntityName);
            // The decrement happens after the comparison. With failuresLeft 1, the first call
            // compares 1 > 0 and fails, and the second compares 0 > 0 and completes.
            State = _failuresLeft-- > 0 ? SyncState.Failed : SyncState.Completed;
            return Task.CompletedTask;
        }
    }

    private class Manager : SynchronizerManagerBase
    {
        public Manager() : base(null) { EnableNotificationRemoteChangeTables = false; }
        protected override Task<bool> ValidationsBeforeSynchronizing() => Task.FromResult(true);
        /// <summary>
        /// The 42 returned here is the version that ends up in each synchronizer's
        /// currentServerVersion.
        /// </summary>
        protected override Task<int> GetVersionSyncActual() => Task.FromResult(42);
    }

    [Fact]
    public async Task SequentialRunFollowsPriorityAndRetries()
    {
        var log = new List<string>();
        var customers = new RecordingSynchronizer(typeof(Customer), log);
        var products = new RecordingSynchronizer(typeof(Product), log, failuresLeft: 1);
        var prices = new RecordingSynchronizer(typeof(Price), log);
        var manager = new Manager();
        manager.Synchronizers.Add(customers);
        manager.Synchronizers.Add(products);
        manager.Synchronizers.Add(prices);
        // Prices is also first-of-all and products also long-running, which is why the log starts
        // with Price, then Product, then Customer.
        manager.FirstOfAllSynchronizers.Add(prices);
        manager.LongRunningSynchronizers.Add(products);

        await manager.SyncronizeAllSecuencialyAsync();

        // Products failed once and ran again in the second pass.
        Assert.Equal(new[] { "Price", "Product", "Customer", "Product" }, log);
        Assert.All(manager.Synchronizers, s => Assert.Equal(SyncState.Completed, s.State));
        Assert.Equal(42, prices.currentServerVersion);
        Assert.Contains("Completados: 3 de 3, Fallidos: 0, Intentos: 2", manager.SyncRecordMessage);
    }

    [Fact]
    public async Task SimultaneousRunRecordsWhatStillFails()
    {
        var log = new List<string>();
        // With only one attempt allowed, the failing product synchronizer gets no retry, so the
        // log holds exactly two entries.
        var manager = new Manager { MaxNumberOfAttepts = 1 };
        manager.Synchronizers.Add(new RecordingSynchronizer(typeof(Customer), log));
        manager.Synchronizers.Add(new RecordingSynchronizer(typeof(Product), log, failuresLeft: 5));

        await manager.SyncronizeAllSimultaneouslyAsync();

        Assert.Equal(2, log.Count);
        // Progress reaches 1.0 even though one synchronizer is still failing.
        Assert.Equal(1.0, manager.Progress);
        Assert.Equal(new[] { "Product" }, manager.SyncRecordFailedMessages.Keys);
    }
}
