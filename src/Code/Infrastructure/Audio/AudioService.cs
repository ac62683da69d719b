/*
 * Loads the audio mixer from an addressable config and keeps a single audio listener enabled.
 * LoadMixerAsset gets the AudioMixerConfig reference from the config locator, awaits the load and
 * stores the mixer. SetAudioListener disables the previous listener before it enables the new one.
 */
using Code.Infrastructure.Configs;
using Code.Infrastructure.Generators;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Audio;

namespace Code.Infrastructure.Audio
{
    public interface IAudioService
    {
        void SetAudioListener(AudioListener audioListener);
    }

    public interface IAudioServiceInitializer
    {
        UniTask LoadMixerAsset();
    }

    [CreateAssetMenu(fileName = "AudioMixerConfig", menuName = "Configs/Audio/AudioMixerConfig")]
    [Config("Configs/Audio/AudioMixerConfig", false, false)]
    public class AudioMixerConfig : ScriptableObject
    {
        public AudioMixer mixer;
    }

    public class AudioService : IAudioService, IAudioServiceInitializer
    {
        private readonly IConfigLocator _configLocator;
        private AudioMixer _mixer;
        private AudioListener _audioListener;

        public AudioService(IConfigLocator configLocator)
        {
            _configLocator = configLocator;
        }

        public async UniTask LoadMixerAsset()
        {
            // The reference comes from the Config attribute on AudioMixerConfig, which marks it as
            // a single config at Configs/Audio/AudioMixerConfig.
            var config = await Addressables.LoadAssetAsync<AudioMixerConfig>(_configLocator.TryGetConfigAssetReference<AudioMixerConfig>()).ToUniTask();
            _mixer = config.mixer;
        }

        // One listener hears the scene at a time
        public void SetAudioListener(AudioListener audioListener)
        {
            // Unity's bool check is false for both null and a destroyed listener. On the first
            // call, or after the old listener is destroyed, the disable step is skipped.
            if (_audioListener)
                _audioListener.enabled = false;

            _audioListener = audioListener;
            // Passing the listener that is already stored leaves it enabled, because it is
            // disabled and then enabled again.
            _audioListener.enabled = true;
        }
    }
}
