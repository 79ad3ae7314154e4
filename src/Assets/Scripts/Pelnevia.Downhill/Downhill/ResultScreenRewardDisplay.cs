/*
 * Shows one reward row on the result screen by writing the three given strings into the condition,
 * reward and reward-item labels. The labels must be assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ResultScreenRewardDisplay : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI m_conditionLabel;
    [SerializeField] private TextMeshProUGUI m_rewardLabel;
    [SerializeField] private TextMeshProUGUI m_rewarditemLabel;

    public void UpdateItem(string conditionText, string rewardText, string rewardItemText)
    {
        m_conditionLabel.text = conditionText;
        m_rewardLabel.text = rewardText;
        m_rewarditemLabel.text = rewardItemText;
    }
}
