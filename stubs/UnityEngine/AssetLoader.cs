// Stands in for Unity's asset loading: builds prefabs, data assets and scenes from the JSON files under src/Resources and src/Scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class AssetLoader
    {
        const int MaxBlankDepth = 3;
        const int MaxDepth = 7;
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static Dictionary<string, string> index;

        static AssetLoader()
        {
            Host.OnReset += Reset;
        }

        static void Reset()
        {
            cache.Clear();
            index = null;
        }

        // A content folder ("Resources", "Scenes"): next to the running assembly, else the nearest src/<name> above it.
        internal static string Folder(string name)
        {
            var dir = Path.Combine(AppContext.BaseDirectory, name);
            if (Directory.Exists(dir))
                return dir;
            for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            {
                dir = Path.Combine(d.FullName, "src", name);
                if (Directory.Exists(dir))
                    return dir;
            }
            return null;
        }

        static string Normalize(string path)
        {
            return path.Replace('\\', '/').Trim('/');
        }

        // Files under Resources by their path relative to it, lower case, with extension.
        static Dictionary<string, string> Index()
        {
            if (index != null)
                return index;
            index = new Dictionary<string, string>();
            var root = Folder("Resources");
            if (root != null)
            {
                foreach (var file in Directory.GetFiles(root, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                    index[Normalize(Path.GetRelativePath(root, file)).ToLowerInvariant()] = file;
            }
            return index;
        }

        static string File(string path, string extension)
        {
            return Index().TryGetValue((path + extension).ToLowerInvariant(), out var file) ? file : null;
        }

        internal static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            if (types.TryGetValue(name, out var type))
                return type;
            type = Type.GetType(name);
            if (type == null)
            {
                // The game's assemblies loaded beside this one come first, so each load context
                // of the game finds its own types.
                var own = System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(typeof(AssetLoader).Assembly).Assemblies;
                foreach (var assembly in own.Concat(AppDomain.CurrentDomain.GetAssemblies()))
                {
                    type = assembly.GetType(name);
                    if (type != null)
                        break;
                }
            }
            for (int i = name.LastIndexOf('.'); type == null && i > 0; i = name.LastIndexOf('.', i - 1))
                type = FindType(name.Substring(0, i) + "+" + name.Substring(i + 1));
            if (type != null)
                types[name] = type;
            return type;
        }

        static bool IsArt(Type type)
        {
            return typeof(Object).IsAssignableFrom(type) && type != typeof(Object) && !type.IsAbstract && !type.IsInterface
                && !typeof(Component).IsAssignableFrom(type) && !typeof(GameObject).IsAssignableFrom(type)
                && !typeof(ScriptableObject).IsAssignableFrom(type) && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        static bool IsBlankComponent(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface
                && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour);
        }

        // A field Unity would show: a stand-in's private bookkeeping (serialized by Serialization's rules) gets no blank.
        static bool Visible(FieldInfo field)
        {
            return field.IsPublic || field.DeclaringType.Assembly != typeof(Object).Assembly || field.IsDefined(typeof(SerializeField), false);
        }

        // The object of the requested type that an asset stands for: itself, or its root's component.
        static Object Pick(Object asset, Type type)
        {
            if (asset == null)
                return null;
            if (type.IsInstanceOfType(asset))
                return asset;
            if (asset is GameObject go && (typeof(Component).IsAssignableFrom(type) || type.IsInterface))
                return go.GetComponent(type);
            return null;
        }

        internal static Object Load(string path, Type type)
        {
            if (path == null)
                throw new ArgumentNullException(nameof(path));
            type = type ?? typeof(Object);
            path = Normalize(path);
            var json = File(path, ".json");
            var text = File(path, ".txt");
            if (text != null && (json == null || typeof(TextAsset).IsAssignableFrom(type)) && type.IsAssignableFrom(typeof(TextAsset)))
                return Cached(text, () => new TextAsset(System.IO.File.ReadAllText(text)) { name = LastPart(path) });
            if (json != null)
                return Pick(Cached(json, () => LoadJson(json, type)), type);
            // Unity's Resources.Load returns null for a path with no asset, but here a component
            // type gets a made-up prefab named after the path's last part. For example,
            // Load("Enemy", typeof(C)) with no Enemy file builds a GameObject "Enemy" holding a
            // new C. It caches that prefab under "blank:enemy:" plus C's full name and returns the
            // component. A Transform request adds no component and returns the object's own
            // transform.
            if (IsBlankComponent(type))
                return Pick(Cached("blank:" + path.ToLowerInvariant() + ":" + type.FullName, () => BlankPrefab(path, type)), type);
            // Art types also get a fresh empty object named after the path's last part instead of
            // null. These are concrete Objects that are not components, GameObjects or
            // ScriptableObjects and have a parameterless constructor.
            if (IsArt(type))
                return Cached("blank:" + path.ToLowerInvariant() + ":" + type.FullName, () => BlankArt(type, LastPart(path)));
            return null;
        }

        static Object Cached(string key, Func<Object> load)
        {
            if (cache.TryGetValue(key, out var asset) && asset != null)
                return asset;
            asset = load();
            if (asset != null)
                cache[key] = asset;
            return asset;
        }

        static string LastPart(string path)
        {
            var i = path.LastIndexOf('/');
            return i < 0 ? path : path.Substring(i + 1);
        }

        internal static Object[] LoadAll(string folder, Type type)
        {
            type = type ?? typeof(Object);
            folder = Normalize(folder ?? "").ToLowerInvariant();
            var prefix = folder.Length == 0 ? "" : folder + "/";
            var result = new List<Object>();
            var seen = new HashSet<string>();
            foreach (var key in Index().Keys.ToList())
            {
                if (!key.StartsWith(prefix, StringComparison.Ordinal))
                    continue;
                var ext = Path.GetExtension(key);
                if (ext != ".json" && ext != ".txt")
                    continue;
                var path = key.Substring(0, key.Length - ext.Length);
                if (!seen.Add(path))
                    continue;
                var file = index[key];
                if (ext == ".txt")
                {
                    var asset = Load(path, typeof(TextAsset));
                    if (type.IsInstanceOfType(asset))
                        result.Add(asset);
                    continue;
                }
                var loaded = Cached(file, () => LoadJson(file, type));
                if (type.IsInstanceOfType(loaded))
                    result.Add(loaded);
                else if (loaded is GameObject go && (typeof(Component).IsAssignableFrom(type) || type.IsInterface))
                    result.AddRange(go.GetComponents(type));
            }
            return result.ToArray();
        }

        // Live objects first (so a scene's own object wins over a prefab), then assets.
        internal static Object[] FindAll(Type type)
        {
            var live = Object.FindObjectsOfType(type, true);
            var seen = new HashSet<Object>(live);
            return live.Concat(Object.AllObjects().Where(o => type.IsInstanceOfType(o) && !seen.Contains(o))).ToArray();
        }

        // A .json asset, cached before its fields are read so that it may refer to itself: a data asset when its "type"
        // (or "$type") names a ScriptableObject class or a ScriptableObject is asked for, else a prefab.
        static Object LoadJson(string file, Type type)
        {
            var j = Parse(file);
            var name = Path.GetFileNameWithoutExtension(file);
            var typeKey = j["$type"] != null ? "$type" : "type";
            var dataType = FindType((j[typeKey] as JValue)?.Value as string);
            if (dataType == null || !typeof(ScriptableObject).IsAssignableFrom(dataType))
            {
                typeKey = null;
                // In Unity an asset's class is fixed by its file. Here a file that names no
                // ScriptableObject class, and has no components or children, becomes whatever
                // concrete ScriptableObject class the first caller asks for. The cache keyed by
                // file then returns that object, so a later request for another class gets null
                // from Pick.
                var data = j["components"] == null && j["children"] == null && typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract;
                dataType = data ? type : null;
            }
            var build = new Build(file);
            if (dataType != null)
            {
                var data = ScriptableObject.CreateAsset(dataType);
                data.name = name;
                cache[file] = data;
                build.Populate(data, dataType, j, typeKey);
                Defaults(data, 0);
                build.FillArt(data);
                ScriptableObject.Loaded(data);
                return data;
            }
            var root = build.Object(j, null, name);
            cache[file] = root;
            build.Finish();
            return root;
        }

        static JObject Parse(string file)
        {
            try
            {
                return JObject.Parse(System.IO.File.ReadAllText(file));
            }
            catch (Newtonsoft.Json.JsonException e)
            {
                throw new FormatException(file + ": " + e.Message, e);
            }
        }

        static Object BlankPrefab(string path, Type type)
        {
            var build = new Build(path);
            var go = new GameObject(LastPart(path), true);
            if (type == typeof(RectTransform))
                go.AddComponent<RectTransform>();
            else if (type != typeof(Transform))
                go.AddComponent(type);
            build.objects.Add(go);
            build.Finish();
            return go;
        }

        static Object BlankArt(Type type, string name)
        {
            var art = (Object)Activator.CreateInstance(type, true);
            art.name = name;
            return art;
        }

        static object New(Type t, object existing)
        {
            if (t.IsValueType)
                return existing ?? Activator.CreateInstance(t);
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return existing ?? RuntimeHelpers.GetUninitializedObject(t);
        }

        // As Unity's serializer leaves them: no serialized string, array, list or serializable class value is null.
        static void Defaults(object target, int depth)
        {
            if (depth > MaxDepth)
                return;
            foreach (var field in Serialization.Fields(target.GetType()))
            {
                var t = field.FieldType;
                if (t.IsPrimitive || t.IsEnum || typeof(Object).IsAssignableFrom(t))
                    continue;
                var value = Default(field.GetValue(target), t, depth);
                if (value != null)
                    field.SetValue(target, value);
            }
        }

        static object Default(object value, Type t, int depth)
        {
            if (t == typeof(string))
                return value ?? "";
            var list = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
            if (t.IsArray || list)
            {
                var element = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = (IList)(value ?? (t.IsArray ? Array.CreateInstance(element, 0) : Activator.CreateInstance(t)));
                if (!element.IsPrimitive && !element.IsEnum && !typeof(Object).IsAssignableFrom(element))
                {
                    for (int i = 0; i < items.Count; i++)
                        items[i] = Default(items[i], element, depth + 1);
                }
                return items;
            }
            if (!Serialization.IsSerializable(t, false))
                return value;
            value = value ?? New(t, null);
            Defaults(value, depth + 1);
            return value;
        }

        // Scenes/<name>.json, or null.
        internal static string SceneFile(string name)
        {
            var folder = Folder("Scenes");
            var file = folder == null || string.IsNullOrEmpty(name) ? null : Path.Combine(folder, name + ".json");
            return file != null && System.IO.File.Exists(file) ? file : null;
        }

        // Scene roots built from its file, not yet live.
        internal static List<GameObject> BuildScene(string name)
        {
            var file = SceneFile(name);
            var j = Parse(file);
            var build = new Build(file) { scene = true };
            if (j["objects"] is JArray objects)
            {
                foreach (var o in objects)
                    build.Object((JObject)o, null, "GameObject");
            }
            build.Finish();
            return build.roots;
        }

        // One prefab, data asset or scene being built: objects first, then field values (so "#" references find them), then blanks.
        sealed class Build
        {
            readonly string file;
            internal bool scene;
            internal readonly List<GameObject> roots = new List<GameObject>();
            internal readonly List<GameObject> objects = new List<GameObject>();
            readonly List<(Component component, JObject values, string typeKey)> values = new List<(Component, JObject, string)>();
            readonly HashSet<(object, MemberInfo)> set = new HashSet<(object, MemberInfo)>(new PairComparer());

            internal Build(string file)
            {
                this.file = file;
            }

            internal GameObject Object(JObject j, Transform parent, string defaultName)
            {
                var go = new GameObject((string)j["name"] ?? defaultName, true);
                if (parent == null)
                {
                    if (roots.Count == 0 || scene)
                        roots.Add(go);
                }
                else
                {
                    go.transform.SetParent(parent, false);
                }
                objects.Add(go);
                // A component already there (the Transform, one added by [RequireComponent]) is used, not added twice.
                var mine = new List<Component>();
                foreach (JObject c in j["components"] as JArray ?? new JArray())
                {
                    var typeKey = c["$type"] != null ? "$type" : "type";
                    var type = FindType((string)c[typeKey]);
                    if (type == null || !typeof(Component).IsAssignableFrom(type))
                        throw new FormatException($"{file}: unknown component type '{c[typeKey]}'");
                    var component = go.GetComponents(type).FirstOrDefault(x => !mine.Contains(x)) ?? go.AddComponent(type);
                    if (component == null)
                        throw new FormatException($"{file}: cannot add a {type.FullName}");
                    mine.Add(component);
                    values.Add((component, c, typeKey));
                }
                if (j["layer"] != null)
                    go.layer = (int)j["layer"];
                if (j["tag"] != null)
                    go.tag = (string)j["tag"];
                if (j["position"] != null)
                    go.transform.localPosition = (Vector3)Convert(j["position"], typeof(Vector3), null, "position");
                if (j["rotation"] != null)
                    go.transform.localRotation = (Quaternion)Convert(j["rotation"], typeof(Quaternion), null, "rotation");
                if (j["scale"] != null)
                    go.transform.localScale = (Vector3)Convert(j["scale"], typeof(Vector3), null, "scale");
                if (j["children"] is JArray children)
                {
                    foreach (JObject child in children)
                        Object(child, go.transform, "GameObject");
                }
                if (j["active"] != null && !(bool)j["active"])
                    go.SetActive(false);
                return go;
            }

            internal void Finish()
            {
                foreach (var (component, j, typeKey) in values)
                    Populate(component, component.GetType(), j, typeKey);
                foreach (var go in objects.ToList())
                {
                    foreach (var component in go.GetComponents<Component>())
                        FillBlanks(component, 0, new List<Type> { component.GetType() });
                }
            }

            internal void Populate(object target, Type type, JObject j, string skip)
            {
                foreach (var p in j.Properties())
                {
                    if (p.Name == skip)
                        continue;
                    var field = Serialization.Fields(type).FirstOrDefault(f => f.Name == p.Name);
                    if (field != null)
                    {
                        field.SetValue(target, Convert(p.Value, field.FieldType, field.GetValue(target), p.Name));
                        set.Add((target, field));
                        continue;
                    }
                    var property = type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public);
                    if (property != null && property.CanWrite)
                    {
                        property.SetValue(target, Convert(p.Value, property.PropertyType, property.CanRead ? property.GetValue(target) : null, p.Name));
                        continue;
                    }
                    Debug.LogWarning($"{file}: {type.FullName} has no serialized field '{p.Name}'");
                }
            }

            object Convert(JToken v, Type t, object existing, string name)
            {
                if (v.Type == JTokenType.Null)
                    return t.IsValueType ? Activator.CreateInstance(t) : null;
                if (typeof(UnityEventBase).IsAssignableFrom(t))
                    return Event(v, t, existing);
                if (typeof(Object).IsAssignableFrom(t) || t.IsInterface)
                    return Reference(v, t);
                if (t.IsEnum)
                    return v.Type == JTokenType.String ? Enum.Parse(t, (string)v, true) : Enum.ToObject(t, v.ToObject<long>());
                if (t == typeof(string))
                    return v.Type == JTokenType.String ? (string)v : v.ToString();
                if (t.IsPrimitive || t == typeof(decimal))
                    return v.ToObject(t);
                if (t == typeof(Quaternion) && v is JArray euler && euler.Count == 3)
                    return Quaternion.Euler((float)euler[0], (float)euler[1], (float)euler[2]);
                if (t.IsArray && v is JArray items)
                {
                    var element = t.GetElementType();
                    var array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++)
                        array.SetValue(Convert(items[i], element, null, name), i);
                    return array;
                }
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && v is JArray list)
                {
                    var element = t.GetGenericArguments()[0];
                    var result = (IList)Activator.CreateInstance(t);
                    foreach (var item in list)
                        result.Add(Convert(item, element, null, name));
                    return result;
                }
                if (v is JArray numbers)
                {
                    var ctor = t.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == numbers.Count && c.GetParameters().All(p => p.ParameterType.IsPrimitive));
                    if (ctor != null)
                        return ctor.Invoke(ctor.GetParameters().Select((p, i) => numbers[i].ToObject(p.ParameterType)).ToArray());
                }
                if (v is JObject fields)
                {
                    var value = New(t, existing);
                    Populate(value, t, fields, null);
                    FillArt(value);
                    return value;
                }
                throw new FormatException($"{file}: cannot read {v.ToString(Newtonsoft.Json.Formatting.None)} as {t.Name} ('{name}')");
            }

            // "@path" (an asset under Resources) or "#Path" (an object of this prefab or scene), as the requested type.
            object Reference(JToken v, Type t)
            {
                var s = v.Type == JTokenType.String ? (string)v : null;
                Object result = null;
                if (s != null && s.StartsWith("@"))
                {
                    var path = Normalize(s.Substring(1));
                    if (path.StartsWith("Resources/", StringComparison.OrdinalIgnoreCase))
                        path = path.Substring("Resources/".Length);
                    result = Load(path, t);
                }
                else if (s != null && s.StartsWith("#"))
                {
                    var go = Find(s.Substring(1));
                    result = go == null ? null : t == typeof(GameObject) || t == typeof(Object) ? go : go.GetComponent(t);
                }
                else
                {
                    throw new FormatException($"{file}: a reference is \"@path\" or \"#Path\", not {v.ToString(Newtonsoft.Json.Formatting.None)}");
                }
                if (result == null)
                    Debug.LogWarning($"{file}: reference {s} finds no {t.Name}");
                return result;
            }

            GameObject Find(string path)
            {
                path = path.Trim('/');
                var parts = path.Length == 0 ? new string[0] : path.Split('/');
                GameObject go;
                int start;
                if (scene)
                {
                    if (parts.Length == 0)
                        return null;
                    go = roots.FirstOrDefault(r => r.name == parts[0]);
                    start = 1;
                }
                else
                {
                    go = roots.FirstOrDefault();
                    start = 0;
                }
                for (int i = start; i < parts.Length && go != null; i++)
                {
                    var t = go.transform;
                    go = null;
                    for (int c = 0; c < t.childCount; c++)
                    {
                        if (t.GetChild(c).name == parts[i])
                        {
                            go = t.GetChild(c).gameObject;
                            break;
                        }
                    }
                }
                return go;
            }

            // A list of persistent listeners {"target", "method", "arg"}; the event finds the method on the target's components, then on the GameObject.
            object Event(JToken v, Type t, object existing)
            {
                var e = (UnityEventBase)(existing ?? Activator.CreateInstance(t, true));
                foreach (JObject l in v as JArray ?? new JArray(v))
                {
                    var go = Reference(l["target"], typeof(GameObject)) as GameObject;
                    var method = (string)l["method"];
                    if (go == null)
                        continue;
                    var receivers = go.GetComponents<Component>().Cast<object>().Append(go);
                    var hasArg = l["arg"] != null;
                    object arg = null;
                    if (hasArg)
                    {
                        var m = receivers.SelectMany(r => r.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == 1);
                        arg = m != null ? Convert(l["arg"], m.GetParameters()[0].ParameterType, null, method) : (l["arg"] as JValue)?.Value;
                    }
                    else if (!receivers.Any(r => r.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Any(x => x.Name == method)))
                    {
                        Debug.LogWarning($"{file}: no method {method} on {go.name}");
                    }
                    e.AddPersistent(go, method, arg, hasArg);
                }
                return e;
            }

            // Unset single references: a component or GameObject becomes a child named after the field, art an empty asset.
            void FillBlanks(Component component, int depth, List<Type> chain)
            {
                if (component == null)
                    return;
                Defaults(component, 0);
                foreach (var field in Serialization.Fields(component.GetType()))
                {
                    var t = field.FieldType;
                    if (!Visible(field) || set.Contains((component, field)) || !typeof(Object).IsAssignableFrom(t) || field.GetValue(component) as Object != null)
                        continue;
                    if (IsArt(t))
                    {
                        field.SetValue(component, BlankArt(t, field.Name));
                    }
                    else if (t == typeof(GameObject))
                    {
                        var child = new GameObject(field.Name, true);
                        child.transform.SetParent(component.transform, false);
                        field.SetValue(component, child);
                    }
                    else if (IsBlankComponent(t) && depth < MaxBlankDepth && !chain.Contains(t))
                    {
                        // Blank components nest at most MaxBlankDepth (3) levels down. chain stops
                        // a type from being made again inside its own blank: a field of type A on
                        // a component of type A, or on any blank made beneath one, stays null.
                        var child = new GameObject(field.Name, true);
                        child.transform.SetParent(component.transform, false);
                        var blank = t == typeof(Transform) ? child.transform : t == typeof(RectTransform) ? child.AddComponent<RectTransform>() : child.AddComponent(t);
                        field.SetValue(component, blank);
                        chain.Add(t);
                        foreach (var c in child.GetComponents<Component>())
                            FillBlanks(c, depth + 1, chain);
                        chain.RemoveAt(chain.Count - 1);
                    }
                }
            }

            // Art fields of a data asset or a nested serializable value that the file did not set.
            internal void FillArt(object target)
            {
                // As with components, Unity would leave these fields null. Here each visible art
                // field that is still unset gets an empty asset named after the field.
                foreach (var field in Serialization.Fields(target.GetType()))
                {
                    if (Visible(field) && IsArt(field.FieldType) && !set.Contains((target, field)) && field.GetValue(target) as Object == null)
                        field.SetValue(target, BlankArt(field.FieldType, field.Name));
                }
            }
        }

        sealed class PairComparer : IEqualityComparer<(object, MemberInfo)>
        {
            public bool Equals((object, MemberInfo) a, (object, MemberInfo) b)
            {
                return ReferenceEquals(a.Item1, b.Item1) && a.Item2 == b.Item2;
            }

            public int GetHashCode((object, MemberInfo) p)
            {
                return RuntimeHelpers.GetHashCode(p.Item1) * 31 + p.Item2.GetHashCode();
            }
        }
    }
}
