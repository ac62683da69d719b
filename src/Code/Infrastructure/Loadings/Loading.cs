/*
 * Counts outstanding work and calls onLoaded when the count reaches zero. The constructor's count
 * covers manual DoProgress calls, and each attached async process adds one and reports in when it
 * finishes.
 */
using System;
using Cysharp.Threading.Tasks;

namespace Code.Infrastructure.Loadings
{
    public class Loading
    {
        private readonly Action _onLoaded;
        private int _remaining;

        public Loading(int count, Action onLoaded)
        {
            _remaining = count;
            _onLoaded = onLoaded;
        }

        public Loading AttachProcess(Func<UniTask> process)
        {
            // With new Loading(1, cb) and two attached processes, the count becomes 3, and cb
            // fires once both processes finish and DoProgress is called once.
            _remaining++;
            Run(process).Forget();
            return this;
        }

        public void DoProgress()
        {
            if (--_remaining == 0)
                _onLoaded();
        }

        private async UniTaskVoid Run(Func<UniTask> process)
        {
            await process();
            DoProgress();
        }
    }
}
