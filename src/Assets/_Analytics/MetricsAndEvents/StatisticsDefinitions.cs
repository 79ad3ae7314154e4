public static class MetricPairConverter
{
	/// <summary>
	/// Gets the numerator and base metric for the given event code.
	/// </summary>
	public static void GetMetricPair(EventCode eventCode, out StatisticKey numerator, out StatisticKey baseMetric)
	{
		numerator = StatisticKey.Invalid;
		baseMetric = StatisticKey.Invalid;

		switch(eventCode)
		{
			case EventCode.CrashesPerRunStarted:
				{
					numerator = StatisticKey.Crashes;
					baseMetric = StatisticKey.RunsStarted;
					break;
				}
			case EventCode.CrashesPerRunFinished:
				{
					numerator = StatisticKey.Crashes;
					baseMetric = StatisticKey.RunsFinished;
					break;
				}
			case EventCode.AirDistancePerTime:
				{
					numerator = StatisticKey.AirDistance;
					baseMetric = StatisticKey.RideTime;
					break;
				}
			case EventCode.AverageSpeed:
				{
					numerator = StatisticKey.Distance;
					baseMetric = StatisticKey.RideTime;
					break;
				}
			case EventCode.AirDistanceRatio:
				{
					numerator = StatisticKey.AirDistance;
					baseMetric = StatisticKey.Distance;
					break;
				}
			case EventCode.OffTrailRatio:
				{
					numerator = StatisticKey.OffTrailDistance;
					baseMetric = StatisticKey.Distance;
					break;
				}
		}
	}
}
