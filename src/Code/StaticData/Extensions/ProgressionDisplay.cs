/*
 * Counts the player's progress in five areas (trails, goals, paint jobs, outfits and flowers) by
 * walking mountains, trails, enabled game modes, the vehicle and rider databases and the profile's
 * unlocks. Each current/overall pair goes, with a translated caption, to its own
 * ProgressionEntryView. RefreshProgression recomputes everything on each call and keeps no totals
 * between calls. ShowProgression and HideProgression only toggle the object, with the show also
 * starting the UIFadeMover animations.
 */
using Pelnevia.Downhill.Config;
using Pelnevia.Downhill.Progression;
using Pelnevia.Downhill.Rider;
using Pelnevia.Downhill.Vehicle.Configuration;
using System.Collections.Generic;
using UnityEngine;
using Google2u;

public class ProgressionDisplay : MonoBehaviour
{
   
    [SerializeField] private ProgressionEntryView m_trailsUnlockedEntry;
    [SerializeField] private ProgressionEntryView m_goalsReachedEntry;
    [SerializeField] private ProgressionEntryView m_paintJobsUnlockedEntry;
    [SerializeField] private ProgressionEntryView m_outfitsUnlockedEntry;
    [SerializeField] private ProgressionEntryView m_flowersFoundEntry;

    public void ShowProgression()
    {
        gameObject.SetActive(true);
        GetComponent<UIFadeMover>().SetupBlendableAnimation(256, 0.5f, DG.Tweening.Ease.OutBack, -1);
        GetComponent<UIFadeMover>().SetupFadeIn(0.5f, DG.Tweening.Ease.InExpo);
    }

    public void HideProgression()
    {
        gameObject.SetActive(false);
    }

    public void RefreshProgression()
    {
        int current_unlocked_trails = 0;
        int overall_trails = 0;

        // A trail counts as unlocked only if it is active for the first enabled game mode on both
        // sides, while every trail of every mountain adds to the total.
        for (int i = 0; i < TrackSelector.MountainCount; i++)
        {
            overall_trails += TrackSelector.GetMountain(i).TrailCount;

            for (int j = 0; j < TrackSelector.GetMountain(i).TrailCount; j++)
            {
                if (TrackSelector.GetMountain(i).GetTrail(j).IsActive(GameConfig.ActiveConfig.enabledGameModes[0].ID, Sides.Both))
                {
                    current_unlocked_trails++;
                }
            }
        }
        m_trailsUnlockedEntry.SetProgress(Localizer.Translate(LocalizationTable.rowIds.PROGRESSION_TRAILSUNLOCKED.ToString()), current_unlocked_trails, overall_trails);


        // goals
        int current_goals = 0;
        int overall_goals = 0;

        for (int i = 0; i < TrackSelector.MountainCount; i++)
        {
            for (int j = 0; j < TrackSelector.GetMountain(i).TrailCount; j++)
            {
                // Goals are summed over each mountain, trail and enabled game mode, so a trail
                // with 2 goal entries in each of 3 modes adds 6 to the total.
                for (int k = 0; k < GameConfig.ActiveConfig.enabledGameModes.Length; k++)
                {
                    List<ProgressionEntry> goals = ProgressionManager.ProgressionDatabase.FindEntries(TrackSelector.GetMountain(i).GetTrail(j).Name, GameConfig.ActiveConfig.enabledGameModes[k].ID, Sides.Both);

                    overall_goals += goals.Count;

                    for (int l = 0; l < goals.Count; l++)
                    {
                        if (goals[l].IsUnlocked)
                        {
                            current_goals++;
                        }
                    }
                }

            }
        }

        m_goalsReachedEntry.SetProgress(Localizer.Translate(LocalizationTable.rowIds.PROGRESSION_GOALSREACHED.ToString()), current_goals, overall_goals);
        //paintjobs unlocked
        int current_paintjobs = 0;
        int overall_paintjobs = 0;


        List<VehicleConfiguration> unlockable_vehicles = GameConfig.ActiveConfig.vehicleDB.GetVehicleConfigurations();

        for (int i = 0; i < unlockable_vehicles.Count; i++)
        {

            List<VehicleCustomizationVariant> cosmetics = unlockable_vehicles[i].GetVariants();


            // The total counts the variants of every vehicle, but only variants of unlocked
            // vehicles can count as unlocked: an unlocked vehicle with 3 variants (2 unlocked)
            // plus a locked vehicle with 4 variants gives 2 / 7.
            overall_paintjobs += cosmetics.Count;

            if (unlockable_vehicles[i].unlocked)
            {


                for (int j = 0; j < cosmetics.Count; j++)
                {
                    if (cosmetics[j].unlocked == true)
                    {
                        current_paintjobs++;
                    }
                }
            }
        }

        m_paintJobsUnlockedEntry.SetProgress(Localizer.Translate(LocalizationTable.rowIds.PROGRESSION_PAINTJOBSUNLOCKED.ToString()), current_paintjobs, overall_paintjobs);


        // outfits unlocked

        int current_outfits = 0;

        List<RiderSkinConfiguration> riders = GameConfig.ActiveConfig.riderDB.GetConfigurations();
        // Each rider skin configuration counts as one outfit, whether unlocked or not.
        int overall_outfits = riders.Count;

        for (int i = 0; i < riders.Count; i++)
        {
            if (riders[i].unlocked)
            {
                current_outfits++;
            }
        }
        m_outfitsUnlockedEntry.SetProgress(Localizer.Translate(LocalizationTable.rowIds.PROGRESSION_OUTFITSUNLOCKED.ToString()), current_outfits, overall_outfits);


        // flowers found
        int current_flowers = 0;
        int overall_flowers = 0;
        

        for (int i = 0; i < TrackSelector.MountainCount; i++)
        {
            
            // Per mountain, the total is its runs in the SmallBag category, and the found count
            // comes from the profile's item unlocks under that mountain's name in the same
            // category.
            int overall_collectables = TrackSelector.GetMountain(i).CountRunsInCategory(SessionState.SmallBag);
            int current_collectables = SettingsManager.ProfileStore.Data.Unlocks.CountItemUnlocks(TrackSelector.GetMountain(i).Name, SessionState.SmallBag);
            

            overall_flowers += overall_collectables;
            current_flowers += current_collectables;
        }

        m_flowersFoundEntry.SetProgress(Localizer.Translate(LocalizationTable.rowIds.PROGRESSION_FLOWERSFOUND.ToString()), current_flowers, overall_flowers);
       
    }
}
