/*
 * Harmony patches are applied when the mod is constructed; they widen the mods configuration page,
 * narrow its mod info area, and draw a panel of Steam Workshop mods along the right edge after the
 * page's own contents. ModsConfigRightListLayout holds the shared sizes and the width test that
 * both the info-rect prefix and the window-contents postfix consult. Rows are sorted newest first,
 * and each is labelled with the time since its local update, using install times read through
 * WorkshopUpdateUtil. Text and GUI colour state are reset after drawing so the page's later
 * drawing is unaffected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RimWorld;
using UnityEngine;
using Verse;
using Verse.Steam;
using HarmonyLib;

namespace Update_who
{
    public class WhoUpdatedMod : Mod
    {
        private const string HarmonyId = "local.whoupdated.modsconfig.rightlist";

        /// <summary>
        /// PatchAll applies every [HarmonyPatch] class in this assembly, so all three patches below
        /// are active as soon as the mod loads.
        /// </summary>
        public WhoUpdatedMod(ModContentPack content) : base(content)
        {
            new Harmony(HarmonyId).PatchAll();
        }

        public override string SettingsCategory()
        {
            return "Who Updated";
        }

        /// <summary>
        /// The settings window only shows static text; nothing is read or saved.
        /// </summary>
        public override void DoSettingsWindowContents(Rect inRect)
        {
            Listing_Standard listing = new Listing_Standard();
            listing.Begin(inRect);
            listing.Label("Mod 配置页面右侧列表补丁已启用。");
            listing.Label("打开 Mods 页面后，窗口右侧会显示一个额外的启用 Mod 顺序列表。");
            listing.Gap(12f);
            listing.Label("如果分辨率太窄，补丁会自动保留原版布局，不显示额外列表。");
            listing.End();
        }
    }

    /// <summary>
    /// 右侧列表面板的布局常量。
    /// </summary>
    internal static class ModsConfigRightListLayout
    {
        internal const float LeftAreaWidth       = 525f;
        internal const float PanelWidth          = 280f;
        internal const float PanelGap            = 10f;
        internal const float MinInfoWidth        = 420f;
        internal const float BottomReservedHeight = 40f;
        internal const float ExtraWindowWidth    = 290f;

        /// <summary>
        /// The threshold is 525 + 10 + 420 + 280 = 1235, so a content width of 1200 keeps the
        /// vanilla layout.
        /// </summary>
        internal static bool CanShow(float contentWidth)
        {
            // 左 525 + 间隔 10 + 信息面板最小 420 + 右侧我们需要再多 280
            return contentWidth >= LeftAreaWidth + PanelGap + MinInfoWidth + PanelWidth;
        }

        /// <summary>
        /// This tests the info rect's right edge, not its width. On success it narrows the rect by
        /// 290, which is the panel width plus the gap. On failure the rect is left untouched.
        /// </summary>
        internal static bool TryShrinkInfoRect(ref Rect infoRect)
        {
            if (!CanShow(infoRect.xMax))
                return false;

            infoRect.width -= ExtraWindowWidth;
            return true;
        }

        /// <summary>
        /// The x position is derived from width alone, so the rect is in the content area's own
        /// coordinates. A 1300×700 area gives x 1020 to 1300 and a height of 660.
        /// </summary>
        internal static Rect GetPanelRect(Rect contentRect)
        {
            // 把面板放到内容区右侧：贴齐右缘，只跳过底部确认按钮栏（避免遮挡"确定/应用"按钮）
            return new Rect(
                contentRect.width - PanelWidth,
                0f,
                PanelWidth,
                Mathf.Max(0f, contentRect.height - BottomReservedHeight));
        }

        internal static Vector2 GetWiderInitialSize(Vector2 original)
        {
            float wantedWidth = original.x + ExtraWindowWidth;
            // The 40-unit BottomReservedHeight value also serves here as a margin from the screen
            // edge.
            float maxWidth = UI.screenWidth - BottomReservedHeight;

            // For example, an original width of 1000 wants 1290; on a 1280-wide screen the limit
            // is 1240, so the size stays unchanged.
            if (maxWidth < wantedWidth)
                return original;

            return new Vector2(wantedWidth, original.y);
        }
    }

    [HarmonyPatch(typeof(Page), nameof(Page.InitialSize), MethodType.Getter)]
    internal static class Page_InitialSize_Patch
    {
        private static void Postfix(Page __instance, ref Vector2 __result)
        {
            // The InitialSize getter belongs to every Page, so only the mods page is widened.
            if (__instance is Page_ModsConfig)
            {
                __result = ModsConfigRightListLayout.GetWiderInitialSize(__result);
            }
        }
    }

    [HarmonyPatch(typeof(Page_ModsConfig), "DoModInfo")]
    internal static class Page_ModsConfig_DoModInfo_Patch
    {
        /// <summary>
        /// This runs before the vanilla info drawing, so the info area already leaves room for the
        /// panel.
        /// </summary>
        private static void Prefix(ref Rect r)
        {
            ModsConfigRightListLayout.TryShrinkInfoRect(ref r);
        }
    }

    [HarmonyPatch(typeof(Page_ModsConfig), "DoWindowContents")]
    internal static class Page_ModsConfig_DoWindowContents_Patch
    {
        /// <summary>
        /// Because the field is static, the scroll offset survives closing and reopening the page.
        /// </summary>
        private static Vector2 scrollPosition = Vector2.zero;

        private static void Postfix(Rect rect)
        {
            // If the page is too narrow, the panel is skipped and only the vanilla layout is
            // drawn.
            if (!ModsConfigRightListLayout.CanShow(rect.width))
                return;

            DrawRightList(ModsConfigRightListLayout.GetPanelRect(rect));
        }

        private static void DrawRightList(Rect panelRect)
        {
            if (panelRect.width <= 0f || panelRect.height <= 0f)
                return;

            Text.Font = GameFont.Small;
            Text.Anchor = TextAnchor.UpperLeft;
            Text.WordWrap = false;
            GUI.color = Color.white;

            // 面板背景只盖住我们自己的区域，不影响右侧信息面板
            Widgets.DrawMenuSection(panelRect);

            // 在面板内部再缩进一点，避免边框贴死
            Rect inner = panelRect.ContractedBy(6f);

            // 标题
            Rect titleRect = new Rect(inner.x, inner.y, inner.width, 27f);

            // Steam 可用时按本地更新时间降序排列
            List<ModMetaData> mods = ModLister.AllInstalledMods.Where(mod => mod.OnSteamWorkshop).ToList();
            // Without Steam, install times can't be read, so ModLister's order is kept. Mods with
            // no time sort as DateTime.MinValue and sink to the bottom.
            if (SteamManager.Initialized)
            {
                mods = mods.OrderByDescending(mod =>
                {
                    WorkshopUpdateUtil.TryGetLocalUpdateTime(mod.GetPublishedFileId(), out DateTime updateTime);
                    return updateTime;
                }).ToList();
            }

            Text.Font = GameFont.Medium;
            Widgets.Label(titleRect, "WhoUpdated_RecentlyUpdatedModules".Translate());
            Text.Font = GameFont.Tiny;

            // 表头副标题
            Rect headerRect = new Rect(inner.x, titleRect.yMax + 2f, inner.width, 20f);
            Widgets.Label(headerRect, "WhoUpdated_WhoUpdated".Translate());
            Text.Font = GameFont.Small;

            // 单列滚动列表
            Rect scrollRect = new Rect(inner.x, headerRect.yMax + 6f, inner.width, inner.yMax - headerRect.yMax - 6f);
            float listWidth = scrollRect.width - 16f; // 预留滚动条
            const float rowH = 28f;
            // The content height is the row count times 28 plus 4; for example, 50 mods give 1404
            // and scroll within the shorter scrollRect.
            Rect viewRect = new Rect(0f, 0f, listWidth, mods.Count * rowH + 4f);

            Widgets.BeginScrollView(scrollRect, ref scrollPosition, viewRect);
            for (int i = 0; i < mods.Count; i++)
            {
                ModMetaData mod = mods[i];
                Rect row = new Rect(0f, i * rowH, listWidth, rowH);
                DrawModRow(row, mod, i);
            }
            Widgets.EndScrollView();

            // 还原现场（不让后面的原版代码受影响）
            Text.Font = GameFont.Small;
            Text.Anchor = TextAnchor.UpperLeft;
            // WordWrap was switched off at the start of drawing and is turned back on here.
            Text.WordWrap = true;
            GUI.color = Color.white;
        }

        private static void DrawModRow(Rect rowRect, ModMetaData mod, int index)
        {
            // Odd rows get a light background, so rows alternate.
            if (index % 2 == 1)
            {
                Widgets.DrawLightHighlight(rowRect);
            }
            Widgets.DrawHighlightIfMouseover(rowRect);

            // 左侧时间列
            Rect timeRect = new Rect(rowRect.x + 4f, rowRect.y, 34f, rowRect.height);
            // The name area takes the row width minus the 34-unit time column and a further 30.
            Rect nameRect = new Rect(timeRect.xMax + 4f, rowRect.y, rowRect.width - timeRect.width - 30f, rowRect.height);

            Text.Anchor = TextAnchor.MiddleRight;
            GUI.color = Color.gray;

            // When no install time is available, the time column stays empty.
            if (WorkshopUpdateUtil.TryGetTimeSinceLocalUpdate(mod.GetPublishedFileId(), out TimeSpan elapsed))
            {
                // Units are chosen by threshold: 45 minutes shows minutes, 5 hours shows hours, 3
                // days shows days. Below one hour Minutes equals the whole minutes, and below one
                // day Hours equals the whole hours.
                if (elapsed < TimeSpan.FromDays(30))
                {
                    if (elapsed < TimeSpan.FromDays(1))
                    {
                        if (elapsed < TimeSpan.FromHours(1))
                        {
                            Widgets.Label(timeRect, elapsed.Minutes.ToString() + "WhoUpdated_UnitMinutes".Translate());
                        }
                        else
                        {
                            Widgets.Label(timeRect, elapsed.Hours.ToString() + "WhoUpdated_UnitHours".Translate());
                        }
                    }
                    else
                    {
                        Widgets.Label(timeRect, elapsed.Days.ToString() + "WhoUpdated_UnitDays".Translate());
                    }
                }
                else
                {
                    // Months use integer division by 30, so 75 days shows as 2.
                    Widgets.Label(timeRect, (elapsed.Days / 30).ToString() + "WhoUpdated_UnitMonths".Translate());
                }
            }

            // 右侧 Mod 名
            Text.Anchor = TextAnchor.MiddleLeft;
            GUI.color = mod.VersionCompatible ? Color.white : Color.yellow;
            string label = mod.ShortName.Truncate(nameRect.width);
            Widgets.Label(nameRect, label);
            GUI.color = Color.white;

            // 还原
            Text.Anchor = TextAnchor.UpperLeft;

            // Tooltip：展示完整名字和 PackageId
            string tipText = mod.Name + "\n" + mod.PackageId;
            // The tooltip id is derived from the PackageId hash, which ties each tip to its mod.
            TooltipHandler.TipRegion(rowRect, new TipSignal(tipText, mod.PackageId.GetHashCode()));
        }
    }
}
