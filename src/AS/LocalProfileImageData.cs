/*
 * Tracks downloaded profile images as a serializable list, one entry per profile type and user ID
 * pair, each with a download time. The time is kept as a file-time long for serialization. AddItem
 * updates or adds an entry, and RemoveItem drops one by user ID.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace AS
{
    [Serializable]
    public class LocalProfileImageData
    {
        [Serializable]
        public class UserInfo
        {
            public int profileType;
            public long userID;
            [SerializeField]
            long downloadTime;
            public DateTime DownloadTime
            {
                get
                {
                    // FromFileTime returns local time, while the setter uses ToFileTimeUtc, which
                    // converts only Local-kind values; a Utc or Unspecified value therefore reads
                    // back shifted to local time.
                    return DateTime.FromFileTime(downloadTime);
                }
                set
                {
					// A value before the file-time epoch, such as default(DateTime), throws
					// ArgumentOutOfRangeException.
					downloadTime = value.ToFileTimeUtc();
				}
			}
        }
        public List<UserInfo> imageList = new List<UserInfo>();

        public void AddItem(int profileType, long userID, DateTime downloadTime)
        {
            // Matches on both profile type and user ID, so one user can have one entry per profile
            // type.
            UserInfo userInfo = imageList.Find(x => x.profileType == profileType && x.userID == userID);
            if (userInfo != null)
            {
                userInfo.DownloadTime = downloadTime;
            }
            else
            {
                UserInfo newUserInfo = new UserInfo();
                newUserInfo.profileType = profileType;
                newUserInfo.userID = userID;
                newUserInfo.DownloadTime = downloadTime;
                imageList.Add(newUserInfo);
            }
        }

        public bool RemoveItem(long userID)
        {
            // Matches on user ID only and removes just the first entry found, whatever its profile
            // type; returns whether anything was removed.
            UserInfo userInfo = imageList.Find(x => x.userID == userID);
            if (userInfo != null)
            {
                imageList.Remove(userInfo);
                return true;
            }
            return false;
        }

        public void Clear()
        {        
            imageList.Clear();           
        }
    }
}
