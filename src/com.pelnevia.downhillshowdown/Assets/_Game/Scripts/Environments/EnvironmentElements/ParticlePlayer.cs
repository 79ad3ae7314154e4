/*
 * Plays the attached particle system on Show, ignoring both arguments; Hide does nothing.
 */
using UnityEngine;

public class ParticlePlayer : MonoBehaviour, IPopupPresenter
{
    public void Show(ImpactInfo p, bool isDL)
    {
        GetComponent<ParticleSystem>().Play();
    }

    public void Hide()
    {
    }
}
