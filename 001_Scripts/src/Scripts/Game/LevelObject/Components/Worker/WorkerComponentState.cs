/*
 * Serializable per-state worker data holding one Resource, set in the inspector and exposed
 * read-only.
 */
using System;
using Belmera.Game.Resources;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Worker
{
    [Serializable]
    public class WorkerComponentState : BaseComponentState<WorkerComponentStateType>
    {
        [SerializeField] private Resource _resource;

        public Resource Resource => _resource;
    }
}
