/*
 * Exercises TrayContext as a user sees it: the tray icon, its context menu, the overview window,
 * the help text and the exit flow. Every test starts from a fresh data location and runs inside
 * WithTray, which forces English and always ends the context's thread. The private fields tray,
 * overview and store are read to observe state. Menu items are reached by index: 0 opens the
 * overview, 1 holds the languages, 2 is help, 3 is a separator and 4 exits.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace TimePilot.Tests
{
    public class TrayTests
    {
        private static ToolStripItem Item(NotifyIcon tray, int index) => tray.ContextMenuStrip.Items[index];

        /// <summary>
        /// A tray for a new user with an empty data folder; it ends with the test.
        /// </summary>
        private static void WithTray(bool show, Action<TrayContext, NotifyIcon> test)
        {
            Lang.De = false;
            var context = new TrayContext(show);
            try
            {
                test(context, Ui.Field<NotifyIcon>(context, "tray"));
            }
            finally
            {
                // Ending the thread in finally keeps a failed assertion from leaving a live tray
                // behind for the next test.
                context.ExitThread();
            }
        }

        [Fact]
        public void StartShowsTheIconWithTodaysTimes()
        {
            string file = Ui.NewUser();
            // The folder is created first so the file exists before the tray loads it; the line's
            // 3600 and 7260 seconds must show as 1:00 h and 2:01 h.
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllLines(file, new[] { "Date,Active seconds,Running seconds", DateTime.Today.ToString("yyyy-MM-dd") + ",3600,7260" });
            WithTray(false, (context, tray) =>
            {
                Assert.True(tray.Visible);
                Assert.Same(Program.AppIcon, tray.Icon);
                Assert.Equal("TimePilot\nActive today: 1:00 h\nRunning today: 2:01 h", tray.Text);
                // Started with show set to false, the tray opens no overview window.
                Assert.Empty(Application.OpenForms.OfType<MainForm>());
            });
        }

        [Fact]
        public void OverviewOpensOnceFromShowMenuDoubleClickAndSignal()
        {
            Ui.NewUser();
            WithTray(true, (context, tray) =>
            {
                MainForm first = Ui.Field<MainForm>(context, "overview");
                Assert.True(first.Visible);
                // Both the menu entry and a double-click must reuse the window already open rather
                // than create a second one.
                Item(tray, 0).PerformClick();
                Ui.Call(tray, "OnDoubleClick", EventArgs.Empty);
                Assert.Same(first, Ui.Field<MainForm>(context, "overview"));

                first.Close();
                // Once the window is closed, setting the named event must open a new one; the
                // result is polled because the signal is handled outside this call.
                using (EventWaitHandle signal = EventWaitHandle.OpenExisting(Program.ShowEventName))
                    signal.Set();
                Assert.True(Ui.Until(() => Ui.Field<MainForm>(context, "overview") != first));
                Ui.Field<MainForm>(context, "overview").Close();
            });
        }

        [Fact]
        public void HelpFromMenuAndOverviewShowsMinutesAndFile()
        {
            string file = Ui.NewUser();
            WithTray(true, (context, tray) =>
            {
                string text = Ui.Answer(() => Item(tray, 2).PerformClick(), 0);
                // The help text must name the idle threshold from Tracker.IdleMinutes and show the
                // data file path on its own line, and the overview's help button must show the
                // same text.
                Assert.Contains($"After {Tracker.IdleMinutes} minutes without input", text);
                Assert.Contains("In the file:\n" + file + "\n", text);

                MainForm overview = Ui.Field<MainForm>(context, "overview");
                Assert.Equal(text, Ui.Answer(() => Ui.Field<Button>(overview, "btnHelp").PerformClick(), 0));
                overview.Close();
            });
        }

        [Fact]
        public void LanguageSwitchesMenuAndIconText()
        {
            Ui.NewUser();
            WithTray(false, (context, tray) =>
            {
                var language = (ToolStripMenuItem)Item(tray, 1);
                // The first language entry switches to German; it must rebuild the menu texts,
                // check that entry and redo the tooltip.
                language.DropDownItems[0].PerformClick();
                Assert.True(Lang.De);
                Assert.Equal(new[] { "Übersicht öffnen", "Sprache", "Hilfe", "", "Beenden" }, tray.ContextMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text));
                Assert.True(((ToolStripMenuItem)((ToolStripMenuItem)Item(tray, 1)).DropDownItems[0]).Checked);
                Assert.StartsWith("TimePilot\nHeute aktiv: ", tray.Text);
            });
        }

        [Fact]
        public void ExitAsksAndOnYesSavesAndEnds()
        {
            string file = Ui.NewUser();
            WithTray(false, (context, tray) =>
            {
                bool ended = false;
                context.ThreadExit += (s, e) => ended = true;
                // Adding a minute gives the store a day, so a new Store over the same file can
                // only find that day if exit saved it.
                Ui.Field<Store>(context, "store").Add(DateTime.Today, TimeSpan.Zero, TimeSpan.FromMinutes(1));

                // Answered with choice 1, exit shows the quit question but leaves the context
                // running and the icon visible. Answered with choice 0, it ends the context, hides
                // the icon and saves.
                Assert.Equal(Lang.QuitConfirm, Ui.Answer(() => Item(tray, 4).PerformClick(), 1));
                Assert.False(ended);
                Assert.True(tray.Visible);

                Ui.Answer(() => Item(tray, 4).PerformClick(), 0);
                Assert.True(ended);
                Assert.False(tray.Visible);
                Assert.Single(new Store(file).Snapshot());
            });
        }
    }
}
