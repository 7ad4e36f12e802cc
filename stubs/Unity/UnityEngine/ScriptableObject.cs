// Stand-in for the Unity engine: the base of data assets, made with new by tests as an asset file would be.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public ScriptableObject()
        {
            Cloner.InitializeSerializedFields(this);
        }
    }
}
