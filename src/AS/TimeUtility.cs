using UnityEngine;

namespace AS
{
	public class TimeUtility
	{
		/// <summary>
		/// ゲームの開始時間
		/// </summary>
		static System.DateTime _startDateTime;

		/// <summary>
		/// ゲームの開始時間を記録する
		/// </summary>
		public static void InitTime()
		{
			// Stored in UTC, so later differences do not shift with time zone or daylight-saving
			// changes.
			_startDateTime = System.DateTime.UtcNow;
		}

		/// <summary>
		/// ゲームの開始時間を取得する
		/// </summary>
		/// <returns>The start time.</returns>
		public static System.DateTime GetStartTime()
		{
			return _startDateTime;
		}
	}
}
