using System;
using System.IO;
using System.Linq;
using CoreWlcClient;
using Xunit;
using ZennoRix.Classes.Utils;

namespace Tests
{
    public class MCSIndexUtilsTests
    {
        static MCSIndexUtilsTests()
        {
            AgentFolder.Init();
        }

        [Fact]
        public void DataRatesForHTAt20And40MHz()
        {
            var rates20 = MCSIndexUtils.getDataRates("n", 20).Select(item => item.Rate).ToList();
            var rates40 = MCSIndexUtils.getDataRates("n", 40).Select(item => item.Rate).ToList();

            // 6.5 and 72.2 Mb/s are single-stream HT rates at 20 MHz; 150 Mb/s needs 40 MHz.
            Assert.Contains(6.5, rates20);
            Assert.Contains(72.2, rates20);
            Assert.DoesNotContain(150.0, rates20);
            Assert.Contains(13.5, rates40);
            Assert.Contains(150.0, rates40);
        }

        [Fact]
        public void IndexForRateAndStreams()
        {
            // 300 Mb/s over two HT streams is the top two-stream index, 15.
            Assert.Equal(15, MCSIndexUtils.GetMCSIndexFor(300, 2, true, "n"));
            Assert.Equal(11, MCSIndexUtils.GetMCSIndexFor(1201, 2, true, "ax"));
        }

        [Fact]
        public void RateMatchingNothingGivesMinusOne()
        {
            // 3 Mb/s is below every HT rate, the lowest being 6.5.
            Assert.Equal(-1, MCSIndexUtils.GetMCSIndexFor(3, 1, false, "n"));
        }
    }
}
