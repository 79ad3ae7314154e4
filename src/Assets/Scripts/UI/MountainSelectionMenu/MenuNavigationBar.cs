/*
 * Builds and styles a row of navigation icons for game sub-menus inside m_navigationLayout.
 * CreateMenuNavigation adds one Image-and-Button child per sub-menu from its NavigationIcon, with
 * a copy of m_separator between neighbours. It keeps the icon images, in order, in m_menuIcons.
 * The active and inactive setters recolour an icon by sub-menu index, and the show and hide
 * methods fade every child of the layout.
 */
using DG.Tweening;
using Pelnevia.Downhill.UI;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuNavigationBar : MonoBehaviour
{
    /// <summary>
    /// Icon images in sub-menu order; the indices match those given to the active and inactive
    /// setters.
    /// </summary>
    private List<Image> m_menuIcons;

    [SerializeField]
    private GameObject m_navigationLayout;

    [SerializeField]
    private Image m_separator;

    public MenuNavigationBar()
    {
        m_menuIcons = new List<Image>();
    }


    /// <summary>
    /// Builds nothing for zero or one sub-menu.
    /// </summary>
    private void CreateMenuNavigation(List<GameMenuSubMenu> gameMenus)
    {
        if (gameMenus.Count > 1)
        {
            // Children are placed from sibling index 1, alternating icon and separator: for 3
            // menus, icons take 1, 3 and 5 and separators take 2 and 4.
            int indexOfChild = 1;
            for (int i = 0; i < gameMenus.Count; i++)
            {
                // Create empty game object
                GameObject iconNavigation = new GameObject();

                // Add <Image> component to the newly created game object
                Image iconImage = iconNavigation.AddComponent<Image>();

                // Add the menu sprite as the source image of the game object
                iconImage.sprite = gameMenus[i].NavigationIcon;

                iconNavigation.transform.SetParent(m_navigationLayout.transform);
                iconNavigation.transform.SetSiblingIndex(indexOfChild);
                indexOfChild += 1;

                // Scale is reset after SetParent, which by default keeps the world transform and
                // can change the local scale.
                iconNavigation.transform.localScale = Vector3.one;

                iconImage.preserveAspect = true;
                iconImage.SetNativeSize();

                // Add <Button> component to the newly created game object
                Button iconButton = iconNavigation.AddComponent<Button>();

                // Create a reference for the current index
                int indexOfMenu = i;

                m_menuIcons.Add(iconImage);

                // No separator follows the last icon.
                if (i < gameMenus.Count - 1)
                {
                    GameObject iconSeparator = Instantiate(m_separator.gameObject);

                    iconSeparator.SetActive(true);

                    iconSeparator.transform.SetParent(m_navigationLayout.transform);
                    iconSeparator.transform.SetSiblingIndex(indexOfChild);
                    indexOfChild += 1;

                    iconSeparator.transform.localScale = Vector3.one;
                    iconSeparator.GetComponent<Image>().preserveAspect = true;

                    iconImage.GetComponent<Image>().SetNativeSize();
                }
            }
        }
    }


    /// <summary>
    /// Fades the Image and TextMeshProUGUI of every child of the layout to full opacity over half a
    /// second; HideNavigation fades them to zero the same way.
    /// </summary>
    private void ShowNavigation()
    {
        for (int i = 0; i < m_navigationLayout.transform.childCount; i++)
        {
            m_navigationLayout.transform.GetChild(i).GetComponent<Image>().DOFade(1, .5f);
            m_navigationLayout.transform.GetChild(i).GetComponent<TextMeshProUGUI>().DOFade(1, .5f);
        }
    }


    private void HideNavigation()
    {
        for (int i = 0; i < m_navigationLayout.transform.childCount; i++)
        {
            m_navigationLayout.transform.GetChild(i).GetComponent<Image>().DOFade(0, 0.5f);
            m_navigationLayout.transform.GetChild(i).GetComponent<TextMeshProUGUI>().DOFade(0, 0.5f);
        }
    }


    /// <summary>
    /// Highlights the icon at index in AccentLime; the inactive setter returns it to White.
    /// </summary>
    private void SetMenuNavigationActive(int index)
    {
        m_menuIcons[index].color = UiColors.AccentLime;
    }


    private void SetMenuNavigationInactive(int index)
    {
        m_menuIcons[index].color = UiColors.White;
    }
}
