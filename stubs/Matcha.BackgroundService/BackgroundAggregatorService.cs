// Stand-in for the Matcha.BackgroundService package, which no registry here serves: only the members the app calls.
// A phone runs the periodic tasks in a background service; here each runs on a timer of its own.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Matcha.BackgroundService
{
    public interface IPeriodicTask
    {
        TimeSpan Interval { get; set; }

        Task<bool> StartJob();
    }

    public static class BackgroundAggregatorService
    {
        private static readonly object Gate = new object();
        private static readonly List<Func<IPeriodicTask>> Added = new List<Func<IPeriodicTask>>();
        private static readonly List<Timer> Running = new List<Timer>();

        public static void Add(Func<IPeriodicTask> schedule)
        {
            lock (Gate)
            {
                Added.Add(schedule);
            }
        }

        /// <summary>
        /// Starts every task added since the last start; a task already running is not started again.
        /// </summary>
        public static void StartBackgroundService()
        {
            lock (Gate)
            {
                for (var i = Running.Count; i < Added.Count; i++)
                {
                    var task = Added[i]();
                    var busy = 0;
                    Running.Add(new Timer(async _ =>
                    {
                        if (Interlocked.Exchange(ref busy, 1) == 1)
                        {
                            return;
                        }
                        try
                        {
                            await task.StartJob();
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex);
                        }
                        finally
                        {
                            busy = 0;
                        }
                    }, null, task.Interval, task.Interval));
                }
            }
        }
    }
}
