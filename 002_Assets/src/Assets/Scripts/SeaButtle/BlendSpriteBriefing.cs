/*
 * Fades an Image in through a shader parameter. On start it puts the serialized material on the
 * Image, then raises that material's "Blending" float from 0 towards 1 over timeBlend seconds, one
 * step per frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace SeaBattle
{
    public class BlendSpriteBriefing : MonoBehaviour
    {
        /// <summary>
        /// Shader property id for "Blending", resolved in Start. It is static, so every instance
        /// shares it.
        /// </summary>
        private static int _blending;
        
        [SerializeField] private float timeBlend;
        [SerializeField] private Material material;

        private Image _image;
        
        private void Start()
        {
            _image = GetComponent<Image>();

            _image.material = material;

            _blending = Shader.PropertyToID("Blending");
            
            StartCoroutine(Blend());
        }

        IEnumerator Blend()
        {
            float time = 0;
            float blend = 0;
            
            while (time < timeBlend)
            {
                time += Time.deltaTime;
                
                // Fraction of the ramp done: with timeBlend 2, a frame at time 1.5 gives 0.75, and
                // the last frame can land slightly above 1. If timeBlend is zero or less, the loop
                // never runs.
                blend = time / timeBlend;
                
                _image.material.SetFloat(_blending, blend);

                yield return null;
            }
        }
    }
}
