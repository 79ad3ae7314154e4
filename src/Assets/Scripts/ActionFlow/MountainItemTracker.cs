/*
 * Tracks whether one collectible item of the current mountain, identified by item ID and category,
 * has been collected. At start it reads this from the profile's unlocks and passes the state to
 * the ISwitchable on the same object. When the trigger fires for an item not yet collected, it
 * records the unlock and updates mountain progress. It then plays the display's reveal and marks
 * the item collected, so later triggers do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MountainItemTracker : ImpactTriggerBase
{
    [SerializeField]  SessionState  m_itemCategory;
    [SerializeField] int  m_itemPerMountainID;

    bool        m_isCollected     = false;
    ISwitchable m_collectibleUIDisplay = null;
    string      m_mountainID      = null;

    public int ItemPerMountainId => m_itemPerMountainID;
    public SessionState ItemCategory => m_itemCategory;

    IEnumerator Start()
    {
        m_mountainID      = TrackSelector.GetCurrentMountain().Name;
        m_collectibleUIDisplay = GetComponent<ISwitchable>();
        m_isCollected     = SettingsManager.ProfileStore.Data.Unlocks.HasItemUnlock( m_mountainID, m_itemPerMountainID, m_itemCategory );
        m_collectibleUIDisplay.SetState( m_isCollected, m_itemPerMountainID );
        yield break;
    }

    public override void OnTriggerFired( int mountainID, bool shouldSavenow )
    {
        if ( !m_isCollected )
        {
            SettingsManager.ProfileStore.Data.Unlocks.AddItemUnlock( TrackSelector.GetCurrentMountain().Name, m_itemPerMountainID, m_itemCategory );

            // The unlock is stored before counting, so the item just picked up is included in the
            // progress figure.
            CheckMountainFlowersProgress();

            m_collectibleUIDisplay.Toggle();

            m_isCollected = true;
        }
    }

    void CheckMountainFlowersProgress()
    {
        List<SaveEntry> flowersPerTrack     = TrackSelector.GetCurrentMountain().Runs;
        int      flowerCountInTracks = flowersPerTrack.Count;

        int collectedTileCount = 0;
        for ( int i = 0; i < flowerCountInTracks; i++ )
        {
            // Runs are matched by their Index, so a run only counts when an item with that ID has
            // been unlocked in this category.
            if ( SettingsManager.ProfileStore.Data.Unlocks.HasItemUnlock( m_mountainID, flowersPerTrack[ i ].Index, m_itemCategory ) )
            {
                collectedTileCount++;
            }
        }

        // For example, 3 unlocked runs out of 4 gives 0.75. A mountain with no runs gives 0/0 in
        // float arithmetic, which is NaN.
        float completionPercentage = (float) collectedTileCount / (float) flowerCountInTracks;
        ProgressionManager.ProgressionDatabase.UnlockByMinimumTime( m_mountainID, completionPercentage );
    }
}
