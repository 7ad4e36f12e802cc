/*
 * Serializable per-state settings for the waypoint seeker: the tags that count as targets, and a
 * seeking point with a radius, all exposed read-only.
 */
using System;
using Belmera.Utils.Tags;
using UnityEngine;
using Belmera.Utils;

namespace Belmera.Game.LevelObject.Components.WaypointSeeker
{
    [Serializable]
    public class WaypointSeekerComponentState : BaseComponentState<WaypointSeekerComponentStateType>
    {
        [SerializeField] private TagCollection _targetTags;
        /// <summary>
        /// The attribute names _seekingPoint as a string, so renaming that field means changing
        /// this string too.
        /// </summary>
        [SerializeField] [Radius("_seekingPoint")]
        private float _seekingRadius;

        [SerializeField] [DraggablePoint(true, 0.1f)]
        private Vector3 _seekingPoint;

        public TagCollection TargetTags => _targetTags;
        public float SeekingRadius => _seekingRadius;
        public Vector3 SeekingPoint => _seekingPoint;
    }
}
