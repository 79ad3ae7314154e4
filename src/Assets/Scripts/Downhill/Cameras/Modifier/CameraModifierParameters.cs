/*
 * Serializable camera modifier values: min/max pairs for distance, pitch and vertical shift, plus
 * an absolute flag.
 */
using System;
using UnityEngine;

namespace Pelnevia.Downhill.Cameras.Modifier
{
    [Serializable]
    public struct CameraModifierParameters
    {
        /// <summary>
        /// Hidden from the inspector, so it is filled in from code rather than set by hand.
        /// </summary>
        [HideInInspector]
        public float influence;
        public bool absolute;
        public float distanceMin;
        public float distanceMax;
        public float pitchMin;
        public float pitchMax;
        public float verticalShiftMin;
        public float verticalShiftMax;
    }
}
