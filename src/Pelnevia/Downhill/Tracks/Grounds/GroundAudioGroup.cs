using Pelnevia.Framework.Audio;
using UnityEngine;

namespace Pelnevia.Downhill.Tracks.Grounds
{
    // The sounds of a ground: rolling, sliding and landing.
    [CreateAssetMenu( fileName = "newGroundAudio", menuName = "Pelnevia Industries/Ground Audio", order = 162 )]
    public class GroundAudioGroup : ScriptableObject
    {
        public AudioClipGroup rollAudio;
        public AudioClipGroup slideAudio;
        public AudioClipGroup impactAudio;
    }
}
