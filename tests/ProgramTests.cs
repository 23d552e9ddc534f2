/*
 * Runs the getCpuUsage entry point in-process with a single MAC argument and captures its console
 * output. One test keeps UDP traffic flowing over loopback during the run and expects two positive
 * numbers; the other expects no output for a colon-separated MAC.
 */
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using Xunit;

namespace getCpuUsage.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// First throws if no loopback interface exists.
        /// </summary>
        static readonly NetworkInterface Loopback = NetworkInterface.GetAllNetworkInterfaces()
            .First(n => n.NetworkInterfaceType == NetworkInterfaceType.Loopback);

        static string[] RunMain(string mac)
        {
            var output = new StringWriter();
            TextWriter old = Console.Out;
            Console.SetOut(output);
            // Console.Out is restored in finally even if Main throws.
            try { Assembly.Load("getCpuUsage").EntryPoint.Invoke(null, new object[] { new[] { mac } }); }
            finally { Console.SetOut(old); }
            // Dropping empty entries keeps a trailing newline from counting as a line.
            return output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
        }

        [Fact]
        public async Task PrintsUploadAndDownloadOfTheCardWithTheGivenMac()
        {
            using var receiver = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            using var sender = new UdpClient();
            var target = (IPEndPoint)receiver.Client.LocalEndPoint;
            byte[] datagram = new byte[1000];
            bool done = false;
            // Sends 1000-byte datagrams until done is set, so loopback carries traffic throughout
            // Main.
            Task sending = Task.Run(() =>
            {
                while (!Volatile.Read(ref done)) sender.Send(datagram, datagram.Length, target);
            });
            string[] lines = RunMain(Loopback.GetPhysicalAddress().ToString());
            Volatile.Write(ref done, true);
            await sending;
            Assert.Equal(2, lines.Length);
            Assert.All(lines, line => Assert.True(double.Parse(line) > 0));
        }

        [Fact]
        public void AddressWithColonsMatchesNoCard()
        {
            // PhysicalAddress.ToString gives hex without separators, so this colon form differs
            // from the first test's argument.
            string colons = string.Join(":", Loopback.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")));
            Assert.Empty(RunMain(colons));
        }
    }
}
