using Xunit;

// BaseDBOperations resets sqlite-net's process-wide connection pool, so test classes that open
// databases must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
