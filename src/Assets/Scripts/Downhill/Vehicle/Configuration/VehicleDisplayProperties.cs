/*
 * Vehicle rating values shown as inspector sliders from MIN_VALUE 0 to MAX_VALUE 6.
 */
using System;
using UnityEngine;

namespace Pelnevia.Downhill.Vehicle.Configuration
{
    [Serializable]
    public struct VehicleDisplayProperties
    {
        public const int MIN_VALUE = 0;
        public const int MAX_VALUE = 6;

        /// <summary>
        /// Range limits only the inspector slider; values set from code are not clamped.
        /// </summary>
        [Range(0f, 6f)]
        public int m_stability;
        [Range(0f, 6f)]
        public int m_agility;
        [Range(0f, 6f)]
        public int m_sprinting;
        [Range(0f, 6f)]
        public int m_jumping;
        [Range(0f, 6f)]
        public int m_acceleration;
        [Range(0f, 6f)]
        public int m_grip;
    }
}
