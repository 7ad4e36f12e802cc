/*
 * Waypoint seeker component whose activation, activation-complete and deactivation hooks all do
 * nothing; its states only carry configured seeking data.
 */
namespace Belmera.Game.LevelObject.Components.WaypointSeeker
{
    public class WaypointSeekerComponent : BaseComponent<WaypointSeekerComponentState, WaypointSeekerComponentStateType>
    {
        protected override void ActivateCurrentState()
        {
        }

        protected override void OnActivationComplete()
        {
        }

        protected override void DeactivateCurrentState()
        {
        }
    }
}
