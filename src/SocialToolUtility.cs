/*
 * Connects game progress to Unity's Social API. Leaderboard and achievement identifiers are looked
 * up by enum value in static tables. A successful score report calls CheckAchievement, which finds
 * the highest completed achievement, tries to unlock the next tier when the score reaches its
 * threshold, and then refreshes the completed list. Public entry points log in first through
 * LoginUtility when needed. The completed list is shared static state, filled only by
 * LoadAchievement's asynchronous callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using System;
using System.Collections.Generic;

public class SocialToolUtility
{
	/// <summary>
	/// Pairs an achievement identifier with the score needed to unlock it.
	/// </summary>
	public class AchievementCoundInfo
	{
		public string	AchievementID;
		public long		Count;

		public AchievementCoundInfo(string achievementID, long count)
		{
			AchievementID = achievementID;
			Count = count;
		}
	}

	/// <summary>
	/// Keyed by AchievementType cast to int. Thresholds rise by 10 per tier, and CheckAchievement
	/// relies on the enum values increasing in the same order as these thresholds.
	/// </summary>
	static					Dictionary<int, AchievementCoundInfo>	AchievementInfo = new Dictionary<int, AchievementCoundInfo>()
	{
		{ (int)AchievementType.Ten     , new AchievementCoundInfo("YOUR_ACHIEVEMENT_ID_01",    10) },
		{ (int)AchievementType.Twenty  , new AchievementCoundInfo("YOUR_ACHIEVEMENT_ID_02",    20) },
		{ (int)AchievementType.Thirty  , new AchievementCoundInfo("YOUR_ACHIEVEMENT_ID_03",    30) },
		{ (int)AchievementType.Forty   , new AchievementCoundInfo("YOUR_ACHIEVEMENT_ID_04",    40) },
		{ (int)AchievementType.Fifty   , new AchievementCoundInfo("YOUR_ACHIEVEMENT_ID_05",    50) },
		{ (int)AchievementType.Sixty   , new AchievementCoundInfo("YOUR_ACHIEVEMENT_ID_06",    60) },
		{ (int)AchievementType.Seventy , new AchievementCoundInfo("YOUR_ACHIEVEMENT_ID_07",    70) },
		{ (int)AchievementType.Eighty  , new AchievementCoundInfo("YOUR_ACHIEVEMENT_ID_08",    80) },
		{ (int)AchievementType.Ninety  , new AchievementCoundInfo("YOUR_ACHIEVEMENT_ID_09",    90) },
		{ (int)AchievementType.Hundred , new AchievementCoundInfo("YOUR_ACHIEVEMENT_ID_10",   100) },
	};

	// 解除済みの成果
	static					List<string>							CompleteAchievementData = new List<string>();

	// リーダーボードの定義
	static					Dictionary<int, string>					LeaderboardInfo = new Dictionary<int, string>()
	{
		{ (int)LeaderboardType.Score, "YOUR_LEADERBOARD_ID_SCORE" },
		{ (int)LeaderboardType.CreateCharacter, "YOUR_LEADERBOARD_ID_CREATE_CHARACTER" },
	};

	/// <summary>
	/// AchievementTypeからAchievementInfoを取得する
	/// </summary>
	/// <returns>The count.</returns>
	/// <param name="type">Type.</param>
	static AchievementCoundInfo GetAchievementCountInfo(AchievementType type)
	{
		int key = (int)type;
		// Returns null for types not in the table, such as None or MaxCnt.
		if(AchievementInfo.ContainsKey(key))	return AchievementInfo[key];

		return null;
	}

	/// <summary>
	/// idからAchievementTypeを取得する
	/// </summary>
	/// <returns>The achievement type.</returns>
	/// <param name="id">Identifier.</param>
	static AchievementType GetAchievementType(string id)
	{
		// Linear search by identifier. An identifier not in the table maps to None, which never
		// raises the highest tier found in CheckAchievement.
		foreach(var data in AchievementInfo)
		{
			if(string.Compare(data.Value.AchievementID, id) == 0)
			{
				return (AchievementType)data.Key;
			}
		}

		return AchievementType.None;
	}

	/// <summary>
	/// idからAchievementInfoを取得する
	/// </summary>
	/// <returns>The count.</returns>
	/// <param name="id">Identifier.</param>
	static AchievementCoundInfo GetAchievementCountInfo(string id)
	{
		foreach(var data in AchievementInfo)
		{
			if(string.Compare(data.Value.AchievementID, id) == 0)
			{
				return data.Value;
			}
		}

		return null;
	}

	static string GetLeaderboardID(LeaderboardType type)
	{
		int key = (int)type;
		if(LeaderboardInfo.ContainsKey(key))	return LeaderboardInfo[key];

		return null;
	}

	static void CheckAchievement(long score)
	{
		AchievementType current = AchievementType.None;

		// Finds the highest tier among completed achievements. With none completed, current stays
		// None.
		for(int i = 0; i < CompleteAchievementData.Count; ++ i)
		{
			AchievementType type = GetAchievementType(CompleteAchievementData[i]);
			if(current < type)	current = type;
		}

		// Moves to the next tier. Example: Ten and Twenty completed gives Thirty (threshold 30). A
		// score of 25 returns early, while 35 unlocks Thirty. At most one tier is unlocked per
		// call.
		++ current;

		if(current < AchievementType.MaxCnt)
		{
			AchievementCoundInfo info =  GetAchievementCountInfo(current);
			if(info != null)
			{
					  // 条件を満たしていないならreturn
				if(info.Count > score)
				{
					return;
				}

				// After a successful unlock the completed list is reloaded, so the next call looks
				// at the tier after this one.
				UnlockAchievement(
					current,
					result => {
						if(result)
						{
							LoadAchievement();
						}
					}
				);
			}
		}
	}

	/// <summary>
	/// LoadAchievement runs only once a login is in place, either at once or from the login
	/// callback. A failed login loads nothing.
	/// </summary>
	public static void Init()
	{
		if(!LoginUtility.IsLogin)
		{
			LoginUtility.Login((isGuest, id, errorMsg) => {
				if(LoginUtility.IsLogin)
				{
					LoadAchievement();
				}
			});
		}else
		{
			LoadAchievement();
		}
	}

	/// <summary>
	/// 実績UIを表示する
	/// </summary>
	public static void ShowAchievementUI()
	{
		if(!LoginUtility.IsLogin)
		{
			LoginUtility.Login((isGuest, id, errorMsg) => {
				if(LoginUtility.IsLogin)
				{
					Social.ShowAchievementsUI();
				}
			});
		}else
		{
			Social.ShowAchievementsUI();
		}
	}

	/// <summary>
	/// ランキングUIを表示する
	/// </summary>
	public static void ShowLeaderboardUI()
	{
		if(!LoginUtility.IsLogin)
		{
			LoginUtility.Login((isGuest, id, errorMsg) => {
				if(LoginUtility.IsLogin)
				{
					Social.ShowLeaderboardUI();
				}
			});
		}else
		{
			Social.ShowLeaderboardUI();
		}
	}

	/// <summary>
	/// データ読み込み
	/// </summary>
	/// <param name="scoreCallback">Callback delegate.</param>
	public static void LoadScore(LeaderboardType type, Action<long> scoreCallback)
	{
		// Passes the highest value among the returned scores to the callback, or 0 when the result
		// is null or empty. An unknown type gives a null leaderboard identifier.
		string leaderboardID = GetLeaderboardID(type);
		Social.LoadScores(leaderboardID, scoreData => {
			long score = 0;

			if(scoreData != null)
			{
				for(int i = 0; i < scoreData.Length; ++ i)
				{
					IScore data = scoreData[i];

					if(score < data.value)	score = data.value;
				}
			}

			scoreCallback(score);
		});
	}

	/// <summary>
	/// ランキング更新＆実績チェック
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="score">Score.</param>
	public static void UpdateLeaderBoard(LeaderboardType type, long score)
	{
		string leaderboardID = GetLeaderboardID(type);
		// Achievements are checked only after the platform confirms the score report.
		Social.ReportScore(score, leaderboardID, result => {
			if(result)
			{
				CheckAchievement(score);
			}
		});
	}

	/// <summary>
	/// achievementの開放
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="resultCallback">Result callback.</param>
	static void UnlockAchievement(AchievementType type, Action<bool> resultCallback)
	{
		AchievementCoundInfo info = GetAchievementCountInfo(type);
		if(info != null)
		{
			// A progress of 100 reports the achievement as fully complete. For a type not in the
			// table, nothing is reported and resultCallback is never called.
			Social.ReportProgress (
				info.AchievementID,
				100,
				result => {
					resultCallback(result);
				}
			);
		}
	}

	/// <summary>
	/// achievementのロード
	/// </summary>
	static void LoadAchievement()
	{
		// The list is cleared at once but refilled only in the asynchronous callback, so
		// CheckAchievement sees no completed achievements until then.
		CompleteAchievementData.Clear();

		Social.LoadAchievements(callbackData => {
			if(callbackData != null)
			{
				for(int i = 0; i < callbackData.Length; ++ i)
				{
					IAchievement achievement = callbackData[i];
					if(achievement.completed)
					{
						CompleteAchievementData.Add(achievement.id);
						continue;
					}
				}
			}
		});
	}
}
