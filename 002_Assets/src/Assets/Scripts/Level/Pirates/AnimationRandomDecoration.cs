/*
 * Starts this object's Animator at a random normalized time between 0 and maxRandom so copies fall
 * out of step. Unless isPirate is set, it then sets the Animation parameter to 2 or 3 every three
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimationRandomDecoration : MonoBehaviour
{
    [SerializeField] private float maxRandom = 0.5f;
    [SerializeField] private bool isPirate;

    private Animator _animator;

    private void Start()
    {
        _animator = GetComponent<Animator>();
        if (_animator == null) return;

        _animator.ForceStateNormalizedTime(Random.RandomRange(0, maxRandom));

        if (!isPirate)
        {
            StartCoroutine(RandomAnimation());
        }
    }

    private IEnumerator RandomAnimation()
    {
        while (true)
        {
            yield return new WaitForSeconds(3);

            _animator.SetInteger("Animation", Random.Range(2, 4));
        }
    }
}
