/*
 * Main menu screen that shows its settings entry only when the active game config allows it. On
 * show it animates the shared menu panel in, and its start and settings buttons publish
 * screen-state events on the event bus.
 */
using Pelnevia.Downhill.Config;
using Pelnevia.Framework.EventSystem;
using UnityEngine;

namespace Pelnevia.Downhill.UI.Screens
{
    public class MainMenuScreen : BaseScreen
    {
        [SerializeField] private GameObject m_settingsOption;

        protected override void OnInitialize()
        {
            m_settingsOption.SetActive(GameConfig.ActiveConfig.showSettingsMenu);
        }

        protected override void OnBeginShow()
        {
            ScreenManager.MenuPanel.Animate(AnimationTarget.Visible);
        }

        /// <summary>
        /// Nothing is undone on hide, so the menu panel shown in OnBeginShow stays as it is.
        /// </summary>
        protected override void OnBeginHide()
        {

        }

        public void OnStartButton()
        {
            EventBus.Publish(EventType_ScreenState.GameMenuScreen);
        }

        public void OnSettingsButton()
        {
            EventBus.Publish(EventType_ScreenState.SettingsScreen);
        }
    }
}
