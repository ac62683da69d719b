/*
 * Makes the editor enter play mode from the bootstrap scene, whatever scene is open, set each time
 * editor scripts load.
 */
using UnityEditor;
using UnityEditor.SceneManagement;
using UnityEngine;
using UnityEngine.SceneManagement;

[InitializeOnLoad]
public class StartFromBootstrap
{
    static StartFromBootstrap()
    {
        var scenePath = "Assets/Infrastructure/Bootstrap.unity";
        var scene = AssetDatabase.LoadAssetAtPath<SceneAsset>(scenePath);
        if (scene != null)
        {
            EditorSceneManager.playModeStartScene = scene;
            return;
        }

        // If the asset is missing or moved, the start scene stays unchanged.
        Debug.LogError($"Could not find scene at {scenePath}");
    }
}
