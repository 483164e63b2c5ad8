/*
 * Wraps Firebase Analytics logging behind a lazily created single instance whose IsUseFirebase
 * flag gates every LogEvent call. Callers either pass a FirebaseEvent value, which the static
 * table translates to an event name, or pass names and parameters straight to the instance
 * overloads. The flag starts false, so nothing reaches Firebase until some code sets it true on
 * Instance.
 */
using System.Collections.Generic;
using Firebase.Analytics;

/// <summary>
/// Maps FirebaseEvent values to analytics event names; every call is ignored unless IsUseFirebase
/// has been set true.
/// </summary>
public class FirebaseLogEvnet
{
    /// <summary>
    /// Keys are the enum values cast to int, and names are sent exactly as written here, including
    /// mixed case such as main_Rewards_advertising_button_touch. An enum value missing from this
    /// table is dropped by FirebaseEventLog without logging.
    /// </summary>
    public static Dictionary<int, string> EventLogDictionary = new Dictionary<int, string>() {
        {(int)FirebaseEvent.BundleDownloadStart         , "bundle_download_start" },
        {(int)FirebaseEvent.BundleDownloadDone          , "bundle_download_done" },
        {(int)FirebaseEvent.MainScreenVisit             , "main_screen_visit" },
        {(int)FirebaseEvent.ShopButtonTouch             , "shop_button_touch" },
        {(int)FirebaseEvent.MainSettingButtonTouch      , "main_setting_button_touch" },        
        {(int)FirebaseEvent.MainSettingExitOButtonTouch , "main_setting_exit_O_button_touch" },
        {(int)FirebaseEvent.MainSettingExitXButtonTouch , "main_setting_exit_X_button_touch" },
        {(int)FirebaseEvent.MainSettingRestoreButtonTouch, "main_setting_restore_button_touch" },
        {(int)FirebaseEvent.MainResetOButtonTouch       , "main_reset_O_button_touch" },
        {(int)FirebaseEvent.MainResetXButtonTouch       , "main_reset_X_button_touch" },
        {(int)FirebaseEvent.PictureCaptureButtonTouch   , "picture_capture_button_touch" },
        {(int)FirebaseEvent.PictureCaptureOButtonTouch  , "picture_capture_O_button_touch" },
        {(int)FirebaseEvent.PictureShareButtonTouch     , "picture_share_button_touch" },
        {(int)FirebaseEvent.PictureTwitterButtonTouch   , "picture_twitter_button_touch" },
        {(int)FirebaseEvent.PictureInstagramButtonTouch , "picture_instagram_button_touch" },
        {(int)FirebaseEvent.MainCharacterButtonTouch    , "main_character_button_touch" },
        {(int)FirebaseEvent.MainBackgroundButtonTouch   , "main_background_button_touch" },
        {(int)FirebaseEvent.Main2dDecorationButtonTouch , "main_2D_decoration_button_touch" },
        {(int)FirebaseEvent.Main3dDecorationButtonTouch , "main_3D_decoration_button_touch" },
        {(int)FirebaseEvent.MainSpeechBubbleButtonTouch , "main_speech_bubble_button_touch" },
        {(int)FirebaseEvent.MainCharacterPlusButtonTouch, "main_character_plus_button_touch" },
        {(int)FirebaseEvent.MainCharacterDeleteOButtonTouch, "main_character_delete_O_button_touch" },
        {(int)FirebaseEvent.MainCharacterDeleteXButtonTouch, "main_character_delete_X_button_touch" },
        {(int)FirebaseEvent.MainCharacterModifyButtonTouch, "main_character_modify_button_touch" },
        {(int)FirebaseEvent.MainRewardsAdvertisingButtonTouch, "main_Rewards_advertising_button_touch" },
        {(int)FirebaseEvent.MainRewardsGet              , "main_rewards_get" },
        {(int)FirebaseEvent.MainReviewSuccessButtonTouch, "main_review_success_button_touch" },
        {(int)FirebaseEvent.MainReviewCancelButtonTouch , "main_review_cancel_button_touch" },
        {(int)FirebaseEvent.ManCharacterSaveOButtonTouch, "man_character_save_O_button_touch" },
        {(int)FirebaseEvent.ManCharacterSaveXButtonTouch, "man_character_save_X_button_touch" },
        {(int)FirebaseEvent.GirlCharacterSaveOButtonTouch, "girl_character_save_O_button_touch" },
        {(int)FirebaseEvent.GirlCharacterSaveXButtonTouch, "girl_character_save_X_button_touch" },
        {(int)FirebaseEvent.CharacterRewardsAdsButtonTouch, "character_Rewards_ADS_button_touch" },
        {(int)FirebaseEvent.CharacterRewardsGet         , "character_Rewards_get" },
        {(int)FirebaseEvent.MainPresetRewardsGet        , "main_preset_rewards_get" },
        {(int)FirebaseEvent.MainPresetOButtonTouch      , "main_preset_O_button_touch" },
        {(int)FirebaseEvent.MainPresetXButtonTouch      , "main_preset_X_button_touch" },
};

    public static FirebaseLogEvnet Instance
    {
        get
        {
            // The instance is created on first access and reused afterwards; the assignment
            // expression stores and returns the new instance in one step.
            if (_Instance == null)
                return _Instance = new FirebaseLogEvnet();

            return _Instance;
        }
    }

    /// <summary>
    /// The flag belongs to the instance, so it must be set through Instance for the static
    /// FirebaseEventLog path to log anything.
    /// </summary>
    bool _isUseFirebase = false;
    public bool IsUseFirebase { get { return _isUseFirebase; } set { _isUseFirebase = value; } }

    static string GetFirebaseEventKey(FirebaseEvent firebaseEvent)
    {
        int firebaseEventKey = (int)firebaseEvent;
        // Unknown values give an empty string, which FirebaseEventLog treats as "log nothing".
        if (EventLogDictionary.ContainsKey(firebaseEventKey))
        {
            return EventLogDictionary[firebaseEventKey];
        }
        return string.Empty;
    }
    /// <summary>
    /// Goes through the instance so the IsUseFirebase switch applies to table-driven events as
    /// well.
    /// </summary>
    public static void FirebaseEventLog(FirebaseEvent firebaseEvent)
    {
        string eventTitle = GetFirebaseEventKey(firebaseEvent);
        // Skipping an empty title avoids sending an event with no name.
        if (!string.IsNullOrEmpty(eventTitle))
        {
            Instance.FirebaseLogEvent(eventTitle);
        }
    }

    /// <summary>
    /// Each overload checks the flag itself, so turning it off stops every form of logging at once.
    /// </summary>
    public void FirebaseLogEvent(string pEventLog)
    {
        if (IsUseFirebase)
        {
            FirebaseAnalytics.LogEvent (pEventLog);
        }
    }

    /// <summary>
    /// The int and string overloads each attach one named parameter, and C# picks between them by
    /// the type of the value passed.
    /// </summary>
    public void FirebaseLogEvent(string pName, string pParameterName, int pParameterValue)
    {
        if (IsUseFirebase)
        {
            FirebaseAnalytics.LogEvent(pName, pParameterName, pParameterValue);
        }
    }

    public void FirebaseLogEvent(string pName, string pParameterName, string pParameterValue)
    {
        if (IsUseFirebase)
        {
            FirebaseAnalytics.LogEvent(pName, pParameterName, pParameterValue);
        }
    }

    /// <summary>
    /// A call with only an event name binds to the single-string overload instead, because C#
    /// prefers the non-expanded form. This overload is reached only with at least one Parameter or
    /// an explicit array.
    /// </summary>
    public void FirebaseLogEvent(string pEventLog, params Parameter[] parameters)
    {
        if (IsUseFirebase)
        {
            FirebaseAnalytics.LogEvent(pEventLog, parameters);
        }
    }

    /// <summary>
    /// Backing field for Instance; it stays null until the first access.
    /// </summary>
    private static FirebaseLogEvnet _Instance = null;
}
