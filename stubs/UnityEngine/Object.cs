// Stand-in for the Unity engine, written for this project: not a renderer.
// Object (identity, destroyed-equals-null, Destroy, Instantiate), ScriptableObject, attributes,
// and the field-copy rules that Instantiate shares with the Resources loader.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Every Object gets a rising instance id and a weak entry in a shared registry, which FindAll
    /// prunes and scans in creation order, and a destroyed flag makes equality, the bool conversion
    /// and ToString treat it as null. Instantiate hands GameObjects and Components to
    /// GameObject.CloneTree and clones other objects memberwise, while ScriptableObject copies its
    /// serialized fields by value through Serialization, which keeps Object references unless the
    /// map names a replacement, turns values nested deeper than ten levels into null, and calls the
    /// ISerializationCallbackReceiver hooks around each copy.
    /// </summary>
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        /// <summary>
        /// Unity gives NotEditable the value 8 and DontSave the value 52, and it has further flags
        /// that are missing here, so the raw numbers of these flags differ from the engine's.
        /// </summary>
        NotEditable = 4,
        DontSave = 8,
    }

    public class Object
    {
        static int nextInstanceId;
        static readonly List<WeakReference<Object>> registry = new List<WeakReference<Object>>();

        int instanceId;
        string objectName = "";
        internal bool destroyed;

        public Object() { Register(); }

        void Register()
        {
            instanceId = ++nextInstanceId;
            if (registry.Count % 4096 == 4095) registry.RemoveAll(w => !w.TryGetTarget(out _));
            registry.Add(new WeakReference<Object>(this));
        }

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return objectName; }
        internal virtual void SetName(string value) { objectName = value ?? ""; }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return instanceId; }

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null) || x.destroyed;
            bool yNull = ReferenceEquals(y, null) || y.destroyed;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object exists) { return !(exists == null); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return instanceId; }
        public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

        // Inside Engine.RunFrame the destruction waits for the end of the frame (as in the
        // engine); outside a frame it happens at once.
        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            if (Engine.inFrame) Engine.destroyQueue.Add(obj);
            else obj.DestroyNow();
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj == null) return;
            obj.DestroyNow();
        }

        internal virtual void DestroyNow() { destroyed = true; }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return GameObject.CloneTree(go) as T;
            if (original is Component c) {
                GameObject copy = GameObject.CloneTree(c.gameObject);
                return copy.components[c.gameObject.components.IndexOf(c)] as T;
            }
            Object clone = original.CloneObject();
            clone.name = original.name + "(Clone)";
            return (T)clone;
        }

        // Memberwise copy with a fresh identity; types holding mutable state override it.
        internal virtual Object CloneObject()
        {
            Object clone = (Object)MemberwiseClone();
            clone.Register();
            return clone;
        }

        // All live, not destroyed objects of a type, in creation order.
        internal static List<Object> FindAll(Type type)
        {
            var found = new List<Object>();
            registry.RemoveAll(w => !w.TryGetTarget(out _));
            foreach (var w in registry) {
                if (w.TryGetTarget(out Object o) && !o.destroyed && type.IsInstanceOfType(o)) found.Add(o);
            }
            return found;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        // Runs non-public parameterless constructors too, then OnEnable, as the engine does.
        public static ScriptableObject CreateInstance(Type type)
        {
            if (type == null || type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type)) return null;
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.Send(so, "OnEnable");
            return so;
        }

        internal override Object CloneObject()
        {
            ScriptableObject clone = CreateInstance(GetType());
            Serialization.CopyFields(this, clone, typeof(ScriptableObject), new Dictionary<Object, Object>());
            return clone;
        }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception innerException) : base(message, innerException) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type requiredType;
        public RequireComponent(Type requiredComponent) { requiredType = requiredComponent; }
    }

    // Which fields the engine would serialize, and a by-value copy of them (Instantiate).
    internal static class Serialization
    {
        internal static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }

        // Instance fields of type and its bases, stopping before `stop`.
        internal static IEnumerable<FieldInfo> Fields(Type type, Type stop)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(flags)) yield return f;
            }
        }

        internal static bool IsEngineValue(Type t) { return t.IsValueType && t.Namespace == "UnityEngine"; }

        static bool IsCustom(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsPrimitive && t != typeof(string) && !t.IsEnum
                && !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace?.StartsWith("System") != true;
        }

        static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        internal static bool CanSerialize(Type t, bool allowList = true)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || IsEngineValue(t)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            Type e = ElementType(t);
            if (e != null) return allowList && CanSerialize(e, false);
            return IsCustom(t);
        }

        internal static void CopyFields(object from, object to, Type stop, Dictionary<Object, Object> map)
        {
            if (from is ISerializationCallbackReceiver before) before.OnBeforeSerialize();
            foreach (FieldInfo f in Fields(from.GetType(), stop)) {
                if (IsSerialized(f) && CanSerialize(f.FieldType)) f.SetValue(to, Copy(f.GetValue(from), map, 0));
            }
            if (to is ISerializationCallbackReceiver after) after.OnAfterDeserialize();
        }

        static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || depth > 10) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || IsEngineValue(t)) return value;
            if (value is Array a) {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType) {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(Copy(item, map, depth + 1));
                return copy;
            }
            object result = Activator.CreateInstance(t, true);
            if (value is ISerializationCallbackReceiver before) before.OnBeforeSerialize();
            foreach (FieldInfo f in Fields(t, null)) {
                if (IsSerialized(f) && CanSerialize(f.FieldType)) f.SetValue(result, Copy(f.GetValue(value), map, depth + 1));
            }
            if (result is ISerializationCallbackReceiver after) after.OnAfterDeserialize();
            return result;
        }
    }
}
