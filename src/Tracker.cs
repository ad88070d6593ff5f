using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;

namespace TimePilot
{
    /// <summary>
    /// Prüft alle paar Sekunden, ob Alibre Design läuft und benutzt wird, und schreibt die
    /// Zeit seit der letzten Prüfung dem Tag im Store gut.
    /// </summary>
    sealed internal class Tracker
    {
        /// <summary>
        /// After this many minutes without mouse or keyboard input, active time stops counting.
        /// </summary>
        public const int IdleMinutes = 5;

        private readonly Store store;
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 2000 };
        private DateTime last = DateTime.Now;

        public Tracker(Store store)
        {
            this.store = store;
            timer.Tick += (s, e) => Check();
        }

        public AlibreState State { get; private set; }

        /// <summary>
        /// Raised after every check, once the time is in the store.
        /// </summary>
        public event EventHandler Checked;

        public void Start() => timer.Start();

        public void Check()
        {
            DateTime now = DateTime.Now;
            Process[] alibre = Process.GetProcessesByName("AlibreDesign");
            int[] ids = alibre.Select(p => p.Id).ToArray();
            foreach (Process p in alibre) p.Dispose();
            GetWindowThreadProcessId(GetForegroundWindow(), out uint foreground);
            var input = new LastInputInfo { Size = (uint)Marshal.SizeOf(typeof(LastInputInfo)) };
            bool busy = GetLastInputInfo(ref input) && unchecked((uint)Environment.TickCount - input.Time) < IdleMinutes * 60000u;

            State = ids.Length == 0 ? AlibreState.NotRunning
                : ids.Contains((int)foreground) && busy ? AlibreState.Active : AlibreState.Running;

            if (State != AlibreState.NotRunning)
            {
                // Über Mitternacht wird die Zeit auf beide Tage verteilt.
                for (DateTime from = last, end; from < now; from = end)
                {
                    end = now < from.Date.AddDays(1) ? now : from.Date.AddDays(1);
                    store.Add(from, State == AlibreState.Active ? end - from : TimeSpan.Zero, end - from);
                }
            }
            last = now;
            Checked?.Invoke(this, EventArgs.Empty);
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct LastInputInfo
        {
            public uint Size;
            public uint Time;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr window, out uint processId);

        [DllImport("user32.dll")]
        private static extern bool GetLastInputInfo(ref LastInputInfo info);
    }
}
