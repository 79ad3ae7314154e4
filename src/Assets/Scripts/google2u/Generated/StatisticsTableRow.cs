/*
 * Holds one row of typed statistics, built from seven numeric strings that the constructor parses
 * into public fields. The constructor is the only place the fields are filled; the indexer,
 * GetStringDataByIndex, GetStringData and ToString all read them back as text. Columns are
 * reachable by position (0–6, in declaration order) or by exact column name. A value that fails to
 * parse is logged and its field stays at its default of zero, so a row is still built from bad
 * input.
 */
using System;
using System.Globalization;

/// @cond
namespace Google2u
{
	/// <summary>
	/// Strongly typed Row class for StatisticsTable
	/// </summary>
	[Serializable]
	public class StatisticsRow : IGoogle2uRow
	{
		/// <summary>
		/// Each field keeps its default of 0 (or 0f) when its matching constructor string fails to
		/// parse.
		/// </summary>
		public int _Price;
		public float _Speed;
		public float _Accelerate;
		public float _Brake;
		public float _Handling;
		public float _Grip;
		public float _Weight;
		
		// constructor
		public StatisticsRow(
			string __GOOGLEFU_ID,
			string __Price,
			string __Speed,
			string __Accelerate,
			string __Brake,
			string __Handling,
			string __Grip,
			string __Weight)
		{
			int l_Price;
			// NumberStyles.Any with the invariant culture accepts separators and signs, so "1,200"
			// becomes 1200. For "abc" an error is logged and parsing carries on with the next
			// column, so one bad cell never stops the others.
			if (Int32.TryParse( __Price , NumberStyles.Any, CultureInfo.InvariantCulture, out l_Price ))
				_Price = l_Price;
			else
				UnityEngine.Debug.LogError("Failed To Convert _Price string: " + __Price + " to int");
			
			float l_Speed;
			// The invariant culture makes "3.5" parse to 3.5f on every machine, whatever its
			// regional settings.
			if (Single.TryParse( __Speed , NumberStyles.Any, CultureInfo.InvariantCulture, out l_Speed ))
				_Speed = l_Speed;
			else
				UnityEngine.Debug.LogError("Failed To Convert _Speed string: " + __Speed + " to float");
			
			float l_Accelerate;
			if (Single.TryParse( __Accelerate , NumberStyles.Any, CultureInfo.InvariantCulture, out l_Accelerate ))
				_Accelerate = l_Accelerate;
			else
				UnityEngine.Debug.LogError("Failed To Convert _Accelerate string: " + __Accelerate + " to float");
			
			float l_Brake;
			if (Single.TryParse( __Brake , NumberStyles.Any, CultureInfo.InvariantCulture, out l_Brake ))
				_Brake = l_Brake;
			else
				UnityEngine.Debug.LogError("Failed To Convert _Brake string: " + __Brake + " to float");
			
			float l_Handling;
			if (Single.TryParse( __Handling , NumberStyles.Any, CultureInfo.InvariantCulture, out l_Handling ))
				_Handling = l_Handling;
			else
				UnityEngine.Debug.LogError("Failed To Convert _Handling string: " + __Handling + " to float");
			
			float l_Grip;
			if (Single.TryParse( __Grip , NumberStyles.Any, CultureInfo.InvariantCulture, out l_Grip ))
				_Grip = l_Grip;
			else
				UnityEngine.Debug.LogError("Failed To Convert _Grip string: " + __Grip + " to float");
			
			float l_Weight;
			if (Single.TryParse( __Weight , NumberStyles.Any, CultureInfo.InvariantCulture, out l_Weight ))
				_Weight = l_Weight;
			else
				UnityEngine.Debug.LogError("Failed To Convert _Weight string: " + __Weight + " to float");
		}
		
		public int Length
		{
			// Must equal the number of cases in GetStringDataByIndex (0 to 6), or callers
			// iterating by Length would miss or overrun columns.
			get { return 7 ; }
		}
		
		public string this[int i] 
		{
			get 
			{
				return GetStringDataByIndex( i );
			}
		}
		
		public string GetStringDataByIndex(int index)
		{
			string l_str = string.Empty;
			// Index order follows field declaration order: 0 is Price, 6 is Weight.
			switch (index)
			{
				
				case 0:
				l_str = _Price.ToString();
				break;
				
				case 1:
				l_str = _Speed.ToString();
				break;
				
				case 2:
				l_str = _Accelerate.ToString();
				break;
				
				case 3:
				l_str = _Brake.ToString();
				break;
				
				case 4:
				l_str = _Handling.ToString();
				break;
				
				case 5:
				l_str = _Grip.ToString();
				break;
				
				case 6:
				l_str = _Weight.ToString();
				break;
				
				
				// Out-of-range indexes such as -1 or 7 return an empty string rather than
				// throwing.
				default:
				break;
			}
			return l_str;
		}
		
		public string GetStringData(string colID)
		{
			string l_str = string.Empty;
			// Matching is exact and case-sensitive, so "price" falls to the default and yields an
			// empty string.
			switch (colID)
			{
				case "Price":
				l_str = _Price.ToString();
				break;
				
				case "Speed":
				l_str = _Speed.ToString();
				break;
				
				case "Accelerate":
				l_str = _Accelerate.ToString();
				break;
				
				case "Brake":
				l_str = _Brake.ToString();
				break;
				
				case "Handling":
				l_str = _Handling.ToString();
				break;
				
				case "Grip":
				l_str = _Grip.ToString();
				break;
				
				case "Weight":
				l_str = _Weight.ToString();
				break;
				
				
				default:
				break;
			}
			return l_str;
		}
		
		/// <summary>
		/// ToString() on each field uses the current culture, so text may differ from the invariant
		/// form parsed in, such as "3,5" instead of "3.5".
		/// </summary>
		public override string ToString()
		{
			string l_retString = string.Empty;
			l_retString += "{Price : " + _Price.ToString() + "} ";
			l_retString += "{Speed : " + _Speed.ToString() + "} ";
			l_retString += "{Accelerate : " + _Accelerate.ToString() + "} ";
			l_retString += "{Brake : " + _Brake.ToString() + "} ";
			l_retString += "{Handling : " + _Handling.ToString() + "} ";
			l_retString += "{Grip : " + _Grip.ToString() + "} ";
			l_retString += "{Weight : " + _Weight.ToString() + "} ";
			return l_retString;
		}
	}
}
/// @endcond
