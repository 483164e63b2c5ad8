/*
 * Fills a horizontal, recycled list of part-category buttons from the inspector array _listInfo
 * and ties the chosen category to the thumbnail list. LoadData rebuilds the rows, selects a
 * starting category and resets the scroll position. SelectIcon is also called by each cell's
 * click; it marks the selection and reloads ThumbnailScrollController with either motion or part
 * thumbnails for the current gender.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AS
{
    /// <summary>
    /// Inspector data for one category button: the part it filters, its two sprites, and whether it
    /// lists motions instead of parts.
    /// </summary>
    [Serializable]
    public class PartsIconIconInfo
    {
        public Parts PartsType;
        public Sprite EnableButtonSprite;
        public Sprite DisableButtonSprite;

        public bool IsMotion;
    }

    [RequireComponent(typeof(ScrollRect))]
    public class PartsTypeListScrollController : TableViewController<PartsIconIconInfo>
    {
        //==================================================================================================
        // Static Member Var
        //==================================================================================================
        //==================================================================================================
        // Inspector Var
        //==================================================================================================
        [Header("[Icon 정보]")]
        [SerializeField]
        private PartsIconIconInfo[] _listInfo;

        [Header("[Icon 가로 영역]")]
        [SerializeField]
        private float _baseWidth = 100.0f;

        //==================================================================================================
        // Member Var
        //==================================================================================================
        private static PartsTypeListScrollController _instance;

        //==================================================================================================
        // Property
        //==================================================================================================
        public static PartsTypeListScrollController Instance
        {
            get
            {
                return _instance;
            }
        }
        //==================================================================================================
        // Method
        //==================================================================================================
        protected override void Awake()
        {
            base.Awake();

            _instance = this;
        }
        /// <summary>
        /// Height is zero for every index, because only widths are given for this horizontal list.
        /// </summary>
        protected override float CellHeightAtIndex(int index)
        {
            return 0.0f;
        }

        protected override float CellWidthAtIndex(int index)
        {
            return _baseWidth;
        }

        /// <summary>
        /// A linear search that returns the first entry with a matching part type, or null when
        /// none matches.
        /// </summary>
        private PartsIconIconInfo GetPartsIconInfo(Parts parts)
        {
            for (int i = 0; i < _listInfo.Length; i++)
            {
                PartsIconIconInfo info = _listInfo[i];
                if (info.PartsType == parts) return info;
            }

            return null;
        }

        public void LoadData(Parts defaultSelectParts = Parts.None)
        {
            // The position is set just off the left edge before the rebuild, then set to exactly 0
            // on the next frame through CommonUtility.Invoke.
            CachedScrollRect.horizontalNormalizedPosition = 0.001f;
            _tableData.Clear();

            // Rows follow the inspector order of _listInfo one to one.
            for (int i = 0; i < _listInfo.Length; i++)
            {
                _tableData.Add(_listInfo[i]);
            }

            UpdateContents();

            // With the default Parts.None and no entry of that type, info is null. The selection
            // is then cleared and the thumbnail list is not reloaded.
            PartsIconIconInfo info = GetPartsIconInfo(defaultSelectParts);
            SelectIcon(info);

            CommonUtility.Invoke(() =>
            {
                CachedScrollRect.horizontalNormalizedPosition = 0.0f;
            }, InvokeDelayType.NextFrame);
        }

        public void SelectIcon(PartsIconIconInfo info)
        {
            SelectContent(info);
            if (info != null)
            {
                // The thumbnail list keeps the gender it already holds; only the type and the part
                // change.
                ThumbnailScrollController.Instance.LoadData(info.IsMotion ? ThumbnailType.Motion : ThumbnailType.Parts, ThumbnailScrollController.Instance.CurrentGender, info.PartsType);
            }
        }

    }
}
