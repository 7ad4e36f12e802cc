// Stand-in for the Unity engine: event data tied to an EventSystem.
namespace UnityEngine.EventSystems
{
    public class BaseEventData : AbstractEventData
    {
        internal BaseEventData(EventSystem eventSystem)
        {
        }
    }
}
