/*
 * Serializable pairing of a Resource asset with a float amount, editable in the inspector and
 * settable from code; other types extend or carry it.
 */
using UnityEngine;

namespace Belmera.Game.Resources
{
    [System.Serializable]
    public class ResourceValue
    {
        [SerializeField]
        private Resource _resource;
        
        [SerializeField]
        private float _amount;

        public Resource Resource
        {
            get => _resource;
            set => _resource = value;
        }

        public float Amount
        {
            get => _amount;
            set => _amount = value;
        }
    }
}
