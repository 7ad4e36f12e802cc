/*
 * Editor and gizmo settings for the navigation graph: a vertex size, colours and a float array of
 * possible directions. FormerlySerializedAs keeps values saved under the older field names.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Belmera.Game.NavGraph
{
    public class NavGraphSettings : ScriptableObject
    {
        [SerializeField]
        private float _vertexEditorSize;

        [FormerlySerializedAs("_normalColor")] [SerializeField]
        private Color _normalEditorColor;

        [SerializeField]
        private Color _normalGizmoColor;

        [SerializeField]
        private Color _selectedColor;

        [FormerlySerializedAs("_pointColor")] [SerializeField]
        private Color _pointEditorColor;
        
        [SerializeField]
        private Color _pointGizmoColor;

        [FormerlySerializedAs("_obstaclePointColor")] [SerializeField]
        private Color _obstacleEditorPointColor;
        
        [SerializeField]
        private Color _obstacleGizmoPointColor;
        
        [SerializeField]
        private Color _agentColor;

        [SerializeField]
        private float[] _possibleDirections;


        public float VertexEditorSize => _vertexEditorSize;

        public Color NormalEditorColor => _normalEditorColor;

        public Color SelectedColor => _selectedColor;

        public Color PointEditorColor => _pointEditorColor;

        public Color ObstacleEditorPointColor => _obstacleEditorPointColor;

        public Color AgentColor => _agentColor;

        public Color NormalGizmoColor => _normalGizmoColor;

        public Color PointGizmoColor => _pointGizmoColor;

        public Color ObstacleGizmoPointColor => _obstacleGizmoPointColor;

        public float[] PossibleDirections => _possibleDirections;

        

        private static NavGraphSettings _instance;
        
        /// <summary>
        /// Loads the asset named NavGraphSettings from a Resources folder on first access and
        /// caches it. If no such asset exists, Resources.Load returns null, so Instance is null and
        /// the load is retried on each access; gizmo drawing in NavGraph and NavGraphPoint depends
        /// on it.
        /// </summary>
        public static NavGraphSettings Instance
        {
            get
            {
                if (_instance != null)
                {
                    return _instance;
                }

                _instance = UnityEngine.Resources.Load<NavGraphSettings>("NavGraphSettings");

                return _instance;
            }
        }
    }
}
