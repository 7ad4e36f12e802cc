// Stand-in for the Unity engine: the base of event data.
namespace UnityEngine.EventSystems
{
    public abstract class AbstractEventData
    {
    }
}
