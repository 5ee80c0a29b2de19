using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace KCoVariaBD.Tests
{
    // Runs the stand-in application server (stubs/KCoVariaWCF) under mono on a free loopback port.
    public sealed class StandIn : IDisposable
    {
        readonly List<string> lines = new List<string>();
        Process process;

        public string Port { get; } = FreePort();

        public StandIn()
        {
            Start();
        }

        internal static string FreePort()
        {
            // Port 0 makes the system pick a free loopback port; it is read and released at once,
            // and tests also use it as an address where nothing listens.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port.ToString();
        }

        void Start()
        {
            var configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent;
            var root = configuration.Parent;
            while (!File.Exists(Path.Combine(root.FullName, "KCoVariaBD.slnx"))) root = root.Parent;
            string exe = Path.Combine(root.FullName, "stubs", "KCoVariaWCF", "bin", configuration.Name, "net48", "KCoVariaWCF.exe");
            // Clearing the lines makes Printed see only the output of the process started now.
            lock (lines) lines.Clear();
            process = Process.Start(new ProcessStartInfo("mono", exe + " " + Port) { RedirectStandardOutput = true });
            // Null data marks the end of the stream; the handler runs on another thread, hence the
            // lock.
            process.OutputDataReceived += (sender, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
            process.BeginOutputReadLine();
            // Waits for the host's listening line, so no test calls before the port is open.
            Assert.True(Printed("escuchando"));
        }

        // Stops the stand-in and starts it again on the same port: every open session is lost.
        public void Restart()
        {
            process.Kill();
            process.WaitForExit();
            Start();
        }

        // Whether the running stand-in printed text on that many lines, waiting up to ten seconds.
        public bool Printed(string text, int times = 1)
        {
            // 100 tries of 100 ms give the ten seconds; a line counts once however often it
            // contains the text.
            for (int i = 0; i < 100; i++)
            {
                lock (lines)
                    if (lines.Count(line => line.Contains(text)) >= times) return true;
                Thread.Sleep(100);
            }
            return false;
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
        }
    }

    [CollectionDefinition("KCoVariaWCF")]
    public class StandInCollection : ICollectionFixture<StandIn> { }
}
