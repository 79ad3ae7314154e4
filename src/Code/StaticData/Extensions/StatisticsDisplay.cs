/*
 * Shows a fixed set of 31 statistic rows for one selected aggregator at a time, cycling through a
 * category list made of all mountains combined, each enabled mountain and each unlocked vehicle.
 * Initialize collects the row views from the children, and RefreshStatistics rebuilds the category
 * list and its matching display names. ShowStatistics or the next and previous handlers then pick
 * a category and fill the rows. RefreshStatistics must run before any selection, because selection
 * indexes the lists it builds. The selected index survives refreshes and hides, so reopening
 * returns to the last category.
 */
using Pelnevia.Downhill;
using Pelnevia.Downhill.Config;
using Pelnevia.Downhill.Statistics;
using Pelnevia.Downhill.Vehicle.Configuration;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Google2u;

public class StatisticsDisplay : MonoBehaviour
{

    [SerializeField] private TextMeshProUGUI m_statisticsSelectionLabel;

    /// <summary>
    /// Index into statisticsCategory and categoryDisplayNames; it must lie between 0 and the list
    /// count minus one when SelectStatistic runs.
    /// </summary>
    private int selectedStatisticsCategory = 0;

    [SerializeField] private List<ProgressionScreenStatisticsEntry> m_statisticsEntries = new List<ProgressionScreenStatisticsEntry>();

    /// <summary>
    /// Parallel to categoryDisplayNames: entry i of each describes the same category.
    /// </summary>
    private List<StatisticsAggregator> statisticsCategory = new List<StatisticsAggregator>();

    /// <summary>
    /// Holds localization keys, not final text; they are translated when the selection label is
    /// updated.
    /// </summary>
    private List<string> categoryDisplayNames = new List<string>();

    /// <summary>
    /// Only gathers row views; the category lists stay empty until RefreshStatistics runs.
    /// </summary>
    public void Initialize()
    {

        ReloadStatisticsList();
    }

    public void RefreshStatistics()
    {
        // Vehicles and mountains are filtered first, then both category lists are rebuilt in a
        // fixed order.
        List<VehicleConfiguration> available_vehicles_stats = new List<VehicleConfiguration>();
        List<Mountain> avaliable_mountains_stats = new List<Mountain>();
        available_vehicles_stats.Clear();

        List<VehicleConfiguration> available_vehicles = GameConfig.ActiveConfig.vehicleDB.GetVehicleConfigurations();

        for (int i = 0; i < available_vehicles.Count; i++)
        {
            // Only vehicles flagged unlocked get a statistics category.
            if (available_vehicles[i].unlocked)
            {
                available_vehicles_stats.Add(available_vehicles[i]);
            }
        }

        avaliable_mountains_stats.Clear();

        for (int i = 0; i < TrackSelector.MountainCount; i++)
        {
            // Mountains are included only when they are enabled for the active mode.
            if (TrackSelector.GetMountain(i).IsEnabledForActiveMode)
            {
                avaliable_mountains_stats.Add(TrackSelector.GetMountain(i));
            }
        }

        statisticsCategory.Clear();
        categoryDisplayNames.Clear();

        // Index 0 is always the all-mountains aggregator, followed by the mountains and then the
        // vehicles. With 2 enabled mountains and 1 unlocked vehicle the list is global, mountain,
        // mountain, vehicle, at indices 0 to 3.
        statisticsCategory.Add(StatsTracker.GlobalAggregator);
        categoryDisplayNames.Add(LocalizationTable.rowIds.STATISTIC_ALLMOUNTAINS.ToString());

        for (int i = 0; i < avaliable_mountains_stats.Count; i++)
        {
            statisticsCategory.Add(StatsTracker.AggregatorCollection.GetMountainAggregator(avaliable_mountains_stats[i].Name));
            // Mountain names come from their details title and vehicle names from nameLocaKey;
            // both pass through Localizer.Translate only when selected.
            categoryDisplayNames.Add(avaliable_mountains_stats[i].Details.Title);
        }

        for (int i = 0; i < available_vehicles_stats.Count; i++)
        {
            statisticsCategory.Add(StatsTracker.AggregatorCollection.GetVehicleAggregator(available_vehicles_stats[i].ID));
            categoryDisplayNames.Add(available_vehicles_stats[i].nameLocaKey);
        }
    }

    /// <summary>
    /// Show the display and select the current statistics category
    /// </summary>
    public void ShowStatistics()
    {
        gameObject.SetActive(true);
        GetComponent<UIFadeMover>().SetupBlendableAnimation(256, 0.5f, DG.Tweening.Ease.OutBack, -1);
        GetComponent<UIFadeMover>().SetupFadeIn(0.5f, DG.Tweening.Ease.InExpo);

        // Re-applies the stored index so the rows and the label match the current category each
        // time the display appears.
        SelectStatistic(selectedStatisticsCategory);
    }

    /// <summary>
    /// Hide the display
    /// </summary>
    public void HideStatistics()
    {
        gameObject.SetActive(false);
    }

    private void ReloadStatisticsList()
    {

        m_statisticsEntries.Clear();
        // Rows are taken from all children, inactive ones included, in hierarchy order. That order
        // decides which row gets which statistic in UpdateStatisticsEntries, which fills slots 0
        // to 30, so at least 31 rows are needed.
        m_statisticsEntries = GetComponentsInChildren<ProgressionScreenStatisticsEntry>(true).ToList();

    }

    public void OnNextStatisticsCategory()
    {
        // Wraps forward: with 4 categories, index 3 goes back to 0.
        if (selectedStatisticsCategory + 1 < statisticsCategory.Count)
        {
            selectedStatisticsCategory++;
        }
        else
        {
            selectedStatisticsCategory = 0;
        }

        SelectStatistic(selectedStatisticsCategory);

    }

    public void OnPreviousStatisticsCategory()
    {
        if (selectedStatisticsCategory > 0)
        {
            selectedStatisticsCategory--;
        }
        else
        {
            // Wraps backward: with 4 categories, index 0 goes to 3.
            selectedStatisticsCategory = statisticsCategory.Count - 1;
        }

        SelectStatistic(selectedStatisticsCategory);
    }

    public void SelectStatistic(int index)
    {
        // The index is stored first because UpdateStatisticsSelection reads the field rather than
        // a parameter.
        selectedStatisticsCategory = index;
        UpdateStatisticsEntries(selectedStatisticsCategory);
        UpdateStatisticsSelection();
    }

    private void UpdateStatisticsSelection()
    {
        // Translates the stored key, e.g. the all-mountains row id at index 0.
        m_statisticsSelectionLabel.text = Localizer.Translate(categoryDisplayNames[selectedStatisticsCategory]);
    }

    private void UpdateStatisticsEntries(int currentID)
    {

        // Every row reads from this one aggregator, so switching category changes all 31 values
        // together.
        StatisticsAggregator currentStastics = statisticsCategory[currentID];

#pragma warning disable
        // Reassigned before each row, each time with a label translated from a localization row
        // id.
        string value_name = string.Empty;
#pragma warning restore
        value_name = Localizer.Translate(LocalizationTable.rowIds.STATISTIC_TOTALTIME.ToString());
        // The "0" format rounds to a whole number with no decimals, e.g. 12.6 shows as "13"; every
        // row below uses the same format.
        m_statisticsEntries[0].UpdateEntry(value_name, currentStastics.GetValue(StatisticKey.GENERAL_TIME).ToString("0"));

        value_name = Localizer.Translate(LocalizationTable.rowIds.STATISTIC_TOTALPLAYTIME.ToString());
        // Slots 0 to 7 hold general totals and per-run or per-section maxima for time, runs,
        // sections, resets and tries.
        m_statisticsEntries[1].UpdateEntry(value_name, currentStastics.GetValue(StatisticKey.GENERAL_PLAYTIME).ToString("0"));

        value_name = Localizer.Translate(LocalizationTable.rowIds.STATISTIC_TOTALCOMPLETEDRUNS.ToString());
        m_statisticsEntries[2].UpdateEntry(value_name, currentStastics.GetValue(StatisticKey.GENERAL_RUNS_WITH_COMPLETIONS).ToString("0"));

        value_name = Localizer.Translate(LocalizationTable.rowIds.STATISTIC_TOTALCOMPLETEDSECTIONS.ToString());
        m_statisticsEntries[3].UpdateEntry(value_name, currentStastics.GetValue(StatisticKey.GENERAL_RUN_SECTIONS_COMPLETED).ToString("0"));

        value_name = Localizer.Translate(LocalizationTable.rowIds.STATISTIC_TOTALRESETS.ToString());
        m_statisticsEntries[4].UpdateEntry(value_name, currentStastics.GetValue(StatisticKey.GENERAL_RESETS).ToString("0"));

        value_name = Localizer.Translate(LocalizationTable.rowIds.STATISTIC_TOTALTRIES.ToString());
        m_statisticsEntries[5].UpdateEntry(value_name, currentStastics.GetValue(StatisticKey.GENERAL_TRIES).ToString("0"));

        value_name = Localizer.Translate(LocalizationTable.rowIds.STATISTIC_MAXTRIESPERRUN.ToString());
        m_statisticsEntries[6].UpdateEntry(value_name, currentStastics.GetValue(StatisticKey.MAX_TRIES_PER_RUN).ToString("0"));

        value_name = Localizer.Translate(LocalizationTable.rowIds.STATISTIC_MAXTRIESPERSECTION.ToString());
        m_statisticsEntries[7].UpdateEntry(value_name, currentStastics.GetValue(StatisticKey.MAX_TRIES_PER_SECTION).ToString("0"));

        value_name = Localizer.Translate(LocalizationTable.rowIds.STATISTIC_MAXTRAVELTIMEINRUN.ToString());
        // Slots 8 to 12 cover travel: longest time in one run, total distance, longest distance in
        // one run and total ascent and descent.
        m_statisticsEntries[8].UpdateEntry(value_name, currentStastics.GetValue(StatisticKey.MAX_TIME_IN_RUN).ToString("0"));

        value_name = Localizer.Translate(LocalizationTable.rowIds.STATISTIC_TOTALDISTANCE.ToString());
        m_statisticsEntries[9].UpdateEntry(value_name, currentStastics.GetValue(StatisticKey.GENERAL_DISTANCE).ToString("0"));

        value_name = Localizer.Translate(LocalizationTable.rowIds.STATISTIC_MAXTRAVELDISTANCEINRUN.ToString());
        m_statisticsEntries[10].UpdateEntry(value_name, currentStastics.GetValue(StatisticKey.MAX_DISTANCE_IN_RUN).ToString("0"));

        value_name = Localizer.Translate(LocalizationTable.rowIds.STATISTIC_TOTALVERTICALDISTANCEASCENT.ToString());
        m_statisticsEntries[11].UpdateEntry(value_name, currentStastics.GetValue(StatisticKey.GENERAL_DISTANCE_ASCENT).ToString("0"));

        value_name = Localizer.Translate(LocalizationTable.rowIds.STATISTIC_TOTALVERTICALDISTANCEDESCENT.ToString());
        m_statisticsEntries[12].UpdateEntry(value_name, currentStastics.GetValue(StatisticKey.GENERAL_DISTANCE_DESCENT).ToString("0"));

        value_name = Localizer.Translate(LocalizationTable.rowIds.STATISTIC_TOTALDISTANCEWITHOUTBRAKING.ToString());
        m_statisticsEntries[13].UpdateEntry(value_name, currentStastics.GetValue(StatisticKey.DISTANCE_WITHOUT_BRAKING).ToString("0"));

        value_name = Localizer.Translate(LocalizationTable.rowIds.STATISTIC_MAXDISTANCEWITHOUTBRAKING.ToString());
        // Slots 13 to 16 pair a running total with a single best for stretches without braking and
        // without pedalling.
        m_statisticsEntries[14].UpdateEntry(value_name, currentStastics.GetValue(StatisticKey.LONGEST_DISTANCE_WITHOUT_BRAKING).ToString("0"));

        value_name = Localizer.Translate(LocalizationTable.rowIds.STATISTIC_TOTALDISTANCEWITHOUTPEDALING.ToString());
        m_statisticsEntries[15].UpdateEntry(value_name, currentStastics.GetValue(StatisticKey.DISTANCE_WITHOUT_PEDALING).ToString("0"));

        value_name = Localizer.Translate(LocalizationTable.rowIds.STATISTIC_MAXDDISTANCEWITHOUTPEDALING.ToString());
        m_statisticsEntries[16].UpdateEntry(value_name, currentStastics.GetValue(StatisticKey.LONGEST_DISTANCE_WITHOUT_PEDALING).ToString("0"));

        value_name = Localizer.Translate(LocalizationTable.rowIds.STATISTIC_TOTALCRASHES.ToString());
        // Slots 17 to 24 cover crashes: the total, crashes by rocks, trees and water, most in one
        // run, two run-count values and the largest impact.
        m_statisticsEntries[17].UpdateEntry(value_name, currentStastics.GetValue(StatisticKey.GENERAL_CRASHES).ToString("0"));

        value_name = Localizer.Translate(LocalizationTable.rowIds.STATISTIC_TOTALCRASHESAGAINSTROCKS.ToString());
        m_statisticsEntries[18].UpdateEntry(value_name, currentStastics.GetValue(StatisticKey.CRASHES_AGAINST_ROCKS).ToString("0"));

        value_name = Localizer.Translate(LocalizationTable.rowIds.STATISTIC_TOTALCRASHESAGAINSTTREES.ToString());
        m_statisticsEntries[19].UpdateEntry(value_name, currentStastics.GetValue(StatisticKey.CRASHES_AGAINST_TREES).ToString("0"));

        value_name = Localizer.Translate(LocalizationTable.rowIds.STATISTIC_TOTALCRASHESINWATER.ToString());
        m_statisticsEntries[20].UpdateEntry(value_name, currentStastics.GetValue(StatisticKey.CRASHES_IN_WATER).ToString("0"));

        value_name = Localizer.Translate(LocalizationTable.rowIds.STATISTIC_MAXCRASHESINRUN.ToString());
        m_statisticsEntries[21].UpdateEntry(value_name, currentStastics.GetValue(StatisticKey.MAX_CRASHES_IN_RUN).ToString("0"));

        value_name = Localizer.Translate(LocalizationTable.rowIds.STATISTIC_MAXRUNSWITHOUTCRASH.ToString());
        m_statisticsEntries[22].UpdateEntry(value_name, currentStastics.GetValue(StatisticKey.MAX_RUNS_WITHOUT_CRASH).ToString("0"));

        value_name = Localizer.Translate(LocalizationTable.rowIds.STATISTIC_CURRENTRUNSWITHOUTCRASHES.ToString());
        m_statisticsEntries[23].UpdateEntry(value_name, currentStastics.GetValue(StatisticKey.MAX_RUNS_WITHOUT_CRASH_STREAK).ToString("0"));

        

        value_name = Localizer.Translate(LocalizationTable.rowIds.STATISTIC_MAXCRASHIMPACT.ToString());
        m_statisticsEntries[24].UpdateEntry(value_name, currentStastics.GetValue(StatisticKey.MAX_CRASH_IMPACT).ToString("0"));

        value_name = Localizer.Translate(LocalizationTable.rowIds.STATISTIC_TOTALJUMPDISTANCE.ToString());
        // Slots 25 to 30 close with jumps, top speed, sprint time and drop height; slot 30 is the
        // last row filled, so any rows past index 30 keep whatever text they already had.
        m_statisticsEntries[25].UpdateEntry(value_name, currentStastics.GetValue(StatisticKey.GENERAL_JUMP_DISTANCE).ToString("0"));

        value_name = Localizer.Translate(LocalizationTable.rowIds.STATISTIC_MAXJUMPDISTANCE.ToString());
        m_statisticsEntries[26].UpdateEntry(value_name, currentStastics.GetValue(StatisticKey.MAX_JUMP_DISTANCE).ToString("0"));

        value_name = Localizer.Translate(LocalizationTable.rowIds.STATISTIC_MAXSPEED.ToString());
        m_statisticsEntries[27].UpdateEntry(value_name, currentStastics.GetValue(StatisticKey.MAX_SPEED).ToString("0"));

        value_name = Localizer.Translate(LocalizationTable.rowIds.STATISTIC_TOTALSPRINTTIME.ToString());
        m_statisticsEntries[28].UpdateEntry(value_name, currentStastics.GetValue(StatisticKey.GENERAL_SPRINT_TIME).ToString("0"));

        value_name = Localizer.Translate(LocalizationTable.rowIds.STATISTIC_TOTALDROPHEIGHT.ToString());
        m_statisticsEntries[29].UpdateEntry(value_name, currentStastics.GetValue(StatisticKey.GENERAL_DROP_HEIGHT).ToString("0"));

        value_name = Localizer.Translate(LocalizationTable.rowIds.STATISTIC_MAXDROPHEIGHT.ToString());
        m_statisticsEntries[30].UpdateEntry(value_name, currentStastics.GetValue(StatisticKey.MAX_DROP_HEIGHT).ToString("0"));
    }
}
