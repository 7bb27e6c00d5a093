using Xunit;

// The tests share the program's one database connection (DBUtils), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
