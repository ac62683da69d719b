using R3;
using UnityEngine;

namespace Code.D.Cleaning
{
    public class CleaningService : System.IDisposable, ICleaningService
    {
        public ReactiveProperty<bool> LevelCleaned { get; } = new();

        private System.IDisposable _surfaces;

        private System.Collections.Generic.List<Cleanable> _cleanableSurfaces = new();


        public CleaningService(Cleanable[] cleanableSurfaces)
        {
            var surfacesBuilder = new DisposableBuilder();

            foreach (var cleanableAsset in cleanableSurfaces)
            {
                _cleanableSurfaces.Add(cleanableAsset);
                surfacesBuilder.Add(cleanableAsset.Cleaned.Subscribe(x => { CheckProgress(cleanableAsset); }));
            }

            _surfaces = surfacesBuilder.Build();
        }


        private void CheckProgress(Cleanable cleanable)
        {
            if (cleanable.Cleaned.CurrentValue)
                Debug.Log(cleanable.name + " cleaned");

            CheckOverallProgress();
        }

        private void CheckOverallProgress()
        {
            if (LevelCleaned.CurrentValue)
                return;

            foreach (var cleaningObject in _cleanableSurfaces)
                if (!cleaningObject.Cleaned.CurrentValue)
                    return;

            Debug.Log("VICTORY!!!");
            LevelCleaned.Value = true;
        }
        

        public void Dispose()
            => _surfaces?.Dispose();
    }
}
