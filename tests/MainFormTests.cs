/*
 * Tests build game folders under the application's startup directory, then check which tiles
 * MainForm shows and what clicking them starts. Each test creates its folders with AddGame before
 * constructing the form. Tiles and Click reach into the form's layout panel and raise clicks, and
 * Dispose removes the folder afterwards.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace GameLauncher.Tests
{
    public class MainFormTests : IDisposable
    {
        private readonly string gamesPath = Path.Combine(Application.StartupPath, "Quasar-Games");

        /// <summary>
        /// xUnit disposes the class after every test, so each test starts without the games folder.
        /// </summary>
        public void Dispose()
        {
            if (Directory.Exists(gamesPath)) Directory.Delete(gamesPath, true);
        }

        private string AddGame(string name, bool cover)
        {
            string dir = Path.Combine(gamesPath, name);
            Directory.CreateDirectory(dir);
            if (cover)
                using (var bitmap = new Bitmap(4, 4))
                    bitmap.Save(Path.Combine(dir, "Cover.png"));
            return dir;
        }

        private static Control[] Tiles(MainForm form)
        {
            var panel = form.Controls.OfType<FlowLayoutPanel>().Single();
            return panel.Controls.Cast<Control>().ToArray();
        }

        private static void Click(Control control)
        {
            // OnClick is protected, so reflection raises Click as a user would, without showing
            // the form.
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void ShowsEachGameWithACoverInFolderNameOrder()
        {
            AddGame("Zeta", true);
            // A folder without Cover.png is expected to get no tile.
            AddGame("NoCover", false);
            AddGame("Alpha", true);

            using (var form = new MainForm())
            {
                Assert.Equal("Game Launcher", form.Text);
                var labels = Tiles(form).Select(t => t.Controls.OfType<Label>().Single().Text);
                Assert.Equal(new[] { "Alpha", "Zeta" }, labels);
            }

            // With the folder gone, the form is expected to show no tiles rather than fail.
            Directory.Delete(gamesPath, true);
            using (var form = new MainForm())
                Assert.Empty(Tiles(form));
        }

        [Fact]
        public void ClickOnTileOrPictureStartsTheFoldersExe()
        {
            string game = AddGame("Game", true);
            string log = Path.Combine(game, "started.txt");
            string exe = Path.Combine(game, "Game.exe");
            // The game writes its log by a relative path, so it lands in the log only when the game runs in its folder.
            File.WriteAllText(exe, "#!/bin/sh\necho started >> started.txt\n");
            // The script needs execute permission to be started as a program through its shebang
            // line.
            System.Diagnostics.Process.Start("chmod", "+x '" + exe + "'").WaitForExit();
            AddGame("NoExe", true);

            using (var form = new MainForm())
            {
                var tiles = Tiles(form);
                Click(tiles[0]);
                Click(tiles[0].Controls.OfType<PictureBox>().Single());
                // Tiles sort as Game, NoExe, so this clicks the folder without an exe, which
                // should add no line.
                Click(tiles[1]);

                // Waits up to 100 × 100 ms for two lines. The extra pause gives an unexpected
                // third start time to write before the exact count is checked.
                for (int i = 0; i < 100 && LineCount(log) < 2; i++) Thread.Sleep(100);
                Thread.Sleep(300);
                Assert.Equal(2, LineCount(log));
            }
        }

        private static int LineCount(string path)
        {
            return File.Exists(path) ? File.ReadAllLines(path).Length : 0;
        }
    }
}
