/*
 * Checks that MultipleInstancePreventer.Prevent keeps a named claim until Release, while
 * PreventAndRelease only tests whether the claim is free. Every other attempt runs on a new
 * thread, and each test uses a GUID-suffixed name so that runs cannot meet each other's claims.
 */
using System;
using System.Threading;
using Dashboard;
using Xunit;

namespace PDboard.Tests
{
    public class MultipleInstancePreventerTests
    {
        // A mutex belongs to a thread, so a second launch is played by another thread.
        private static bool OnOtherThread(Func<bool> claim)
        {
            bool result = false;
            Thread thread = new Thread(() => result = claim());
            thread.Start();
            thread.Join();
            return result;
        }

        [Fact]
        public void SecondClaimFailsWhileTheFirstHolds()
        {
            string name = "PDboardTest" + Guid.NewGuid();
            MultipleInstancePreventer first = new MultipleInstancePreventer(name);

            Assert.True(first.Prevent());
            Assert.False(OnOtherThread(() => new MultipleInstancePreventer(name).Prevent()));
            // PreventAndRelease also fails while another holder has the name.
            Assert.False(OnOtherThread(() => new MultipleInstancePreventer(name).PreventAndRelease()));

            first.Release();
            // Once the first holder releases, a fresh claim succeeds.
            Assert.True(OnOtherThread(() => new MultipleInstancePreventer(name).PreventAndRelease()));
        }

        [Fact]
        public void PreventAndReleaseLeavesNothingHeld()
        {
            string name = "PDboardTest" + Guid.NewGuid();

            Assert.True(new MultipleInstancePreventer(name).PreventAndRelease());
            // The claim PreventAndRelease took is already released, so another thread can take it.
            Assert.True(OnOtherThread(() => new MultipleInstancePreventer(name).Prevent()));
        }
    }
}
