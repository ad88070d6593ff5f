/*
 * Overview window for Alibre Design usage. It shows a status line, four summary cards (total,
 * today, this week, this month) and tabs with lists per day, week and month. The constructor
 * builds all controls once, sized by the screen scale factor. After that, RefreshData rewrites the
 * texts on first show and every five seconds. It reads one Store snapshot and the Tracker state
 * and aggregates them through Stats. The total card keeps its labels in fields, and the other
 * three cards are reached through a dictionary keyed by string.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TimePilot
{
    /// <summary>
    /// Übersicht: Zähler oben, darunter die Gesamtzeiten nach Tagen, Wochen und
    /// Monaten als Listen in Reitern.
    /// </summary>
    sealed internal class MainForm : Form
    {
        /// <summary>
        /// Public accent colour, used here for the header rule, the card bars, the active values
        /// and the status line while Alibre Design runs.
        /// </summary>
        public static readonly Color Green = Color.FromArgb(88, 168, 50);
        private static readonly Color Dark = Color.FromArgb(30, 35, 40);

        private readonly Store store;
        private readonly Tracker tracker;
        private readonly Action showHelp;
        /// <summary>
        /// Keys "today", "week" and "month" are written in Build and read in RefreshData; a key
        /// missing from cards makes SetCard throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, (Label Title, Label Active, Label Running)> cards = new Dictionary<string, (Label, Label, Label)>();
        /// <summary>
        /// A WinForms timer raises Tick on the UI thread, so RefreshData can set control properties
        /// without marshalling; the interval is 5000 ms.
        /// </summary>
        private readonly System.Windows.Forms.Timer refresh = new System.Windows.Forms.Timer { Interval = 5000 };

        private Label lblStatus, lblTotalTitle, lblTotalActive, lblTotalRunning, lblTotalCaption;
        private TabControl tabs;
        private ListView lvDays, lvWeeks, lvMonths;
        private Button btnHelp, btnClose;
        private float scale = 1f;

        /// <summary>
        /// Converts a size designed for 96 DPI to device pixels, e.g. at 144 DPI scale is 1.5, so
        /// S(1080) = 1620 and S(4) = 6.
        /// </summary>
        private int S(int v) => (int)Math.Round(v * scale);
        private Padding P(int l, int t, int r, int b) => new Padding(S(l), S(t), S(r), S(b));

        public MainForm(Store store, Tracker tracker, Action showHelp)
        {
            this.store = store;
            this.tracker = tracker;
            this.showHelp = showHelp;
            // WinForms auto-scaling is switched off because every size passes through S; scale
            // must be set before Build, which calls S throughout.
            AutoScaleMode = AutoScaleMode.None;
            scale = Program.ScreenScale();

            SuspendLayout();
            Font = new Font("Segoe UI", 9.5f);
            Text = Lang.AppTitle;
            Icon = Program.AppIcon;
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = Color.White;

            Rectangle wa = Screen.PrimaryScreen.WorkingArea;
            // Caps the window at 92 % of the working width and 90 % of the height, e.g. scale 1.5
            // on a 1920×1040 working area: width min(1620, 1766) = 1620, height min(930, 936) =
            // 930.
            ClientSize = new Size(Math.Min(S(1080), (int)(wa.Width * 0.92)), Math.Min(S(620), (int)(wa.Height * 0.9)));
            // Clamping to the working area keeps the minimum size from exceeding a small screen.
            MinimumSize = new Size(Math.Min(S(900), wa.Width), Math.Min(S(520), wa.Height));

            Build();
            ResumeLayout(true);

            refresh.Tick += (s, e) => RefreshData();
            // The first refresh waits for Shown so the controls exist and are laid out, and the
            // timer only starts then.
            Shown += (s, e) => { RefreshData(); refresh.Start(); };
            // Stopping the timer ends the refreshes once the window is closed.
            FormClosed += (s, e) => refresh.Stop();
        }

        /// <summary>
        /// A left-only anchor inside a TableLayoutPanel cell keeps the label at the left and
        /// centres it vertically in its row.
        /// </summary>
        private static Label L(string text, Font font, Color color, Padding margin) => new Label
        {
            Text = text,
            Font = font,
            ForeColor = color,
            AutoSize = true,
            Margin = margin,
            Anchor = AnchorStyles.Left,
        };

        /// <summary>
        /// Only the tab row (row 4) takes a percentage height, so it absorbs all height the
        /// auto-sized rows and the fixed 4-pixel rule leave over.
        /// </summary>
        private void Build()
        {
            // Gliederung: Kopf / Trennlinie / Status / Kennzahlen / Reiter / Unten
            var main = new TableLayoutPanel
            {
                Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 6,
                Margin = Padding.Empty, Padding = Padding.Empty,
            };
            main.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            main.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            main.RowStyles.Add(new RowStyle(SizeType.Absolute, S(4)));
            main.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            main.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            main.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            main.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            // Kopf
            var header = new TableLayoutPanel
            {
                Dock = DockStyle.Fill, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, ColumnCount = 2, RowCount = 2,
                BackColor = Dark, Margin = Padding.Empty, Padding = P(16, 8, 16, 8),
            };
            header.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            header.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            header.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            header.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            int iconSize = S(44);
            var pic = new PictureBox
            {
                Image = new Icon(Program.AppIcon, 256, 256).ToBitmap(),
                SizeMode = PictureBoxSizeMode.Zoom,
                Size = new Size(iconSize, iconSize),
                Margin = P(0, 0, 12, 0),
                Anchor = AnchorStyles.Left,
            };
            header.Controls.Add(pic, 0, 0);
            // The icon spans both header rows, so title and subtitle stack to its right.
            header.SetRowSpan(pic, 2);
            header.Controls.Add(L(Lang.AppTitle, new Font("Segoe UI Semibold", 16f), Color.White, Padding.Empty), 1, 0);
            // Chosen directly by Lang.De rather than through a Lang property.
            header.Controls.Add(L(Lang.De ? "Nutzungszeit von Alibre Design" : "Alibre Design usage time", Font, Color.FromArgb(200, 210, 200), P(2, 0, 0, 0)), 1, 1);
            main.Controls.Add(header, 0, 0);

            // Rahmenlinie
            main.Controls.Add(new Panel { Dock = DockStyle.Fill, BackColor = Green, Margin = Padding.Empty }, 0, 1);

            // Status
            lblStatus = L("", Font, Color.DimGray, P(16, 8, 16, 4));
            main.Controls.Add(lblStatus, 0, 2);

            // Kennzahlen
            var cardsRow = new TableLayoutPanel
            {
                Dock = DockStyle.Fill, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink,
                ColumnCount = 4, RowCount = 1, Margin = Padding.Empty, Padding = P(12, 2, 12, 2),
            };
            // Four equal 25 % columns give the cards the same width.
            for (int i = 0; i < 4; i++) cardsRow.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25));
            cardsRow.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            // The total card is built with MakeCard itself so its caption label stays reachable;
            // RefreshData later replaces that caption with the start date.
            cardsRow.Controls.Add(MakeCard(out lblTotalTitle, out lblTotalCaption, out lblTotalActive, out lblTotalRunning), 0, 0);
            cardsRow.Controls.Add(MakeCardFor("today"), 1, 0);
            cardsRow.Controls.Add(MakeCardFor("week"), 2, 0);
            cardsRow.Controls.Add(MakeCardFor("month"), 3, 0);
            main.Controls.Add(cardsRow, 0, 3);

            // Reiter mit Listen
            tabs = new TabControl { Dock = DockStyle.Fill, Margin = P(16, 8, 16, 4), Padding = new Point(S(12), S(4)) };
            lvDays = MakeList();
            lvWeeks = MakeList();
            lvMonths = MakeList();
            tabs.TabPages.Add(new TabPage(Lang.Days) { Controls = { lvDays } });
            tabs.TabPages.Add(new TabPage(Lang.Weeks) { Controls = { lvWeeks } });
            tabs.TabPages.Add(new TabPage(Lang.Months) { Controls = { lvMonths } });
            main.Controls.Add(tabs, 0, 4);

            // Unterer Rand
            var bottom = new TableLayoutPanel
            {
                Dock = DockStyle.Fill, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink,
                ColumnCount = 3, RowCount = 1,
                Margin = Padding.Empty, Padding = P(16, 4, 16, 10),
            };
            bottom.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            bottom.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            bottom.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            bottom.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            bottom.Controls.Add(L(Lang.Copyright, Font, Color.Gray, Padding.Empty), 0, 0);
            btnHelp = MakeButton(Lang.Help);
            btnClose = MakeButton(Lang.Close);
            btnHelp.Click += (s, e) => showHelp();
            btnClose.Click += (s, e) => Close();
            bottom.Controls.Add(btnHelp, 1, 0);
            bottom.Controls.Add(btnClose, 2, 0);
            main.Controls.Add(bottom, 0, 5);

            // Makes Escape close the window like the Close button.
            CancelButton = btnClose;
            Controls.Add(main);
        }

        private Button MakeButton(string text) => new Button
        {
            Text = text,
            AutoSize = true,
            AutoSizeMode = AutoSizeMode.GrowAndShrink,
            Padding = P(14, 3, 14, 3),
            Margin = P(8, 0, 0, 0),
            Anchor = AnchorStyles.Right,
        };

        private Control MakeCardFor(string key)
        {
            // The caption is discarded because these cards always show the fixed "Active time"
            // text set in MakeCard.
            var card = MakeCard(out Label t, out _, out Label a, out Label r);
            cards[key] = (t, a, r);
            return card;
        }

        private Control MakeCard(out Label title, out Label caption, out Label active, out Label running)
        {
            var panel = new TableLayoutPanel
            {
                Dock = DockStyle.Fill, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink,
                ColumnCount = 2, RowCount = 4, Margin = P(4, 4, 4, 4), Padding = P(0, 6, 8, 8),
                BackColor = Color.FromArgb(244, 248, 242),
            };
            // A fixed 4-pixel first column holds the green bar, which spans all four rows.
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, S(4)));
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            for (int i = 0; i < 4; i++) panel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            var bar = new Panel { Dock = DockStyle.Fill, BackColor = Green, Margin = Padding.Empty };
            panel.Controls.Add(bar, 0, 0);
            panel.SetRowSpan(bar, 4);

            // Title, active value and running time hold a single space until RefreshData fills
            // them.
            title = L(" ", new Font("Segoe UI Semibold", 9.5f), Dark, P(8, 0, 0, 0));
            caption = L(Lang.Active, new Font("Segoe UI", 8.5f), Color.DimGray, P(8, 0, 0, 0));
            active = L(" ", new Font("Segoe UI Semibold", 12.5f), Green, P(8, 2, 0, 0));
            running = L(" ", Font, Color.DimGray, P(8, 0, 0, 0));
            panel.Controls.Add(title, 1, 0);
            panel.Controls.Add(caption, 1, 1);
            panel.Controls.Add(active, 1, 2);
            panel.Controls.Add(running, 1, 3);
            return panel;
        }

        private ListView MakeList()
        {
            var lv = new ListView
            {
                Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true,
                GridLines = false, HeaderStyle = ColumnHeaderStyle.Nonclickable,
                BorderStyle = BorderStyle.None,
            };
            lv.Columns.Add(Lang.Period, S(330));
            lv.Columns.Add(Lang.Active, S(150), HorizontalAlignment.Right);
            lv.Columns.Add(Lang.Running, S(150), HorizontalAlignment.Right);
            // Zeitraum-Spalte füllt den Rest der Breite aus
            lv.Resize += (s, e) =>
            {
                // Gives the period column the list width minus the two time columns and a S(4)
                // margin, e.g. 1000 − 150 − 150 − 4 = 696 at scale 1. At 120 pixels or less the
                // column keeps its old width.
                int rest = lv.ClientSize.Width - lv.Columns[1].Width - lv.Columns[2].Width - S(4);
                if (rest > S(120)) lv.Columns[0].Width = rest;
            };
            return lv;
        }

        private void RefreshData()
        {
            // One snapshot feeds every label and list, so cards and lists are computed from the
            // same records.
            List<DayRecord> all = store.Snapshot();
            DateTime today = DateTime.Today;
            DateTime weekStart = Stats.WeekStart(today);
            DateTime monthStart = new DateTime(today.Year, today.Month, 1);

            // Maps the three tracker states to a filled dot and text for Active or Running, and a
            // hollow dot for not running.
            lblStatus.Text = tracker.State == AlibreState.Active ? "● " + Lang.StatusActive
                : tracker.State == AlibreState.Running ? "● " + Lang.StatusRunning : "○ " + Lang.StatusNotRunning;
            lblStatus.ForeColor = tracker.State != AlibreState.NotRunning ? Green : Color.DimGray;

            Row total = Stats.Sum(all, "");
            lblTotalTitle.Text = Lang.Total;
            // Min on an empty sequence throws, so the earliest date is read only when records
            // exist. With none, the caption falls back to "Active time". The date is dd.MM.yyyy in
            // German, ISO order otherwise.
            lblTotalCaption.Text = all.Count > 0
                ? Lang.ActiveSince + " " + all.Min(d => d.Date).ToString(Lang.De ? "dd.MM.yyyy" : "yyyy-MM-dd")
                : Lang.Active;
            lblTotalActive.Text = Stats.Fmt(total.Active);
            lblTotalRunning.Text = Lang.RunningShort + ": " + Stats.Fmt(total.Running);

            // Today matches the exact date, while week and month take every record from their
            // start date onwards with no upper bound.
            SetCard("today", Lang.Today, Stats.Sum(all.Where(d => d.Date == today), ""));
            SetCard("week", Lang.ThisWeek, Stats.Sum(all.Where(d => d.Date >= weekStart), ""));
            SetCard("month", Lang.ThisMonth, Stats.Sum(all.Where(d => d.Date >= monthStart), ""));

            Fill(lvDays, Stats.ByDay(all));
            Fill(lvWeeks, Stats.ByWeek(all));
            Fill(lvMonths, Stats.ByMonth(all));
        }

        private void SetCard(string key, string title, Row r)
        {
            var (t, a, rn) = cards[key];
            t.Text = title;
            a.Text = Stats.Fmt(r.Active);
            rn.Text = Lang.RunningShort + ": " + Stats.Fmt(r.Running);
        }

        private static void Fill(ListView lv, List<Row> rows)
        {
            // Remembering the first visible row and restoring it after the rebuild stops the list
            // from jumping to the top on every five-second refresh; index 0 and indexes beyond the
            // new count are left alone.
            int top = lv.TopItem?.Index ?? 0;
            // BeginUpdate/EndUpdate suppress repainting while all items are cleared and re-added.
            lv.BeginUpdate();
            lv.Items.Clear();
            if (rows.Count == 0)
            {
                lv.Items.Add(new ListViewItem(new[] { Lang.NoData, "", "" }) { ForeColor = Color.Gray });
            }
            else
            {
                foreach (Row r in rows)
                    lv.Items.Add(new ListViewItem(new[] { r.Label, Stats.Fmt(r.Active), Stats.Fmt(r.Running) }));
            }
            lv.EndUpdate();
            if (top > 0 && top < lv.Items.Count) lv.TopItem = lv.Items[top];
        }
    }
}
