/*
 * Stores objects as encrypted JSON files under Application.persistentDataPath and reads them back;
 * dataPath is appended by plain concatenation, so any separator must be part of it. SaveData
 * serializes with JsonUtility, encrypts in File mode and writes the bytes, and LoadData reverses
 * those steps.
 */
using System.Text;
using System.IO;

using UnityEngine;

namespace AS {
    public class OffLineDataUtility {

        public OffLineDataUtility() {

        }

        public static T LoadData<T>(string dataPath) where T : class {
            //LoadData 데이터 읽어오기
            string path = Application.persistentDataPath + dataPath;
            FileInfo info = new FileInfo(path);
            if (info.Exists) {
                byte[] encryptData = File.ReadAllBytes(path);
                byte[] decryptData = EncryptionUtility.DecryptData(encryptData, EncryptType.File);

                try {
                    // A file that fails to decrypt or to parse is deleted and null is returned, so
                    // a damaged save is dropped rather than read again next time.
                    if (decryptData != null)
                        return JsonUtility.FromJson<T>(Encoding.UTF8.GetString(decryptData));
                    else
                        CommonUtility.DeleteFile(path);
                }
                catch {
                    CommonUtility.DeleteFile(path);
                }               
            }         

            return null;
        }

        public static void SaveData<T>(string dataPath, T obj) {
            string path = Application.persistentDataPath + dataPath;

            string json = JsonUtility.ToJson(obj, true);
            byte[] encryptData =  EncryptionUtility.EncryptData(Encoding.UTF8.GetBytes(json), EncryptType.File);

            // When encryption returns null, nothing is written and any earlier file stays as it
            // was.
            if(encryptData != null)
                File.WriteAllBytes(path, encryptData);
        }
    }

    
}
