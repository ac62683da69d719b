/*
 * Tracks a fixed set of Cleanable objects and sets LevelCleaned once every one of them reports
 * Cleaned. The constructor subscribes to each object's Cleaned stream, and each emission runs
 * CheckProgress, which logs the object and rechecks the whole list. Dispose releases all
 * subscriptions together.
 */
using R3;
using UnityEngine;

namespace Code.D.Cleaning
{
    public class CleaningService : System.IDisposable, ICleaningService
    {
        public ReactiveProperty<bool> LevelCleaned { get; } = new();

        private System.IDisposable _subscriptions;

        private System.Collections.Generic.List<Cleanable> _cleanableSurfaces = new();


        /// <summary>
        /// With an empty array nothing is subscribed, so CheckOverallProgress never runs and
        /// LevelCleaned stays false.
        /// </summary>
        public CleaningService(Cleanable[] cleanableSurfaces)
        {
            var subscriptionsBuilder = new DisposableBuilder();

            foreach (var cleanable in cleanableSurfaces)
            {
                _cleanableSurfaces.Add(cleanable);
                subscriptionsBuilder.Add(cleanable.Cleaned.Subscribe(x => { CheckProgress(cleanable); }));
            }

            _subscriptions = subscriptionsBuilder.Build();
        }


        private void CheckProgress(Cleanable cleanable)
        {
            if (cleanable.Cleaned.CurrentValue)
                Debug.Log(cleanable.name + " cleaned");

            CheckOverallProgress();
        }

        private void CheckOverallProgress()
        {
            // LevelCleaned is only ever set to true, so after victory later emissions stop here
            // and the victory is logged once.
            if (LevelCleaned.CurrentValue)
                return;

            foreach (var cleaningObject in _cleanableSurfaces)
                if (!cleaningObject.Cleaned.CurrentValue)
                    return;

            Debug.Log("VICTORY!!!");
            LevelCleaned.Value = true;
        }
        

        public void Dispose()
            => _subscriptions?.Dispose();
    }
}
