using System;

public static class RewiredActionMap
{
	public static ButtonMessage ToActionEnum(int a) {
        switch(a) {
			case 5:
				return ButtonMessage.Submit;
			case 4:
				return ButtonMessage.Cancel;
			case 17:
				return ButtonMessage.PreviousTab;
			case 18:
				return ButtonMessage.NextTab;
			case 32:
				return ButtonMessage.Option5;
			case 33:
				return ButtonMessage.Option6;
			case 11:
				return ButtonMessage.NavigateDown;
			case 12:
				return ButtonMessage.NavigateUp;
			case 10:
				return ButtonMessage.NavigateLeft;
			case 13:
				return ButtonMessage.NavigateRight;
			case 19:
				return ButtonMessage.Option1;
			case 22:
				return ButtonMessage.Option2;
			case 21:
				return ButtonMessage.Option3;
			case 20:
				return ButtonMessage.Option4;
			case 36:
				return ButtonMessage.Special1;
			case 37:
				return ButtonMessage.Special2;
			case 38:
				return ButtonMessage.Special3;
			case 39:
				return ButtonMessage.Special4;
			default:
				Log.Warning("Unmapped Rewired Action: " + a.ToString());
				return ButtonMessage.None;
		}
    }

    public static int ToRewiredActionId(ButtonMessage a) {
        switch(a) {
			case ButtonMessage.Submit:
				return 5;
			case ButtonMessage.Cancel:
				return 4;
			case ButtonMessage.PreviousTab:
				return 17;
			case ButtonMessage.NextTab:
				return 18;
			case ButtonMessage.Option5:
				return 32;
			case ButtonMessage.Option6:
				return 33;
			case ButtonMessage.NavigateDown:
				return 11;
			case ButtonMessage.NavigateUp:
				return 12;
			case ButtonMessage.NavigateLeft:
				return 10;
			case ButtonMessage.NavigateRight:
				return 13;
			case ButtonMessage.Option1:
				return 19;
			case ButtonMessage.Option2:
				return 22;
			case ButtonMessage.Option3:
				return 21;
			case ButtonMessage.Option4:
				return 20;
			case ButtonMessage.Special1:
				return 36;
			case ButtonMessage.Special2:
				return 37;
			case ButtonMessage.Special3:
				return 38;
			case ButtonMessage.Special4:
				return 39;
			default:
				Log.Warning("Unmapped Event!");
				return -1;
		}
    }
}
