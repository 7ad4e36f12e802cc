/*
 * Enemy health indicator whose Start only runs Indicator's setup.
 */
namespace SeaBattle
{

    public class HpEnemy : Indicator
    {
        protected override void Start()
        {
            base.Start();
        }
    }
}
