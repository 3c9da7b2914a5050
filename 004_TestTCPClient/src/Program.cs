/*
 * Resolves a host name, opens a TCP connection, sends a one-line query, then waits for the reply
 * and prints it to the debug output. Connect builds and connects the socket, and Main owns it and
 * disposes it.
 */
using Microsoft.SPOT;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace TestTCPClient
{
    public static class Program
    {
        public static void Main()
        {
            using (Socket s = Connect("server.example", 1234))
            {
                byte[] data = Encoding.UTF8.GetBytes("?\r\n");
                s.Send(data);
                // Polls every 100 ms until the first reply bytes arrive, with no timeout.
                while (s.Available == 0)
                    Thread.Sleep(100);
                string response = string.Empty;
                while (s.Poll(-1, SelectMode.SelectRead))
                {
                    data = new byte[1024];
                    int count = s.Receive(data);
                    response += new string(Encoding.UTF8.GetChars(data, 0, count));
                    // Stops once the buffered bytes are drained instead of waiting for the server
                    // to close the connection.
                    if (s.Available == 0)
                        break;
                }
                Debug.Print(response);
            }
        }

        private static Socket Connect(string server, int port)
        {
            IPHostEntry dnsIP = System.Net.Dns.GetHostEntry(server);
            Socket r = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
            // Uses only the first resolved address.
            r.Connect(new IPEndPoint(dnsIP.AddressList[0], port));
            return r;
        }
    }
}
