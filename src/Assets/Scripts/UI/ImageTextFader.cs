/*
 * Fades groups of UI images and texts in and out with DOTween, using the fade times and eases set
 * in the inspector. The groups are split into left, right and middle regions. Start makes every
 * listed element fully transparent, so nothing shows until FadeIn runs. FadeIn and FadeOut change
 * only alpha. SetVisible switches the elements' GameObjects on or off for all regions at once and
 * leaves alpha alone. Any list left null is skipped everywhere.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ImageTextFader : MonoBehaviour
{
    /// <summary>
    /// Selects which lists FadeIn and FadeOut touch. All passes every region check, so it fades all
    /// six lists.
    /// </summary>
    public enum Region
    {
        Left,
        Right,
        Middle,
        All
    }

    /// <summary>
    /// Images per region, each handled alongside the text list of the same region.
    /// </summary>
    [SerializeField]
    private List<Image> m_leftImages;
    [SerializeField]
    private List<Image> m_rightImages;
    [SerializeField]
    private List<Image> m_middleImages;

    [SerializeField]
    private List<TextMeshProUGUI> m_leftTexts;
    [SerializeField]
    private List<TextMeshProUGUI> m_rightTexts;
    [SerializeField]
    private List<TextMeshProUGUI> m_middleTexts;

    /// <summary>
    /// Duration in seconds for each tween. Every element a call fades uses the same value, so all
    /// of them run in parallel and finish together.
    /// </summary>
    [SerializeField]
    private float m_fadeInTime;
    [SerializeField]
    private float m_fadeOutTime;

    /// <summary>
    /// Easing curves passed to SetEase on each fade-in and fade-out tween.
    /// </summary>
    [SerializeField]
    private Ease m_fadeInEase;
    [SerializeField]
    private Ease m_fadeOutEase;


    // Start is called before the first frame update
    void Start()
    {
        // Only alpha is set to zero. Each color's RGB is kept, so a later fade brings back the
        // authored tint.
        if (m_leftImages != null)
        {
            for (int i = 0; i < m_leftImages.Count; i++)
            {
                m_leftImages[i].color = new Color(m_leftImages[i].color.r, m_leftImages[i].color.g, m_leftImages[i].color.b, 0f);
            }
        }
        if (m_rightImages != null)
        {
            for (int i = 0; i < m_rightImages.Count; i++)
            {
                m_rightImages[i].color = new Color(m_rightImages[i].color.r, m_rightImages[i].color.g, m_rightImages[i].color.b, 0f);
            }
        }
        if (m_middleImages != null)
        {
            for (int i = 0; i < m_middleImages.Count; i++)
            {
                m_middleImages[i].color = new Color(m_middleImages[i].color.r, m_middleImages[i].color.g, m_middleImages[i].color.b, 0f);
            }
        }

        // Texts get the same treatment as images, again keeping their RGB.
        if (m_leftTexts != null)
        {
            for (int i = 0; i < m_leftTexts.Count; i++)
            {
                m_leftTexts[i].color = new Color(m_leftTexts[i].color.r, m_leftTexts[i].color.g, m_leftTexts[i].color.b, 0f);
            }
        }
        if (m_middleTexts != null)
        {
            for (int i = 0; i < m_middleTexts.Count; i++)
            {
                m_middleTexts[i].color = new Color(m_middleTexts[i].color.r, m_middleTexts[i].color.g, m_middleTexts[i].color.b, 0f);
            }
        }
        if (m_rightTexts != null)
        {
            for (int i = 0; i < m_rightTexts.Count; i++)
            {
                m_rightTexts[i].color = new Color(m_rightTexts[i].color.r, m_rightTexts[i].color.g, m_rightTexts[i].color.b, 0f);
            }
        }
    }

    /// <summary>
    /// Starts a tween to alpha 1 for every image and text in the chosen region. It returns at once
    /// and does not wait for the tweens.
    /// </summary>
    public void FadeIn(Region region)
    {
        // The region checks are separate ifs, so All enters all three blocks while a single region
        // enters just one. For FadeIn(Region.Right), only the right image and text lists get
        // tweens.
        if (region == Region.All || region == Region.Left)
        {
            if (m_leftImages != null)
            {
                for (int i = 0; i < m_leftImages.Count; i++)
                {
                    m_leftImages[i].DOFade(1f, m_fadeInTime).SetEase(m_fadeInEase);
                }
            }
            if (m_leftTexts != null)
            {
                for (int i = 0; i < m_leftTexts.Count; i++)
                {
                    m_leftTexts[i].DOFade(1f, m_fadeInTime).SetEase(m_fadeInEase);
                }
            }
        }
        if (region == Region.All || region == Region.Right)
        {
            if (m_rightImages != null)
            {
                for (int i = 0; i < m_rightImages.Count; i++)
                {
                    m_rightImages[i].DOFade(1f, m_fadeInTime).SetEase(m_fadeInEase);
                }
            }
            if (m_rightTexts != null)
            {
                for (int i = 0; i < m_rightTexts.Count; i++)
                {
                    m_rightTexts[i].DOFade(1f, m_fadeInTime).SetEase(m_fadeInEase);
                }
            }
        }
        if (region == Region.All || region == Region.Middle)
        {
            if (m_middleImages != null)
            {
                for (int i = 0; i < m_middleImages.Count; i++)
                {
                    m_middleImages[i].DOFade(1f, m_fadeInTime).SetEase(m_fadeInEase);
                }
            }
            if (m_middleTexts != null)
            {
                for (int i = 0; i < m_middleTexts.Count; i++)
                {
                    m_middleTexts[i].DOFade(1f, m_fadeInTime).SetEase(m_fadeInEase);
                }
            }
        }
    }

    /// <summary>
    /// Mirrors FadeIn toward alpha 0, using the fade-out time and ease. The GameObjects stay
    /// active, so a faded-out element is still present, only transparent.
    /// </summary>
    public void FadeOut(Region region)
    {
        if (region == Region.All || region == Region.Left)
        {
            if (m_leftImages != null)
            {
                for (int i = 0; i < m_leftImages.Count; i++)
                {
                    // With m_fadeOutTime 0.5, FadeOut(Region.Left) brings every left image and
                    // text to alpha 0 after 0.5 seconds, while right and middle elements are
                    // unaffected.
                    m_leftImages[i].DOFade(0f, m_fadeOutTime).SetEase(m_fadeOutEase);
                }
            }
            if (m_leftTexts != null)
            {
                for (int i = 0; i < m_leftTexts.Count; i++)
                {
                    m_leftTexts[i].DOFade(0f, m_fadeOutTime).SetEase(m_fadeOutEase);
                }
            }
        }
        if (region == Region.All || region == Region.Right)
        {
            if (m_rightImages != null)
            {
                for (int i = 0; i < m_rightImages.Count; i++)
                {
                    m_rightImages[i].DOFade(0f, m_fadeOutTime).SetEase(m_fadeOutEase);
                }
            }
            if (m_rightTexts != null)
            {
                for (int i = 0; i < m_rightTexts.Count; i++)
                {
                    m_rightTexts[i].DOFade(0f, m_fadeOutTime).SetEase(m_fadeOutEase);
                }
            }
        }
        if (region == Region.All || region == Region.Middle)
        {
            if (m_middleImages != null)
            {
                for (int i = 0; i < m_middleImages.Count; i++)
                {
                    m_middleImages[i].DOFade(0f, m_fadeOutTime).SetEase(m_fadeOutEase);
                }
            }
            if (m_middleTexts != null)
            {
                for (int i = 0; i < m_middleTexts.Count; i++)
                {
                    m_middleTexts[i].DOFade(0f, m_fadeOutTime).SetEase(m_fadeOutEase);
                }
            }
        }
    }

    /// <summary>
    /// Applies to every region, since it takes no Region. An element shown again keeps whatever
    /// alpha it had, so after Start it stays invisible until FadeIn runs.
    /// </summary>
    public void SetVisible(bool visible)
    {
        if (m_leftImages != null)
        {
            for (int i = 0; i < m_leftImages.Count; i++)
            {
                m_leftImages[i].gameObject.SetActive(visible);
            }
        }
        if (m_rightImages != null)
        {
            for (int i = 0; i < m_rightImages.Count; i++)
            {
                m_rightImages[i].gameObject.SetActive(visible);
            }
        }
        if (m_middleImages != null)
        {
            for (int i = 0; i < m_middleImages.Count; i++)
            {
                m_middleImages[i].gameObject.SetActive(visible);
            }
        }

        if (m_leftTexts != null)
        {
            for (int i = 0; i < m_leftTexts.Count; i++)
            {
                m_leftTexts[i].gameObject.SetActive(visible);
            }
        }

        if (m_middleTexts != null)
        {
            for (int i = 0; i < m_middleTexts.Count; i++)
            {
                m_middleTexts[i].gameObject.SetActive(visible);
            }
        }
        if (m_rightTexts != null)
        {
            for (int i = 0; i < m_rightTexts.Count; i++)
            {
                m_rightTexts[i].gameObject.SetActive(visible);
            }
        }
    }
}
