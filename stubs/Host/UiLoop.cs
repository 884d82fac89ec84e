// Part of the console host that stands in for the MAUI platform: the UI thread's loop. The pages' async handlers
// and the awaits inside them come back to it, so the host can tell when the work that a line started has finished.
using System.Collections.Concurrent;

namespace UniVerse.Host;

public sealed class UiLoop : SynchronizationContext
{
    readonly BlockingCollection<(SendOrPostCallback Callback, object? State)> _queue = new();
    int _handlers;

    public override void Post(SendOrPostCallback d, object? state) => _queue.Add((d, state));
    public override void OperationStarted() => Interlocked.Increment(ref _handlers);
    public override void OperationCompleted() => Interlocked.Decrement(ref _handlers);

    // Runs the action, then what it posts back, until no async handler is running and nothing more has come
    // for a while (a page's first load is started, not awaited), or until the page waits for an answer to an alert.
    public void Run(Action action, Func<bool> waiting)
    {
        var previous = Current;
        SetSynchronizationContext(this);
        try
        {
            action();
            while (!waiting())
                if (_queue.TryTake(out var work, 200)) work.Callback(work.State);
                else if (_handlers == 0) break;
        }
        finally
        {
            SetSynchronizationContext(previous);
        }
    }
}
