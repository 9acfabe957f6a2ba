// Stand-in for Steam's Steamworks API: a Workshop item is a folder named by its id in WorkshopFolder.
using System;
using System.IO;
using System.Linq;

namespace Steamworks
{
    public struct PublishedFileId_t
    {
        public ulong m_PublishedFileId;

        public PublishedFileId_t(ulong value)
        {
            m_PublishedFileId = value;
        }
    }

    public static class SteamUGC
    {
        public static string WorkshopFolder;

        /// <summary>
        /// The timestamp is the folder's last write time in Unix seconds (UTC).
        /// </summary>
        public static bool GetItemInstallInfo(PublishedFileId_t id, out ulong sizeOnDisk, out string folder, uint folderSize, out uint timeStamp)
        {
            string itemFolder = Path.Combine(WorkshopFolder ?? "", id.m_PublishedFileId.ToString());
            folder = null;
            sizeOnDisk = 0;
            timeStamp = 0;
            if (WorkshopFolder == null || !Directory.Exists(itemFolder))
                return false;

            folder = itemFolder;
            sizeOnDisk = (ulong)Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Sum(f => new FileInfo(f).Length);
            timeStamp = (uint)(Directory.GetLastWriteTimeUtc(folder) - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            return true;
        }
    }
}
