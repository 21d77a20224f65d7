using Xunit;

// The game's singletons are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
