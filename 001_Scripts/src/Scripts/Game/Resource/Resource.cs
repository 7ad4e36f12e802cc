/*
 * Asset, created from the editor menu, describing one resource type by its sprite and a Persistent
 * flag, both read-only at runtime.
 */
using UnityEngine;

namespace Belmera.Game.Resources
{
    [CreateAssetMenu(menuName = "Belmera/Resource/New resource")]
    public class Resource : ScriptableObject
    {

        [SerializeField]
        private Sprite spriteResource;

        [SerializeField] 
        private bool _persistent;

        public Sprite SpriteResource => spriteResource;

        public bool Persistent => _persistent;
        
    }
}
