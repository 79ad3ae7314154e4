using System.IO;
using System.Linq;
using Pelnevia.Downhill.Config;
using UnityEngine;
using Xunit;

namespace Downhill.Tests
{
	public class SettingsTests : EngineTest
	{
		// The managers the boot attaches before anything reads the profile or the option labels.
		public SettingsTests()
		{
			GameObject managers = new GameObject("Managers");
			ManagedBehaviour.Attach<ProgressionManager>(managers);
			ManagedBehaviour.Attach<AchievementManager>(managers);
			ManagedBehaviour.Attach<Localizer>(managers);
		}

		static void FreshSettingsManager()
		{
			EventBus.Publish(GameEvent.Update);
		}

		[Fact]
		public void AChangedOptionIsSavedAndReadBackByAFreshSettingsManager()
		{
			SettingsManager.UserSettingsStore.Data.Audio.MasterVolume = 40;
			SettingsManager.UserSettingsStore.Data.Graphics.PostEffects = false;

			FreshSettingsManager();

			Assert.True(File.Exists(Path.Combine(DataPath, "usr_settings")));
			Assert.Equal(40, SettingsManager.UserSettingsStore.Data.Audio.MasterVolume);
			Assert.False(SettingsManager.UserSettingsStore.Data.Graphics.PostEffects);
		}

		[Fact]
		public void AChangedProfileValueIsSavedAndReadBackByAFreshSettingsManager()
		{
			GameSettings profile = SettingsManager.ProfileStore.Data;
			profile.Unlocks.AddProgressUnlock(7);
			profile.GameProperties.ActiveTimeOfDay = Sides.Night;
			SettingsManager.ProfileStore.Save(true);

			FreshSettingsManager();

			Assert.True(File.Exists(Path.Combine(DataPath, "usr_playerProfile_" + GameConfig.ActiveConfig.socialGameID)));
			Assert.True(SettingsManager.ProfileStore.Data.Unlocks.HasProgressUnlock(7));
			Assert.False(SettingsManager.ProfileStore.Data.Unlocks.HasProgressUnlock(8));
			Assert.Equal(Sides.Night, SettingsManager.ProfileStore.Data.GameProperties.ActiveTimeOfDay);
		}

		[Fact]
		public void AnOptionChangedFromTheSettingsModelPublishesItsChapterEvent()
		{
			int heard = 0;
			EventBus.AddListener(GameEvent.AudioSettingsChanged, () => heard++);
			new PropertyRegistry(SettingsManager.UserSettingsStore.Data);

			SettingsManager.UserSettingsStore.Data.Audio.MasterVolume = 55;
			SettingsManager.UserSettingsStore.Data.Audio.MasterVolume = 55;

			Assert.Equal(1, heard);
		}

		[Fact]
		public void PropertyRegistryListsTheCategoriesAndEntriesOfUserSettings()
		{
			PropertyRegistry registry = new PropertyRegistry(SettingsManager.UserSettingsStore.Data);

			Assert.Equal(new[] { "OPTIONS_CATEGORY_AUDIO", "OPTIONS_CATEGORY_DISPLAY", "OPTIONS_CATEGORY_GAME", "OPTIONS_CATEGORY_GRAPHICS", "OPTIONS_CATEGORY_INPUT" },
				registry.Groups.Select(g => g.Name).OrderBy(n => n).ToArray());
			PropertyRegistry.PropertyGroup audio = registry.Groups.Single(g => g.Name == "OPTIONS_CATEGORY_AUDIO");
			Assert.Contains(audio.Entries, e => e.Name == "OPTIONS_AUDIO_MASTER");
			PropertyRegistry.PropertyEntry master = audio.Entries.Single(e => e.Name == "OPTIONS_AUDIO_MASTER");
			master.SetValue(30);
			Assert.Equal(30, SettingsManager.UserSettingsStore.Data.Audio.MasterVolume);
		}

		[Fact]
		public void GraphicsPresetsSetTheirTierAndAManualChangeMakesThemCustom()
		{
			UserSettings.GraphicSettings graphics = SettingsManager.UserSettingsStore.Data.Graphics;
			Assert.Equal(Tier.High, graphics.QualityLevel);
			Assert.Equal(SlotKind.High, graphics.ShadowQuality);

			graphics.QualityLevel = Tier.Low;
			Assert.Equal(SlotKind.Low, graphics.ShadowQuality);
			Assert.Equal(SlotKind.Off, graphics.Particles);

			graphics.ShadowQuality = SlotKind.High;
			Assert.Equal(Tier.Undefined, graphics.QualityLevel);
		}

		[Fact]
		public void ATierRowStoresTheOptionsValueAndBackWithoutApplyShowsTheSavedOneAgain()
		{
			BootGame();
			Engine.RunSeconds(5f);
			Click("Settings");
			UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(GameObject.Find("CategoryButton_Graphics").transform.GetChild(0).gameObject);
			Transform particles = GameObject.Find("SettingsEnum_Particles").transform;
			TMPro.TextMeshProUGUI label = particles.Find("Value").GetComponent<TMPro.TextMeshProUGUI>();

			Click("Previous", particles);
			Assert.Equal(SlotKind.Low, SettingsManager.UserSettingsStore.Data.Graphics.Particles);
			Assert.Equal("Low", label.text);

			Click("Back");
			Assert.Equal(SlotKind.Medium, SettingsManager.UserSettingsStore.Data.Graphics.Particles);
			Assert.Equal("Medium", label.text);
		}

		static void Click(string name, Transform under = null)
		{
			GameObject button = under != null ? under.Find(name).gameObject : Object.FindObjectsOfType<UnityEngine.UI.Button>().First(b => b.name == name).gameObject;
			button.GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
			Engine.RunSeconds(1f);
		}

		[Fact]
		public void GameConfigLoadsTheBuildAndItsContentFromTheDataFiles()
		{
			GameConfigSettings config = GameConfig.ActiveConfig;

			Assert.True(config.includedMountains.Length >= 2);
			Assert.All(config.includedMountains, m => Assert.True(m.TrailCount >= 2));
			Assert.True(config.vehicleDB.GetVehicleConfigurations().Count >= 2);
			Assert.All(config.vehicleDB.GetVehicleConfigurations(), v => Assert.True(v.GetVariants().Count >= 2));
			Assert.Same(config.vehicleDB.GetVehicleConfigurations()[1], config.vehicleDB.GetVehicleConfiguration(config.vehicleDB.GetVehicleConfigurations()[1].ID));
		}
	}
}
