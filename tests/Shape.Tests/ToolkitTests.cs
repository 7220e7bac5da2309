using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Shape.Tests
{
    public class ToolkitTests
    {
        public ToolkitTests() { Host.Reset(); }

        [Fact]
        public void ScheduleOnceCompletesOnceAfterItsTime()
        {
            int completed = 0;
            FadeEvent.ScheduleOnce(0.5f, () => completed++);
            Host.Wait(0.48f);
            Assert.Equal(0, completed);
            Host.Wait(0.04f);
            Assert.Equal(1, completed);
            Host.Wait(1);
            Assert.Equal(1, completed);
        }
    }
}
