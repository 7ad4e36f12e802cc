/*
 * Gives the level background a trigger BoxCollider2D, made on first access, and mouse priority 0.
 * The level's mouse raycast starts at -1, so a background hit wins only when no higher-priority
 * handler is under the cursor.
 */
using UnityEngine;

namespace Belmera.Game.Level
{
    public class Background : MonoBehaviour, IOnLevelMouseHandler
    {
        #region Fields

        private BoxCollider2D _boxCollider2D;
        
        #endregion

        #region Properties

        public BoxCollider2D BoxCollider2D
        {
            get
            {
                if (_boxCollider2D != null) return _boxCollider2D;
                _boxCollider2D = gameObject.AddComponent<BoxCollider2D>();
                // As a trigger, the collider still shows up in the Physics2D point raycast but
                // gives no collision response.
                _boxCollider2D.isTrigger = true;
                return _boxCollider2D;
            }
        }
        
        #endregion
        
        #region Interface implementation

        public int GetMouseHandlerPriority()
        {
            return 0;
        }
        #endregion
    }
}
