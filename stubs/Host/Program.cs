// Stands in for the phone that would run the app: starts it in a console, prints every page, popup and alert as it
// appears, takes the user's touches as commands (HostCommands), answers each alert with a line of standard input
// (y accepts) and ends when standard input closes or the app closes.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.Linq;
using System.Threading;

namespace GarveRen.Host
{
    /// <summary>
    /// The host program.
    /// </summary>
    public static class Program
    {
        private static readonly TimeSpan AlertWait = TimeSpan.FromSeconds(30);
        private static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(300);

        /// <summary>
        /// Runs the app until standard input closes or the app closes.
        /// </summary>
        public static void Main()
        {
            using var delays = new PendingDelays();
            var platform = HostPlatform.Start(Console.Out);
            platform.StartApp();
            var commands = new HostCommands(platform);
            platform.Print("Type help for the commands.");
            Settle(platform, delays);

            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    lines.Add(line);
                }
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            // y or n (yes or no) answers the oldest open alert, waiting for one when none is open; any other line is a
            // command, which runs whether an alert is open or not. After either, the app runs until it is quiet.
            while (!lines.IsCompleted && !platform.HasQuit)
            {
                platform.RunUntil(() => lines.Count > 0 || lines.IsCompleted || platform.HasQuit, TimeSpan.FromMilliseconds(200));
                if (!lines.TryTake(out var line))
                    continue;
                var word = line.Trim().ToLowerInvariant();
                if (word == "y" || word == "n" || word == "yes" || word == "no")
                {
                    if (platform.OpenAlerts.Count > 0 || platform.RunUntil(() => platform.OpenAlerts.Count > 0, AlertWait))
                        platform.Answer(word.StartsWith("y", StringComparison.Ordinal));
                    else
                        platform.Print("No alert to answer: " + line);
                }
                else if (word.Length > 0)
                {
                    commands.Run(line);
                }
                else
                {
                    continue;
                }
                Settle(platform, delays);
            }
        }

        /// <summary>
        /// Runs the app until a new alert opens, the app closes, or for a while neither the main thread nor the
        /// background threads have worked and no pause of the app's own (a delay, a timer's first tick) is pending, as
        /// a user waits for the screen to settle before the next touch. The later ticks of a repeating timer are not
        /// waited for.
        /// </summary>
        private static void Settle(HostPlatform platform, PendingDelays delays)
        {
            var alerts = platform.OpenAlerts;
            var (work, background, since) = (platform.LastWork, -1L, DateTime.UtcNow);
            platform.RunUntil(() =>
            {
                var done = ThreadPool.CompletedWorkItemCount + ThreadPool.PendingWorkItemCount;
                if (platform.LastWork != work || done != background || delays.Count > 0 || platform.HasPendingWork)
                    (work, background, since) = (platform.LastWork, done, DateTime.UtcNow);
                return platform.OpenAlerts.Except(alerts).Any() || platform.HasQuit || DateTime.UtcNow - since > Quiet;
            }, AlertWait);
        }

        /// <summary>
        /// The delays (Task.Delay) that the main thread, the thread that creates this, started and that are still under
        /// way, as the runtime's task events report them. Delays of background work (retries, waits for a lock) are not
        /// the app's pauses.
        /// </summary>
        private sealed class PendingDelays : EventListener
        {
            private readonly HashSet<int> _delays = new HashSet<int>();
            private readonly int _mainThreadId = Environment.CurrentManagedThreadId;

            public int Count
            {
                get { lock (_delays) return _delays.Count; }
            }

            protected override void OnEventSourceCreated(EventSource eventSource)
            {
                // The task events of asynchronous operations (keyword AsyncCausalityOperation): each begins and ends.
                if (eventSource.Name == "System.Threading.Tasks.TplEventSource")
                    EnableEvents(eventSource, EventLevel.Informational, (EventKeywords)8);
            }

            protected override void OnEventWritten(EventWrittenEventArgs eventData)
            {
                lock (_delays)
                {
                    if (eventData.EventName == "TraceOperationBegin" && (string)eventData.Payload[1] == "Task.Delay" && Environment.CurrentManagedThreadId == _mainThreadId)
                        _delays.Add((int)eventData.Payload[0]);
                    else if (eventData.EventName == "TraceOperationEnd")
                        _delays.Remove((int)eventData.Payload[0]);
                }
            }
        }
    }
}
