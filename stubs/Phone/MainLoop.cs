// Stands in for the phone: Xamarin.Forms platform services, the screen as text, touches as typed commands.
// This file is the phone's UI thread: one thread that runs posted work in order, with a SynchronizationContext of
// its own, so that the app's awaits come back to it as they would on a phone.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;

namespace Phone
{
    /// <summary>
    /// The main (UI) thread and its SynchronizationContext. It counts the async void operations started on it (the
    /// app's event handlers and Command lambdas) and notes when work last ran or was posted, for the settle rule.
    /// </summary>
    public sealed class MainLoop : SynchronizationContext, IDisposable
    {
        private static readonly Stopwatch Clock = Stopwatch.StartNew();

        private readonly BlockingCollection<(SendOrPostCallback callback, object state)> queue =
            new BlockingCollection<(SendOrPostCallback, object)>();
        private readonly Thread thread;
        private int asyncOperations;
        private int running;
        private long lastActivity;
        private long lastPost;

        public MainLoop(string name)
        {
            thread = new Thread(Loop) { IsBackground = true, Name = name };
            thread.Start();
        }

        /// <summary>Called on the loop after each piece of work (the phone looks at what changed).</summary>
        public Action AfterWork { get; set; }

        /// <summary>Called with each exception that a piece of work let through (an app crash on a phone).</summary>
        public Action<Exception> OnError { get; set; }

        public bool IsCurrentThread => Thread.CurrentThread == thread;

        public int AsyncOperations => Volatile.Read(ref asyncOperations);

        /// <summary>True while work is queued or running.</summary>
        public bool IsBusy => queue.Count > 0 || Volatile.Read(ref running) != 0;

        /// <summary>Milliseconds since work last ran.</summary>
        public long QuietMilliseconds => Now - Volatile.Read(ref lastActivity);

        /// <summary>Clock time (ms) of the last post from another thread.</summary>
        public long LastPost => Volatile.Read(ref lastPost);

        public static long Now => Clock.ElapsedMilliseconds;

        public override void Post(SendOrPostCallback d, object state)
        {
            if (!IsCurrentThread)
            {
                Volatile.Write(ref lastPost, Now);
            }
            try
            {
                queue.Add((d, state));
            }
            catch (InvalidOperationException)
            {
                // The loop was stopped: work for a closed app is dropped.
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrentThread)
            {
                d(state);
                return;
            }
            Invoke(() => d(state));
        }

        public override void OperationStarted()
        {
            Interlocked.Increment(ref asyncOperations);
        }

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref asyncOperations);
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        /// <summary>Runs the function on the loop and waits for its result (directly when already on the loop).</summary>
        public T Invoke<T>(Func<T> func)
        {
            if (IsCurrentThread)
            {
                return func();
            }
            T result = default;
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(_ =>
                {
                    try
                    {
                        result = func();
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                    finally
                    {
                        done.Set();
                    }
                }, null);
                if (!done.Wait(TimeSpan.FromSeconds(60)))
                {
                    throw new TimeoutException("The phone's main thread did not run the work within 60 s.");
                }
            }
            if (error != null)
            {
                throw new InvalidOperationException(error.Message, error);
            }
            return result;
        }

        public void Invoke(Action action)
        {
            Invoke(() =>
            {
                action();
                return true;
            });
        }

        public void Dispose()
        {
            queue.CompleteAdding();
        }

        private void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state) in queue.GetConsumingEnumerable())
            {
                Volatile.Write(ref running, 1);
                Run(() => callback(state));
                Run(AfterWork);
                Volatile.Write(ref lastActivity, Now);
                Volatile.Write(ref running, 0);
            }
        }

        private void Run(Action action)
        {
            try
            {
                action?.Invoke();
            }
            catch (Exception ex)
            {
                OnError?.Invoke(ex);
            }
        }
    }
}
