/*
 * Timer variant that ends the level as a win: when time runs out it shows the win menu once,
 * clears the level's Started flag and drops its own callback.
 */
using Belmera.Utils.Singleton;

namespace Level
{
    public class TimeExpedition : BaseLevelTimer
    {
        protected override void OnDestroy()
        {
            base.OnDestroy();
            _onEndedTime -= OpenWinPanel;
        }

        protected override void Init()
        {
            base.Init();
            _onEndedTime += OpenWinPanel;
        }

        private void OpenWinPanel()
        {
            var winMenu = FindObjectOfType<WinMenuBase>();
            if (winMenu.IsOpen)
                return;
            
            winMenu.Show();
            SceneSingleton<Belmera.Game.Level.Level>.Instance.Started = false;
            _onEndedTime -= OpenWinPanel;
        }
    }
}
