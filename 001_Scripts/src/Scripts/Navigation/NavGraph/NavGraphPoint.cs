/*
 * Circle, given by a centre offset and radius, registered with the NavGraph while enabled; when
 * marked as an obstacle it blocks the edges it crosses. Awake creates the crossing dictionary
 * before Unity's first OnEnable needs it.
 */
using System.Collections.Generic;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.NavGraph
{
    public class NavGraphPoint : MonoBehaviour
    {
        [SerializeField]
        private Vector2 _center;
        
        [SerializeField]
        private float _radius;

        [SerializeField]
        private bool _obstacle;
        
        /// <summary>
        /// Edge index mapped to crossing fractions, filled by NavGraph.AddPoint and cleared by
        /// RemovePoint.
        /// </summary>
        private Dictionary<int, float[]> _affectedEdges;

        public float Radius => _radius;

        public bool Obstacle => _obstacle;

        public Dictionary<int, float[]> AffectedEdges => _affectedEdges;

        public Vector2 Center => _center;

        #region MonoBehaviour implementation

        private void Awake()
        {
            _affectedEdges = new Dictionary<int, float[]>();
        }

        private void OnEnable()
        {
            SceneSingleton<NavGraph>.Instance?.AddPoint(this);
        }

        private void OnDisable()
        {
            SceneSingleton<NavGraph>.Instance?.RemovePoint(this);
        }

        /// <summary>
        /// After the transform moves, unregistering and registering again recomputes the crossings;
        /// clearing hasChanged limits that to once per change.
        /// </summary>
        private void Update()
        {
            if (!transform.hasChanged)
            {
                return;
            }

            transform.hasChanged = false;
            OnDisable();
            OnEnable();
        }

        #endregion

        #region Gizmos
        private void OnDrawGizmos()
        {
            // Obstacle points and plain points draw in different settings colours.
            Gizmos.color = _obstacle
                ? NavGraphSettings.Instance.ObstacleGizmoPointColor
                : NavGraphSettings.Instance.PointGizmoColor;
            
            Gizmos.DrawWireSphere(((Vector2)transform.position + _center), _radius);
        }

        #endregion
    }
}
