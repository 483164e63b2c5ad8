/*
 * Keeps a serializable list of per-index "new" flags for music groups, plus an id string.
 * GetMusicIsNew looks up a group index, and SetMusicIsNew updates or appends its entry. Entries
 * added only through SetMusicIsNew therefore stay at one per index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace AS
{
    [Serializable]
    public class LocalActiveMusicData
    {
        public string id = string.Empty;
        public List<MusicInfo> MusicList = new List<MusicInfo>();

        [Serializable]
        public class MusicInfo
        {
            public int Index = 0;
            public bool IsNew = false;
        }

        public bool GetMusicIsNew(int groupIndex)
        {
            // Scans in list order, skipping null entries, and returns the first matching entry's
            // flag.
            for (int i = 0; i < MusicList.Count; i++)
            {
                MusicInfo info = MusicList[i];
                if (info == null)
                {
                    continue;
                }
                if (info.Index == groupIndex)
                {
                    return info.IsNew;
                }
            }
            // An index with no entry counts as new, so a group never recorded reports true until
            // SetMusicIsNew stores false for it.
            return true;
        }
        /// <summary>
        /// Updates the first non-null entry with this index, or appends a new one; for example,
        /// setting index 3 to false on an empty list adds {Index 3, IsNew false}.
        /// </summary>
        public void SetMusicIsNew(int groupIndex, bool isNew)
        {
            bool IsExist = false;
            for (int i = 0; i < MusicList.Count; i++)
            {
                MusicInfo info = MusicList[i];
                if (info == null)
                {
                    continue;
                }
                if (info.Index == groupIndex)
                {
                    info.IsNew = isNew;
                    IsExist = true;
                    break;
                }
            }
            if (!IsExist)
            {
                MusicInfo info = new MusicInfo();
                info.Index = groupIndex;
                info.IsNew = isNew;
                MusicList.Add(info);
            }
        }
        /// <summary>
        /// Empties the list but leaves id as it is, so every group reads as new again afterwards.
        /// </summary>
        public void Clear()
        {
            MusicList.Clear();
        }
    }
}
