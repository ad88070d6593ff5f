using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TimePilot
{
    /// <summary>
    /// Summen der erfassten Tage für die Kacheln und Listen der Übersicht.
    /// </summary>
    static internal class Stats
    {
        private static CultureInfo Culture => CultureInfo.GetCultureInfo(Lang.De ? "de-DE" : "en-US");

        /// <summary>
        /// The Monday of that day's week.
        /// </summary>
        public static DateTime WeekStart(DateTime day) => day.Date.AddDays(-(((int)day.DayOfWeek + 6) % 7));

        public static Row Sum(IEnumerable<DayRecord> days, string label) => new Row
        {
            Label = label,
            Active = new TimeSpan(days.Sum(d => d.Active.Ticks)),
            Running = new TimeSpan(days.Sum(d => d.Running.Ticks)),
        };

        public static List<Row> ByDay(List<DayRecord> days) =>
            Group(days, d => d.Date, d => d.ToString(Lang.De ? "dd.MM.yyyy, dddd" : "yyyy-MM-dd, dddd", Culture));

        /// <summary>
        /// ISO 8601: the week and its year are those of the week's Thursday, so 2024-12-30 is
        /// week 1 of 2025 and 2027-01-03 week 53 of 2026.
        /// </summary>
        public static List<Row> ByWeek(List<DayRecord> days) => Group(days, d => WeekStart(d.Date), monday =>
        {
            DateTime thursday = monday.AddDays(3);
            return $"{Lang.WeekLabel} {(thursday.DayOfYear - 1) / 7 + 1:00}/{thursday.Year}";
        });

        public static List<Row> ByMonth(List<DayRecord> days) =>
            Group(days, d => new DateTime(d.Date.Year, d.Date.Month, 1), m => m.ToString("MMMM yyyy", Culture));

        /// <summary>
        /// One row per period, newest first.
        /// </summary>
        private static List<Row> Group(List<DayRecord> days, Func<DayRecord, DateTime> period, Func<DateTime, string> label) =>
            days.GroupBy(period).OrderByDescending(g => g.Key).Select(g => Sum(g, label(g.Key))).ToList();

        /// <summary>
        /// Hours and minutes, at most 9 characters below 10,000 hours ("9999:59 h"), so that
        /// Lang.TrayToday stays within the 63 characters of a tray tooltip.
        /// </summary>
        public static string Fmt(TimeSpan t) => $"{(long)t.TotalHours}:{t.Minutes:00} h";
    }
}
