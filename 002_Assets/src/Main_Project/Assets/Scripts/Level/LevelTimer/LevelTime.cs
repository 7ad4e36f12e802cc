/*
 * Timer variant that deactivates its own object when the profile's GameMode is 0, yet still runs
 * the base setup.
 */
namespace Level
{
    public class LevelTime : BaseLevelTimer
    {
        protected override void Init()
        {
            if (IsGameMode())
            {
                gameObject.SetActive(false);
            }
            base.Init();
        }
    }
}
