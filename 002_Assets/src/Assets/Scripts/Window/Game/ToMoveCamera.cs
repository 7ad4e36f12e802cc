/*
 * Pans a scene camera by screen-edge hovering and by mouse drag, keeping it inside the
 * background's collider size, and flies it along a curve to chosen points. Init reads the bounds
 * and, on non-map levels, flies to the object tagged ColonialCamp. MoveCameraObject and a
 * completed trigger handler start the same flight toward other targets. While a flight runs,
 * _isCentrBase is false, which stops Update from panning, and a drag stops every coroutine on the
 * component. Update also keeps the AudioManager at the camera's position every frame.
 */
using System;
using System.Collections;
using GameCursor;
using Level.Tutorial;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using Belmera.Game.Level;
using Belmera.Utils.Singleton;
using TopPanel;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace MoveCamera
{
    public class ToMoveCamera : SceneSingleton<ToMoveCamera>
    {
        /// <summary>
        /// Width of the edge band as a fraction of the viewport; 0.05 makes the outer 5% on each
        /// side scroll the camera.
        /// </summary>
        [SerializeField] private float percentScreen;
        [SerializeField] private float speedMove = 1f;

        [SerializeField] private AnimationCurve moveToBaseCurve;
        [SerializeField] private float timeToBase = 0.25f;

        [SerializeField] private bool isMapLevel;

        [SerializeField] private bool isNotMoveToCamera;
        [SerializeField] private int indexTutor;
        [SerializeField] private BaseTrigger trigger;

        private Camera _camera;
        private Vector3 _limitation;
        private Vector3 _startPoint;

        private Vector3 _delta;

        /// <summary>
        /// True when no flight is moving the camera; Update pans only while it is true.
        /// </summary>
        private bool _isCentrBase;

        private ITriggerHandler _triggerHandler;

        private Coroutine _coroutineMove;

        private bool _isClickToObject;
        private bool _isClickToMove;

        private void OnEnable()
        {
            CursorManager.Instance.MoveCursor(CursorMove.Normal);
            ScreenSizeManager.Instance.SetSizeCamera();

            if (trigger == null)
                return;

            // Only with a trigger assigned does the camera start its handler and listen for its
            // completion.
            _triggerHandler = trigger.GetHandler();
            _triggerHandler.Start();
            EventManager.Instance.AddEventListener<TriggerHandlerEvent>(OnHandlerEvent);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (trigger == null)
                return;
            
            EventManager.Instance?.RemoveEventListener<TriggerHandlerEvent>(OnHandlerEvent);
        }

        public void MoveCameraObject(Transform pointObject, Action onMethod = null)
        {
            EventManager.Instance.DispatchEvent(new TutorialEvent(TutorialEventType.FlyMoveCamera, indexTutor));

            // A new flight cancels the running one, so only the latest target is followed.
            if (_coroutineMove != null)
                StopCoroutine(_coroutineMove);

            _coroutineMove = StartCoroutine(MoveToBase(pointObject.position, onMethod));
        }

        private void OnHandlerEvent(TriggerHandlerEvent triggerHandlerEvents)
        {
            if (triggerHandlerEvents.Target != _triggerHandler)
                return;

            if (triggerHandlerEvents.EventSubtype != TriggerHandlerEventType.TriggerHandlerComplete)
                return;

            // When the handler this camera started completes, the camera flies to the object with
            // that tag.
            MoveCameraObject(GameObject.FindWithTag("Epics_lvl_23").transform);
        }

        protected override void Init()
        {
            if (isNotMoveToCamera)
                return;

            _camera = GetComponent<Camera>();

            Background backgroundLevel = FindObjectOfType<Background>();

            // The collider on the object tagged BackGround wins and the Background component's
            // collider is the fallback; with neither, _limitation stays zero.
            GameObject background = GameObject.FindWithTag("BackGround");
            if (background != null)
            {
                _limitation = background.GetComponent<BoxCollider2D>().size;
            }
            else
            {
                if (backgroundLevel != null)
                {
                    _limitation = backgroundLevel.BoxCollider2D.size;
                }
            }


            _isCentrBase = true;

            if (isMapLevel)
                return;

            _coroutineMove = StartCoroutine(MoveToBase(GameObject.FindWithTag("ColonialCamp").transform.position,
                () =>
                {
                    // This callback runs partway through the flight. It joins every digit of the
                    // scene name, so a scene named Level12 gives 12, and for 6 or more it clicks
                    // the container's close button; a name without digits does nothing.
                    string indexScene = "";
                    string sceneName = SceneManager.GetActiveScene().name;

                    for (int x = 0; x < sceneName.Length; x++)
                    {
                        if (char.IsDigit(sceneName[x]))
                            indexScene += sceneName[x];
                    }

                    if (indexScene == "")
                        return;

                    if (Convert.ToInt32(indexScene) < 6)
                        return;

                    ContainerButton containerButton =
                        FindObjectOfType<ContainerButton>();
                    if (containerButton != null)
                        containerButton.ButtCloseContainer?.onClick.Invoke();
                }));
        }

        private IEnumerator MoveToBase(Vector3 pointEndMove, Action closeContainerButton = null)
        {
            if (isNotMoveToCamera)
                yield break;

            // Without a Level instance the flight starts at once; otherwise it waits until the
            // level has started.
            if (Belmera.Game.Level.Level.Instance != null)
                yield return new WaitUntil(() => Belmera.Game.Level.Level.Instance.Started);

            _isCentrBase = false;

            // The camera keeps its own z, and the target is passed through
            // CalculateCamera.GetCalculateZone with the bounds before moving.
            Vector3 tempPointEnd =
                new Vector3(pointEndMove.x, pointEndMove.y, transform.position.z);

            tempPointEnd = CalculateCamera.GetCalculateZone(tempPointEnd, _camera, _limitation);

            Vector3 startPoint = transform.position;
            float time = 0;

            bool isClosed = false;
            while (time < timeToBase)
            {
                time += Time.deltaTime;

                // LerpUnclamped lets a curve value above 1 or below 0 carry the camera past the
                // ends.
                transform.position = Vector3.LerpUnclamped(startPoint, tempPointEnd,
                    moveToBaseCurve.Evaluate(time / timeToBase));

                // The callback fires once, at 40% of the duration; with timeToBase 0.25 that is
                // after 0.1 seconds.
                if (time / timeToBase >= 0.4f && !isClosed)
                {
                    isClosed = true;

                    if (closeContainerButton != null)
                        closeContainerButton?.Invoke();
                }

                yield return null;
            }

            _isCentrBase = true;
        }

        private void Update()
        {
            AudioManager.Instance.transform.position = transform.position;

            if (isNotMoveToCamera)
                return;

            // Non-map levels pan only after the level starts and not while paused; map levels skip
            // both checks.
            if (!isMapLevel)
            {
                if (!Belmera.Game.Level.Level.Instance.Started || !_isCentrBase)
                    return;

                if (Belmera.Game.Level.Level.Instance.Paused)
                {
                    CursorManager.Instance.MoveCursor(CursorMove.Normal);
                    return;
                }
            }

            if (!_isCentrBase)
                return;

            bool isPerimeterScreen = false;

            // Edge scrolling is off during a drag. Horizontal edges are tested first, so in a
            // corner the camera moves sideways only.
            if (!_isClickToMove)
            {
                Vector3 position = Camera.main.ScreenToViewportPoint(Input.mousePosition);

                if (1f - percentScreen <= position.x)
                {
                    _delta = Vector3.right;
                    CursorManager.Instance.MoveCursor(CursorMove.Right);
                    isPerimeterScreen = true;
                }
                else if (0f + percentScreen >= position.x)
                {
                    _delta = Vector3.left;
                    CursorManager.Instance.MoveCursor(CursorMove.Left);
                    isPerimeterScreen = true;
                }
                else if (1f - percentScreen <= position.y)
                {
                    _delta = Vector3.up;
                    CursorManager.Instance.MoveCursor(CursorMove.Up);
                    isPerimeterScreen = true;
                }
                else if (0f + percentScreen >= position.y)
                {
                    _delta = Vector3.down;
                    CursorManager.Instance.MoveCursor(CursorMove.Down);
                    isPerimeterScreen = true;
                }
                else
                {
                    StartCoroutine(DelayCursorNormal());
                }
            }

            // For edge scrolling _delta is a unit direction, so the camera moves speedMove units
            // per second.
            _delta *= speedMove;

            transform.Translate(_delta * Time.deltaTime);
            Vector2 calculateCollider =
                CalculateCamera.CheckZoneCollider(transform.position, _delta, _camera, _limitation);

            // The camera is translated back by CheckZoneCollider's result, scaled by frame time
            // like the move itself.
            if (calculateCollider.x != 0 || calculateCollider.y != 0)
            {
                transform.Translate(-calculateCollider * Time.deltaTime);
            }

            // Clearing _delta stops edge movement from carrying into frames where the cursor has
            // left the edge.
            _delta = Vector3.zero;

            if (isPerimeterScreen)
                return;


            if (Input.GetMouseButtonDown(0))
            {
                _startPoint = Input.mousePosition;

                // A press over any collider whose handler priority is above zero counts as a click
                // on an object and never starts a drag.
                if (GetMouseHandler() > 0)
                {
                    _isClickToObject = true;
                    return;
                }
            }
            else if (Input.GetMouseButton(0))
            {
                if (_isClickToObject || IsPointerOverUIObject())
                {
                    return;
                }

                // The camera moves opposite to the mouse, scaled down by 100: dragging 200 pixels
                // to the right shifts it 2 units left, so the scene follows the cursor.
                _delta = -(Input.mousePosition - _startPoint);
                _delta /= 100;

                if (Mathf.Abs(_delta.x) > 0f || Mathf.Abs(_delta.y) > 0f)
                {
                    // Stopping every coroutine cancels a running flight and any delayed cursor
                    // reset.
                    StopAllCoroutines();
                    CursorManager.Instance.MoveCursor(CursorMove.Move);

                    transform.position += _delta;
                    calculateCollider =
                        CalculateCamera.CheckZoneCollider(transform.position, _delta, _camera, _limitation);

                    if (calculateCollider.x != 0 || calculateCollider.y != 0)
                    {
                        // Unlike edge scrolling, this correction is not scaled by frame time,
                        // matching the unscaled drag step.
                        transform.Translate(-calculateCollider);
                    }

                    _isClickToMove = true;
                }

                // Resetting the start point each frame makes _delta the movement since the last
                // frame, not since the press.
                _startPoint = Input.mousePosition;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                StartCoroutine(DelayCursorNormal());
                _isClickToObject = false;
                _isClickToMove = false;
            }
        }

        private IEnumerator DelayCursorNormal()
        {
            yield return new WaitForSeconds(.15f);
            CursorManager.Instance.MoveCursor(CursorMove.Normal);
        }

        private int GetMouseHandler()
        {
            var worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // A zero direction and distance turn the ray into a point test at the cursor's world
            // position.
            var rayHits = Physics2D.RaycastAll(new Vector2(worldPoint.x, worldPoint.y), Vector2.zero, 0);
            int max = -1;
            int priority = -1;
            foreach (var raycasthit in rayHits)
            {
                // Each collider hit must carry a component implementing IOnLevelMouseHandler, as
                // the GetComponent result is used directly; with no hits the result is -1.
                priority = raycasthit.collider.gameObject.GetComponent<IOnLevelMouseHandler>()
                    .GetMouseHandlerPriority();
                if (priority > max)
                {
                    max = priority;
                }
            }

            return max;
        }

        private bool IsPointerOverUIObject()
        {
            PointerEventData eventDataCurrentPosition =
                new PointerEventData(EventSystem.current);
            eventDataCurrentPosition.position =
                new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            var results = new System.Collections.Generic.List<RaycastResult>();

            EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

            return results.Count > 0;
        }
    }
}
