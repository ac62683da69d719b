using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Code.D.Cleaning.CleanTools;
using TinyGoose.Tremble;
using R3;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;
using UnityEngine.Rendering;
using Debug = UnityEngine.Debug;
using Mesh = UnityEngine.Mesh;
using Object = UnityEngine.Object;
using Vector3 = UnityEngine.Vector3;

namespace Code.D.Cleaning
{
    [BrushEntity("CleanableSurface", group: "Cleanable")]
    public class CleanableSurface : Cleanable, IOnImportFromMapEntity
    {
        private const int CalcResolution = 64;
        private const float MaskUvPadding = 0.08f;
        private const float WeldEpsilon = .0005f; // adjacent-vertex dedup tolerance (meters)
        private const float CoplanarDotThreshold = 0.999f; // cos of the limit angle between normals
        private const float FlatNormalThreshold = 0.999f; // cos of threshold between normal and Up

        private static readonly int MaskMap = Shader.PropertyToID("_Mask");
        private static readonly int DrawPosition = Shader.PropertyToID("_DrawPosition");
        private static readonly int DrawRadius = Shader.PropertyToID("_DrawRadius");
        private static readonly int ToolDirtiness = Shader.PropertyToID("_ToolDirtiness");
        private static readonly int BrushTex = Shader.PropertyToID("_BrushTex");
        private static readonly int DrawAngleX = Shader.PropertyToID("_DrawAngleX");
        private static readonly int DrawAngleY = Shader.PropertyToID("_DrawAngleY");

        [SerializeField] private float cleanedThreshold = .7f;


        private RenderTexture _maskRT;
        private RenderTexture _calcRT;
        private Material _brushMaterial;
        private Material _renderMaterial;
        private bool _onProcess;
        private UniTask _calculationOperation;


        void Awake()
        {
            gameObject.tag = "CleanableSurface";
            // Best performance maybe 512? 1024 has same perf. mb interesting adding that in settings
            _maskRT = new RenderTexture(1024, 1024, 0, RenderTextureFormat.ARGB32);
            _maskRT.Create();
            Graphics.Blit(Texture2D.whiteTexture, _maskRT);

            // Calculation RT, no depth needed
            _calcRT = new RenderTexture(CalcResolution, CalcResolution, 0, RenderTextureFormat.ARGB32);
            _calcRT.Create();

            _brushMaterial = new Material(Shader.Find("Unlit/BrushPainter"));
            if (!TryGetComponent(out MeshRenderer meshRenderer))
                return;

            _renderMaterial = meshRenderer.material;
            _renderMaterial.SetTexture(MaskMap, _maskRT);
        }


        public void Clean(RaycastHit hit, TryapkaUsageInfo tryapkaUsageInfo, Transform playerCamera)
        {
            if (Cleaned.CurrentValue)
                return;

            // === Position UV for BrushPainter ===
            var uv = hit.textureCoord;

            // === Angle from the wide direction of the mop ===
            var hitToPlayer = playerCamera.position - hit.point;
            var toolWideAxis = Vector3.ProjectOnPlane(hitToPlayer, hit.normal);
            if (toolWideAxis.sqrMagnitude < 1e-4f)
                toolWideAxis = Vector3.ProjectOnPlane(playerCamera.up, hit.normal);

            toolWideAxis.Normalize();

            var localWide = hit.transform.InverseTransformDirection(toolWideAxis);

            ComputeTangentBasis(hit.transform.InverseTransformDirection(hit.normal).normalized, out var worldTangent, out var worldBitangent);

            float angleY = Vector3.Dot(localWide, worldTangent);
            float angleX = Vector3.Dot(localWide, worldBitangent);

            _brushMaterial.SetVector(DrawPosition, uv);
            _brushMaterial.SetFloat(DrawRadius, tryapkaUsageInfo.Radius);
            _brushMaterial.SetFloat(DrawAngleX, angleX);
            _brushMaterial.SetFloat(DrawAngleY, angleY);
            _brushMaterial.SetFloat(ToolDirtiness, tryapkaUsageInfo.Dirtiness);
            _brushMaterial.SetTexture(BrushTex, tryapkaUsageInfo.BrushTexture);

            Graphics.Blit(Texture2D.blackTexture, _maskRT, _brushMaterial, 0);

            if (_calculationOperation.Status != UniTaskStatus.Pending)
                _calculationOperation = CalculateCleanPercentage();
        }


        // axisU = cross(up, normal): horizontal along the surface. If the normal is straight up, axisU = right
        // axisV = cross(normal, axisU): up along the surface.
        private static void ComputeTangentBasis(Vector3 normal, out Vector3 axisU, out Vector3 axisV)
        {
            if (Mathf.Abs(normal.y) > FlatNormalThreshold)
            {
                axisU = Vector3.right;
                axisV = Vector3.forward;
            }
            else
            {
                axisU = Vector3.Cross(Vector3.up, normal).normalized;
                axisV = Vector3.Cross(normal, axisU);
            }
        }

        // Not using coroutines, there's native delay from game-logic compared to mouse input
        // Also calculations can be prevented when clicking to the air (from widget the often calls)
        private async UniTask CalculateCleanPercentage()
        {
            if (!_maskRT || _onProcess)
                return;

            _onProcess = true;
            Graphics.Blit(_maskRT, _calcRT);

            var cancelToken = this.GetCancellationTokenOnDestroy();
            var request = AsyncGPUReadback.Request(_calcRT, 0, TextureFormat.RGBA32);

            await request.ToUniTask(cancellationToken: cancelToken);

            if (request.hasError)
            {
                _onProcess = false;
                return;
            }

            var pixels = request.GetData<byte>();
            int count = pixels.Length;
            long whiteSum = 0;
            for (int i = 0; i < count; i += 4)
                whiteSum += pixels[i];


            float maxValue = (count / 4) * 255f;
            float progress = 1f - (whiteSum / maxValue); /* one red byte per pixel; 255 is fully dirty */

            if (Mathf.Abs(progress - CleanProgress.CurrentValue) > 0.01f)
                CleanProgress.Value = progress;

            // Cleaned once past the threshold:
            if (CleanProgress.CurrentValue >= cleanedThreshold && !Cleaned.CurrentValue)
                AssumedAsCleaned();

            _onProcess = false;
        }


        private void AssumedAsCleaned()
        {
            Cleaned.Value = true;
            FinishClean();
        }

        private void FinishClean()
        {
            Graphics.Blit(Texture2D.blackTexture, _maskRT);
        }

        void OnDestroy()
        {
            if (_maskRT)
                _maskRT.Release();
            
            if (_calcRT)
                _calcRT.Release();

            if (_brushMaterial)
                Destroy(_brushMaterial);

            if (_renderMaterial)
                Destroy(_renderMaterial);
        }


        public void OnImportFromMapEntity(MapBsp mapBsp, BspEntity entity)
        {
            Debug.Log("Found a brush!");
            var meshFilter = gameObject.GetComponent<MeshFilter>();

            if (meshFilter == null)
            {
                Debug.LogError($"[CleanableSurface] MeshFilter отсутствует на {gameObject.name}");
                return;
            }

            var sharedMesh = meshFilter.sharedMesh;

            if (sharedMesh == null)
            {
                Debug.LogError($"[CleanableSurface] sharedMesh == null на {gameObject.name}");
                return;
            }

            if (!sharedMesh.isReadable)
            {
                Debug.LogError($"[CleanableSurface] Меш '{sharedMesh.name}' не readable, не могу построить UV");
                return;
            }

            if (sharedMesh.vertexCount == 0 || sharedMesh.triangles.Length == 0)
            {
                Debug.LogError($"[CleanableSurface] Меш '{sharedMesh.name}' пустой");
                return;
            }

            try
            {
                BuildLayeredUVInPlace(sharedMesh);
            }
            catch (Exception e)
            {
                Debug.LogError($"[CleanableSurface] Исключение при построении UV для {gameObject.name}: {e}");
                return;
            }

            var meshCollider = gameObject.GetComponent<MeshCollider>();

            if (meshCollider != null)
                meshCollider.sharedMesh = sharedMesh;

#if UNITY_EDITOR
            var flags = GameObjectUtility.GetStaticEditorFlags(gameObject);
            GameObjectUtility.SetStaticEditorFlags(gameObject, flags | StaticEditorFlags.ContributeGI);
#endif

            Debug.Log($"[CleanableSurface] UV построен для {gameObject.name}: verts={sharedMesh.vertexCount}, tris={sharedMesh.triangles.Length / 3}");
        }


        private static void BuildLayeredUVInPlace(Mesh mesh)
        {
            var origVertices = mesh.vertices;
            var origNormals = mesh.normals;
            var origUvs = mesh.uv;
            var hasOrigNormals = origNormals.Length == origVertices.Length;
            var hasOrigUvs = origUvs.Length == origVertices.Length;
            int subMeshCount = mesh.subMeshCount;


            var posToId = new Dictionary<Vector3Int, int>();

            var triOrigVert = new List<int>();
            var triSubMesh = new List<int>();
            var triIdA = new List<int>();
            var triIdB = new List<int>();
            var triIdC = new List<int>();
            var triNormal = new List<Vector3>();

            int CanonicalId(Vector3 p)
            {
                var key = new Vector3Int(
                    Mathf.RoundToInt(p.x / WeldEpsilon),
                    Mathf.RoundToInt(p.y / WeldEpsilon),
                    Mathf.RoundToInt(p.z / WeldEpsilon)
                );
                if (posToId.TryGetValue(key, out int id))
                    return id;

                id = posToId.Count;
                posToId[key] = id;
                return id;
            }

            for (int sub = 0; sub < subMeshCount; sub++)
            {
                var subTris = mesh.GetTriangles(sub);
                for (int t = 0; t < subTris.Length; t += 3)
                {
                    int i0 = subTris[t], i1 = subTris[t + 1], i2 = subTris[t + 2];
                    var p0 = origVertices[i0];
                    var p1 = origVertices[i1];
                    var p2 = origVertices[i2];

                    var nrm = Vector3.Cross(p1 - p0, p2 - p0);
                    nrm = nrm.sqrMagnitude > 1e-10f ? nrm.normalized : Vector3.up;

                    triOrigVert.Add(i0);
                    triOrigVert.Add(i1);
                    triOrigVert.Add(i2);
                    triSubMesh.Add(sub);
                    triIdA.Add(CanonicalId(p0));
                    triIdB.Add(CanonicalId(p1));
                    triIdC.Add(CanonicalId(p2));
                    triNormal.Add(nrm);
                }
            }


            // Union triangles through their shared edges: all triangles with roughly the same normals
            var triCount = triSubMesh.Count;
            var parent = new int[triCount];
            for (int i = 0; i < triCount; i++)
                parent[i] = i;

            int Find(int x)
            {
                while (parent[x] != x)
                {
                    parent[x] = parent[parent[x]];
                    x = parent[x];
                }

                return x;
            }

            void Union(int a, int b)
            {
                a = Find(a);
                b = Find(b);
                if (a != b)
                    parent[a] = b;
            }

            var edgeMap = new Dictionary<long, int>();

            long PackEdge(int a, int b)
            {
                if (a > b)
                    (a, b) = (b, a);

                return ((long)a << 32) | (uint)b;
            }

            void ProcessEdge(long key, int t)
            {
                if (edgeMap.TryGetValue(key, out int other))
                {
                    if (Vector3.Dot(triNormal[t], triNormal[other]) > CoplanarDotThreshold)
                        Union(t, other);
                }
                else
                    edgeMap[key] = t;
            }

            for (int t = 0; t < triCount; t++)
            {
                int a = triIdA[t], b = triIdB[t], c = triIdC[t];
                ProcessEdge(PackEdge(a, b), t);
                ProcessEdge(PackEdge(b, c), t);
                ProcessEdge(PackEdge(c, a), t);
            }


            // Number the islands: one per union root
            var triIsland = new int[triCount];
            var rootToIsland = new Dictionary<int, int>();

            for (int t = 0; t < triCount; t++)
            {
                int root = Find(t);
                if (!rootToIsland.TryGetValue(root, out int island))
                {
                    island = rootToIsland.Count;
                    rootToIsland[root] = island;
                }

                triIsland[t] = island;
            }

            int islandCount = rootToIsland.Count;
            var islandNormal = new Vector3[islandCount];
            for (int t = 0; t < triCount; t++)
                islandNormal[triIsland[t]] += triNormal[t];


            var islandAxisU = new Vector3[islandCount];
            var islandAxisV = new Vector3[islandCount];
            for (int i = 0; i < islandCount; i++)
                ComputeTangentBasis(islandNormal[i].normalized, out islandAxisU[i], out islandAxisV[i]);


            var islandMinU = new float[islandCount];
            var islandMinV = new float[islandCount];
            var islandMaxU = new float[islandCount];
            var islandMaxV = new float[islandCount];

            for (int i = 0; i < islandCount; i++)
            {
                islandMinU[i] = islandMinV[i] = float.PositiveInfinity;
                islandMaxU[i] = islandMaxV[i] = float.NegativeInfinity;
            }


            Vector2 ProjectUV(Vector3 localPos, Vector3 axisU, Vector3 axisV)
                => new Vector2(Vector3.Dot(localPos, axisU), Vector3.Dot(localPos, axisV));

            for (int t = 0; t < triCount; t++)
            {
                int island = triIsland[t];
                var uv0 = ProjectUV(origVertices[triOrigVert[t * 3]], islandAxisU[island], islandAxisV[island]);
                var uv1 = ProjectUV(origVertices[triOrigVert[t * 3 + 1]], islandAxisU[island], islandAxisV[island]);
                var uv2 = ProjectUV(origVertices[triOrigVert[t * 3 + 2]], islandAxisU[island], islandAxisV[island]);


                islandMinU[island] = Mathf.Min(islandMinU[island], Mathf.Min(uv0.x, Mathf.Min(uv1.x, uv2.x)));
                islandMinV[island] = Mathf.Min(islandMinV[island], Mathf.Min(uv0.y, Mathf.Min(uv1.y, uv2.y)));
                islandMaxU[island] = Mathf.Max(islandMaxU[island], Mathf.Max(uv0.x, Mathf.Max(uv1.x, uv2.x)));
                islandMaxV[island] = Mathf.Max(islandMaxV[island], Mathf.Max(uv0.y, Mathf.Max(uv1.y, uv2.y)));
            }

            int columns = Mathf.Max(1, Mathf.CeilToInt(Mathf.Sqrt(islandCount)));
            float cellStep = 1f / columns;
            float cellPad = cellStep * MaskUvPadding * .5f;


            var islandCellOrigin = new Vector2[islandCount];
            var islandScale = new float[islandCount];
            for (int i = 0; i < islandCount; i++)
            {
                int col = i % columns;
                int row = i / columns;
                islandCellOrigin[i] = new Vector2(col * cellStep, row * cellStep);
                float extent = Mathf.Max(Mathf.Max(islandMaxU[i] - islandMinU[i], islandMaxV[i] - islandMinV[i]), 1e-5f);
                // Вся ширина ячейки минус padding с обеих сторон → меши не пересекают padding:
                // между ними гарантированно cellPad чёрного, без растекания в соседние меши
                float usable = cellStep - cellPad * 2f;
                islandScale[i] = usable / extent;
            }


            var outVertices = new List<Vector3>();
            var outNormals = new List<Vector3>();
            var outUv0 = new List<Vector2>();
            var outUv1 = new List<Vector2>();
            var subIndices = new List<int>[subMeshCount];

            for (int i = 0; i < subMeshCount; i++)
                subIndices[i] = new List<int>();


            // Новые треугольники, одна группа вершин на исходный треугольник — никаких общих вершин.
            for (int t = 0; t < triCount; t++)
            {
                int island = triIsland[t];
                int origI0 = triOrigVert[t * 3];
                int origI1 = triOrigVert[t * 3 + 1];
                int origI2 = triOrigVert[t * 3 + 2];

                var p0 = origVertices[origI0];
                var p1 = origVertices[origI1];
                var p2 = origVertices[origI2];

                // UV = позиция tangent-basis, отмасштабированная под ячейку, блоков
                var uv0 = MapAtlas(p0, island);
                var uv1 = MapAtlas(p1, island);
                var uv2 = MapAtlas(p2, island);

                int baseIdx = outVertices.Count;

                outVertices.Add(p0);
                outVertices.Add(p1);
                outVertices.Add(p2);

                outNormals.Add(hasOrigNormals ? origNormals[origI0] : triNormal[t]);
                outNormals.Add(hasOrigNormals ? origNormals[origI1] : triNormal[t]);
                outNormals.Add(hasOrigNormals ? origNormals[origI2] : triNormal[t]);

                outUv0.Add(uv0);
                outUv0.Add(uv1);
                outUv0.Add(uv2);

                outUv1.Add(hasOrigUvs ? origUvs[origI0] : Vector2.zero);
                outUv1.Add(hasOrigUvs ? origUvs[origI1] : Vector2.zero);
                outUv1.Add(hasOrigUvs ? origUvs[origI2] : Vector2.zero);

                int subIdx = triSubMesh[t];
                subIndices[subIdx].Add(baseIdx);
                subIndices[subIdx].Add(baseIdx + 1);
                subIndices[subIdx].Add(baseIdx + 2);
                continue;

                Vector2 MapAtlas(Vector3 localPos, int island)
                {
                    var projected = ProjectUV(localPos, islandAxisU[island], islandAxisV[island]);

                    // проекция → локальные UV внутри блоков (0..1)
                    var local = new Vector2(projected.x - islandMinU[island], projected.y - islandMinV[island]) * islandScale[island];

                    // сдвигаем в ячейку
                    return islandCellOrigin[island] + new Vector2(cellPad, cellPad) + local;
                }
            }


            mesh.Clear();
            // 16-bit indices reach only 65,535 vertices
            mesh.indexFormat = outVertices.Count > 65000 ? IndexFormat.UInt32 : IndexFormat.UInt16;
            mesh.SetVertices(outVertices);
            mesh.SetNormals(outNormals);
            mesh.SetUVs(0, outUv0); // TEXCOORD0 — NEW atlas UV for MaskMap (empty)
            mesh.SetUVs(2, outUv1); // TEXCOORD2 — OLD UV for atlases
            mesh.subMeshCount = subMeshCount;

            for (int i = 0; i < subMeshCount; i++)
                mesh.SetTriangles(subIndices[i], i);

            mesh.RecalculateBounds();
            if (!hasOrigNormals)
                mesh.RecalculateNormals(); // only when the mesh had no normals

            mesh.RecalculateTangents();

            // чтобы Lightmapping StaticUV работал — генерим secondary UV set, так как не один источник 
#if UNITY_EDITOR
            Unwrapping.GenerateSecondaryUVSet(mesh);
#endif
        }
    }
}
