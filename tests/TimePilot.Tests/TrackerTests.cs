using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace TimePilot.Tests
{
    public class TrackerTests
    {
        /// <summary>
        /// Moves the pointer with xdotool and, when keys are given, types them.
        /// </summary>
        private static void Pointer(int x, int y, string keys = null)
        {
            using (Process p = Process.Start(new ProcessStartInfo("xdotool", $"mousemove {x} {y}" + (keys == null ? "" : " type " + keys)) { UseShellExecute = false }))
                p.WaitForExit();
        }

        private static TimeSpan[] Today(Store store)
        {
            DayRecord d = store.Snapshot().Find(r => r.Date == DateTime.Today);
            return new[] { d?.Active ?? TimeSpan.Zero, d?.Running ?? TimeSpan.Zero };
        }

        private static void CheckAfterAWhile(Tracker tracker)
        {
            Thread.Sleep(300);
            tracker.Check();
        }

        [Fact]
        public void CountsRunningTimeAndActiveTimeOnlyWhileInUse()
        {
            var store = new Store(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv"));
            var tracker = new Tracker(store);
            CheckAfterAWhile(tracker);
            Assert.Equal(AlibreState.NotRunning, tracker.State);
            Assert.Empty(store.Snapshot());

            // The stand-in's window lies at 100,100 and is 400 × 300 pixels.
            using (Process alibre = Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AlibreDesign")))
            {
                try
                {
                    Thread.Sleep(500);
                    Pointer(300, 250, "abc");
                    CheckAfterAWhile(tracker);
                    Assert.Equal(AlibreState.Active, tracker.State);
                    TimeSpan[] inUse = Today(store);
                    Assert.True(inUse[0] > TimeSpan.Zero);

                    Pointer(10, 10);
                    CheckAfterAWhile(tracker);
                    Assert.Equal(AlibreState.Running, tracker.State);
                    TimeSpan[] running = Today(store);
                    Assert.Equal(inUse[0], running[0]);
                    Assert.True(running[1] > inUse[1]);
                }
                finally
                {
                    alibre.Kill();
                    alibre.WaitForExit();
                }
                TimeSpan[] closed = Today(store);
                CheckAfterAWhile(tracker);
                Assert.Equal(AlibreState.NotRunning, tracker.State);
                Assert.Equal(closed, Today(store));
            }
        }
    }
}
