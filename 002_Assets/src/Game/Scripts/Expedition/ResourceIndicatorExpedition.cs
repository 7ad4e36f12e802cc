/*
 * Resource counter that plays its text animation only for fly-ins not preceded by a ResourceToWork
 * for the same resource.
 */
using Belmera.Game.Resources;

namespace Expedition
{
    public class ResourceIndicatorExpedition : ResourceIndicator
    {
        /// <summary>
        /// ResourceToWork sets this flag and the next AddFlyResource for this resource clears it.
        /// So ResourceToWork followed by AddFlyResource plays no animation, while a second
        /// AddFlyResource does.
        /// </summary>
        private bool _isWorkResource;

        protected override void OnResources(ResourceValueEvent resourceValueEvent)
        {
            base.OnResources(resourceValueEvent);
                
            if (resourceValueEvent.Target.Resource != Resource)
            {
                return;
            }

            if (resourceValueEvent.EventSubtype == ResourceValueEventType.ResourceToWork)
            {
                _isWorkResource = true;
            }

            if (resourceValueEvent.EventSubtype == ResourceValueEventType.AddFlyResource)
            {
                if (!_isWorkResource)
                {
                    StartAnimationUpdateText();
                }

                _isWorkResource = false;
            }
        }
    }
}
