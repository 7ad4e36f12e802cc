// Stand-in for the Unity engine: Instantiate, which copies serialized fields the way Unity's serializer does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Instantiate builds a fresh copy of the whole GameObject tree, or of a lone Object that has
    /// no GameObject, and records each original against its copy. Only then does it copy serialized
    /// fields, so references into the tree point at the copies while references elsewhere stay
    /// shared. Parent, position and rotation are applied before the clone is activated, which
    /// happens only if it is active in its hierarchy.
    /// </summary>
    internal static class Cloner
    {
        private const int MaxDepth = 10;
        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Type[] s_EngineBases =
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform),
            typeof(ScriptableObject), typeof(GameObject)
        };

        internal static T Instantiate<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
            where T : Object
        {
            if ((object)original == null || original.m_Destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? (original as Component)?.m_GameObject;
            if ((object)source == null)
            {
                Object copy = (Object)CreateInstance(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                copy.m_Name = original.name + "(Clone)";
                return (T)copy;
            }
            GameObject clone;
            Engine.s_SuspendAwake++;
            try
            {
                clone = CloneTree(source, map);
                foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
                {
                    if (pair.Key is Component && !(pair.Key is Transform))
                    {
                        CopyFields(pair.Key, pair.Value, map, 0);
                    }
                }
                clone.m_Name = source.m_Name + "(Clone)";
                Transform transform = clone.m_Transform;
                if (parent != null)
                {
                    transform.SetParent(parent, false);
                }
                else
                {
                    transform.m_LocalPosition = source.m_Transform.position;
                    transform.m_LocalEuler = source.m_Transform.WorldEuler;
                }
                if (placed)
                {
                    transform.position = position;
                    transform.rotation = rotation;
                }
            }
            finally
            {
                Engine.s_SuspendAwake--;
            }
            if (clone.activeInHierarchy)
            {
                Engine.Activate(clone);
            }
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.m_Name);
            if (source.m_Transform is RectTransform sourceRect)
            {
                RectTransform rect = new RectTransform();
                Engine.ReplaceTransform(clone, rect);
                rect.m_Width = sourceRect.m_Width;
                rect.m_Height = sourceRect.m_Height;
            }
            clone.m_ActiveSelf = source.m_ActiveSelf;
            clone.m_Tag = source.m_Tag;
            Transform from = source.m_Transform;
            Transform to = clone.m_Transform;
            to.m_LocalPosition = from.m_LocalPosition;
            to.m_LocalEuler = from.m_LocalEuler;
            to.m_LocalScale = from.m_LocalScale;
            map[source] = clone;
            map[from] = to;
            foreach (Component component in source.m_Components)
            {
                if (component is Transform || component.m_Destroyed)
                {
                    continue;
                }
                Component copy = (Component)CreateInstance(component.GetType());
                Engine.Attach(clone, copy);
                if (component is Behaviour behaviour)
                {
                    ((Behaviour)copy).m_Enabled = behaviour.m_Enabled;
                }
                map[component] = copy;
            }
            foreach (Transform child in from.m_Children)
            {
                GameObject childClone = CloneTree(child.m_GameObject, map);
                Transform childTransform = childClone.m_Transform;
                childClone.m_Scene.m_Roots.Remove(childClone);
                childTransform.m_Parent = to;
                to.m_Children.Add(childTransform);
            }
            return clone;
        }

        internal static object CreateInstance(Type type)
        {
            ConstructorInfo constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, Type.EmptyTypes, null);
            if (constructor != null)
            {
                return constructor.Invoke(null);
            }
            object instance = RuntimeHelpers.GetUninitializedObject(type);
            if (instance is Object created)
            {
                created.AssignInstanceId();
            }
            return instance;
        }

        internal static void InitializeSerializedFields(object target, int depth = 0)
        {
            foreach (FieldInfo field in SerializedFields(target.GetType()))
            {
                Type type = field.FieldType;
                if (field.DeclaringType.Assembly == typeof(Object).Assembly || type.IsValueType || field.GetValue(target) != null ||
                    typeof(Object).IsAssignableFrom(type) || !IsSerializable(type))
                {
                    continue;
                }
                if (type == typeof(string))
                {
                    field.SetValue(target, "");
                }
                else if (type.IsArray)
                {
                    field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                }
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    field.SetValue(target, Activator.CreateInstance(type));
                }
                else if (depth < MaxDepth)
                {
                    object value = CreateInstance(type);
                    InitializeSerializedFields(value, depth + 1);
                    field.SetValue(target, value);
                }
            }
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo field in SerializedFields(source.GetType()))
            {
                if (TryClone(field.GetValue(source), field.FieldType, map, depth, out object value))
                {
                    field.SetValue(target, value);
                }
            }
        }

        private static bool TryClone(object value, Type declared, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = null;
            if (declared.IsPrimitive || declared.IsEnum || declared == typeof(string) || declared == typeof(decimal))
            {
                result = value;
                return true;
            }
            if (typeof(Object).IsAssignableFrom(declared))
            {
                result = value is Object reference && map.TryGetValue(reference, out Object mapped) ? mapped : value;
                return true;
            }
            if (declared.IsValueType)
            {
                result = value;
                return true;
            }
            if (declared.IsArray)
            {
                Type element = declared.GetElementType();
                if (declared.GetArrayRank() != 1 || !IsSerializable(element))
                {
                    return false;
                }
                if (value == null)
                {
                    return true;
                }
                Array source = (Array)value;
                Array copy = Array.CreateInstance(element, source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    if (TryClone(source.GetValue(i), element, map, depth + 1, out object item))
                    {
                        copy.SetValue(item, i);
                    }
                }
                result = copy;
                return true;
            }
            if (declared.IsGenericType && declared.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = declared.GetGenericArguments()[0];
                if (!IsSerializable(element))
                {
                    return false;
                }
                if (value == null)
                {
                    return true;
                }
                IList copy = (IList)Activator.CreateInstance(declared);
                foreach (object item in (IList)value)
                {
                    copy.Add(TryClone(item, element, map, depth + 1, out object cloned) ? cloned : null);
                }
                result = copy;
                return true;
            }
            if (!IsSerializable(declared))
            {
                return false;
            }
            if (value == null)
            {
                // A null nested object stays null in the clone, whereas Unity's serializer has no
                // null for such classes and gives a default instance.
                return true;
            }
            if (depth >= MaxDepth || !IsSerializable(value.GetType()))
            {
                return true;
            }
            // The copy keeps the value's runtime type, whereas Unity serializes by the declared
            // field type and drops subclass data.
            result = CreateInstance(value.GetType());
            CopyFields(value, result, map, depth + 1);
            return true;
        }

        private static bool IsSerializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(type.GetGenericArguments()[0]);
            }
            return type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) &&
                !typeof(Delegate).IsAssignableFrom(type) && !(type.Namespace ?? "").StartsWith("System", StringComparison.Ordinal);
        }

        private static FieldInfo[] SerializedFields(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] fields))
            {
                return fields;
            }
            List<FieldInfo> result = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && Array.IndexOf(s_EngineBases, t) < 0; t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                    BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    if (engineType || field.IsPublic || HasSerializeField(field))
                    {
                        result.Add(field);
                    }
                }
            }
            fields = result.ToArray();
            s_Fields[type] = fields;
            return fields;
        }

        private static bool HasSerializeField(FieldInfo field)
        {
            foreach (CustomAttributeData attribute in field.GetCustomAttributesData())
            {
                // Matches the attribute by name only, so any attribute class named SerializeField
                // counts here, unlike Unity.
                if (attribute.AttributeType.Name == "SerializeField")
                {
                    return true;
                }
            }
            return false;
        }
    }
}
