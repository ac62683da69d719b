/*
 * An asset with one cleaning tool's settings. Its Config attribute marks it as one of many configs
 * that share the Configs/CleanTools path.
 */
using Code.Infrastructure.Generators;
using UnityEngine;

namespace Code.D.Cleaning.CleanTools
{
    [CreateAssetMenu(fileName = "CleanToolConfig", menuName = "Configs/CleanToolConfig")]
    [Config("Configs/CleanTools", true, false)]
    public class CleanToolConfig : ScriptableObject
    {
        public CleanToolType ToolType;
        public float DurabilityUsageStep;
        public float CleanRadius;
        public Texture2D BrushTexture;
    }
}
