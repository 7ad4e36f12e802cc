/*
 * Orders one object's child renderers by the world height of a chosen point, in edit mode as well
 * as play mode. Awake sets their sorting layer, and Update recomputes their sortingOrder every
 * frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;

namespace Belmera.Game.Sorting
{
    [ExecuteInEditMode]
    public class SimpleYSorter : MonoBehaviour
    {
        [SerializeField]
        [SortingLayerSelection]
        private string _sortingLayer;

        [SerializeField]
        [Utils.DraggablePoint(true, 0.1f)]
        private Vector3 _sortingPoint;

        [SerializeField]
        private bool _invertOrder;

        [SerializeField]
        private List<Renderer> _ignoreRenderers;

        private List<Renderer> _renderers;

        private void Awake()
        {
            var sortingGroup = GetComponent<SortingGroup>();
            if (sortingGroup != null && Application.isPlaying)
            {
                // The SortingGroup is removed only in play mode; in the editor it stays.
                Destroy(sortingGroup);
            }
            // Renderers are gathered once, inactive ones included, so renderers added later are
            // not sorted.
            _renderers = GetComponentsInChildren<Renderer>(true).ToList();
            SetSortingLayer();
        }

        private void SetSortingLayer()
        {
            foreach (Renderer levelObjectRenderer in _renderers)
            {
                if (!_ignoreRenderers.Contains(levelObjectRenderer))
                {
                    levelObjectRenderer.sortingLayerName = _sortingLayer;
                }
            }
        }

        private void Update()
        {
            for (var index = 0; index < _renderers.Count; index++)
            {
                Renderer levelObjectRenderer = _renderers[index];

                if (!_ignoreRenderers.Contains(levelObjectRenderer))
                {
                    // Order is the point's world y times -100, rounded, plus the renderer index
                    // (minus it when inverted); the point follows rotation and position but not
                    // scale. Example: y 1.234 gives -123, and index 2 makes it -121.
                    levelObjectRenderer.sortingOrder = Mathf.RoundToInt((transform.rotation * _sortingPoint + transform.position).y * -100) +
                        index * (_invertOrder ? -1 : 1);
                }
            }
        }
    }
}
