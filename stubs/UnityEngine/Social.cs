// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): no account is signed in unless a platform (the Play Games stand-in) is installed in Social.Active.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        void Authenticate(Action<bool, string> callback);
        bool authenticated { get; }
    }

    public interface IScore
    {
        long value { get; }
    }

    public interface IAchievement
    {
        string id { get; }
        bool completed { get; }
    }

    // What Social forwards to the active platform.
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void LoadScores(string leaderboardID, Action<IScore[]> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    // The default platform, and the Play Games stand-in's base: nobody signs in, nothing is stored.
    public class NoAccountPlatform : ISocialPlatform, ILocalUser
    {
        /// <summary>
        /// In this stub, signing in always fails, and reported scores and achievements are dropped.
        /// Unity's default local platform signs in a local user and keeps reports in memory.
        /// </summary>
        public ILocalUser localUser => this;
        public string id => "";
        public bool authenticated => false;
        public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
        public void Authenticate(Action<bool, string> callback) => callback?.Invoke(false, "no account");
        public void LoadScores(string leaderboardID, Action<IScore[]> callback) => callback?.Invoke(new IScore[0]);
        public void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(false);
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback?.Invoke(false);
        public void LoadAchievements(Action<IAchievement[]> callback) => callback?.Invoke(new IAchievement[0]);
        public void ShowAchievementsUI() => Debug.Log("Social: achievements UI (no account)");
        public void ShowLeaderboardUI() => Debug.Log("Social: leaderboard UI (no account)");
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        static ISocialPlatform _active;
        public static ISocialPlatform Active { get => _active ??= new NoAccountPlatform(); set => _active = value; }
        public static ILocalUser localUser => Active.localUser;
        public static void LoadScores(string leaderboardID, Action<IScore[]> callback) => Active.LoadScores(leaderboardID, callback);
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void LoadAchievements(Action<IAchievement[]> callback) => Active.LoadAchievements(callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }
}
