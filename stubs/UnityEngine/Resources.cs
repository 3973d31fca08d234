// Stand-in for the Unity engine, written for this project: not a renderer.
// Resources: loads the files of the folder "Resources" next to the running assembly, and finds
// live objects by type.
//   <path>.png   -> Texture2D (RGBA, row 0 at the bottom), named after the file
//   <path>.txt   -> TextAsset
//   <path>.mat   -> Material; "key: value" lines: "shader: <Shader.Find name>", "texture: <png path>"
//   <path>.asset -> ScriptableObject as JSON: {"type": "<C# type name>", "<field>": value, ...}
// The first extension that exists (and fits the requested type) wins; results are cached by file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using StbImageSharp;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] extensions = { ".png", ".txt", ".mat", ".asset" };
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly HashSet<string> loading = new HashSet<string>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            string root = Path.Combine(AppContext.BaseDirectory, "Resources");
            foreach (string ext in extensions) {
                string file = Path.Combine(root, path + ext);
                if (!File.Exists(file)) continue;
                if (!cache.TryGetValue(file, out Object o) || o == null) {
                    if (!loading.Add(file)) continue; // an asset that refers to itself
                    try { o = Read(file, ext); } finally { loading.Remove(file); }
                    if (o == null) continue;
                    o.name = Path.GetFileNameWithoutExtension(file);
                    cache[file] = o;
                }
                if (systemTypeInstance == null || systemTypeInstance.IsInstanceOfType(o)) return o;
            }
            return null;
        }

        // The returned array's element type is the requested type.
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            if (type == null || !typeof(Object).IsAssignableFrom(type)) return new Object[0];
            List<Object> found = Object.FindAll(type);
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
            return (Object[])result;
        }

        internal static void ClearCache() { cache.Clear(); }

        static Object Read(string file, string ext)
        {
            switch (ext) {
                case ".png": return ReadPng(file);
                case ".txt": return new TextAsset(File.ReadAllText(file));
                case ".mat": return ReadMaterial(file);
                default: return ReadAsset(file);
            }
        }

        static Texture2D ReadPng(string file)
        {
            ImageResult img = ImageResult.FromMemory(File.ReadAllBytes(file), ColorComponents.RedGreenBlueAlpha);
            var pixels = new Color32[img.Width * img.Height];
            for (int y = 0; y < img.Height; y++) {
                int src = (img.Height - 1 - y) * img.Width * 4;
                for (int x = 0; x < img.Width; x++, src += 4) {
                    pixels[y * img.Width + x] = new Color32(img.Data[src], img.Data[src + 1], img.Data[src + 2], img.Data[src + 3]);
                }
            }
            return new Texture2D(img.Width, img.Height, pixels);
        }

        static Material ReadMaterial(string file)
        {
            var mat = new Material((Shader)null);
            foreach (string line in File.ReadAllLines(file)) {
                int colon = line.IndexOf(':');
                if (colon < 0) continue;
                string key = line.Substring(0, colon).Trim(), value = line.Substring(colon + 1).Trim();
                if (key == "shader") mat.shader = Shader.Find(value);
                else if (key == "texture") mat.mainTexture = Load(value, typeof(Texture2D)) as Texture2D;
            }
            return mat;
        }

        static Object ReadAsset(string file)
        {
            using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
            JsonElement json = doc.RootElement;
            if (!json.TryGetProperty("type", out JsonElement typeName)) return null;
            Type type = FindType(typeName.GetString());
            if (type == null) {
                Debug.LogError("Resources: unknown type " + typeName.GetString() + " in " + file);
                return null;
            }
            ScriptableObject so = ScriptableObject.CreateInstance(type);
            if (so != null) Fill(so, json, "type");
            return so;
        }

        // By full name, else by class name, in every loaded assembly.
        static Type FindType(string name)
        {
            Assembly[] all = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly a in all) if (a.GetType(name) is Type t) return t;
            foreach (Assembly a in all) {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                Type t = types.FirstOrDefault(x => x != null && x.Name == name);
                if (t != null) return t;
            }
            return null;
        }

        // Sets the serialized fields (public or [SerializeField], bases included) named in the
        // JSON object; the engine's value types also take their public properties (Rect).
        static void Fill(object target, JsonElement json, string skip = null)
        {
            Type type = target.GetType();
            bool engineValue = Serialization.IsEngineValue(type);
            foreach (JsonProperty p in json.EnumerateObject()) {
                if (p.Name == skip) continue;
                FieldInfo f = Serialization.Fields(type, null).FirstOrDefault(x => x.Name == p.Name && (engineValue || Serialization.IsSerialized(x)));
                if (f != null) { f.SetValue(target, Convert(p.Value, f.FieldType)); continue; }
                PropertyInfo prop = engineValue ? type.GetProperty(p.Name) : null;
                if (prop != null && prop.CanWrite) prop.SetValue(target, Convert(p.Value, prop.PropertyType));
            }
            if (target is ISerializationCallbackReceiver r) r.OnAfterDeserialize();
        }

        static object Convert(JsonElement v, Type t)
        {
            if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (typeof(Object).IsAssignableFrom(t)) return v.ValueKind == JsonValueKind.String ? Load(v.GetString(), t) : null;
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t == typeof(bool)) return v.GetBoolean();
            if (t == typeof(char)) return v.ValueKind == JsonValueKind.String ? v.GetString().FirstOrDefault() : (char)v.GetInt32();
            if (t.IsEnum) {
                return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
            }
            if (t.IsPrimitive || t == typeof(decimal)) return System.Convert.ChangeType(v.GetDouble(), t);
            Type element = t.IsArray ? t.GetElementType()
                : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
            if (element != null) {
                var items = v.EnumerateArray().Select(x => Convert(x, element)).ToList();
                if (t.IsArray) {
                    Array array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                    return array;
                }
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in items) list.Add(item);
                return list;
            }
            object value = Activator.CreateInstance(t, true);
            Fill(value, v);
            return value;
        }
    }
}
