/*
 * Binds an attachment to a rider. Each listed transform gets a ParentConstraint that follows the
 * child of the rider root found by name, and the hair meshes are recolored and given the shared
 * material. InitializeAttachment must run before ResetPosition, which resets the jiggle bones that
 * InitializeAttachment collects.
 */
using System.Collections.Generic;
using UnityEngine;
using Pelnevia.Downhill.Scoring;
using Pelnevia.Framework.Graphics;
using UnityEngine.Animations;

public class RiderAttachment : MonoBehaviour
{
    #region Inspector references
    [SerializeField]
    private ConstraintPair[] m_attachmentConstraints;
    [SerializeField]
    private SkinnedMeshRenderer[] m_hairMeshes;
    [SerializeField]
    private MeshFilter[] m_hairMeshesStatic;
    private SoxAtkJiggleBone[] m_jiggleBones;
    #endregion

    #region Public Properties
    public List<Renderer> AttachedRenderer { get; private set; }
    #endregion

    #region Public Methods
    public void InitializeAttachment(Transform rootTransform, Material material, float skinHue, float hairHue)
    {
        foreach (var attachment in m_attachmentConstraints)
        {
            // The component is fresh on each call, so its only source sits at index 0, which the
            // offset calls below address.
            var constraint = attachment.attachmentTransform.gameObject.AddComponent<ParentConstraint>();

            var source = new ConstraintSource();
            source.sourceTransform = rootTransform.FindInChildren(attachment.driverGameObjectName);
            source.weight = 1;
            constraint.AddSource(source);
            // Zero offsets snap the attachment onto the driver bone instead of keeping its current
            // pose relative to it.
            constraint.SetTranslationOffset(0, Vector3.zero);
            constraint.SetRotationOffset(0, Vector3.zero);
            constraint.constraintActive = true;
        }

        AttachedRenderer = new List<Renderer>(m_hairMeshesStatic.Length + m_hairMeshes.Length);
        foreach (var renderer in m_hairMeshes)
        {
            // Writing through sharedMesh rewrites the UVs of the mesh that every user of it
            // shares, so the hues are baked into those UVs.
            renderer.sharedMesh.uv = ColorizedMesh.Colorize(renderer.sharedMesh.uv, skinHue, hairHue);
            renderer.sharedMaterial = material;
            AttachedRenderer.Add(renderer);
        }
        foreach (var renderer in m_hairMeshesStatic)
        {
            renderer.sharedMesh.uv = ColorizedMesh.Colorize(renderer.sharedMesh.uv, skinHue, hairHue);
            // For static meshes, the collected renderer is the MeshRenderer on the filter's
            // object, not the filter itself.
            var meshRenderer = renderer.GetComponent<MeshRenderer>();
            meshRenderer.sharedMaterial = material;
            AttachedRenderer.Add(meshRenderer);
        }
        m_jiggleBones = gameObject.GetComponentsInChildren<SoxAtkJiggleBone>();
    }

    public void ResetPosition()
    {
        for (int i = 0; i < m_jiggleBones.Length; i++)
        {
            m_jiggleBones[i].ResetPosition();
        }
    }
    #endregion
    #region Public Classes
    [System.Serializable]
    public class ConstraintPair
    {
        public Transform attachmentTransform;
        public string driverGameObjectName;
    }
    #endregion
}
