// Plain stand-in for Unity's assets: Addressables (an address is a path under Assets/ without its extension), prefabs
// and scene objects as JSON {"name", "position", "layer", "components", "children"}, scenes and the editor.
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

        // An asset the project lacks (art) is a blank placeholder.
        public static object Load(string address, Type type)
        {
            var root = Path.Combine(AppContext.BaseDirectory, "Assets");
            var file = Directory.GetFiles(root, "*", SearchOption.AllDirectories).SingleOrDefault(x => Path.ChangeExtension(x, null) == Path.Combine(root, address));
            var text = file == null ? "{}" : File.ReadAllText(file);
            if (type == typeof(InputActionAsset))
                return InputActionAsset.FromJson(text);

            var json = JsonDocument.Parse(text).RootElement;
            if (type == typeof(GameObject))
            {
                var prefab = new GameObject(json.GetProperty("name").GetString()) { prefab = json };
                GameObject.Live.Remove(prefab);
                return prefab;
            }

            var asset = (Object)Activator.CreateInstance(type);
            asset.name = address;
            Populate(asset, json, null);
            return asset;
        }

        // Builds the whole object first, then wakes its components.
        public static GameObject Instantiate(JsonElement json, Transform parent)
        {
            var awakening = new List<Component>();
            var root = Build(json, parent, awakening);
            awakening.ForEach(x => Engine.Call(x, "Awake"));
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

            var components = json.GetProperty("components").EnumerateArray().ToArray();
            var added = components.Select(x => gameObject.AddUnawakened(FindType(x.GetProperty("type").GetString()))).ToArray();
            for (int i = 0; i < added.Length; i++)
                Populate(added[i], components[i], gameObject);
            awakening.AddRange(added);

            if (json.TryGetProperty("children", out var children))
                foreach (var child in children.EnumerateArray())
                    Build(child, gameObject.transform, awakening);
            return gameObject;
        }

        // Public and [SerializeField] fields from the same-named properties; a Component field names a component of the object.
        private static void Populate(Object target, JsonElement json, GameObject owner)
        {
            foreach (var property in json.EnumerateObject())
            {
                FieldInfo field = null;
                for (var type = target.GetType(); field == null && type != null; type = type.BaseType)
                    field = type.GetField(property.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);

                var fieldType = field?.FieldType;
                field?.SetValue(target, typeof(Component).IsAssignableFrom(fieldType) ? owner.GetComponent(FindType(property.Value.GetString()))
                    : typeof(Object).IsAssignableFrom(fieldType) ? Load(property.Value.GetString(), fieldType)
                    : fieldType == typeof(AssetReference) ? new AssetReference(property.Value.GetString())
                    : property.Value.Deserialize(fieldType, Options));
            }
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
        /// <summary>
        /// LoadAssetAsync uses the string as an asset address, whereas in Addressables the runtime
        /// key of an AssetReference is a GUID.
        /// </summary>
        public AssetReference(string guid) => RuntimeKey = guid;

        public object RuntimeKey { get; }
    }

    // Loads complete on a later frame, never at once.
    public static class Addressables
    {
        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key) => new()
        {
            Task = Engine.NextFrame(() => (TObject)Prefabs.Load((string)((key as AssetReference)?.RuntimeKey ?? key), typeof(TObject)))
        };

        // A label is a folder under Assets/: every asset in it.
        public static AsyncOperationHandle<IList<TObject>> LoadAssetsAsync<TObject>(object key, Action<TObject> callback) => new()
        {
            Task = Engine.NextFrame<IList<TObject>>(() => Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Assets", (string)key)).Order()
                .Select(x => (TObject)Prefabs.Load(Path.Combine((string)key, Path.GetFileNameWithoutExtension(x)), typeof(TObject))).ToList())
        };

        /// <summary>
        /// Does nothing, unlike Addressables, where releasing lowers the reference count and can
        /// unload the asset.
        /// </summary>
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

        /// <summary>
        /// Gives the objects made when the scene loaded, including any destroyed since, and not the
        /// current roots as Unity does.
        /// </summary>
        public GameObject[] GetRootGameObjects() => SceneManager.loaded[path].ToArray();
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, string> registered = new();
        internal static readonly Dictionary<string, List<GameObject>> loaded = new();

        // The host's part: a scene's content, a JSON list of objects, as the editor holds it.
        public static void RegisterScene(string path, string json) => registered[path] = json;

        public static Scene GetSceneByPath(string scenePath) => new() { path = scenePath };

        /// <summary>
        /// The mode is ignored, so a Single load leaves other loaded scenes in place, while Unity
        /// unloads them.
        /// </summary>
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
                return roots;
            })
        };
    }
}

namespace UnityEditor
{
    /// <summary>
    /// Nothing here reads this attribute, so a marked class's static constructor is not run at load
    /// as it is in the Unity editor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class InitializeOnLoadAttribute : Attribute
    {
    }

    public class SceneAsset : UnityEngine.Object
    {
    }

    public static class AssetDatabase
    {
        /// <summary>
        /// Only a registered scene path yields an asset, a new T named by that path, which
        /// GetAssetPath then returns; other paths give null.
        /// </summary>
        public static T LoadAssetAtPath<T>(string assetPath) where T : UnityEngine.Object, new()
            => UnityEngine.SceneManagement.SceneManager.registered.ContainsKey(assetPath) ? new T { name = assetPath } : null;

        public static string GetAssetPath(UnityEngine.Object assetObject) => assetObject.name;
    }

    [Flags]
    public enum StaticEditorFlags
    {
        ContributeGI = 1
    }

    public static class GameObjectUtility
    {
        public static StaticEditorFlags GetStaticEditorFlags(UnityEngine.GameObject go) => (StaticEditorFlags)go.staticFlags;
        public static void SetStaticEditorFlags(UnityEngine.GameObject go, StaticEditorFlags flags) => go.staticFlags = (int)flags;
    }

    public static class Unwrapping
    {
        /// <summary>
        /// Empty, so no secondary UV set is generated, unlike the Unity editor.
        /// </summary>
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
