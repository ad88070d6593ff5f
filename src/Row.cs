using System;

namespace TimePilot
{
    /// <summary>
    /// Eine Kachel oder Listenzeile: Bezeichnung mit aktiver Zeit und Laufzeit.
    /// </summary>
    sealed internal class Row
    {
        public string Label { get; set; }
        public TimeSpan Active { get; set; }
        public TimeSpan Running { get; set; }
    }
}
