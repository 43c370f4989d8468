/*
 * Serializable per-platform string list: Value returns the list of the first entry whose platform
 * matches the current mobile platform, and throws when none does.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlatformDependentListData
{
    [Serializable]
    public class PlatformListDataEntry
    {
        public MobilePlatform Platform;
        public List<string> Data;
    }

    public List<PlatformListDataEntry> PlatformData = new List<PlatformListDataEntry>();

    public List<string> Value
    {
        get
        {
            MobilePlatform platform = MobilePlatformUtility.MobilePlatform;
            PlatformListDataEntry entry = PlatformData.Find(p => p.Platform == platform);

            if (entry == null)
            {
                throw new Exception("There is no data for platform: {0}".Fmt(platform));
            }

            // The stored list itself is returned, so changes made through Value alter the entry.
            return entry.Data;
        }
    }
}
