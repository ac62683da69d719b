/*
 * A single config asset of scene paths: TestingLevel's path is element 0 and RhythmPlay's is
 * element 1.
 */
using Code.Infrastructure.Generators;
using UnityEngine;

namespace Code.Infrastructure.SceneLoader
{
    [CreateAssetMenu(fileName = "ScenesConfig", menuName = "Configs/ScenesConfig")]
    [Config("Configs/ScenesConfig", false, false)]
    public class ScenesConfig : ScriptableObject
    {
        // Indexed by SceneId
        public string[] scenePaths;
    }
}
