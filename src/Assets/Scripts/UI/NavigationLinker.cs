/*
 * Links every active Button beneath this object into a wrapping vertical cycle, once at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class NavigationLinker : MonoBehaviour
{
	void Start()
	{
		FixNavigationButtons();
	}

	private void FixNavigationButtons()
	{
		// Buttons follow hierarchy order. With one button, up and down both point to itself. Left
		// and right stay unset.
		Button[] buttons = GetComponentsInChildren<Button>();
		for (int i = 0; i < buttons.Length; i++)
		{
			Navigation menuNavigation = new Navigation();
			menuNavigation.mode = Navigation.Mode.Explicit;

			//Set Down Movement.
			if (i == buttons.Length - 1)
			{
				menuNavigation.selectOnDown = buttons[0];
			}
			else
			{
				menuNavigation.selectOnDown = buttons[i + 1];
			}

			//Set Up Movement.
			if (i == 0)
			{
				menuNavigation.selectOnUp = buttons[buttons.Length - 1];
			}
			else
			{
				menuNavigation.selectOnUp = buttons[i - 1];
			}

			buttons[i].navigation = menuNavigation;
		}
	}
}
