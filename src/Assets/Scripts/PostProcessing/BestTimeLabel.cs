/*
 * Drives a TextMeshPro label through the IStateHandler callbacks: a running elapsed time while
 * waiting, then the previous best time with a heading. OnEnter starts the timer display, OnUpdate
 * clears the finished flag and the text, and OnWait writes the scheduler's elapsed time. OnReset
 * defers ShowBestTime by one frame, and ShowBestTime stops the timer display and writes the final
 * text.
 */
using Google2u;
using Pelnevia.CommonInterfaces;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

[RequireComponent(typeof(TextMeshPro))]
public class BestTimeLabel : MonoBehaviour, IStateHandler
{

private bool isRunning;
private bool isFinished;
private const string HeadingFormat = "<#ECAF50FF>{0}</color>\n";
private TextMeshPro label;

private void OnEnable()
{
label = base.GetComponent<TextMeshPro>();
}
    
public void OnEnter()
{
isRunning = true;
}

public void OnUpdate()
{
isFinished = false;
if (label != null)
{
label.text = string.Empty;
}
}

public void OnWait()
{
if (isRunning && !isFinished)
{
 // One decimal place: an elapsed value of 12.345 shows as "12.3".
 label.text = Scheduler.GetElapsed().ToString("0.0");
 }
}

public void OnReset()
{
Scheduler.DoActionNextFrame(ShowBestTime);
}

private void ShowBestTime()
{
isFinished = true;
isRunning = false;
float totalScore = ScoreSubmitter.CurrentSession.GetFinalPreviousBestTime();
Pose selectedTimeType = Pose.None;
selectedTimeType = ScoreSubmitter.CurrentSession.GetCurrentRank();
string totalTicks = totalScore.ToString("0.00");
string topText = null;
// The enum member name of a localization row is the key passed to Localizer.Translate. For
// example, a Daily rank with a best of 83.456 gives the translated daily heading in the highlight
// colour, a line break, then "83.46". None or any other rank gives only the number.
switch (selectedTimeType)
{
case Pose.Personal:
topText = LocalizationTable.rowIds.GENERIC_BESTTIME_PERSONAL.ToString();
break;
case Pose.Daily:
topText = LocalizationTable.rowIds.GENERIC_BESTTIME_DAILY.ToString();
break;
case Pose.Weekly:
topText = LocalizationTable.rowIds.GENERIC_BESTTIME_WEEKLY.ToString();
break;
case Pose.Monthly:
topText = LocalizationTable.rowIds.GENERIC_BESTTIME_MONTHLY.ToString();
break;
case Pose.Alltime:
topText = LocalizationTable.rowIds.GENERIC_BESTTIME_ALLTIME.ToString();
break;
default:
break;
}
if (topText != null)
{
label.text = string.Format(HeadingFormat, Localizer.Translate(topText)) + totalTicks;
}
else
{
label.text = totalTicks;
}
}
}
