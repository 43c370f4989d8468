// Stand-in for Unity's Social API and the Google Play Games platform behind it (an outside
// sign-in service, not rebuilt): sign-in succeeds once the platform is activated; reported
// achievement progress and scores are kept and printed, and the achievements and leaderboard
// screens print what was reported.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = GooglePlayGames.PlayGamesPlatform.Activated;
                Engine.Log("Social sign-in " + (authenticated ? "succeeded" : "failed"));
                if (callback != null) callback(authenticated);
            }
        }

        static LocalUser user = new LocalUser();
        public static readonly Dictionary<string, double> Progress = new Dictionary<string, double>();
        public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

        public static ILocalUser localUser { get { return user; } }

        internal static void Reset()
        {
            user = new LocalUser();
            Progress.Clear();
            Scores.Clear();
            GooglePlayGames.PlayGamesPlatform.Activated = false;
        }

        /// <summary>
        /// Progress and scores are stored and answered with success even when no user is signed in,
        /// unlike Google Play Games, which needs a signed-in user.
        /// </summary>
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Progress[achievementID] = progress;
            Engine.Log(string.Format("Social achievement {0} {1:0.##}%", achievementID, progress));
            if (callback != null) callback(true);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Scores[board] = score;
            Engine.Log(string.Format("Social score {0} on {1}", score, board));
            if (callback != null) callback(true);
        }

        public static void ShowAchievementsUI()
        {
            Engine.Log("Social achievements: " + string.Join(", ", Progress.Select(p => string.Format("{0} {1:0.##}%", p.Key, p.Value))));
        }

        public static void ShowLeaderboardUI()
        {
            Engine.Log("Social leaderboards: " + string.Join(", ", Scores.Select(s => s.Key + " " + s.Value)));
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames
{
    public static class PlayGamesPlatform
    {
        internal static bool Activated;
        /// <summary>
        /// The configuration is ignored. Only Activate changes what sign-in answers.
        /// </summary>
        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration) { }
        public static void Activate() { Activated = true; }
    }
}
