using System;

namespace TimePilot
{
    /// <summary>
    /// Die an einem Tag erfasste Zeit. Unveränderlich, damit eine Momentaufnahme des Stores
    /// spätere Änderungen nicht sieht.
    /// </summary>
    sealed internal class DayRecord
    {
        public DayRecord(DateTime date, TimeSpan active, TimeSpan running)
        {
            Date = date.Date;
            Active = active;
            Running = running;
        }

        /// <summary>
        /// The day at 00:00.
        /// </summary>
        public DateTime Date { get; }
        public TimeSpan Active { get; }
        public TimeSpan Running { get; }
    }
}
