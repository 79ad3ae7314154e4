/*
 * Describes one rider skin: localization keys, per-body-type submesh collections and a session
 * unlock flag that ProgressionEntry sets and OnEnable clears. GetColorizedMeshes picks the
 * collection for a body type and filters it by helmet and hair type.
 */
using System;
using System.Collections.Generic;
using Pelnevia.Framework.Graphics;
using UnityEngine;

namespace Pelnevia.Downhill.Rider
{
    // derived class for scriptable object
    [CreateAssetMenu(fileName = "newRider", menuName = "Pelnevia Industries/Rider", order = 380)]
    public class RiderSkinConfiguration : ScriptableObject
    {
        [TooltipAttribute("Assign UNIQUE id to every rider config!")]
        public int ID;

        //localization
        public string nameLocaKey;
        public string descriptionLocaKey;

        //body parts
        [HideInInspector]
        public List<SubmeshCollection> m_submeshCollections;

        public bool unlocked { get; private set; }

        #region Builtin Methods
        // Use this for initialization
        void OnEnable()
        {
            unlocked = false;
        }
        #endregion

        #region Public Methods
        public void SetUnlocked(bool unlock)
        {
            unlocked = unlock;
        }

        public List<ColorizedMesh> GetColorizedMeshes(BodyType riderBodyType, HairType riderHairType, HelmetType helmetBodyPart)
        {
            try
            {
                // This is a bitwise test: the first collection that shares any flag bit with the
                // requested body type wins. If none does, Find returns a default struct with null
                // subMeshes, the copy below throws, and the catch logs the error and returns an
                // empty list.
                var list = m_submeshCollections.Find(subMesh => (subMesh.riderType & riderBodyType) > 0);
                // The list is copied so the removals never touch the asset's list.
                var outList = new List<ColorizedMesh>(list.subMeshes);
                outList.RemoveAll(submesh => !submesh.AppliesTo(helmetBodyPart));
                outList.RemoveAll(submesh => !submesh.AppliesTo(riderHairType));
                return outList;
            }
            catch
            {
                Debug.LogException(new ArgumentException("ERROR: riderType '" + riderBodyType + "' not available for rider '" + ID + "' or default configurarion!"));
                return new List<ColorizedMesh>();
            }
        }
        #endregion

        #region Public Classes
        [Serializable]
        public struct SubmeshCollection
        {
            public BodyType riderType;
            public List<ColorizedMesh> subMeshes;           
        }
        #endregion
    }
}
