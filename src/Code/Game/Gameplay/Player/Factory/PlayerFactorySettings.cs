/*
 * An asset naming the player prefab that PlayerFactory instantiates. Its Config attribute marks it
 * as a single config.
 */
using Code.Infrastructure.Generators;
using UnityEngine;

namespace Code.Game.Gameplay.Player.Factory
{
    [CreateAssetMenu(fileName = "PlayerFactorySettings", menuName = "Configs/PlayerFactorySettings")]
    [Config("Configs/PlayerFactorySettings", false, false)]
    public class PlayerFactorySettings : ScriptableObject
    {
        public GameObject playerPrefab;
    }
}
