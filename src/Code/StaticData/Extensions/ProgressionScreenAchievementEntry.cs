/*
 * One row of the achievements list: icon, name and description are set once, then the state text
 * shows progress or done/open.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Google2u;

public class ProgressionScreenAchievementEntry : MonoBehaviour
{
    [SerializeField] private Image m_achievementIcon = null;

    [SerializeField] private TextMeshProUGUI m_achievementName = null;

    [SerializeField] private TextMeshProUGUI m_achievementDescription = null;

    [SerializeField] private TextMeshProUGUI m_achievementState = null;

    private AchievementKind m_achievementType;

    public void InititateAchievementEntry(Sprite icon, string name, string description, AchievementKind type)
    {
        m_achievementIcon.sprite = icon;
        m_achievementName.text = name;
        m_achievementDescription.text = description;
        m_achievementType = type;
    }

    public void SetProgression(float progression)
    {
        // At 100 or more the translated done text shows in lime; below that the value prints with
        // one decimal, e.g. 12.34 gives 12.3%.
        if (progression >= 100)
        {
            m_achievementState.text = Localizer.Translate(LocalizationTable.rowIds.ACHIEVEMENT_DONE.ToString());
            m_achievementState.color = UiColors.LightLime;
        }
        else
        {
            m_achievementState.text = progression.ToString("0.0") + "%";
        }
    }

    public void SetState(bool isUnlocked)
    {
        // Unlike SetProgression, leaves the text colour unchanged.
        if (isUnlocked)
        {
            m_achievementState.text = Localizer.Translate(LocalizationTable.rowIds.ACHIEVEMENT_DONE.ToString());
        }
        else
        {
            m_achievementState.text = Localizer.Translate(LocalizationTable.rowIds.ACHIEVEMENT_OPEN.ToString());
        }
    }
}
