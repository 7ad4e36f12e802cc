// Stand-in for the Unity engine: finds the Unity messages a script declares and sends them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal enum Message
    {
        Awake,
        OnEnable,
        Start,
        Update,
        LateUpdate,
        OnDisable,
        OnDestroy,
        OnGUI,
        OnMouseEnter,
        OnMouseExit,
        OnMouseDown,
        OnMouseUp,
        OnMouseDrag,
        OnMouseOver,
        OnApplicationQuit
    }

    internal static class Messages
    {
        private static readonly Dictionary<Type, MethodInfo[]> s_Cache = new Dictionary<Type, MethodInfo[]>();
        private static readonly string[] s_Names = Enum.GetNames(typeof(Message));

        internal static bool Has(MonoBehaviour behaviour, Message message)
        {
            return Lookup(behaviour.GetType())[(int)message] != null;
        }

        internal static void Send(MonoBehaviour behaviour, Message message)
        {
            MethodInfo method = Lookup(behaviour.GetType())[(int)message];
            if (method == null)
            {
                return;
            }
            try
            {
                object result = method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
                if (result is IEnumerator routine && behaviour.m_GameObject != null && behaviour.m_GameObject.activeInHierarchy)
                {
                    behaviour.StartCoroutine(routine);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static MethodInfo[] Lookup(Type type)
        {
            if (s_Cache.TryGetValue(type, out MethodInfo[] methods))
            {
                return methods;
            }
            methods = new MethodInfo[s_Names.Length];
            for (int i = 0; i < s_Names.Length; i++)
            {
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    MethodInfo found = t.GetMethod(s_Names[i],
                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, Type.EmptyTypes, null);
                    if (found != null && !found.IsGenericMethodDefinition)
                    {
                        methods[i] = found;
                        break;
                    }
                }
            }
            s_Cache[type] = methods;
            return methods;
        }
    }
}
