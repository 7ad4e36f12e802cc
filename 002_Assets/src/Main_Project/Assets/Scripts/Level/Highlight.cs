/*
 * Fades a shader highlight on an object's sprites while the pointer is over it. Awake switches
 * every child sprite renderer to the highlight material and subscribes to level mouse events.
 * Mouse over and mouse out only set a ramp direction. Update then moves the value in that
 * direction each frame and writes it to each renderer's material. Subclasses can change which
 * renderers are used and how starting and stopping set the direction.
 */
using Belmera.Common.Events;
using Belmera.Common.Timers;
using Belmera.Game.Level;
using Belmera.Game.LevelObject.StateMachine;
using Belmera.Game.Settings;
using Belmera.Game.UI.Windows.Settings.Elements;
using Belmera.Utils.Singleton;
using Belmera.Utils.Tween;
using UnityEngine;

namespace Level
{
    public class Highlight : MonoBehaviour
    {
        [SerializeField] private Material _highlightMaterial;

        private const float HighlightSpeed = 1;

        /// <summary>
        /// Shared by all instances and resolved once; 0 marks it as not yet looked up.
        /// </summary>
        private static int _propertyId = 0;

        private SpriteRenderer[] _renderers;
        private float _currentHighlight;
        /// <summary>
        /// Ramp direction: 1 rises, -1 falls, 0 leaves Update idle.
        /// </summary>
        private int _destinationHighlight;
        private Belmera.Game.LevelObject.LevelObject _levelObject;
        
        protected SpriteRenderer[] Renderers => _renderers;
        protected Material HighlightMaterial => _highlightMaterial;

        protected virtual void Awake()
        {
            _levelObject = GetComponent<Belmera.Game.LevelObject.LevelObject>();
            _renderers = GetRenderers();
            _destinationHighlight = 0;
            _currentHighlight = 0f;
            // Without sprites no material is swapped and no listener is added, and Update stays
            // idle.
            if (_renderers.Length == 0)
                return;

            if (Highlight._propertyId == 0)
                Highlight._propertyId = Shader.PropertyToID("_hl_value");

            foreach (var spriteRenderer in _renderers)
            {
                spriteRenderer.material = _highlightMaterial;
            }
            
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelMouseEvent>(OnLevelMouseEvent);
        }

        protected virtual SpriteRenderer[] GetRenderers()
        {
            return GetComponentsInChildren<SpriteRenderer>();
        }
        
        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelMouseEvent>(OnLevelMouseEvent);
        }

        void OnLevelMouseEvent(LevelMouseEvent levelMouseEvent)
        {
            if (!SceneSingleton<Belmera.Game.Level.Level>.Instance.Started)
                return;
            
            var lvlObject = levelMouseEvent.Target as Belmera.Game.LevelObject.LevelObject;
            if (lvlObject == null || lvlObject != _levelObject)
                return;

            if (levelMouseEvent.EventSubtype == LevelMouseEventType.MouseOver)
            {
                StartHighlight();
            }
            else if (levelMouseEvent.EventSubtype == LevelMouseEventType.MouseOut && _currentHighlight > float.Epsilon)
            {
                StopHighlight();
            }
        }

        protected virtual void StartHighlight()
        {
            _destinationHighlight = 1;
        }

        protected virtual void StopHighlight()
        {
            _destinationHighlight = -1;
        }

        protected virtual bool NeedsHighlight(Belmera.Game.LevelObject.LevelObject targetLevelObject)
        {
            if (targetLevelObject.gameObject != gameObject)
                return false;
            // A null state or a null task list makes the comparison false.
            return targetLevelObject.CurrentState?.Tasks?.Count > 0;
        }

        void Update()
        {
            if (_renderers == null || _renderers.Length == 0)
                return;

            if (_destinationHighlight == 0)
                return;
            
            // Example: rising at 60 fps adds about 0.0167 per frame and reaches the 0.2 cap in
            // about 0.2 seconds. Falling takes the same time to reach 0, and after that 0 keeps
            // being written.
            _currentHighlight += _destinationHighlight * HighlightSpeed * Time.deltaTime;
            if (_currentHighlight < 0f)
                _currentHighlight = 0f;
            
            if (_currentHighlight > 0.2f)
                _currentHighlight = 0.2f;

            foreach (var spriteRenderer in _renderers)
            {
                if(spriteRenderer != null)
                    spriteRenderer.material.SetFloat(_propertyId, _currentHighlight);
            }
        }
    }
}
