/*
 * Checks pad input at two levels: UI navigation on the booted title menu through the event system,
 * and the gamepad input method's steering read straight from the first Rewired player.
 */
using Pelnevia.Downhill.Input.Devices;
using Pelnevia.Downhill.UI.Screens;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Downhill.Tests
{
	public class InputTests : EngineTest
	{
		/// <summary>
		/// Rewired player 0, whose axes the steering test sets directly.
		/// </summary>
		static Rewired.Player Player => Rewired.ReInput.players.GetPlayer(0);

		[Fact]
		public void AtTheMainMenuUiDownSelectsSettingsAndUiSubmitOpensIt()
		{
			BootGame();
			Engine.RunSeconds(5f);

			Press(RewiredConsts.Action.UI_DOWN);
			Assert.Equal("Settings", EventSystem.current.currentSelectedGameObject.name);

			Press(RewiredConsts.Action.UI_SUBMIT);
			Engine.RunSeconds(1f);
			Assert.NotNull(Object.FindObjectOfType<SettingsScreen>());
			Assert.Null(Object.FindObjectOfType<MainMenuScreen>());
		}

		[Fact]
		public void TheInvertedLeftRightSchemeSteersTheOtherWayForTheSameStick()
		{
			BootGame();

			// Builds a fresh GamepadInputMethod bound to the player with both inverts off, so only
			// the scheme differs. The stick is set and a frame runs, then input is polled. The
			// stick is released before another frame, and since no poll follows, Steering still
			// holds the value read at 0.8.
			float Steering(GamepadConfigurations scheme)
			{
				GamepadInputMethod gamepad = new GamepadInputMethod();
				gamepad.BindPlayer(Player, () => null, () => null);
				gamepad.GamepadConfiguration = scheme;
				gamepad.SetInvert(false, false);
				Player.SetAxis(RewiredConsts.Action.STEER_RELATIVE_AXIS, 0.8f);
				Engine.Frame();
				gamepad.PollInput();
				Player.SetAxis(RewiredConsts.Action.STEER_RELATIVE_AXIS, 0f);
				Engine.Frame();
				return gamepad.Steering;
			}

			// Precision 3 compares to three decimal places. The inverted scheme must give exactly
			// the negated 0.8.
			Assert.Equal(0.8f, Steering(GamepadConfigurations.Relative), 3);
			Assert.Equal(-0.8f, Steering(GamepadConfigurations.RelativeInverted), 3);
		}
	}
}
