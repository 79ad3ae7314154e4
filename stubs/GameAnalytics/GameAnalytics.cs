// Stand-in for the GameAnalytics SDK (an outside service, not on these machines): each design event is
// recorded, with its value and fields, as one line of analytics.txt under the persistent data folder
// (DOWNHILL_DATA_PATH) instead of being sent.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace GameAnalyticsSDK
{
	public static class GameAnalytics
	{
		public static string RecordPath
		{
			get { return Path.Combine(Application.persistentDataPath, "analytics.txt"); }
		}

		public static void NewDesignEvent(string eventName, float eventValue, IDictionary<string, object> customFields)
		{
			StringBuilder line = new StringBuilder(eventName);
			line.Append(' ').Append(eventValue.ToString(CultureInfo.InvariantCulture));
			foreach (KeyValuePair<string, object> field in customFields)
				line.Append(' ').Append(field.Key).Append('=').Append(System.Convert.ToString(field.Value, CultureInfo.InvariantCulture));
			File.AppendAllText(RecordPath, line.Append('\n').ToString());
		}
	}
}
