// Stands in for the phone that would run the app: starts it in a console, prints every page, popup and alert as it
// appears, takes the user's touches as commands (HostCommands), answers each alert with a line of standard input
// (y accepts) and ends when standard input closes.
using System;
using System.Collections.Concurrent;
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
        /// Runs the app until standard input closes.
        /// </summary>
        public static void Main()
        {
            var platform = HostPlatform.Start(Console.Out);
            platform.StartApp();
            var commands = new HostCommands(platform);
            platform.Print("Type help for the commands.");
            Settle(platform);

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

            // A line answers the open alert; y or n with no alert open waits for one; any other line is a command, after
            // which the app runs until it is quiet.
            while (!lines.IsCompleted)
            {
                platform.RunUntil(() => lines.Count > 0 || lines.IsCompleted, TimeSpan.FromMilliseconds(200));
                if (!lines.TryTake(out var line))
                    continue;
                var word = line.Trim().ToLowerInvariant();
                if (platform.OpenAlerts.Count == 0 && (word == "y" || word == "n" || word == "yes" || word == "no")
                    && !platform.RunUntil(() => platform.OpenAlerts.Count > 0, AlertWait))
                {
                    platform.Print("No alert to answer: " + line);
                }
                else if (platform.OpenAlerts.Count > 0)
                {
                    platform.Answer(word.StartsWith("y", StringComparison.Ordinal));
                }
                else if (word.Length > 0)
                {
                    commands.Run(line);
                }
                else
                {
                    continue;
                }
                Settle(platform);
            }
        }

        /// <summary>
        /// Runs the app until an alert opens or neither the main thread nor the background threads have worked for a
        /// while, as a user waits for the screen to settle before the next touch.
        /// </summary>
        private static void Settle(HostPlatform platform)
        {
            var (work, background, since) = (platform.LastWork, -1L, DateTime.UtcNow);
            platform.RunUntil(() =>
            {
                var done = ThreadPool.CompletedWorkItemCount + ThreadPool.PendingWorkItemCount;
                if (platform.LastWork != work || done != background)
                    (work, background, since) = (platform.LastWork, done, DateTime.UtcNow);
                return platform.OpenAlerts.Count > 0 || DateTime.UtcNow - since > Quiet;
            }, AlertWait);
        }
    }
}
