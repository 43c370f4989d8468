/*
 * Static accessors exposing Unity's device and screen information as strings, with the device name
 * replaced by "Unknown" when it is null.
 */
using System;
using UnityEngine;

namespace QuavaRa
{
    public class DeviceInfo
    {
        public static string OperatingSystem
        {
            get { return SystemInfo.operatingSystem; }
        }

        public static string Type
        {
            get { return SystemInfo.deviceType.ToString(); }
        }

        public static string Name
        {
            get { return SystemInfo.deviceName != null ? SystemInfo.deviceName : "Unknown"; }
        }

        public static string Model
        {
            get { return SystemInfo.deviceModel; }
        }

        public static string ScreenResolution
        {
            // Produces text such as "Resolution: 1080 x 1920, DPI: 440".
            get { return string.Format("Resolution: {0} x {1}, DPI: {2}", Screen.width, Screen.height, Screen.dpi); }
        }
    }
}
