// The engine stand-in keeps one scene and one clock, as the Unity player does: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
