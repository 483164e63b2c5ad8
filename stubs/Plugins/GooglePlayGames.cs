// Stand-in for the Google Play Games plug-in: installs itself as the Social platform; no account is ever signed in.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    // The game imports this namespace but uses nothing from it.
    internal static class Unused { }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private sealed class LocalUser : ILocalUser
        {
            public string id => string.Empty;
            public bool authenticated => false;
            public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
            public void Authenticate(Action<bool, string> callback) => callback?.Invoke(false, "No Play Games account is signed in");
        }

        private static PlayGamesPlatform _instance;
        private readonly LocalUser _localUser = new LocalUser();

        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance => _instance ??= new PlayGamesPlatform();

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) => _instance ??= new PlayGamesPlatform();

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => _localUser;
        public void Authenticate(Action<bool> callback) => _localUser.Authenticate(callback);
        public bool IsAuthenticated() => _localUser.authenticated;
        public void SignOut() => Log("signed out");
        public void ShowAchievementsUI() => Log("achievements UI");
        public void ShowLeaderboardUI() => Log("leaderboard UI");
        public void LoadScores(string leaderboardId, Action<IScore[]> callback) => callback?.Invoke(new IScore[0]);
        public void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(false);
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback?.Invoke(false);
        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback) => callback?.Invoke(false);
        public void LoadAchievements(Action<IAchievement[]> callback) => callback?.Invoke(new IAchievement[0]);

        private static void Log(string text) => Debug.Log("Play Games: " + text);
    }
}
