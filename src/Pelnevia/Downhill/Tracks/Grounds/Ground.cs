using UnityEngine;

namespace Pelnevia.Downhill.Tracks.Grounds
{
    // One kind of ground (grass, gravel, mud, ...): how it handles, the particles it throws up, its colour and its sounds.
    [CreateAssetMenu( fileName = "newGround", menuName = "Pelnevia Industries/Ground", order = 160 )]
    public class Ground : ScriptableObject
    {
        public float Grip;
        public float Drag;
        public float ParticleCount;
        public float DustParticleCount;
        public float ParticleWeight;
        public float ParticleSize;
        public Color Color;
        public GroundAudioGroup GroundAudio;
    }
}
