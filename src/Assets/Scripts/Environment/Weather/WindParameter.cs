/*
 * Four wind values that can be blended as a plain weighted sum.
 */
using UnityEngine;

namespace Pelnevia.Downhill.Environment.Weather
{
    [System.Serializable]
    public struct WindParameter
    {
        public float windStrength;
        public float windDirection;
        public float windVariationAmplitude;
        public float windVariationFrequency;

        // Blends two wind settings, the factor is clamped to [0, 1]
        public static WindParameter Lerp(WindParameter from, WindParameter to, float t)
        {
            WindParameter result = new WindParameter();
            // Out-of-range factors are clamped, so t = 1.5 returns the values of to, and t = -1
            // returns the values of from.
            float weight = Mathf.Clamp01(t);
            float invWeight = 1f - weight;
            result.windStrength = from.windStrength * invWeight + to.windStrength * weight;
            // Direction is blended linearly rather than along the shortest arc: from 350 to 10 at
            // t = 0.5 gives 180, while Mathf.LerpAngle in GlobalWind.ApplyWind would give 0.
            result.windDirection = from.windDirection * invWeight + to.windDirection * weight;
            result.windVariationAmplitude = from.windVariationAmplitude * invWeight + to.windVariationAmplitude * weight;
            result.windVariationFrequency = from.windVariationFrequency * invWeight + to.windVariationFrequency * weight;
            return result;
        }
    }
}
