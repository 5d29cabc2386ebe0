using Dashboard.TouchscreenManager;
using Xunit;

namespace Ui0048.Tests
{
    // Only TSMgrLibWrapper of this part loads without WPF; its native calls need TSMgrLib.dll on
    // Windows, so its static result check is what runs here. That check decides whether the
    // library starts and whether the Dock and Display options are offered.
    public class TSMgrLibWrapperTests
    {
        [Fact]
        public void OnlyTheTopBitMarksAFailedCall()
        {
            Assert.True(TSMgrLibWrapper.Failed(TSMgrLibWrapper.TSMGRLIB_EXCLUSION));
            Assert.False(TSMgrLibWrapper.Succeeded(TSMgrLibWrapper.TSMGRLIB_NOTSUPPORTED));
            Assert.True(TSMgrLibWrapper.Succeeded(1));
        }
    }
}
