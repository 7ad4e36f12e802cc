/*
 * Plays a shot animation on the enemy ship. Each instance subscribes to the static onShotEnemy
 * action, and every invoke sets the "Shot" trigger on one random Animator on this object or its
 * children.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SeaBattle
{

    public class ShotEnemy : MonoBehaviour
    {
        public static Action onShotEnemy;
        [SerializeField] private ParticleSystem particalShot;

        private List<Animator> _pointShots;
        
        private void Start()
        {
            _pointShots = new List<Animator>();
            
            _pointShots.AddRange(GetComponentsInChildren<Animator>());

            onShotEnemy += Shot;
        }

        private void OnDestroy()
        {
            onShotEnemy -= Shot;
        }

        private void Shot()
        {
            // Int Random.Range excludes the upper bound, so any index from 0 to Count - 1 can come
            // up.
            _pointShots[UnityEngine.Random.Range(0, _pointShots.Count)].SetTrigger("Shot");
        }
    }
}
