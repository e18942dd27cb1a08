using Xunit;

// The program keeps its state in statics (APP, MyCntx, xCloud), so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
