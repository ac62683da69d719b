using System.Collections.Generic;
using UnityEngine;
using Cysharp.Threading.Tasks;
using System.Threading;
using Code.Infrastructure.UI;
using Code.D.Cleaning.CleanTools;
using Reflex.Attributes;

namespace Code.D.Cleaning.UI
{
    public class CleaningPanel : UIPanel
    {
        /// <summary>
        /// For now we use that panel only for cleaning UI widget container,
        /// so can open, didn't wait anything, mb close animations or clearing widgets stuff
        /// </summary>
        public override UniTask Open(CancellationToken cts = default)
        {
            return UniTask.CompletedTask;
        }


        public override UniTask Close(CancellationToken cts = default)
        {
            return UniTask.CompletedTask;
        }


        [Inject]
        void Construct(List<CleanTool> cleanTools)
        {
            Debug.Log("InjectingPanel");

            foreach (var cleanTool in cleanTools)
            {
                Debug.Log(cleanTool);
            }
        }
    }
}
