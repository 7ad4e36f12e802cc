/*
 * Briefing window whose start button closes it. Closing also puts the scene object named
 * "EnemyShip" into its "RunToPoint" state.
 */
using Belmera.Game.LevelObject;
using UnityEngine;
using UnityEngine.UI;

namespace SeaBattle
{
    public class SeaButtleBriefing : Window
    {
        [SerializeField] private Button buttStartGame;

        protected override void Start()
        {
            base.Start();
            buttStartGame.onClick.AddListener(Close);

            // Sets the window's scale to one after the base setup.
            _window.transform.localScale = Vector3.one;
        }

        public override void Close()
        {
            base.Close();
            GameObject.Find("EnemyShip").GetComponent<LevelObject>().CurrentStateName = "RunToPoint";
        }
    }
}
