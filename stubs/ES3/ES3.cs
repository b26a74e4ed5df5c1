// Stand-in for Easy Save 3: keyed values kept per file under Application.persistentDataPath as JSON (Newtonsoft.Json), with their types so objects round-trip; nothing is encrypted.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

public static class ES3
{
    public enum Directory { PersistentDataPath }
    public enum Location { File }
    /// <summary>The password of a settings object is kept, but no file is encrypted here.</summary>
    public enum EncryptionType { None, AES }

    public static void Save<T>(string key, T value) => Save(key, value, new ES3Settings());

    public static void Save<T>(string key, T value, ES3Settings settings)
    {
        if (key == null) throw new ArgumentNullException(nameof(key));
        var file = ReadFile(settings);
        var entry = new JObject
        {
            ["__type"] = (value?.GetType() ?? typeof(T)).AssemblyQualifiedName,
            ["value"] = value == null ? JValue.CreateNull() : JToken.FromObject(value, Serializer),
        };
        file[key] = entry;
        var path = FullPath(settings);
        System.IO.Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, file.ToString(Formatting.Indented));
    }

    public static T Load<T>(string key) => Load<T>(key, new ES3Settings());

    public static T Load<T>(string key, ES3Settings settings)
    {
        if (!TryLoad(key, settings, out T value))
        {
            if (!File.Exists(FullPath(settings))) throw new FileNotFoundException("File \"" + FullPath(settings) + "\" could not be found.");
            throw new KeyNotFoundException("Key \"" + key + "\" was not found in file \"" + settings.path + "\".");
        }
        return value;
    }

    public static T Load<T>(string key, T defaultValue) => Load(key, defaultValue, new ES3Settings());

    public static T Load<T>(string key, T defaultValue, ES3Settings settings)
        => TryLoad(key, settings, out T value) ? value : defaultValue;

    public static bool KeyExists(string key) => ReadFile(new ES3Settings()).ContainsKey(key);

    public static bool FileExists(string filePath) => File.Exists(FullPath(new ES3Settings { path = filePath }));

    static bool TryLoad<T>(string key, ES3Settings settings, out T value)
    {
        value = default;
        if (!(ReadFile(settings)[key] is JObject entry)) return false;
        var token = entry["value"];
        if (token == null || token.Type == JTokenType.Null) return true;
        var stored = Type.GetType((string)entry["__type"] ?? "", false);
        var type = stored != null && typeof(T).IsAssignableFrom(stored) ? stored : typeof(T);
        value = (T)token.ToObject(type, Serializer);
        return true;
    }

    static string FullPath(ES3Settings settings)
        => Path.IsPathRooted(settings.path) ? settings.path : Path.Combine(UnityEngine.Application.persistentDataPath, settings.path);

    static JObject ReadFile(ES3Settings settings)
    {
        var path = FullPath(settings);
        return File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
    }

    static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
    {
        TypeNameHandling = TypeNameHandling.Auto,
        ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        ContractResolver = new UnityContractResolver(),
    });

    /// <summary>Stores what Unity serializes: public fields and [SerializeField] private ones; public read-write
    /// properties of plain classes too. Scene objects are not stored (a ScriptableObject is, by value).</summary>
    sealed class UnityContractResolver : DefaultContractResolver
    {
        protected override JsonObjectContract CreateObjectContract(Type objectType)
        {
            var contract = base.CreateObjectContract(objectType);
            if (typeof(UnityEngine.ScriptableObject).IsAssignableFrom(objectType))
                contract.DefaultCreator = () => UnityEngine.ScriptableObject.CreateInstance(objectType);
            return contract;
        }

        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            bool unityType = typeof(UnityEngine.Object).IsAssignableFrom(objectType)
                             || (objectType.Namespace ?? "").StartsWith("UnityEngine");
            var members = new List<MemberInfo>();
            for (var t = objectType; t != null && t != typeof(object) && t != typeof(UnityEngine.Object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.Name.Contains("<")) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<UnityEngine.SerializeField>() == null) continue;
                    if (Stored(f.FieldType)) members.Add(f);
                }
                if (unityType) continue;
                members.AddRange(t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)
                    .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && p.GetSetMethod() != null && Stored(p.PropertyType)));
            }
            return members;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            property.Readable = true;
            property.Writable = true;
            return property;
        }

        /// <summary>
        /// A field of any other UnityEngine.Object type, assets included, is left out of the file
        /// and is not restored on load, while Easy Save 3 keeps such references through its
        /// reference manager.
        /// </summary>
        static bool Stored(Type type)
            => !typeof(UnityEngine.Object).IsAssignableFrom(type) || typeof(UnityEngine.ScriptableObject).IsAssignableFrom(type);
    }
}

public class ES3Settings
{
    /// <summary>
    /// The stub never reads directory or location: every file lives under
    /// Application.persistentDataPath, or at path itself when it is rooted, while Easy Save 3
    /// chooses its storage from these settings.
    /// </summary>
    public ES3.Directory directory = ES3.Directory.PersistentDataPath;
    public ES3.Location location = ES3.Location.File;
    public ES3.EncryptionType encryptionType = ES3.EncryptionType.None;
    public string encryptionPassword = "";
    /// <summary>The file, relative to the directory.</summary>
    public string path = "SaveData.es3";

    public ES3Settings() { }

    public ES3Settings(ES3.EncryptionType encryptionType, string encryptionPassword)
    {
        this.encryptionType = encryptionType;
        this.encryptionPassword = encryptionPassword;
    }
}
