/*
 * Records that a mosaic part was obtained. When a ResourceValueEvent arrives for the configured
 * resource, the value 1 is saved in the active player profile under a key built from "Mosaic" plus
 * the mosaic field's string form.
 */
using Profile;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Mosaic
{
    public class PieceOfMosaic : MonoBehaviour
    {
        [SerializeField]
        private Mosaic mosaic;

        [SerializeField] 
        private Resource metaResourceMosaic;
        
        void Start()
        {
            EventManager.Instance.AddEventListener<ResourceValueEvent>(OnCurrentMetaResourceMosaic);
            
        }

        private void OnCurrentMetaResourceMosaic(ResourceValueEvent resourceValueEvent)
        {
            if (resourceValueEvent.Target.Resource != this.metaResourceMosaic)
                return;
            
            string key = "Mosaic";
            key += mosaic;
            
            Debug.Log(key);
            
            var playerProfile = ProfileManager.Instance.GetActiveProfile<PiratesPlayerProfile>();
            // The value is stored in the current game mode's slot; this handler does not call
            // SaveActiveProfile.
            playerProfile.SavePersistentResourceCount(key, 1);
        }
        
        private void OnDestroy()
        {
            // The null-conditional skips removal when the EventManager instance is already null.
            EventManager.Instance?.RemoveEventListener<ResourceValueEvent>(OnCurrentMetaResourceMosaic);
        }
    }
}
