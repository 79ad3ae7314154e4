/*
 * Static text helpers for the game UI: time and rank-percentage formatting, enum-name and slug
 * conversion, and localized goal and reward messages. The goal and reward builders share one
 * static StringBuilder. ResetBuilder clears it at the start of each public call, and the private
 * helpers fill it. Each result must therefore be taken with ToString before the next call.
 */
using System.Collections.Generic;
using System.Text;
using Google2u;
using Pelnevia.Downhill;
using Pelnevia.Downhill.Config;
using Pelnevia.Downhill.Progression;
using Pelnevia.Downhill.Scoring;
using Pelnevia.Downhill.Tracks;
using Pelnevia.Downhill.UI;
using Pelnevia.Downhill.Vehicle.Configuration;
using UnityEngine;

public static class TextFormatter2
{
	/// <summary>
	/// Shared by FormatGoal, FormatReward and their helpers. FormatTime does not use it, so the
	/// helpers can call FormatTime while appending without losing text.
	/// </summary>
	private static StringBuilder s_builder;

	public static string FormatTime(float time, bool showDecimals = true, bool showZeroMinutes = true)
	{
		// The sign is removed and re-added as a prefix so the minute and second split works on a
		// positive value. For example, -75.5 gives 1 minute and 15.5 seconds, which becomes
		// "-1:15.50".
		bool num = time < 0f;
		if (num)
		{
			time *= -1f;
		}
		int num2 = Mathf.FloorToInt(time / 60f);
		float num3 = time - (float)(num2 * 60);
		string text = num ? "-" : string.Empty;
		if (showZeroMinutes || num2 > 0)
		{
			text = text + num2 + ":";
		}
		// The leading zero of the seconds is dropped only when there is no minutes part. For
		// example, 7.25 with showZeroMinutes false gives "7.25" rather than "07.25".
		bool flag = time < 10f && !showZeroMinutes;
		if (showDecimals)
		{
			text += num3.ToString(flag ? "0.00" : "00.00");
		}
		else
		{
			text += num3.ToString(flag ? "0" : "00");
		}
		return text;
	}

	public static string FormatCompletion(long rank, long totalDriversThatFinished)
	{
		// Rank 1, an empty field, and anything beyond the top 50 percent all return null.
		if (rank > 1 && totalDriversThatFinished > 0)
		{
			// This is the percentile rounded up; for example, rank 3 of 200 gives ceil(1.5) = 2.
			int num = Mathf.CeilToInt((float)(100L * rank) / (float)totalDriversThatFinished);
			if (num <= 10)
			{
				// Within the top 10 percent, the exact percent is passed on, with a minimum of 1.
				return NumberFormatter.Format((long)Mathf.Max(1, num), 1);
			}
			if (num <= 50)
			{
				// From 11 to 50, the percent is rounded up to a multiple of 5; for example, 23
				// becomes 25.
				return NumberFormatter.Format((long)(Mathf.CeilToInt((float)num / 5f) * 5), 1);
			}
		}
		return null;
	}

	// "FEATURE_REQUEST" -> "Feature Request" (words joined by separator).
	public static string FormatEnumName(string name, char separator)
	{
		// Empty pieces from doubled or edge underscores are kept, so "A__B" with a space separator
		// gives "A  B".
		string[] words = name.ToLowerInvariant().Split('_');
		for (int i = 0; i < words.Length; i++)
		{
			if (words[i].Length > 0)
			{
				words[i] = char.ToUpperInvariant(words[i][0]) + words[i].Substring(1);
			}
		}
		return string.Join(separator.ToString(), words);
	}

	// Lower-case letters and digits; each run of other characters becomes one separator.
	public static string Slugify(string text, char separator)
	{
		StringBuilder slug = new StringBuilder(text.Length);
		foreach (char c in text.ToLowerInvariant())
		{
			if (char.IsLetterOrDigit(c))
			{
				slug.Append(c);
			}
			else if (slug.Length > 0 && slug[slug.Length - 1] != separator)
			{
				slug.Append(separator);
			}
		}
		return slug.ToString().TrimEnd(separator);
	}

	private static void ResetBuilder()
	{
		if (s_builder == null)
		{
			s_builder = new StringBuilder(128);
		}
		// Setting Length to 0 keeps the allocated capacity, so the same buffer is reused from call
		// to call.
		s_builder.Length = 0;
	}

	public static string FormatGoal(ProgressionEntry entry, bool showVehicle)
	{
		SpawnData goal = entry.Requirements;
		bool finish = entry.IsUnlocked;
		return FormatGoal(goal, showVehicle, finish);
	}

	public static string FormatGoal(SpawnData goal, bool showVehicle, bool finish)
	{
		ResetBuilder();
		// Only goals with a key are finish goals. weight is read as the time limit and
		// tertiaryIndex as the crash limit, giving four text variants for their combinations.
		if (goal.HasKey)
		{
			if (goal.HasWeight)
			{
				if (goal.HasTertiaryIndex)
				{
					TimeAndCrashesToFinish(goal.weight, goal.tertiaryIndex);
				}
				else
				{
					TimeToFinish(goal.weight);
				}
			}
			else if (goal.HasTertiaryIndex)
			{
				CrashesToFinish(goal.tertiaryIndex);
			}
			else
			{
				s_builder.Append(Localizer.Translate(LocalizationTable.rowIds.GOALS_GENERIC_FINISHLINE.ToString()));
			}
			// secondaryIndex is used as the vehicle id whose localized name follows the translated
			// "with" and "bike" words.
			if (showVehicle && goal.HasSecondaryIndex)
			{
				s_builder.Append(" ").Append(Localizer.Translate(LocalizationTable.rowIds.GOALS_GENERIC_WITH.ToString())).Append(" ")
					.Append(Localizer.Translate(LocalizationTable.rowIds.GENERIC_BIKE.ToString()))
					.Append(" ")
					.Append(Localizer.Translate(GameConfig.ActiveConfig.vehicleDB.GetVehicleConfiguration(goal.secondaryIndex).nameLocaKey));
			}
		}
		else if (goal.HasRate)
		{
			// The "0%" format scales the rate by 100, so 0.25 shows as "25%".
			s_builder.Append("Found Hidden Items: ").Append(goal.rate.ToString("0%"));
		}
		else
		{
			// With neither a key nor a rate, an error is logged and an empty string is returned.
			Log.Error("Not implemented Goal formatting - no a finish goal!");
		}
		return s_builder.ToString();
	}

	private static void CrashesToFinish(int crashes)
	{
		// Zero and one crash use their own keys. Larger counts pass the number as the argument to
		// a general key.
		if (crashes == 0)
		{
			s_builder.Append(Localizer.Translate(LocalizationTable.rowIds.GOALS_GENERIC_FINISH_0_CRASHES.ToString()));
		}
		else if (crashes == 1)
		{
			s_builder.Append(Localizer.Translate(LocalizationTable.rowIds.GOALS_GENERIC_FINISH_1_CRASH.ToString()));
		}
		else
		{
			List<string> list = new List<string>();
			list.Add(crashes.ToString());
			s_builder.Append(Localizer.Translate(LocalizationTable.rowIds.GOALS_GENERIC_FINISH_CRASHES.ToString(), list));
		}
	}

	private static void TimeToFinish(float time)
	{
		List<string> list = new List<string>();
		// The time limit is formatted without decimals; for example, 95 seconds becomes "1:35".
		list.Add(FormatTime(time, false));
		s_builder.Append(Localizer.Translate(LocalizationTable.rowIds.GOALS_GENERIC_FINISH_TIME.ToString(), list));
	}

	private static void TimeAndCrashesToFinish(float time, int crashes)
	{
		List<string> list = new List<string>();
		list.Add(FormatTime(time, false));
		if (crashes == 0)
		{
			s_builder.Append(Localizer.Translate(LocalizationTable.rowIds.GOALS_GENERIC_FINISH_TIME_0_CRASHES.ToString(), list));
		}
		else if (crashes == 1)
		{
			s_builder.Append(Localizer.Translate(LocalizationTable.rowIds.GOALS_GENERIC_FINISH_TIME_1_CRASH.ToString(), list));
		}
		else
		{
			// The crash count is the second argument, after the time.
			list.Add(crashes.ToString());
			s_builder.Append(Localizer.Translate(LocalizationTable.rowIds.GOALS_GENERIC_FINISH_TIME_CRASHES.ToString(), list));
		}
	}

	public static string FormatReward(ProgressionReward message, bool valueOnly)
	{
		// Overload for callers that do not need the highlighted name.
		string colorVideString;
		return FormatReward(message, valueOnly, out colorVideString);
	}

	public static string FormatReward(ProgressionReward message, bool valueOnly, out string colorVideString)
	{
		ResetBuilder();
		// Receives the name of what was rewarded, such as a mountain, trail or vehicle name. It
		// stays empty when no branch matches.
		colorVideString = string.Empty;
		List<string> list = new List<string>();
		// Only the vehicle branch switches this to Collected; every other reward reads as
		// Unlocked.
		RewardKind rewardKind = RewardKind.Unlocked;
		if (message.HasTrail)
		{
			string text = message.Trail.TrailName;
			Mountain mountain = TrackSelector.GetMountainForRoute(text);
			// A day trail in mode 1 counts as a new mountain when it is the first trail of its
			// mountain, and as a new trail otherwise. A day trail in any other mode announces that
			// mode. A trail at any other time of day announces a new time of day.
			bool flag = mountain.GetTrail(0).Name == message.Trail.TrailName;
			bool flag2 = message.Trail.GameModeId == 1;
			bool flag3 = message.Trail.TimeOfDay == Sides.Day;
			bool flag4 = mountain.Name == TrackSelector.GetCurrentMountain().Name;
			if (flag3)
			{
				if (flag2)
				{
					if (flag)
					{
						list.Add(Localizer.Translate(LocalizationTable.rowIds.GENERIC_NEWMOUNTAIN.ToString()));
						colorVideString = Localizer.Translate(TrackSelector.GetMountainForRoute(text).Details.Title);
					}
					else if (flag4)
					{
						list.Add(Localizer.Translate(LocalizationTable.rowIds.GENERIC_NEWTRAIL.ToString()));
						colorVideString = TrackSelector.GetRouteTitle(text);
					}
					else
					{
						list.Add(Localizer.Translate(LocalizationTable.rowIds.GENERIC_NEWTRAIL.ToString()));
						colorVideString = TrackSelector.GetRouteTitle(text);
					}
				}
				else
				{
					list.Add(Localizer.Translate(LocalizationTable.rowIds.GENERIC_NEWMODE.ToString()));
					List<GameMode> list2 = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(GameConfig.ActiveConfig.enabledGameModes, (GameMode mode) => mode.ID == message.Trail.GameModeId));
					// A mode is named only when exactly one enabled mode has the trail's id. None,
					// or several, fall back to the COMING_SOON key.
					if (list2.Count != 1)
					{
						colorVideString = Localizer.Translate("COMING_SOON");
					}
					else
					{
						colorVideString = Localizer.Translate(list2[0].locaKey);
					}
				}
			}
			else
			{
				list.Add(Localizer.Translate("GENERIC_NEWTOD"));
				// Here the highlighted string is "#" followed by the enum name of TimeOfDay.
				colorVideString = "#" + message.Trail.TimeOfDay;
			}
		}
		else if (message.HasVehicle)
		{
			rewardKind = RewardKind.Collected;
			colorVideString = Localizer.Translate(GameConfig.ActiveConfig.vehicleDB.GetVehicleConfiguration(message.VehicleId).nameLocaKey);
			if (valueOnly)
			{
				list.Add(Localizer.Translate(LocalizationTable.rowIds.GENERIC_NEWBIKEPART.ToString()));
			}
			else
			{
				// With valueOnly, the list holds just the category text. Otherwise the name
				// follows after " | ", and that single entry becomes the argument to the wrapping
				// key below.
				list.Add(Localizer.Translate(LocalizationTable.rowIds.GENERIC_NEWBIKEPART.ToString()) + " | " + colorVideString);
			}
		}
		else if (message.HasCustomization)
		{
			// A paint job is named after the vehicle it belongs to, which is looked up from the
			// customization id.
			int b = VehicleCustomizationVariant.GetVehicleId(message.CustomizationId);
			colorVideString = Localizer.Translate(GameConfig.ActiveConfig.vehicleDB.GetVehicleConfiguration(b).nameLocaKey);
			if (valueOnly)
			{
				list.Add(Localizer.Translate(LocalizationTable.rowIds.GENERIC_NEWPAINTJOB.ToString()));
			}
			else
			{
				list.Add(Localizer.Translate(LocalizationTable.rowIds.GENERIC_NEWPAINTJOB.ToString()) + " | " + colorVideString);
			}
		}
		else if (message.HasSkin)
		{
			colorVideString = Localizer.Translate(GameConfig.ActiveConfig.riderDB.FindConfiguration(message.SkinId).nameLocaKey);
			if (valueOnly)
			{
				list.Add(Localizer.Translate(LocalizationTable.rowIds.GENERIC_NEWOUTFIT.ToString()));
			}
			else
			{
				list.Add(Localizer.Translate(LocalizationTable.rowIds.GENERIC_NEWOUTFIT.ToString()) + " | " + colorVideString);
			}
		}
		else if (message.HasUnlockItem)
		{
			colorVideString = Localizer.Translate(GameConfig.ActiveConfig.achievementDB.FindAchievement(message.UnlockItemId).Title);
			if (valueOnly)
			{
				list.Add(Localizer.Translate(LocalizationTable.rowIds.GENERIC_NEWACHIEVEMENT.ToString()));
			}
			else
			{
				list.Add(Localizer.Translate(LocalizationTable.rowIds.GENERIC_NEWACHIEVEMENT.ToString()) + " | " + colorVideString);
			}
		}
		if (list.Count > 0)
		{
			if (rewardKind == RewardKind.Unlocked)
			{
				// valueOnly picks the UNLOCKED or COLLECTED key; otherwise the UNLOCK or COLLECT
				// key is used.
				if (valueOnly)
				{
					s_builder.Append(Localizer.Translate(LocalizationTable.rowIds.GENERIC_UNLOCKED.ToString(), list));
				}
				else
				{
					s_builder.Append(Localizer.Translate(LocalizationTable.rowIds.GENERIC_UNLOCK.ToString(), list));
				}
			}
			else if (rewardKind == RewardKind.Collected)
			{
				if (valueOnly)
				{
					s_builder.Append(Localizer.Translate(LocalizationTable.rowIds.GENERIC_COLLECTED.ToString(), list));
				}
				else
				{
					s_builder.Append(Localizer.Translate(LocalizationTable.rowIds.GENERIC_COLLECT.ToString(), list));
				}
			}
		}
		else
		{
			Log.Error("Reward Message for " + message.ToString() + " has no replacement string");
			s_builder.Append("Error: " + message.ToString());
		}
		return s_builder.ToString();
	}

	/// <summary>
	/// FormatReward produces only Unlocked and Collected.
	/// </summary>
	public enum RewardKind
	{
		Unlocked = 0,
		Collected = 1,
		Other = 2
	}
}
