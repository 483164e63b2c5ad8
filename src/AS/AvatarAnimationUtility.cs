/*
 * Resolves avatar animation records from the CSV tables held by CSVDataManager and turns them into
 * filtered lists, resource paths and loaded assets. Every per-index method first calls
 * GetAvatarAnimationInfo, which reads the primary AVATAR_ANIMATION_INFO table and falls back to
 * DEFAULT_AVATAR_ANIMATION_INFO for that index. Records flagged IsDefaultResource are loaded
 * through the single-argument ResourceLoad.Load by a path without extension. Other records are
 * loaded from a bundle named by their folder path, plus a file path with an extension. The
 * thumbnail route checks ResourceLoad.IsCached first and returns a shared placeholder sprite when
 * that bundle is not present.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace AS
{
    public class AvatarAnimationUtility
    {
        public const string AvatarAnimationFolder = "AvatarAnimation";
        public const string AvatarAnimationThumbnailFolder = "Textures/AvatarAnimationThumbnail";
        private const string DefaultThumbnailResourcePath = "Textures/DefaultThumbnail/question mark_01";
        /// <summary>
        /// Placeholder returned by GetAnimationThumbnail for bundle thumbnails that are not cached
        /// yet; it is loaded once in the static constructor, so it is null if nothing exists at
        /// that resource path.
        /// </summary>
        private static Sprite _defaultThumbnail;

        /// <summary>
        /// Runs once before any static member is first used, so the placeholder is ready before
        /// GetAnimationThumbnail can return it.
        /// </summary>
        static AvatarAnimationUtility()
        {
            _defaultThumbnail = Resources.Load<Sprite>(DefaultThumbnailResourcePath);
        }

        /// <summary>
        /// Avatar AnimationData 얻어온다.
        /// </summary>
        /// <param name="animationIndex">얻어올 AnimationIndex</param>
        public static AvatarAnimationCSVData GetAvatarAnimationInfo(int animationIndex)
        {
            // The lookup is per index: an index missing from the primary table, or a null primary
            // table, still resolves from the default table; null comes back only when neither
            // table holds the index.
            if (CSVDataManager.AVATAR_ANIMATION_INFO != null &&
                CSVDataManager.AVATAR_ANIMATION_INFO.ContainsKey(animationIndex))
            {
                return CSVDataManager.AVATAR_ANIMATION_INFO[animationIndex];
            }
            else if (CSVDataManager.DEFAULT_AVATAR_ANIMATION_INFO != null &&
                CSVDataManager.DEFAULT_AVATAR_ANIMATION_INFO.ContainsKey(animationIndex))
            {
                return CSVDataManager.DEFAULT_AVATAR_ANIMATION_INFO[animationIndex];
            }

            return null;
        }

        /// <summary>
        /// 구매타입와 성별에 해당하는 Avatar애니메이션 DataList를 얻어온다.
        /// </summary>
        /// <param name="purchaseType">구매타입</param>
        /// <param name="gender">성별</param>
        /// <param name="isDefaultSorting">기본 정렬 기준에 의해 Sorting을 할지 여부</param>
        public static List<AvatarAnimationCSVData> GetAvatarAnimationInfoList(PurchaseType purchaseType,
                                                                               Gender gender,
                                                                               bool isDefaultSorting = true)
        {
            List<AvatarAnimationCSVData> resultList = new List<AvatarAnimationCSVData>();

            // Unlike GetAvatarAnimationInfo, the fallback here is all-or-nothing: the default
            // table is read only when the primary table is null or empty, so once the primary
            // table has any entry, records found only in the default table are not listed.
            if (CSVDataManager.AVATAR_ANIMATION_INFO != null &&
                CSVDataManager.AVATAR_ANIMATION_INFO.Count > 0)
            {
                var enumerator = CSVDataManager.AVATAR_ANIMATION_INFO.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var avatarAnimationData = enumerator.Current.Value;

                    // Records with IsView false are dropped before the purchase type and gender
                    // match, so they never appear in either the sorted or the unsorted result.
                    if (avatarAnimationData.IsView == false)
                        continue;

                    if (avatarAnimationData.PurchaseType == purchaseType &&
                       avatarAnimationData.Gender == gender)
                    {
                        resultList.Add(avatarAnimationData);
                    }
                }
            }
            else if (CSVDataManager.DEFAULT_AVATAR_ANIMATION_INFO != null)
            {
                var enumerator = CSVDataManager.DEFAULT_AVATAR_ANIMATION_INFO.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var avatarAnimationData = enumerator.Current.Value;

                    if (avatarAnimationData.IsView == false)
                        continue;

                    if (avatarAnimationData.PurchaseType == purchaseType &&
                        avatarAnimationData.Gender == gender)
                    {
                        resultList.Add(avatarAnimationData);
                    }
                }
            }

            // The four filters cover every combination of IsNew and IsDefaultResource, so sortList
            // holds exactly the records of resultList, grouped, with each group ordered by Index
            // descending. Example: Index 1 new resource, 2 new bundle, 3 old resource, 4 new
            // resource gives 4, 1, 2, 3.
            if (isDefaultSorting)
            {
                // AvatarAnimation 순서 정리(new-내장리소스, new-인터넷리소스, 내장리소스, 인터넷리소스)
                List<AvatarAnimationCSVData> sortList = new List<AvatarAnimationCSVData>();

                // new - 내장 리소스
                var orderbyNewDefaultResourceInfoList = resultList.Where(data => data.IsNew && data.IsDefaultResource)
                                                                 .OrderByDescending(data => data.Index);

                sortList.AddRange(orderbyNewDefaultResourceInfoList);

                // new - 인터넷리소스
                var OrderByNewInternetResourceInfoList = resultList.Where(data => data.IsNew && !data.IsDefaultResource)
                                                                   .OrderByDescending(data => data.Index);

                sortList.AddRange(OrderByNewInternetResourceInfoList);

                // 내장리소스
                var orderbyDefaultResourceInfoList = resultList.Where(data => !data.IsNew && data.IsDefaultResource)
                                                              .OrderByDescending(data => data.Index);

                sortList.AddRange(orderbyDefaultResourceInfoList);

                // 인터넷리소스
                var OrderByInternetResourceInfoList = resultList.Where(data => !data.IsNew && !data.IsDefaultResource)
                                                                .OrderByDescending(data => data.Index);

                sortList.AddRange(OrderByInternetResourceInfoList);

                return sortList;
            }

            // Without sorting, the order is whatever the dictionary enumeration yields, and
            // Dictionary does not promise insertion order.
            return resultList;
        }

        /// <summary>
        /// 애니메이션 썸네일 이미지를 얻어온다.
        /// </summary>
        /// <param name="animationIndex">애니메이션 인덱스</param>
        public static Sprite GetAnimationThumbnail(int animationIndex)
        {
            var data = GetAvatarAnimationInfo(animationIndex);
            if (data == null)
            {
                return null;
            }

            if (data.IsDefaultResource)
            {
                // ThumbnailFileFolder must be non-null because its Length is read; an empty folder
                // is skipped so no double slash appears. Example: folder "b" and name "a" give
                // "Textures/AvatarAnimationThumbnail/b/a", while folder "" gives
                // "Textures/AvatarAnimationThumbnail/a".
                string resourcesPath = AvatarAnimationThumbnailFolder
                                     + (data.ThumbnailFileFolder.Length > 0 ? "/" + data.ThumbnailFileFolder : string.Empty)
                                     + "/" + data.ThumbnailFileName;

                return ResourceLoad.Load<Sprite>(resourcesPath);
            }
            else
            {
                // The folder path alone names the bundle for IsCached and is also the first
                // argument to Load; IsValidThumbnailBundle builds the same string, so the two
                // checks agree.
                string folderPath = AvatarAnimationThumbnailFolder
                                  + (data.ThumbnailFileFolder.Length > 0 ? "/" + data.ThumbnailFileFolder : string.Empty);

                bool isCached = ResourceLoad.IsCached(folderPath);

                if(isCached == false)
                {
                    return _defaultThumbnail;
                }

                // Bundle entries are addressed with the ".png" extension, whereas the resource
                // branch above uses the bare file name.
                string resourcePath = folderPath + "/" + data.ThumbnailFileName + ".png";
                return ResourceLoad.Load<Sprite>(folderPath, resourcePath, unLoadBundle: false);
            }
        }

        /// <summary>
        /// 애니메이션 썸네일 번들이 다운로드 되었는지 여부
        /// </summary>
        /// <param name="animationIndex">애니메이션 인덱스</param>
        public static bool IsValidThumbnailBundle(int animationIndex)
        {
            var data = GetAvatarAnimationInfo(animationIndex);
            if (data == null)
            {
                return false;
            }

            // Resource-folder thumbnails return true without a cache check, so a true result means
            // GetAnimationThumbnail will not substitute the placeholder for this index.
            if (data.IsDefaultResource)
            {
                return true;
            }

            string folderPath = AvatarAnimationThumbnailFolder
                  + (data.ThumbnailFileFolder.Length > 0 ? "/" + data.ThumbnailFileFolder : string.Empty);

            return ResourceLoad.IsCached(folderPath);
        }

        /// <summary>
        /// 아바타 애니메이션 BundleName 얻어온다.
        /// </summary>
        /// <param name="animationIndex">얻어올 애니메이션 인덱스</param>
        public static string GetAvatarAnimationBundleName(int animationIndex)
        {
            var data = GetAvatarAnimationInfo(animationIndex);
            if (data == null)
            {
                return null;
            }

            // Produces the same string GetAvatarAnimation uses as the bundle folder path, for
            // example "AvatarAnimation/dance" for folder "dance" or just "AvatarAnimation" for an
            // empty folder; AnimationFileFolder must be non-null.
            return AvatarAnimationFolder
                + (data.AnimationFileFolder.Length > 0 ? "/" + data.AnimationFileFolder : string.Empty);
        }

        /// <summary>
        /// 아바타 애니메이션 Asset 이름 얻어온다.
        /// </summary>
        /// <param name="animationIndex">얻어올 애니메이션 인덱스</param>
        public static string GetAvatarAnimationName(int animationIndex)
        {
            var data = GetAvatarAnimationInfo(animationIndex);
            if (data == null)
            {
                return null;
            }

            // The name is returned without the ".anim" extension that GetAvatarAnimation appends
            // for bundle loads.
            return data.AnimationFileName;
        }

        /// <summary>
        /// 아바타 애니메이션 Clip을 얻어온다
        /// </summary>
        /// <param name="animationIndex">얻어올 애니메이션 인덱스</param>
        public static AnimationClip GetAvatarAnimation(int animationIndex)
        {
            var data = GetAvatarAnimationInfo(animationIndex);
            if (data == null)
            {
                return null;
            }

            if (data.IsDefaultResource)
            {
                string resourcesPath = AvatarAnimationFolder
                                     + (data.AnimationFileFolder.Length > 0 ? "/" + data.AnimationFileFolder : string.Empty)
                                     + "/" + data.AnimationFileName;

                return ResourceLoad.Load<AnimationClip>(resourcesPath);
            }
            else
            {
                // Unlike GetAnimationThumbnail, this branch does not check ResourceLoad.IsCached
                // first, so the result for an uncached bundle is whatever ResourceLoad.Load
                // returns.
                string folderPath = AvatarAnimationFolder
                                  + (data.AnimationFileFolder.Length > 0 ? "/" + data.AnimationFileFolder : string.Empty);

                string resourcePath = folderPath + "/" + data.AnimationFileName + ".anim";

                return ResourceLoad.Load<AnimationClip>(folderPath, resourcePath, unLoadBundle: false);
            }
        }
    }
}
