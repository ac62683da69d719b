/*
 * Each Clean call adds a fixed serialized amount to the progress, and the object counts as cleaned
 * once progress reaches 100. For example, a step of 25 reaches 100 on the fourth call, which
 * disables the collider and sets the mask to black.
 */
using UnityEngine;

namespace Code.D.Cleaning
{
    public class CleanableAsset : Cleanable
    {
        private static readonly int MaskMap = Shader.PropertyToID("_Mask");

        [SerializeField] private float cleanCountPerFrame;

        private Collider _dirtyCollider;
        private Material _renderMaterial;


        void Awake()
        {
            _dirtyCollider = GetComponent<Collider>();
            // Renderer.material returns this renderer's own instance, so setting the mask changes
            // only this object.
            _renderMaterial = GetComponent<MeshRenderer>().material;
        }


        public void Clean()
        {
            CleanProgress.Value += cleanCountPerFrame;
            if (CleanProgress.CurrentValue >= 100f)
                AssumedAsCleaned();

            Debug.Log($"{name} прогресс очистки: {CleanProgress.CurrentValue}");
        }


        private void AssumedAsCleaned()
        {
            Cleaned.Value = true;
            _dirtyCollider.enabled = false;
            _renderMaterial.SetTexture(MaskMap, Texture2D.blackTexture);
        }
    }
}
