/*
 * Builds three fixed lookup tables of bike parts (brakes, frames, gears) from string literals.
 * Each row type parses its strings into typed fields once, in its constructor. A cell that fails
 * to parse is logged and its field keeps its default. A row can hand any value back as a string,
 * by column index or by column name. Each table is a lazily built singleton whose private
 * constructor adds rows in rowIds order, so its lookups turn an enum value, or an enum name parsed
 * from a string, straight into a list index.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Google2u {
/// <summary>
/// One brakes row. The ten typed fields are columns 0 to 9, in the order the constructor, indexer
/// and name lookup all use.
/// </summary>
[Serializable]
public class BrakesRow : IGoogle2uRow {
	/// <summary>
	/// Prefab name, stored with surrounding whitespace trimmed.
	/// </summary>
	public string _Prefab;
	/// <summary>
	/// Parsed from "TRUE" or "FALSE"; stays false if the cell cannot be parsed.
	/// </summary>
	public bool	_Available;
	public bool	_Default;
	/// <summary>
	/// Price is the only integer column; the six columns after it are floats.
	/// </summary>
	public int	_Price;
	public float	_Speed;
	public float	_Accelerate;
	public float	_Brake;
	public float	_Handling;
	public float	_Grip;
	public float	_Weight;

	/// <summary>
	/// Parses one sheet row given as strings; the first argument is the row id and is not stored.
	/// Each cell is parsed on its own, so a bad cell only logs an error and leaves that field at
	/// false or 0 while the others still load. A null prefab string throws, because Trim is called
	/// on it.
	/// </summary>
	public BrakesRow(
		string __GOOGLEFU_ID,
		string __Prefab,
		string __Available,
		string __Default,
		string __Price,
		string __Speed,
		string __Accelerate,
		string __Brake,
		string __Handling,
		string __Grip,
		string __Weight
		)
		{
			_Prefab = __Prefab.Trim();
			// Boolean.TryParse ignores case and surrounding whitespace, so "TRUE" and "FALSE" give
			// true and false; any other text, such as "yes" or "1", fails and is logged.
			if( Boolean.TryParse( __Available, out _Available ) == false ) {
				Debug.LogError("Failed To Convert _Available string: " + __Available + " to bool");
			}
			if( Boolean.TryParse( __Default, out _Default ) == false ) {
				Debug.LogError("Failed To Convert _Default string: " + __Default + " to bool");
			}
			// NumberStyles.Any with the invariant culture reads commas as group separators and '.'
			// as the decimal point whatever the device locale, so "1,000" gives 1000 and "160"
			// gives 160.
			if( Int32.TryParse( __Price, NumberStyles.Any, CultureInfo.InvariantCulture, out _Price ) == false ) {
				Debug.LogError("Failed To Convert _Price string: " + __Price + " to int");
			}
			// Floats use the same culture-independent rules, so "2.5" parses to 2.5 regardless of
			// device settings.
			if( Single.TryParse( __Speed, NumberStyles.Any, CultureInfo.InvariantCulture, out _Speed ) == false ) {
				Debug.LogError("Failed To Convert _Speed string: " + __Speed + " to float");
			}
			if( Single.TryParse( __Accelerate, NumberStyles.Any, CultureInfo.InvariantCulture, out _Accelerate ) == false ) {
				Debug.LogError("Failed To Convert _Accelerate string: " + __Accelerate + " to float");
			}
			if( Single.TryParse( __Brake, NumberStyles.Any, CultureInfo.InvariantCulture, out _Brake ) == false ) {
				Debug.LogError("Failed To Convert _Brake string: " + __Brake + " to float");
			}
			if( Single.TryParse( __Handling, NumberStyles.Any, CultureInfo.InvariantCulture, out _Handling ) == false ) {
				Debug.LogError("Failed To Convert _Handling string: " + __Handling + " to float");
			}
			if( Single.TryParse( __Grip, NumberStyles.Any, CultureInfo.InvariantCulture, out _Grip ) == false ) {
				Debug.LogError("Failed To Convert _Grip string: " + __Grip + " to float");
			}
			if( Single.TryParse( __Weight, NumberStyles.Any, CultureInfo.InvariantCulture, out _Weight ) == false ) {
				Debug.LogError("Failed To Convert _Weight string: " + __Weight + " to float");
			}
		} // BrakesRow()
		/// <summary>
		/// Count of data columns, which sets the valid indexer range of 0 to 9; the id column is
		/// not counted.
		/// </summary>
		public int Length {
			get {
				return 10;
			}
		} // Length
		/// <summary>
		/// Read-only access to a column by position, handed to GetStringDataByIndex.
		/// </summary>
		public string this[int i] {
			get {
				return GetStringDataByIndex( i );
			} // get
		} // this[]
		/// <summary>
		/// Maps a position to its field in constructor order and formats it with that field's
		/// ToString. An index outside 0 to 9, including a negative one, matches no case and gives
		/// an empty string rather than throwing.
		/// </summary>
		public string GetStringDataByIndex( int index ) {
			string strValue = string.Empty;
			switch( index ) {
			case 0:
				strValue = _Prefab.ToString();
				break;
			case 1:
				// Booleans come back as "True" or "False", not in the sheet's upper-case spelling.
				strValue = _Available.ToString();
				break;
			case 2:
				strValue = _Default.ToString();
				break;
			case 3:
				strValue = _Price.ToString();
				break;
			case 4:
				// Floats are formatted with the current culture, so 2.5 may read "2,5" on some
				// devices even though it was parsed with the invariant culture.
				strValue = _Speed.ToString();
				break;
			case 5:
				strValue = _Accelerate.ToString();
				break;
			case 6:
				strValue = _Brake.ToString();
				break;
			case 7:
				strValue = _Handling.ToString();
				break;
			case 8:
				strValue = _Grip.ToString();
				break;
			case 9:
				strValue = _Weight.ToString();
				break;
			}
			return strValue;
		} // GetStringDataByIndex()
		/// <summary>
		/// Same lookup keyed by column name. Matching is exact and case-sensitive, so "price" or
		/// any unknown name returns an empty string.
		/// </summary>
		public string GetStringData( string colID ) {
			string strValue = string.Empty;
				switch( colID ) {
				case "Prefab":
				strValue = _Prefab.ToString();
				break;
				case "Available":
				strValue = _Available.ToString();
				break;
				case "Default":
				strValue = _Default.ToString();
				break;
				case "Price":
				strValue = _Price.ToString();
				break;
				case "Speed":
				strValue = _Speed.ToString();
				break;
				case "Accelerate":
				strValue = _Accelerate.ToString();
				break;
				case "Brake":
				strValue = _Brake.ToString();
				break;
				case "Handling":
				strValue = _Handling.ToString();
				break;
				case "Grip":
				strValue = _Grip.ToString();
				break;
				case "Weight":
				strValue = _Weight.ToString();
				break;
				}
			return strValue;
		} // GetStringData()

		/// <summary>
		/// Debug text with every column as a {Name : value} pair, separated by spaces and ending in
		/// a space. For example, the BR_DISC row starts "{Prefab : discBrakes} {Available : True}".
		/// </summary>
		public override string ToString() {
			string str = string.Empty;
			str += "{Prefab : " + _Prefab.ToString() + "} ";
			str += "{Available : " + _Available.ToString() + "} ";
			str += "{Default : " + _Default.ToString() + "} ";
			str += "{Price : " + _Price.ToString() + "} ";
			str += "{Speed : " + _Speed.ToString() + "} ";
			str += "{Accelerate : " + _Accelerate.ToString() + "} ";
			str += "{Brake : " + _Brake.ToString() + "} ";
			str += "{Handling : " + _Handling.ToString() + "} ";
			str += "{Grip : " + _Grip.ToString() + "} ";
			str += "{Weight : " + _Weight.ToString() + "} ";
			return str;
		} // ToString()
	} // BrakesRow		
	/// <summary>
	/// Brakes table, reachable only through Instance. Rows sit in rowIds order, and every lookup
	/// relies on that because the enum value is used directly as the list index.
	/// </summary>
	public sealed class Brakes : IGoogle2uDB {

	/// <summary>
	/// BR_CANTILEVER is 0 and BR_DISC_HYDRAULIC is 3, matching the four Rows.Add calls in the
	/// constructor.
	/// </summary>
	public enum rowIds {
		BR_CANTILEVER,
		BR_VBRAKE,
		BR_DISC,
		BR_DISC_HYDRAULIC
	}

	/// <summary>
	/// The id names as strings, in enum order; the lookups here read rowIds, not this array.
	/// </summary>
	public System.String[] rowNames = {
		"BR_CANTILEVER",
		"BR_VBRAKE",
		"BR_DISC",
		"BR_DISC_HYDRAULIC"
	};
	/// <summary>
	/// Row storage, filled once by the private constructor. The list is public and can be changed,
	/// and inserting or removing rows would shift the positions that rowIds values point to.
	/// </summary>
	public List<BrakesRow> Rows = new List<BrakesRow>();
		
	/// <summary>
	/// Holder whose only job is to create the table. The runtime runs its type initializer once,
	/// when instance is first read, so creation is lazy and happens a single time even across
	/// threads.
	/// </summary>
	class NestedBrakes  {
	// Explicit static constructor to tell C# compiler
	// not to mark type as beforefieldinit
	static NestedBrakes ()
	{
	}
	internal static readonly Brakes instance = new Brakes();
	}
		
	/// <summary>
	/// Adds the rows in rowIds order. Each call passes eleven strings: id, prefab, then Available,
	/// Default, Price, Speed, Accelerate, Brake, Handling, Grip and Weight.
	/// </summary>
	private Brakes () {
		Rows.Add( new BrakesRow(							//BR_CANTILEVER
				 "BR_CANTILEVER",
				 "cantileverBrakes",
				 "FALSE",
				 "FALSE",
				 "10",
				 "0",
				 "0",
				 "3",
				 "0",
				 "0",
				 "1"
				) );
		// BR_VBRAKE reuses the cantileverBrakes prefab name, so prefab names are not unique keys.
		Rows.Add( new BrakesRow(							//BR_VBRAKE
				 "BR_VBRAKE",
				 "cantileverBrakes",
				 "TRUE",
				 "FALSE",
				 "30",
				 "0",
				 "0",
				 "6",
				 "0",
				 "0",
				 "1"
				) );
		// The only brakes row with Default TRUE in this data; it costs 100, with Brake 12 and
		// Weight 3.
		Rows.Add( new BrakesRow(							//BR_DISC
				 "BR_DISC",
				 "discBrakes",
				 "TRUE",
				 "TRUE",
				 "100",
				 "0",
				 "0",
				 "12",
				 "0",
				 "0",
				 "3"
				) );
		Rows.Add( new BrakesRow(							//BR_DISC_HYDRAULIC
				 "BR_DISC_HYDRAULIC",
				 "discBrakes",
				 "FALSE",
				 "FALSE",
				 "160",
				 "0",
				 "0",
				 "15",
				 "0",
				 "0",
				 "4"
				) );

	}				
	/// <summary>
	/// The first read builds the table through NestedBrakes; later reads return the same object.
	/// </summary>
	public static Brakes Instance {
		get {
			return NestedBrakes.instance;
		} // get
	} // Instance
		
	/* Access Functions */
	public IGoogle2uRow GetGenRow(string in_RowString) {
		IGoogle2uRow row = null;
		try {
			// Enum.Parse matches names case-sensitively, so "BR_DISC" gives 2 and Rows[2], while
			// "br_disc" throws. A numeric string also parses: "1" gives Rows[1], and "9" gives an
			// undefined enum value whose list access throws ArgumentOutOfRangeException. That
			// exception, the unknown-name error and the error for a null string all derive from
			// ArgumentException, so each is caught, logged and returned as null.
			row = Rows[ (int) System.Enum.Parse(typeof(rowIds), in_RowString) ];
		} 	
		catch (System.ArgumentException) {
			UnityEngine.Debug.LogError( in_RowString + " is not a member of the rowIds enumeration.");
			return row;
		}

		return row;
	} // GetGenRow()

	/// <summary>
	/// Lookup by typed id. It casts the enum to its int value and indexes Rows, so BR_VBRAKE gives
	/// 1 and the second row, which is returned through the shared row interface.
	/// </summary>
	public IGoogle2uRow GetGenRow(rowIds in_RowID) {
		IGoogle2uRow row = null;
		try {
			row = Rows[ (int) in_RowID ];
		} 	
		catch (System.Collections.Generic.KeyNotFoundException e) {
			UnityEngine.Debug.LogError( in_RowID + " not found: " + e.Message);
			return row;
		}
		return row;
	} // GetGenRow()

	/// <summary>
	/// Same indexing as the enum overload of GetGenRow, but typed as BrakesRow, so callers can read
	/// fields such as _Brake without a cast.
	/// </summary>
	public BrakesRow GetRow( rowIds in_RowID ) {
		BrakesRow row = null;
		try {
			row = Rows[ (int) in_RowID ];
		} 	
		catch (System.Collections.Generic.KeyNotFoundException e) {
			UnityEngine.Debug.LogError( in_RowID + " not found: " + e.Message);
			return row;
		}
		return row;
	} // GetRow()
	/// <summary>
	/// String form returning BrakesRow. Parsing and failure handling match the string GetGenRow: an
	/// unknown, out-of-range or null name is logged and gives null.
	/// </summary>
	public BrakesRow GetRow( string in_RowString ) {
		BrakesRow row = null;
		try {
			row = Rows[ (int) System.Enum.Parse(typeof(rowIds), in_RowString) ];
		} 	
		catch (System.ArgumentException) {
			UnityEngine.Debug.LogError( in_RowString + " is not a member of the rowIds enumeration.");
			return row;
		}

		return row;
	} // GetRow()

	} // Brakes
	/// <summary>
	/// Frame row, with the same ten-column layout, parsing and accessors as BrakesRow.
	/// </summary>
	[Serializable]
public class FrameRow : IGoogle2uRow {
	public string _Prefab;
	public bool	_Available;
	public bool	_Default;
	public int	_Price;
	public float	_Speed;
	public float	_Accelerate;
	public float	_Brake;
	public float	_Handling;
	public float	_Grip;
	public float	_Weight;

	public FrameRow(
		string __GOOGLEFU_ID,
		string __Prefab,
		string __Available,
		string __Default,
		string __Price,
		string __Speed,
		string __Accelerate,
		string __Brake,
		string __Handling,
		string __Grip,
		string __Weight
		)
		{
			// Trimmed so stray spaces in the sheet cell do not end up in the prefab name.
			_Prefab = __Prefab.Trim();
			if( Boolean.TryParse( __Available, out _Available ) == false ) {
				Debug.LogError("Failed To Convert _Available string: " + __Available + " to bool");
			}
			if( Boolean.TryParse( __Default, out _Default ) == false ) {
				Debug.LogError("Failed To Convert _Default string: " + __Default + " to bool");
			}
			// A failed price parse leaves _Price at 0 and only logs, so construction still
			// finishes.
			if( Int32.TryParse( __Price, NumberStyles.Any, CultureInfo.InvariantCulture, out _Price ) == false ) {
				Debug.LogError("Failed To Convert _Price string: " + __Price + " to int");
			}
			if( Single.TryParse( __Speed, NumberStyles.Any, CultureInfo.InvariantCulture, out _Speed ) == false ) {
				Debug.LogError("Failed To Convert _Speed string: " + __Speed + " to float");
			}
			if( Single.TryParse( __Accelerate, NumberStyles.Any, CultureInfo.InvariantCulture, out _Accelerate ) == false ) {
				Debug.LogError("Failed To Convert _Accelerate string: " + __Accelerate + " to float");
			}
			if( Single.TryParse( __Brake, NumberStyles.Any, CultureInfo.InvariantCulture, out _Brake ) == false ) {
				Debug.LogError("Failed To Convert _Brake string: " + __Brake + " to float");
			}
			if( Single.TryParse( __Handling, NumberStyles.Any, CultureInfo.InvariantCulture, out _Handling ) == false ) {
				Debug.LogError("Failed To Convert _Handling string: " + __Handling + " to float");
			}
			if( Single.TryParse( __Grip, NumberStyles.Any, CultureInfo.InvariantCulture, out _Grip ) == false ) {
				Debug.LogError("Failed To Convert _Grip string: " + __Grip + " to float");
			}
			if( Single.TryParse( __Weight, NumberStyles.Any, CultureInfo.InvariantCulture, out _Weight ) == false ) {
				Debug.LogError("Failed To Convert _Weight string: " + __Weight + " to float");
			}
		} // FrameRow()
		/// <summary>
		/// Ten columns, indexed from 0 (_Prefab) to 9 (_Weight).
		/// </summary>
		public int Length {
			get {
				return 10;
			}
		} // Length
		public string this[int i] {
			get {
				return GetStringDataByIndex( i );
			} // get
		} // this[]
		/// <summary>
		/// Switch from index to field; positions outside 0 to 9 fall through to an empty string.
		/// </summary>
		public string GetStringDataByIndex( int index ) {
			string strValue = string.Empty;
			switch( index ) {
			case 0:
				strValue = _Prefab.ToString();
				break;
			case 1:
				strValue = _Available.ToString();
				break;
			case 2:
				strValue = _Default.ToString();
				break;
			case 3:
				strValue = _Price.ToString();
				break;
			case 4:
				strValue = _Speed.ToString();
				break;
			case 5:
				strValue = _Accelerate.ToString();
				break;
			case 6:
				strValue = _Brake.ToString();
				break;
			case 7:
				strValue = _Handling.ToString();
				break;
			case 8:
				strValue = _Grip.ToString();
				break;
			case 9:
				strValue = _Weight.ToString();
				break;
			}
			return strValue;
		} // GetStringDataByIndex()
		/// <summary>
		/// Lookup by exact, case-sensitive column name; no match gives an empty string.
		/// </summary>
		public string GetStringData( string colID ) {
			string strValue = string.Empty;
				switch( colID ) {
				case "Prefab":
				strValue = _Prefab.ToString();
				break;
				case "Available":
				strValue = _Available.ToString();
				break;
				case "Default":
				strValue = _Default.ToString();
				break;
				case "Price":
				strValue = _Price.ToString();
				break;
				case "Speed":
				strValue = _Speed.ToString();
				break;
				case "Accelerate":
				strValue = _Accelerate.ToString();
				break;
				case "Brake":
				strValue = _Brake.ToString();
				break;
				case "Handling":
				strValue = _Handling.ToString();
				break;
				case "Grip":
				strValue = _Grip.ToString();
				break;
				case "Weight":
				strValue = _Weight.ToString();
				break;
				}
			return strValue;
		} // GetStringData()

		/// <summary>
		/// Joins all ten columns into one debug string.
		/// </summary>
		public override string ToString() {
			string str = string.Empty;
			str += "{Prefab : " + _Prefab.ToString() + "} ";
			str += "{Available : " + _Available.ToString() + "} ";
			str += "{Default : " + _Default.ToString() + "} ";
			str += "{Price : " + _Price.ToString() + "} ";
			str += "{Speed : " + _Speed.ToString() + "} ";
			str += "{Accelerate : " + _Accelerate.ToString() + "} ";
			str += "{Brake : " + _Brake.ToString() + "} ";
			str += "{Handling : " + _Handling.ToString() + "} ";
			str += "{Grip : " + _Grip.ToString() + "} ";
			str += "{Weight : " + _Weight.ToString() + "} ";
			return str;
		} // ToString()
	} // FrameRow		
	/// <summary>
	/// Frame table singleton. Its five rows must stay in rowIds order because lookups index Rows by
	/// enum value.
	/// </summary>
	public sealed class Frame : IGoogle2uDB {

	/// <summary>
	/// FR_OLDSCHOOL is 0 and FR_MTB is 4.
	/// </summary>
	public enum rowIds {
		FR_OLDSCHOOL,
		FR_TOURING,
		FR_RACE,
		FR_CROSS,
		FR_MTB
	}

	public System.String[] rowNames = {
		"FR_OLDSCHOOL",
		"FR_TOURING",
		"FR_RACE",
		"FR_CROSS",
		"FR_MTB"
	};
	public List<FrameRow> Rows = new List<FrameRow>();
		
	/// <summary>
	/// Lazy holder for the single Frame instance, built the first time Instance is read.
	/// </summary>
	class NestedFrame  {
	// Explicit static constructor to tell C# compiler
	// not to mark type as beforefieldinit
	static NestedFrame ()
	{
	}
	internal static readonly Frame instance = new Frame();
	}
		
	/// <summary>
	/// Adds one row per rowIds member. Prefab names repeat: frame_a serves FR_OLDSCHOOL and
	/// FR_CROSS, and frame_c serves FR_RACE and FR_MTB.
	/// </summary>
	private Frame () {
		Rows.Add( new FrameRow(							//FR_OLDSCHOOL
				 "FR_OLDSCHOOL",
				 "frame_a",
				 "FALSE",
				 "FALSE",
				 "50",
				 "1",
				 "0",
				 "0",
				 "3",
				 "0",
				 "20"
				) );
		Rows.Add( new FrameRow(							//FR_TOURING
				 "FR_TOURING",
				 "frame_b",
				 "TRUE",
				 "FALSE",
				 "120",
				 "3",
				 "1",
				 "0",
				 "6",
				 "0",
				 "15"
				) );
		Rows.Add( new FrameRow(							//FR_RACE
				 "FR_RACE",
				 "frame_c",
				 "FALSE",
				 "FALSE",
				 "250",
				 "5",
				 "2",
				 "0",
				 "1",
				 "0",
				 "6"
				) );
		Rows.Add( new FrameRow(							//FR_CROSS
				 "FR_CROSS",
				 "frame_a",
				 "TRUE",
				 "FALSE",
				 "250",
				 "3",
				 "1",
				 "0",
				 "11",
				 "2",
				 "10"
				) );
		// The only frame row with Default TRUE in this data; it costs 400, with Handling 15 and
		// Grip 4.
		Rows.Add( new FrameRow(							//FR_MTB
				 "FR_MTB",
				 "frame_c",
				 "TRUE",
				 "TRUE",
				 "400",
				 "2",
				 "1",
				 "0",
				 "15",
				 "4",
				 "12"
				) );

	}				
	/// <summary>
	/// Returns the shared table, building it on the first call.
	/// </summary>
	public static Frame Instance {
		get {
			return NestedFrame.instance;
		} // get
	} // Instance
		
	/* Access Functions */
	public IGoogle2uRow GetGenRow(string in_RowString) {
		IGoogle2uRow row = null;
		try {
			// Turns a name or numeric string into an index, so "FR_CROSS" gives 3. Unknown, null
			// or out-of-range input surfaces as an ArgumentException, which is logged and gives
			// null.
			row = Rows[ (int) System.Enum.Parse(typeof(rowIds), in_RowString) ];
		} 	
		catch (System.ArgumentException) {
			UnityEngine.Debug.LogError( in_RowString + " is not a member of the rowIds enumeration.");
			return row;
		}

		return row;
	} // GetGenRow()

	public IGoogle2uRow GetGenRow(rowIds in_RowID) {
		IGoogle2uRow row = null;
		try {
			// FR_MTB casts to 4, the fifth and last row.
			row = Rows[ (int) in_RowID ];
		} 	
		catch (System.Collections.Generic.KeyNotFoundException e) {
			UnityEngine.Debug.LogError( in_RowID + " not found: " + e.Message);
			return row;
		}
		return row;
	} // GetGenRow()

	/// <summary>
	/// Typed twin of the enum GetGenRow that returns FrameRow directly.
	/// </summary>
	public FrameRow GetRow( rowIds in_RowID ) {
		FrameRow row = null;
		try {
			row = Rows[ (int) in_RowID ];
		} 	
		catch (System.Collections.Generic.KeyNotFoundException e) {
			UnityEngine.Debug.LogError( in_RowID + " not found: " + e.Message);
			return row;
		}
		return row;
	} // GetRow()
	/// <summary>
	/// Typed twin of the string GetGenRow, with the same case-sensitive parsing and null on
	/// failure.
	/// </summary>
	public FrameRow GetRow( string in_RowString ) {
		FrameRow row = null;
		try {
			row = Rows[ (int) System.Enum.Parse(typeof(rowIds), in_RowString) ];
		} 	
		catch (System.ArgumentException) {
			UnityEngine.Debug.LogError( in_RowString + " is not a member of the rowIds enumeration.");
			return row;
		}

		return row;
	} // GetRow()

	} // Frame
	/// <summary>
	/// Gear row; its layout and parsing follow BrakesRow and FrameRow.
	/// </summary>
	[Serializable]
public class GearRow : IGoogle2uRow {
	public string _Prefab;
	public bool	_Available;
	public bool	_Default;
	public int	_Price;
	public float	_Speed;
	public float	_Accelerate;
	public float	_Brake;
	public float	_Handling;
	public float	_Grip;
	public float	_Weight;

	public GearRow(
		string __GOOGLEFU_ID,
		string __Prefab,
		string __Available,
		string __Default,
		string __Price,
		string __Speed,
		string __Accelerate,
		string __Brake,
		string __Handling,
		string __Grip,
		string __Weight
		)
		{
			_Prefab = __Prefab.Trim();
			if( Boolean.TryParse( __Available, out _Available ) == false ) {
				Debug.LogError("Failed To Convert _Available string: " + __Available + " to bool");
			}
			if( Boolean.TryParse( __Default, out _Default ) == false ) {
				Debug.LogError("Failed To Convert _Default string: " + __Default + " to bool");
			}
			// For example, GR_HUB14's "500" becomes 500; an unparsable cell leaves 0.
			if( Int32.TryParse( __Price, NumberStyles.Any, CultureInfo.InvariantCulture, out _Price ) == false ) {
				Debug.LogError("Failed To Convert _Price string: " + __Price + " to int");
			}
			if( Single.TryParse( __Speed, NumberStyles.Any, CultureInfo.InvariantCulture, out _Speed ) == false ) {
				Debug.LogError("Failed To Convert _Speed string: " + __Speed + " to float");
			}
			if( Single.TryParse( __Accelerate, NumberStyles.Any, CultureInfo.InvariantCulture, out _Accelerate ) == false ) {
				Debug.LogError("Failed To Convert _Accelerate string: " + __Accelerate + " to float");
			}
			if( Single.TryParse( __Brake, NumberStyles.Any, CultureInfo.InvariantCulture, out _Brake ) == false ) {
				Debug.LogError("Failed To Convert _Brake string: " + __Brake + " to float");
			}
			if( Single.TryParse( __Handling, NumberStyles.Any, CultureInfo.InvariantCulture, out _Handling ) == false ) {
				Debug.LogError("Failed To Convert _Handling string: " + __Handling + " to float");
			}
			if( Single.TryParse( __Grip, NumberStyles.Any, CultureInfo.InvariantCulture, out _Grip ) == false ) {
				Debug.LogError("Failed To Convert _Grip string: " + __Grip + " to float");
			}
			if( Single.TryParse( __Weight, NumberStyles.Any, CultureInfo.InvariantCulture, out _Weight ) == false ) {
				Debug.LogError("Failed To Convert _Weight string: " + __Weight + " to float");
			}
		} // GearRow()
		/// <summary>
		/// Ten columns, matching indexes 0 to 9 in the switch below.
		/// </summary>
		public int Length {
			get {
				return 10;
			}
		} // Length
		public string this[int i] {
			get {
				return GetStringDataByIndex( i );
			} // get
		} // this[]
		/// <summary>
		/// Index-to-field switch in constructor order; any other index returns an empty string.
		/// </summary>
		public string GetStringDataByIndex( int index ) {
			string strValue = string.Empty;
			switch( index ) {
			case 0:
				strValue = _Prefab.ToString();
				break;
			case 1:
				strValue = _Available.ToString();
				break;
			case 2:
				strValue = _Default.ToString();
				break;
			case 3:
				strValue = _Price.ToString();
				break;
			case 4:
				strValue = _Speed.ToString();
				break;
			case 5:
				strValue = _Accelerate.ToString();
				break;
			case 6:
				strValue = _Brake.ToString();
				break;
			case 7:
				strValue = _Handling.ToString();
				break;
			case 8:
				strValue = _Grip.ToString();
				break;
			case 9:
				strValue = _Weight.ToString();
				break;
			}
			return strValue;
		} // GetStringDataByIndex()
		/// <summary>
		/// Column-name lookup, exact and case-sensitive, with an empty string for unknown names.
		/// </summary>
		public string GetStringData( string colID ) {
			string strValue = string.Empty;
				switch( colID ) {
				case "Prefab":
				strValue = _Prefab.ToString();
				break;
				case "Available":
				strValue = _Available.ToString();
				break;
				case "Default":
				strValue = _Default.ToString();
				break;
				case "Price":
				strValue = _Price.ToString();
				break;
				case "Speed":
				strValue = _Speed.ToString();
				break;
				case "Accelerate":
				strValue = _Accelerate.ToString();
				break;
				case "Brake":
				strValue = _Brake.ToString();
				break;
				case "Handling":
				strValue = _Handling.ToString();
				break;
				case "Grip":
				strValue = _Grip.ToString();
				break;
				case "Weight":
				strValue = _Weight.ToString();
				break;
				}
			return strValue;
		} // GetStringData()

		/// <summary>
		/// One-line dump of all ten columns for logging.
		/// </summary>
		public override string ToString() {
			string str = string.Empty;
			str += "{Prefab : " + _Prefab.ToString() + "} ";
			str += "{Available : " + _Available.ToString() + "} ";
			str += "{Default : " + _Default.ToString() + "} ";
			str += "{Price : " + _Price.ToString() + "} ";
			str += "{Speed : " + _Speed.ToString() + "} ";
			str += "{Accelerate : " + _Accelerate.ToString() + "} ";
			str += "{Brake : " + _Brake.ToString() + "} ";
			str += "{Handling : " + _Handling.ToString() + "} ";
			str += "{Grip : " + _Grip.ToString() + "} ";
			str += "{Weight : " + _Weight.ToString() + "} ";
			return str;
		} // ToString()
	} // GearRow		
	/// <summary>
	/// Gear table with eight rows, the largest of the three. Its lookups depend on rows being added
	/// in rowIds order.
	/// </summary>
	public sealed class Gear : IGoogle2uDB {

	/// <summary>
	/// GR_SINGLE_SLOW is 0 and GR_DERAILLEUR_FAST is 7.
	/// </summary>
	public enum rowIds {
		GR_SINGLE_SLOW,
		GR_SINGLE_FAST,
		GR_HUB3,
		GR_HUB7,
		GR_HUB14,
		GR_DERAILLEUR_SLOW,
		GR_DERAILLEUR_MEDIUM,
		GR_DERAILLEUR_FAST
	}

	public System.String[] rowNames = {
		"GR_SINGLE_SLOW",
		"GR_SINGLE_FAST",
		"GR_HUB3",
		"GR_HUB7",
		"GR_HUB14",
		"GR_DERAILLEUR_SLOW",
		"GR_DERAILLEUR_MEDIUM",
		"GR_DERAILLEUR_FAST"
	};
	public List<GearRow> Rows = new List<GearRow>();
		
	/// <summary>
	/// Lazy holder that creates the single Gear instance on first access.
	/// </summary>
	class NestedGear  {
	// Explicit static constructor to tell C# compiler
	// not to mark type as beforefieldinit
	static NestedGear ()
	{
	}
	internal static readonly Gear instance = new Gear();
	}
		
	/// <summary>
	/// In this data every gear row has 0 for Brake, Handling and Grip, so rows differ only in
	/// Speed, Accelerate, Weight and price. GR_HUB3, GR_HUB7 and GR_HUB14 share the gearHub prefab.
	/// </summary>
	private Gear () {
		Rows.Add( new GearRow(							//GR_SINGLE_SLOW
				 "GR_SINGLE_SLOW",
				 "gearSingleSlow",
				 "FALSE",
				 "FALSE",
				 "10",
				 "1",
				 "8",
				 "0",
				 "0",
				 "0",
				 "1"
				) );
		Rows.Add( new GearRow(							//GR_SINGLE_FAST
				 "GR_SINGLE_FAST",
				 "gearSingleFast",
				 "TRUE",
				 "FALSE",
				 "10",
				 "8",
				 "1",
				 "0",
				 "0",
				 "0",
				 "1"
				) );
		Rows.Add( new GearRow(							//GR_HUB3
				 "GR_HUB3",
				 "gearHub",
				 "FALSE",
				 "FALSE",
				 "30",
				 "5",
				 "3",
				 "0",
				 "0",
				 "0",
				 "7"
				) );
		Rows.Add( new GearRow(							//GR_HUB7
				 "GR_HUB7",
				 "gearHub",
				 "TRUE",
				 "FALSE",
				 "50",
				 "5",
				 "4",
				 "0",
				 "0",
				 "0",
				 "7"
				) );
		Rows.Add( new GearRow(							//GR_HUB14
				 "GR_HUB14",
				 "gearHub",
				 "FALSE",
				 "FALSE",
				 "500",
				 "6",
				 "10",
				 "0",
				 "0",
				 "0",
				 "5"
				) );
		Rows.Add( new GearRow(							//GR_DERAILLEUR_SLOW
				 "GR_DERAILLEUR_SLOW",
				 "gearSlow",
				 "TRUE",
				 "FALSE",
				 "200",
				 "4",
				 "14",
				 "0",
				 "0",
				 "0",
				 "3"
				) );
		// The only gear row with Default TRUE here: Speed 8, Accelerate 10, price 200.
		Rows.Add( new GearRow(							//GR_DERAILLEUR_MEDIUM
				 "GR_DERAILLEUR_MEDIUM",
				 "gearMedium",
				 "TRUE",
				 "TRUE",
				 "200",
				 "8",
				 "10",
				 "0",
				 "0",
				 "0",
				 "3"
				) );
		Rows.Add( new GearRow(							//GR_DERAILLEUR_FAST
				 "GR_DERAILLEUR_FAST",
				 "gearFast",
				 "TRUE",
				 "FALSE",
				 "200",
				 "12",
				 "6",
				 "0",
				 "0",
				 "0",
				 "3"
				) );

	}				
	/// <summary>
	/// Returns the one shared Gear table.
	/// </summary>
	public static Gear Instance {
		get {
			return NestedGear.instance;
		} // get
	} // Instance
		
	/* Access Functions */
	public IGoogle2uRow GetGenRow(string in_RowString) {
		IGoogle2uRow row = null;
		try {
			// For example, "GR_HUB7" parses to 3 and gives the fourth row; failures are logged and
			// give null.
			row = Rows[ (int) System.Enum.Parse(typeof(rowIds), in_RowString) ];
		} 	
		catch (System.ArgumentException) {
			UnityEngine.Debug.LogError( in_RowString + " is not a member of the rowIds enumeration.");
			return row;
		}

		return row;
	} // GetGenRow()

	public IGoogle2uRow GetGenRow(rowIds in_RowID) {
		IGoogle2uRow row = null;
		try {
			// GR_DERAILLEUR_FAST casts to 7, the last of the eight rows.
			row = Rows[ (int) in_RowID ];
		} 	
		catch (System.Collections.Generic.KeyNotFoundException e) {
			UnityEngine.Debug.LogError( in_RowID + " not found: " + e.Message);
			return row;
		}
		return row;
	} // GetGenRow()

	/// <summary>
	/// Typed enum lookup returning GearRow.
	/// </summary>
	public GearRow GetRow( rowIds in_RowID ) {
		GearRow row = null;
		try {
			row = Rows[ (int) in_RowID ];
		} 	
		catch (System.Collections.Generic.KeyNotFoundException e) {
			UnityEngine.Debug.LogError( in_RowID + " not found: " + e.Message);
			return row;
		}
		return row;
	} // GetRow()
	/// <summary>
	/// Typed string lookup returning GearRow; bad names are logged and give null.
	/// </summary>
	public GearRow GetRow( string in_RowString ) {
		GearRow row = null;
		try {
			row = Rows[ (int) System.Enum.Parse(typeof(rowIds), in_RowString) ];
		} 	
		catch (System.ArgumentException) {
			UnityEngine.Debug.LogError( in_RowString + " is not a member of the rowIds enumeration.");
			return row;
		}

		return row;
	} // GetRow()

	} // Gear
} // Google2u
