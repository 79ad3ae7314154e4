/*
 * Translates between Rewired UI action ids and the game's ButtonMessage values in both directions,
 * using two mirrored switch statements. Both methods hold the same eighteen pairs, so any id
 * handled here survives a round trip; for example UI_SUBMIT becomes Submit and maps back to
 * UI_SUBMIT. Anything outside those pairs logs a warning and maps to a sentinel:
 * ButtonMessage.None in one direction and -1 in the other.
 */
using System;

public static class RewiredActionMap
{
	/// <summary>
	/// Maps a Rewired action id to its ButtonMessage. The case labels require the
	/// RewiredConsts.Action values to be distinct compile-time constants, and two equal ids would
	/// stop the switch from compiling.
	/// </summary>
	public static ButtonMessage ToActionEnum(int a) {
        switch(a) {
			case RewiredConsts.Action.UI_SUBMIT:
				return ButtonMessage.Submit;
			case RewiredConsts.Action.UI_CANCEL:
				return ButtonMessage.Cancel;
			// These pair by position, not by name: UI_ACTION_1 and UI_ACTION_2 become PreviousTab
			// and NextTab, while UI_SECONDARY_ACTION_1 and UI_SECONDARY_ACTION_2 become Option5
			// and Option6.
			case RewiredConsts.Action.UI_ACTION_1:
				return ButtonMessage.PreviousTab;
			case RewiredConsts.Action.UI_ACTION_2:
				return ButtonMessage.NextTab;
			case RewiredConsts.Action.UI_SECONDARY_ACTION_1:
				return ButtonMessage.Option5;
			case RewiredConsts.Action.UI_SECONDARY_ACTION_2:
				return ButtonMessage.Option6;
			case RewiredConsts.Action.UI_DOWN:
				return ButtonMessage.NavigateDown;
			case RewiredConsts.Action.UI_UP:
				return ButtonMessage.NavigateUp;
			case RewiredConsts.Action.UI_LEFT:
				return ButtonMessage.NavigateLeft;
			case RewiredConsts.Action.UI_RIGHT:
				return ButtonMessage.NavigateRight;
			// The four navi actions fill Option1 to Option4 in this order: primary left, primary
			// right, secondary left, secondary right.
			case RewiredConsts.Action.UI_NAVI_PRIMARY_LEFT:
				return ButtonMessage.Option1;
			case RewiredConsts.Action.UI_NAVI_PRIMARY_RIGHT:
				return ButtonMessage.Option2;
			case RewiredConsts.Action.UI_NAVI_SECONDARY_LEFT:
				return ButtonMessage.Option3;
			case RewiredConsts.Action.UI_NAVI_SECONDARY_RIGHT:
				return ButtonMessage.Option4;
			case RewiredConsts.Action.UI_SECONDARY_LEFT:
				return ButtonMessage.Special1;
			case RewiredConsts.Action.UI_SECONDARY_RIGHT:
				return ButtonMessage.Special2;
			case RewiredConsts.Action.UI_SECONDARY_UP:
				return ButtonMessage.Special3;
			case RewiredConsts.Action.UI_SECONDARY_DOWN:
				return ButtonMessage.Special4;
			default:
				Log.Warning("Unmapped Rewired Action: " + a.ToString());
				return ButtonMessage.None;
		}
    }

    /// <summary>
    /// Inverse of ToActionEnum. Any ButtonMessage outside the eighteen cases, including
    /// ButtonMessage.None, logs a warning and returns -1.
    /// </summary>
    public static int ToRewiredActionId(ButtonMessage a) {
        switch(a) {
			case ButtonMessage.Submit:
				return RewiredConsts.Action.UI_SUBMIT;
			case ButtonMessage.Cancel:
				return RewiredConsts.Action.UI_CANCEL;
			case ButtonMessage.PreviousTab:
				return RewiredConsts.Action.UI_ACTION_1;
			case ButtonMessage.NextTab:
				return RewiredConsts.Action.UI_ACTION_2;
			case ButtonMessage.Option5:
				return RewiredConsts.Action.UI_SECONDARY_ACTION_1;
			case ButtonMessage.Option6:
				return RewiredConsts.Action.UI_SECONDARY_ACTION_2;
			case ButtonMessage.NavigateDown:
				return RewiredConsts.Action.UI_DOWN;
			case ButtonMessage.NavigateUp:
				return RewiredConsts.Action.UI_UP;
			case ButtonMessage.NavigateLeft:
				return RewiredConsts.Action.UI_LEFT;
			case ButtonMessage.NavigateRight:
				return RewiredConsts.Action.UI_RIGHT;
			case ButtonMessage.Option1:
				return RewiredConsts.Action.UI_NAVI_PRIMARY_LEFT;
			case ButtonMessage.Option2:
				return RewiredConsts.Action.UI_NAVI_PRIMARY_RIGHT;
			case ButtonMessage.Option3:
				return RewiredConsts.Action.UI_NAVI_SECONDARY_LEFT;
			case ButtonMessage.Option4:
				return RewiredConsts.Action.UI_NAVI_SECONDARY_RIGHT;
			case ButtonMessage.Special1:
				return RewiredConsts.Action.UI_SECONDARY_LEFT;
			case ButtonMessage.Special2:
				return RewiredConsts.Action.UI_SECONDARY_RIGHT;
			case ButtonMessage.Special3:
				return RewiredConsts.Action.UI_SECONDARY_UP;
			case ButtonMessage.Special4:
				return RewiredConsts.Action.UI_SECONDARY_DOWN;
			default:
				Log.Warning("Unmapped Event!");
				return -1;
		}
    }
}
