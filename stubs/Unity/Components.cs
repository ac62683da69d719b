// Plain stand-in for Unity's built-in components, physics, rendering (no shader runs here) and audio.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Camera : Behaviour
{
}

public class Canvas : Behaviour
{
    public Camera worldCamera { get; set; }
}

public class AudioListener : Behaviour
{
}

public class AudioResource : Object
{
}

public class AudioSource : Behaviour
{
    public float spatialBlend { get; set; }
    public AudioResource resource { get; set; }

    public void Stop()
    {
    }
}

public class Collider : Behaviour
{
    /// <summary>
    /// A collider other than BoxCollider is a zero-size box at its position, so a MeshCollider's
    /// mesh is never hit, unlike Unity.
    /// </summary>
    internal virtual (Vector3 min, Vector3 max) Box => (transform.position, transform.position);
}

public class BoxCollider : Collider
{
    public Vector3 center;
    public Vector3 size = Vector3.one;

    internal override (Vector3 min, Vector3 max) Box
        => (transform.position + center - size / 2f, transform.position + center + size / 2f);
}

public class MeshCollider : Collider
{
    public Mesh sharedMesh { get; set; }
}

public struct RaycastHit
{
    public Vector3 point;
    public Vector3 normal;
    public float distance;
    public Vector2 textureCoord;
    public Collider collider;
    public Transform transform => collider.transform;
}

public struct LayerMask
{
    private static readonly List<string> Names = new() { "Default" };

    public int value;

    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new() { value = value };

    public static int NameToLayer(string layerName)
    {
        // An unknown name is added as a new layer instead of giving -1 as in Unity.
        if (!Names.Contains(layerName))
            Names.Add(layerName);
        return Names.IndexOf(layerName);
    }

    public static int GetMask(params string[] layerNames) => layerNames.Sum(x => 1 << NameToLayer(x));
}

public static class Physics
{
    // Against the live colliders' boxes: the nearest hit within maxDistance on the masked layers.
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = -1)
    {
        hitInfo = default;
        foreach (var collider in GameObject.Live.SelectMany(x => x.components.OfType<Collider>()))
        {
            if (!collider.enabled || (layerMask & (1 << collider.gameObject.layer)) == 0)
                continue;

            var (min, max) = collider.Box;
            // Because near starts at 0, a ray that begins inside a box hits it at distance 0 with
            // a zero normal, where Unity reports no hit.
            float near = 0f, far = hitInfo.collider ? hitInfo.distance : maxDistance;
            var normal = Vector3.zero;
            var missed = false;
            for (int axis = 0; axis < 3 && !missed; axis++)
            {
                var axisNormal = axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward;
                float t1 = (min[axis] - origin[axis]) / direction[axis], t2 = (max[axis] - origin[axis]) / direction[axis];
                if (MathF.Min(t1, t2) > near)
                {
                    near = MathF.Min(t1, t2);
                    normal = direction[axis] > 0 ? -axisNormal : axisNormal;
                }

                far = MathF.Min(far, MathF.Max(t1, t2));
                missed = near > far;
            }

            if (!missed)
                hitInfo = new RaycastHit { point = origin + direction * near, normal = normal, distance = near, collider = collider };
        }

        return hitInfo.collider;
    }
}

public class Texture : Object
{
    internal Color color;
}

public class Texture2D : Texture
{
    public static Texture2D whiteTexture { get; } = new() { color = Color.white };
    public static Texture2D blackTexture { get; } = new() { color = Color.black };
}

public enum RenderTextureFormat
{
    ARGB32
}

public enum TextureFormat
{
    RGBA32
}

public class RenderTexture : Texture
{
    internal readonly int pixels;

    public RenderTexture(int width, int height, int depth, RenderTextureFormat format) => pixels = width * height;

    public bool Create() => true;

    public void Release()
    {
    }
}

public class Shader : Object
{
    /// <summary>
    /// Never null: any name gives a new shader, where Unity returns null for a shader it cannot
    /// find.
    /// </summary>
    public static Shader Find(string name) => new() { name = name };
    public static int PropertyToID(string name) => name.GetHashCode();
}

public class Material : Object
{
    private readonly Dictionary<int, object> _properties = new();

    public Material(Shader shader)
    {
    }

    public void SetFloat(int nameID, float value) => _properties[nameID] = value;
    public void SetVector(int nameID, Vector2 value) => _properties[nameID] = value;
    public void SetTexture(int nameID, Texture value) => _properties[nameID] = value;
    public float GetFloat(int nameID) => _properties.TryGetValue(nameID, out var value) ? (float)value : 0f;
    public Texture GetTexture(int nameID) => _properties.GetValueOrDefault(nameID) as Texture;
}

public class MeshRenderer : Behaviour
{
    private Material _material;

    public Material material => _material ??= new Material(null);
}

public class MeshFilter : Component
{
    public Mesh sharedMesh { get; set; }
}

public static class Graphics
{
    public static void Blit(Texture source, RenderTexture dest) => dest.color = source.color;

    // The material's shader would draw here; it cannot run in this stand-in, so the target stays as it was.
    public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
    {
    }
}

public class Mesh : Object
{
    private List<int[]> _subMeshes = new() { Array.Empty<int>() };

    public Vector3[] vertices { get; set; } = Array.Empty<Vector3>();
    public Vector3[] normals { get; set; } = Array.Empty<Vector3>();
    public Vector2[] uv { get; set; } = Array.Empty<Vector2>();
    public Vector2[] uv3 { get; set; } = Array.Empty<Vector2>();
    public Rendering.IndexFormat indexFormat { get; set; }
    public bool isReadable { get; private set; } = true;
    public int vertexCount => vertices.Length;

    public int[] triangles
    {
        get => _subMeshes.SelectMany(x => x).ToArray();
        set => _subMeshes = new() { value };
    }

    public int subMeshCount
    {
        get => _subMeshes.Count;
        set => _subMeshes = Enumerable.Repeat(Array.Empty<int>(), value).ToList();
    }

    public int[] GetTriangles(int submesh) => _subMeshes[submesh];
    public void SetTriangles(List<int> triangles, int submesh) => _subMeshes[submesh] = triangles.ToArray();
    public void SetVertices(List<Vector3> inVertices) => vertices = inVertices.ToArray();
    public void SetNormals(List<Vector3> inNormals) => normals = inNormals.ToArray();
    public void UploadMeshData(bool markNoLongerReadable) => isReadable = !markNoLongerReadable;

    // Channels 0 (uv) and 2 (uv3) are kept
    public void SetUVs(int channel, List<Vector2> uvs)
    {
        if (channel == 0)
            uv = uvs.ToArray();
        else if (channel == 2)
            uv3 = uvs.ToArray();
    }

    public void Clear()
    {
        vertices = normals = Array.Empty<Vector3>();
        uv = uv3 = Array.Empty<Vector2>();
        _subMeshes = new() { Array.Empty<int>() };
    }

    public void RecalculateBounds()
    {
    }

    /// <summary>
    /// Empty, like RecalculateBounds and RecalculateTangents, so normals stay as set, unlike Unity,
    /// which computes them from the triangles.
    /// </summary>
    public void RecalculateNormals()
    {
    }

    public void RecalculateTangents()
    {
    }
}
