/*
 * Keeps 2D renderers of registered parts ordered by height. Parts register and unregister
 * themselves, and in play mode a coroutine re-sorts every 0.1 seconds. Each pass orders parts by
 * their CompareTo, highest world y first, and gives consecutive sortingOrder values to the
 * renderers of each active part, so lower parts draw in front.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.Sorting
{
    public class Sorter : SceneSingleton<Sorter>
    {
        private Coroutine _updateCoroutine;

        /// <summary>
        /// Registered parts without duplicates; their order here decides ties in RefreshSorting.
        /// </summary>
        private List<SortablePart> _sortableParts;

        protected override void Init()
        {
            _sortableParts = new List<SortablePart>();

            // Outside play mode the list exists, so registration still works, but no sorting
            // coroutine runs.
            if (!Application.isPlaying)
            {
                return;
            }

            _updateCoroutine = StartCoroutine(SortLevelObjects());
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (_updateCoroutine != null)
            {
                StopCoroutine(_updateCoroutine);
            }
        }

        public void AddSortablePart(SortablePart sortablePart)
        {
            if (!_sortableParts.Contains(sortablePart))
            {
                _sortableParts.Add(sortablePart);
            }
        }

        public void RemoveSortablePart(SortablePart sortablePart)
        {
            if (_sortableParts.Contains(sortablePart))
            {
                _sortableParts.Remove(sortablePart);
            }
        }

        private IEnumerator<WaitForSeconds> SortLevelObjects()
        {
            var wait = new WaitForSeconds(0.1f);

            while (true)
            {
                RefreshSorting();
                yield return wait;
            }
        }

        private void RefreshSorting()
        {
            // Works on a copy because parts are removed as they are placed. Each round is a
            // selection step that takes the part no other part compares below, keeping the
            // earliest on ties, so one pass is quadratic in the number of parts.
            var sortedParts = new List<SortablePart>(_sortableParts);
            int sortIndex = 0;

            while (sortedParts.Count > 0)
            {
                SortablePart firstPart = sortedParts[0];
                foreach (SortablePart sortablePart in sortedParts)
                {
                    if (sortablePart.CompareTo(firstPart) < 0)
                    {
                        firstPart = sortablePart;
                    }
                }

                // Disabled parts still leave the copy but use up no indices. Example: parts at y 2
                // and y 0 with two renderers each get orders 0,1 and 2,3.
                if (firstPart.isActiveAndEnabled)
                {
                    foreach (Renderer renderer in firstPart.AffectedRenderers)
                    {
                        renderer.sortingOrder = sortIndex;
                        sortIndex++;
                    }
                }

                sortedParts.Remove(firstPart);
            }
        }
    }
}
