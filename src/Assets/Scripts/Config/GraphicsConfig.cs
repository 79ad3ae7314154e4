/*
 * Asset holding four graphics presets: Off, Low, Medium and High. Each preset is a
 * QualityLevelCollection bundling settings for shadows, anti-aliasing, depth of field, ambient
 * occlusion, particles, volumetric light and water. GetQualityLevel maps a SlotKind to the
 * matching preset.
 */
using System;
using UnityEngine;

namespace Pelnevia.Downhill.Config {
	[CreateAssetMenu( fileName="newGraphicsConfig", menuName="Pelnevia Industries/Config/Graphics Configuration", order=73 )]
	public class GraphicsConfig : ScriptableObject {

        /// <summary>
        /// Serializable so Unity stores and shows it inline; as a value type, each preset returned
        /// by GetQualityLevel is a copy of the asset's data.
        /// </summary>
        [Serializable]
        public struct QualityLevelCollection {
            public ShadowSettings shadows;
            public AntiAliasingSettings antialiasing;
            public DOFSettings dof;
            public AOSettings ao;
            public ParticleSettings particles;
            public VolumetricLightSettings volumetricLight;
            public WaterSettings water;
        }

        [Serializable]
        public struct AntiAliasingSettings {
            /// <summary>
            /// Anti-aliasing mode taken from the post-processing stack's PostProcessLayer.
            /// </summary>
            public UnityEngine.Rendering.PostProcessing.PostProcessLayer.Antialiasing mode;
        }


        [Serializable]
		public struct ShadowSettings {
			/// <summary>
			/// Uses Unity's ShadowQuality and ShadowResolution enums; distance and cascades are
			/// plain numbers.
			/// </summary>
			public ShadowQuality quality;
			public float distance;
			public int cascades;
			public ShadowResolution resolution;
		}

        [Serializable]
        public struct VolumetricLightSettings {
            public bool enabled;
            public int sampleCount;
            public VolumetricLightRenderer.VolumtericResolution resolution;
        }

        [Serializable]
        public struct WaterSettings {
            public bool blurred;
            public bool volumetricShadows;
            public int shadowSamples;
        }

        [Serializable]
        public struct ParticleSettings {
            public int rayCastBudget;
            public bool softParticles;
        }

        [Serializable]
        public struct AOSettings {
            /// <summary>
            /// AO mode and quality use the post-processing stack's enums; intensity and radius are
            /// floats.
            /// </summary>
            public UnityEngine.Rendering.PostProcessing.AmbientOcclusionMode mode;
            public float intensity;
            public float radius;
            public UnityEngine.Rendering.PostProcessing.AmbientOcclusionQuality quality;
        }

        [Serializable]
        public struct DOFSettings {
            public float aperture;
            public float focalLength;
            /// <summary>
            /// Largest blur kernel, from the post-processing KernelSize enum.
            /// </summary>
            public UnityEngine.Rendering.PostProcessing.KernelSize maxBlurSize;
        }

        [SerializeField] QualityLevelCollection Off;
        [SerializeField] QualityLevelCollection Low;
        [SerializeField] QualityLevelCollection Medium;
        [SerializeField] QualityLevelCollection High;

        /// <summary>
        /// Any SlotKind value other than the four handled throws NotImplementedException, e.g. a
        /// value cast from an out-of-range int.
        /// </summary>
        public QualityLevelCollection GetQualityLevel(SlotKind qualityTier) {
            switch( qualityTier ) {
            case SlotKind.Off:  return Off;
            case SlotKind.Low: return Low;
            case SlotKind.Medium:   return Medium;
            case SlotKind.High:    return High;
            default: throw new NotImplementedException( "Unknown quality tier!" );
            }
        }
    }
}
