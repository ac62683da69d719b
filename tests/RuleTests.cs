using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Code.D.Cleaning;
using Code.D.Cleaning.CleanTools;
using Code.Infrastructure.Audio;
using Code.Infrastructure.Configs;
using Code.Infrastructure.Loadings;
using Cysharp.Threading.Tasks;
using Example;
using TinyGoose.Tremble;
using UnityEditor;
using UnityEditor.SceneManagement;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RuleTests
    {
        private readonly List<string> _errors = new();

        public RuleTests()
        {
            Application.logMessageReceived += (message, _, type) =>
            {
                if (type == LogType.Error)
                    _errors.Add(message);
            };
            Engine.Start();
        }

        [Fact]
        public void LoadingCallsBackOnceAfterEveryProcessAndEveryProgress()
        {
            var process = new TaskCompletionSource();
            var loaded = 0;
            var loading = new Loading(1, () => loaded++).AttachProcess(() => new UniTask(process.Task));

            loading.DoProgress();
            Assert.Equal(0, loaded);
            process.SetResult();
            Engine.RunFrame();
            Assert.Equal(1, loaded);
        }

        [Fact]
        public void ConfigLocatorFindsManySingleAndNoConfig()
        {
            var locator = new ConfigLocator();
            Assert.Equal("Configs/Audio/AudioSourceSettings", locator.TryGetManyConfigAssetReferences<AudioSourceSettings>());
            Assert.Equal("Configs/Audio/AudioSourcePrefab", locator.TryGetConfigAssetReference<AudioSourcePrefab>().RuntimeKey);
            Assert.Null(locator.TryGetConfigAssetReference<AudioSourceSettings>());
            Assert.Null(locator.TryGetManyConfigAssetReferences<CleaningService>());
        }

        [Fact]
        public void TheRagIsDirtyAtOneAndNoFurther()
        {
            var rag = new Tryapka(.4f, .05f, null);
            rag.Use();
            rag.Use();
            Assert.False(rag.IsDirty.Value);
            Assert.Equal(1f, rag.Use().Dirtiness);
            Assert.True(rag.IsDirty.Value);
        }

        [Fact]
        public void StartSceneIsTheBootstrapOrItsAbsenceIsLogged()
        {
            EditorSceneManager.playModeStartScene = null;
            EditorHost.LoadEditor();
            Assert.Null(EditorSceneManager.playModeStartScene);
            Assert.Contains("Could not find scene at Assets/Infrastructure/Bootstrap.unity", _errors);

            EditorHost.LoadEditor("Infrastructure/Bootstrap");
            Assert.Equal("Assets/Infrastructure/Bootstrap.unity", AssetDatabase.GetAssetPath(EditorSceneManager.playModeStartScene));
        }

        private static (GameObject, Mesh) Cube()
        {
            var cube = new GameObject("Cube");
            var mesh = new Mesh
            {
                vertices = Enumerable.Range(0, 8).Select(i => new Vector3(i & 1, i >> 1 & 1, i >> 2 & 1)).ToArray(),
                uv = Enumerable.Range(0, 8).Select(i => new Vector2(i, 0)).ToArray(),
                triangles = new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 }
            };
            cube.AddComponent<MeshFilter>().sharedMesh = mesh;
            cube.AddComponent<MeshCollider>();
            return (cube, mesh);
        }

        [Fact]
        public void ImportBuildsOnePaddedCellPerFaceKeepingTheOldUVs()
        {
            var (cube, mesh) = Cube();
            cube.AddComponent<CleanableSurface>().OnImportFromMapEntity(new MapBsp(), new BspEntity());

            var cells = Enumerable.Range(0, 12).Select(t => mesh.uv.Skip(t * 3).Take(3).Select(x => (int)(x.x * 3) + (int)(x.y * 3) * 3).Distinct().Single()).ToArray();
            Assert.Equal(6, cells.Distinct().Count());
            Assert.All(Enumerable.Range(0, 12), t => Assert.Equal(cells[t], cells[t ^ 1]));
            Assert.All(mesh.uv, x => Assert.True(x.x > 0 && x.x < 1 && x.y > 0 && x.y < 1));
            Assert.All(Enumerable.Range(0, 36), i => Assert.Equal(mesh.vertices[i].x + 2 * mesh.vertices[i].y + 4 * mesh.vertices[i].z, mesh.uv3[i].x));
            Assert.Same(mesh, cube.GetComponent<MeshCollider>().sharedMesh);
            Assert.Equal(StaticEditorFlags.ContributeGI, GameObjectUtility.GetStaticEditorFlags(cube));
        }

        [Fact]
        public void ImportLogsEachGuardAndLeavesTheMeshAsItWas()
        {
            var bare = new GameObject("Bare").AddComponent<CleanableSurface>();
            bare.OnImportFromMapEntity(null, null);
            var (cube, mesh) = Cube();
            var filter = cube.GetComponent<MeshFilter>();
            var surface = cube.AddComponent<CleanableSurface>();

            mesh.UploadMeshData(true);
            surface.OnImportFromMapEntity(null, null);
            filter.sharedMesh = new Mesh();
            surface.OnImportFromMapEntity(null, null);
            filter.sharedMesh = null;
            surface.OnImportFromMapEntity(null, null);

            Assert.Equal(4, _errors.Count);
            Assert.Equal(8, mesh.vertexCount);
            Assert.Null(cube.GetComponent<MeshCollider>().sharedMesh);
        }
    }
}
