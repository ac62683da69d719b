using System;
using Code.Infrastructure.Generators;
using UnityEngine;

namespace Code.Infrastructure.SceneLoader
{
    [CreateAssetMenu(fileName = "ScenesConfig", menuName = "Configs/ScenesConfig")]
    [Config("Configs/ScenesConfig", false, false)]
    public class ScenesConfig : ScriptableObject
    {
        public ScenePath[] scenes;
    }

    [Serializable]
    public struct ScenePath
    {
        public SceneId id;
        public string path;
    }
}
