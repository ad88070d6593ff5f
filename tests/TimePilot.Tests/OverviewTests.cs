/*
 * Checks the overview window and the Stats grouping and formatting it relies on. One test builds a
 * MainForm over a fresh Store and Tracker, refreshes it through its private RefreshData method,
 * and reads the private labels, card dictionary and list views to compare their texts. The other
 * tests call Stats and Lang directly. Lang.De is a shared static switch, so each test sets the
 * language it expects before reading any text.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TimePilot.Tests
{
    public class OverviewTests
    {
        /// <summary>
        /// Builds a record from a parseable date text and whole minutes, so that expected totals
        /// can be read straight from TotalMinutes.
        /// </summary>
        private static DayRecord Day(string date, int activeMinutes, int runningMinutes) =>
            new DayRecord(DateTime.Parse(date), TimeSpan.FromMinutes(activeMinutes), TimeSpan.FromMinutes(runningMinutes));

        private static string[] Labels(ListView lv) => lv.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();

        [Fact]
        public void OverviewShowsStatusCardsAndLists()
        {
            Lang.De = false;
            var store = new Store(Ui.NewUser());
            var tracker = new Tracker(store);
            using (var form = new MainForm(store, tracker, () => { }))
            {
                // A refresh on an empty store must show the not-running status, the plain caption
                // and a single placeholder row in the week list.
                Ui.Call(form, "RefreshData");
                Assert.Equal("○ Alibre Design is not running", Ui.Field<Label>(form, "lblStatus").Text);
                Assert.Equal("Active time", Ui.Field<Label>(form, "lblTotalCaption").Text);
                Assert.Equal(new[] { "No data recorded yet" }, Labels(Ui.Field<ListView>(form, "lvWeeks")));

                store.Add(DateTime.Today, TimeSpan.FromMinutes(90), TimeSpan.FromHours(2));
                store.Add(DateTime.Today.AddDays(-40), TimeSpan.FromHours(1), TimeSpan.FromHours(3));
                Ui.Call(form, "RefreshData");
                // The caption names the earliest recorded day, and the totals add both entries: 90
                // + 60 minutes active is 2:30 h, and 2 + 3 hours running is 5:00 h.
                Assert.Equal("Active since " + DateTime.Today.AddDays(-40).ToString("yyyy-MM-dd"), Ui.Field<Label>(form, "lblTotalCaption").Text);
                Assert.Equal("2:30 h", Ui.Field<Label>(form, "lblTotalActive").Text);
                Assert.Equal("Running: 5:00 h", Ui.Field<Label>(form, "lblTotalRunning").Text);
                // The cards are kept as tuples of three labels keyed by period; the 40-day-old
                // entry lies outside today, this week and this month, so each card shows only
                // today's 90 minutes as 1:30 h.
                var cards = Ui.Field<System.Collections.IDictionary>(form, "cards");
                foreach (string key in new[] { "today", "week", "month" })
                    Assert.Equal("1:30 h", (((Label, Label Active, Label))cards[key]).Active.Text);
                // Two days 40 days apart give two day rows and two week rows, and the first month
                // row is the current month in English month names, since lists run newest first.
                Assert.Equal(2, Labels(Ui.Field<ListView>(form, "lvDays")).Length);
                Assert.Equal(2, Labels(Ui.Field<ListView>(form, "lvWeeks")).Length);
                Assert.Equal(DateTime.Today.ToString("MMMM yyyy", new System.Globalization.CultureInfo("en-US")), Labels(Ui.Field<ListView>(form, "lvMonths"))[0]);
            }
        }

        [Fact]
        public void ListsGroupByIsoWeekAndMonthNewestFirst()
        {
            // 2026-12-28 (Monday) to 2027-01-03 (Sunday) is one week across a month and year end.
            var days = new[] { Day("2024-12-30", 10, 20), Day("2026-12-28", 30, 60), Day("2027-01-03", 45, 60) }.ToList();
            // The two later days share one ISO week, summed to 30 + 45 = 75 active and 60 + 60 =
            // 120 running minutes. The earliest day counts in week 01 of the next ISO year, so
            // week labels carry the ISO week-year rather than the calendar year.
            Lang.De = true;
            Assert.Equal(new[] { "KW 53/2026 75 120", "KW 01/2025 10 20" },
                Stats.ByWeek(days).Select(r => $"{r.Label} {r.Active.TotalMinutes} {r.Running.TotalMinutes}"));
            // Months stay split by calendar month even where a week is shared, and every list runs
            // newest first.
            Assert.Equal(new[] { "Januar 2027", "Dezember 2026", "Dezember 2024" }, Stats.ByMonth(days).Select(r => r.Label));
            Assert.Equal("03.01.2027, Sonntag", Stats.ByDay(days)[0].Label);
            Lang.De = false;
            Assert.Equal("Week 53/2026", Stats.ByWeek(days)[0].Label);
            Assert.Equal("2027-01-03, Sunday", Stats.ByDay(days)[0].Label);
        }

        [Fact]
        public void TrayTextFitsTheTooltipLimitBelowTenThousandHours()
        {
            // One second under 10000 hours formats as 9999:59 h, because hours are not folded into
            // days and leftover seconds are dropped.
            string longest = Stats.Fmt(TimeSpan.FromHours(10000) - TimeSpan.FromSeconds(1));
            Assert.Equal("9999:59 h", longest);
            foreach (bool de in new[] { true, false })
            {
                Lang.De = de;
                // In both languages, the tray text must fit this widest time twice within 63
                // characters.
                Assert.True(Lang.TrayToday(longest, longest).Length <= 63);
            }
        }
    }
}
