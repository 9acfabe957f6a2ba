/*
 * Reads a Workshop item's install timestamp from Steam, converts it from Unix seconds to local
 * time, and derives the time elapsed since then. Both public methods return false, with default
 * outputs, when Steam isn't initialized or no timestamp exists.
 */
using System;
using Steamworks;
using Verse;
using Verse.Steam;

namespace Update_who
{
    public static class WorkshopUpdateUtil
    {
        public static bool TryGetLocalUpdateTime(PublishedFileId_t pfid, out DateTime updateTime)
        {
            updateTime = default(DateTime);

            if (!SteamManager.Initialized) return false;

            // The folder path and size are discarded. A zero timestamp counts as missing.
            if (!SteamUGC.GetItemInstallInfo(pfid, out _, out _, 1024u, out uint unixTime) || unixTime == 0u) return false;

            updateTime = UnixTimeToLocalDateTime(unixTime);
            return true;
        }

        public static bool TryGetTimeSinceLocalUpdate(PublishedFileId_t pfid, out TimeSpan elapsed)
        {
            elapsed = default(TimeSpan);

            if (!TryGetLocalUpdateTime(pfid, out DateTime updateTime)) return false;

            elapsed = DateTime.Now - updateTime;
            // A timestamp ahead of the local clock is clamped, so elapsed is never negative.
            if (elapsed < TimeSpan.Zero) elapsed = TimeSpan.Zero;

            return true;
        }

        private static DateTime UnixTimeToLocalDateTime(uint unixTime)
        {
            // Seconds are added to the UTC epoch first, then converted to the local time zone.
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(unixTime).ToLocalTime();
        }
    }
}
