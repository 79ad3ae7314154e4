/*
 * Shows one achievement in a list, with its goal text, its reward text and a checkbox whose sprite
 * and colour follow the achieved flag. Once a row is achieved, its reward and separator are hidden
 * and the layout is rebuilt, because the row's height changes.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class AchievementRow : MonoBehaviour
{
    [SerializeField]
    private Image m_checkbox;

    [SerializeField]
    private Sprite m_filledCheckBoxSprite;

    [SerializeField]
    private Sprite m_emptyCheckBoxSprite;

    [SerializeField]
    private TextMeshProUGUI m_goalText;

    [SerializeField]
    private TextMeshProUGUI m_rewardText;

    [SerializeField]
    private GameObject m_separator;

    [SerializeField]
    private bool m_isAchieved = false;
    
    public void SetAchievement(bool isAchieved, string goalText, string rewardText)
    {
        m_isAchieved = isAchieved;
        m_goalText.text = goalText;
        m_rewardText.text = rewardText;

        if (m_isAchieved)
        {
            m_checkbox.sprite = m_filledCheckBoxSprite;
        }
        else
        {
            m_checkbox.sprite = m_emptyCheckBoxSprite;
        }

        // Achieved rows show only the goal, tinted lime. Open rows also show the separator and
        // reward, in white.
        if (m_isAchieved)
        {
            m_separator.gameObject.SetActive( false );
            m_rewardText.gameObject.SetActive(false);
            m_checkbox.color = UiColors.LightLime;
            m_goalText.color = UiColors.LightLime;
        }
        else
        {
            m_separator.gameObject.SetActive(true);
            m_rewardText.gameObject.SetActive(true);
            m_checkbox.color = UiColors.White;
            m_goalText.color = UiColors.White;
        }
        // Turning children on or off changes the row's size. The vertical layout is recalculated
        // at once, and the rect is queued for a full rebuild.
        GetComponent<VerticalLayoutGroup>().SetLayoutVertical();
        LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform);
    }
}
