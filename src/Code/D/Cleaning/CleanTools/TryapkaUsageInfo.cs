/*
 * What one Tryapka use returns: the brush radius, the dirtiness after that use, and the brush
 * texture.
 */
using UnityEngine;

namespace Code.D.Cleaning.CleanTools
{
    public struct TryapkaUsageInfo
    {
        public float Radius;
        public float Dirtiness;
        public Texture2D BrushTexture;
    }
}
