/*
 * Signs in through Google Play Games or as a guest and keeps the result in a static UserData.
 * Awake activates the Play Games platform and keeps the object across scenes. Start copies saved
 * PlayerPrefs values into OptionDataManager. Signin authenticates through Social.localUser, and
 * LoginCallback picks the id and guest flag. Every path ends in SetLoginData, which stores
 * UserData, syncs OptionDataManager and sets the static flag LoginComplete waits on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class UserData
{
    public bool isGuest;
    public string Id;
}

public class Login : MonoBehaviour
{   
    /// <summary>
    /// Static, so it survives scene loads and is shared by every Login instance.
    /// </summary>
    private static UserData _userData;

    public static UserData Userdata{
        get { return _userData; }
        set { _userData = value;  }
    }

    private void Awake()
    {
        DontDestroyOnLoad(this);
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        // After Activate, Social.localUser in Signin goes through Play Games.
        PlayGamesPlatform.Activate();
    }

    void Start()
    {
        if(PlayerPrefs.HasKey("FirstOpen"))
        {
            // Values are saved as strings. bool.Parse throws on anything other than a true/false
            // spelling.
            AS.OptionDataManager.Instance.FirstOpen = bool.Parse(PlayerPrefs.GetString("FirstOpen"));
        }

        if(PlayerPrefs.HasKey("LoginType"))
        {
            AS.OptionDataManager.Instance.IsGuest = bool.Parse(PlayerPrefs.GetString("LoginType"));
        }

        if (PlayerPrefs.HasKey("UserId"))
        {
            AS.OptionDataManager.Instance.UserId = PlayerPrefs.GetString("UserId");
        }
    }

    public void Signin()
    {
        Social.localUser.Authenticate(LoginCallback);
    }

    public void GuestMode()
    {
        // The device identifier becomes the guest id.
        SetLoginData(true, SystemInfo.deviceUniqueIdentifier);
    }

    void LoginCallback(bool pResult, string pErrMessage)
    {
        if (pResult == true)
        {
            // A signed-in user whose saved state is guest keeps the saved guest id.
            if (AS.OptionDataManager.Instance.IsGuest == false)
            {
                SetLoginData(false, Social.localUser.id);
            }
            else
            {
                SetLoginData(true, AS.OptionDataManager.Instance.UserId);
            }
        }
        else
        {
            // On a failed sign-in, the very first callback falls back to a new guest login. Later
            // failures reuse the saved guest flag and id.
            if(AS.OptionDataManager.Instance.FirstOpen == false)
            {
                GuestMode();
            }
            else
            {
                SetLoginData(AS.OptionDataManager.Instance.IsGuest, AS.OptionDataManager.Instance.UserId);
            }
        }

        // Set after every callback, so only the first failure can create a guest id.
        AS.OptionDataManager.Instance.FirstOpen = true;
    }

    void SetLoginData(bool pGuest, string pId)
    {
        _userData = new UserData() { Id = pId, isGuest = pGuest };

        // OptionDataManager is written only when a value changes.
        if (AS.OptionDataManager.Instance.IsGuest != pGuest)
        {
            AS.OptionDataManager.Instance.IsGuest = pGuest;
        }

        if (AS.OptionDataManager.Instance.UserId != pId)
        {
            AS.OptionDataManager.Instance.UserId = pId;
        }
        // Releases any coroutine waiting in LoginComplete.
        completeLogin = true;      
    }

  

    public static bool AuthState()
    {
        return Social.localUser.authenticated;
    }

    /// <summary>
    /// Static and never reset, so after one login LoginComplete returns at once for the rest of the
    /// session.
    /// </summary>
    static bool completeLogin=false;
    /// <summary>
    /// Polls once per frame until SetLoginData has run.
    /// </summary>
    public static IEnumerator LoginComplete()
    {
        while (!completeLogin)
        {
            yield return WaitSecond.EndOfFrame;
        }
        yield break;
    }

    public void Logout()
    {
        if (Social.localUser.authenticated)
        {
            // Signs out of Play Games only. _userData and completeLogin keep their values.
            PlayGamesPlatform.Instance.SignOut();
        }
    }
}
