using Xunit;

// The app and the console stand-in keep static state (application, IoC, messenger, shell).
[assembly: CollectionBehavior(DisableTestParallelization = true)]
