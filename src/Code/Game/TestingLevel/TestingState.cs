/*
 * Enters the testing level. On entry it sets up the cleaner camera and the audio listener, then
 * loads the Cleaning UI panel. It loads the player factory settings and clean tool configs in
 * parallel, spawns the player and builds the clean tools. Next it loads the TestingLevel scene
 * with the tools list and player factory bound in its container. Finally it injects that container
 * into the panel. The Player input map is on while the state is active.
 */
using System.Collections.Generic;
using Code.D.Cleaning.CleanTools;
using Code.Game.Gameplay.Player.Factory;
using Code.Infrastructure.App;
using Code.Infrastructure.Camera;
using Code.Infrastructure.Generators;
using Code.Infrastructure.Input;
using Code.Infrastructure.SceneLoader;
using Code.Infrastructure.StateMachine;
using Code.Infrastructure.UI;
using Code.Infrastructure.Utils;
using Cysharp.Threading.Tasks;
using KinematicCharacterController;
using Reflex.Core;
using Reflex.Injectors;
using UnityEngine;

namespace Code.Game.TestingLevel
{
    [State(typeof(AppStates), typeof(AppStateMachineContext), false)]
    public class TestingState : BaseState<AppStates, AppStateMachineContext>
    {
        public override AppStates MyState { get; }

        public TestingState(AppStateMachineContext context) : base(context)
        {
        }

        public override async UniTask EnterState()
        {
            Cursor.lockState = CursorLockMode.Locked;
            // The audio listener is taken from the app camera, so the camera must already exist,
            // which PapaInstaller's camera setup ensures.
            Context.AudioService.SetAudioListener(Context.Camera.Camera.GetComponent<AudioListener>());
            await Context.Camera.SwitchState(CameraMode.Cleaner);

            // The panel is loaded before the level container exists. Its dependencies are
            // therefore injected only at the end, once the scene has loaded.
            var panel = await Context.UIFactory.LoadPanel(UIPanelType.Cleaning);

            SingleConfig<PlayerFactorySettings> factoryConfig = new SingleConfig<PlayerFactorySettings>();
            MultipleConfig<CleanToolConfig> cleanToolsConfigs = new MultipleConfig<CleanToolConfig>();

            await UniTask.WhenAll(factoryConfig.LoadConfig(), cleanToolsConfigs.LoadConfigs());

            PlayerFactory factory = new PlayerFactory(factoryConfig);
            GameObject player = await factory.CreatePlayer();

            KinematicCharacterMotor playerKinematicCharacterMotor = player.GetComponent<KinematicCharacterMotor>();

            List<CleanTool> cleanTools = new List<CleanTool>();

            // Only configs of type Tryapka become tools. Any other tool type is skipped, and with
            // no such configs the list stays empty.
            foreach (CleanToolConfig config in cleanToolsConfigs.Configs)
            {
                if (config.ToolType == CleanToolType.Tryapka)
                {
                    cleanTools.Add(new Tryapka(config.DurabilityUsageStep, config.CleanRadius, config.BrushTexture));
                }
            }

            // Gives the camera state machine the player's motor so the Cleaner camera mode can
            // track the player.
            Context.Camera.StateMachineContext.player = playerKinematicCharacterMotor;
            Context.InputService.EnableMap(ActionMappings.Player);

            // Both values are registered in the scene's container. The factory is bound under
            // IPlayerFactory, so scene objects receive the same factory instance that created the
            // player.
            Container levelContainer = await Context.SceneLoader.LoadSceneAsync(SceneId.TestingLevel, builder => builder
                .RegisterValue(cleanTools)
                .RegisterValue(factory, new[] { typeof(IPlayerFactory) }));

            GameObjectInjector.InjectRecursive(panel.gameObject, levelContainer);
        }

        public override async UniTask ExitState()
        {
            Context.InputService.DisableMap(ActionMappings.Player);
        }
    }
}
