/*
 * Static wrapper over Unity PlayerPrefs that gives each stored setting a typed property with its
 * own key and default value. Setters are not guaranteed to reach disk until PlayerPrefs.Save runs,
 * which Sync calls; GameManager calls it right after updating LastVersion.
 */
using UnityEngine;

namespace QuavaRa
{
    public class GameSettings
    {
        const string LAST_VERSION_KEY = "lastVersion";
        const string MUSIC_VOLUME_KEY = "musicVolume";
        const string SOUND_VOLUME_KEY = "soundVolume";
        const string IS_RECORDING_KEY = "isRecording";
        const string IS_FIRST_LAUNCH = "isFirstLaunch";
        const string REWARDED_VIDEO_COOLDOWN = "rewardedVideoCooldown";
        const string LAST_TIMESTAMP = "lastTimestamp";
        const string TUTORIAL_PHASE = "tutorialPhase";

        public static string LastVersion
        {
            get { return PlayerPrefs.GetString(LAST_VERSION_KEY, string.Empty); }
            set { PlayerPrefs.SetString(LAST_VERSION_KEY, value); }
        }

        /// <summary>
        /// Music and sound volumes default to 0.5 when nothing has been stored.
        /// </summary>
        public static float MusicVolume
        {
            get { return PlayerPrefs.GetFloat(MUSIC_VOLUME_KEY, 0.5f); }
            set { PlayerPrefs.SetFloat(MUSIC_VOLUME_KEY, value); }
        }

        public static float SoundVolume
        {
            get { return PlayerPrefs.GetFloat(SOUND_VOLUME_KEY, 0.5f); }
            set { PlayerPrefs.SetFloat(SOUND_VOLUME_KEY, value); }
        }

        /// <summary>
        /// Bools are stored as ints, 1 for true and 0 for false.
        /// </summary>
        public static bool IsRecording
        {
            get { return PlayerPrefs.GetInt(IS_RECORDING_KEY, 0) == 1; }
            set { PlayerPrefs.SetInt(IS_RECORDING_KEY, value ? 1 : 0); }
        }

        public static bool IsFirstLaunch
        {
            // Defaults to 1, so a fresh install reads as a first launch until false is stored.
            get { return PlayerPrefs.GetInt(IS_FIRST_LAUNCH, 1) == 1; }
            set { PlayerPrefs.SetInt(IS_FIRST_LAUNCH, value ? 1 : 0); }
        }

        public static int RewardedVideoCooldown
        {
            get { return PlayerPrefs.GetInt(REWARDED_VIDEO_COOLDOWN, 0); }
            set { PlayerPrefs.SetInt(REWARDED_VIDEO_COOLDOWN, value); }
        }

        /// <summary>
        /// No default is given, so an unset key reads as the empty string.
        /// </summary>
        public static string LastTimestamp
        {
            get { return PlayerPrefs.GetString(LAST_TIMESTAMP); }
            set { PlayerPrefs.SetString(LAST_TIMESTAMP, value); }
        }

        public static int TutorialPhase
        {
            get { return PlayerPrefs.GetInt(TUTORIAL_PHASE, 0); }
            set { PlayerPrefs.SetInt(TUTORIAL_PHASE, value); }
        }

        public static void Sync()
        {
            PlayerPrefs.Save();
        }
    }
}
