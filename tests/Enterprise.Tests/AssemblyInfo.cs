using Xunit;

// Mono's class loader can crash when several test collections load the large assemblies at once: the tests run one collection at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
