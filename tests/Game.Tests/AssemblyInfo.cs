// The game keeps its state in statics (singletons, Info, the engine stand-in's scene), so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
