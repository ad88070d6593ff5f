/*
 * Entry point that allows one running copy per Windows session through a named mutex. A second
 * start only signals a named event so the running copy brings its overview forward, then exits.
 * The first copy loads the icon from an embedded resource and runs the tray message loop. It
 * passes whether "/show" or "/zeigen" was given, in any letter case. ScreenScale supplies the
 * factor MainForm uses for all sizes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace TimePilot
{
    static internal class Program
    {
        public static Icon AppIcon;
        /// <summary>
        /// Public so that the running instance can create and wait on the event under exactly this
        /// name.
        /// </summary>
        public const string ShowEventName = @"Local\CalneVan.TimePilot.Zeigen";

        /// <summary>
        /// Returns screen DPI divided by 96, never below 1, e.g. 120 DPI gives 1.25; any failure
        /// gives 1.
        /// </summary>
        public static float ScreenScale()
        {
            try
            {
                using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
                    return Math.Max(1f, g.DpiX / 96f);
            }
            catch
            {
                return 1f;
            }
        }

        [STAThread]
        static void Main(string[] args)
        {
            bool createdNew;
            // The Local\ prefix scopes the mutex to the current session; createdNew is false when
            // another process there already owns the name.
            using (Mutex instance = new Mutex(true, @"Local\CalneVan.TimePilot", out createdNew))
            {
                bool show = args.Any(a => a.Equals("/zeigen", StringComparison.OrdinalIgnoreCase) || a.Equals("/show", StringComparison.OrdinalIgnoreCase));

                if (!createdNew)
                {
                    // Schon eine Kopie aktiv: die soll ihre Übersicht nach vorn holen.
                    using (EventWaitHandle ev = OpenShowEvent())
                        if (ev != null) ev.Set();
                    return;
                }

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                using (Stream ico = Assembly.GetExecutingAssembly().GetManifestResourceStream("TimePilot.ico"))
                    AppIcon = new Icon(ico);

                Application.Run(new TrayContext(show));
                // References the mutex after Run returns, so it stays reachable and owned for the
                // whole lifetime of the message loop.
                GC.KeepAlive(instance);
            }
        }

        private static EventWaitHandle OpenShowEvent()
        {
            try { return EventWaitHandle.OpenExisting(ShowEventName); }
            catch { return null; }
        }
    }
}
