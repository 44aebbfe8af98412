// Stand-in for UnityEngine.SocialPlatforms (Unity engine): the social platform interfaces and Local,
// the platform that answers on this machine. Its user signs in locally (always successfully); the
// scores reported are kept, and the leaderboard "UI" prints them to the log.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SocialPlatforms
{
    public enum UserState
    {
        Online = 0,
        OnlineAndAway = 1,
        OnlineAndBusy = 2,
        Offline = 3,
        Playing = 4
    }

    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        UserState state { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    public class LocalUser : ILocalUser
    {
        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            if (callback != null)
                callback(true);
        }

        public bool authenticated { get; private set; }

        public string userName
        {
            get { return Environment.UserName; }
        }

        public string id
        {
            get { return "local"; }
        }

        public UserState state
        {
            get { return authenticated ? UserState.Online : UserState.Offline; }
        }
    }

    public class Local : ISocialPlatform
    {
        private readonly LocalUser m_LocalUser = new LocalUser();
        private readonly List<KeyValuePair<string, long>> m_Scores = new List<KeyValuePair<string, long>>();

        public ILocalUser localUser
        {
            get { return m_LocalUser; }
        }

        // The scores reported, as (leaderboard id, score), oldest first.
        public IList<KeyValuePair<string, long>> reportedScores
        {
            get { return m_Scores.AsReadOnly(); }
        }

        // Only a signed-in user's score is taken.
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (m_LocalUser.authenticated)
                m_Scores.Add(new KeyValuePair<string, long>(board, score));
            if (callback != null)
                callback(m_LocalUser.authenticated);
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("Achievements: none kept");
        }

        // Prints each leaderboard's best score.
        public void ShowLeaderboardUI()
        {
            Debug.Log("Leaderboards:" + string.Concat(m_Scores.GroupBy(s => s.Key).Select(g => " " + g.Key + "=" + g.Max(s => s.Value))));
        }
    }
}
