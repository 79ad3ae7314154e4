// Stand-in for Rewired's HardwareJoystickMap asset (Rewired is not on these machines): names the joystick hardware an icon set belongs to, by the GUID string its data file gives.
using System;
using UnityEngine;

namespace Rewired.Data.Mapping
{
	public class HardwareJoystickMap : ScriptableObject
	{
		[SerializeField]
		string m_Guid;

		public Guid Guid
		{
			get { return Guid.TryParse(m_Guid, out Guid guid) ? guid : Guid.Empty; }
		}
	}
}
