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
    public class PlayGamesPlatform : NoAccountPlatform
    {
        private static PlayGamesPlatform _instance;

        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance => _instance ??= new PlayGamesPlatform();

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) => _instance ??= new PlayGamesPlatform();

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public bool IsAuthenticated() => authenticated;
        public void SignOut() => Debug.Log("Play Games: signed out");
        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback) => callback?.Invoke(false);
    }
}
