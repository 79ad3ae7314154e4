/*
 * Asset describing one mountain: its presentation details, trails, real-world heading and a list
 * of run entries. Trails are found by index or by exact name. Whether the mountain is available is
 * decided against the game modes enabled in the active config. Run entries are grouped and counted
 * by their Data value.
 */
using Pelnevia.Downhill.Config;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Pelnevia.Downhill {
	[CreateAssetMenu (fileName = "newMountain", menuName = "Pelnevia Industries/Terrain System/Mountain", order = 61)]
	public class Mountain : ScriptableObject {

		[Serializable]
		public class MountainDetails {
#pragma warning disable 0649
			public string Title;
			public string Summary;
			public int SortOrder;
			public Sprite Picture;
			public Sprite Thumbnail;
			public Sprite NightPreviewImage;
			public string MountainLocation;
			public int MountainHeight;
#pragma warning restore 0649
		}

		#region Fields

		[SerializeField] private string m_mountainID;

		[SerializeField] private string m_mountainDescription;

		[SerializeField] private MountainDetails m_presentation;

		[SerializeField] private Trail[] m_trails;

		[SerializeField, Range (0.0f, 360.0f)] private float m_realWorldDirection;

		[SerializeField] private List<SaveEntry> m_trailConnections;

		#endregion

		#region Properties

		public string Name {
			get { return m_mountainID; }
		}

		public MountainDetails Details {
			get { return m_presentation; }
		}

		public string ShortName {
			get { return m_mountainDescription; }
		}

		public int TrailCount {
			get { return m_trails.Length; }
		}

		public List<SaveEntry> Runs {
			get { return m_trailConnections; }
		}

		public float Rotation {
			get { return m_realWorldDirection; }
		}

		#endregion

		#region Methods

		public Trail GetTrail (int index) {
			return m_trails[index];
		}

		/// <summary>
		/// Linear search by exact, case-sensitive name that returns the first match or null;
		/// IndexOfTrail runs the same search but returns -1 when nothing matches.
		/// </summary>
		public Trail GetTrail (string trailName) {
			for (int i = 0; i < m_trails.Length; i++) {
				if (m_trails[i].Name == trailName) {
					return m_trails[i];
				}
			}
			return null;
		}

		public int IndexOfTrail (string trailName) {
			for (int i = 0; i < m_trails.Length; i++) {
				if (m_trails[i].Name == trailName) {
					return i;
				}
			}
			return -1;
		}

		public bool IsEnabledForActiveMode {
			get {
				// Mode IDs are summed into one mask, so modes 1 and 4 give 5; any trail whose
				// Amount shares a bit with 5 and has any side flag set makes the mountain count as
				// enabled.
				int modes = 0;
				for (int i = 0; i < GameConfig.ActiveConfig.enabledGameModes.Length; i++) {
					modes += GameConfig.ActiveConfig.enabledGameModes[i].ID;
				}
				for (int i = 0; i < m_trails.Length; i++) {
					if (m_trails[i].IsActive(modes, Sides.Both)) {
						return true;
					}
				}
				return false;
			}
		}
		#endregion
		/// <summary>
		/// Yields each distinct Data value in order of first appearance; every group holds at least
		/// one entry, so the Where keeps them all.
		/// </summary>
		public List<SessionState> GetCategories () {
			return m_trailConnections
				.GroupBy (x => x.Data)
				.Where (x => x.Count () >= 1)
				.Select (x => x.Key).ToList ();
		}

		public int CountRunsInCategory (SessionState location) {
			return m_trailConnections.Where (x => x.Data == location).Count ();
		}
	}
}
