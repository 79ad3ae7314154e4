/*
 * Runs the splash sequence: a logo that advances on submit or after a delay, then, on the first
 * show in the process, either a controls tutorial or a disclaimer. Afterwards the whole screen
 * fades into scene loading. OnBeginShow resets every sub-panel to hidden and then either starts
 * RunStartupSequence or, when a launch is queued, publishes the close event at once. That close
 * event drives OnSplashLogoClose, which fades the canvas and then calls SceneFlow. Submit presses
 * are counted in m_continueCount, and WaitForContinue polls that counter each frame to know when
 * to move on.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using Google2u;
using Pelnevia.Downhill;
using Pelnevia.Downhill.Config;
using System.Collections;

namespace Pelnevia.Downhill.UI.Screens
{
    public class SplashScreen : BaseScreen
    {
        [SerializeField] private bool m_showControlsSelection = false;
        [SerializeField] private bool m_showDisclaimer = true;
        [SerializeField] Image m_splashScreenLogo;
        [SerializeField] CanvasGroup m_splashScreenDisclaimer;
        [SerializeField] CanvasGroup m_splashScreenControlSelection;
        [SerializeField] CanvasGroup m_splashScreenGamepad;
        [SerializeField] CanvasGroup m_splashScreenKeyboard;
        [SerializeField] CanvasGroup m_splashScreenMouse;
        [SerializeField] GameObject m_continueButtonGamepad;
        [SerializeField] GameObject m_continueButtonMouse;
        [SerializeField] GameObject m_continueButtonKeyboard;
        CanvasGroup m_canvasGroup;
        bool m_isFirstShow;
        /// <summary>
        /// Counts continue events. WaitForContinue compares it with the value it had at the start
        /// of the wait, so only increments matter, never the absolute count.
        /// </summary>
        int m_continueCount;

        [SerializeField]
        private float m_waitTimeLogo = 2f;
        [SerializeField]
        private float m_tutorialMinDuration = 1f;
        [SerializeField]
        private float m_fadeDuration = 1f;
        [SerializeField]
        private float m_quickFadeDuration = .1f;
        /// <summary>
        /// Static, so only the first SplashScreen initialized in the process gets m_isFirstShow and
        /// with it the tutorial or disclaimer; later shows go straight from the logo to the close
        /// event.
        /// </summary>
        private static bool s_firstLaunch = true;

        /// <summary>
        /// Caches the CanvasGroup that OnSplashLogoClose fades, and claims the one-time first-show
        /// flag.
        /// </summary>
        protected override void OnInitialize()
        {
            m_canvasGroup = GetComponent<CanvasGroup>();

            if (s_firstLaunch)
            {
                m_isFirstShow = true;
                s_firstLaunch = false;
            }
        }
        protected override void OnBeginShow()
        {
            // Every overlay panel starts hidden and inactive, and the logo is reset to fully
            // opaque before the sequence begins.
            SetControlSelectionAlpha(0);
            SetGamepadAlpha(0);
            SetKeyboardAlpha(0);
            SetMouseAlpha(0);
            SetDisclaimerAlpha(0);
            
            m_splashScreenLogo.color = new Color(1, 1, 1, 1);
            m_splashScreenLogo.sprite = GameConfig.ActiveConfig.splashScreen;

            EventBus.AddListener(BroadcastEvents.UIController_PreviousScreenClosed, OnSplashLogoClose);

            StopCoroutine(RunStartupSequence());
            if (!GameBootstrap.IsLaunchQueued)
            {
                StartCoroutine(RunStartupSequence());
            }
            else
            {
                // With a launch queued, the close event is published straight away, skipping the
                // logo wait and any tutorial.
                EventBus.Publish(BroadcastEvents.UIController_PreviousScreenClosed);
            }
        }

        /// <summary>
        /// Drops the close listener if the screen hides before the event arrives.
        /// </summary>
        protected override void OnBeginHide() {
            EventBus.RemoveListener(BroadcastEvents.UIController_PreviousScreenClosed, OnSplashLogoClose);
        }

        /// <summary>
        /// Removes its own subscription and the selection listeners, so the fade and load start
        /// once per show.
        /// </summary>
        void OnSplashLogoClose() {
            RemoveSelectionListeners();
            EventBus.RemoveListener(BroadcastEvents.UIController_PreviousScreenClosed, OnSplashLogoClose);
            
            FadeAnimator.Fade(1f, 0f, m_fadeDuration, value => m_canvasGroup.alpha = value, () =>
                {
                    // Single-mountain mode completes the load directly instead of beginning one.
                    if(GameConfig.ActiveConfig.singleMountainMode)
                        SceneFlow.CompleteLoad();
                    else
                        SceneFlow.BeginLoad();
                }, FadeCallbacks.EaseIn);
        }

        /// <summary>
        /// Unsubscribes itself on each call, so one subscription counts at most one press. Later
        /// presses count only after RunStartupSequence or AddSelectionListeners subscribes again.
        /// </summary>
        void OnContinuePressed()
        {
            EventBus.RemoveListener(ButtonMessage.UIController_SubmitPressed, OnContinuePressed);
            ++m_continueCount;
        }

        IEnumerator RunStartupSequence()
        {
            // Subscribed before the logo wait, so a press during the logo ends it early.
            EventBus.AddListener(ButtonMessage.UIController_SubmitPressed, OnContinuePressed);

            // Show logo
            yield return StartCoroutine(WaitForContinue(m_waitTimeLogo));

            // Show tutorial
            if (m_isFirstShow && m_showControlsSelection)
            {
                // The controls tutorial takes precedence over the disclaimer when both flags are
                // set.
                FadeAnimator.Fade(1f, 0f, m_fadeDuration, SetLogoAlpha, null, FadeCallbacks.EaseInOut);
                // Waiting 95% of the fade lets the selection start fading in just before the logo
                // is fully gone; with m_fadeDuration 1 the wait is 0.95 s.
                yield return new WaitForSeconds(m_fadeDuration * .95f);
                FadeAnimator.Fade(0f, 1f, m_quickFadeDuration, SetControlSelectionAlpha, null, FadeCallbacks.EaseInOut);
                // Two frames pass after the selection fade starts before SelectDefault is called.
                yield return null;
                yield return null;

                SelectDefault();
                // A negative timeout schedules no automatic continue. Only a submit moves on, and
                // the submit listener exists only once a device tutorial has been open for
                // m_tutorialMinDuration.
                yield return StartCoroutine(WaitForContinue(-1));
            }
            // Show disclaimer
            else if (m_isFirstShow && m_showDisclaimer)
            {
                FadeAnimator.Fade(1f, 0f, m_fadeDuration, SetLogoAlpha, null, FadeCallbacks.EaseInOut);
                yield return new WaitForSeconds(m_fadeDuration * .95f);
                
                // The sequence ends here with the disclaimer shown; this path publishes no close
                // event.
                FadeAnimator.Fade(0f, 1f, m_fadeDuration, SetDisclaimerAlpha, null, FadeCallbacks.EaseInOut);
            }
            else
                EventBus.Publish(BroadcastEvents.UIController_PreviousScreenClosed);
        }

        /// <summary>
        /// Finishes when m_continueCount moves past its starting value. A positive timeout only
        /// enables one automatic continue, scheduled after m_waitTimeLogo; a zero or negative
        /// timeout waits for a press indefinitely.
        /// </summary>
        IEnumerator WaitForContinue(float timeout)
        {
            int startCount = m_continueCount;
            if (timeout > 0)
            {
                Scheduler.DelayedCall(() =>
                {
                    // Skipped if a press already came. With startCount 0, a press at 1 s makes the
                    // count 1, so the call at 2 s sees 1 and does nothing.
                    if (m_continueCount == startCount)
                        OnContinuePressed();
                }, m_waitTimeLogo);
            }
            while (m_continueCount == startCount)
                yield return null;
            // Leaves the submit listener removed after the wait, however the wait ended.
            EventBus.RemoveListener(ButtonMessage.UIController_SubmitPressed, OnContinuePressed);
        }

        /// <summary>
        /// Submit advances the waiting tutorial, and return goes back to the scheme selection.
        /// </summary>
        void AddSelectionListeners()
        {
            EventBus.AddListener(ButtonMessage.UIController_SubmitPressed, OnContinuePressed);
            EventBus.AddListener(ButtonMessage.UIController_ReturnPressed, OnBackToSelection);
        }

        void RemoveSelectionListeners()
        {
            EventBus.RemoveListener(ButtonMessage.UIController_SubmitPressed, OnContinuePressed);
            EventBus.RemoveListener(ButtonMessage.UIController_ReturnPressed, OnBackToSelection);
        }

        public void OnGamepadSelected()
        {
            FadeAnimator.Fade(1f, 0f, m_quickFadeDuration, SetControlSelectionAlpha, null, FadeCallbacks.EaseOut);
            FadeAnimator.Fade(0f, 1f, m_quickFadeDuration, SetGamepadAlpha, null, FadeCallbacks.EaseIn);
            
            // Continue and back are ignored until the device tutorial has been visible for
            // m_tutorialMinDuration.
            Scheduler.DelayedCall(AddSelectionListeners, m_tutorialMinDuration);

            // Moves UI focus to this tutorial's continue button a few frames after the fades
            // start.
            StartCoroutine(SelectAfterFrames(m_continueButtonGamepad));
        }

        public void OnKeyboardSelected()
        {
            FadeAnimator.Fade(1f, 0f, m_quickFadeDuration, SetControlSelectionAlpha, null, FadeCallbacks.EaseOut);
            FadeAnimator.Fade(0f, 1f, m_quickFadeDuration, SetKeyboardAlpha, null, FadeCallbacks.EaseIn);
            
            Scheduler.DelayedCall(AddSelectionListeners, m_tutorialMinDuration);

            StartCoroutine(SelectAfterFrames(m_continueButtonKeyboard));
        }

        public void OnMouseSelected()
        {
            FadeAnimator.Fade(1f, 0f, m_quickFadeDuration, SetControlSelectionAlpha, null, FadeCallbacks.EaseOut);
            FadeAnimator.Fade(0f, 1f, m_quickFadeDuration, SetMouseAlpha, null, FadeCallbacks.EaseIn);

            Scheduler.DelayedCall(AddSelectionListeners, m_tutorialMinDuration);

            StartCoroutine(SelectAfterFrames(m_continueButtonMouse));
        }

        /// <summary>
        /// Restores the selection instantly, without a fade, and removes the tutorial listeners;
        /// they return only with the next device choice and its delay.
        /// </summary>
        public void OnBackToSelection()
        {
            RemoveSelectionListeners();
            SetControlSelectionAlpha(1);
            SetGamepadAlpha(0);
            SetKeyboardAlpha(0);
            SetMouseAlpha(0);

            SelectDefault();
        }

        void SetLogoAlpha(float alpha)
        {
            m_splashScreenLogo.color = new Color(1, 1, 1, alpha);
        }

        /// <summary>
        /// Alpha drives the rest of the panel's state: above 0 it is active, above 0.01 it blocks
        /// raycasts, above 0.9 it is interactable. At 0.5 mid-fade the panel is visible and blocks
        /// clicks but cannot be used. The other alpha setters below apply the same thresholds.
        /// </summary>
        void SetControlSelectionAlpha(float alpha)
        {
            m_splashScreenControlSelection.gameObject.SetActive(alpha > 0);
            m_splashScreenControlSelection.interactable = alpha > 0.9f;
            m_splashScreenControlSelection.blocksRaycasts = alpha > 0.01f;
            m_splashScreenControlSelection.alpha = alpha;
        }

        void SetGamepadAlpha(float alpha)
        {
            m_splashScreenGamepad.gameObject.SetActive(alpha > 0);
            m_splashScreenGamepad.interactable = alpha > 0.9f;
            m_splashScreenGamepad.blocksRaycasts = alpha > 0.01f;
            m_splashScreenGamepad.alpha = alpha;
        }

        void SetKeyboardAlpha(float alpha)
        {
            m_splashScreenKeyboard.gameObject.SetActive(alpha > 0);
            m_splashScreenKeyboard.interactable = alpha > 0.9f;
            m_splashScreenKeyboard.blocksRaycasts = alpha > 0.01f;
            m_splashScreenKeyboard.alpha = alpha;
        }

        void SetMouseAlpha(float alpha)
        {
            m_splashScreenMouse.gameObject.SetActive(alpha > 0);
            m_splashScreenMouse.interactable = alpha > 0.9f;
            m_splashScreenMouse.blocksRaycasts = alpha > 0.01f;
            m_splashScreenMouse.alpha = alpha;
        }

        void SetDisclaimerAlpha(float alpha)
        {
            m_splashScreenDisclaimer.gameObject.SetActive(alpha > 0);
            m_splashScreenDisclaimer.interactable = alpha > 0.9f;
            m_splashScreenDisclaimer.blocksRaycasts = alpha > 0.01f;
            m_splashScreenDisclaimer.alpha = alpha;
        }

        /// <summary>
        /// Clears the selection, waits one frame, then sets the target after two more frames, so
        /// focus lands after the panel has had frames to become active.
        /// </summary>
        IEnumerator SelectAfterFrames(GameObject target)
        {
            yield return null;
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
            yield return null;
            yield return null;
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(target);
        }
    }
}
