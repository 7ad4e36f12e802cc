/*
 * A part that registers with Sorter while enabled and supplies the renderers to order, plus a
 * comparison by world y.
 */
using System;
using System.Collections.Generic;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.Sorting
{
    public class SortablePart : MonoBehaviour, IComparable<SortablePart>
    {
        [SerializeField]
        private List<Vector3> _corners;

        public List<Vector3> Corners
        {
            get => _corners;
            set
            {
                // Assignments during play mode are ignored.
                if (!Application.isPlaying)
                    _corners = value;
            }
        }

        /// <summary>
        /// Corner indices are 0 left, 1 up, 2 down and 3 right, so at least four entries are
        /// needed.
        /// </summary>
        private Vector3 LeftCorner => transform.TransformPoint(_corners[0]);

        private Vector3 DownCorner => transform.TransformPoint(_corners[2]);

        private Vector3 RightCorner => transform.TransformPoint(_corners[3]);

        private Vector3 UpCorner => transform.TransformPoint(_corners[1]);

        public List<Renderer> AffectedRenderers { get; private set; }

        public int CompareTo(SortablePart other)
        {
            // Exact float equality of y counts as a tie. Otherwise a lower part sorts after a
            // higher one: this y 1 against other y 3 gives 1. Setting reverse to -1 would flip the
            // order.
            if (this == other || transform.position.y == other.transform.position.y)
            {
                return 0;
            }

            const int reverse = 1;

            if (transform.position.y < other.transform.position.y)
            {
                return reverse;
            }

            return -1 * reverse;
        }

        private void Awake()
        {
            AffectedRenderers = new List<Renderer>();
            foreach (Renderer renderer in this.GetComponentsInChildren<Renderer>(true))
            {
                // A renderer belongs here only on the LevelObjects layer with this as its nearest
                // SortablePart, so a nested part's renderers are sorted by that part alone.
                if (renderer.sortingLayerName == "LevelObjects" && renderer.gameObject.GetComponentInParent<SortablePart>() == this)
                {
                    AffectedRenderers.Add(renderer);
                }
            }
        }

        private void OnEnable()
        {
            Sorter.Instance.AddSortablePart(this);
        }

        private void OnDisable()
        {
            if (Sorter.Instance != null)
            {
                Sorter.Instance.RemoveSortablePart(this);
            }
        }
    }
}
