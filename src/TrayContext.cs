using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace TimePilot
{
    /// <summary>
    /// Das Symbol im Infobereich: verbindet Store, Tracker und Übersicht und bietet das Menü
    /// mit Übersicht, Sprache, Hilfe und Beenden.
    /// </summary>
    sealed internal class TrayContext : ApplicationContext
    {
        private readonly Store store = new Store();
        private readonly Tracker tracker;
        private readonly NotifyIcon tray;
        private readonly RegisteredWaitHandle showWait;
        private MainForm overview;

        public TrayContext(bool show)
        {
            tracker = new Tracker(store);
            tray = new NotifyIcon { Icon = Program.AppIcon, ContextMenuStrip = new ContextMenuStrip() };
            tray.DoubleClick += (s, e) => ShowOverview();
            tracker.Checked += (s, e) => UpdateText();
            BuildMenu();
            tray.Visible = true;

            // A second copy sets this event; the overview is then opened on the UI thread.
            var ui = new WindowsFormsSynchronizationContext();
            var showEvent = new EventWaitHandle(false, EventResetMode.AutoReset, Program.ShowEventName);
            showWait = ThreadPool.RegisterWaitForSingleObject(showEvent, (o, timedOut) => ui.Post(_ => ShowOverview(), null), null, -1, false);

            tracker.Start();
            if (show) ShowOverview();
        }

        /// <summary>
        /// Built anew after a language switch, so that every item shows the current language.
        /// </summary>
        private void BuildMenu()
        {
            ToolStripItemCollection items = tray.ContextMenuStrip.Items;
            items.Clear();
            items.Add(new ToolStripMenuItem(Lang.Overview, null, (s, e) => ShowOverview()) { Font = new Font(tray.ContextMenuStrip.Font, FontStyle.Bold) });
            var language = new ToolStripMenuItem(Lang.Language);
            language.DropDownItems.Add(new ToolStripMenuItem(Lang.German, null, (s, e) => SetLanguage(true)) { Checked = Lang.De });
            language.DropDownItems.Add(new ToolStripMenuItem(Lang.English, null, (s, e) => SetLanguage(false)) { Checked = !Lang.De });
            items.Add(language);
            items.Add(new ToolStripMenuItem(Lang.Help, null, (s, e) => ShowHelp()));
            items.Add(new ToolStripSeparator());
            items.Add(new ToolStripMenuItem(Lang.Quit, null, (s, e) => Quit()));
            UpdateText();
        }

        private void SetLanguage(bool de)
        {
            Lang.De = de;
            BuildMenu();
        }

        private void UpdateText()
        {
            Row today = Stats.Sum(store.Snapshot().FindAll(d => d.Date == DateTime.Today), "");
            tray.Text = Lang.TrayToday(Stats.Fmt(today.Active), Stats.Fmt(today.Running));
        }

        /// <summary>
        /// Only one overview at a time: an open one is brought to the front.
        /// </summary>
        private void ShowOverview()
        {
            if (overview == null || overview.IsDisposed)
            {
                overview = new MainForm(store, tracker, ShowHelp);
                overview.Show();
            }
            if (overview.WindowState == FormWindowState.Minimized) overview.WindowState = FormWindowState.Normal;
            overview.Activate();
        }

        private void ShowHelp() =>
            MessageBox.Show(string.Format(Lang.HelpText, Tracker.IdleMinutes, store.FilePath), Lang.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);

        private void Quit()
        {
            if (MessageBox.Show(Lang.QuitConfirm, Lang.AppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ExitThread();
        }

        /// <summary>
        /// Saves, removes the icon and stops waiting for the show signal before the program ends.
        /// </summary>
        protected override void ExitThreadCore()
        {
            store.Save();
            tray.Visible = false;
            tray.Dispose();
            showWait.Unregister(null);
            base.ExitThreadCore();
        }
    }
}
