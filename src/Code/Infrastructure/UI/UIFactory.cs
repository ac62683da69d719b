/*
 * Builds UI panels from configs. LoadConfigs loads every UIPanelConfig under the many-config path
 * and indexes them by panel type. SetCanvas picks the parent canvas, and LoadPanel instantiates a
 * type's prefab under that canvas and awaits its opening. LoadConfigs and SetCanvas must both run
 * before LoadPanel, and SetCanvas must also run before SetCanvasCamera.
 */
using System.Collections.Generic;
using System.Linq;
using Code.Infrastructure.Configs;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Code.Infrastructure.UI
{
    public interface IUIFactory
    {
        UniTask<UIPanel> LoadPanel(UIPanelType panelType);
    }

    public interface IUIFactoryInitializer
    {
        UniTask LoadConfigs();
        void SetCanvas(Canvas canvas);
        void SetCanvasCamera(UnityEngine.Camera camera);
    }

    public class UIFactory : IUIFactory, IUIFactoryInitializer
    {
        private readonly IConfigLocator _configLocator;
        private Dictionary<UIPanelType, UIPanelConfig> _panels;
        private Canvas _canvas;

        public UIFactory(IConfigLocator configLocator)
        {
            _configLocator = configLocator;
        }

        public async UniTask LoadConfigs()
        {
            var configs = await Addressables.LoadAssetsAsync<UIPanelConfig>(_configLocator.TryGetManyConfigAssetReferences<UIPanelConfig>(), null).ToUniTask();
            // ToDictionary throws if two loaded configs share a panelType.
            _panels = configs.ToDictionary(x => x.panelType);
        }

        public void SetCanvas(Canvas canvas) => _canvas = canvas;

        public void SetCanvasCamera(UnityEngine.Camera camera) => _canvas.worldCamera = camera;

        public async UniTask<UIPanel> LoadPanel(UIPanelType panelType)
        {
            // A panel type with no loaded config throws KeyNotFoundException. GetComponent gives
            // null if the prefab's root object lacks a UIPanel.
            var panel = Object.Instantiate(_panels[panelType].panelPrefab, _canvas.transform).GetComponent<UIPanel>();
            await panel.Open();
            return panel;
        }
    }
}
