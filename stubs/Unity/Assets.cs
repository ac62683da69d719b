// Plain stand-in for Unity's asset side: Addressables (UnityEngine.AddressableAssets, UnityEngine.ResourceManagement),
// prefabs and scenes (UnityEngine.SceneManagement) and the editor (UnityEditor). An address is a path under Assets/
// without its extension; a prefab or scene is JSON: {"name", "position", "layer", "tag", "components": [...], "children": [...]}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using UnityEngine.AddressableAssets;
using UnityEngine.InputSystem;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine
{
    internal static class Prefabs
    {
        private static readonly JsonSerializerOptions Options = new() { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };

        public static object Load(string address, Type type)
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Assets", Path.GetDirectoryName(address) ?? "");
            var file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(address) + ".*").SingleOrDefault() : null;
            if (file == null)
                return Activator.CreateInstance(type) is Object placeholder ? Named(placeholder, address) : null;

            var text = File.ReadAllText(file);
            if (type == typeof(InputActionAsset))
                return Named(InputActionAsset.FromJson(text), address);

            var json = JsonDocument.Parse(text).RootElement;
            if (type == typeof(GameObject))
                return new GameObject(json.GetProperty("name").GetString(), false) { prefab = json };

            var asset = (Object)Activator.CreateInstance(type);
            Populate(asset, json, null);
            return Named(asset, Path.GetFileNameWithoutExtension(file));
        }

        private static Object Named(Object asset, string name)
        {
            asset.name = name;
            return asset;
        }

        public static GameObject Instantiate(JsonElement json, Transform parent)
        {
            var awakening = new List<Component>();
            var root = Build(json, parent, awakening);
            foreach (var component in awakening)
                Engine.Call(component, "Awake");
            return root;
        }

        private static GameObject Build(JsonElement json, Transform parent, List<Component> awakening)
        {
            var gameObject = new GameObject(json.GetProperty("name").GetString());
            gameObject.transform.SetParent(parent);
            if (json.TryGetProperty("position", out var position))
                gameObject.transform.position = position.Deserialize<Vector3>(Options);
            if (json.TryGetProperty("layer", out var layer))
                gameObject.layer = LayerMask.NameToLayer(layer.GetString());
            if (json.TryGetProperty("tag", out var tag))
                gameObject.tag = tag.GetString();

            var components = json.TryGetProperty("components", out var list) ? list.EnumerateArray().ToArray() : Array.Empty<JsonElement>();
            var added = components.Select(x => gameObject.AddUnawakened(FindType(x.GetProperty("type").GetString()))).ToArray();
            for (int i = 0; i < added.Length; i++)
                Populate(added[i], components[i], gameObject);
            awakening.AddRange(added);

            if (json.TryGetProperty("children", out var children))
                foreach (var child in children.EnumerateArray())
                    Build(child, gameObject.transform, awakening);
            return gameObject;
        }

        // Sets public and [SerializeField] fields from the JSON's same-named properties.
        private static void Populate(Object target, JsonElement json, GameObject owner)
        {
            foreach (var property in json.EnumerateObject())
            {
                var field = FindField(target.GetType(), property.Name);
                field?.SetValue(target, Convert(property.Value, field.FieldType, owner));
            }
        }

        private static FieldInfo FindField(Type type, string name)
            => type == null ? null : type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) ?? FindField(type.BaseType, name);

        private static object Convert(JsonElement value, Type type, GameObject owner)
        {
            if (typeof(Component).IsAssignableFrom(type))
                return owner.GetComponent(FindType(value.GetString()));
            if (typeof(Object).IsAssignableFrom(type))
                return Load(value.GetString(), type);
            if (type == typeof(AssetReference))
                return new AssetReference(value.GetString());
            return value.Deserialize(type, Options);
        }

        private static Type FindType(string fullName)
            => AppDomain.CurrentDomain.GetAssemblies().Select(x => x.GetType(fullName)).First(x => x != null);
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public struct AsyncOperationHandle<TObject>
    {
        public Task<TObject> Task { get; internal set; }
        public TObject Result => Task.Result;
    }
}

namespace UnityEngine.AddressableAssets
{
    public class AssetReference
    {
        public AssetReference(string guid) => RuntimeKey = guid;

        public object RuntimeKey { get; }
    }

    public static class Addressables
    {
        // Loads complete on a later frame, never at once.
        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            var address = (string)(key is AssetReference reference ? reference.RuntimeKey : key);
            return new AsyncOperationHandle<TObject> { Task = Engine.NextFrame(() => (TObject)Prefabs.Load(address, typeof(TObject))) };
        }

        // A label is a folder under Assets/: every asset in it.
        public static AsyncOperationHandle<IList<TObject>> LoadAssetsAsync<TObject>(object key, Action<TObject> callback)
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Assets", (string)key);
            return new AsyncOperationHandle<IList<TObject>>
            {
                Task = Engine.NextFrame<IList<TObject>>(() => Directory.GetFiles(folder).Order()
                    .Select(x => (TObject)Prefabs.Load(Path.Combine((string)key, Path.GetFileNameWithoutExtension(x)), typeof(TObject)))
                    .ToList())
            };
        }

        public static void Release<TObject>(TObject obj)
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public class AsyncOperation
    {
        internal Task task;
    }

    public struct Scene
    {
        public string path { get; internal set; }
        public bool isLoaded => SceneManager.loaded.ContainsKey(path);

        public GameObject[] GetRootGameObjects() => SceneManager.loaded[path].ToArray();
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, string> registered = new();
        internal static readonly Dictionary<string, List<GameObject>> loaded = new();

        // The host's part: a scene's content (a JSON list of objects), as the editor would hold it.
        public static void RegisterScene(string path, string json) => registered[path] = json;

        public static Scene GetSceneByPath(string scenePath) => new() { path = scenePath };

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => new()
        {
            task = Engine.NextFrame(() => loaded[sceneName] = JsonDocument.Parse(registered[sceneName]).RootElement.EnumerateArray()
                .Select(x => Prefabs.Instantiate(x, null)).ToList())
        };

        public static AsyncOperation UnloadSceneAsync(string sceneName) => new()
        {
            task = Engine.NextFrame(() =>
            {
                loaded.Remove(sceneName, out var roots);
                roots.ForEach(Object.Destroy);
                return true;
            })
        };
    }
}

namespace UnityEditor
{
    [AttributeUsage(AttributeTargets.Class)]
    public class InitializeOnLoadAttribute : Attribute
    {
    }

    public class SceneAsset : UnityEngine.Object
    {
    }

    public static class AssetDatabase
    {
        public static T LoadAssetAtPath<T>(string assetPath) where T : UnityEngine.Object, new()
            => UnityEngine.SceneManagement.SceneManager.registered.ContainsKey(assetPath) ? new T { name = assetPath } : null;

        public static string GetAssetPath(UnityEngine.Object assetObject) => assetObject.name;
    }

    [Flags]
    public enum StaticEditorFlags
    {
        ContributeGI = 1,
        BatchingStatic = 4
    }

    public static class GameObjectUtility
    {
        public static StaticEditorFlags GetStaticEditorFlags(UnityEngine.GameObject go) => (StaticEditorFlags)go.staticFlags;
        public static void SetStaticEditorFlags(UnityEngine.GameObject go, StaticEditorFlags flags) => go.staticFlags = (int)flags;
    }

    public static class Unwrapping
    {
        // Lightmap UVs are baked by the editor; nothing to bake here.
        public static void GenerateSecondaryUVSet(UnityEngine.Mesh src)
        {
        }
    }
}

namespace UnityEditor.SceneManagement
{
    public static class EditorSceneManager
    {
        public static SceneAsset playModeStartScene { get; set; }
    }
}
