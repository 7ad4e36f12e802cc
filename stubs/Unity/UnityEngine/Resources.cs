// Stand-in for the Unity engine: assets under a Resources folder, registered by the host by path.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return s_Assets.TryGetValue(path, out Object asset) ? asset as T : null;
        }
    }
}
