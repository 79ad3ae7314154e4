/*
 * Plays one clip group when shown as a popup presenter. 3D groups play at this transform and
 * others play without a position. When a trick is passed, its Impulse is added as an extra
 * argument.
 */
using Pelnevia.Framework.Audio;
using UnityEngine;

public class AudioEventPlayer : MonoBehaviour, IPopupPresenter
{
	[SerializeField]
	private AudioClipGroup m_audioClipGroup;
	[SerializeField]
	private float m_volume = 1f;

	public void Show (ImpactInfo trick, bool isTrickStart)
	{
	    if (trick != null)
	    {
	        AudioPlayer.Play(m_audioClipGroup, m_volume, m_audioClipGroup.Is3DSound ? transform : null, trick.Impulse);
        }
	    else
	    {
            AudioPlayer.Play(m_audioClipGroup, m_volume, m_audioClipGroup.Is3DSound ? transform : null);
        }
	}

	public void Hide ()
	{
	}
}
