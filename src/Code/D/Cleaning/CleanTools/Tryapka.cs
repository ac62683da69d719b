/*
 * A cleaning tool that gets dirtier with each use until its dirtiness is capped at 1. At 1 it is
 * flagged dirty, and Clean resets both values.
 */
using UnityEngine;

namespace Code.D.Cleaning.CleanTools
{
    public class Tryapka : CleanTool
    {
        public Tryapka(float durabilityUsageStep, float cleanRadius, Texture2D brushTexture)
            : base(durabilityUsageStep, cleanRadius, brushTexture)
        {
        }

        public override CleanToolType ToolType => CleanToolType.Tryapka;

        public override TryapkaUsageInfo Use()
        {
            // With a step of 0.3 and a dirtiness of 0.8, this gives min(1, 1.1) = 1, so IsDirty
            // becomes true.
            CurrentDirtiness.Value = Mathf.Min(1f, CurrentDirtiness.Value + DurabilityUsageStep);
            IsDirty.Value = CurrentDirtiness.Value >= 1f;

            return new TryapkaUsageInfo
            {
                Radius = CleanRadius,
                Dirtiness = CurrentDirtiness.Value,
                BrushTexture = BrushTexture
            };
        }

        public override void Clean()
        {
            CurrentDirtiness.Value = 0f;
            IsDirty.Value = false;
        }
    }
}
