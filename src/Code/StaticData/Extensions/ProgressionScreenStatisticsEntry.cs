/*
 * One statistics row with name and value labels; Start colours both white, and UpdateEntry only
 * replaces their text.
 */
using TMPro;
using UnityEngine;

public class ProgressionScreenStatisticsEntry : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI m_statisticsName;
    [SerializeField] private TextMeshProUGUI m_statisticsValue;

    private void Start()
    {
        m_statisticsName.color = UiColors.White;
        m_statisticsValue.color = UiColors.White;
    }

    public void UpdateEntry(string name, string value)
    {
        m_statisticsName.text = name;
        m_statisticsValue.text = value;
    }
}
