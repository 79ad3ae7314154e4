/*
 * Shows or hides the bike info panel by switching the panel, its name text and its info image
 * together and fading the controls' Left region in or out. It then invokes the callback in the
 * same call, so the callback must not be null.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BikeInfoPanel : ScreenAnimations
{
    [SerializeField]
    private TextMeshProUGUI m_bikeNameDisplay;
    [SerializeField]
    private Image m_bikeInformationDisplay;
    [SerializeField]
    private ImageTextFader m_controlsDisplays;


    public override void Show(Action onCompleteAction)
    {
        this.gameObject.SetActive(true);
        m_bikeNameDisplay.gameObject.SetActive(true);
        m_bikeInformationDisplay.gameObject.SetActive(true);

        m_controlsDisplays.FadeIn(ImageTextFader.Region.Left);

        onCompleteAction.Invoke();
    }


    public override void Hide(Action onCompleteAction)
    {
        this.gameObject.SetActive(false);
        m_bikeNameDisplay.gameObject.SetActive(false);
        m_bikeInformationDisplay.gameObject.SetActive(false);

        m_controlsDisplays.FadeOut(ImageTextFader.Region.Left);

        onCompleteAction.Invoke();
    }
}
