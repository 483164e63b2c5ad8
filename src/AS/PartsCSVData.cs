/*
 * Holds one row of character-parts data: view and new dates, purchase type and package, model and
 * thumbnail files, gender, and the Parts slot it fills. IsSetParts passes that slot to
 * PartsUtility, and IsView and IsNew test the row's dates against TimeUtility.GetStartTime.
 */
using UnityEngine;
using System;

namespace AS
{
    public class PartsCSVData
    {
        #region columns

        [CSVColumnAttribute("Index", true)]
        public int Index { get; private set; }

        [CSVColumnAttribute("IsView", false)]
        int _isView = 0;

        [CSVColumnAttribute("ViewDateTime", false)]
        public DateTime ViewDateTime { get; private set; }

        [CSVColumnAttribute("NewEndDateTime", false)]
        public DateTime NewEndDateTime { get; private set; }

        [CSVColumnAttribute("PurchaseType", false)]
        public PurchaseType PurchaseType { get; private set; }

        [CSVColumnAttribute("PackageItemIndex", false)]
        public int PackageItemIndex { get; private set; }

        [CSVColumnAttribute("ObjectFileName", false)]
        public string ObjectFileName { get; private set; }      

        [CSVColumnAttribute("ObjectFileFolder", false)]
        public string ObjectFileFolder { get; private set; }

        [CSVColumnAttribute("ThumbnailFileName", false)]
        public string ThumbnailFileName { get; private set; }

        [CSVColumnAttribute("ThumbnailFileFolder", false)]
        public string ThumbnailFileFolder { get; private set; }

        [CSVColumnAttribute("Gender", false)]
        public Gender Gender { get; private set; }

        /// <summary>
        /// The only column here whose attribute has a third argument, set to true.
        /// </summary>
        [CSVColumnAttribute("Parts", false,true)]
        public Parts Parts { get; private set; }

        [CSVColumnAttribute("IsDefaultResource", false)]
        public bool IsDefaultResource { get; private set; }

        #endregion
        #region property

        public bool IsSetParts
        {
            get
            {
                // The result depends only on the Parts value, so all rows with the same slot
                // agree.
                return PartsUtility.IsSetParts(Parts);

            }
        }
        public bool IsView
        {
            get
            {
                // Strict comparison: a start time equal to ViewDateTime still gives false.
                return _isView != 0 && TimeUtility.GetStartTime() > ViewDateTime;
            }
        }
        public bool IsNew
        {
            get
            {
                // Ignores _isView, so a row can be new while IsView is false.
                var startTime = TimeUtility.GetStartTime();
                return startTime > ViewDateTime && startTime < NewEndDateTime;
            }
        }
        #endregion
    }
}
