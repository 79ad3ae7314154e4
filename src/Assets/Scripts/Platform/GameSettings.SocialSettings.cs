/*
 * Holds the saved social user id and key as one part of the game's save record, reporting changes
 * through SocialSettingsChanged. The setters call Run(false) only when a value really changes.
 */
using Pelnevia.Framework.Social;

public partial class GameSettings : SaveRecord
{
	[System.Serializable]
	public class SocialSettings : SaveRecord.RecordPart, ISocialSettings
	{
		[UnityEngine.SerializeField] string id, pwd;

		public SocialSettings()
		{
		}

		public string userID
		{
			get
			{
				return id;
			}
			set
			{
				if (id != value)
				{
					id = value;
					Run(false);
				}
			}
		}

		public string userKey
		{
			get
			{
				return pwd;
			}
			set
			{
				if (pwd != value)
				{
					pwd = value;
					Run(false);
				}
			}
		}

		public void ClearCredentials()
		{
			// Sets both fields to null directly, so unlike the setters it does not call Run.
			id = null;
			pwd = null;
		}

		protected override GameEvent ChangeEvent
		{
			get
			{
				return GameEvent.SocialSettingsChanged;
			}
		}
	}
}
