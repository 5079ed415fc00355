using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Tests
{
    // Runs the stand-in manager server (stubs/ManagerServer) on a free port over a fresh folder holding the given state
    // and profiles, has Mono trust its certificate (cert-sync --user) and points the agent's settings at it
    public sealed class ManagerStandIn : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "manager-" + Guid.NewGuid());
        private readonly int port;
        private Process server;

        public ManagerStandIn(string state, params string[] profiles)
        {
            Directory.CreateDirectory(Path.Combine(Folder, "profiles"));
            File.WriteAllText(Path.Combine(Folder, "state.txt"), state);
            for (int i = 0; i < profiles.Length; i++)
            {
                File.WriteAllText(Path.Combine(Folder, "profiles", i + ".xml"), profiles[i]);
            }
            // Binding port 0 lets the system pick a free loopback port. The probe is stopped so
            // the server can bind that same port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            CoreWlcClient.Properties.Settings.Default.ServerHost = "localhost";
            CoreWlcClient.Properties.Settings.Default.ServerPort = port.ToString();
        }

        public ManagerStandIn Start()
        {
            ManualResetEventSlim started = new ManualResetEventSlim();
            server = Process.Start(new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ManagerServer.exe"), port + " \"" + Folder + "\"")
                { UseShellExecute = false, RedirectStandardOutput = true });
            // Any first line of output counts as the server being up. Later lines call Set again,
            // which changes nothing.
            server.OutputDataReceived += (sender, line) => started.Set();
            server.BeginOutputReadLine();
            Assert.True(started.Wait(30000), "the stand-in manager server did not start");
            // localhost.pem is not written by the constructor, so it is read only after the server
            // has started. WaitForExit makes sure the certificate is trusted before the agent
            // connects.
            Process.Start(new ProcessStartInfo("cert-sync", "--quiet --user \"" + Path.Combine(Folder, "localhost.pem") + "\"") { UseShellExecute = false }).WaitForExit();
            return this;
        }

        public void Stop()
        {
            server.Kill();
            server.WaitForExit();
        }

        // What the server wrote to its output folder, e.g. Received("result")
        public string[] Received(string kind)
        {
            // Throws DirectoryNotFoundException if the server has not created the output folder
            // yet.
            return Directory.GetFiles(Path.Combine(Folder, "output"), kind + "-*.xml").Select(File.ReadAllText).ToArray();
        }

        public string State()
        {
            return File.ReadAllText(Path.Combine(Folder, "state.txt"));
        }

        public void Dispose()
        {
            // Start must have run before Dispose, since server is only assigned there. A test that
            // already called Stop is not killed twice.
            if (!server.HasExited)
            {
                Stop();
            }
        }
    }
}
