// Stand-in for the game's mods configuration page: only the sizes and calls that the mod's patches bind to.
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace RimWorld
{
    public abstract class Page
    {
        public virtual Vector2 InitialSize => new Vector2(1020f, 764f);
    }

    public class Page_ModsConfig : Page
    {
        private const float InfoX = 535f;
        private const float BottomBarHeight = 40f;

        public void DoWindowContents(Rect rect)
        {
            Console.WriteLine($"Page_ModsConfig {rect}");
            DoModInfo(new Rect(InfoX, rect.y, rect.xMax - InfoX, rect.height - BottomBarHeight));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DoModInfo(Rect r)
        {
            Console.WriteLine($"ModInfo {r}");
        }
    }
}
