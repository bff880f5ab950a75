/*
 * Finds a free loopback port, publishes its URL in TRACKME_URL and launches stubs/server/server.js
 * under node with PORT set. Start returns after the server's first output line, and Stop or
 * Dispose kill the process and wait for it to exit.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace TrackMeAndroid.Tests
{
    // Runs the TrackMe server stand-in on a free port of this machine, and points the app at it.
    public sealed class TrackMeServer : IDisposable
    {
        private readonly int port;
        private Process process;

        public string Url { get { return $"http://127.0.0.1:{port}"; } }

        public TrackMeServer()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Port 0 lets the OS choose a free port, and the listener is stopped so node can bind
            // it.
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Environment.SetEnvironmentVariable("TRACKME_URL", Url);
            Start();
        }

        public void Start()
        {
            var root = AppContext.BaseDirectory;
            // Walks up from the build output directory until one containing stubs is found.
            while (!Directory.Exists(Path.Combine(root, "stubs")))
            {
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            }
            var info = new ProcessStartInfo("node", Path.Combine(root, "stubs", "server", "server.js")) { RedirectStandardOutput = true };
            info.Environment["PORT"] = port.ToString();
            process = Process.Start(info);
            // Blocks until the server prints its first line.
            process.StandardOutput.ReadLine();
        }

        public void Stop()
        {
            process.Kill();
            process.WaitForExit();
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
