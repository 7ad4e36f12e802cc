/*
 * Holds a producer state's base duration and a scale factor; Time returns the serialized duration
 * multiplied by the percent, which starts at 1.
 */
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Producer
{
    public class BaseProducerComponentState : BaseComponentState<BaseProducerComponentStateType>
    {
        [SerializeField] private float _time;

        private float _percent = 1f;
        public float Time => GetPercentWorkTime(_percent);
        public float Percent { set => _percent = value; }

        private float GetPercentWorkTime(float percent)
        {
            return _time * percent;
        }
    }
}
