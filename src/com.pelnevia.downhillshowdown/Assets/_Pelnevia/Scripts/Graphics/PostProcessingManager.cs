using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

using ComLog = Log;

/// <summary>
/// Blends a stack of global volumes: the newest profile fades in while older ones fade out from
/// their weight. Finished volumes are disabled and kept in m_killList for reuse.
/// </summary>
[ExecuteInEditMode]
public class PostProcessingManager : MonoBehaviour 
{
    // A struct that stores post-processing volume group information.
    [System.Serializable]
    struct VolumeGroup
    {
        public PostProcessVolume volume;
        public float maxWeight;
        public float minWeight;
        public int ID;
    }

    // The shared instance, created on first use.
    static PostProcessingManager sharedInstance;
    /// <summary>
    /// Created on first access. In edit mode it is hidden and not saved, so the scene does not keep
    /// it.
    /// </summary>
    static PostProcessingManager instance
    {
        get
        {
            if (sharedInstance == null)
            {
                GameObject go = new GameObject("GlobalPostProcessingVolume");

                if(!Application.isPlaying)
                {
                    go.hideFlags = HideFlags.HideAndDontSave;
                }
                sharedInstance = go.AddComponent<PostProcessingManager>();
            }

            return sharedInstance;
        }
    }

    // A stack of volumes that we lerp together.
    List<VolumeGroup> m_stack;


    /// <summary>
    /// Disabled volumes waiting for reuse. They are taken oldest first by CreatePostProcessVolume.
    /// </summary>
    List<VolumeGroup> m_killList;

    // Our blank profile, used when the game starts.
    PostProcessProfile m_emptyProfile;

    // A value to tell us if the blend has finished, that way we don't keep updating the volumes over and over.
    bool m_endOfTrackHasBeenReached;

    // Used to track the lerp value.
    float m_currentLerp;


    public static void SetProfile(PostProcessProfile curProfile)
    {
        instance.AddProfile(curProfile);
    }

    public static void SetBlend(float lerpValue)
    {
        // Weights are applied right away. Values outside 0..1 are clamped, so 1.3 acts as 1.
        instance.m_currentLerp = Mathf.Clamp01(lerpValue);
        instance.UpdateWeightsOverTime();
    }

    void OnEnable()
    {
        m_stack = new List<VolumeGroup>(2);
        m_killList = new List<VolumeGroup>(2);

        EventBus.AddListener(CheatEventId.GameStarts, CreateNeutralProfile);
    }

    private void OnDisable()
    {
        // Destroy is used while playing and DestroyImmediate in edit mode, because Destroy is not
        // allowed outside play mode.
        if (Application.isPlaying)
        {
            foreach (var vgrp in m_stack)
            {
                Object.Destroy(vgrp.volume.gameObject);
            }
            foreach (var vgrp in m_killList)
            {
                Object.Destroy(vgrp.volume.gameObject);
            }
        }
        else
        {
            foreach (var vgrp in m_stack)
            {
                Object.DestroyImmediate(vgrp.volume.gameObject);
            }
            foreach (var vgrp in m_killList)
            {
                Object.DestroyImmediate(vgrp.volume.gameObject);
            }
        }

        EventBus.RemoveListener(CheatEventId.GameStarts, CreateNeutralProfile);
    }

    void Start()
    {
        // CreateNeutralProfile relies on this. If it runs before Start, the null profile falls
        // back to the top of the stack.
        m_emptyProfile = new PostProcessProfile();
        m_emptyProfile.name = "Neutral Profile";
    }

    void CreateNeutralProfile()
    {
        SetProfile(m_emptyProfile);
        SetBlend(1);
    }
    
    void AddProfile(PostProcessProfile profile)
    {
        // Security for empty profile.
        if (profile == null)
        {
            if (m_stack.Count > 0)
            {
                // A null profile keeps the current top profile. It then matches the top ID below
                // and is treated as the same profile.
                profile = m_stack[m_stack.Count - 1].volume.sharedProfile;
            }
            else
            {
                ComLog.Warning("No PostProcessProfile is assigned to the current Track and no previous Track exists. Assign a Profile at least to the first Track of a Route!");
                return;
            }
        }

        // We compare the current volume's ID with the new one.
        // If they match, then there's no need to change anything.
        if (m_stack.Count > 0)
        {
            if ((profile.GetInstanceID() == m_stack[m_stack.Count - 1].ID))
            {
                // Nothing to do once the blend has finished.
                if (m_endOfTrackHasBeenReached)
                {
                    return;
                }

                // Restart the blend of the current profile from its present weight.
                VolumeGroup groupToUpdate = m_stack[m_stack.Count - 1];
                groupToUpdate.maxWeight = 1.0f;
                // m_currentLerp is left as it is. The next SetBlend moves this volume from its
                // present weight toward 1.
                groupToUpdate.minWeight = groupToUpdate.volume.weight;
                m_stack[m_stack.Count - 1] = groupToUpdate;
                return;
            }
        }

        // Create a new PostProcessVolume and assign the profile.
        VolumeGroup newGroup = CreatePostProcessVolume(profile);

        // Add the new volume to the end of the stack.
        m_stack.Add(newGroup);

        // Iterate through the stack from top to bottom, setting the priority and
        // letting the older volumes fade out from their current weight.
        for (int i = m_stack.Count - 1; i >= 0; --i)
        {
            VolumeGroup volumeGroup = m_stack[i];
            // Every volume shares priority 2, so only weights separate them.
            volumeGroup.volume.priority = 2;

            if (i < m_stack.Count - 1)
            {
                // Older volumes fade from the weight they have now. Example: weight 0.6 with
                // minWeight 0 is 0.3 at a lerp of 0.5.
                volumeGroup.maxWeight = m_stack[i].volume.weight;
            }

            m_stack[i] = volumeGroup;
        }

        // Reset any variables for the next fade.

        m_currentLerp = 0;
        m_endOfTrackHasBeenReached = false;
        // At lerp 0 the new volume sits at weight 0 and the older ones keep their weights, so
        // nothing changes visibly yet.
        UpdateWeightsOverTime();
    }
    


    private VolumeGroup CreatePostProcessVolume(PostProcessProfile profile)
    {
        VolumeGroup group = new VolumeGroup();

        // Upon changing tracks, we grab the first volume from our kill-list, unless the list is empty.
        if (m_killList.Count < 1)
        {
            // Create a new game object and add a PostProcessVolume component.
            GameObject volume = new GameObject("PostProcessingVolume_" + profile.name);

            if(!Application.isPlaying)
            {
                volume.hideFlags = HideFlags.HideAndDontSave;
            }

            // Put this post-processing component in the general game post-processing parent:
            volume.transform.SetParent(transform);

            // Put the volume on the post-processing layer.
            volume.layer = LayerNames.PostProcessingLayer;

            group.volume = volume.AddComponent<PostProcessVolume>();
            group.volume.priority = 2;
            group.volume.isGlobal = true;
            group.volume.sharedProfile = profile;
            group.volume.weight = 0;
        }
        // If the kill list isn't empty, then re-work a volume using the new PostProcessProfile.
        // This effectively creates a "pool" of objects.
        else
        {
            // Grab the first volume in the kill list.
            group = m_killList[0];
            // The reused volume keeps its old weight until UpdateWeightsOverTime, which AddProfile
            // calls next, sets it from minWeight 0.
            group.volume.sharedProfile = profile;

            // "Restart" the object by making it active and setting the priority.
            group.volume.enabled = true;
            group.volume.priority = 2;

            // Remove the volume from the kill list.
            m_killList.RemoveAt(0);
        }

        // Return the VolumeGroup.
        group.ID = profile.GetInstanceID();
        group.maxWeight = 1.0f;
        group.minWeight = 0;

        return group;
    }


    void UpdateWeightsOverTime()
    {
        // If we don't have any volumes, or the blend has already finished, we don't need to do anything.
        if (m_stack.Count < 1 || m_endOfTrackHasBeenReached) return;

        // Store the lerp in two variables, and invert one for the weight values.
        float weight01 = m_currentLerp;
        float weight10 = 1 - m_currentLerp;

        // Update all the volumes in the stack to the new weights (except the very last volume).
        for (int i = 0; i < m_stack.Count-1; i++)
        {
            m_stack[i].volume.weight = Mathf.Lerp(m_stack[i].minWeight, m_stack[i].maxWeight, weight10);
        }
        // The top volume rises from minWeight to maxWeight as the lerp grows, while the others
        // fall from maxWeight to minWeight.
        m_stack[m_stack.Count-1].volume.weight = Mathf.Lerp(m_stack[m_stack.Count-1].minWeight, m_stack[m_stack.Count-1].maxWeight, weight01);

        // If the lerping has reached its end, we move all the other volumes in the stack, except for the last one, to the kill list.
        // Our volume pool is stored in the list killList.
        if (m_currentLerp >= 0.995f)
        {
            // Oldest volumes are pooled first, leaving only the top one in the stack.
            while (m_stack.Count > 1)
            {
                m_stack[0].volume.enabled = false;
                m_killList.Add(m_stack[0]);
                m_stack.RemoveAt(0);
            }

            // Forced to full weight whatever its maxWeight was. Updates then stop until a new
            // profile is added.
            m_stack[0].volume.weight = 1;

            // Now our condition for updating is met and we don't need to perfom any more lerps or tamper with the volume pool.
            m_endOfTrackHasBeenReached = true;
        }

    }
}
