/*
 * Asserts that StandsDownWhenNotTriggered contains neither PermaBlockade nor StandardSpawning,
 * that a union with it still contains it, and that Any contains PermaBlockade.
 */
using Xunit;

namespace AssemblyCSharp.Tests
{
    public class AIEyeBehaviorTypeTests
    {
        [Fact]
        public void JoinedFlagsDoNotOverlap()
        {
            AIEyeBehaviorType standsDown = AIEyeBehaviorType.StandsDownWhenNotTriggered;
            Assert.False(standsDown.Contains(AIEyeBehaviorType.PermaBlockade));
            Assert.False(standsDown.Contains(AIEyeBehaviorType.StandardSpawning));
            // A union must keep each flag joined into it contained.
            Assert.True((AIEyeBehaviorType.StandardSpawning | standsDown).Contains(standsDown));
            Assert.True(AIEyeBehaviorType.Any.Contains(AIEyeBehaviorType.PermaBlockade));
        }
    }
}
