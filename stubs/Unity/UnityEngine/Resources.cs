// Stand-in for the Unity engine: assets under a Resources folder; the project ships none.
namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return null;
        }
    }
}
