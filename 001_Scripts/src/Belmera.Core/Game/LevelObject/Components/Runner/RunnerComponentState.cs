/*
 * Serialized settings of one runner state: the tag used to find the target waypoint in
 * TaggedWaypoint mode, whether arrival empties the backpack into the level, and a read-only
 * RunToBlocker flag.
 */
using System;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Runner
{
    [Serializable]
    public class RunnerComponentState: BaseComponentState<RunnerStateType>
    {
        [SerializeField] private string _targetWaypointTag;
        [SerializeField] private bool _clearBackpackOnArrival;
        [SerializeField] private bool _runToBlocker;

        public bool ClearBackpackOnArrival => _clearBackpackOnArrival;
        public bool RunToBlocker => _runToBlocker;
        public string TargetWaypointTag => _targetWaypointTag;
    }
}
