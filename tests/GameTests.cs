/*
 * Drives the game end to end through EditorHost. xUnit makes a new instance for each test, and its
 * constructor captures log messages, loads the Bootstrap and TestingLevel scenes and enters play
 * mode. Each test then plays input lines and checks scene objects, the log and services resolved
 * from the root container. Parallel runs are off for the whole assembly, and EditorHost keeps its
 * container in static state that every test shares. The mesh tests build a unit cube by hand and
 * call CleanableSurface's map-import callback on it directly.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Code.D.Cleaning;
using Code.D.Cleaning.CleanTools;
using Code.D.Cleaning.UI;
using Code.D.Player;
using Code.Game.TestingLevel;
using Code.Infrastructure.App;
using Code.Infrastructure.Audio;
using Code.Infrastructure.Configs;
using Code.Infrastructure.Input;
using Code.Infrastructure.Loadings;
using Cysharp.Threading.Tasks;
using Example;
using UnityEditor;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests;

public class GameTests
{
    /// <summary>
    /// Every message Unity logs during one test. Several tests assert on it.
    /// </summary>
    private readonly List<string> _log = new();

    public GameTests()
    {
        // Subscribing before loading catches messages logged while scenes load and play mode
        // starts, such as InjectingWidget.
        Application.logMessageReceived += (message, _, _) => _log.Add(message);
        EditorHost.LoadEditor("Infrastructure/Bootstrap", "Scenes/TestingLevel");
        EditorHost.EnterPlayMode();
    }

    /// <summary>
    /// Resolved on every access from the container that EnterPlayMode built.
    /// </summary>
    private static AppStateMachineContext Context => EditorHost.Container.Resolve<AppStateMachineContext>();
    private static PlayerEquipment Player => Object.FindAnyObjectByType<PlayerEquipment>();

    [Fact]
    public void StartEntersTestingStateWithThePanelInjectedAndThePlayerHoldingTheRag()
    {
        Assert.Equal("Assets/Infrastructure/Bootstrap.unity", AssetDatabase.GetAssetPath(UnityEditor.SceneManagement.EditorSceneManager.playModeStartScene));
        Assert.IsType<TestingState>(Context.StateMachine.CurrentState);
        Assert.Same(Context.Camera.Camera, Object.FindAnyObjectByType<Canvas>().worldCamera);
        Assert.Contains("InjectingWidget", _log);
        Assert.IsType<Tryapka>(Player.CurrentTool);
    }

    [Fact]
    public void MovingFollowsTheCameraYawAndWalkingIsSlower()
    {
        // After Look 90 0, moving forward for 30 frames must go along x with no z drift. Move
        // stays performed, so the Walk line's 30 frames add more x, which must be over 0.5 and
        // under half of the run's gain.
        EditorHost.Input("Look 90 0", "Move 0 1");
        var run = Player.transform.position;
        EditorHost.Input("Walk");
        var walk = Player.transform.position - run;
        Assert.True(run.x > 2f && Mathf.Abs(run.z) < .01f && walk.x > .5f && walk.x < run.x / 2f);
    }

    [Fact]
    public void CleaningBothAssetsWinsTheLevel()
    {
        // Every Cleanable's collider must end up disabled and VICTORY!!! must be logged.
        EditorHost.Input("Look 45 0", "Clean", "Clean", "Look -45 0", "Clean", "Clean", "Clean", "Clean");
        Assert.All(Object.FindAnyObjectByType<TestingLevelData>().Cleanables, x => Assert.False(x.GetComponent<Collider>().enabled));
        Assert.Contains("VICTORY!!!", _log);
    }

    [Fact]
    public void TheRagGetsDirtyAndIsRinsedAtTheBucketWithTheWidgetFollowingButNotOutOfReach()
    {
        var image = Object.FindAnyObjectByType<TryapkaWidget>().GetComponent<Image>();
        // After this sequence the widget's red channel reads 0.94 to three places. The Interact
        // after Look 0 60 must then bring dirtiness to 0 and the colour back to white.
        EditorHost.Input("Look 180 0", "Clean", "Interact", "Look 180 0", "Clean", "Look -45 -60", "Interact");
        Assert.Equal(.94f, image.color.r, 3);
        EditorHost.Input("Look 0 60", "Interact");
        Assert.Equal(0f, Player.CurrentTool.CurrentDirtiness.Value);
        Assert.Equal(Color.white, image.color);
    }

    [Fact]
    public void ASurfaceHitGetsTheRagsRadiusDirtinessAndBrushAndACleanedOneIsLeftAlone()
    {
        // A box-collided CleanableSurface at (0, 1.8, 1.5), where a Clean from the start pose hits
        // it.
        var wall = new GameObject("Wall") { transform = { position = new Vector3(0, 1.8f, 1.5f) } };
        wall.AddComponent<BoxCollider>();
        var surface = wall.AddComponent<CleanableSurface>();
        // Reads the surface's _brushMaterial field by reflection to check what a hit writes to it.
        var brush = (Material)typeof(CleanableSurface).GetField("_brushMaterial", (System.Reflection.BindingFlags)36).GetValue(surface);
        EditorHost.Input("Clean");
        // A surface marked cleaned is left alone, so the asserts below see only the values the
        // first hit set.
        surface.Cleaned.Value = true;
        EditorHost.Input("Clean");

        // The rag's radius 0.05 and dirtiness 0.1 reach the brush as _DrawRadius and
        // _ToolDirtiness, together with the rag's brush texture.
        Assert.Equal(.05f, brush.GetFloat(Shader.PropertyToID("_DrawRadius")));
        Assert.Equal(.1f, brush.GetFloat(Shader.PropertyToID("_ToolDirtiness")));
        Assert.Equal("Textures/TryapkaBrush", brush.GetTexture(Shader.PropertyToID("_BrushTex")).name);
    }

    [Fact]
    public void FirstEnemyStateSwapsThePlayerMapForRhythmPlayAndLoadsItsScene()
    {
        // Registers an empty RhythmPlay scene so that the state switch can load it.
        SceneManager.RegisterScene("Assets/Scenes/RhythmPlay.unity", "[]");
        var hit = Context.InputService.GetAction(ActionMappings.RhythmPlay, "Hit");
        var hits = 0;
        hit.performed += _ => hits++;
        // Entering FirstEnemyState must disable the Player map, so Move leaves the player at the
        // origin, and enable RhythmPlay, so the first Hit counts. Exiting the state disables
        // RhythmPlay again, so the second Hit does not count.
        Context.StateMachine.SwitchState(AppStates.FirstEnemyState);
        EditorHost.Input("Move 0 1");
        hit.Perform(1f);
        Context.StateMachine.CurrentState.ExitState();
        hit.Perform(1f);
        Assert.Equal(Vector3.zero, Player.transform.position);
        Assert.Equal(1, hits);
        Assert.True(SceneManager.GetSceneByPath("Assets/Scenes/RhythmPlay.unity").isLoaded);
    }

    [Fact]
    public void AudioSourcePoolHandsPooledSourcesByTypeAndReusesReleasedOnes()
    {
        // An Effect source gets spatialBlend 1 and follows its target's position through
        // AudioSourceFollower. Releasing it clears the target, and the next request, for Music,
        // reuses the same source with spatialBlend 0.
        var pool = EditorHost.Container.Resolve<IAudioSourcePool>();
        var source = pool.GetSource(AudioSourceType.Effect);
        var follower = source.GetComponent<AudioSourceFollower>();
        follower.FollowTarget = Player.transform;
        EditorHost.Input("Move 0 1");
        Assert.Equal((1f, Player.transform.position), (source.spatialBlend, source.transform.position));

        pool.ReleaseSource(source);
        Assert.Null(follower.FollowTarget);
        Assert.Same(source, pool.GetSource(AudioSourceType.Music));
        Assert.Equal(0f, source.spatialBlend);
    }

    [Fact]
    public void LoadingCallsBackOnceAfterEveryProcessAndEveryProgress()
    {
        // The process stays pending until SetResult, so the frame before that must not call back.
        // One frame after it, the callback has run exactly once.
        var process = new TaskCompletionSource();
        var loaded = 0;
        new Loading(1, () => loaded++).AttachProcess(() => new UniTask(process.Task)).DoProgress();
        EditorHost.RunFrames(1);
        Assert.Equal(0, loaded);
        process.SetResult();
        EditorHost.RunFrames(1);
        Assert.Equal(1, loaded);
    }

    [Fact]
    public void ConfigLocatorFindsManySingleAndNoConfig()
    {
        var locator = new ConfigLocator();
        Assert.Equal("Configs/Audio/AudioSourceSettings", locator.TryGetManyConfigAssetReferences<AudioSourceSettings>());
        Assert.Equal("Configs/Audio/AudioSourcePrefab", locator.TryGetConfigAssetReference<AudioSourcePrefab>().RuntimeKey);
        // A type with no config entry gives null from the many-lookup.
        Assert.Null(locator.TryGetManyConfigAssetReferences<CleaningService>());
    }

    [Fact]
    public void TheRagIsDirtyAtOneAndNoFurther()
    {
        // The first Use leaves the rag not dirty. The second reports dirtiness of exactly 1, no
        // more, and sets IsDirty.
        var rag = new Tryapka(.6f, .05f, null);
        rag.Use();
        Assert.False(rag.IsDirty.Value);
        Assert.Equal(1f, rag.Use().Dirtiness);
        Assert.True(rag.IsDirty.Value);
    }

    /// <summary>
    /// Builds a unit cube with an empty MeshCollider. Vertex i takes bit 0 as x, bit 1 as y and bit
    /// 2 as z, so vertex 5 is (1, 0, 1). Its uv is (i, 0), and the twelve triangles share the eight
    /// corners.
    /// </summary>
    private static Mesh Cube(out GameObject cube)
    {
        cube = new GameObject("Cube");
        cube.AddComponent<MeshCollider>();
        return cube.AddComponent<MeshFilter>().sharedMesh = new Mesh
        {
            vertices = Enumerable.Range(0, 8).Select(i => new Vector3(i & 1, i >> 1 & 1, i >> 2)).ToArray(),
            uv = Enumerable.Range(0, 8).Select(i => new Vector2(i, 0)).ToArray(),
            triangles = new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 }
        };
    }

    [Fact]
    public void ImportBuildsOnePaddedCellPerFaceKeepingTheOldUVs()
    {
        var mesh = Cube(out var cube);
        cube.AddComponent<CleanableSurface>().OnImportFromMapEntity(null, null);

        // 6 faces of 2 triangles, 3 x 3 cells; channel 2 holds each corner's old uv (its index)
        var cells = mesh.uv.Select(x => (int)(x.x * 3) + (int)(x.y * 3) * 3).ToArray();
        // Import splits shared corners into 36 vertices, and each run of six must lie in one cell.
        // For example, uv (0.5, 0.8) falls in cell 1 + 2 * 3 = 7.
        Assert.All(Enumerable.Range(0, 36), i => Assert.Equal(cells[i / 6 * 6], cells[i]));
        Assert.Equal(6, cells.Distinct().Count());
        // Every uv lies strictly inside the unit square, which keeps the padded cells off the
        // edges.
        Assert.All(mesh.uv, x => Assert.True(x.x > 0 && x.x < 1 && x.y > 0 && x.y < 1));
        // uv3 is channel 2. Its x must equal x + 2y + 4z of the vertex, which gives back the
        // corner index: corner (1, 0, 1) gives 5.
        Assert.All(Enumerable.Range(0, 36), i => Assert.Equal(Vector3.Dot(mesh.vertices[i], new Vector3(1, 2, 4)), mesh.uv3[i].x));
        Assert.Same(mesh, cube.GetComponent<MeshCollider>().sharedMesh);
        // The object must carry exactly one static flag, ContributeGI.
        Assert.Equal(StaticEditorFlags.ContributeGI, GameObjectUtility.GetStaticEditorFlags(cube));

        // a square sloped by 37 degrees stays square
        var slope = new GameObject("Slope");
        // Both edges have length 1, since sqrt(0.6² + 0.8²) = 1, so an equal uv spread in u and v
        // means no stretching.
        var quad = slope.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, new(0, .6f, .8f), new(1, .6f, .8f) }, triangles = new[] { 0, 2, 1, 1, 2, 3 } };
        slope.AddComponent<CleanableSurface>().OnImportFromMapEntity(null, null);
        Assert.Equal(quad.uv.Max(x => x.x) - quad.uv.Min(x => x.x), quad.uv.Max(x => x.y) - quad.uv.Min(x => x.y), 4);
    }

    [Fact]
    public void ImportLogsEachGuardAndLeavesTheMeshAsItWas()
    {
        // Four guards must each log once: no MeshFilter, a mesh made unreadable by
        // UploadMeshData(true), an empty mesh and a null mesh.
        new GameObject("Bare").AddComponent<CleanableSurface>().OnImportFromMapEntity(null, null);
        var mesh = Cube(out var cube);
        var surface = cube.AddComponent<CleanableSurface>();
        mesh.UploadMeshData(true);
        surface.OnImportFromMapEntity(null, null);
        cube.GetComponent<MeshFilter>().sharedMesh = new Mesh();
        surface.OnImportFromMapEntity(null, null);
        cube.GetComponent<MeshFilter>().sharedMesh = null;
        surface.OnImportFromMapEntity(null, null);

        Assert.Equal(4, _log.Count(x => x.StartsWith("[CleanableSurface]")));
        // The unreadable cube keeps its eight vertices, and its collider is given no mesh.
        Assert.Equal(8, mesh.vertexCount);
        Assert.Null(cube.GetComponent<MeshCollider>().sharedMesh);
    }
}
