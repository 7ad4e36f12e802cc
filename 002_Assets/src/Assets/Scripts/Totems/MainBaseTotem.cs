/*
 * Scans a circle around the totem every quarter second and calls onImpact for each Impact found,
 * with no start condition, exit tracking or stop. The scan radius LerpZone starts at radiusImpact,
 * and subclasses may change it. FillingColliderAndParticle resizes the collider and particle shape
 * to a given radius but leaves LerpZone as it is.
 */
using System.Collections;
using Belmera.Game.Level;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Totems
{
    public class MainBaseTotem : MonoBehaviour
    {
        protected System.Action<Impact> onImpact;

        [Header("Радиус деуствия")]
        [SerializeField]
        private float radiusImpact;
        [SerializeField]
        private ParticleSystem partZoneTotems;

        private float _lerpZone;
        private CircleCollider2D collCircle2D;

        protected float RadiusImpact => radiusImpact;
        protected ParticleSystem PartZoneTotems => partZoneTotems;

        protected float LerpZone 
        { 
            set => _lerpZone = value;
            get => _lerpZone;
        }

        protected CircleCollider2D CollCircle2D => collCircle2D;

        protected virtual void Start()
        {
            // FillingColliderAndParticle needs a CircleCollider2D on this GameObject to work.
            collCircle2D = GetComponent<CircleCollider2D>();
            _lerpZone = radiusImpact;
            StartCoroutine(CheckZone());
            onImpact += OnImpact;
        }

        protected virtual void OnImpact(Impact impact)
        {
        }

        protected virtual void OnTriggerExit2D(Collider2D other)
        {
        }

        private IEnumerator CheckZone()
        {
            while (true)
            {
                yield return new WaitForSeconds(0.25f);

                var allZone = Physics2D.OverlapCircleAll(transform.position, _lerpZone);

                foreach (var zone in allZone)
                {
                    Impact impact = zone.GetComponent<Impact>();

                    if (impact == null)
                    {
                        continue;
                    }

                    onImpact?.Invoke(impact);
                }
            }
        }

        /// <summary>
        /// Example: filling 3 sets both the collider radius and the particle shape radius to 3, so
        /// the visual and the collider area stay equal.
        /// </summary>
        protected void FillingColliderAndParticle(float filling)
        {
            collCircle2D.radius = filling;
            var shape = partZoneTotems.shape;
            shape.radius = filling;
        }
    }
}
