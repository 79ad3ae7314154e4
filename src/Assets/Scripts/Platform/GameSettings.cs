/*
 * Holds one player profile's saved settings as six record parts: social data, unlocks, current
 * game choices, rewards, achievements and statistics. The constructor creates each part and then
 * attaches it to this record and to SettingsManager.ProfileStore. Most setters that change a value
 * call Run on their part, and SaveProgress writes through the same store. When a load finishes in
 * play mode, the progression database and achievement manager read the loaded values.
 * GamePropertiesSettings also repairs stored vehicle, variant and track ids that the active game
 * configuration no longer contains.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Pelnevia.Downhill;
using Pelnevia.Downhill.Vehicle.Configuration;
using Pelnevia.Downhill.Config;
using Pelnevia.Downhill.Statistics;
using Pelnevia.Downhill.Rider;

public partial class GameSettings : SaveRecord 
{
	/// <summary>
	/// Serialized backing fields. Only the matching properties' private setters assign them, and
	/// only the constructor calls those setters.
	/// </summary>
	[SerializeField] private UnlockSettings unlock;			     // Track & Item unlocks
	[SerializeField] private GamePropertiesSettings prop;		 // Game properties
	[SerializeField] private RewardStateSettings rwd;				 // Reward states
	[SerializeField] private AchievementSettings acv;				 // Achievements granted
	[SerializeField] private StatisticsSettings sts;             // Saved statistics data  
	[SerializeField] private SocialSettings scl;                 // Social credentials
 
	/// <summary>
	/// The parts must be assigned before the reflection loop below. If a property were still null
	/// there, the `as` cast would yield null and the Attach call would throw.
	/// </summary>
	public GameSettings()
	{
		Achievements = new AchievementSettings();
		Social = new SocialSettings();
		Unlocks = new UnlockSettings();
		GameProperties = new GamePropertiesSettings();
		                Rewards = new RewardStateSettings();
		Statistics = new StatisticsSettings();
		
		// Picks up every public instance property, including ones declared in other parts of this
		// partial class, so a new part only needs a public property to be attached.
		var valueProperties = GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
		
		foreach (var vp in valueProperties)
		{
			// Compares the direct base type only, so a part type that derives from RecordPart
			// through another class is not attached.
			if ( vp.PropertyType.BaseType.Equals(typeof(SaveRecord.RecordPart)) )
				(vp.GetValue(this, null) as SaveRecord.RecordPart).Attach(this, SettingsManager.ProfileStore);
		}
	}
	
	public SocialSettings	Social		{ get { return scl; } private set { scl = value; } }
	public UnlockSettings 	Unlocks 		{ 
		get { return unlock; }
		private set { unlock = value; } 
	}
	public RewardStateSettings	Rewards		{ 
		get { return rwd; }
		private set { rwd = value; }
	}
	public GamePropertiesSettings	GameProperties	{ 
		get { return prop; }
		private set { prop = value;	} 
	}
	public AchievementSettings	Achievements		{ 
		get { return acv; }
		private set { acv = value; }
	}
	public StatisticsSettings Statistics
	{ 
		get { return sts; } 
		private set{ sts = value; } 		
	}

	public override void Refresh()
	{
	}

	/// <summary>
	/// Saves through the same ProfileStore every part was attached to in the constructor.
	/// </summary>
	public void SaveProgress()
	{
		SettingsManager.ProfileStore.Save(true);
	}

    /// <summary>
    /// Returns early outside play mode, so loads in the editor don't reach the progression or
    /// achievement managers. Progression is loaded from this record before achievements apply their
    /// changes.
    /// </summary>
    protected override void OnLoaded()
    {
        if (!Application.isPlaying)
            return;
        ProgressionManager.ProgressionDatabase.LoadFromSave(this);
        AchievementManager.Achievements.ApplyContextChanges(this);
    }

	#region Unlock Settings
	/// <summary>
	/// Stores the player's current choices: the active vehicle and a chosen variant for each
	/// vehicle, the rider's look, and the track, game mode and time of day. Each setter writes,
	/// marks the part dirty and calls Run only when the value differs. Rider setters pass true to
	/// Run, while the vehicle, track, mode and time setters pass false.
	/// </summary>
	[System.Serializable]
	public class GamePropertiesSettings : RecordPart
	{
		[SerializeField] private int activeVehicleId;
		[SerializeField] private List<VehicleCustomizationSelection> vehicleSelections;

		[SerializeField] private int bodyTypeValue;
		[SerializeField] private int riderSkinId;
		[SerializeField] private int riderSkinColor;
		[SerializeField] private int riderHairColor;
		[SerializeField] private int riderHairValue;
		[SerializeField] private int riderHelmetValue;

		[SerializeField] private string trackRouteId;
		
		[SerializeField] private int gameModeId;
		[SerializeField] private int timeOfDayValue;

		/// <summary>
		/// Reads GameConfig.ActiveConfig.vehicleDB, so the game configuration must be loaded before
		/// any GameSettings is built. The part starts dirty and holds one selection per configured
		/// vehicle, each set to that vehicle's default variant.
		/// </summary>
		public GamePropertiesSettings()
		{
			IsInstanceDirty = true;
			VehicleConfigurationDatabase vehicleDB = GameConfig.ActiveConfig.vehicleDB;

			activeVehicleId = vehicleDB.defaultConfiguration.ID;
			vehicleSelections = new List<VehicleCustomizationSelection>();
			foreach (var cfg in vehicleDB.GetVehicleConfigurations())
				vehicleSelections.Add(new VehicleCustomizationSelection(cfg.ID, cfg.defaultVariant.ID));

			bodyTypeValue    = 0;
			riderSkinId      = 0;
			riderSkinColor = 0;
			riderHairColor = 0;
			riderHairValue      = 0;
			riderHelmetValue    = 10;//default helmet
			trackRouteId        = string.Empty;
			gameModeId          = 1;
			timeOfDayValue = 1;
		}

		protected override GameEvent ChangeEvent
		{
			get { return default(GameEvent); }
		}
		
		// source: game configuration
		// Target vehicle index
		public int ActiveVehicle		
		{       get { return activeVehicleId; }
			set 
			{ 
				// The equality guard stops Run and the dirty flag when a caller sets the value it
				// already has.
				if( activeVehicleId != value )
				{
					activeVehicleId = value;	
					IsInstanceDirty = true;
					Run(false);
				}
			}
		}
        
		// Returns the selected customization of the active vehicle
		public int GetVariantId() 						{ return GetVariantId(activeVehicleId); }
		// Returns the selected customization of the given vehicle
		public int GetVariantId( int vehicleModelID )
		{
			// On a vehicle with no stored selection, this adds one with the default variant and
			// returns that id. The added entry does not set IsInstanceDirty or call Run.
			if ( !vehicleSelections.Exists( p => p.vehicleID == vehicleModelID ) )
			{
				VehicleConfigurationDatabase vehicleDB = GameConfig.ActiveConfig.vehicleDB;
				vehicleSelections.Add( new VehicleCustomizationSelection(vehicleModelID, vehicleDB.GetVehicleConfiguration(vehicleModelID).defaultVariant.ID) );
				return vehicleDB.GetVehicleConfiguration(vehicleModelID).defaultVariant.ID;
			}
		
            // Find returns the first match. SetVariant replaces an existing entry instead of
            // adding a second one, so each vehicle id keeps a single entry.
            return vehicleSelections.Find( p => p.vehicleID == vehicleModelID ).customizationID;
		}

		// Sets the selected customization of the given vehicle
		public void SetVariant( int vehicleModelID, int customizationID )
		{
			// Replaces the entry for that vehicle, or appends one if there is none. Unlike the
			// property setters, this marks the part dirty but does not call Run.
			int selectedIndex = vehicleSelections.FindIndex( p => p.vehicleID == vehicleModelID );
			if (selectedIndex < 0) {
				vehicleSelections.Add(new VehicleCustomizationSelection(vehicleModelID, customizationID));
			} else {
				vehicleSelections [selectedIndex] = new VehicleCustomizationSelection (vehicleModelID, customizationID);
			}
			IsInstanceDirty = true;
		}

		//-----------------------------------------------------------
		//Rider
		public BodyType ActiveBodyType
		{
			get 
			{ 
                // The getter repairs a stored value that BodyType doesn't define. Random.Range(0,
                // 2) returns 0 or 1, so the value becomes 1 or 2 with equal odds. This write sets
                // no dirty flag and calls no Run.
                if ( !System.Enum.IsDefined(typeof( BodyType ), bodyTypeValue) )
                    bodyTypeValue = UnityEngine.Random.Range(0, 2) > 0 ? 1 : 2;
				
                return (BodyType)bodyTypeValue; 
			}
			set 
			{ 
				int nextType = (int) value;
				if( bodyTypeValue != nextType )
				{
					bodyTypeValue = nextType;	
					IsInstanceDirty = true;
					Run(true);
				}
			}
		}

		public int ActiveRiderSkinID
		{
			get { return riderSkinId; }
			set { 
				if( riderSkinId != value )
				{
					riderSkinId = value;	
					IsInstanceDirty = true;
					Run(true);
				}
			}
		}

		public int ActiveRiderSkinColor
		{
			get { return riderSkinColor; }
			set { 
				if( riderSkinColor != value )
				{
					riderSkinColor = value;	
					IsInstanceDirty = true;
					Run(true);
				}
			}
		}

		public int ActiveRiderHairColor {
			get { 
				return riderHairColor;
			}
			set {
				if (riderHairColor != value) {
					riderHairColor = value;
					IsInstanceDirty = true;
					Run (true);
				}
			}
		}

		public HairType ActiveRiderHair {
			// The stored int is cast back without a range check, unlike ActiveBodyType.
			get { return (HairType)riderHairValue; }
			set { 
				if ( riderHairValue != (int)value )
				{
					riderHairValue = (int)value;
					IsInstanceDirty = true;
					Run(true);
				}
			}
		}

		public HelmetType ActiveRiderHelmet {
			get { return (HelmetType)riderHelmetValue; }
			set { 
				if ( riderHelmetValue != (int)value )
				{
					riderHelmetValue = (int)value;
					IsInstanceDirty = true;
					Run(true);
				}
			}
		}

		
		// source: game configuration
		// Target track route
		public string ActiveFullTrackRouteID		
		{ get { return trackRouteId; }
			set 
			{ 
				if( trackRouteId != value )
				{
					trackRouteId = value;	
					IsInstanceDirty = true;
					Run(false);
				}
			}
		}
		
		// source: game configuration
		// Target game mode index
		public int ActiveGameModeID		
		{ get { return gameModeId; }
			set 
			{ 
				if( gameModeId != value )
				{
					gameModeId = value;	
					IsInstanceDirty = true;
					Run(false);
				}
			}
		}

		// source: game configuration
		// Target time of day
		public Sides ActiveTimeOfDay		
		{
            get 
			{
				return (Sides)this.timeOfDayValue;
            }
			set 
			{
				int nextTOD = (int)value;
                if (this.timeOfDayValue != nextTOD)
				{
                    this.timeOfDayValue = (int)value;
					IsInstanceDirty = true;
					Run(false);
                }
			}
		}
		
		/// <summary>
		/// Only the setters and the constructor set this flag, and only ClearDirty resets it, so
		/// callers decide when the dirty state has been handled.
		/// </summary>
		public bool IsInstanceDirty { get; private set; }
		
		public void ClearDirty()
		{
			IsInstanceDirty = false;	
		}
		
		/// <summary>
		/// Brings loaded data back in line with the active configuration. An unknown active vehicle
		/// falls back to the default vehicle. Each selection whose variant no longer exists gets
		/// its vehicle's default variant. Either repair triggers Run(true).
		/// </summary>
		public override void OnLoaded()
		{
			VehicleConfigurationDatabase vehicleDB = GameConfig.ActiveConfig.vehicleDB;
			bool  shouldDirtySettings = false;

			if( !vehicleDB.GetVehicleConfigurations().Exists( x => x.ID == activeVehicleId ) )
			{
				activeVehicleId = vehicleDB.defaultConfiguration.ID;
				shouldDirtySettings = true;
			}
			
			for( int e = 0; e < vehicleSelections.Count; e++ )
			{
				VehicleConfiguration config = vehicleDB.GetVehicleConfiguration(vehicleSelections[e].vehicleID);
				if( !config.GetVariants().Exists( info => info.ID == vehicleSelections[e].customizationID ) )
				{
					vehicleSelections[e] = new VehicleCustomizationSelection(vehicleSelections[e].vehicleID, config.defaultVariant.ID);
					shouldDirtySettings = true;
				}
			}
			
			// Looks for a mountain with a trail named trackRouteId. The empty id set by the
			// constructor is replaced here unless some trail matches it.
			bool hasTargetMount = false;
			Mountain[] TrackRoutes = GameConfig.ActiveConfig.includedMountains;
			for( int e = 0; e < TrackRoutes.Length; e++ )
				if ( TrackRoutes[e].GetTrail(trackRouteId) != null )
			{
					hasTargetMount = true;
					break;
				}

			// Falls back to the first trail of the first included mountain, so includedMountains
			// must not be empty. This repair does not set shouldDirtySettings.
			if( !hasTargetMount )
				trackRouteId = TrackRoutes[0].GetTrail(0).Name;

			if( shouldDirtySettings )
				Run(true);
		}
	}

	/// <summary>
	/// Keeps unlocked track ids and item ids as int lists. Add and Remove leave the lists unchanged
	/// for a duplicate or missing id, yet they still call Run(false).
	/// </summary>
	[System.Serializable]
	public class UnlockSettings : RecordPart
	{
		[SerializeField]	// Ids from track configuration file
		List<int> prgUnlocks;
		
		[SerializeField]	// Ids from item configuration file
		List<int> itmUnlocks;
		
		public UnlockSettings()
		{
			prgUnlocks = new List<int>();
			itmUnlocks = new List<int>();
		}
		
		// Source: cached data
		// Returns whether the progression id is unlocked
		public bool HasProgressUnlock(int targetTrackID)
		{
			return prgUnlocks.Contains(targetTrackID);
		}
		
		public void AddProgressUnlock(int targetTrackID)
		{
			if( !prgUnlocks.Contains(targetTrackID) )
				prgUnlocks.Add(targetTrackID);
			
			Run(false);
		}
		
		public void RemoveProgressUnlock(int targetTrackID)
		{
			if( prgUnlocks.Contains(targetTrackID) )
				prgUnlocks.Remove(targetTrackID);
            
			Run(false);
		}
		
		// Source: cached data
		// Returns whether the item is unlocked
		public bool HasItemUnlock(string itemTypeName, int itemIndex, SessionState configName)
		{
			// An item's stored id is its group base plus its index within the group. For base 300
			// and index 7, the stored id is 307.
			itemIndex += GetItemGroupBase(itemTypeName);
			return itmUnlocks.Contains(itemIndex);
		}

		public int CountItemUnlocks(string itemTypeName, SessionState configName)
		{
			int itemPrefix = GetItemGroupBase(itemTypeName);
			// Counts stored ids in the range from base up to base+100. An index of 100 or more
			// lands in the next group; for example, base 300 with index 105 gives 405.
			return itmUnlocks.Where( p => p >= itemPrefix && p < itemPrefix+100 ).Count();
		}
		
		public void AddItemUnlock(string itemTypeName, int itemIndex, SessionState configName)
		{
			itemIndex += GetItemGroupBase(itemTypeName);
			if( !itmUnlocks.Contains(itemIndex) )
				itmUnlocks.Add(itemIndex);
			
			Run(false);
		}

		public void RemoveItemUnlock(string itemTypeName, int itemIndex, SessionState configName)
		{
			itemIndex += GetItemGroupBase(itemTypeName);
			if( itmUnlocks.Contains(itemIndex) )
				itmUnlocks.Remove(itemIndex);
			
			Run(false);
		}

		/// <summary>
		/// Rounds the type id to the nearest hundred. A type id of 349 gives 3.49, rounds to 3 and
		/// becomes 300, while 260 gives 2.6, rounds to 3 and also becomes 300.
		/// </summary>
		private int GetItemGroupBase(string itemTypeName)
		{
			return Mathf.RoundToInt(ItemCodes.GetItemTypeId(itemTypeName) * 0.01f) * 100;
		}
		
		protected override GameEvent ChangeEvent
		{
			get { return default(GameEvent); }
		}
	}
	#endregion

	/// <summary>
	/// Records granted rewards as kind, id and seen flag. AddReward keeps one entry per kind and id
	/// pair. Unlike the unlock and achievement parts, these methods don't call Run.
	/// </summary>
	[System.Serializable]
	public class RewardStateSettings : RecordPart
	{
		/// <summary>
		/// The level kinds step by tens and their bonus kinds add one, for example Level2 at 20 and
		/// Level2Bonus at 21. The kind is stored in RewardState.type as an int.
		/// </summary>
		public enum RewardKind
		{
			None = 0,
			Level1 = 10,
			Level1Bonus = 11,
			Level2 = 20,
			Level2Bonus = 21,
			Level3 = 30,
			Level3Bonus = 31,
			TrailUnlock = 1,
			VEHICLE_UNLOCK = 2,
			VehicleVariant = 3,
			RiderSkin = 4
		}

		/// <summary>
		/// Because this is a struct, the List indexer returns a copy. That is why MarkRewardSeen
		/// copies the entry, changes it and writes it back.
		/// </summary>
		[System.Serializable]
		struct RewardState{
			public int 	type;
			public int 	ID;
			public bool hasBeenSeen;
		}

		[SerializeField]
		List<RewardState> rewards;

		public RewardStateSettings()
		{
			rewards = new List<RewardState> ();
		}

		public bool HasUnseenReward(RewardKind rwd, int id)
		{
			return rewards.Exists (p => p.type == (int)rwd && p.ID == id && p.hasBeenSeen == false);
		}

		// To check wether the reward has been collected
		public bool HasReward(RewardKind rwd, int id)
		{
			return rewards.Exists (p => p.type == (int)rwd && p.ID == id);
		}

		// To check wether there are reward notifications
		public bool HasUnseenOfKind(RewardKind rwd)
		{
			return rewards.Exists (p => p.type == (int)rwd && p.hasBeenSeen == false);
		}

		// To check wether there are any type of rewards
		public bool HasAnyOfKind(RewardKind rwd)
		{
			return rewards.Exists (p => p.type == (int)rwd );
		}

		public void ClearRewards()
		{
			rewards.Clear ();
		}

		public void AddReward(RewardKind rwd, int id)
		{
			if (!HasReward (rwd, id)) {
				RewardState rewardData;
				rewardData.ID = id;
				rewardData.type = (int)rwd;
				rewardData.hasBeenSeen = false;
				rewards.Add (rewardData);
			}
		}

		public void MarkRewardSeen(RewardKind rwd, int id)
		{
			int index = rewards.FindIndex (p => p.type == (int)rwd && p.ID == id);
			// When no entry matches the kind and id, nothing changes. An unknown reward is not
			// added by marking it seen.
			if (index >= 0) {
				var data = rewards[index];
				data.hasBeenSeen = true; 
				rewards[index] = data;
			}
		}

		public void RemoveReward(RewardKind rwd, int id)
		{
			// RemoveAll removes every matching entry, so an entry added some other way than
			// AddReward is also removed.
			rewards.RemoveAll (p => p.type == (int)rwd && p.ID == id);
		}

		public List<int> GetRewardIds(int id){
			var gameModes = new List<int> ();
			gameModes.Add (id);

			return GetRewardIds (gameModes);
		}

		public List<int> GetRewardIds(List<int> id){
			var rwdIds = new List<int>();
			foreach (int d in id) {
				// Takes the hundred block of each requested id. For 1234 the key is 1200, which
				// matches reward ids 1201 and 1299 of any kind but not 1300. Requests [1201, 1250]
				// share that block, so each matching id is returned twice.
				int gameModeKey = d - (d % 100);
				rwdIds.AddRange (rewards.Where (p => gameModeKey == p.ID - (p.ID % 100)).Select (p => p.ID));
			}
			return rwdIds;
		}

		protected override GameEvent ChangeEvent
		{
			get { return default(GameEvent); }
		}
	}

	#region AchievementSettings
	/// <summary>
	/// Keeps unlocked achievement ids. The constructor sets the inherited IsEnabled to false before
	/// creating the list.
	/// </summary>
	[System.Serializable]
	public class AchievementSettings : RecordPart
	{
		[SerializeField]	// Unlocked achievement ids
		List<int> aUnlocks;

		public AchievementSettings()
		{
			IsEnabled = false;
			aUnlocks = new List<int>();
		}
		
		// Source: cached data
		// Returns whether the achievement is unlocked
		public bool HasAchievement(int targetAchievementID)
		{
			return aUnlocks.Contains(targetAchievementID);
		}
		
		public void AddAchievement(int targetAchievementID)
		{
			if( !aUnlocks.Contains(targetAchievementID) )
				aUnlocks.Add(targetAchievementID);
			
			Run(false);
		}
		
		public void RemoveAchievement(int targetAchievementID)
		{
			if( aUnlocks.Contains(targetAchievementID) )
				aUnlocks.Remove(targetAchievementID);

			Run(false);
		}

		/// <summary>
		/// Run is called after clearing, even when the list was already empty.
		/// </summary>
		public void ClearAchievements()
		{
			aUnlocks.Clear();
			Run(false);
		}

		protected override GameEvent ChangeEvent
		{
			get { return default(GameEvent); }
		}
	}
	#endregion

	#region StatisticsSettings
	/// <summary>
	/// Holds a global statistics aggregator and a collection of aggregators. Both are created once
	/// and exposed through read-only getters, so callers change them in place. This part calls no
	/// Run.
	/// </summary>
	[System.Serializable]
	public class StatisticsSettings : RecordPart
	{
		[SerializeField] 
		private StatisticsAggregator globalAggregator;
		[SerializeField]
		private StatisticsAggregatorCollection globalAggregatorCollection;

		public StatisticsSettings()
		{
			globalAggregator = new StatisticsAggregator();
			globalAggregatorCollection = new StatisticsAggregatorCollection();
		}

		public StatisticsAggregator GlobalStatistics
		{
			get { return globalAggregator; }
		}
		public StatisticsAggregatorCollection GlobalStatisticsCollection
		{ 
			get { return globalAggregatorCollection; }
		}

		protected override GameEvent ChangeEvent
		{
			get { return default(GameEvent); }
		}
	}
	#endregion
}
