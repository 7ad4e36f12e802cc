/*
 * Comic marker. After the BaseLevel setup, an unlocked comic shows its stand and swaps its
 * designation sprite to the completed one.
 */
using Belmera.Game.Level;
using UnityEngine;

namespace LevelMap
{
    /// <summary>
    /// Класс отвечающий за логику комиксов
    /// </summary>
    public class Comics : BaseLevel
    {
        [SerializeField] protected Sprite sprite_Designations_Complete;
        [SerializeField] private SpriteRenderer spriteRenderComplete_Designations;
        [SerializeField] private SpriteRenderer spriteRenderComplete_Stand;
        
        protected override void Awake()
        {
            base.Awake();
            
            // A locked comic keeps its default visuals, and its collider stays disabled.
            if(IsColliderCheck_Next() == false)
                return;

            spriteRenderComplete_Stand.gameObject.SetActive(true);
            spriteRenderComplete_Designations.sprite = sprite_Designations_Complete;
        }
    }
}
