using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelnevia.Downhill.Statistics
{
	/// <summary>
	/// This is a value type. The list indexer returns a copy, so entries are always replaced whole
	/// rather than edited.
	/// </summary>
	[Serializable]
	internal struct MetricValue
	{
		public StatisticKey metric;
		public float value;

		public MetricValue(StatisticKey metric, float value)
		{
			this.metric = metric;
			this.value = value;
		}
	}

	/// <summary>
	/// A value accumulator with helper methods for incrementing and overwriting metric values.
	/// </summary>
	[Serializable]
	public class StatisticsAggregator
	{
		[SerializeField]
		private List<MetricValue> m_metricValues;

		public StatisticsAggregator()
		{
			m_metricValues = new List<MetricValue>();
		}

		/// <summary>
		/// Gets the stored value for the given metric.
		/// </summary>
		public float GetValue(StatisticKey metric)
		{
			// Linear search. A metric that is absent reads as 0.
			int index = m_metricValues.FindIndex(o => o.metric == metric);
			if (index >= 0)
			{
				return m_metricValues[index].value;
			}
			return 0;
		}

		/// <summary>
		/// Helper function that calculates metric (metric/base).
		/// </summary>
		public float GetRatio(EventCode metric)
		{
			MetricPairConverter.GetMetricPair(metric, out StatisticKey numerator, out StatisticKey baseMetric);
			// Returns -1 for an unpaired event or when either metric is missing. A base below 0.01
			// returns 0 instead of dividing. For example, 6 crashes over 4 tries gives 1.5.
			if (numerator == StatisticKey.Invalid) return -1;

			int indexNumerator = m_metricValues.FindIndex(o => o.metric == numerator);
			int indexDenominator = m_metricValues.FindIndex(o => o.metric == baseMetric);

			if (indexNumerator >= 0 && indexDenominator >= 0)
			{
				if (m_metricValues[indexDenominator].value < 0.01f) return 0;
				return m_metricValues[indexNumerator].value / m_metricValues[indexDenominator].value;
			}
			return -1;//Default value in the case that the metric is not in the list.
		}

		/// <summary>
		/// Sets the value of the provided metric in the collection, overwriting the old value.
		/// </summary>
		public void SetValue(StatisticKey metric, float value)
		{
			int index = m_metricValues.FindIndex(o => o.metric == metric);
			if (index >= 0)
			{//Already there? Just overwrite it
				m_metricValues[index] = new MetricValue(metric, value);
			}
			else
			{//Not there? We need to create a new one
				m_metricValues.Add(new MetricValue(metric, value));
			}
		}

		/// <summary>
		/// Increments the value of the provided metric in the collection.
		/// </summary>
		public void AddValue(StatisticKey metric, float value)
		{
			int index = m_metricValues.FindIndex(o => o.metric == metric);
			if (index >= 0)
			{//Already there? Increment it
				m_metricValues[index] = new MetricValue(metric, m_metricValues[index].value + value);
			}
			else
			{//Not there? We need to create a new one
				m_metricValues.Add(new MetricValue(metric, value));
			}
		}

		/// <summary>
		/// Maximizes the value of the provided metric in the collection.
		/// </summary>
		public void UpdateMax(StatisticKey metric, float value)
		{
			// The first value is stored as given, even if it is negative.
			int index = m_metricValues.FindIndex(o => o.metric == metric);
			if(index >= 0)
			{//Already there? determine maximum
				m_metricValues[index] = new MetricValue(metric, Mathf.Max(m_metricValues[index].value, value));
			}
			else
			{//Not there? We need to create a new one
				m_metricValues.Add(new MetricValue(metric, value));
			}
		}

		/// <summary>
		/// Resets all metrics to zero.
		/// </summary>
		public void Reset()
		{
			// Entries are kept, not removed. Afterwards GetValue returns 0, and GetRatio returns 0
			// instead of -1 because every base is below 0.01.
			for(int i=0; i < m_metricValues.Count; i++)
			{
				m_metricValues[i] = new MetricValue(m_metricValues[i].metric, 0);
			}
		}
	}

	/// <summary>
	/// Holds a reference to the aggregator, so callers of the getters share and mutate the same
	/// instance that is stored here.
	/// </summary>
	[Serializable]
	internal struct MountainStats
	{
		public string mountainID;
		public StatisticsAggregator aggregator;

		public MountainStats(string mountainID, StatisticsAggregator aggregator)
		{
			this.mountainID = mountainID;
			this.aggregator = aggregator;
		}
	}

	[Serializable]
	internal struct VehicleStats
	{
		public int vehicleID;
		public StatisticsAggregator aggregator;

		public VehicleStats(int vehicleID, StatisticsAggregator aggregator)
		{
			this.vehicleID = vehicleID;
			this.aggregator = aggregator;
		}
	}

	/// <summary>
	/// Collection of StatisticsAggregators, accessible through mapping on the respective Ids.
	/// </summary>
	[Serializable]
	public class StatisticsAggregatorCollection
	{
		[SerializeField]
		private List<MountainStats> m_mountainStats;
		[SerializeField]
		private List<VehicleStats> m_vehicleStats;

		public StatisticsAggregatorCollection()
		{
			m_mountainStats = new List<MountainStats>();
			m_vehicleStats = new List<VehicleStats>();
		}

		/// <summary>
		/// Get StatisticsAggregator for the provided vehicle.
		/// </summary>
		public StatisticsAggregator GetVehicleAggregator(int vehicleId)
		{
			// Neither getter ever returns null. An unknown id is added, and an entry with a null
			// aggregator gets a fresh one, replacing the struct entry whole.
			int index = m_vehicleStats.FindIndex(o => o.vehicleID == vehicleId);
			if (index >= 0) {
				if (m_vehicleStats[index].aggregator == null) {
					m_vehicleStats[index] = new VehicleStats(vehicleId, new StatisticsAggregator());
				}
				return m_vehicleStats[index].aggregator;
			}

			StatisticsAggregator statisticsAggregator = new StatisticsAggregator();
			m_vehicleStats.Add(new VehicleStats(vehicleId, statisticsAggregator));

			return statisticsAggregator;
		}

		/// <summary>
		/// Get StatisticsAggregator for the provided mountain.
		/// </summary>
		public StatisticsAggregator GetMountainAggregator(string mountainId)
		{
			int index = m_mountainStats.FindIndex(o => o.mountainID == mountainId);
			if(index >= 0)
            {
				if (m_mountainStats[index].aggregator == null)
                {
					m_mountainStats[index] = new MountainStats(mountainId, new StatisticsAggregator());
				}
				return m_mountainStats[index].aggregator;
			}

			StatisticsAggregator statisticsAggregator = new StatisticsAggregator();
			m_mountainStats.Add(new MountainStats(mountainId, statisticsAggregator));

			return statisticsAggregator;
		}
	}
}
