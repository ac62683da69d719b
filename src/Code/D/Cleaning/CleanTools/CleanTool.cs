/*
 * Abstract base for cleaning tools. The constructor stores the durability step, clean radius and
 * brush texture for subclasses, and IsDirty and CurrentDirtiness expose the tool's state
 * reactively. Subclasses supply ToolType, Use and Clean; CleanableSurface.Clean reads radius,
 * dirtiness and brush texture from Use's result.
 */
using R3;
using UnityEngine;

namespace Code.D.Cleaning.CleanTools
{
    public abstract class CleanTool
    {
        protected float DurabilityUsageStep;
        protected Texture2D BrushTexture;
        protected float CleanRadius;


        public ReactiveProperty<bool> IsDirty { get; } = new();
        public ReactiveProperty<float> CurrentDirtiness { get; } = new(0);
        public abstract CleanToolType ToolType { get; }


        protected CleanTool(float durabilityUsageStep, float cleanRadius, Texture2D brushTexture)
        {
            IsDirty.Value = false;
            DurabilityUsageStep = durabilityUsageStep;
            CleanRadius = cleanRadius;
            BrushTexture = brushTexture;
        }

        public abstract TryapkaUsageInfo Use();
        public abstract void Clean();
    }
}
