using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// Lang.De, the show event and the forms are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TimePilot.Tests
{
    /// <summary>
    /// Helpers for driving the forms as a user would: private fields, message boxes, a fresh
    /// data folder.
    /// </summary>
    internal static class Ui
    {
        public static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        public static object Call(object o, string name, params object[] args) =>
            o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);

        /// <summary>
        /// Runs open, which shows a message box, presses its button number button, and returns
        /// the box's text (Mono's message box keeps it in msgbox_text).
        /// </summary>
        public static string Answer(Action open, int button)
        {
            string text = null;
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                if (box == null) return;
                timer.Stop();
                text = Field<string>(box, "msgbox_text");
                Field<Button[]>(box, "buttons")[button].PerformClick();
            };
            timer.Start();
            open();
            timer.Dispose();
            return text;
        }

        /// <summary>
        /// Pumps messages until done holds or five seconds have passed.
        /// </summary>
        public static bool Until(Func<bool> done)
        {
            for (DateTime end = DateTime.Now.AddSeconds(5); !done() && DateTime.Now < end; System.Threading.Thread.Sleep(20))
                Application.DoEvents();
            return done();
        }

        /// <summary>
        /// A new empty folder as the user's ApplicationData, and the icon that Program.Main loads.
        /// </summary>
        public static string NewUser()
        {
            string dir = Path.Combine(Path.GetTempPath(), "TimePilot.Tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
            using (Stream ico = typeof(Program).Assembly.GetManifestResourceStream("TimePilot.ico"))
                Program.AppIcon = new Icon(ico);
            return Path.Combine(dir, "TimePilot", "TimePilot.csv");
        }
    }
}
