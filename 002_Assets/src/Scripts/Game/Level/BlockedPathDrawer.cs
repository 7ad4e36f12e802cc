/*
 * Draws an animated path of icons from a nav graph point to the nearest free waypoint, then erases
 * it. Show cancels any running animation, destroys the current icons and starts ShowPoints.
 * ShowPoints asks NavGraph for the path and walks it, placing an icon every 0.5 units with a short
 * wait between icons. It then starts HidePoints, which removes them one by one. Icons after a
 * blocked marker in the path use the blocked sprite, and the first of them uses the cross.
 */
using System.Collections;
using System.Collections.Generic;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.NavGraph;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Level
{
    public class BlockedPathDrawer : SceneSingleton<BlockedPathDrawer>
    {
        [SerializeField] private GameObject _blockedIcon;
        [SerializeField] private GameObject _crossIcon;
        [SerializeField] private GameObject _freeIcon;

        /// <summary>
        /// _points lists the icons in placement order; ShowPoints and HidePoints both use it, and
        /// whichever is running is held in _pointsCoroutine so Show can stop it.
        /// </summary>
        private List<GameObject> _points;
        private Coroutine _pointsCoroutine;
        private Stack<Vector2> _pathStack;
        private Transform _parentPath;

        protected override void Init()
        {
            _points = new List<GameObject>();
            _pathStack = new Stack<Vector2>();
            _parentPath = GameObject.FindWithTag("ParentPath").transform;
        }

        public void Show(WorkComponent workComponent, NavGraphPoint basePoint)
        {
            if (_pointsCoroutine != null)
                StopCoroutine(_pointsCoroutine);

            ClearPoints();

            _pointsCoroutine = StartCoroutine(ShowPoints(workComponent, basePoint));
        }

        private IEnumerator ShowPoints(WorkComponent workComponent, NavGraphPoint basePoint)
        {
            WaitForSeconds wait = new WaitForSeconds(0.0066f);

            var result =
                workComponent.GetNearestFreeWaypointWithDistance(basePoint.AffectedEdges, true);
            // GetPath fills _pathStack, which is then popped one waypoint at a time; its return
            // value is discarded.
            _ = Belmera.Game.NavGraph.NavGraph.Instance.GetPath(basePoint.AffectedEdges, result.Item1, _pathStack,
                true);


            Vector2? nextPoint = _pathStack.Pop();
            var oldPointPosition = (Vector2) basePoint.transform.position;
            var nowPathIsBlocked = false;
            var cross = false;
            while (nextPoint != null)
            {
                var delta = 0.5f;
                // Walks the path 0.5 units from the last icon, crossing as many waypoints as
                // needed; the loop ends when an icon spot is reached or the path runs out.
                do
                {
                    delta = PlacePoint(nextPoint.Value, delta, ref oldPointPosition);
                    if (delta >= float.Epsilon)
                    {
                        if (_pathStack.Count > 0)
                        {
                            nextPoint = _pathStack.Pop();
                            // A waypoint whose x is float.MaxValue is a marker, not a position:
                            // from here on icons are blocked, and the next one placed is a cross.
                            if (Mathf.Abs(nextPoint.Value.x - float.MaxValue) < float.Epsilon)
                            {
                                nowPathIsBlocked = true;
                                cross = true;
                                nextPoint = _pathStack.Pop();
                            }
                        }
                        else
                        {
                            nextPoint = null;
                        }
                    }
                } while (delta > float.Epsilon && nextPoint != null);

                // When the path ends before a full 0.5 step, no icon is placed for the remainder.
                if (delta <= float.Epsilon)
                {
                    var point = nowPathIsBlocked
                        ? cross ? Instantiate(_crossIcon) : Instantiate(_blockedIcon)
                        : Instantiate(_freeIcon);
                    cross = false;
                    point.transform.SetParent(_parentPath, false);
                    point.transform.position = oldPointPosition;

                    _points.Add(point);
                }

                yield return wait;
            }

            yield return new WaitForSeconds(0.2f);

            _pointsCoroutine = StartCoroutine(HidePoints());
            yield return null;
        }

        /// <summary>
        /// Moves oldPosition up to delta toward target and returns the unused step. From 0.2 short
        /// of a waypoint with delta 0.5, it lands on the waypoint and returns 0.3. With the next
        /// waypoint 1.0 away, that gives 0.3 - 1.0 = -0.7, a spot for an icon.
        /// </summary>
        private float PlacePoint(Vector2 target, float delta, ref Vector2 oldPosition)
        {
            var dist = Vector2.Distance(oldPosition, target);

            oldPosition = Vector2.MoveTowards(oldPosition, target, delta);

            return delta - dist;
        }

        private IEnumerator HidePoints()
        {
            WaitForSeconds wait = new WaitForSeconds(0.0133f);
            while (_points.Count > 0)
            {
                Destroy(_points[0].gameObject);
                _points.RemoveAt(0);
                yield return wait;
            }

            yield return null;
        }

        private void ClearPoints()
        {
            while (_points.Count > 0)
            {
                Destroy(_points[0].gameObject);
                _points.RemoveAt(0);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
