using System.Collections.Generic;
using System.Linq;
using Code.D.Cleaning;
using Code.D.Cleaning.CleanTools;
using Code.D.Cleaning.UI;
using Code.D.Player;
using Code.Game.TestingLevel;
using Code.Infrastructure.App;
using Code.Infrastructure.Audio;
using Code.Infrastructure.Input;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // The program as the example host starts and plays it: the real start, input performed on the real actions, frames run.
    public class PlayTests
    {
        private readonly List<string> _log = new();

        public PlayTests()
        {
            Application.logMessageReceived += (message, _, _) => _log.Add(message);
            EditorHost.LoadEditor("Infrastructure/Bootstrap", "Scenes/TestingLevel");
            EditorHost.EnterPlayMode();
        }

        private static AppStateMachineContext Context => EditorHost.Container.Resolve<AppStateMachineContext>();
        private static PlayerEquipment Player => Object.FindAnyObjectByType<PlayerEquipment>();
        private static Color WidgetColor => Object.FindAnyObjectByType<TryapkaWidget>().GetComponent<Image>().color;

        [Fact]
        public void StartEntersTestingStateWithThePanelInjectedAndThePlayerHoldingTheRag()
        {
            Assert.IsType<TestingState>(Context.StateMachine.CurrentState);
            Assert.Same(Context.Camera.Camera, Object.FindAnyObjectByType<Canvas>().worldCamera);
            Assert.Contains("InjectingPanel", _log);
            Assert.Contains("InjectingWidget", _log);
            Assert.IsType<Tryapka>(Player.CurrentTool);
        }

        [Fact]
        public void MovingFollowsTheCameraYawAndWalkingIsSlower()
        {
            EditorHost.Input("Look 90 0");
            EditorHost.Input("Move 0 1");
            var run = Player.transform.position;
            EditorHost.Input("Walk");
            var walk = Player.transform.position - run;

            Assert.True(run.x > 2f && Mathf.Abs(run.z) < .01f);
            Assert.True(walk.x > .5f && walk.x < run.x / 2f);
        }

        [Fact]
        public void CleaningBothAssetsWinsTheLevel()
        {
            foreach (var line in new[] { "Look 45 0", "Clean", "Clean", "Look -45 0", "Clean", "Clean", "Clean", "Clean" })
                EditorHost.Input(line);

            var assets = Object.FindAnyObjectByType<TestingLevelData>().Cleanables;
            Assert.All(assets, x => Assert.True(x.Cleaned.CurrentValue && !x.GetComponent<Collider>().enabled));
            Assert.Equal("VICTORY!!!", _log.Single(x => x.StartsWith("VICTORY")));
        }

        [Fact]
        public void TheRagGetsDirtyAndIsRinsedAtTheBucketWithTheWidgetFollowing()
        {
            EditorHost.Input("Clean");
            Assert.Equal(.1f, Player.CurrentTool.CurrentDirtiness.Value, 3);
            Assert.Equal(.94f, WidgetColor.r, 3);

            EditorHost.Input("Look -45 0");
            EditorHost.Input("Interact");
            Assert.Equal(0f, Player.CurrentTool.CurrentDirtiness.Value);
            Assert.Equal(Color.white, WidgetColor);
        }

        [Fact]
        public void CleanOrInteractWithNothingInReachDoesNothing()
        {
            EditorHost.Input("Look 180 0");
            EditorHost.Input("Clean");
            EditorHost.Input("Interact");
            Assert.Equal(0f, Player.CurrentTool.CurrentDirtiness.Value);
            Assert.DoesNotContain(_log, x => x.Contains("rinsed") || x.Contains("прогресс"));
        }

        [Fact]
        public void ASurfaceHitGetsTheRagsRadiusDirtinessAndBrushAndACleanedOneIsLeftAlone()
        {
            var wall = new GameObject("Wall") { transform = { position = new Vector3(0, 1.8f, 1.5f) } };
            wall.AddComponent<BoxCollider>();
            var surface = wall.AddComponent<CleanableSurface>();
            var brush = (Material)typeof(CleanableSurface).GetField("_brushMaterial", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(surface);

            EditorHost.Input("Clean");
            Assert.Equal(.05f, brush.GetFloat(Shader.PropertyToID("_DrawRadius")));
            Assert.Equal(.1f, brush.GetFloat(Shader.PropertyToID("_ToolDirtiness")));
            Assert.Equal("Textures/TryapkaBrush", brush.GetTexture(Shader.PropertyToID("_BrushTex")).name);

            surface.Cleaned.Value = true;
            EditorHost.Input("Clean");
            Assert.Equal(.1f, brush.GetFloat(Shader.PropertyToID("_ToolDirtiness")));
        }

        [Fact]
        public void FirstEnemyStateSwapsThePlayerMapForRhythmPlayAndLeavesAnUnloadedSceneAlone()
        {
            var hits = 0;
            Context.InputService.GetAction(ActionMappings.RhythmPlay, "Hit").performed += _ => hits++;
            Context.StateMachine.SwitchState(AppStates.FirstEnemyState);
            EditorHost.RunFrames(5);

            EditorHost.Input("Move 0 1");
            Context.InputService.GetAction(ActionMappings.RhythmPlay, "Hit").Perform(1f);
            Assert.Equal(Vector3.zero, Player.transform.position);
            Assert.Equal(1, hits);

            Context.StateMachine.CurrentState.ExitState();
            Context.InputService.GetAction(ActionMappings.RhythmPlay, "Hit").Perform(1f);
            Assert.Equal(1, hits);
        }

        [Fact]
        public void AudioSourcePoolHandsPooledSourcesByTypeAndReusesReleasedOnes()
        {
            var pool = EditorHost.Container.Resolve<IAudioSourcePool>();
            var source = pool.GetSource(AudioSourceType.Effect);
            var follower = source.GetComponent<AudioSourceFollower>();
            follower.FollowTarget = Player.transform;
            EditorHost.Input("Move 0 1");
            Assert.Equal(1f, source.spatialBlend);
            Assert.Equal(Player.transform.position, source.transform.position);

            pool.ReleaseSource(source);
            Assert.Null(follower.FollowTarget);
            Assert.Same(source, pool.GetSource(AudioSourceType.Music));
            Assert.Equal(0f, source.spatialBlend);
            Assert.NotSame(source, pool.GetSource(AudioSourceType.Music));
        }
    }
}
