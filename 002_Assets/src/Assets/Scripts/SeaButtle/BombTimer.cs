/*
 * Counts up on a TextMeshPro label from 0 to timeTimer seconds, shown with one decimal. It then
 * switches the LevelObject on this object or a parent into its "Boom" state.
 */
using System.Collections;
using Belmera.Game.LevelObject;
using TMPro;
using UnityEngine;

namespace SeaBattle
{

    public class BombTimer : MonoBehaviour
    {
        [SerializeField] private float timeTimer = 5f;
        
        private TextMeshProUGUI _textTimer;

        private LevelObject _levelObject;
        
        private void Start()
        {
            _levelObject = GetComponentInParent<LevelObject>();
            
            _textTimer = GetComponent<TextMeshProUGUI>();
            
            StartCoroutine(Timer());
        }

        private IEnumerator Timer()
        {
            float time = 0;

            while (time < timeTimer)
            {
                time += Time.deltaTime;
                // The label shows elapsed time, not time left: with timeTimer 5 it runs from 0.0
                // to about 5.0.
                _textTimer.text = time.ToString("f1");

                yield return null;
            }

            // Reached once the elapsed time passes timeTimer; the coroutine then ends.
            _levelObject.CurrentStateName = "Boom";
        }
    }
}
