/*
 * Stores prefab placement records (ID, position, rotation, scale) in a ScriptableObject asset,
 * with separate lists of IDs and GameObjects; EnableLevel clears each record's runtime-only flags.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Pelnevia.Downhill.TrackElements.SceneManagement
{
    [System.Serializable]
    [PreferBinarySerialization]
    public class PrefabMetaData
    {
        public int   prefabID;
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 scale;

        /// <summary>
        /// Runtime state only: excluded from serialization, so it is not saved to the asset.
        /// </summary>
        [System.NonSerialized]
        public bool active;

        [System.NonSerialized]
        public bool queued;
    }

    [PreferBinarySerialization]
    public class PrefabMetaDataCollection : ScriptableObject
    {
        public List<PrefabMetaData>   m_prefabMetaData;
        public List<int>            m_prefabsID;
        public List<GameObject>     m_prefabsGO;

        /// <summary>
        /// Sets active and queued to false on every record; a null m_prefabMetaData throws.
        /// </summary>
        public void EnableLevel()
        {
            foreach ( PrefabMetaData meta in m_prefabMetaData )
            {
                meta.active = false;
                meta.queued = false;
            }
        }
    }
}
