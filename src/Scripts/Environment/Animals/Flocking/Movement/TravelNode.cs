/*
 * A node that is never idle; RecalculatePosition does nothing, so its serialized position is used
 * as stored.
 */
using System;
using UnityEngine;

namespace Pelnevia.Downhill.Environment.Animals.Flocking.Movement
{
    [System.Serializable]
    public class TravelNode : BaseNode
    {
        public override bool IsIdleNode { get { return false; } }
        public override void RecalculatePosition() { }
    }
}
