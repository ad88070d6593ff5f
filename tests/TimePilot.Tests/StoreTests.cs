/*
 * Checks that Store keeps per-day totals, writes them to its file and reads them back after a
 * restart, and that Snapshot returns a list that later changes do not touch.
 */
using System;
using System.IO;
using Xunit;

namespace TimePilot.Tests
{
    public class StoreTests
    {
        [Fact]
        public void RecordedTimeIsInTheFileAndBackAfterARestart()
        {
            string path = Ui.NewUser();
            var store = new Store(path);
            Assert.Empty(store.Snapshot());
            // Both adds fall on the same calendar day despite their different times of day, so
            // they merge into one record: 60 + 0 active seconds and 120 + 30 = 150 running
            // seconds.
            store.Add(new DateTime(2026, 12, 16, 23, 59, 0), TimeSpan.FromSeconds(60), TimeSpan.FromSeconds(120));
            store.Add(new DateTime(2026, 12, 16), TimeSpan.Zero, TimeSpan.FromSeconds(30));
            store.Save();

            string[] lines = File.ReadAllLines(path);
            // The file holds a header line and then one line per day, with the date in yyyy-MM-dd
            // form and whole seconds.
            Assert.Equal(2, lines.Length);
            Assert.Equal(new[] { "2026-12-16", "60", "150" }, lines[1].Split(',', ';'));

            DayRecord day = Assert.Single(new Store(path).Snapshot());
            Assert.Equal(new DateTime(2026, 12, 16), day.Date);
            Assert.Equal(TimeSpan.FromSeconds(60), day.Active);
            Assert.Equal(TimeSpan.FromSeconds(150), day.Running);
        }

        [Fact]
        public void SnapshotDoesNotSeeLaterChanges()
        {
            var store = new Store(Ui.NewUser());
            store.Add(DateTime.Today, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));
            // Later adds, whether to the same day or to a new one, must not change the list or the
            // record already returned.
            var before = store.Snapshot();
            store.Add(DateTime.Today, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));
            store.Add(DateTime.Today.AddDays(1), TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));
            Assert.Equal(TimeSpan.FromSeconds(1), Assert.Single(before).Active);
        }
    }
}
