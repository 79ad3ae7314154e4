/*
 * Editor-created asset that pairs a localization key with a user filter id, made from the Assets
 * Create menu.
 */
using System;
using UnityEngine;

namespace Pelnevia.Downhill.Scoring{

	[CreateAssetMenu( fileName = "newUserFilter", menuName = "Pelnevia Industries/Config/User Filter", order = 121 )]
	public class UserFilter : ScriptableObject {
		[LocaEnum( "Loca Key", "GENERIC_" )]
		public String locaKey;
		public UserFilterId scoreFilterUser;
	}
}
