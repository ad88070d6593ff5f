/*
 * Supplies every user-visible text in German or English. The flag De is first taken from the
 * current UI culture and can be changed later; each translated property calls T on every read. A
 * language switch therefore affects only texts read after the switch, not strings already copied
 * into controls. Names that stay the same in both languages are returned directly.
 */
using System.Globalization;

namespace TimePilot
{
    /// <summary>
    /// Zweisprachige Texte. Deutsch, wenn das System auf Deutsch steht,
    /// sonst Englisch.
    /// </summary>
    static internal class Lang
    {
        /// <summary>
        /// Initialized once, from the two-letter ISO language of CurrentUICulture, when the class
        /// is first touched. Every German culture (de-DE, de-AT, de-CH) gives true and all other
        /// cultures give English. The public setter lets the language menu switch at runtime.
        /// </summary>
        public static bool De { get; set; } = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de";

        /// <summary>
        /// Both arguments are already evaluated when T runs, including the interpolated strings in
        /// TrayToday; T only chooses which one to return.
        /// </summary>
        private static string T(string de, string en) => De ? de : en;

        /// <summary>
        /// Same in both languages; MainForm uses it for the window caption and the large header
        /// title.
        /// </summary>
        public static string AppTitle => "TimePilot";
        /// <summary>
        /// Each language is named in its own words in the language menu.
        /// </summary>
        public static string German => "Deutsch";
        /// <summary>
        /// Not translated, so the entry stays readable to a user who cannot read the current
        /// language.
        /// </summary>
        public static string English => "English";
        public static string Overview => T("Übersicht öffnen", "Open overview");
        public static string Language => T("Sprache", "Language");
        public static string Help => T("Hilfe", "Help");
        public static string Quit => T("Beenden", "Exit");
        public static string Close => T("Schließen", "Close");
        /// <summary>
        /// The blank line from "\n\n" separates the warning from the question.
        /// </summary>
        public static string QuitConfirm => T(
            "Solange TimePilot beendet ist, wird keine Zeit erfasst.\n\nTimePilot wirklich beenden?",
            "While TimePilot is closed, no time is recorded.\n\nExit TimePilot?");
        public static string Total => T("Gesamt", "Total");
        public static string Since => T("seit", "since");
        public static string Today => T("Heute", "Today");
        public static string ThisWeek => T("Diese Woche", "This week");
        public static string ThisMonth => T("Dieser Monat", "This month");
        public static string Active => T("Aktive Zeit", "Active time");
        public static string Running => T("Laufzeit", "Running time");
        public static string RunningShort => T("Laufzeit", "Running");
        public static string ActiveSince => T("Aktive Zeit seit", "Active since");
        public static string Period => T("Zeitraum", "Period");
        public static string Days => T("Tage", "Days");
        public static string Weeks => T("Wochen", "Weeks");
        public static string Months => T("Monate", "Months");
        public static string WeekLabel => T("KW", "Week");
        /// <summary>
        /// MainForm shows this as a single grey row when a list has no rows to show.
        /// </summary>
        public static string NoData => T("Noch keine Daten erfasst", "No data recorded yet");
        public static string StatusRunning => T("Alibre Design läuft", "Alibre Design is running");
        public static string StatusActive => T("Alibre Design läuft und wird gerade benutzt", "Alibre Design is running and in use");
        public static string StatusNotRunning => T("Alibre Design ist nicht gestartet", "Alibre Design is not running");

        /// <summary>
        /// Both values arrive already formatted; this only places them on three lines separated by
        /// "\n".
        /// </summary>
        public static string TrayToday(string active, string running) => T(
            $"TimePilot\nHeute aktiv: {active}\nHeute Laufzeit: {running}",
            $"TimePilot\nActive today: {active}\nRunning today: {running}");

        public static string AlreadyRunning => T(
            "TimePilot läuft bereits. Das Symbol finden Sie im Infobereich neben der Uhr.",
            "TimePilot is already running. You will find its icon in the notification area next to the clock.");

        /// <summary>
        /// Both texts hold the placeholders {0} and {1}, one in the sentence about minutes
        /// without input and one after the line about the data file.
        /// </summary>
        public static string HelpText => T(
            "TimePilot erfasst, wie lange Alibre Design auf diesem Rechner genutzt wird.\n\n" +
            "Was wird gemessen?\n" +
            "• Laufzeit: die gesamte Zeit, in der Alibre Design geöffnet ist.\n" +
            "• Aktive Zeit: die Zeit, in der Alibre Design im Vordergrund ist und Sie mit Maus oder Tastatur arbeiten. Nach {0} Minuten ohne Eingabe zählt die aktive Zeit nicht weiter, bis Sie wieder arbeiten.\n\n" +
            "Wo sehe ich die Zeiten?\n" +
            "• Doppelklick auf das TP-Symbol im Infobereich neben der Uhr öffnet die Übersicht.\n" +
            "• Fährt man mit der Maus über das Symbol, zeigt es die Zeiten von heute.\n" +
            "• In der Übersicht stehen oben die Summen (gesamt, heute, diese Woche, dieser Monat), darunter die Listen nach Tagen, Wochen und Monaten.\n\n" +
            "Wann wird gemessen?\n" +
            "TimePilot startet automatisch mit Windows und arbeitet unsichtbar im Hintergrund. Gezählt wird ab der Installation. Zeiten aus der Zeit davor kann TimePilot nicht ermitteln.\n\n" +
            "Wo liegen die Daten?\nIn der Datei:\n{1}\nJeder Windows-Benutzer hat seine eigenen Daten. Die Datei kann mit Excel geöffnet werden.\n\n" +
            "TimePilot verbindet sich nicht mit dem Internet und sendet keine Daten.",
            "TimePilot records how long Alibre Design is used on this computer.\n\n" +
            "What is measured?\n" +
            "• Running time: the entire time Alibre Design is open.\n" +
            "• Active time: the time Alibre Design is in the foreground and you are working with mouse or keyboard. After {0} minutes without input, active time stops counting until you continue working.\n\n" +
            "Where do I see the times?\n" +
            "• Double-click the TP icon in the notification area next to the clock to open the overview.\n" +
            "• Hovering over the icon shows today's times.\n" +
            "• The overview shows the totals at the top (total, today, this week, this month) and below them lists by day, week and month.\n\n" +
            "When is time measured?\n" +
            "TimePilot starts automatically with Windows and works invisibly in the background. Time is recorded from installation onwards. TimePilot cannot determine usage from before that.\n\n" +
            "Where is the data stored?\nIn the file:\n{1}\nEach Windows user has their own data. The file can be opened in Excel.\n\n" +
            "TimePilot does not connect to the internet and does not send any data.");

        /// <summary>
        /// Shown in grey at the lower left of the overview; identical in both languages.
        /// </summary>
        public static string Copyright => "© 2026 Max Muster, muster.example / Muster Software GmbH";
    }
}
