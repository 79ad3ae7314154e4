/*
 * Pause overlay screen. On initialize it reads the darken image's alpha, sets that alpha to zero
 * and resets every button animator to Normal. Each show repeats that reset, fires the fade-in
 * trigger, shows the settings and quit buttons only where the active game config allows them, and
 * sets the route title. Hiding fires the fade-out trigger. The buttons either start a scene load
 * through SceneFlow or publish the settings screen state.
 */
using Pelnevia.Downhill.Config;
using Pelnevia.Framework;
using Pelnevia.Framework.EventSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelnevia.Downhill.UI.Screens
{
    public class PauseScreen : BaseScreen
    {
        [SerializeField] private Image m_darkenBackground;
        [SerializeField] private Transform[] m_buttons;
        [SerializeField] private GameObject m_settingsButton;
        [SerializeField] private GameObject m_quitGameButton;
        [SerializeField] private GameObject m_quitToMenuButton;
        [SerializeField] private TextMeshProUGUI m_subHeader;

        private Animator m_animator;
        private float m_targetDarkenAlpha;

        protected override void OnInitialize()
        {
            // Read before SetDarkenBackgroundAlpha overwrites the colour with zero alpha.
            m_targetDarkenAlpha = m_darkenBackground.color.a;

            SetDarkenBackgroundAlpha(0f);
            SetButtonState();

            m_animator = GetComponentInChildren<Animator>();
        }

        protected override void OnBeginShow()
        {
            // Animator triggers stay set until consumed, so the opposite trigger is cleared first.
            // Otherwise a fade-out left over from a quick hide could play after this fade-in.
            m_animator.ResetTrigger("FadeOutPauseScreen");
            m_animator.SetTrigger("FadeInPauseScreen");

            SetDarkenBackgroundAlpha(0f);
            SetButtonState();

            m_settingsButton.SetActive(GameConfig.ActiveConfig.showSettingsMenu);
            m_quitGameButton.SetActive(GameConfig.ActiveConfig.showQuitGameInMenu);
            m_quitToMenuButton.SetActive(GameConfig.ActiveConfig.showQuitToMenuInMenu);
            m_subHeader.text = TrackSelector.GetRouteTitle();
        }

        protected override void OnBeginHide()
        {
            m_animator.ResetTrigger("FadeInPauseScreen");
            m_animator.SetTrigger("FadeOutPauseScreen");
        }

        private void SetButtonState()
        {
            for (int i = 0; i < m_buttons.Length; i++)
            {
                // Each entry in m_buttons must carry an Animator on the same object, or
                // GetComponent returns null here.
                m_buttons[i].GetComponent<Animator>().SetTrigger("Normal");
            }
        }

        private void SetDarkenBackgroundAlpha(float i_alpha)
        {
            // The colour is always pure black; only the alpha varies.
            m_darkenBackground.color = new Color(0f, 0f, 0f, i_alpha);
        }

        public void OnBackToMenu()
        {
            SceneFlow.BeginLoad();
        }

        public void OnOptions()
        {
            EventBus.Publish(EventType_ScreenState.SettingsScreen);
        }
    }
}
