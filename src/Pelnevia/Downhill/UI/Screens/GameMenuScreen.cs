/*
 * Hosts a sequence of sub-menus and moves between them one at a time. On initialization it keeps
 * only the globally enabled sub-menus, in inspector order, and initializes their enabled
 * sub-screens. Changing menu hides the current sub-menu, and that hide's completion callback
 * resets the previous one and shows the new one. A lock held from the start of the change until
 * the new sub-menu's show completes blocks overlapping changes. Back and Next step through the
 * list, going to the main menu before the first entry and completing the scene load after the
 * last.
 */
using Pelnevia.Downhill;
using Pelnevia.Downhill.UI;
using Pelnevia.Downhill.UI.Screens;
using Pelnevia.Framework.EventSystem;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Pelnevia.Downhill.UI.Screens
{
    public class GameMenuScreen : BaseScreen
    {
        [SerializeField]
        private List<GameMenuSubMenu> m_gameMenuSubMenus;

        [SerializeField]
        private HeaderPanel m_gameMenuAnimations;

        [SerializeField]
        private ImageTextFader m_controlsAnimations;

        [SerializeField]
        private bool m_hideBackButton = false;

        /// <summary>
        /// Globally enabled sub-menus; every index in this class refers to this list, not to
        /// m_gameMenuSubMenus.
        /// </summary>
        private List<GameMenuSubMenu> m_activeSubMenus = new List<GameMenuSubMenu>();

        private int m_activeMenuIndex = 0;

        private int m_previousMenuIndex = 0;

        private bool m_lockMenuChange = false;

        /// <summary>
        /// Set when a change starts; OnBeginShow and OnBeginHide clear it.
        /// </summary>
        private bool m_changingActiveMenu = false;


        protected override void OnInitialize()
        {
            if (m_gameMenuSubMenus.Count > 0)
            {
                for (int i = 0; i < m_gameMenuSubMenus.Count; i++)
                {
                    if (m_gameMenuSubMenus[i].IsGlobalEnabled)
                    {
                        m_activeSubMenus.Add(m_gameMenuSubMenus[i]);
                    }
                }
            }

            for (int i = 0; i < m_activeSubMenus.Count; i++)
            {
                for (int j = 0; j < m_activeSubMenus[i].EnabledSubScreens.Count; j++)
                {
                    m_activeSubMenus[i].EnabledSubScreens[j].Initialize();
                }
            }
        }


        /// <summary>
        /// Resets every sub-menu, then replays the current one. ShowMenuScreen with the same index
        /// goes ahead because m_changingActiveMenu is false, unless the lock is still held.
        /// </summary>
        protected override void OnBeginShow()
        {
            ScreenManager.MenuPanel.Animate(AnimationTarget.GameMenu);

            // Turn off display
            TurnOffActiveMenu();
            ShowMenuScreen(m_activeMenuIndex);
            m_changingActiveMenu = false;

            if (!m_hideBackButton)
            {
                m_controlsAnimations.FadeIn(ImageTextFader.Region.Left);
            }
        }


        /// <summary>
        /// Hides the current sub-menu and releases the change lock when that hide completes.
        /// </summary>
        protected override void OnBeginHide()
        {
            HideActiveScreen(ResetMenuChangeLock);

            m_controlsAnimations.FadeOut(ImageTextFader.Region.Left);
            m_changingActiveMenu = false;
        }


        public void OnNextMenuButton()
        {
            ShowNextMenu();
        }


        /// <summary>
        /// Wraps forward: with 3 sub-menus, index 2 goes to 0.
        /// </summary>
        private void ShowNextMenu()
        {
            if (m_activeMenuIndex < m_activeSubMenus.Count - 1)
            {
                ShowMenuScreen(m_activeMenuIndex + 1);
            }
            else
            {
                ShowMenuScreen(0);
            }
        }


        public void OnPreviousMenuButton()
        {
            ShowPreviousMenu();
        }


        /// <summary>
        /// Wraps backward: index 0 goes to the last sub-menu.
        /// </summary>
        private void ShowPreviousMenu()
        {
            if (m_activeMenuIndex > 0)
            {
                ShowMenuScreen(m_activeMenuIndex - 1);
            }
            else
            {
                ShowMenuScreen(m_activeSubMenus.Count - 1);
            }
        }


        private void ShowMenuScreen(int indexOfMenu)
        {
            // Goes ahead when the target differs from the active index or no change is under way,
            // and only while unlocked; any call made while the lock is held is ignored.
            if ((indexOfMenu != m_activeMenuIndex || !m_changingActiveMenu) 
                && !m_lockMenuChange)
            {
                m_changingActiveMenu = true;

                SetMenuChangeLock();

                int previousMenu = m_activeMenuIndex;
                // The old index is saved before it is overwritten, so ShowNewMenu can reset that
                // sub-menu.
                m_previousMenuIndex = m_activeMenuIndex;
                m_activeMenuIndex = indexOfMenu;

                HideMenuScreen(previousMenu, new System.Action(ShowNewMenu));
            }
        }


        /// <summary>
        /// Runs as the old sub-menu's hide callback. The new sub-menu's show callback releases the
        /// lock, and the header background follows its HasDarkBackground.
        /// </summary>
        private void ShowNewMenu()
        {
            m_activeSubMenus[m_previousMenuIndex].ResetScreens();
            
            m_activeSubMenus[m_activeMenuIndex].Show(ResetMenuChangeLock);
            
            m_gameMenuAnimations.SetDarkBackgroundVisible(m_activeSubMenus[m_activeMenuIndex].HasDarkBackground);
        }


        private void HideActiveScreen(System.Action onCompleteAction)
        {
            HideMenuScreen(m_activeMenuIndex, onCompleteAction);
        }


        private void HideMenuScreen(int indexOfMenu, System.Action onCompleteAction)
        {
            m_activeSubMenus[indexOfMenu].Hide(onCompleteAction);
        }


        private void SetMenuChangeLock()
        {
            m_lockMenuChange = true;
        }


        private void ResetMenuChangeLock()
        {
            m_lockMenuChange = false;
        }


        private void TurnOffActiveMenu()
        {
            if (m_activeSubMenus.Count > 0)
            {
                for (int i = 0; i < m_activeSubMenus.Count; i++)
                {
                    m_activeSubMenus[i].ResetScreens();
                }
            }
        }

            
        /// <summary>
        /// At the first sub-menu, Back publishes MainMenuScreen instead of wrapping.
        /// </summary>
        public virtual void OnBack()
        {
            if (m_activeMenuIndex > 0)
            {
                ShowPreviousMenu();
            }
            else
            {
                EventBus.Publish(EventType_ScreenState.MainMenuScreen);
            }
        }


        /// <summary>
        /// At the last sub-menu, Next completes the scene load instead of wrapping.
        /// </summary>
        public virtual void OnNext()
        {
            if (m_activeMenuIndex < m_activeSubMenus.Count - 1)
            {
                ShowNextMenu();
            }
            else
            {
                SceneFlow.CompleteLoad();
            }
        }
    }
}
