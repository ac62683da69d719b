/*
 * Instantiates the player prefab named in PlayerFactorySettings and keeps that instance. A later
 * InjectPlayer call fills it from a container, so CreatePlayer must run first.
 */
using Code.Infrastructure.Utils;
using Cysharp.Threading.Tasks;
using Reflex.Core;
using Reflex.Injectors;
using UnityEngine;

namespace Code.Game.Gameplay.Player.Factory
{
    public interface IPlayerFactory
    {
        void InjectPlayer(Container container);
    }

    public class PlayerFactory : IPlayerFactory
    {
        private readonly SingleConfig<PlayerFactorySettings> _settings;
        private GameObject _player;

        public PlayerFactory(SingleConfig<PlayerFactorySettings> settings)
        {
            _settings = settings;
        }

        public async UniTask<GameObject> CreatePlayer()
        {
            _player = Object.Instantiate(_settings.Config.playerPrefab);
            return _player;
        }

        public void InjectPlayer(Container container)
        {
            // Injects every MonoBehaviour on the player and its children, so components such as
            // PlayerEquipment receive their dependencies.
            GameObjectInjector.InjectRecursive(_player, container);
        }
    }
}
