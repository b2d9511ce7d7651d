/*
 * Builds a dark window listing game folders found under "Quasar-Games" beside the executable, one
 * clickable tile per subfolder that holds a Cover.png, ordered by folder name. Each tile keeps its
 * folder path in Tag, and clicking the tile, its image or its label starts the first .exe found in
 * that folder, with the folder as working directory.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Linq;

namespace GameLauncher
{
    public class MainForm : Form
    {
        private FlowLayoutPanel flowPanel;
        private string gamesPath = Path.Combine(Application.StartupPath, "Quasar-Games");

        public MainForm()
        {
            Text = "Game Launcher";
            Size = new Size(800, 600);
            BackColor = Color.FromArgb(30, 30, 30);

            flowPanel = new FlowLayoutPanel()
            {
                Dock = DockStyle.Fill,
                AutoScroll = true,
                BackColor = Color.FromArgb(30, 30, 30),
                WrapContents = true,
                FlowDirection = FlowDirection.LeftToRight
            };
            Controls.Add(flowPanel);

            LoadGames();
        }

        private void LoadGames()
        {
            // A missing games folder leaves the window empty, with no message.
            if (!Directory.Exists(gamesPath)) return;

            var dirs = Directory.GetDirectories(gamesPath).OrderBy(d => Path.GetFileName(d));

            foreach (var dir in dirs)
            {
                string coverPath = Path.Combine(dir, "Cover.png");
                // Subfolders without a cover get no tile, even if they contain an executable.
                if (!File.Exists(coverPath)) continue;

                var cell = new Panel()
                {
                    Size = new Size(100, 120),
                    BackColor = Color.FromArgb(45, 45, 45),
                    Margin = new Padding(10),
                    Tag = dir,
                    Cursor = Cursors.Hand
                };

                // Centred in the 100-pixel tile: (100 - 48) / 2 = 26. The cover bytes are read
                // into memory first, so the image is decoded from a memory stream rather than from
                // the file.
                PictureBox pic = new PictureBox()
                {
                    Size = new Size(48, 56),
                    SizeMode = PictureBoxSizeMode.Zoom,
                    Image = Image.FromStream(new MemoryStream(File.ReadAllBytes(coverPath))),
                    Location = new Point((cell.Width - 48) / 2, 10)
                };

                // The label starts at pic.Bottom + 10 = 66 + 10 = 76 and is 30 high, so it ends at
                // 106, inside the 120-pixel tile.
                Label lbl = new Label()
                {
                    Text = Path.GetFileName(dir),
                    ForeColor = Color.White,
                    BackColor = Color.Transparent,
                    AutoSize = false,
                    TextAlign = ContentAlignment.MiddleCenter,
                    Size = new Size(cell.Width, 30),
                    Location = new Point(0, pic.Bottom + 10)
                };

                cell.Controls.Add(pic);
                cell.Controls.Add(lbl);

                // Klick-Event für Start
                cell.Click += (s, e) =>
                {
                    string path = (s as Control).Tag as string;
                    // Takes whichever .exe the listing returns first; if there is none, the click
                    // does nothing.
                    string exe = Directory.GetFiles(path, "*.exe").FirstOrDefault();
                    if (exe != null)
                        Process.Start(new ProcessStartInfo(exe) { WorkingDirectory = path });
                };

                // Events für alle Kinder-Controls
                foreach (Control c in cell.Controls)
                {
                    // Clicks on the picture or label do not reach the panel, so each child
                    // forwards them with the tile as sender, letting cell_Click read the path from
                    // the panel's Tag.
                    c.Click += (s, e) => cell_Click(cell, e);
                }

                flowPanel.Controls.Add(cell);
            }
        }

        /// <summary>
        /// Repeats the tile's own launch logic and expects the sender to be the tile Panel.
        /// </summary>
        private void cell_Click(object sender, EventArgs e)
        {
            string path = (sender as Panel).Tag as string;
            string exe = Directory.GetFiles(path, "*.exe").FirstOrDefault();
            if (exe != null)
                Process.Start(new ProcessStartInfo(exe) { WorkingDirectory = path });
        }
    }

    static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
