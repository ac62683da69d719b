/*
 * Declares a pool that hands out AudioSources by type and takes them back, plus an asynchronous
 * config load.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Code.Infrastructure.Audio
{
    public interface IAudioSourcePool
    {
        AudioSource GetSource(AudioSourceType sourceType);
        void ReleaseSource(AudioSource source);
    }

    public interface IAudioSourcePoolInitializer
    {
        UniTask LoadConfigs();
    }
}
