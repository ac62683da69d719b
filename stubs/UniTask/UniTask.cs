// Replacement for Cysharp UniTask (Cysharp.Threading.Tasks), over System.Threading.Tasks: awaits resume on the
// main thread's frame loop, as in Unity.
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.SceneManagement;

namespace Cysharp.Threading.Tasks;

public enum UniTaskStatus
{
    Pending,
    Succeeded,
    Canceled,
    Faulted
}

[AsyncMethodBuilder(typeof(UniTaskMethodBuilder))]
public readonly struct UniTask
{
    private readonly Task _task;

    public UniTask(Task task) => _task = task;

    internal Task Task => _task ?? Task.CompletedTask;

    // TaskStatus RanToCompletion, Canceled, Faulted are 5, 6, 7
    public UniTaskStatus Status => Task.IsCompleted ? (UniTaskStatus)Task.Status - 4 : UniTaskStatus.Pending;

    public static UniTask CompletedTask => default;

    /// <summary>
    /// Awaiting the same value twice works here, as a Task allows, while a Cysharp UniTask may be
    /// awaited only once.
    /// </summary>
    public TaskAwaiter GetAwaiter() => Task.GetAwaiter();

    public void Forget() => Task.ContinueWith(t => Debug.LogException(t.Exception.InnerException),
        TaskContinuationOptions.OnlyOnFaulted | TaskContinuationOptions.ExecuteSynchronously);

    public static UniTask WhenAll(params UniTask[] tasks) => new(Task.WhenAll(tasks.Select(x => x.Task)));

    /// <summary>
    /// Returns a plain UniTask, so the two results are lost, whereas Cysharp's overload returns
    /// UniTask&lt;(T1, T2)&gt; holding both.
    /// </summary>
    public static UniTask WhenAll<T1, T2>(UniTask<T1> task1, UniTask<T2> task2) => new(Task.WhenAll(task1.Task, task2.Task));

    // Resumes on the next frame.
    public static YieldAwaitable Yield() => Task.Yield();
}

[AsyncMethodBuilder(typeof(UniTaskMethodBuilder<>))]
public readonly struct UniTask<T>
{
    internal readonly Task<T> Task;

    public UniTask(Task<T> task) => Task = task;

    /// <summary>
    /// A default UniTask&lt;T&gt; has a null Task and throws here, while in Cysharp it counts as
    /// completed with the default result.
    /// </summary>
    public TaskAwaiter<T> GetAwaiter() => Task.GetAwaiter();
}

[AsyncMethodBuilder(typeof(UniTaskVoidMethodBuilder))]
public readonly struct UniTaskVoid
{
    private readonly Task _task;

    public UniTaskVoid(Task task) => _task = task;

    public void Forget() => new UniTask(_task).Forget();
}

public struct UniTaskMethodBuilder
{
    private AsyncTaskMethodBuilder _builder;

    public static UniTaskMethodBuilder Create() => new() { _builder = AsyncTaskMethodBuilder.Create() };
    public UniTask Task => new(_builder.Task);
    public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => _builder.Start(ref stateMachine);
    public void SetStateMachine(IAsyncStateMachine stateMachine) => _builder.SetStateMachine(stateMachine);
    public void SetResult() => _builder.SetResult();
    public void SetException(Exception exception) => _builder.SetException(exception);
    public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine) where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => _builder.AwaitOnCompleted(ref awaiter, ref stateMachine);
    public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine) where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => _builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
}

public struct UniTaskVoidMethodBuilder
{
    private UniTaskMethodBuilder _builder;

    public static UniTaskVoidMethodBuilder Create() => new() { _builder = UniTaskMethodBuilder.Create() };
    public UniTaskVoid Task => new(_builder.Task.Task);
    public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => _builder.Start(ref stateMachine);
    public void SetStateMachine(IAsyncStateMachine stateMachine) => _builder.SetStateMachine(stateMachine);
    public void SetResult() => _builder.SetResult();
    /// <summary>
    /// The exception stays in the task and is logged only if Forget is called, whereas Cysharp's
    /// builder reports it as soon as it is set.
    /// </summary>
    public void SetException(Exception exception) => _builder.SetException(exception);
    public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine) where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => _builder.AwaitOnCompleted(ref awaiter, ref stateMachine);
    public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine) where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => _builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
}

public struct UniTaskMethodBuilder<T>
{
    private AsyncTaskMethodBuilder<T> _builder;

    public static UniTaskMethodBuilder<T> Create() => new() { _builder = AsyncTaskMethodBuilder<T>.Create() };
    public UniTask<T> Task => new(_builder.Task);
    public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => _builder.Start(ref stateMachine);
    public void SetStateMachine(IAsyncStateMachine stateMachine) => _builder.SetStateMachine(stateMachine);
    public void SetResult(T result) => _builder.SetResult(result);
    public void SetException(Exception exception) => _builder.SetException(exception);
    public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine) where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => _builder.AwaitOnCompleted(ref awaiter, ref stateMachine);
    public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine) where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => _builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
}

public static class UniTaskExtensions
{
    public static UniTask<T> ToUniTask<T>(this AsyncOperationHandle<T> handle) => new(handle.Task);

    public static UniTask ToUniTask(this AsyncOperation asyncOperation) => new(asyncOperation.task);

    public static UniTask ToUniTask(this AsyncGPUReadbackRequest request, CancellationToken cancellationToken = default)
        => new(request.task.WaitAsync(cancellationToken));

    public static CancellationToken GetCancellationTokenOnDestroy(this MonoBehaviour monoBehaviour)
        => monoBehaviour.destroyCancellation.Token;
}
