/*
 * Drives an in-game feedback form that sends a category, description, user id, name, email and
 * optional system info and screenshot through a FeedbackReporter added at Start. The open button
 * opens the form only while the reporter is online; otherwise it shows an offline notice for a few
 * seconds. Opening gathers info and a screenshot, then waits for GamePaused before showing the
 * panels. Sending moves the state through Ready, Submitting and Submitted, and the form closes two
 * seconds after the reply. Server and upload events from the EventBus refresh the status labels.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Pelnevia.Framework.Feedback;
using Pelnevia.Framework;
using Pelnevia.CommonInterfaces;
using Pelnevia.Platforms;
using TMPro;

public partial class FeedbackForm :MonoBehaviour
{
    [SerializeField]
    private bool m_guiAlwaysActive;
    [SerializeField]
    private CanvasGroup m_feedbackUICanvas;
    [SerializeField]
    private CanvasGroup m_feedbackUIBackground;
    [SerializeField]
    private Button m_openFeedbackUIButton;
    [SerializeField]
    private TextMeshProUGUI m_openFeedbackUIButtonText;
    [Header("ServerState")]
    [SerializeField]
    private TextMeshProUGUI m_uploadGroup;
    [SerializeField]
    private TextMeshProUGUI m_offlineText;
    [SerializeField]
    private TextMeshProUGUI m_checkingGroup;
    [SerializeField]
    private TextMeshProUGUI m_finishedGroup;
    [SerializeField]
    private CanvasGroup m_sysInfoGroup;
    [Header("Elements")]
    [SerializeField]
    private Button m_sendButton;
    [SerializeField]
    private Button m_cancelButton;
    [SerializeField]
    private TMP_InputField m_inputName;
    [SerializeField]
    private TMP_InputField m_inputEmail;
    [SerializeField]
    private TMP_InputField m_inputDescription;
    [SerializeField]
    private Toggle m_includeScreenshotToggle;
    [SerializeField]
    private Toggle m_includeSystemInfoToggle;
    [SerializeField]
    private TMP_Dropdown m_dropdownType;
    [SerializeField]
    private TextMeshProUGUI m_systemInfoText;
    [SerializeField]
    private TextMeshProUGUI m_dateText;
    [SerializeField]
    private TextMeshProUGUI m_versionText;
    [SerializeField]
    private TextMeshProUGUI m_descriptionTextHeading;
    [SerializeField]
    private TextMeshProUGUI m_descriptionTextBody;
    [SerializeField]
    private string m_descriptionTextHeading_Bug;
    [SerializeField]
    private string m_descriptionTextHeading_FeatureRequest;
    [SerializeField]
    private string m_descriptionTextHeading_Other;
    [SerializeField, TextArea(4, 8)]
    private string m_descriptionTextBody_Bug;
    [SerializeField, TextArea(4, 8)]
    private string m_descriptionTextBody_FeatureRequest;
    [SerializeField, TextArea(4, 8)]
    private string m_descriptionTextBody_Other;
    [SerializeField]
    private RawImage m_screenshotImage;

    private Texture2D screenshot;
    private string systemInfo;
    private bool isBusy;
    private FormState state;
    private FeedbackReporter reporter;

    [SerializeField]
    private string m_url = "http://feedback.example/feedbackAPI/report.php";

    [SerializeField]
    private float m_offlineWarningDuration = 3f;
    private float offlineWarningEndTime = -1f;

    private void OnEnable()
    {
        EventBus.AddListener(FeedbackEvent.StatusChanged, OnServerStateChanged);
        EventBus.AddListener(FeedbackEvent.UploadStateChanged, OnUploadStateChanged);
    }

    private void OnDisable()
    {
        EventBus.RemoveListener(FeedbackEvent.StatusChanged, OnServerStateChanged);
        EventBus.RemoveListener(FeedbackEvent.UploadStateChanged, OnUploadStateChanged);
        // Also drops the GamePaused listener in case the form was opened but never shown.
        EventBus.RemoveListener(GameEvent.GamePaused, ShowAfterPause);
    }
    
    private void Start()
    {
        reporter = base.gameObject.AddComponent<FeedbackReporter>();
        reporter.Initialize(m_url);
        m_openFeedbackUIButton.onClick.AddListener(OnOpenClicked);
        m_sendButton.onClick.AddListener(OnSendClicked);
        m_cancelButton.onClick.AddListener(OnCancelClicked);
        PopulateCategories();
        CloseForm();
        UpdateOfflineWarning();
    }

    private void CloseForm()
    {
        EventBus.Publish(FeedbackEvent.FormClosed);
        // MenuClosed goes out only when the panel was actually showing, so a close while it is
        // already hidden publishes FormClosed alone.
        if (m_feedbackUICanvas.gameObject.activeSelf)
        {
            EventBus.Publish(GameEvent.MenuClosed);
        }
        m_feedbackUICanvas.gameObject.SetActive(false);
        m_feedbackUIBackground.gameObject.SetActive(false);
        m_openFeedbackUIButton.gameObject.SetActive(true);
        // Drops the reference so the next opening waits for a new capture.
        screenshot = null;
        HideSystemInfo();
    }

    private void OpenForm()
    {
        // The panels are not shown here; ReopenRoutine shows them when the next GamePaused event
        // arrives.
        EventBus.AddListener(GameEvent.GamePaused, ShowAfterPause);
        EventBus.Publish(GameEvent.MenuOpened);
        // The string kept for submission and the one displayed come from different GetSessionInfo
        // calls.
        systemInfo = SystemInfoProvider.GetSessionInfo(true);
        m_systemInfoText.text = SystemInfoProvider.GetSessionInfo(false);
        // Capture completes through OnScreenshotCaptured; until then screenshot stays null and
        // RefreshStatus tints the preview green.
        ScreenshotCapture.Create(OnScreenshotCaptured, true);
        System.DateTime time = Pelnevia.Platforms.Current.Now;
        m_dateText.text = "<#ECAF50FF>Date</color> " + time.ToString();
        m_versionText.text = "<#ECAF50FF>Version</color> " + AppVersion.GetCurrentVersionString();
    }

    private void RefreshStatus()
    {
        bool a = reporter.IsOnline();
        bool b = reporter.IsBusy();
        // The reporter's busy flag is split by form state. Busy while submitting shows the upload
        // label, busy otherwise shows the checking label, and idle after submission shows the
        // finished label.
        m_uploadGroup.gameObject.SetActive(b && state == FormState.Submitting);
        m_checkingGroup.gameObject.SetActive(b && state != FormState.Submitting);
        m_finishedGroup.gameObject.SetActive(!b && state == FormState.Submitted);
        if (screenshot != null)
        {
            m_screenshotImage.texture = screenshot;
            m_screenshotImage.color = Color.white;
        }
        else
        {
            m_screenshotImage.color = Color.green;
        }
    }

    private void PopulateCategories()
    {
        m_dropdownType.ClearOptions();
        var enumArr = Enum.GetValues(typeof(FeedbackCategory));
        System.Collections.Generic.List<string> types = new System.Collections.Generic.List<string>();
        // Stops at the first enum value that differs from its position, so each dropdown index
        // casts straight back to its category. Values 0, 1, 2, 5 give three options.
        for (int i = 0; i < enumArr.Length; i++)
        {
            int enumNum = (int)enumArr.GetValue(i);
            if (enumNum != i) { break; }
            string text = Enum.GetName(typeof(FeedbackCategory), enumNum);
            types.Add(TextFormatter2.FormatEnumName(text, ' '));
        }
        m_dropdownType.AddOptions(types);
        UpdateDescription();
    }
    
    private bool ValidateInput()
    {
        // Only Idle and Ready are changed here: an empty description drops the form to Idle and a
        // filled one makes it Ready. Submitting and Submitted stay as they are, and the return
        // value depends on the description alone.
        bool alreadyCollecting = state == FormState.Ready || state == FormState.Idle;
        if (alreadyCollecting) { state = FormState.Idle; }
        if (string.IsNullOrEmpty(m_inputDescription.text))
        {
            return false;
        }
        if (alreadyCollecting) { state = FormState.Ready; }
        return true;
    }

    public void UpdateDescription()
    {
        FeedbackCategory id = FeedbackCategory.BUG;
        try { id = (FeedbackCategory)m_dropdownType.value; } catch { }
        // A value matching none of the three cases leaves the texts as they were.
        switch (id)
        {
            case FeedbackCategory.BUG:
                m_descriptionTextBody.text = m_descriptionTextBody_Bug;
                m_descriptionTextHeading.text = m_descriptionTextHeading_Bug;
                break;
            case FeedbackCategory.FEATURE_REQUEST:
                m_descriptionTextBody.text = m_descriptionTextBody_FeatureRequest;
                m_descriptionTextHeading.text = m_descriptionTextHeading_FeatureRequest;
                break;
            case FeedbackCategory.OTHER:
                m_descriptionTextBody.text = m_descriptionTextBody_Other;
                m_descriptionTextHeading.text = m_descriptionTextHeading_Other;
                break;
        }
    }

    private void OnServerStateChanged()
    {
        RefreshStatus();
    }

    private void OnUploadStateChanged()
    {
        RefreshStatus();
    }
    
    private void OnOpenClicked()
    {
        if (reporter.IsOnline())
        {
            OpenForm();
        }
        else
        {
            // Repeated clicks push the end time out again.
            offlineWarningEndTime = Time.time + m_offlineWarningDuration;
            UpdateOfflineWarning();
        }
    }

    private void UpdateOfflineWarning()
    {
        // Remaining time of the notice. With a 3 s duration the first call sees 3 and reschedules
        // itself for 3.05 s later; that call sees -0.05 and hides the text. The extra 0.05 s makes
        // sure the end time has passed.
        var timePassed = offlineWarningEndTime - Time.time;
        if (timePassed <= 0)
        {
            m_offlineText.gameObject.SetActive(false);
        }
        else
        {
            m_offlineText.gameObject.SetActive(true);
            Scheduler.DelayedCall(UpdateOfflineWarning, timePassed + 0.05f);
        }
    }
    
    private void OnSendClicked()
    {
        // Nothing is sent while offline or with an empty description.
        if (!reporter.IsOnline()) { return; }
        if (!ValidateInput()) { return; }
        var fcat = (FeedbackCategory)m_dropdownType.value;
        state = FormState.Ready;
        if (state == FormState.Ready)
        {
            // The screenshot and system info go along only when their toggles are on; the result
            // arrives in OnSubmitted.
            reporter.Submit(fcat, m_inputDescription.text, SocialManager.Instance2.CurrentUser.GetUserId(), m_inputName.text, m_inputEmail.text, m_includeSystemInfoToggle.isOn ? systemInfo : string.Empty, m_includeScreenshotToggle.isOn ? screenshot : null, OnSubmitted);
            state = FormState.Submitting;
            RefreshStatus();
        }
    }

    private void ClearForm()
    {
        m_dropdownType.value = 0;
        m_inputDescription.text = string.Empty;
        m_inputName.text = string.Empty;
        m_includeScreenshotToggle.isOn = true;
        m_includeSystemInfoToggle.isOn = true;
        state = FormState.Idle;
        RefreshStatus();
    }

    private void OnCancelClicked()
    {
        CloseForm();
    }

    private void ShowAfterPause()
    {
        StartCoroutine(ReopenRoutine());
    }

    private IEnumerator ReopenRoutine()
    {
        // Hides everything, waits one frame, then shows the panels with the open button still
        // hidden.
        m_feedbackUICanvas.gameObject.SetActive(false);
        m_feedbackUIBackground.gameObject.SetActive(false);
        m_openFeedbackUIButton.gameObject.SetActive(false);
        yield return null;
        m_feedbackUICanvas.gameObject.SetActive(true);
        m_feedbackUIBackground.gameObject.SetActive(true);
        m_openFeedbackUIButton.gameObject.SetActive(false);
        RefreshStatus();
        // Unsubscribes so later pauses do not reopen the form; OpenForm subscribes again each time
        // it runs.
        EventBus.RemoveListener(GameEvent.GamePaused, ShowAfterPause);
        EventBus.Publish(FeedbackEvent.FormOpened);
    }

    private void OnSubmitted(bool success)
    {
        Log.Write("FeedbackService: Submitting FeedbackMessage " + (success ? "successfully" : "failed"));
        // Submitted is set whether or not the upload succeeded; only the log line tells the two
        // apart.
        state = FormState.Submitted;
        RefreshStatus();
        StartCoroutine(ResetRoutine());
    }

    private IEnumerator ResetRoutine()
    {
        // Leaves the finished label visible for two seconds before closing.
        yield return new WaitForSeconds(2f);
        state = FormState.Idle;
        CloseForm();
    }

    private FeedbackCategory GetSelectedCategory()
    {
        return (FeedbackCategory)System.Enum.Parse(typeof(FeedbackCategory), m_dropdownType.options[m_dropdownType.value].text);
    }
    
    public void ShowSystemInfo()
    {
        m_sysInfoGroup.alpha = 1f;
        // Show and Hide differ only in alpha; in both, the group takes no input and blocks no
        // clicks.
        m_sysInfoGroup.blocksRaycasts = false;
        m_sysInfoGroup.interactable = false;
    }

    public void HideSystemInfo()
    {
        m_sysInfoGroup.alpha = 0;
        m_sysInfoGroup.blocksRaycasts = false;
        m_sysInfoGroup.interactable = false;
    }

    private void OnScreenshotCaptured(Texture2D screenShot)
    {
        screenshot = screenShot;
    }
    
    private enum FormState
    {
        Idle,
        Ready,
        Submitting,
        Submitted
    }
}
