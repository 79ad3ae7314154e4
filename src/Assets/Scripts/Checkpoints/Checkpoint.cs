/*
 * A Unity trigger for one point on a track route. It records the first time it is crossed and
 * publishes a CheckpointTriggered event. SetActiveState switches the collider, the child state
 * handlers, the sprites and label, and an optional object group all at once, and clearing it
 * re-arms the crossing. Checkpoints with a spawn point need IStateHandler children found during
 * initialization. They also get a hidden child transform that is created on demand when it is
 * first asked for.
 */
using Google2u;

using TMPro;

using UnityEngine;

public class Checkpoint : ImpactTriggerBase
{
    #region Editor Serialized Fields

        /// <summary>
        /// Picks the respawn icon and makes InitializeTrigger look for IStateHandler children; it
        /// is cleared at runtime if none are found.
        /// </summary>
        [SerializeField]
        private bool m_hasSpawnPoint = false;

        [SerializeField]
        private GameObject m_enabledWhenActiveGroup;

        /// <summary>
        /// Hidden from the Inspector because EnsureSpawnTransform creates and parents it rather
        /// than it being assigned by hand.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        private Transform m_spawnTransform;

    #endregion
    #region Public Custom Methods

        /// <summary>Array of timers...</summary>
        private IStateHandler[] timers;

        /// <summary>
        /// Supplies the gizmo color and the section list that decides which icon is shown.
        /// </summary>
        [HideInInspector]
        public TrackRoute Route;

        /// <summary>
        /// Looked up including inactive children in InitializeTrigger, so SetActiveState and
        /// SetVisualState depend on initialization having run.
        /// </summary>
        private TextMeshPro m_PlayTime;

        /// <summary>
        /// Backing field of IsActivated; it stays true after the first crossing until
        /// SetActiveState(false) or ResetTrigger clears it.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool m_IsCrossed = false;

        /// <summary>
        /// Holds the last value passed to SetActiveState.
        /// </summary>
        private bool m_IsActive;

        /// <summary>
        /// Colorizes the base marker with the color of the route.
        /// </summary>
        protected override Color GetGizmoColor()
        {
            return Route != null ? Route.RouteColor : Color.white;
        }

        /// <summary>
        /// Chooses the appropriate icon depending on checkpoint type.
        /// </summary>
        /// <returns></returns>
        protected override string GetIconName()
        {
            // Sections are compared by reference with this checkpoint, and the start test comes
            // first, so a route with a single section shows the start icon.
            if ((Route != null) && (Route.sections != null) && (Route.sections.Length > 0))
            {
                if (Route.sections[0] == this)
                {
                    return "checkpoint_start.png";
                }
                else if (Route.sections[Route.sections.Length - 1] == this)
                {
                    return "checkpoint_finish.png";
                }
                else
                {
                    if (m_hasSpawnPoint)
                    {
                        return "checkpoint_respawn.png";
                    }
                    else
                    {
                        return "checkpoint_waypoint.png";
                    }
                }
            }
            else   // NO DATA:
            {
                return "checkpoint_generic.png";
            }
        }

        public bool IsActivated { get => m_IsCrossed; private set => m_IsCrossed = value; }

        public bool HasSpawnPoint { get => m_hasSpawnPoint; }

        /// <summary>
        /// Reading this can create the spawn object on first access if serialization left the field
        /// empty.
        /// </summary>
        public Transform SpawnPoint
        {
            get
            {
                if (m_spawnTransform == null)   // may not have been serialized?
                {
                    EnsureSpawnTransform();
                }
                return m_spawnTransform;
            }
        }

        /// <summary>
        /// Performs initial setup of the trigger.
        /// </summary>
        protected override void InitializeTrigger()
        {
            // A spawn checkpoint without state handlers is downgraded to a plain waypoint, so
            // SetActiveState then gives it the translated waypoint label. A checkpoint that starts
            // without a spawn point never fills timers.
            if (m_hasSpawnPoint)
            {
                m_PlayTime = GetComponentInChildren<TextMeshPro>(true);
                timers = GetComponentsInChildren<IStateHandler>();
                if (timers == null || timers.Length == 0)
                {
                    //soft fail only
                    m_hasSpawnPoint = false;

                    Log.Error(this, LogLevel.CHECKPOINTS, "Invalid checkpoint: Missing ISceneTimeDisplay component in children! Checkpoint disabled...");
                }
            }
            else
            {
                m_PlayTime = GetComponentInChildren<TextMeshPro>(true);
            }
        }

        /// <summary>
        /// (Re)Initializes the trigger during awake or reset.
        /// </summary>
        protected override void ResetTrigger()
        {
            // Clearing the crossed flag lets OnTriggerFired publish again, and keeping the
            // collider a trigger makes overlaps report without blocking movement.
            IsActivated = false;
            m_collider.isTrigger = true;
        }

        /// <summary>
        /// Steps run in this order: collider, crossed flag, state handlers, label and sprites for
        /// non-spawn checkpoints, then the optional group.
        /// </summary>
        public void SetActiveState(bool value)
        {
            // may be destroyed temporarily...
            if (this != null)
            {
                SetColliderEnabled(value);
            }

            // Only deactivation resets the crossed flag, so activating again leaves an already
            // crossed checkpoint crossed.
            if (!value)
            {
                //value false -> hard reset (reset crossed value)
                IsActivated = false;
            }

            if (timers != null)
            {
                if (value)
                {
                    for (int i = 0; i < timers.Length; ++i)
                    {
                        timers[i].OnEnter();
                    }
                }
                else
                {
                    for (int i = 0; i < timers.Length; ++i)
                    {
                        timers[i].OnUpdate();
                    }
                }
            }
                        
            // Visuals of spawn checkpoints are left alone here.
            if (!HasSpawnPoint)
            {
                if (value)
                {
                    // The enum member name, turned into a string, is used as the localization key.
                    m_PlayTime.text = Localizer.Translate(LocalizationTable.rowIds.GENERIC_WAYPOINT.ToString());
                    SetVisualState(CheckpointState.Visible);
                }
                else 
                {
                    SetVisualState(CheckpointState.Hidden);
                }
            }

            if (m_enabledWhenActiveGroup != null)
            {
                m_enabledWhenActiveGroup.SetActive(value);
            }

            m_IsActive = value;
        }

        public override void OnTriggerFired(int playerIndex, bool isPreview)
        {
            // Repeated overlaps after the first are ignored, so the event is published once per
            // arming.
            if (IsActivated)
                return;

            IsActivated = true;
            EventBus.Publish(GameEvent.CheckpointTriggered);
        }

        /// <summary>
        /// A checkpoint at (10, 2, 0) gets a new spawn object at (9.5, 1, 0), one unit down and
        /// half a unit left in world space. The hide flags and parenting are applied again on every
        /// call, even when the transform already exists.
        /// </summary>
        public void EnsureSpawnTransform()
        {
            if (m_spawnTransform == null)
            {
                GameObject go = new GameObject("SpawnTransform");
                m_spawnTransform = go.transform;
                //Temporary spawn position.

                m_spawnTransform.position = transform.position + Vector3.down + Vector3.left * 0.5f;
            }

            m_spawnTransform.gameObject.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector;
            // Passing true keeps the world position that was just set instead of treating it as a
            // local offset.
            m_spawnTransform.SetParent(transform, true);
        }

        /// <summary>
        /// Maps Hidden to OnUpdate, Visible to OnWait and Labeled to OnReset on every handler;
        /// timers must already be filled, which only happens for spawn checkpoints.
        /// </summary>
        public void SetChildrenState(CheckpointState state)
        {
            switch (state)
            {
                case CheckpointState.Hidden:
                    {
                        for (int i = 0; i < timers.Length; ++i)
                        {
                            timers[i].OnUpdate();
                        }
                    }
                    break;
                case CheckpointState.Visible:
                    {
                        for (int i = 0; i < timers.Length; ++i)
                        {
                            timers[i].OnWait();
                        }
                    }
                    break;
                case CheckpointState.Labeled:
                    {
                        for (int i = 0; i < timers.Length; ++i)
                        {
                            timers[i].OnReset();
                        }
                    }
                    break;
            }
        }

        public void SetVisualState(CheckpointState state)
        {
            // Includes inactive objects so sprites hidden by an earlier Hidden call are found
            // again.
            SpriteRenderer[] elements = GetComponentsInChildren<SpriteRenderer>(true);
            switch (state)
            {
                case CheckpointState.Hidden:
                    {
                        // Hidden turns off every direct child, while Visible and Labeled turn back
                        // on only the objects that carry a SpriteRenderer.
                        for (int i = 0; i < transform.childCount; ++i)
                        {
                            transform.GetChild(i).gameObject.SetActive(false);
                        }

                        m_PlayTime.gameObject.SetActive(false);
                    }
                    break;

                case CheckpointState.Visible:
                    {
                        for (int i = 0; i < elements.Length; ++i)
                        {
                            elements[i].gameObject.SetActive(true);
                        }

                        m_PlayTime.gameObject.SetActive(false);
                    }
                    break;

                case CheckpointState.Labeled:
                    {
                        for (int i = 0; i < elements.Length; ++i)
                        {
                            elements[i].gameObject.SetActive(true);
                        }

                        m_PlayTime.gameObject.SetActive(true);
                    }
                    break;
            }
        }

        /// <summary>
        /// Ordered by how much is shown: nothing, the sprites only, or the sprites plus the label.
        /// </summary>
        public enum CheckpointState
        {
            Hidden,
            Visible,
            Labeled,
        }

    #endregion
}
