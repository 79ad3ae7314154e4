// A value drawn at random between a minimum and a maximum.
using System;
using UnityEngine;

namespace Pelnevia.Framework.Helper
{
    [Serializable]
    public class VarianceValue
    {
        [SerializeField]
        private float m_min;
        [SerializeField]
        private float m_max;

        /// <summary>
        /// Value stays 0 until RandomizeValue or Constant sets it. It is not serialized, so a
        /// loaded instance starts at 0.
        /// </summary>
        public float Value { get; private set; }

        public static VarianceValue Constant(float value)
        {
            return new VarianceValue { m_min = value, m_max = value, Value = value };
        }

        public void RandomizeValue()
        {
            // Call this again for each new draw; an instance made by Constant always draws its one
            // value.
            Value = UnityEngine.Random.Range(m_min, m_max);
        }
    }
}
