/*
 * A node with one or more standing spots. Its position is the average of the spots, and a parallel
 * list of flags records which spots are taken.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelnevia.Downhill.Environment.Animals.Flocking.Movement
{
    [System.Serializable]
    public class IdleNode : BaseNode
    {
        [SerializeField]
        private float m_triggerExtension;

        [SerializeField]
        private List<Vector3> m_spots = new List<Vector3>();
        private List<bool> m_spotStates;

        public List<Vector3> IdleSpots { get { return m_spots; } }
        public float TriggerExtension { get { return m_triggerExtension; } }

        public override bool IsIdleNode { get { return true; } }

        public override void RecalculatePosition()
        {
            // An empty spot list gets the stored position as its single spot, so the division
            // below never divides by zero.
            if (m_spots.Count == 0)
            {
                m_spots.Add(position);
            }

            // Spots (0,0,0) and (2,0,4) give a position of (1,0,2). Recalculating also marks every
            // spot free.
            position = Vector3.zero;

            m_spotStates    = new List<bool>();
            for (int i = 0; i < m_spots.Count; ++i)
            {
                m_spotStates.Add(false);
                position += m_spots[i];
            }            
            position /= m_spots.Count;
        }

        /// <summary>
        /// m_spotStates exists only after RecalculatePosition. Returns the first free index, or -1
        /// when all spots are taken.
        /// </summary>
        public int FindFreeSpotIndex()
        {
            for (int i = 0; i < m_spotStates.Count; ++i)
            {
                if (!m_spotStates[i])
                {
                    return i;
                }
            }

            return -1;
        }

        public void MarkSpotUsed(int index)
        {
            m_spotStates[index] = true;
        }

        public void ClearSpotStates()
        {
            // Loops over m_spots, so the flag list must still match the length set by the last
            // RecalculatePosition.
            for (int i = 0; i < m_spots.Count; ++i)
            {
                m_spotStates[i] = false;
            }
        }
    }
}
