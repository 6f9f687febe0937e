using Xunit;

// The stand-in engine and the managers are static: every test runs in one collection, one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
