/*
 * Holds the locally saved user state: play validity, SnId, guest and review-popup flags, review
 * and ad counts, and the A/B test type. Clear restores each of these to its default. UserInfoData
 * wraps a single SN value.
 */
using UnityEngine;
using System;

namespace AS
{
    [Serializable]
    public class LocalUserInfoData
    {
        public bool PlayValidState = false;

        public string SnId;

        public bool IsGuest = false;

        public bool IsViewReviewPop = false;
        public int ReviewCount = 0;

        public int AdCount = 0;

        /// <summary>
        /// Public backing field for TestType, which adds no logic of its own.
        /// </summary>
        public ABTestType _testType = ABTestType.None;

        public ABTestType TestType
        {
            get
            {
                return _testType;
            }
            set
            {
                 _testType= value;
            }
        }

        public void Clear()
        {
            PlayValidState = false;
            // Reset to an empty string, not null.
            SnId = string.Empty;
            IsGuest = false;
            IsViewReviewPop = false;
            ReviewCount = 0;
            TestType = ABTestType.None;
            AdCount = 0;
        }
    }

    public class UserInfoData
    {
		long _sn = 0;

		public UserInfoData()
		{ }

		/// <summary>
		/// Read-only; Clear sets it back to 0.
		/// </summary>
		public long SN { get { return _sn; } }

		
		public void Clear()
		{
			_sn = 0;
		}
      
  
    }
}
