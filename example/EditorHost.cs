// The Unity editor's part and no more: holds the scenes' content, runs the [InitializeOnLoad] classes, enters play
// mode from the start scene with Reflex's part for it, runs frames and plays the input device.
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Code.D.Player;
using Code.Infrastructure.Camera;
using Code.Infrastructure.Input;
using Reflex.Core;
using UnityEditor;
using UnityEditor.SceneManagement;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example;

public static class EditorHost
{
    public static Container Container { get; private set; }

    public static void LoadEditor(params string[] scenes)
    {
        Engine.Start();
        foreach (var scene in scenes)
            SceneManager.RegisterScene($"Assets/{scene}.unity", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Scenes", Path.GetFileName(scene) + ".json")));

        foreach (var type in typeof(Code.Game.PapaInstaller).Assembly.GetTypes().Where(x => x.IsDefined(typeof(InitializeOnLoadAttribute), false)))
            RuntimeHelpers.RunClassConstructor(type.TypeHandle);
    }

    public static void EnterPlayMode()
    {
        var scene = SceneManager.GetSceneByPath(AssetDatabase.GetAssetPath(EditorSceneManager.playModeStartScene));
        SceneManager.LoadSceneAsync(scene.path);
        Engine.RunFrame();

        var builder = new ContainerBuilder();
        foreach (var installer in scene.GetRootGameObjects().SelectMany(x => x.GetComponentsInChildren<IInstaller>()))
            installer.InstallBindings(builder);
        Container = builder.Build();
        RunFrames(30);
    }

    public static void RunFrames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.RunFrame();
    }

    // Each "Action [x [y]]" performs a Player action with its value (1 for a button) and runs 30 frames; zero releases it
    public static void Input(params string[] lines)
    {
        foreach (var words in lines.Select(x => x.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
        {
            var values = words.Skip(1).Select(float.Parse).ToArray();
            var action = Container.Resolve<IInputService>().GetAction(ActionMappings.Player, words[0]);
            if (values.Length > 0 && values.All(x => x == 0f))
                action.Cancel();
            else
                action.Perform(values.Length == 2 ? new Vector2(values[0], values[1]) : values.FirstOrDefault(1f));
            RunFrames(30);
        }
    }

    public static string Status()
    {
        var player = UnityEngine.Object.FindAnyObjectByType<PlayerEquipment>();
        return $"player {player.transform.position}, camera forward {Container.Resolve<CameraStateMachine>().Camera.transform.forward}, " +
               $"{player.CurrentTool.ToolType} dirtiness {player.CurrentTool.CurrentDirtiness.Value:F2}";
    }
}
