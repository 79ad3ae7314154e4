/*
 * RiderModelBuilder assembles rider GameObjects from colorized mesh lists. CreateRider gathers
 * rider and bike meshes into a shared buffer, turns color indices into hues at the center of each
 * color slot, and instantiates a prefab whose MeshMerger merges that buffer. It then adds a hair
 * attachment chosen by the current hair and helmet. CreateRiderView hands two lambdas to
 * RiderModel: the first reads the game properties and builds the rider, and the second builds a
 * ragdoll. Hair, helmet and hues live in fields that every call overwrites, so the ragdoll lambda
 * restores the values saved by the rider lambda before it builds.
 */
using System;
using System.Collections.Generic;
using Pelnevia.Downhill.Config;
using Pelnevia.Downhill.Rider;
using Pelnevia.Downhill.Vehicle.Configuration;
using Pelnevia.Framework.Graphics;
using UnityEngine;

public class RiderModelBuilder
{
    /// <summary>
    /// Hair and helmet of the build in progress. SetupAttachment reads them to pick the attachment
    /// resource, so they must hold the right values before InstantiateRagdoll runs.
    /// </summary>
    private HairType _parameterHair;
    private HelmetType _parameterHelmet;
    /// <summary>
    /// Hues in slot-center form, set by CreateRider and passed to mesh merging and to each
    /// attachment.
    /// </summary>
    private float _hairHue;
    private float _skinHue;
    /// <summary>
    /// Reused for every build and cleared at the start of CreateRider. Only the merge path of
    /// InstantiateRagdoll reads it.
    /// </summary>
    private List<ColorizedMesh> _meshBuffer = new List<ColorizedMesh>();
    /// <summary>
    /// SetupAttachment replaces this with a new list on each call. CreateRider then appends the
    /// merged renderers to it before handing it to the locomotion model.
    /// </summary>
    private List<Renderer> _attachmentRendererCache;

    public IRiderController CreateRiderView (int visibleLayer)
    {
        // These locals are captured by both lambdas. After a rider build, the factory lambda
        // writes the builder's current choices into them. The resolver copies them back into the
        // shared fields, so a ragdoll gets the hair, helmet and hues of this view's last rider
        // even if another build on the same builder changed the fields in between.
        HairType riderHair = HairType.None;
        HelmetType riderHelmet = HelmetType.Half;
        float riderSkinHue = 0f;
        float riderHairHue = 0f;

        IRiderController ra = new RiderModel(
            new PrefabFactory(parameters =>
            {
                VehicleConfiguration vehicleConfiguration = GameConfig.ActiveConfig.vehicleDB.GetVehicleConfiguration(parameters.GameProperties.ActiveVehicle);
                RiderSkinConfiguration skinConfiguration = GameConfig.ActiveConfig.riderDB.FindConfiguration(parameters.GameProperties.ActiveRiderSkinID);

                // Set before CreateRider because SetupAttachment, reached through
                // InstantiateRider, reads these fields.
                _parameterHair = parameters.GameProperties.ActiveRiderHair;
                _parameterHelmet = parameters.GameProperties.ActiveRiderHelmet;
                Log.Write("Rider built: {0}, outfit {1}, skin color {2}, hair {3} (color {4}), helmet {5}, bike {6}, paint job {7}", parameters.GameProperties.ActiveBodyType, Localizer.Translate(skinConfiguration.nameLocaKey), parameters.GameProperties.ActiveRiderSkinColor, _parameterHair, parameters.GameProperties.ActiveRiderHairColor, _parameterHelmet, Localizer.Translate(vehicleConfiguration.nameLocaKey), parameters.GameProperties.GetVariantId(vehicleConfiguration.ID));

                GameObject built = CreateRider(
                    vehicleConfiguration,
                    vehicleConfiguration.GetRiderMeshList(parameters.GameProperties.GetVariantId(vehicleConfiguration.ID)),
                    skinConfiguration.GetColorizedMeshes(parameters.GameProperties.ActiveBodyType, parameters.GameProperties.ActiveRiderHair, parameters.GameProperties.ActiveRiderHelmet),
                    parameters.GameProperties.ActiveRiderSkinColor,
                    parameters.GameProperties.ActiveRiderHairColor, visibleLayer);
                riderHair = _parameterHair;
                riderHelmet = _parameterHelmet;
                riderSkinHue = _skinHue;
                riderHairHue = _hairHue;
                return built;
            }),
            new PrefabResolver(ragdollSource =>
            {
                _parameterHair = riderHair;
                _parameterHelmet = riderHelmet;
                _skinHue = riderSkinHue;
                _hairHue = riderHairHue;
                return CreateRagdoll(ragdollSource);
            })
        );    

        return ra;
    }

    public GameObject BuildRider(List<ColorizedMesh> riderMeshList, List<ColorizedMesh> bikeMeshList)
    {
        // Uses the first skin and hair color slots, no hair and a half helmet.
        return BuildRider(riderMeshList, bikeMeshList, 0, 0, HairType.None, HelmetType.Half);
    }

    public GameObject BuildRider(List<ColorizedMesh> riderMeshList, List<ColorizedMesh> bikeMeshList, int hueRider, int hueHair, HairType hair, HelmetType helmet)
    {
        _parameterHair = hair;
        _parameterHelmet = helmet;

        List<ColorizedMesh> filteredBikeMeshList = null;
        
        // With a null bike list, only the rider meshes reach the buffer.
        if (bikeMeshList != null)
        {
            filteredBikeMeshList = new List<ColorizedMesh>(bikeMeshList);
            // The filtering runs on a copy, so the caller's list is left unchanged. A bike mesh
            // survives only if it applies to both the helmet and the hair. Rider meshes are not
            // filtered.
            filteredBikeMeshList.RemoveAll(item => !item.AppliesTo(_parameterHelmet));
            filteredBikeMeshList.RemoveAll(item => !item.AppliesTo(_parameterHair));
        }

        // A null configuration skips locomotion setup, so the layer of -1 is never used.
        return CreateRider(null, riderMeshList, filteredBikeMeshList, hueRider, hueHair, -1);
    }

    private GameObject CreateRider(VehicleConfiguration vehicleConfiguration, List<ColorizedMesh> riderMeshList, List<ColorizedMesh> bikeMeshList, int hueRider, int hueHair, int visibleLayer)
    {
        _meshBuffer.Clear();

        if (riderMeshList != null)
        {
            // add rider meshes
            _meshBuffer.AddRange(riderMeshList);
        }

        if (bikeMeshList != null)
        {
            // add bike meshes
            _meshBuffer.AddRange(bikeMeshList);
        }

        // prepare hue for divided colors
        float hueSlotWidth = 1.0f / GameConfig.ActiveConfig.riderDB.AvailableSkinColors.Count; // normalized hue slot width
        // For example, with 4 skin colors the slot width is 0.25, and index 1 gives 0.25 + 0.125 =
        // 0.375, the middle of the second slot. Hair hue follows the same rule with its own color
        // count.
        _skinHue = hueRider * hueSlotWidth + hueSlotWidth * 0.5f;

        hueSlotWidth = 1.0f / GameConfig.ActiveConfig.riderDB.AvailableHairColors.Count;
        _hairHue = hueHair * hueSlotWidth + hueSlotWidth * 0.5f;

        // Always the merge path, because ragdoll is false.
        GameObject r = InstantiateRider(false);

        if(vehicleConfiguration!=null)
        {

            IGearControl animator = r.GetComponent<IGearControl>();
            ILocomotionModel param = r.GetComponent<ILocomotionModel>();
            // Gives the locomotion model the gear control component from the same prefab, plus the
            // vehicle's locomotion settings and the visible layer.
            param.Initialize(animator, vehicleConfiguration.locomotionParameter, visibleLayer);

            // Includes inactive renderers under the merger, so the list holds both the attachment
            // renderers and the merged-mesh renderers.
            _attachmentRendererCache.AddRange(r.GetComponentInChildren<MeshMerger>().GetComponentsInChildren<Renderer>(true));
            param.SetRenderers(_attachmentRendererCache);
        }

        // Puts the new rider at the world origin with no rotation.
        r.transform.position = Vector3.zero;
        r.transform.rotation = Quaternion.identity;

        return r;
    }

    private GameObject CreateRagdoll (Transform ragdollSource)
    {
        // Reuses the first skinned mesh found under the source instead of merging the mesh buffer
        // again.
        SkinnedMeshRenderer srcSmr = ragdollSource.GetComponentInChildren<SkinnedMeshRenderer>();
        
        // If the source has no skinned mesh, srcSmr is null and InstantiateRagdoll falls back to
        // merging whatever the last CreateRider left in _meshBuffer.
        var r = InstantiateRagdoll(true, srcSmr);

        // transfer skeleton structure
        BoneCopyUtility.SkeletonTransfer(ragdollSource, r.transform);
        r.transform.position = Vector3.zero;
        r.transform.rotation = Quaternion.identity;

        return r;
    }

    private GameObject InstantiateRider(bool ragdoll)
    { 
        return InstantiateRagdoll(ragdoll, null);
    }

    private GameObject InstantiateRagdoll (bool ragdoll,SkinnedMeshRenderer mergedMeshForPose)
    {
        // A ragdoll loads the ragdoll prefab. Anything else loads the bike prefab.
        GameObject _default = Resources.Load<GameObject>(ragdoll ? PrefabPaths.RagDollPrefabPath : PrefabPaths.BikePrefabPath);
        
        // instantiate rider root
        GameObject rider = UnityEngine.Object.Instantiate(_default);

        // Merging runs for a normal rider, or for a ragdoll that has no source mesh to reuse.
        if(!ragdoll || mergedMeshForPose==null)
        {
            // merge meshes and apply hues
            var srd = rider.GetComponentInChildren<MeshMerger>();         
            srd.MergeMeshes(_meshBuffer, _skinHue, _hairHue);            
            SetupAttachment(rider.transform, srd.Material);
        }
        else
        {
            // content is ragdoll => use mesh for pose
            var rct = rider.GetComponentInChildren<RagdollBoneMerger>();
            // Rebinds the existing mesh onto the ragdoll's bones, then gives the attachment that
            // mesh's material.
            rct.AttachSkinnedMesh(mergedMeshForPose);
            SetupAttachment(rider.transform, mergedMeshForPose.material);
        }
        
        return rider;
    }

    private void SetupAttachment(Transform itemConfigParent, Material material)
    {
        _attachmentRendererCache = new List<Renderer>();                

        // The resource path depends on both hair and helmet. A null path yields no attachment
        // renderers.
        _attachmentRendererCache.AddRange(InstantiateAttachment(itemConfigParent, material, PrefabPaths.AttachmentPaths.HairAttachmentPath(_parameterHair, _parameterHelmet)));

    }

    // instantiate an attachment by name
    private List<Renderer> InstantiateAttachment(Transform itemConfigParent, Material material, String resourceName)
    {
        // A null name gives an empty list, so the caller's AddRange still works.
        if (resourceName != null)
        {
            // load attachment resource
            GameObject go = Resources.Load<GameObject>(resourceName);

            // instance attachment to transform
            GameObject attachment = UnityEngine.Object.Instantiate(go);
            // Passing false keeps the prefab's local position, rotation and scale relative to the
            // new parent.
            attachment.transform.SetParent(itemConfigParent, false);

            // retrieve component and initialize
            RiderAttachment ra = attachment.GetComponent<RiderAttachment>();
            // Uses the child named "bike" under the rider root as the attachment's anchor.
            ra.InitializeAttachment(itemConfigParent.Find("bike"), material, _skinHue, _hairHue);
            return ra.AttachedRenderer;
        }
        return new List<Renderer>();
    }
}
