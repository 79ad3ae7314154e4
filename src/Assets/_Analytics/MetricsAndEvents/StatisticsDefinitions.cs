/// <summary>
/// Maps ratio-style event codes to the pair of statistics whose quotient gives them; for example,
/// AverageSpeed is GENERAL_DISTANCE over GENERAL_TIME. Both outputs start as StatisticKey.Invalid
/// and stay that way for any code without a case. StatisticsAggregator.GetRatio checks the
/// numerator for Invalid and returns -1 in that case. Six codes are mapped, and two of them share
/// GENERAL_CRASHES as the numerator, divided by tries in one case and by completed runs in the
/// other.
/// </summary>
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
					numerator = StatisticKey.GENERAL_CRASHES;
					baseMetric = StatisticKey.GENERAL_TRIES;
					break;
				}
			case EventCode.CrashesPerRunFinished:
				{
					numerator = StatisticKey.GENERAL_CRASHES;
					baseMetric = StatisticKey.GENERAL_RUNS_WITH_COMPLETIONS;
					break;
				}
			case EventCode.AirDistancePerTime:
				{
					numerator = StatisticKey.GENERAL_JUMP_DISTANCE;
					baseMetric = StatisticKey.GENERAL_TIME;
					break;
				}
			case EventCode.AverageSpeed:
				{
					numerator = StatisticKey.GENERAL_DISTANCE;
					baseMetric = StatisticKey.GENERAL_TIME;
					break;
				}
			case EventCode.AirDistanceRatio:
				{
					numerator = StatisticKey.GENERAL_JUMP_DISTANCE;
					baseMetric = StatisticKey.GENERAL_DISTANCE;
					break;
				}
			case EventCode.OffTrailRatio:
				{
					numerator = StatisticKey.OffTrailDistance;
					baseMetric = StatisticKey.GENERAL_DISTANCE;
					break;
				}
		}
	}
}
