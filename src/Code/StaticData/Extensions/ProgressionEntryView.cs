/*
 * Shows one progress row with a caption, "current / overall", a whole-number percentage and an
 * animated fill bar, and turns all four LightLime when current equals overall.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ProgressionEntryView : MonoBehaviour
{

    [SerializeField] private TextMeshProUGUI m_progressionNameLabel;
    [SerializeField] private TextMeshProUGUI m_amountLabel;
    [SerializeField] private TextMeshProUGUI m_percentageLabel;
    [SerializeField] private Image m_progressBar;

    public void SetProgress (string name, int currentAmount, int overallAmount )
    {
        
        // The ratio drives both the bar and the label: 3 of 4 gives 0.75, a bar filled to 0.75 and
        // the text "75%".
        float percentage = (float)currentAmount / (float)overallAmount;
        float percentDisplay = percentage * 100.0f;

        Debug.Log(name + " percent: " + percentDisplay);

        if (currentAmount == overallAmount)
        {
            m_progressionNameLabel.color = UiColors.LightLime;
            m_amountLabel.color = UiColors.LightLime;
            m_percentageLabel.color = UiColors.LightLime;
            m_progressBar.color = UiColors.LightLime;
        }

        m_progressionNameLabel.text = name;
        m_amountLabel.text = currentAmount + " / " + overallAmount;
        m_percentageLabel.text = percentDisplay.ToString("0") + "%";
        // The fill always restarts from 0 and eases out to the ratio over 1.5 seconds.
        m_progressBar.DOFillAmount(percentage, 1.5f).SetEase(Ease.OutExpo).ChangeStartValue(0f);

    }
}
