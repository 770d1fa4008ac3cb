/*
 * Tests that RollingAverage averages only the values added so far, up to its sample count.
 */
using NetworkPrediction;
using Xunit;

namespace NetworkStateManagement.Tests
{
    public class RollingAverageTests
    {
        [Fact]
        public void AveragesTheLastSampleCountValues()
        {
            RollingAverage media = new RollingAverage(3);
            media.AddValue(1);
            media.AddValue(2);
            Assert.Equal(1.5f, media.AverageValue);

            media.AddValue(3);
            media.AddValue(10);
            // Adding 10 drops the 1, so (2+3+10)/3 = 5.
            Assert.Equal(5f, media.AverageValue);
        }
    }
}
