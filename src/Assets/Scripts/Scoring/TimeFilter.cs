/*
 * Editor-created asset that pairs a localization key with a time filter id, made from the Assets
 * Create menu.
 */
using System;
using UnityEngine;

namespace Pelnevia.Downhill.Scoring{

	[CreateAssetMenu( fileName = "newTimeFilter", menuName = "Pelnevia Industries/Config/Time Filter", order = 120 )]
	public class TimeFilter : ScriptableObject {
		[LocaEnum( "Loca Key", "GENERIC_" )]
		public String locaKey;
		public TimeFilterId scoreFilterTime;
	}
}
