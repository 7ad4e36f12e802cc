/*
 * Picks the mouse cursor image for the application. When the active player profile's SystemCursor
 * flag is false, the operating system cursor stays and ShowCursor ignores every texture request.
 * When the flag is true, software cursors are drawn from the serialized textures. Hover changes
 * arrive as level-object mouse events and CursorButton events from the scene EventManager, and
 * other code can call MoveCursor to pick a directional texture.
 */
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;


namespace GameCursor
{
    public class CursorManager : ApplicationSingleton<CursorManager>
    {
        [SerializeField]
        private Texture2D normalCursor;
        [SerializeField]
        private Texture2D activeCursor;
        [SerializeField]
        private Texture2D activeCursorDown;
        [SerializeField]
        private Texture2D activeCursorUp;
        [SerializeField]
        private Texture2D activeCursorLeft;
        [SerializeField]
        private Texture2D activeCursorRight;
        [SerializeField]
        private Texture2D activeCursorMove;

        /// <summary>
        /// Applies the base cursor before subscribing, so the cursor matches the profile even
        /// before any mouse event arrives.
        /// </summary>
        protected override void Init()
        {
            UpdateSystemCursor();

            SceneSingleton<EventManager>.Instance.AddEventListener<LevelMouseEvent>(OnLevelMouseEvent);
            SceneSingleton<EventManager>.Instance.AddEventListener<CursorButtonEvent>(OnCursorButtonEvent);
        }

        /// <summary>
        /// The null-conditional calls skip unsubscribing when the scene EventManager instance is
        /// already gone.
        /// </summary>
        protected override void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelMouseEvent>(OnLevelMouseEvent);
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<CursorButtonEvent>(OnCursorButtonEvent);
        }

        /// <summary>
        /// Call this again after the profile's SystemCursor flag changes, because only this method
        /// restores the default cursor. The normal texture's hotspot sits 2 pixels in from its
        /// top-left corner.
        /// </summary>
        public void UpdateSystemCursor()
        {
            if (!SceneSingleton<ProfileManager>.Instance.GetActiveProfile<Profile.PiratesPlayerProfile>().SystemCursor)
            {
                Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
                return;
            }
            
            Cursor.SetCursor(normalCursor, new Vector2(2, 2), CursorMode.ForceSoftware);
        }

        public void Muffle(bool isMuffle)
        {
            // True makes the cursor visible and false hides it.
            Cursor.visible = isMuffle;
        }

        public void MoveCursor(CursorMove cursorMove)
        {
            // Down and Right put the hotspot at the texture's far corner. Values not listed here
            // leave the cursor unchanged.
            switch (cursorMove)
            {
                case CursorMove.Down:
                    ShowCursor(activeCursorDown, true);
                    break;
                case CursorMove.Up:
                    ShowCursor(activeCursorUp);
                    break;
                case CursorMove.Left:
                    ShowCursor(activeCursorLeft);
                    break;
                case CursorMove.Right:
                    ShowCursor(activeCursorRight, true);
                    break;
                case CursorMove.Normal:
                    ShowCursor(activeCursor);
                    break;
                case CursorMove.Move:
                    ShowCursor(activeCursorMove);
                    break;
            }
        }

        private void OnCursorButtonEvent(CursorButtonEvent cursorButtonEvent)
        {
            ShowCursor(cursorButtonEvent.EventSubtype == CursorButtonEventType.MouseOut ? normalCursor : activeCursor);
        }

        private void OnLevelMouseEvent(LevelMouseEvent levelMouseEvent)
        {
            LevelObject levelObject = levelMouseEvent.Target as LevelObject;

            if (levelObject == null)
            {
                return;
            }

            if (levelMouseEvent.EventSubtype == LevelMouseEventType.MouseDown)
            {
                ShowCursor(normalCursor);
                return;
            }

            // Objects whose current state is missing or has no tasks keep whatever cursor is
            // showing. Any subtype other than MouseDown on an object with tasks shows the active
            // texture.
            if (levelObject.CurrentState?.Tasks == null || levelObject.CurrentState.Tasks.Count == 0)
            {
                return;
            }

            ShowCursor(activeCursor);
        }

        private void ShowCursor(Texture2D cursorTexture, bool isHotspot = false)
        {
            if (!SceneSingleton<ProfileManager>.Instance.GetActiveProfile<Profile.PiratesPlayerProfile>().SystemCursor)
            {
                return;
            }
            
            // The hotspot is either the top-left corner or (width, height); for a 32×32 texture
            // that is (32, 32), the opposite corner.
            Cursor.SetCursor(cursorTexture, !isHotspot ? Vector2.zero : new Vector2(cursorTexture.width, cursorTexture.height), CursorMode.ForceSoftware);
        }
    }
}
