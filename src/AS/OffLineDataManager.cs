/*
 * Keeps four locally stored records (user, character, decoration and purchase) in memory and moves
 * each between memory and its own .data file under a Data folder. Each record has its own load,
 * save and delete method, and LoadOffLineData and SaveAll run the four in the same fixed order.
 * Clear empties all four in memory and then saves them, so the files hold the cleared state rather
 * than being removed. The constructor, run on first Instance access, creates the folder under
 * Application.persistentDataPath when it is missing.
 */
using UnityEngine;
using System.IO;

namespace AS
{
    public class OffLineDataManager
    {
        private static OffLineDataManager _instance = null;

        /// <summary>
        /// These relative paths go as they are to OffLineDataUtility, while the Delete methods
        /// prepend Application.persistentDataPath themselves.
        /// </summary>
        private const string _offLineDataFolder = "/Data";

        private const string _userInfoDataPath = _offLineDataFolder + "/UserInfo.data";

        private const string _characterInfoDataPath = _offLineDataFolder + "/CharacterInfo.data";

        private const string _decorationInfoDataPath = _offLineDataFolder + "/DecorationInfo.data";

        private const string _purchaseInfoDataPath = _offLineDataFolder + "/PurchaseInfo.data";

        /// <summary>
        /// Each record starts as an empty object and is replaced by whatever its load returns, so a
        /// reference taken from a property before a load keeps pointing at the old object.
        /// </summary>
        private LocalUserInfoData _userInfoData = new LocalUserInfoData();

        private LocalCharacterInfoData _characterInfoData = new LocalCharacterInfoData();

        private LocalDecorationInfoData _decorationInfoData = new LocalDecorationInfoData();

        private LocalPurchaseInfoData _purchaseInfoData = new LocalPurchaseInfoData();


        public OffLineDataManager()
        {
            string path = Application.persistentDataPath + _offLineDataFolder;

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        public static OffLineDataManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new OffLineDataManager();
                }
                return _instance;
            }
        }

        public LocalUserInfoData UserInfo
        {
            get {
                return _userInfoData;
            }
        }

        public LocalCharacterInfoData CharacterInfo
        {
            get {
                return _characterInfoData;
            }
        }

        public LocalDecorationInfoData DecorationInfo
        {
            get {
                return _decorationInfoData;
            }
        }

        public LocalPurchaseInfoData PurchaseInfo
        {
            get {
                return _purchaseInfoData;
            }
        }

        public void LoadOffLineData()
        {
            LoadUserInfoData();
            LoadCharacterInfoData();
            LoadDecorationInfoData();
            LoadPurchaseInfoData();
        }

        public void Clear()
        {
            _userInfoData.Clear();
            _characterInfoData.Clear();
            _decorationInfoData.Clear();
            _purchaseInfoData.Clear();

            SaveAll();
        }

        public void SaveAll()
        {
            SaveUserInfoData();
            SaveCharacterInfoData();
            SaveDecorationInfoData();
            SavePurchaseInfoData();
        }

        public void SaveUserInfoData()
        {
            OffLineDataUtility.SaveData<LocalUserInfoData>(_userInfoDataPath, _userInfoData);
        }

        public void LoadUserInfoData()
        {
            // A null result from OffLineDataUtility falls back to a new empty record, so UserInfo
            // is never null after this method.
            _userInfoData = OffLineDataUtility.LoadData<LocalUserInfoData>(_userInfoDataPath);

            if(_userInfoData == null)
            {
                _userInfoData = new LocalUserInfoData();
            }
        }

        public void DeleteUserInfoData()
        {
            string path = Application.persistentDataPath + _userInfoDataPath;
            // Removes the file first, then empties the in-memory record without saving, so no file
            // exists until a later save writes it again.
            CommonUtility.DeleteFile(path);

            _userInfoData.Clear();
        }

        public void SaveCharacterInfoData()
        {
            OffLineDataUtility.SaveData<LocalCharacterInfoData>(_characterInfoDataPath, _characterInfoData);
        }

        public void LoadCharacterInfoData()
        {
            _characterInfoData = OffLineDataUtility.LoadData<LocalCharacterInfoData>(_characterInfoDataPath);

            if (_characterInfoData == null)
            {
                _characterInfoData = new LocalCharacterInfoData();
            }

            // Runs after the null fallback, so it always acts on a real record, whether loaded or
            // newly created.
            _characterInfoData.LoadCharacterThumbnailAll();
        }

        public void DeleteCharacterInfoData()
        {
            string path = Application.persistentDataPath + _characterInfoDataPath;
            CommonUtility.DeleteFile(path);

            _characterInfoData.Clear();
        }

        public void SaveDecorationInfoData()
        {
            OffLineDataUtility.SaveData<LocalDecorationInfoData>(_decorationInfoDataPath, _decorationInfoData);
        }

        public void LoadDecorationInfoData()
        {
            _decorationInfoData = OffLineDataUtility.LoadData<LocalDecorationInfoData>(_decorationInfoDataPath);

            if (_decorationInfoData == null)
            {
                _decorationInfoData = new LocalDecorationInfoData();
            }

            // Thumbnails load in the same step, so reloading decoration data also reloads them.
            _decorationInfoData.LoadDecorationThumbnailAll();
        }

        public void DeleteDecorationInfoData()
        {
            string path = Application.persistentDataPath + _decorationInfoDataPath;
            CommonUtility.DeleteFile(path);

            _decorationInfoData.Clear();
        }

        public void SavePurchaseInfoData()
        {
            OffLineDataUtility.SaveData<LocalPurchaseInfoData>(_purchaseInfoDataPath, _purchaseInfoData);
        }

        /// <summary>
        /// Like the user record, purchases load with no thumbnail step, unlike the character and
        /// decoration records.
        /// </summary>
        public void LoadPurchaseInfoData()
        {
            _purchaseInfoData = OffLineDataUtility.LoadData<LocalPurchaseInfoData>(_purchaseInfoDataPath);

            if(_purchaseInfoData == null)
            {
                _purchaseInfoData = new LocalPurchaseInfoData();
            }
        }

        public void DeletePurchaseInfoData()
        {
            string path = Application.persistentDataPath + _purchaseInfoDataPath;
            CommonUtility.DeleteFile(path);

            _purchaseInfoData.Clear();
        }
    }
}
