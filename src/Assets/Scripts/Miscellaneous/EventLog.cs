using System.Collections;
using System.IO;
using UnityEngine;

public class EventLog : MonoBehaviour {
    /// <summary>
    /// Application.dataPath has no trailing slash, so the leading "/" is needed.
    /// </summary>
    private const string LOGPATH = "/eventLog.txt";

    /// <summary>
    /// This is in seconds: 30 * 60 = 1800.
    /// </summary>
    [SerializeField] private float m_logTimeInterval = 30 * 60; // default 30 minutes

    /// <summary>
    /// AppendAllText creates the file if it is missing. It throws if the folder is not writable,
    /// which stops Awake before the interval coroutine starts. Every entry begins with a newline,
    /// so the extra one leaves a blank line between sessions.
    /// </summary>
    void Awake() {
        // Retrieve full log path with application's data path
        string fullLogPath = Application.dataPath + LOGPATH;

        // Append new line to log to have discrimination for each session in the file
        File.AppendAllText( fullLogPath, "\n" );

        LogEvent( "Start", "Event log system started" );

        StartCoroutine( LogTimeInterval() );
    }

    void OnApplicationQuit() {
        LogEvent( "Quit", "OnApplicationQuit called" );
    }

    // Triggered
    // - after start
    // - while editor was playing and then entering play mode again
    void OnEnable() {
        LogEvent( "Enable", "Event log system enabled (OnEnable)" );
    }

    // Triggered
    // - while editor was playing and then exiting play mode
    void OnDisable() {
        LogEvent( "Disable", "Event log system disabled (OnDisable)" );
    }

    IEnumerator LogTimeInterval() {
        // The first entry is written at once. WaitForSeconds uses scaled time, so a timeScale of 0
        // stops further entries.
        while( true ) {
            LogEvent( "Interval Event", "Realtime since startup: " + Time.realtimeSinceStartup.ToString( "0.0s" ) );
            yield return new WaitForSeconds( m_logTimeInterval );
        }
    }

    private void LogEvent( string name, string info ) {
        // The date and time format follows the current culture. Time.time is scaled game time,
        // unlike realtimeSinceStartup in the interval entry.
        var stringDateTimeNow = Pelnevia.Platforms.Current.Now;
        var stringTimeSinceStartup = Time.time;

        // Create log string
        string rawlogString =    "\n[" +
            stringDateTimeNow.ToShortDateString() + " " +
            stringDateTimeNow.ToShortTimeString() + "] " +
            "Up: " + stringTimeSinceStartup.ToString( "0.0s" ) +
            ": " + name +
            ": " + info;

        // Retrieve full log path with application's data path
        string fullLogPath = Application.dataPath + LOGPATH;

        // Append log string to log
        File.AppendAllText( fullLogPath, rawlogString );
    }
}
