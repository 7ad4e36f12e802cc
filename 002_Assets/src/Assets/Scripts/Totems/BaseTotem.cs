/*
 * Drives a totem's area effect. After the level starts, a coroutine scans a circle of radiusImpact
 * every quarter second and calls onImpact for every Impact found on each scan. It tracks the
 * Impacts inside so that onInaction fires once for each one that leaves. Subclasses override
 * OnImpact and OnInaction, and call StartImpact and StopImpact to turn the scan and its particle
 * effect on and off. Stopping releases every tracked Impact at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Belmera.Game.Level;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Totems
{
    public class BaseTotem : MonoBehaviour
    {
        protected Action<Impact> onImpact;
        protected Action<Impact> onInaction;
        [SerializeField]
        private float radiusImpact;
        [SerializeField]
        private ParticleSystem galaxy;

        private List<Impact> _listImpact; 

        private bool isStopCheckImpact;

        protected virtual void Start()
        {
            _listImpact = new List<Impact>();
            StartCoroutine(CheckZone());
            onImpact += OnImpact;
            onInaction += OnInaction;

            // The particle shape radius is set to the scan radius so the effect shows the area
            // covered.
            var shape = galaxy.shape;
            shape.radius = radiusImpact;
        }

        protected virtual void OnImpact(Impact impact)
        {
        }

        protected virtual void OnInaction(Impact impact)
        {
        }

        private IEnumerator CheckZone()
        {
            yield return new WaitUntil(() => SceneSingleton<Belmera.Game.Level.Level>.Instance.Started);

            while (true)
            {
                yield return new WaitForSeconds(0.25f);
                // Scanning pauses while StopImpact's flag is set; the flag starts false, so
                // scanning runs until the first stop.
                yield return new WaitUntil(() => !isStopCheckImpact);

                var allZone = Physics2D.OverlapCircleAll(transform.position, radiusImpact);

                List<Impact> impactsInZone = new List<Impact>();

                foreach (var zone in allZone)
                {
                    Impact impact = zone.GetComponent<Impact>();

                    if (impact == null)
                    {
                        continue;
                    }

                    // Fires on every scan, not only on entry, so OnImpact must cope with repeated
                    // calls.
                    onImpact?.Invoke(impact);
                    impactsInZone.Add(impact);

                    if (!_listImpact.Contains(impact))
                    {
                        _listImpact.Add(impact);
                    }
                }

                // Every Impact found this scan is already in the tracked list, so a larger tracked
                // list means some Impact left. The reverse loop keeps removals from skipping
                // items.
                if (_listImpact.Count > impactsInZone.Count)
                {
                    for (int i = _listImpact.Count-1; i >= 0; i--)
                    {
                        if (!impactsInZone.Contains(_listImpact[i]))
                        {
                            onInaction?.Invoke(_listImpact[i]);
                            _listImpact.Remove(_listImpact[i]);
                        }
                    }
                }
            }
        }

        protected void StartImpact()
        {
            galaxy.Play();
            isStopCheckImpact = false;
        }

        /// <summary>
        /// Sends onInaction to every tracked Impact and clears the list, so the next StartImpact
        /// treats all of them as new.
        /// </summary>
        protected void StopImpact()
        {
            galaxy.Stop();
            isStopCheckImpact = true;

            for (int i = 0; i < _listImpact.Count; i++)
            {
                onInaction?.Invoke(_listImpact[i]);
            }

            _listImpact.Clear();
        }

        protected virtual void OnDestroy()
        {
            onImpact -= OnImpact;
            onInaction -= OnInaction;
        }
    }
}
