using UnityEngine;

namespace Pelnevia.Framework.Audio
{
    // The riding wind: a blended loop whose loudness and blend follow the speed, silent once stopped.
    public class WindAudioSource
    {
        private DualBlendedAudioSource m_source;

        public WindAudioSource(Transform parent)
        {
            m_source = new DualBlendedAudioSource(parent);
        }

        public void Play(AudioClipGroup clipGroup)
        {
            m_source.Play(clipGroup);
        }

        public void Stop()
        {
            m_source.Stop();
        }

        public void SetVolume(float volume)
        {
            m_source.SetVolume(volume);
        }

        public void SetPitch(float pitch)
        {
            m_source.SetPitch(pitch);
        }

        public void Update()
        {
            m_source.Update();
        }
    }
}
