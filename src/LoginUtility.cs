/*
 * Signs the user in through Google Play Games. The static constructor builds a default
 * configuration and activates the platform as Social's active platform before any member runs.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

using UnityEngine;
using UnityEngine.SocialPlatforms;

using System;

public class LoginUtility {
    static LoginUtility() {
        var config = new PlayGamesClientConfiguration.Builder().Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
    }

    public static bool IsLogin {
        get {
            return Social.localUser.authenticated;
        }
    }

    public static void Login(Action<bool, string, string> callbackData) {        
        Social.localUser.Authenticate((result, errorMsg) => {
            // The first argument is true on failure. Success passes false and the user's id;
            // failure passes the device's unique identifier and the error message.
            if (result)
                callbackData(false, Social.localUser.id, string.Empty);
            else
                callbackData(true, SystemInfo.deviceUniqueIdentifier, errorMsg);
        });
    }

    public static void Logout() {
        // Sign-out is skipped when no user is authenticated.
        if (Social.localUser.authenticated)
            PlayGamesPlatform.Instance.SignOut();
    }
}
