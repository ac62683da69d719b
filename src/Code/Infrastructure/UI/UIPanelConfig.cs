/*
 * One of many panel config assets, each pairing a panel type with its prefab; UIFactory loads them
 * all together.
 */
using Code.Infrastructure.Generators;
using UnityEngine;

namespace Code.Infrastructure.UI
{
    [CreateAssetMenu(fileName = "UIPanelConfig", menuName = "Configs/UI/UIPanelConfig")]
    [Config("Configs/UI/Panels", true, false)]
    public class UIPanelConfig : ScriptableObject
    {
        public UIPanelType panelType;
        public GameObject panelPrefab;
    }
}
