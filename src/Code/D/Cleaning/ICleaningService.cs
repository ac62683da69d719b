/*
 * Exposes a reactive flag that tells whether the current level is cleaned.
 */
using R3;

namespace Code.D.Cleaning
{
    public interface ICleaningService
    {
        ReactiveProperty<bool> LevelCleaned { get; }
    }
}
