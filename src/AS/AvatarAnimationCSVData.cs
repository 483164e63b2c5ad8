/*
 * Describes one row of an avatar animation CSV table, with each attributed member filled from its
 * named column. IsView and IsNew compare the row's times against TimeUtility.GetStartTime.
 */
using System;

namespace AS
{
	public class AvatarAnimationCSVData
	{
		[CSVColumn("Index", true)]
		public int				Index				{ get; private set; }
		[CSVColumn("Gender")]
		public Gender			Gender				{ get; private set; }
		[CSVColumn("IsView")]
		private int				_isView;
		[CSVColumn("ViewDateTime")]
		public DateTime			ViewDateTime		{ get; private set; }
		[CSVColumn("NewEndDateTime")]
		public DateTime			NewEndDateTime		{ get; private set; }
		[CSVColumn("PurchaseType")]
		public PurchaseType		PurchaseType		{ get; private set; }
		[CSVColumn("PackageItemIndex")]
		public int				PackageItemIndex    { get; private set; }
		[CSVColumn("AnimationFileName")]
		public string			AnimationFileName	{ get; private set; }
		[CSVColumn("AnimationFileFolder")]
		public string			AnimationFileFolder	{ get; private set; }
		[CSVColumn("ThumbnailFileName")]
		public string			ThumbnailFileName	{ get; private set; }
		[CSVColumn("ThumbnailFileFolder")]
		public string			ThumbnailFileFolder	{ get; private set; }
		[CSVColumn("IsDefaultResource")]
		public bool				IsDefaultResource   { get; private set; }

		public bool IsView
		{
			get
			{
				// Visible only when the IsView column is nonzero and the start time is strictly
				// later than ViewDateTime.
				return _isView != 0 && TimeUtility.GetStartTime() > ViewDateTime;
			}
		}

		public bool IsNew
		{
			get
			{
				DateTime currentTime = TimeUtility.GetStartTime();
				// Both bounds are exclusive. With ViewDateTime at 10:00 and NewEndDateTime at
				// 12:00, a start time of 11:00 is new, and exactly 12:00 is not.
				return currentTime > ViewDateTime && currentTime < NewEndDateTime;
			}
		}
	}
}
