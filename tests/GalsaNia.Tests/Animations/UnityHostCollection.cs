using Xunit;

namespace GalsaNia.Tests.Animations
{
    /// <summary>
    /// Tests that drive the Unity stand-in's host share its static scene, time and random
    /// numbers, so they run one at a time and apart from the others.
    /// </summary>
    [CollectionDefinition("UnityHost", DisableParallelization = true)]
    public class UnityHostCollection
    {
    }
}
