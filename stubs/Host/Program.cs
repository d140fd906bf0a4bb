// Stands in for the phone that would run the app: starts it in a console, prints every page, popup and alert as it
// appears, answers each alert with a line of standard input (y accepts) and ends when standard input closes.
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
        /// <summary>
        /// Runs the app until standard input closes.
        /// </summary>
        public static void Main()
        {
            var platform = HostPlatform.Start(Console.Out);
            platform.StartApp();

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

            // Lines typed before an alert wait for it; once input has closed, only the alerts they answer are waited for.
            while (!lines.IsCompleted)
            {
                var ready = platform.RunUntil(() => platform.OpenAlerts.Count > 0 && lines.Count > 0 || lines.IsAddingCompleted && lines.Count == 0,
                    lines.IsAddingCompleted ? TimeSpan.FromSeconds(10) : TimeSpan.FromMilliseconds(200));
                if (!ready && lines.IsAddingCompleted)
                    break;
                if (platform.OpenAlerts.Count > 0 && lines.TryTake(out var answer))
                {
                    platform.Answer(answer.Trim().StartsWith("y", StringComparison.OrdinalIgnoreCase));
                }
            }
        }
    }
}
