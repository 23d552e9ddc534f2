/*
 * Prints upload and then download throughput, in megabits per second, for each network interface
 * whose physical address matches the first argument. For every match, GetNetworkUtilization reads
 * the interface's byte counters, sleeps one second, reads them again and divides the differences
 * by the measured elapsed time.
 */
using System;
using System.Net.NetworkInformation;
using System.IO;

namespace getCpuUsage
{
    class Program
    {
        public static Tuple<double, double> GetNetworkUtilization(NetworkInterface networkCard)
        {
            System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
            stopWatch.Start();
            long bytesSentStart = networkCard.GetIPStatistics().BytesSent;
            long bytesReceivedStart = networkCard.GetIPStatistics().BytesReceived;

            System.Threading.Thread.Sleep(1000);

            stopWatch.Stop();
            long bytesSent = networkCard.GetIPStatistics().BytesSent - bytesSentStart;
            long bytesReceived = networkCard.GetIPStatistics().BytesReceived - bytesReceivedStart;

            // Bytes become megabits (times 8, divided by 1,000,000) over the measured seconds, so
            // 250,000 bytes in 1,000 ms gives 2.0.
            double uploadSpeed = (bytesSent * 8.0 / 1000.0 / 1000.0) / (stopWatch.ElapsedMilliseconds / 1000.0);
            double downloadSpeed = (bytesReceived * 8.0 / 1000.0 / 1000.0) / (stopWatch.ElapsedMilliseconds / 1000.0);
            return Tuple.Create(uploadSpeed, downloadSpeed);
        }
        static void Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("Usage: getCpuUsage <MAC>");
                Environment.ExitCode = 1;
                return;
            }
            // Matching is exact against PhysicalAddress.ToString(), which is uppercase hex without
            // separators, so dash- or colon-separated input never matches.
            string searchMac = args[0].Trim();
            // Without an available network it exits with code 0 and prints nothing.
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                return;
            }

            foreach (NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces())
            {
                if(n.GetPhysicalAddress().ToString().Equals(searchMac))
                {
                    Tuple<double, double> speeds = GetNetworkUtilization(n);
                    double uploadSpeed = speeds.Item1;
                    double downloadSpeed = speeds.Item2;

                    Console.WriteLine(uploadSpeed);
                    Console.WriteLine(downloadSpeed);

                }


            }
        }
    }
}
