using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

// The programs share ports 1234 and 8080, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One of the programs, started with dotnet as a child process from the test output folder,
    /// where the referenced programs' outputs are copied; killed on dispose.
    /// </summary>
    internal sealed class Child : IDisposable
    {
        private readonly Process _process;
        private readonly Task<string> _output;

        public Child(string program, Action<IDictionary<string, string>> environment, params string[] args)
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, program + ".dll"));
            foreach (string arg in args)
            {
                start.ArgumentList.Add(arg);
            }
            environment?.Invoke(start.Environment);
            _process = Process.Start(start);
            _output = _process.StandardOutput.ReadToEndAsync();
        }

        /// <summary>Starts a server and waits until it accepts connections on the port.</summary>
        public static Child Server(string program, int port, Action<IDictionary<string, string>> environment = null, params string[] args)
        {
            var child = new Child(program, environment, args);
            for (int tries = 0; tries < 300 && !child._process.HasExited; tries++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                    {
                        return child;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            child.Dispose();
            throw new InvalidOperationException(program + " does not listen on port " + port);
        }

        /// <summary>What the program printed, once it has ended by itself.</summary>
        public string Output()
        {
            Assert.True(_output.Wait(TimeSpan.FromSeconds(30)), "the program did not end");
            return _output.Result;
        }

        public int WaitForExit()
        {
            Assert.True(_process.WaitForExit(30000), "the program did not end");
            return _process.ExitCode;
        }

        public void Dispose()
        {
            if (!_process.HasExited)
            {
                _process.Kill(true);
            }
            _process.WaitForExit();
            _process.Dispose();
        }
    }
}
