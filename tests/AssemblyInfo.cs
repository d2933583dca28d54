// The engine stand-in's scene and frame loop are one per process, as in Unity: the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
