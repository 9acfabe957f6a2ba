// Stand-in for the game's Verse namespace: there is no screen, so each draw call prints a line saying
// what is drawn and where, and a label also its font, anchor, colour and text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Steamworks;
using UnityEngine;

namespace Verse
{
    public class ModContentPack
    {
        public readonly string RootDir;

        public ModContentPack(string rootDir)
        {
            RootDir = rootDir;
        }
    }

    public abstract class Mod
    {
        /// <summary>
        /// The content is dropped here, unlike RimWorld's Mod, which keeps it as its Content.
        /// </summary>
        protected Mod(ModContentPack content)
        {
        }

        public virtual string SettingsCategory() => "";

        public virtual void DoSettingsWindowContents(Rect inRect)
        {
        }
    }

    public class ModMetaData
    {
        /// <summary>
        /// A fixed version here, unlike the game, which checks the supported versions against the
        /// version it is running.
        /// </summary>
        private const string GameVersion = "1.5";

        private readonly string folderName;
        private readonly List<string> supportedVersions;

        public ModMetaData(string folder, bool onSteamWorkshop)
        {
            XmlDocument about = new XmlDocument();
            about.Load(Path.Combine(folder, "About", "About.xml"));
            folderName = Path.GetFileName(Path.GetFullPath(folder).TrimEnd('/'));
            OnSteamWorkshop = onSteamWorkshop;
            Name = about.SelectSingleNode("/ModMetaData/name")?.InnerText;
            PackageId = about.SelectSingleNode("/ModMetaData/packageId")?.InnerText;
            supportedVersions = about.SelectNodes("/ModMetaData/supportedVersions/li").Cast<XmlNode>().Select(li => li.InnerText.Trim()).ToList();
        }

        public bool OnSteamWorkshop { get; }
        public string Name { get; }
        public string ShortName => Name;
        public string PackageId { get; }
        public bool VersionCompatible => supportedVersions.Contains(GameVersion);

        public PublishedFileId_t GetPublishedFileId() => new PublishedFileId_t(OnSteamWorkshop ? ulong.Parse(folderName) : 0);
    }

    public static class ModLister
    {
        public static readonly List<ModMetaData> AllInstalledMods = new List<ModMetaData>();
    }

    public static class UI
    {
        public static int screenWidth;
    }

    public enum GameFont
    {
        Tiny,
        Small,
        Medium
    }

    public static class Text
    {
        public static GameFont Font = GameFont.Small;
        public static TextAnchor Anchor = TextAnchor.UpperLeft;
        public static bool WordWrap = true;
    }

    public static class Widgets
    {
        public static void Label(Rect rect, string label) => Console.WriteLine($"Label {rect} {Text.Font} {Text.Anchor} {GUI.color} \"{label}\"");
        public static void DrawMenuSection(Rect rect) => Console.WriteLine($"MenuSection {rect}");
        public static void DrawLightHighlight(Rect rect) => Console.WriteLine($"LightHighlight {rect}");
        public static void DrawHighlightIfMouseover(Rect rect) => Console.WriteLine($"HighlightIfMouseover {rect}");
        public static void BeginScrollView(Rect outRect, ref Vector2 scrollPosition, Rect viewRect) => Console.WriteLine($"BeginScrollView {outRect} view {viewRect} at {scrollPosition}");
        public static void EndScrollView() => Console.WriteLine("EndScrollView");
    }

    public class Listing_Standard
    {
        private Rect rect;
        private float curY;

        /// <summary>
        /// RimWorld's Begin opens a GUI group and End closes it, so rows there are relative to the
        /// rect; here nothing is grouped and Label adds the rect's x and y itself.
        /// </summary>
        public void Begin(Rect rect)
        {
            this.rect = rect;
            curY = 0f;
        }

        public void Label(string label)
        {
            // Each label gets a fixed 22-unit row and moves down 24, unlike RimWorld, which sizes
            // the row to the text's height.
            Widgets.Label(new Rect(rect.x, rect.y + curY, rect.width, 22f), label);
            curY += 24f;
        }

        public void Gap(float gapHeight) => curY += gapHeight;

        public void End()
        {
        }
    }

    public struct TipSignal
    {
        public string text;
        public int uniqueId;

        public TipSignal(string text, int uniqueId)
        {
            this.text = text;
            this.uniqueId = uniqueId;
        }
    }

    public static class TooltipHandler
    {
        public static void TipRegion(Rect rect, TipSignal tip) => Console.WriteLine($"Tooltip {rect} \"{tip.text.Replace("\n", "\\n")}\"");
    }

    public static class GenUI
    {
        public static Rect ContractedBy(this Rect rect, float margin) => new Rect(rect.x + margin, rect.y + margin, rect.width - 2f * margin, rect.height - 2f * margin);
    }

    public static class GenText
    {
        private const float CharWidth = 7f;

        /// <summary>
        /// The stand-in's font is monospaced: a text wider than width is cut to fit with "...".
        /// </summary>
        public static string Truncate(this string str, float width)
        {
            int fits = (int)(width / CharWidth);
            return str.Length <= fits ? str : str.Substring(0, Math.Max(0, fits - 3)) + "...";
        }
    }

    public static class Translator
    {
        public static readonly Dictionary<string, string> Keyed = new Dictionary<string, string>();

        public static string Translate(this string key) => Keyed.TryGetValue(key, out string text) ? text : key;
    }
}

namespace Verse.Steam
{
    public static class SteamManager
    {
        public static bool Initialized;
    }
}
