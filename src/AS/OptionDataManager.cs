/*
 * Holds user options in memory and mirrors each change into PlayerPrefs. Every setter writes its
 * key at once. FirstOpen, IsGuest and UserId also call SaveOptionData, which rewrites language,
 * volumes and DefaultCharacterCreate and flushes with PlayerPrefs.Save. The volume setters pass
 * the new value to SoundManager before storing it. LoadOptionData restores language, volumes and
 * DefaultCharacterCreate, while FirstOpen, IsGuest and UserId are written but not read back here.
 */
using UnityEngine;

namespace AS
{
    public class OptionDataManager
    {
        private static OptionDataManager _instance = null;

        private LanguageType _languageType;

        private float _bgmVolume;
        private float _sfxVolume;
        private float _masterVolume;

        private bool _firstOpen;

        private bool _isGuest;

        private string _userId;

        private bool _defaultCharacterCreate;

        public OptionDataManager()
        { 
        }

        public static OptionDataManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new OptionDataManager();
                }
                return _instance;
            }
        }

        public bool DefaultCharacterCreate
        {
            get { return _defaultCharacterCreate; }
            set 
            { 
                _defaultCharacterCreate = value; 
                // Stored as 1 or 0, and LoadOptionData treats only the value 1 as true.
                PlayerPrefs.SetInt("DefaultCharacterCreate", _defaultCharacterCreate ? 1 : 0);
            }
        }

        public LanguageType LanguageType
        {
            get { return _languageType; }
            set 
            { 
                _languageType = value; 
                PlayerPrefs.SetInt("LanguageType", (int)_languageType);
            }
        }

        public float BGMVolume
        {
            get { 
                return _bgmVolume;
            }
            set 
            { 
                // SoundManager is called before the field changes, combining the current master
                // volume with the new BGM value.
                SoundManager.Instance.ChangeBGMVolume(_masterVolume, value); 
                _bgmVolume = value;
                PlayerPrefs.SetFloat("BgmVolume", _bgmVolume);
            }
        }

        public float SFXVolume
        {
            get { 
                return _sfxVolume; 
            }
            set 
            { 
                SoundManager.Instance.ChangeSFXVolume(_masterVolume, value);
                _sfxVolume = value;

                PlayerPrefs.SetFloat("SfxVolume", _sfxVolume);
            }
        }

        public float MasterVolume
        {
            get {
                return _masterVolume;
            }
            set 
            { 
                // Passes the BGM and SFX values held at the time along with the new master value;
                // the field is updated only after the call.
                SoundManager.Instance.ChangeMasterVolume(BGMVolume, _sfxVolume, value); 
                _masterVolume = value;

                PlayerPrefs.SetFloat("MasterVolume", _masterVolume);
            }
        }

        public bool FirstOpen
        {
            get {
                return _firstOpen;
            }
            set 
            { 
                _firstOpen = value;
                // Stored as the bool's string form, "True" or "False", not as an int like
                // DefaultCharacterCreate.
                PlayerPrefs.SetString("FirstOpen", _firstOpen.ToString());
                SaveOptionData();
            }
        }

        public bool IsGuest
        {
            get {
                return _isGuest;
            }
            set 
            { 
                _isGuest = value;
                // The guest flag is stored under the key LoginType.
                PlayerPrefs.SetString("LoginType", _isGuest.ToString());
                SaveOptionData();
            }
        }

        public string UserId
        {
            get {
                return _userId;
            }
            set 
            { 
                _userId = value;
                PlayerPrefs.SetString("UserId", _userId);
                SaveOptionData();
            }
        }

        public void LoadOptionData()
        {
            if (PlayerPrefs.HasKey("LanguageType"))
            {
                // The stored int is cast directly to LanguageType and assigned without the setter,
                // so loading writes nothing back to PlayerPrefs.
                _languageType = (LanguageType)PlayerPrefs.GetInt("LanguageType");
            }
            else
            {
                _languageType = LanguageUtility.GetDefaultLanguage();
            }

            // The stored values (1 when absent) go through the setters, so SoundManager receives
            // them too. Master is set last, so the final SoundManager call carries the BGM and SFX
            // values. Example: stored 0.5, 0.8 and 0.3 end with ChangeMasterVolume(0.8, 0.3, 0.5).
            BGMVolume = PlayerPrefs.GetFloat("BgmVolume", 1f);
            SFXVolume = PlayerPrefs.GetFloat("SfxVolume", 1f);
            MasterVolume = PlayerPrefs.GetFloat("MasterVolume", 1f);

            // With no stored key the field keeps its current value, which is false on a new
            // instance.
            if(PlayerPrefs.HasKey("DefaultCharacterCreate"))
            {
                _defaultCharacterCreate = PlayerPrefs.GetInt("DefaultCharacterCreate") == 1;
            }
        }

        public void SaveOptionData()
        {
            PlayerPrefs.SetInt("LanguageType", (int)_languageType);

            PlayerPrefs.SetFloat("BgmVolume", _bgmVolume);
            PlayerPrefs.SetFloat("SfxVolume", _sfxVolume);
            PlayerPrefs.SetFloat("MasterVolume", _masterVolume);

            PlayerPrefs.SetInt("DefaultCharacterCreate", _defaultCharacterCreate ? 1 : 0);

            PlayerPrefs.Save();
        }

        /// <summary>
        /// Resets the fields directly rather than through the setters, so SoundManager is not told
        /// of the volume reset; SaveOptionData then writes the defaults, with each volume as 1.
        /// </summary>
        public void Clear()
        {
            _languageType = LanguageUtility.GetDefaultLanguage();

            _bgmVolume = 1;
            _sfxVolume = 1;
            _masterVolume = 1;

            _defaultCharacterCreate = false;

            SaveOptionData();
        }
    }
}
