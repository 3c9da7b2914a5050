/*
 * Runs the TCP programs as child processes on port 1234 and checks their replies. Each command
 * goes on its own connection, and the reply is everything the server sends before closing it. The
 * relay test depends on command order, because toggle flips whatever state the earlier commands
 * left.
 */
using System.IO;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace Tests
{
    public class TcpTests
    {
        /// <summary>Sends one command on a new connection to port 1234 and reads until the server closes it.</summary>
        private static string Ask(string command)
        {
            // The ten-second receive timeout makes ReadToEnd fail instead of hanging when a server
            // never closes the connection.
            using (var client = new TcpClient("127.0.0.1", 1234) { ReceiveTimeout = 10000 })
            using (var reader = new StreamReader(client.GetStream()))
            {
                // The command is sent UTF-8 encoded and ended with CR LF.
                client.GetStream().Write(Encoding.UTF8.GetBytes(command + "\r\n"));
                return reader.ReadToEnd();
            }
        }

        [Fact]
        public void TestTcpServerAnswersAndSwitchesTheRelay()
        {
            using (Child.Server("TestTCPServer", 1234))
            {
                Assert.Equal(".NET MF TCP Server 1.0\r\n", Ask("?"));
                Assert.Equal("Relay ON\r\n", Ask("on"));
                // "on" left the relay on, so the first toggle answers OFF and the second answers
                // ON.
                Assert.Equal("Relay OFF\r\n", Ask("toggle"));
                Assert.Equal("Relay ON\r\n", Ask("toggle"));
                Assert.Equal("Relay OFF\r\n", Ask("off"));
                // An unknown command gets no reply: the connection closes with nothing sent, so
                // ReadToEnd returns an empty string.
                Assert.Equal("", Ask("unknown"));
            }
        }

        [Fact]
        public void TcpSocketServerAnswersAndEndsOnExit()
        {
            using (Child server = Child.Server("TCPSocketServer", 1234))
            {
                Assert.Equal("TCPSocketServer 1.0", Ask("?").TrimEnd());
                // "exit" gets an empty reply, and the server process must then end by itself with
                // exit code 0 within 30 seconds.
                Assert.Equal("", Ask("exit"));
                Assert.Equal(0, server.WaitForExit());
            }
        }

        [Fact]
        public void TestTcpClientPrintsTheVersionOfTheServerAtServerExample()
        {
            using (Child.Server("TestTCPServer", 1234))
            using (var client = new Child("TestTCPClient", null))
            {
                // The client ends by itself, and its trimmed output must be the same version line
                // the server sends for "?".
                Assert.Equal(".NET MF TCP Server 1.0", client.Output().Trim());
            }
        }
    }
}
