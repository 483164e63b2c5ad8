/*
 * Holds one row of decoration-item table data, with each property bound to a named column through
 * CSVColumnAttribute and set only privately. The columns give the item's type, purchase terms,
 * asset files and folders, speech-bubble layout and drag size. Three computed properties turn the
 * type and dates into flags. IsView and IsNew compare the time from TimeUtility.GetStartTime with
 * the row's dates, so their answers change as that time moves.
 */
using UnityEngine;
using System;

namespace AS
{
    public class DecorationItemCSVData
    {
        #region columns

        /// <summary>
        /// Index is the only column here whose attribute passes true as its second argument.
        /// </summary>
        [CSVColumnAttribute("Index", true)]
        public int Index { get; private set; }

        /// <summary>
        /// Stored as an int rather than a bool; IsView treats any nonzero value as set.
        /// </summary>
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

        [CSVColumnAttribute("DecorationItemType", false)]
        public DecorationItemType ItemType { get; private set; }

        [CSVColumnAttribute("ObjectFileName", false)]
        public string ObjectFileName { get; private set; }

        [CSVColumnAttribute("ObjectFileFolder", false)]
        public string ObjectFileFolder { get; private set; }

        [CSVColumnAttribute("ThumbnailFileName", false)]
        public string ThumbnailFileName { get; private set; }

        [CSVColumnAttribute("ThumbnailFileFolder", false)]
        public string ThumbnailFileFolder { get; private set; }

        [CSVColumnAttribute("IsDefaultResource", false)]
        public bool IsDefaultResource { get; private set; }

        [CSVColumnAttribute("SpeechBubbleWidth", false)]
        public float SpeechBubbleWidth { get; private set; }

        [CSVColumnAttribute("SpeechBubbleHeight", false)]
        public float SpeechBubbleHeight { get; private set; }

        [CSVColumnAttribute("SpeechBubbleInputOffsetX", false)]
        public float SpeechBubbleInputOffsetX { get; private set; }

        [CSVColumnAttribute("SpeechBubbleInputOffsetY", false)]
        public float SpeechBubbleInputOffsetY { get; private set; }


        [CSVColumnAttribute("SpeechBubbleTextColor", false)]
        public Color SpeechBubbleTextColor { get; private set; }

        [CSVColumnAttribute("ObjectDragSizeX", false)]
        public float ObjectDragSizeX { get; private set; }

        [CSVColumnAttribute("ObjectDragSizeY", false)]
        public float ObjectDragSizeY { get; private set; }

        
        #endregion
        #region property

        public bool IsObjectItem
        {
            get
            {
                // Only Vehicle and Pet count as object items; UI, Speech_Bubble and every other
                // type give false.
                return ItemType == DecorationItemType.Vehicle ||ItemType== DecorationItemType.Pet;
            }
        }
        public bool IsView
        {
            get
            {
                // Both conditions must hold, and the time test is strict: with _isView 1 and a
                // start time equal to ViewDateTime, the result stays false until the start time
                // passes it.
                return _isView != 0 && TimeUtility.GetStartTime() > ViewDateTime;
            }
        }
        public bool IsNew
        {
            get
            {
                // Read once so both comparisons use the same moment.
                var startTime = TimeUtility.GetStartTime();
                // True only strictly between the two dates, and independent of _isView; if
                // NewEndDateTime is not after ViewDateTime, no time satisfies both and the item is
                // never new.
                return startTime > ViewDateTime && startTime < NewEndDateTime;
            }
        }

        #endregion
    }
}
