/*
 * Base for UI panels that open and close asynchronously, each call taking an optional cancellation
 * token.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Code.Infrastructure.UI
{
    public abstract class UIPanel : MonoBehaviour
    {
        public abstract UniTask Open(CancellationToken cts = default);
        public abstract UniTask Close(CancellationToken cts = default);
    }
}
