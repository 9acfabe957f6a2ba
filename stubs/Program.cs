// Stand-in for the game's start: lists the installed mods, loads the mod folder's assemblies and
// Keyed strings, opens each mod's settings window and then the mods page.
// Usage: StandIn.exe <screen width> <mod folder> [workshop folder]
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using RimWorld;
using Steamworks;
using UnityEngine;
using Verse;
using Verse.Steam;

namespace StandIn
{
    public static class Program
    {
        private const float WindowMargin = 18f;

        public static void Main(string[] args)
        {
            UI.screenWidth = int.Parse(args[0]);
            string modFolder = args[1];
            ModLister.AllInstalledMods.Add(new ModMetaData(modFolder, false));
            if (args.Length > 2)
            {
                SteamUGC.WorkshopFolder = args[2];
                SteamManager.Initialized = true;
                foreach (string folder in Directory.GetDirectories(args[2]).Where(f => ulong.TryParse(Path.GetFileName(f), out _)))
                {
                    ModLister.AllInstalledMods.Add(new ModMetaData(folder, true));
                }
            }

            Mod[] mods = LoadMods(modFolder);
            LoadKeyed(Path.Combine(modFolder, "Languages", "English", "Keyed"));
            foreach (Mod mod in mods.Where(m => m.SettingsCategory() != ""))
            {
                Console.WriteLine($"Settings window: {mod.SettingsCategory()}");
                mod.DoSettingsWindowContents(ContentsRect(new Vector2(900f, 700f)));
            }
            OpenPage(new Page_ModsConfig());
        }

        private static Mod[] LoadMods(string modFolder)
        {
            ModContentPack content = new ModContentPack(modFolder);
            return Directory.GetFiles(Path.Combine(modFolder, "Assemblies"), "*.dll")
                .SelectMany(file => Assembly.LoadFrom(file).GetTypes())
                .Where(type => type.IsSubclassOf(typeof(Mod)) && !type.IsAbstract)
                .Select(type => (Mod)Activator.CreateInstance(type, content))
                .ToArray();
        }

        private static void LoadKeyed(string folder)
        {
            foreach (string file in Directory.Exists(folder) ? Directory.GetFiles(folder, "*.xml") : new string[0])
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(file);
                foreach (XmlElement entry in doc.DocumentElement.ChildNodes.OfType<XmlElement>())
                {
                    Translator.Keyed[entry.Name] = entry.InnerText;
                }
            }
        }

        private static void OpenPage(Page_ModsConfig page)
        {
            Vector2 size = page.InitialSize;
            Console.WriteLine($"Window {page.GetType().Name} size {size}");
            // The page is drawn once with no input event; the game calls DoWindowContents on every
            // GUI event while the window is open.
            page.DoWindowContents(ContentsRect(size));
            Console.WriteLine($"Text state: {Text.Font} {Text.Anchor} wrap {Text.WordWrap} {GUI.color}");
        }

        private static Rect ContentsRect(Vector2 size) => new Rect(0f, 0f, size.x - 2f * WindowMargin, size.y - 2f * WindowMargin);
    }
}
