/*
 * Moves and turns the camera pivot between named positions held in a CameraPositionTable, and
 * tweens a focus distance at the same time. OnInitialize caches the pivot and subscribes to
 * SCENE_STARTED. When the scene starts, the table is found in the scene and the pivot is placed on
 * the initial target. Each Animate call looks up the target's transform and focus distance, then
 * starts three DOTween tweens that share one duration and ease.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using DG.Tweening.Core;

public partial class CameraMoveController : CameraRigBase, IEaseAnimator, IAnimatable
{
    protected override void OnInitialize()
    {
        // The tweens drive this first child, not the rig's own transform, so the object needs at
        // least one child before initialization.
        this.cameraPivot = base.transform.GetChild(0);
        EventBus.AddListener(GameEvent.SCENE_STARTED, new UnityAction(OnSceneStarted));
    }

    private void OnDisable()
    {
        EventBus.RemoveListener(GameEvent.SCENE_STARTED, new UnityAction(OnSceneStarted));
    }

    private void OnSceneStarted()
    {
        // The table is looked up again each time a scene starts; if none is found, every Animate
        // call does nothing.
        this.positionTable = FindObjectOfType<CameraPositionTable>();
        // A zero duration places the pivot on the initial target instead of easing toward it.
        this.Animate(this.initialTarget, 0f, Ease.Linear);
    }

    public void Animate(AnimationTarget target)
    {
        this.Animate(target, this.m_defaultTime, this.m_defaultEaseMode);
    }

    public void Animate(AnimationTarget target, float duration, Ease easeMode)
    {
        Transform targetTransform;
        float focusDistance;
        // A missing table, or a target that is not in it, makes the call a silent no-op.
        if (this.positionTable == null || !this.positionTable.TryGetPosition(target, out targetTransform, out focusDistance))
        {
            return;
        }
        new MoveTweenState { targetTransform = targetTransform, duration = duration, easeMode = easeMode, endValue = focusDistance, owner = this }.RunTween();
    }

    [SerializeField]
    private float m_defaultTime = 0.8f;

    [SerializeField]
    private Ease m_defaultEaseMode = Ease.OutQuart;

    private Transform cameraPivot;

    private CameraPositionTable positionTable;

    private AnimationTarget initialTarget = AnimationTarget.POS_C;

    /// <summary>
    /// Carries the call's arguments so the focus-distance getter and setter delegates can reach the
    /// owner.
    /// </summary>
    private sealed class MoveTweenState
    {
        internal Transform targetTransform;

        internal float duration;

        internal Ease easeMode;

        internal float endValue;

        internal CameraMoveController owner;

        internal void RunTween()
        {
            // Position, rotation and focus tweens start together with the same duration and ease,
            // so all three arrive at the same moment.
            this.owner.cameraPivot.DOMove(this.targetTransform.position, this.duration).SetEase(this.easeMode);
            // RotateMode.Fast takes the short way round to the target's Euler angles.
            this.owner.cameraPivot.DORotate(this.targetTransform.rotation.eulerAngles, this.duration, RotateMode.Fast).SetEase(this.easeMode);
            // Tweens the owner's FocusDistance from its current value to the table's value through
            // the getter and setter below.
            DOTween.To(new DOGetter<float>(this.GetTweenedValue), new DOSetter<float>(this.SetTweenedValue), this.endValue, this.duration).SetEase(this.easeMode);
        }

        internal float GetTweenedValue()
        {
            return this.owner.FocusDistance;
        }

        internal void SetTweenedValue(float value)
        {
            this.owner.FocusDistance = value;
        }
    }
}
