/*
 * Asset that holds rider skin configurations and the color, body, hair and helmet options offered
 * for them, and looks configurations up by ID with a fallback to the first one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pelnevia.Downhill.Rider {

	[CreateAssetMenu (fileName = "newRiderDatabase", menuName = "Pelnevia Industries/Rider Database", order = 381)]
	public class RiderSkinConfigurationDatabase : ScriptableObject {

#pragma warning disable 0649
		[SerializeField] private List<RiderSkinConfiguration> m_configurations;

		[SerializeField, Header ("Skin and hair colors must match texture")] private List<Color32> m_skinColors;

		[SerializeField] private List<Color32> m_hairColors;

		[SerializeField] private List<BodyType> m_bodyTypes;

		[SerializeField] private List<HairType> m_hairTypes;

		[SerializeField] private List<HelmetType> m_helmetTypes;
#pragma warning restore 0649

		public List<Color32> AvailableSkinColors {
			get { return m_skinColors; }
		}

		public List<Color32> AvailableHairColors {
			get { return m_hairColors; }
		}

		public List<BodyType> AvailableBodyTypes {
			get { return m_bodyTypes; }
		}

		public List<HairType> AvailableHairTypes {
			get { return m_hairTypes; }
		}

		public List<HelmetType> AvailableHelmetTypes {
			get { return m_helmetTypes; }
		}

		/// <summary>
		/// Needs at least one configuration, because the list indexer throws on an empty list.
		/// </summary>
		public RiderSkinConfiguration defaultConfiguration {
			get { return m_configurations[0]; }
		}

		/// <summary>
		/// Returns the first configuration whose ID equals v, so a duplicated ID yields the
		/// earliest entry and an unmatched ID yields the default.
		/// </summary>
		public RiderSkinConfiguration FindConfiguration (int v) {
			var config = m_configurations.Find(x => x.ID.Equals(v));
			if (config != null) {
				return config;
			}
			else {
				return defaultConfiguration;
			}
		}

		/// <summary>
		/// Returns the serialized list itself, so callers that edit it change the asset's data; the
		/// Available properties hand out their lists the same way.
		/// </summary>
		public List<RiderSkinConfiguration> GetConfigurations () {
			return m_configurations;
		}



	}
}
