/*
 * Moves an object along the navigation graph and doubles as a one-entry dictionary {edge index:
 * [fraction]} so it can be passed to NavGraph.GetPath as the start set. Assigning Destination
 * computes a waypoint stack from the agent's snapped position; Update then walks the waypoints at
 * Speed times SpeedBonus per second, carrying distance left over at one waypoint on to the next.
 * With no path the agent is re-snapped to the nearest edge every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.NavGraph
{
    public class NavGraphAgent : MonoBehaviour, IReadOnlyDictionary<int, float[]>
    {
        [SerializeField]
        private Vector2 _center;
        
        public float SpeedBonus;

        private float _speed;
        
        public float Speed
        {
            get => _speed;
            set => _speed = value;
        }
        
        private int _edgeIndex;
        
        private float[] _positionArray;

        private IReadOnlyDictionary<int, float[]> _destination;

        private Stack<Vector2> _currentPath;
        private Vector2? _nextPoint;
        public Vector2? NextPoint => _nextPoint;

        public Vector2 Center => _center;

        public IReadOnlyDictionary<int, float[]> Destination
        {
            // Assigning the reference already held does nothing, and _destination stays set after
            // arrival, so reassigning the same dictionary starts no new path; null stops movement.
            // If GetPath finds no route, which it reports as float.MaxValue after clearing the
            // stack, the previous destination and next point are kept.
            set
            {
                if (_destination == value)
                {
                    return;
                }

                if (value == null)
                {
                    _nextPoint = null;
                    _destination = null;

                    return;
                }
                
                if (_currentPath == null)
                {
                    _currentPath = new Stack<Vector2>();
                }

                UpdateRoadPosition();

                if (Math.Abs(SceneSingleton<NavGraph>.Instance.GetPath(this, value,
                        _currentPath) - float.MaxValue) < float.Epsilon)
                {
                    // No path found
                    return;
                }

                _nextPoint = _currentPath.Pop();
                _destination = value;
            }
        }

        #region MonoBehaviour implementation

        private void Awake()
        {
            // A single slot holding the agent's fraction along its edge, returned as the
            // dictionary value.
            _positionArray = new float[1];

            UpdateRoadPosition();
        }

        /// <summary>
        /// Snaps the offset centre onto the nearest edge, storing the edge index and fraction, and
        /// moves the transform to match.
        /// </summary>
        private void UpdateRoadPosition()
        {
            var realCenter = (Vector2) transform.position;
            realCenter += _center;
            
            SceneSingleton<NavGraph>.Instance.AddAgent(ref realCenter, out _edgeIndex, out var edgePosition);

            _positionArray[0] = edgePosition;

            transform.position = realCenter - _center;
        }

        private void Update()
        {
            if (_currentPath == null || _nextPoint == null)
            {
                UpdateRoadPosition();

                return;
            }

            var delta = Speed * Time.deltaTime * SpeedBonus;
            
            // MoveTowards returns the movement left after reaching the waypoint, or a negative
            // value if it falls short, which ends the loop for this frame. Example: 5 units this
            // frame and a waypoint 3 away leave 2 to spend toward the next one.
            do
            {
                delta = MoveTowards((Vector2) _nextPoint, delta);

                if (delta < float.Epsilon)
                {
                    continue;
                }

                if (_currentPath.Count > 0)
                {
                    _nextPoint = _currentPath.Pop();
                }
                else
                {
                    _nextPoint = null;
                }
            } while (delta > float.Epsilon && _nextPoint != null);
        }

        private float MoveTowards(Vector2 target, float delta)
        {
            var realCenter = (Vector2) transform.position;
            realCenter += _center;
            
            var dist = Vector2.Distance(realCenter, target);

            transform.position = Vector2.MoveTowards(realCenter, target, delta) - _center;
            
            return delta - dist;
        }

        #endregion
        
        #region IReadOnlyDictionary implementation
        public IEnumerator<KeyValuePair<int, float[]>> GetEnumerator()
        {
            yield return new KeyValuePair<int, float[]>(_edgeIndex, Positions);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Count => 1;

        public bool ContainsKey(int key)
        {
            return _edgeIndex == key;
        }

        public bool TryGetValue(int key, out float[] value)
        {
            if (!ContainsKey(key))
            {
                value = null;
                return false;
            }

            value = Positions;
            return true;
        }

        public float[] this[int key] => Positions;

        public IEnumerable<int> Keys
        {
            get
            {
                yield return _edgeIndex;
            }
        }

        public IEnumerable<float[]> Values
        {
            get
            {
                yield return Positions;
            }
        }

        private float[] Positions => _positionArray;
        #endregion
    }
}
