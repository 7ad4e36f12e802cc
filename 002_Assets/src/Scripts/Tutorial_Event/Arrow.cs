/*
 * A tutorial pointer that stays over a world position. After SetPosition, a coroutine converts
 * that point to screen coordinates every frame, so the arrow follows camera movement for as long
 * as the coroutine keeps running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Level.Tutorial
{
    public class Arrow : MonoBehaviour
    {
        Animator _animator;
        public Animator Animator { get => _animator; }

        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        public void SetPosition(Vector3 position)
        {
            StartCoroutine(Position(position));
        }

        IEnumerator Position(Vector3 position)
        {
            while (true)
            {
                transform.position = Camera.main.WorldToScreenPoint(position);
                yield return null;
            }
        }
    }
}
