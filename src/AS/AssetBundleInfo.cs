/*
 * Keeps two per-bundle records under Application.persistentDataPath: hash strings keyed by bundle
 * name, stored as plain UTF-8 JSON, and file sizes keyed by bundle path, stored as encrypted JSON.
 * The constructor loads both files into BundleHash and BundleFileInfo, and those loaded containers
 * replace the empty ones only when a file exists. Hash updates are written to disk at once. Size
 * updates stay in memory until SaveBundleFileInfo is called. Sizes can be checked against a path
 * and size pair, or summed over a list of names.
 */
using System.IO;
using System.Text;
using UnityEngine;
using System.Collections.Generic;


namespace AS
{
	/// <summary>
	/// Serialized by JsonUtility as the size file's root object, with one Filesizeinfo entry per
	/// bundle path.
	/// </summary>
	[System.Serializable]
	public class BundleFileInfo
	{
		public List<Filesizeinfo> _bundleFileinfoList = new List<Filesizeinfo>();

		public bool FileValidCheck(string path, long size)
		{
			// True only when a single entry matches both the path (ordinal, case-sensitive) and
			// the exact size; an empty list gives false.
			Filesizeinfo fileInfo = _bundleFileinfoList.Find(value => value._bundlePath == path && value._bundleSize == size); 
			if(fileInfo != null)
			{
				return true;
			}

			return false;
		}
	}

	[System.Serializable]
	public class Filesizeinfo
	{
		public string _bundlePath;
		public long _bundleSize;
	};

	[System.Serializable]
	public class BundleHash
	{
		public List<HashInfo> _bundleHashInfo = new List<HashInfo>();
	}

	[System.Serializable]
	public class HashInfo
	{
		public string _bundleName;
		public string _bundleHash;
	}

	public class AssetBundleInfo
	{
		/// <summary>
		/// Both names start with "/" because they are appended directly to persistentDataPath.
		/// </summary>
		public static readonly string _filePath = "/bundleInfo.data";
		public static readonly string _fileSizePath = "/bundlefileInfo.data";
		
		private string					_fullPath;
		public BundleHash _bundleHash;
		public BundleFileInfo _bundleFileinfo;

		/// <summary>
		/// Default Hash128 that GetBundleHash returns for names with no stored entry.
		/// </summary>
		private Hash128 _returnHash = new Hash128();
		
		public AssetBundleInfo()
		{
			_bundleHash = new BundleHash();
			_bundleFileinfo = new BundleFileInfo();
			// Only the hash file's path is cached; the size file's path is rebuilt from
			// persistentDataPath on each use.
			_fullPath = Application.persistentDataPath + _filePath;
			InitializeBundleInfo();
		}
	
		private void InitializeBundleInfo()
		{
			ReadBundleInfo();
			ReadBundleSizeFile();
		}

		private void ReadBundleInfo()
		{
			FileInfo fileInfo = new FileInfo(_fullPath);
			if(fileInfo.Exists == true)
			{
				byte[] bytes = File.ReadAllBytes(_fullPath);
				if(bytes != null)
				{
					// The parsed JSON replaces the whole container, not just individual entries.
					_bundleHash = JsonUtility.FromJson<BundleHash>(Encoding.UTF8.GetString(bytes));
				}
				else
				{
					CommonUtility.DeleteFile(_fullPath);
				}
			}
		}

		public void ReadBundleSizeFile()
		{
    		// 번들 사이즈 파일
			FileInfo bundleSizeFileInfo = new FileInfo(Application.persistentDataPath + _fileSizePath);
			if(bundleSizeFileInfo.Exists == true)
			{
				// Encrypted as SaveBundleFileInfo writes it; null when it does not decrypt.
				byte[] bytes = EncryptionUtility.DecryptData(File.ReadAllBytes(Application.persistentDataPath + _fileSizePath), EncryptType.File);
				if(bytes != null)
				{
					_bundleFileinfo = JsonUtility.FromJson<BundleFileInfo>(Encoding.UTF8.GetString(bytes));
				}
				else
				{
					// A size file that does not decrypt is deleted, and the empty container from
					// the constructor stays in place.
					CommonUtility.DeleteFile(Application.persistentDataPath + _fileSizePath);
				}
			}
		}

		public void SaveBundleHashInfo()
		{
			// Nothing is written while the list is empty, so an existing file on disk is left
			// untouched.
			if(_bundleHash != null && _bundleHash._bundleHashInfo.Count > 0)
			{
				// Pretty-printed and unencrypted, unlike the size file.
				string data = JsonUtility.ToJson(_bundleHash, true);
				byte[] byteData = Encoding.UTF8.GetBytes(data);
				if(byteData != null)
				{
					File.WriteAllBytes(_fullPath, byteData);
				}
			}
		}

		public void SetBundleInfo(string path, Hash128 hash)
		{
			// Upserts by exact name. The hash is kept as its ToString text, which GetBundleHash
			// turns back with Hash128.Parse.
			HashInfo hashInfo = _bundleHash._bundleHashInfo.Find(value => value._bundleName == path);
			if(hashInfo != null)
			{
				hashInfo._bundleHash = hash.ToString();
			}
			else
			{
				_bundleHash._bundleHashInfo.Add(new HashInfo { _bundleName = path, _bundleHash = hash.ToString() });
			}
			
			// Because the list is non-empty after the upsert, each call rewrites the whole hash
			// file.
			SaveBundleHashInfo();
		}

		public Hash128 GetBundleHash(string path)
		{
			HashInfo hashInfo = _bundleHash._bundleHashInfo.Find(value => value._bundleName == path);

			if(hashInfo != null)
			{
				return Hash128.Parse(hashInfo._bundleHash);
			}

			return _returnHash;
		}

		/// <summary>
		/// Upserts in memory only; SaveBundleFileInfo must run afterwards for the change to reach
		/// disk.
		/// </summary>
		public void SetBundleFileInfo(string path, long fileSize)
		{
			Filesizeinfo fileInfo = _bundleFileinfo._bundleFileinfoList.Find(value => value._bundlePath == path);
			if(fileInfo != null)
			{
				fileInfo._bundleSize = fileSize;
			}
			else
			{
				_bundleFileinfo._bundleFileinfoList.Add(new Filesizeinfo { _bundlePath = path, _bundleSize = fileSize});
			}
		}

		public long GetBundleFileSize(string bundleName)
		{
			// The argument is lowercased but stored paths are compared as they are, so only
			// entries saved in lowercase can match. A miss returns 0, the same value as a recorded
			// zero size.
			Filesizeinfo filesizeInfo = _bundleFileinfo._bundleFileinfoList.Find(value => value._bundlePath == bundleName.ToLower());
			if(filesizeInfo != null)
			{
				return filesizeInfo._bundleSize;
			}
			
			return 0;
		}

		public long GetBundleFileSize(List<string> bundleNameList)
		{
			// Unknown names add 0. For example, with "a" at 10 and "B" missing, ["A","B"] sums to
			// 10.
			long size = 0;

			for (int index = 0; index < bundleNameList.Count; ++index)
			{
				size += GetBundleFileSize(bundleNameList[index].ToLower());
			}

			return size;
		}

		public void SaveBundleFileInfo()
		{
			string data = JsonUtility.ToJson(_bundleFileinfo, true);
			// Encrypted with EncryptType.File, the same type ReadBundleSizeFile decrypts with; if
			// encryption returns null, nothing is written.
			byte[] byteData = EncryptionUtility.EncryptData(Encoding.UTF8.GetBytes(data), EncryptType.File);
			if(byteData != null)
			{ 
				File.WriteAllBytes(Application.persistentDataPath + _fileSizePath, byteData);
			}
		}
	}
}
