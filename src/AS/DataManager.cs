/*
 * Lazily created singleton whose user data lives in a static field, so UserInfo exists before
 * Instance is first read and Clear resets that one shared object.
 */
using UnityEngine;

namespace AS
{
    public class DataManager
    {
        private static DataManager _instance = null;
        public static DataManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DataManager();
                }
                return _instance;
            }
        }

        public static UserInfoData UserInfo = new UserInfoData();

        public void Init()
        {

        }

        public void Clear()
        {
            UserInfo.Clear();
        }
    }
}
