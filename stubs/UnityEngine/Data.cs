// Stand-in for Unity's PlayerPrefs, JsonUtility, Resources and LayerMask: prefs in a file, JSON by Newtonsoft.Json, assets the host registered, named layers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>Keys and values kept in PlayerPrefs.json under Application.persistentDataPath, written at each change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string loadedFrom;
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        /// <summary>The values of the file under the current data folder (a test may point GAME_DATA_DIR elsewhere).</summary>
        static Dictionary<string, object> Prefs
        {
            get
            {
                var file = File;
                if (prefs == null || loadedFrom != file)
                {
                    prefs = System.IO.File.Exists(file)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(System.IO.File.ReadAllText(file)) ?? new Dictionary<string, object>()
                        : new Dictionary<string, object>();
                    loadedFrom = file;
                }
                return prefs;
            }
        }

        static void Set(string key, object value) { Prefs[key] = value; Save(); }
        /// <summary>
        /// Unity keeps changes in memory until Save is called or the application quits, and it also
        /// offers HasKey, DeleteKey and DeleteAll. This stub has none of those, so a key can be
        /// overwritten but never removed.
        /// </summary>
        static void Save() => System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(Prefs));
        public static void SetInt(string key, int value) => Set(key, (long)value);
        public static void SetFloat(string key, float value) => Set(key, (double)value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Prefs.TryGetValue(key, out var v) && v is long l ? (int)l : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Prefs.TryGetValue(key, out var v) && v is double d ? (float)d : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
    }

    /// <summary>Unity's rules: public fields and [SerializeField] private ones, no properties, no [NonSerialized].</summary>
    public static class JsonUtility
    {
        sealed class UnityFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                     && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                    members.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))));
                return members;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                if (typeof(Object).IsAssignableFrom(objectType) && !typeof(ScriptableObject).IsAssignableFrom(objectType) && c.DefaultCreator == null)
                    c.DefaultCreator = () => Activator.CreateInstance(objectType, true);
                return c;
            }
        }

        /// <summary>
        /// Newtonsoft also writes and reads Dictionary fields, which Unity's JsonUtility leaves
        /// out, so such data round-trips here but not under Unity.
        /// </summary>
        static JsonSerializerSettings Settings(bool pretty) => new JsonSerializerSettings
        {
            ContractResolver = new UnityFields(),
            Formatting = pretty ? Formatting.Indented : Formatting.None,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
        };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) => obj == null ? "" : JsonConvert.SerializeObject(obj, Settings(prettyPrint));
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            return JsonConvert.DeserializeObject(json, type, Settings(false));
        }
    }

    /// <summary>Assets under a Resources folder: the host registers each under its path.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Register(string path, Object asset) => assets[Norm(path)] = asset;
        public static void Unregister(string path) => assets.Remove(Norm(path));
        static string Norm(string path) => path.Replace('\\', '/').Trim('/');

        public static Object Load(string path) => assets.TryGetValue(Norm(path), out var a) && a ? a : null;
        public static T Load<T>(string path) where T : Object => Load(path) as T;
        public static Object Load(string path, Type systemTypeInstance) { var a = Load(path); return a != null && systemTypeInstance.IsInstanceOfType(a) ? a : null; }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Norm(path);
            return assets.Where(p => (dir.Length == 0 || p.Key == dir || p.Key.StartsWith(dir + "/")) && p.Value is T && p.Value)
                .OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => (T)p.Value).ToArray();
        }
        public static Object[] LoadAll(string path) => LoadAll<Object>(path);
        /// <summary>The loaded objects, inactive ones too.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.FindObjectsOfType<T>(true);
    }

    /// <summary>Layer names as the project's tag manager holds them; the host may name more.</summary>
    [Serializable]
    public partial struct LayerMask
    {
        static readonly string[] names = new string[32];
        static LayerMask()
        {
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
        }

        int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        /// <summary>
        /// Unity has no such call; there, layer names come only from the project's tag manager.
        /// </summary>
        public static void SetLayerName(int layer, string name) => names[layer] = name;
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
    }
}
