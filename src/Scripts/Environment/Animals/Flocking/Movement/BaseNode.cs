/*
 * Base for serializable graph nodes. It holds a lazily assigned random ID, a position that
 * subclasses may set, and connections stored as IDs, which ResolveConnections turns into node
 * references through a lookup supplied by the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pelnevia.Downhill.Environment.Animals.Flocking.Movement
{
    [System.Serializable]
    public abstract class BaseNode : IEqualityComparer<BaseNode>
    {
        public abstract bool IsIdleNode { get; }
        public abstract void RecalculatePosition();
        

        [SerializeField]
        private int m_ID;
        /// <summary>
        /// 0 marks an unassigned ID. The first read draws a value from 1 to int.MaxValue - 1 and
        /// keeps it, so readers never see 0. Nothing checks uniqueness across nodes.
        /// </summary>
        public int ID
        {
            get
            {
                if (m_ID == 0)
                {
                    m_ID = UnityEngine.Random.Range(1, int.MaxValue);
                }

                return m_ID;
            }
        }

        // Call this to create a new ID for this. Returns the new ID
        public int RegenerateId()
        {
            // Clearing the field to 0 makes the getter draw a fresh value.
            m_ID = 0;
            return ID;
        }

        [SerializeField]
        private Vector3 m_position;
        public Vector3 position
        {
            get
            {
                return m_position;
            }

            protected set
            {
                m_position = value;
            }
        }

        /// <summary>
        /// Only the IDs are serialized. The node list below is rebuilt from them and stays empty
        /// until ResolveConnections runs.
        /// </summary>
        [SerializeField]
        private List<int> m_connectedNodeIDs = new List<int>();
        private List<BaseNode> m_connectedNodes = new List<BaseNode>();

        public bool Equals(BaseNode a, BaseNode b)
        {
            return a.ID == b.ID;
        }

        public int GetHashCode(BaseNode a)
        {
            return this.ID;
        }

        /// <summary>
        /// Returns the live list, so callers see later ResolveConnections results and can alter it.
        /// </summary>
        public List<BaseNode> GetConnectedNodes()
        {
            return m_connectedNodes;
        }

        public void ResolveConnections(Func<int, BaseNode> checker)
        {
            // Connections keep the order of the stored IDs, which matters to callers that use the
            // first one. Whatever the lookup returns, null included, is added.
            m_connectedNodes.Clear();            

            for (int i = 0; i < m_connectedNodeIDs.Count; ++i)
            {   
                m_connectedNodes.Add(checker(m_connectedNodeIDs[i]));
            }
        }
    }
}
