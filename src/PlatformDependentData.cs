/*
 * Serializable per-platform string setting: a list of platform and value pairs from which Value
 * picks the entry for the current mobile platform.
 */
using System;
using System.Collections.Generic;

namespace QuavaRa
{
    [Serializable]
    public class PlatformDependentData
    {
        [Serializable]
        public class PlatformDataEntry
        {
            public MobilePlatform Platform;
            public string Data;
        }

        public List<PlatformDataEntry> PlatformData = new List<PlatformDataEntry>();

        public string Value
        {
            get
            {
                MobilePlatform platform = MobilePlatformUtility.MobilePlatform;
                // Find returns the first match, so a later duplicate for the same platform is
                // ignored; a missing platform throws instead of returning null.
                PlatformDataEntry entry = PlatformData.Find(p => p.Platform == platform);

                if (entry == null)
                {
                    throw new Exception("There is no data for platform: {0}".Fmt(platform));
                }

                return entry.Data;
            }
        }
    }
}
