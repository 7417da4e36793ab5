// Stand-in for Unity's Social API (UnityEngine.Social with its local user), which reaches the
// platform's achievements and leaderboards: no service is reached. Sign-in is refused unless a test
// grants it (Social.LoginGranted); achievements reported while signed in and the platform screens
// opened are recorded for a test to read. Answers come on the next player-loop frame, as the
// platform's do. PlayerLoop.Reset clears it all.
using System;
using System.Collections.Generic;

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
        private sealed class LocalUser : SocialPlatforms.ILocalUser
        {
            public bool authenticated { get; set; }

            public void Authenticate(Action<bool> callback)
            {
                AuthenticateCount++;
                bool granted = LoginGranted;
                s_Answers.Add(() =>
                {
                    authenticated = granted;
                    callback?.Invoke(granted);
                });
            }
        }

        private static readonly LocalUser s_User = new LocalUser();
        private static readonly List<Action> s_Answers = new List<Action>();

        static Social()
        {
            PlayerLoop.Updated += Deliver;
            PlayerLoop.Cleared += Clear;
        }

        // The host's part: whether the platform grants the next sign-in.
        public static bool LoginGranted { get; set; }

        // Recorded calls.
        public static int AuthenticateCount { get; private set; }
        public static readonly List<(string Id, double Progress)> ReportedProgress = new List<(string, double)>();
        public static int AchievementsUIShown { get; private set; }
        public static int LeaderboardUIShown { get; private set; }

        public static SocialPlatforms.ILocalUser localUser
        {
            get { return s_User; }
        }

        // Refused (false) while nobody is signed in.
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool accepted = s_User.authenticated;
            if (accepted)
            {
                ReportedProgress.Add((achievementID, progress));
            }
            s_Answers.Add(() => callback?.Invoke(accepted));
        }

        public static void ShowAchievementsUI()
        {
            AchievementsUIShown++;
        }

        public static void ShowLeaderboardUI()
        {
            LeaderboardUIShown++;
        }

        private static void Deliver()
        {
            Action[] answers = s_Answers.ToArray();
            s_Answers.Clear();
            foreach (Action answer in answers)
            {
                answer();
            }
        }

        private static void Clear()
        {
            s_Answers.Clear();
            s_User.authenticated = false;
            LoginGranted = false;
            AuthenticateCount = 0;
            ReportedProgress.Clear();
            AchievementsUIShown = 0;
            LeaderboardUIShown = 0;
        }
    }
}
