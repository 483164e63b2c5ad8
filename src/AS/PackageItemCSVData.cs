/*
 * Holds one row of package-item data: product IDs, view and new dates, package type, and the
 * parts, decoration and animation indexes the package contains. It also gives the thumbnail
 * location, name code, purchase value, preview link and an ad-skip flag. IsView and IsNew compare
 * TimeUtility.GetStartTime with the row's dates, as the other item tables do.
 */
using UnityEngine;
using System;

namespace AS
{
    public class PackageItemCSVData
    {
        #region columns

        [CSVColumnAttribute("Index", true)]
        public int Index { get; private set; }

        /// <summary>
        /// Stored as an int; any nonzero value counts as set in IsView.
        /// </summary>
        [CSVColumnAttribute("IsView", false)]
        int _isView = 0;

        /// <summary>
        /// Returns the ProductID_AOS column value.
        /// </summary>
        public string ProductID => ProductID_AOS;

        [CSVColumnAttribute("ProductID_AOS", false)]
        string ProductID_AOS = null;

        [CSVColumnAttribute("ProductID_iOS", false)]
        string ProductID_iOS = null;

        [CSVColumnAttribute("ViewDateTime", false)]
        public DateTime ViewDateTime { get; private set; }

        [CSVColumnAttribute("NewEndDateTime", false)]
        public DateTime NewEndDateTime { get; private set; }

        [CSVColumnAttribute("PackageItemType", false)]
        public PackageItemType ItemType { get; private set; }

        /// <summary>
        /// Arrays of item indexes, each read from a single column of the row.
        /// </summary>
        [CSVColumnAttribute("PartsIndexList", false)]
        public int[] PartsIndexLIst { get; private set; }

        [CSVColumnAttribute("DecorationItemIndexList", false)]
        public int[] DecorationItemIndexLIst { get; private set; }

        [CSVColumnAttribute("AnimationItemIndexList", false)]
        public int[] AnimationItemIndexLIst { get; private set; }

        [CSVColumnAttribute("IsDefaultResource", false)]
        public bool IsDefaultResource { get; private set; }

        [CSVColumnAttribute("ThumbnailFileFolder", false)]
        public string ThumbnailFileFolder { get; private set; }

        [CSVColumnAttribute("ThumbnailFileName", false)]
        public string ThumbnailFileName { get; private set; }

        [CSVColumnAttribute("PackageItemNameCode", false)]
        public string PackageItemNameCode { get; private set; }

        [CSVColumnAttribute("PurchaseValue", false)]
        public float PurchaseValue { get; private set; }


        [CSVColumnAttribute("PreviewLinkURL", false)]
        public string PreviewLinkURL { get; private set; }

        [CSVColumnAttribute("IsADSkip", false)]
        public bool IsADSkip { get; private set; }

        #endregion
        #region property

        public bool IsView
        {
            get
            {
                // Needs both a nonzero _isView and a start time strictly after ViewDateTime.
                return _isView != 0 && TimeUtility.GetStartTime() > ViewDateTime;
            }
        }
        public bool IsNew
        {
            get
            {
                // Read once so both bounds use the same moment; the bounds are exclusive, so the
                // item is not new at exactly ViewDateTime or NewEndDateTime.
                var startTime = TimeUtility.GetStartTime();
                return startTime > ViewDateTime && startTime < NewEndDateTime;
            }
        }
        #endregion
    }
}
