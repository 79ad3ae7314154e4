/*
 * Drives a route made of an ordered array of Checkpoint sections. It applies day or night lighting
 * and tracks which section the rider has reached. Begin resets the counters, arms section 1,
 * listens for CheckpointTriggered and starts a per-frame coroutine that keeps the upcoming enabled
 * section visible. Stop, Hide and OnDisable drop the listener and deactivate all sections. Each
 * checkpoint event goes to OnReloadPrepare, which moves the counters on, swaps section visuals,
 * and publishes SectionChanged and, at the end, RouteFinished. Which sections count as enabled
 * depends on the game mode.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

public class TrackRoute : MonoBehaviour
{
    public Checkpoint[] sections;
    [SerializeField] private string m_trackRouteID;

    [SerializeField]
    [FormerlySerializedAs("m_routeGizmoColor")]
    private Color m_routeColor;

    [SerializeField] private EnvironmentLighting m_lightSettingsDay;
    [SerializeField] private EnvironmentLighting m_lightSettingsNight;

    private bool m_isComplete;
    
    [SerializeField]
    private Trail m_trackRouteInfo;
    public bool IsFinished
    {
        get => m_isComplete;
        private set => m_isComplete = value;
    }

    public Trail      TrackRouteInfo => m_trackRouteInfo;
    public string     TrackRouteId   => m_trackRouteID;
    public int NumberOfAttemps { get; private set; }
    public Color RouteColor => m_routeColor;

    public void ApplyLighting( Sides timeOfDay )
    {
        // Both and None fall back to Day.
        if ( timeOfDay == Sides.Both || timeOfDay == Sides.None )
        {
            timeOfDay = Sides.Day;
            Log.Warning( "Trying to apply TimeOfDay.Any or TimeOfDay.None - will use Day as fallback instead!" );
        }

        // The other light setting is null-checked before Disable; a missing setting for the chosen
        // time ends up in the catch below.
        try
        {
            if ( timeOfDay == Sides.Day )
            {
                if ( m_lightSettingsNight != null )
                {
                    m_lightSettingsNight.Disable();
                }

                m_lightSettingsDay.Apply();
            }
            else
            {
                if ( m_lightSettingsDay != null )
                {
                    m_lightSettingsDay.Disable();
                }

                m_lightSettingsNight.Apply();
            }
        }
        catch (System.NullReferenceException e)
        {
            Log.Exception( this, LogLevel.Error, new System.Exception( "Missing LightSettings - cannot apply lights!", e ) );
        }
    }

    /// <summary>
    /// The value counts enabled sections only. For example, with enabled sections at indices 0, 2
    /// and 3, setting 1 selects index 2 and arms index 3. On the last index, next stays equal to
    /// current. A number with no match throws.
    /// </summary>
    public int CurrentSection
    {
        get => m_sectionNumber;
        set
        {
            UnAssignSections();

            int counter = 0;
            for ( int i = 0; i < sections.Length; i++ )
            {
                if ( IsSectionEnabled( i ) )
                {
                    if ( counter == value )
                    {
                        m_currentSectionIndex = i;

                        if ( i < sections.Length - 1 )
                        {
                            m_nextSectionIndex = i + 1;
                            sections[ m_nextSectionIndex ].SetActiveState( true );
                        }
                        else
                        {
                            m_nextSectionIndex = i;
                        }

                        m_sectionNumber = value;
                        return;
                    }
                    else
                    {
                        counter++;
                    }
                }
            }

            throw new System.ArgumentOutOfRangeException( "Setting to invalid section number!" );
        }
    }

    /// <summary>
    /// Without sections mode, only the final section counts: of 5 sections, only index 4.
    /// </summary>
    private bool IsSectionEnabled( int i )
    {
        if ( TrackSelector.CurrentGameMode.hasSections )
        {
            return sections[ i ].HasSpawnPoint;
        }
        else
        {
            return sections.Length == i + 1;
        }
    }

    void Start()
    {
        UnAssignSections();
    }

    private void OnDisable()
    {
        Stop();
    }

    void UnAssignSections()
    {
        for ( int i = 0; i < sections.Length; i++ )
        {
            sections[ i ].SetActiveState( false );
        }
    }

    public void Begin()
    {
        this.gameObject.SetActive( true );

        IsFinished = false;
        // A Begin while the route runs is one more attempt (a restart); the route's first attempt counts 0.
        NumberOfAttemps = m_isLevelActive ? NumberOfAttemps + 1 : 0;

        m_sectionNumber = 0;
        m_nextSectionIndex = 1;
        m_currentSectionIndex = 0;
        // This is computed after the current index is reset to 0, so it finds the first enabled
        // section after the start.
        m_currentSectionEnabledIndex = GetNextSectionEnabledIndex();

        EventBus.AddListener( GameEvent.CheckpointTriggered, OnReloadPrepare );

        UnAssignSections();

        // Needs at least two sections: index 0 is the start and index 1 is the first target.
        sections[ 1 ].SetActiveState( true );

        m_isLevelActive = true;
        // The loop ends once Stop clears m_isLevelActive.
        StartCoroutine( PrepareNextScene() );
    }
    
    public void Stop()
    {
        m_isLevelActive = false;

        UnAssignSections();

        EventBus.RemoveListener( GameEvent.CheckpointTriggered, OnReloadPrepare );
    }
    
    public void Show()
    {
        this.gameObject.SetActive( true );
    }

    public void Hide()
    {
        Stop();

        this.gameObject.SetActive( false );
    }

    /// <summary>
    /// Arms the section after the current one. If that section is not enabled, the following
    /// sections are deactivated up to and including the next enabled one.
    /// </summary>
    public void AdvanceSection()
    {
        m_nextSectionIndex = m_currentSectionIndex + 1;

        if ( m_nextSectionIndex < sections.Length )
        {
            sections[ m_nextSectionIndex ].SetActiveState( true );

            if ( !IsSectionEnabled( m_nextSectionIndex ) )
            {
                for ( int i = m_nextSectionIndex + 1; i < sections.Length; i++ )
                {
                    sections[ i ].SetActiveState( false );

                    if ( IsSectionEnabled( i ) )
                    {
                        break;
                    }
                }
            }
        }
    }

    IEnumerator PrepareNextScene()
    {
        while ( m_isLevelActive )
        {
            if ( m_currentSectionEnabledIndex >= 0 )
            {
                sections[ m_currentSectionEnabledIndex ].SetChildrenState( Checkpoint.CheckpointState.Visible );
            }

            yield return null;
        }
    }

    public Checkpoint GetCurrentSection()
    {
        return sections[ m_currentSectionIndex ];
    }

    /// <summary>
    /// Runs on every CheckpointTriggered event but acts only when the armed next section reports
    /// IsActivated. Example with three sections in non-sections mode, where only index 2 is
    /// enabled: reaching 1 just labels it and arms 2. Reaching 2 makes it current, leaves no
    /// enabled section ahead (-1), runs past the end and publishes SectionChanged and then
    /// RouteFinished.
    /// </summary>
    private void OnReloadPrepare()
    {
        if ( sections[ m_nextSectionIndex ].IsActivated )
        {
            bool wasCurrent = false;

            sections[ m_nextSectionIndex ].SetActiveState( false );

            if ( IsSectionEnabled( m_nextSectionIndex ) )
            {
                sections[ m_currentSectionIndex ].SetChildrenState( Checkpoint.CheckpointState.Hidden );

                m_sectionNumber++;

                m_currentSectionIndex = m_nextSectionIndex;

                m_currentSectionEnabledIndex = GetNextSectionEnabledIndex();

                sections[ m_currentSectionIndex ].SetChildrenState( Checkpoint.CheckpointState.Labeled );

                if ( m_currentSectionEnabledIndex >= 0 )
                {
                    sections[ m_currentSectionEnabledIndex ].SetChildrenState( Checkpoint.CheckpointState.Visible );
                }

                wasCurrent = true;
            }
            else
            {
                sections[ m_nextSectionIndex ].SetVisualState( Checkpoint.CheckpointState.Labeled );
            }

            // The next index moves on whether or not the reached section was enabled; stepping
            // past the array marks the route finished.
            m_nextSectionIndex++;

            if ( m_nextSectionIndex < sections.Length )
            {
                sections[ m_nextSectionIndex ].SetActiveState( true );
            }
            else
            {
                IsFinished = true;
            }

            // Events are published only when an enabled section was reached.
            if ( wasCurrent )
            {
                EventBus.Publish( GameEvent.SectionChanged );

                if ( IsFinished )
                {
                    EventBus.Publish( GameEvent.RouteFinished );
                    EventBus.Publish( CheatEventId.BIKER_END_RUNNING );
                }
            }
        }
    }

    /// <summary>
    /// Returns -1 when no enabled section lies ahead; the callers then skip the visibility update.
    /// </summary>
    private int GetNextSectionEnabledIndex()
    {
        for ( int i = m_currentSectionIndex + 1; i < sections.Length; i++ )
        {
            if ( IsSectionEnabled( i ) )
            {
                return i;
            }
        }

        return -1;
    }
    
    private bool m_isLevelActive;
    private int  m_sectionNumber;
    private int  m_currentSectionIndex;
    private int  m_currentSectionEnabledIndex;
    private int  m_nextSectionIndex;

    public void SetRouteInfo( string scenePath )
    {
        // Counts sections with a spawn point, whatever the game mode.
        int totalSections  = sections.Count( section => section.HasSpawnPoint );
        m_trackRouteInfo = new Trail( totalSections, m_trackRouteID, scenePath );
    }

    /// <summary>
    /// In the editor, draws the route as lines joining consecutive sections while the object is
    /// selected.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        if ( sections.Length > 0 )
        {
            Gizmos.color = m_routeColor;
            m_routeColor.a = 1f;

            for ( int i = 1; i < sections.Length; i++ )
            {
                if ( sections[ i ] != null )
                {
                    Gizmos.DrawLine( sections[ i - 1 ].transform.position, sections[ i ].transform.position );
                }
            }
        }
    }
}
