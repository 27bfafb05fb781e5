using Xunit;

// The tests share the simulated controllers (one per address or port), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
