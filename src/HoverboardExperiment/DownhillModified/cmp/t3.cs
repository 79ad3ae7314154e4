public class GameSettings : SaveRecord
{
	[System.Serializable]
	public class SocialSettings : SaveRecord.RecordPart, ISocialSettings
	{
		public SocialSettings()
		{
		}

		public string userID
		{
			get
			{
				return base.id;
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
				return base.pwd;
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
			id = null;
			pwd = null;
		}

		protected override GameEvent ProviderId
		{
			get
			{
				return GameEvent.SocialSettingsChanged;
			}
		}
	}
}
