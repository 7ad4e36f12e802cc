// Stand-in for the Unity engine: the base of everything the engine owns; destroyed objects compare equal to null.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int s_NextInstanceId;

        internal int m_InstanceId;
        internal string m_Name = "";
        internal bool m_Destroyed;
        internal bool m_PendingDestroy;

        internal Object()
        {
            AssignInstanceId();
        }

        internal void AssignInstanceId()
        {
            m_InstanceId = ++s_NextInstanceId;
            m_Name ??= "";
        }

        internal static T Alive<T>(T obj) where T : Object
        {
            if (obj.m_Destroyed)
            {
                throw new MissingReferenceException("The object of type '" + typeof(T).Name + "' has been destroyed but you are still trying to access it.");
            }
            return obj;
        }

        public string name
        {
            get => GetName();
            // The setter is internal here, so only this assembly can rename an object; in Unity
            // any code can set name.
            internal set => SetName(value);
        }

        internal virtual string GetName()
        {
            return m_Name;
        }

        internal virtual void SetName(string value)
        {
            m_Name = value;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null || x.m_Destroyed;
            bool yNull = (object)y == null || y.m_Destroyed;
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return (object)exists != null && !exists.m_Destroyed;
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return m_Destroyed;
            }
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return m_InstanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Engine.DontDestroyOnLoad(target);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object found in Engine.FindObjects(typeof(T)))
            {
                return (T)found;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> result = new List<T>();
            foreach (Object found in Engine.FindObjects(typeof(T)))
            {
                result.Add((T)found);
            }
            return result.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Cloner.Instantiate(original, null, false, default, default);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Cloner.Instantiate(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Cloner.Instantiate(original, parent, false, default, default);
        }
    }
}
