/*
 * Drives Tracker against a real process, whose window is found, hovered and typed into with the
 * xdotool command. Each Check call moves the tracker's state and today's totals in the Store, and
 * the assertions follow both. Every Check comes after a short sleep, so that some time has passed
 * to be credited.
 */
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
        /// Runs one xdotool command and waits up to ten seconds; with --sync, the search blocks
        /// until the window is visible.
        /// </summary>
        private static void Xdotool(string args)
        {
            using (Process p = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false }))
                p.WaitForExit(10000);
        }

        /// <summary>
        /// Returns today's active and running time, or zeros when no record for today exists yet.
        /// </summary>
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
            var store = new Store(Ui.NewUser());
            var tracker = new Tracker(store);
            // With nothing running, a check sets NotRunning and records no day at all.
            CheckAfterAWhile(tracker);
            Assert.Equal(AlibreState.NotRunning, tracker.State);
            Assert.Empty(store.Snapshot());

            // The stand-in's window lies at 100,100 and is 400 × 300 pixels.
            using (Process alibre = Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AlibreDesign")))
            {
                try
                {
                    Xdotool("search --sync --onlyvisible --name stand-in");
                    // The pointer inside the window plus typed keys make the program count as in
                    // use, so active time grows.
                    Xdotool("mousemove 300 250 type abc");
                    CheckAfterAWhile(tracker);
                    Assert.Equal(AlibreState.Active, tracker.State);
                    TimeSpan[] inUse = Today(store);
                    Assert.True(inUse[0] > TimeSpan.Zero);

                    // Moving the pointer outside the window drops the state to Running: active
                    // time stays as it was, while running time still grows.
                    Xdotool("mousemove 10 10");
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
                // Totals are read once the process has exited, so the next check must add nothing
                // and must report NotRunning.
                TimeSpan[] closed = Today(store);
                CheckAfterAWhile(tracker);
                Assert.Equal(AlibreState.NotRunning, tracker.State);
                Assert.Equal(closed, Today(store));
            }
        }
    }
}
