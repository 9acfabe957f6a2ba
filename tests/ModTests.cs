using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Steamworks;
using Update_who;
using Verse.Steam;
using Xunit;

namespace Update_who.Tests
{
    public class ModTests
    {
        /// <summary>
        /// Two folders above the test output; it holds both the mod and stubs/bin/StandIn.exe.
        /// </summary>
        private static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", ".."));

        [Fact]
        public void Settings_window_shows_its_category_and_three_lines()
        {
            // With no workshop argument, only the mod itself is listed.
            string[] lines = Start(1280, null);

            int at = Array.IndexOf(lines, "Settings window: Who Updated");
            Assert.True(at >= 0, string.Join("\n", lines));
            Assert.Contains("Mod 配置页面右侧列表补丁已启用。", lines[at + 1]);
            Assert.Contains("打开 Mods 页面后", lines[at + 2]);
            Assert.Contains("如果分辨率太窄", lines[at + 3]);
        }

        [Fact]
        public void Wide_page_is_widened_and_lists_workshop_mods_newest_first()
        {
            string[] lines = Start(1920, MakeWorkshop());

            // Contents of 1310 by 764 are 1274 by 728. The info panel keeps 535 + 449 = 984 and a
            // height of 728 - 40 = 688. That leaves 290 for a 10 gap and the 280-wide section at
            // 994.
            Assert.Contains("Window Page_ModsConfig size (1310, 764)", lines);
            Assert.Contains("ModInfo (x:535, y:0, width:449, height:688)", lines);
            Assert.Contains("MenuSection (x:994, y:0, width:280, height:688)", lines);
            Assert.Contains(lines, l => l.EndsWith("Medium UpperLeft RGBA(1, 1, 1, 1) \"Recently updated mods\""));
            // Newest first, with the 1970 mod, whose timestamp is 0, last; each tip is name, a
            // newline, then the package id.
            Assert.Equal(new[] { "Minutes\\na.min", "Hours\\nb.hours", "Days\\nc.days", "Months\\nd.months", "Never\\ne.never" },
                lines.Where(l => l.StartsWith("Tooltip")).Select(l => l.Split('"')[1]));
            Assert.Equal(new[] { "\"10m\"", "\"5h\"", "\"3d\"", "\"2mo\"" },
                lines.Where(l => l.Contains("MiddleRight")).Select(l => l.Substring(l.IndexOf('"'))));
            // c.days is the only mod made for 1.4, which the stub's fixed version rejects, and it
            // alone is expected in yellow.
            Assert.Equal(new[] { "Days" },
                lines.Where(l => l.Contains("MiddleLeft RGBA(1, 0.92, 0.02, 1)")).Select(l => l.Split('"')[1]));
            Assert.Equal(2, lines.Count(l => l.StartsWith("LightHighlight")));
            // Drawing must leave the text state at the stub's starting values.
            Assert.Equal("Text state: Small UpperLeft wrap True RGBA(1, 1, 1, 1)", lines.Last());
        }

        [Fact]
        public void Narrow_page_keeps_its_standard_layout()
        {
            string[] lines = Start(1280, MakeWorkshop());

            // A 1280 screen keeps the page at 1020, whose 984-wide contents give the same 449-wide
            // info panel.
            Assert.Contains("Window Page_ModsConfig size (1020, 764)", lines);
            Assert.Contains("ModInfo (x:535, y:0, width:449, height:688)", lines);
            Assert.DoesNotContain(lines, l => l.StartsWith("MenuSection") || l.StartsWith("Tooltip"));
        }

        [Fact]
        public void Install_time_is_missing_without_steam_or_item_and_never_ahead_of_the_clock()
        {
            SteamUGC.WorkshopFolder = MakeWorkshop();
            // A write time a day ahead gives a timestamp later than now.
            Directory.SetLastWriteTimeUtc(Path.Combine(SteamUGC.WorkshopFolder, "1001"), DateTime.UtcNow.AddDays(1));

            SteamManager.Initialized = false;
            Assert.False(WorkshopUpdateUtil.TryGetTimeSinceLocalUpdate(new PublishedFileId_t(1001), out _));
            SteamManager.Initialized = true;
            Assert.False(WorkshopUpdateUtil.TryGetLocalUpdateTime(new PublishedFileId_t(999), out _));
            Assert.True(WorkshopUpdateUtil.TryGetTimeSinceLocalUpdate(new PublishedFileId_t(1001), out TimeSpan elapsed));
            // The elapsed time is expected to be clamped to zero, not negative.
            Assert.Equal(TimeSpan.Zero, elapsed);
        }

        private static string[] Start(int screenWidth, string workshop)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", $"\"{Path.Combine(Root, "stubs", "bin", "StandIn.exe")}\" {screenWidth} \"{Root}\" {(workshop == null ? "" : "\"" + workshop + "\"")}")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
                return output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        private static string MakeWorkshop()
        {
            string workshop = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            DateTime now = DateTime.UtcNow;
            MakeMod(workshop, 1003, "Days", "c.days", "1.4", now.AddDays(-3));
            MakeMod(workshop, 1001, "Minutes", "a.min", "1.5", now.AddMinutes(-10));
            // A write time at the Unix epoch, which the Steamworks stub turns into timestamp 0.
            MakeMod(workshop, 1005, "Never", "e.never", "1.5", new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc));
            MakeMod(workshop, 1004, "Months", "d.months", "1.5", now.AddDays(-75));
            MakeMod(workshop, 1002, "Hours", "b.hours", "1.5", now.AddHours(-5));
            return workshop;
        }

        private static void MakeMod(string workshop, int id, string name, string packageId, string version, DateTime updated)
        {
            string folder = Path.Combine(workshop, id.ToString());
            Directory.CreateDirectory(Path.Combine(folder, "About"));
            File.WriteAllText(Path.Combine(folder, "About", "About.xml"),
                $"<ModMetaData><name>{name}</name><packageId>{packageId}</packageId><supportedVersions><li>{version}</li></supportedVersions></ModMetaData>");
            // Set last, since creating the About folder inside it changes the folder's write time.
            Directory.SetLastWriteTimeUtc(folder, updated);
        }
    }
}
