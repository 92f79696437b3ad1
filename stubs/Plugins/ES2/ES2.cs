// Replacement for Easy Save 2: real files under Application.persistentDataPath. "file?tag=name" keeps several
// tagged values in one file (a JSON object, one entry a tag). A type with an ES2Type in the game's code
// (ES2UserTypes.cs) is written through that type's Write/Read; other types go through Newtonsoft.Json,
// leaving out engine objects. Loading a component type fills the component of that type in the scene.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

public static class ES2
{
    public static void Save<T>(T data, string path)
    {
        string file, tag;
        Split(path, out file, out tag);
        JObject saved = ReadFile(file);
        // Any value Newtonsoft.Json can write is stored here, including types Easy Save 2 refuses
        // because no ES2Type supports them.
        saved[tag] = JToken.FromObject(data, ES2Serializer.Instance);
        // The whole file is rewritten as one line of JSON text on every save, where Easy Save 2
        // writes its own binary format, so neither can read the other's files.
        File.WriteAllText(FullPath(file), saved.ToString(Formatting.None));
    }

    public static void Save<TKey, TValue>(Dictionary<TKey, TValue> data, string path)
    {
        Save<Dictionary<TKey, TValue>>(data, path);
    }

    public static T Load<T>(string path)
    {
        string file, tag;
        Split(path, out file, out tag);
        JToken token = ReadFile(file)[tag];
        if (token == null) throw new IOException("ES2: no data with tag '" + tag + "' in " + file);
        if (typeof(UnityEngine.Component).IsAssignableFrom(typeof(T)))
        {
            UnityEngine.Object target = UnityEngine.Object.FindObjectOfType(typeof(T));
            if (target != null)
            {
                using (JsonReader reader = token.CreateReader()) ES2Serializer.Instance.Populate(reader, target);
                return (T)(object)target;
            }
        }
        return token.ToObject<T>(ES2Serializer.Instance);
    }

    public static bool Exists(string path)
    {
        string file, tag;
        Split(path, out file, out tag);
        if (!File.Exists(FullPath(file))) return false;
        return path.IndexOf('?') < 0 || ReadFile(file)[tag] != null;
    }

    public static void Delete(string path)
    {
        string file, tag;
        Split(path, out file, out tag);
        if (path.IndexOf('?') < 0)
        {
            File.Delete(FullPath(file));
            return;
        }
        JObject saved = ReadFile(file);
        if (saved.Remove(tag)) File.WriteAllText(FullPath(file), saved.ToString(Formatting.None));
    }

    public static void Rename(string oldPath, string newPath)
    {
        File.Move(FullPath(oldPath), FullPath(newPath), true);
    }

    public static void SaveRaw(byte[] bytes, string path)
    {
        string file;
        Split(path, out file, out _);
        File.WriteAllBytes(FullPath(file), bytes);
    }

    public static byte[] LoadRaw(string path)
    {
        string file;
        Split(path, out file, out _);
        return File.ReadAllBytes(FullPath(file));
    }

    static string FullPath(string file)
    {
        Directory.CreateDirectory(UnityEngine.Application.persistentDataPath);
        return Path.Combine(UnityEngine.Application.persistentDataPath, file);
    }

    static void Split(string path, out string file, out string tag)
    {
        int q = path.IndexOf('?');
        file = q < 0 ? path : path.Substring(0, q);
        tag = string.Empty;
        if (q < 0) return;
        foreach (string part in path.Substring(q + 1).Split('&'))
        {
            if (part.StartsWith("tag=")) tag = part.Substring(4);
        }
    }

    static JObject ReadFile(string file)
    {
        string full = FullPath(file);
        return File.Exists(full) ? JObject.Parse(File.ReadAllText(full)) : new JObject();
    }
}

public abstract class ES2Type
{
    public readonly Type type;

    protected ES2Type(Type type)
    {
        this.type = type;
    }

    public abstract void Write(object obj, ES2Writer writer);
    public abstract object Read(ES2Reader reader);
    public abstract void Read(ES2Reader reader, object c);
}

// Values written by an ES2Type, in order; or, made by Create, written in order under the path's tag on Save.
public class ES2Writer
{
    internal readonly JArray values = new JArray();
    string path;

    public static ES2Writer Create(string path)
    {
        return new ES2Writer { path = path };
    }

    public void Write<T>(T param)
    {
        values.Add(param == null ? JValue.CreateNull() : JToken.FromObject(param, ES2Serializer.Instance));
    }

    public void Save()
    {
        ES2.Save(values, path);
    }
}

// Reads the values back in the order they were written (Create: those saved under the path's tag). A component is
// read into the scene's own component of that type, as ES2.Load fills it.
public class ES2Reader
{
    readonly JArray values;
    int next;

    internal ES2Reader(JArray values)
    {
        this.values = values;
    }

    public static ES2Reader Create(string path)
    {
        return new ES2Reader(ES2.Load<JArray>(path));
    }

    public T Read<T>()
    {
        JToken token = values[next++];
        if (token.Type != JTokenType.Null && typeof(UnityEngine.Component).IsAssignableFrom(typeof(T)))
        {
            UnityEngine.Object target = UnityEngine.Resources.FindObjectsOfTypeAll(typeof(T)).FirstOrDefault();
            if (target != null)
            {
                using (JsonReader reader = token.CreateReader()) ES2Serializer.Instance.Populate(reader, target);
                return (T)(object)target;
            }
        }
        return token.ToObject<T>(ES2Serializer.Instance);
    }
    public T[] ReadArray<T>() { return Read<T[]>(); }
    public List<T> ReadList<T>() { return Read<List<T>>(); }
    public Dictionary<TKey, TValue> ReadDictionary<TKey, TValue>() { return Read<Dictionary<TKey, TValue>>(); }
}

static class ES2Serializer
{
    public static readonly JsonSerializer Instance = JsonSerializer.Create(new JsonSerializerSettings
    {
        ContractResolver = new Resolver(),
        Converters = { new UserTypeConverter() },
        TypeNameHandling = TypeNameHandling.Auto,
        ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        ObjectCreationHandling = ObjectCreationHandling.Replace,
    });

    static Dictionary<Type, ES2Type> userTypes;

    public static ES2Type UserType(Type type)
    {
        if (userTypes == null)
        {
            userTypes = new Dictionary<Type, ES2Type>();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in types)
                {
                    if (t.IsSubclassOf(typeof(ES2Type)) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                    {
                        var es2Type = (ES2Type)Activator.CreateInstance(t);
                        userTypes[es2Type.type] = es2Type;
                    }
                }
            }
        }
        ES2Type found;
        return userTypes.TryGetValue(type, out found) ? found : null;
    }

    static bool IsEngineObject(Type type)
    {
        if (typeof(UnityEngine.Object).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type)) return true;
        if (type.IsArray) return IsEngineObject(type.GetElementType());
        return type.IsGenericType && type.GetGenericArguments().Any(IsEngineObject);
    }

    // Public fields (and [SerializeField] ones) and read-write properties of the game's own types; members
    // declared by the engine, engine objects and delegates are left out.
    class Resolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            var members = new List<MemberInfo>();
            for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t.Assembly == typeof(UnityEngine.Object).Assembly) break;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(UnityEngine.SerializeField))) && !f.IsNotSerialized && !IsEngineObject(f.FieldType)) members.Add(f);
                }
                foreach (PropertyInfo p in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (p.GetMethod != null && p.SetMethod != null && p.SetMethod.IsPublic && p.GetIndexParameters().Length == 0 && !IsEngineObject(p.PropertyType)) members.Add(p);
                }
            }
            return members;
        }

        // A type without a parameterless constructor is made blank and filled from what was saved, as ES2 does,
        // rather than through a constructor that parses records.
        protected override JsonObjectContract CreateObjectContract(Type objectType)
        {
            JsonObjectContract contract = base.CreateObjectContract(objectType);
            if (!objectType.IsValueType && objectType.GetConstructor(Type.EmptyTypes) == null)
            {
                contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                contract.DefaultCreatorNonPublic = false;
            }
            return contract;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            property.Readable = true;
            property.Writable = true;
            return property;
        }
    }

    class UserTypeConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) { return UserType(objectType) != null; }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var es2Writer = new ES2Writer();
            UserType(value.GetType()).Write(value, es2Writer);
            es2Writer.values.WriteTo(writer);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            return UserType(objectType).Read(new ES2Reader(JArray.Load(reader)));
        }
    }
}
