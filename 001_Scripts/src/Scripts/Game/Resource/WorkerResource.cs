/*
 * Worker resource that may stand in for the other worker resources it lists; CanActAs accepts
 * itself or a listed one, checking only this asset's list, not the other's.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Belmera.Game.Resources
{
    [CreateAssetMenu(menuName = "Belmera/Resource/New worker resource")]
    public class WorkerResource : Resource
    {
        [SerializeField]
        private List<WorkerResource> _alsoCanActAs;

        public IEnumerable<WorkerResource> AlsoCanActAs => _alsoCanActAs;

        public bool CanActAs(WorkerResource workerResource)
        {
            return workerResource == this || _alsoCanActAs.Contains(workerResource);
        }
    }
}
