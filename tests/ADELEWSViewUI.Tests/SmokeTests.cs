using Xunit;

namespace ADELEWSViewUI.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void HostStandInCreates()
        {
            var host = new Microsoft.VisualStudio.Host();
            Assert.Same(host, Microsoft.VisualStudio.Host.Current);
        }
    }
}
