/*
 * Shows the current run's time with a best-time heading and daily and alltime rank lines on a
 * TextMeshPro label, through the IStateHandler callbacks. OnReset sends three rank requests for
 * the current run. Each callback stores its rank and rebuilds the whole text, so the label can
 * change up to three times, in whatever order the answers come. Until OnEnter runs, OnUpdate keeps
 * the label empty.
 */
using Pelnevia.CommonInterfaces;
using Pelnevia.Framework.Social;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using System.Text;

[RequireComponent(typeof(TextMeshPro))]
public class RankLabel : MonoBehaviour, IStateHandler
{
private const string AlltimeBestHeading = "<#ECAF50FF>new alltime best</color>\n";
private const string DailyBestHeading = "<#ECAF50FF>new daily best</color>\n";
private const string PersonalBestHeading = "<#ECAF50FF>personal best</color>\n";
private const string AlltimeRankPrefix = "alltime rank: ";
private const string DailyRankPrefix = "daily rank: ";
private TextMeshPro label;
private bool hasEntered;
/// <summary>
/// -1 stands for "no answer yet"; any value of 0 or less shows as a rank line without a number.
/// </summary>
private long alltimeRank = -1;
private long dailyRank = -1;
private long personalRank = -1;

private void OnEnable()
{
label = base.GetComponent<TextMeshPro>();
}

public void OnUpdate()
{
if (!hasEntered && label != null)
{
label.text = string.Empty;
}
}

public void OnEnter()
{
hasEntered = true;
}

public void OnWait()
{
}

public void OnReset()
{
ScoreSubmitter.CurrentSession.RequestCurrentRunScore(LeaderboardScope.AlltimeRank, OnAlltimeRank);
ScoreSubmitter.CurrentSession.RequestCurrentRunScore(LeaderboardScope.DailyRank, OnDailyRank);
ScoreSubmitter.CurrentSession.RequestCurrentRunScore(LeaderboardScope.PersonalRank, OnPersonalRank);
}

private void UpdateText()
{
float timeFloat = ScoreSubmitter.CurrentSession.GetCurrentRunRouteTime();
int timeSeconds = Mathf.FloorToInt(timeFloat);
// Hundredths, capped at 99 so rounding can't reach 100: 125.678 gives 125 whole seconds and 68,
// then 2 minutes and 5 seconds. 1.996 would round to 100 and is held at 99.
int timeMillis = Mathf.Min(Mathf.RoundToInt((timeFloat - timeSeconds) * 100f), 99);
int timeMinutes = Mathf.FloorToInt(timeSeconds / 60f);
timeSeconds -= timeMinutes * 60;
StringBuilder bestTimes = new StringBuilder();
Pose selectedTimeType = Pose.None;
// Only a rank of exactly 1 picks a heading, with alltime taking precedence over daily and daily
// over personal.
if (alltimeRank == 1)
{
selectedTimeType = Pose.Alltime;
}
else if (dailyRank == 1)
{
selectedTimeType = Pose.Daily;
}
else if (personalRank == 1)
{
selectedTimeType = Pose.Personal;
}
switch (selectedTimeType)
{
default:
break;
case Pose.Personal:
bestTimes.Append(PersonalBestHeading);
break;
case Pose.Daily:
bestTimes.Append(DailyBestHeading);
break;
case Pose.Alltime:
bestTimes.Append(AlltimeBestHeading);
break;
}
bestTimes.Append(NumberFormatter.ZeroPad(timeMinutes, 2, 5)).Append(":").Append(NumberFormatter.ZeroPad(timeSeconds, 2, 2)).Append(".").Append(NumberFormatter.ZeroPad(timeMillis, 2, 2));
// A missing or non-positive rank still writes its prefix, so the label always has two rank lines.
if (dailyRank > 0L)
{
bestTimes.Append("\n").Append(DailyRankPrefix).Append(dailyRank.ToString());
}
else
{
bestTimes.Append("\n").Append(DailyRankPrefix);
}
if (alltimeRank > 0L)
{
bestTimes.Append("\n").Append(AlltimeRankPrefix).Append(alltimeRank.ToString());
}
else
{
bestTimes.Append("\n").Append(AlltimeRankPrefix);
}
label.text = bestTimes.ToString();
}

private void OnAlltimeRank(long values)
{
alltimeRank = values;
UpdateText();
}

private void OnDailyRank(long values)
{
dailyRank = values;
UpdateText();
}

private void OnPersonalRank(long values)
{
personalRank = values;
UpdateText();
}

}
