using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace TimePilot
{
    /// <summary>
    /// Die erfassten Tage eines Windows-Benutzers, gespeichert als CSV-Datei, die Excel als
    /// Tabelle öffnet: eine Kopfzeile, dann je Tag Datum, aktive Zeit und Laufzeit in Sekunden.
    /// </summary>
    sealed internal class Store
    {
        private static readonly TimeSpan SaveInterval = TimeSpan.FromMinutes(1);
        private readonly SortedDictionary<DateTime, DayRecord> days = new SortedDictionary<DateTime, DayRecord>();
        private DateTime saved = DateTime.Now;

        public Store() : this(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TimePilot", "TimePilot.csv"))
        {
        }

        /// <summary>
        /// A missing file (first start) gives an empty store. Lines that are not a day, such as
        /// the header, are passed over.
        /// </summary>
        public Store(string filePath)
        {
            FilePath = filePath;
            if (!File.Exists(filePath)) return;
            foreach (string line in File.ReadAllLines(filePath))
            {
                string[] f = line.Split(',', ';');
                if (f.Length >= 3 && DateTime.TryParseExact(f[0], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime day)
                    && long.TryParse(f[1], out long active) && long.TryParse(f[2], out long running))
                    Add(day, TimeSpan.FromSeconds(active), TimeSpan.FromSeconds(running));
            }
        }

        /// <summary>
        /// Full path of the data file, shown in the help text.
        /// </summary>
        public string FilePath { get; }

        public List<DayRecord> Snapshot() => days.Values.ToList();

        /// <summary>
        /// Adds to the record of that day, making it when it is missing, and saves once a minute
        /// has passed since the last save.
        /// </summary>
        public void Add(DateTime day, TimeSpan active, TimeSpan running)
        {
            days.TryGetValue(day.Date, out DayRecord old);
            days[day.Date] = new DayRecord(day, (old?.Active ?? TimeSpan.Zero) + active, (old?.Running ?? TimeSpan.Zero) + running);
            if (DateTime.Now - saved >= SaveInterval) Save();
        }

        /// <summary>
        /// Writes the whole file with the list separator that Excel takes from the regional
        /// settings. While another program holds the file open, the next save tries again.
        /// </summary>
        public void Save()
        {
            string sep = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
            var lines = new List<string> { string.Join(sep, "Date", "Active seconds", "Running seconds") };
            lines.AddRange(days.Values.Select(d => string.Join(sep, d.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                (long)d.Active.TotalSeconds, (long)d.Running.TotalSeconds)));
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllLines(FilePath, lines);
                saved = DateTime.Now;
            }
            catch (IOException)
            {
            }
        }
    }
}
