/*
 * Builds one goal row per win condition of the current level under the container at Start,
 * staggering their animation delays.
 */
using Belmera.Game.Level;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace  Level
{
    public class LevelGoalsContainer : MonoBehaviour
    {
        [SerializeField] private GameObject _levelGoal;
        [SerializeField] private RectTransform _container;

        void Start()
        {
            var delay = 0f;
            foreach (var condition in SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig.WinConditions)
            {
                var goalObject = Instantiate(_levelGoal);
                var goal = (goalObject.GetComponent<LevelGoalUI>());
                goal.LevelCondition = condition;
                goalObject.transform.SetParent(_container, false);
                goal.DelayAnimation = delay;
                // Delays run 0, 0.05, 0.10 and so on, in win-condition order.
                delay += 0.05f;
            }
        }
    }
}
