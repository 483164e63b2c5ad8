/*
 * Wraps Play Games sign-in, achievements and leaderboards. Awake sets up and activates the
 * platform as Login does and keeps the object across scenes. Start signs in automatically only
 * when the active scene is named Intro. The two Show methods authenticate first when needed and
 * open their UI only on success. The static report methods do nothing unless the player is already
 * authenticated.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SigninSocial : MonoBehaviour
{
    private void Awake()
    {
        DontDestroyOnLoad(this);
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
    }

    public static bool temp = false;
    // Start is called before the first frame update
    void Start()
    {
        if(SceneManager.GetActiveScene().name == "Intro")
        {
            // Other scenes sign in only through an explicit Signin call.
            Signin();
        }
    }

    public void Signin()
    {
            PlayGamesPlatform.Instance.Authenticate((bool success) => {
                // The result is not used here; callers can check SignState.
                if (success) { }
            });
    }

    public static void SignOut()
    {
        PlayGamesPlatform.Instance.SignOut();
    }

    public static bool SignState()
    {
        if(PlayGamesPlatform.Instance.IsAuthenticated())
        {
            return true;
        }
        return false;
    }
    public void ShowAchievementUI()
    {
        if (!PlayGamesPlatform.Instance.IsAuthenticated())
        {
            PlayGamesPlatform.Instance.Authenticate((bool success) => {
                if (success)
                {
                    PlayGamesPlatform.Instance.ShowAchievementsUI();
                }
            });
            // Returns so the UI opens from the callback only, never twice.
            return;
        }

        PlayGamesPlatform.Instance.ShowAchievementsUI();
    }

    //(Unlock this minigame achievement)
    public static void UnlockAchievement(string id)
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            // Progress 100 unlocks a standard achievement. The null callback means the outcome is
            // not reported back.
            PlayGamesPlatform.Instance.ReportProgress(id, 100.0f, null);
        }
    }


    //(Unlock this minigame achievement)
    public static void UnlockIncrementAchievement(string id,int score)
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            // score is the number of steps added to the achievement, not a total.
            PlayGamesPlatform.Instance.IncrementAchievement(id, score, null);
        }
    }

    public void ShowLeaderboardUI()
    {
        if (!PlayGamesPlatform.Instance.IsAuthenticated())
        {
            PlayGamesPlatform.Instance.Authenticate((bool success) => {
                if (success)
                {
                    PlayGamesPlatform.Instance.ShowLeaderboardUI();
                }
            });
            return;
        }

        // Reached only when already authenticated.
        PlayGamesPlatform.Instance.ShowLeaderboardUI();
    }

    public static void UpdateLeaderBoard(int score)
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
        }
    }
}
