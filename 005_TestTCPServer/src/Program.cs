/*
 * Runs a TCP command server on port 1234 that switches a relay output pin. Main accepts each
 * connection and hands the socket to ClientSocketProcessor, which here starts a new thread per
 * client. That thread reads text until it ends in CRLF, the client closes, or input passes 1024
 * characters, then matches one command, replies and closes the socket.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace TestTCPServer
{
    public static class Program
    {
        public static Microsoft.SPOT.Hardware.OutputPort Relay { get { return _relay; } }
        /// <summary>
        /// Pin 43 starts low (relay off); this one static port is shared by every client thread.
        /// </summary>
        private static Microsoft.SPOT.Hardware.OutputPort _relay = new Microsoft.SPOT.Hardware.OutputPort((Microsoft.SPOT.Hardware.Cpu.Pin)43, false);

        public static void Main()
        {
            Socket Listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            IPEndPoint ListenerEndpoint = new IPEndPoint(IPAddress.Any, 1234);

            Listener.Bind(ListenerEndpoint);
            // Int32.MaxValue asks for the largest backlog of pending connections.
            Listener.Listen(Int32.MaxValue);

            while (true)
            {
                Socket _clientSocket = Listener.Accept(); //Recommend that you spawn a seperate thread or use Non-blocking socket mode

                // Passing true makes the processor run on its own thread, so the loop returns to
                // Accept at once; the object is not kept.
                ClientSocketProcessor cs = new ClientSocketProcessor(_clientSocket, true);
            }
        }
    }

    class ClientSocketProcessor
    {
        Socket _clientSocket;

        /// <summary>
        /// With async false the request is handled on the calling thread, blocking it until the
        /// client is done.
        /// </summary>
        public ClientSocketProcessor(Socket ClientSocket, bool async)
        {
            _clientSocket = ClientSocket;

            if (async)
            {
                System.Threading.Thread t = new Thread(new ThreadStart(processRequest));
                t.Start();
            }
            else
            {
                processRequest();
            }
        }

        private void processRequest()
        {
            // Disposing the socket at the end closes the connection after the one reply.
            using (Socket s = _clientSocket)
            {
                byte[] byterecv;
                int bytesrecv;
                string recvstr = String.Empty;

                byterecv = new byte[1024];

                // A timeout of -1 waits indefinitely; a readable socket with zero bytes available
                // means the peer closed.
                while (_clientSocket.Poll(-1, SelectMode.SelectRead))
                {
                    // If no data is available, client has closed the connection.
                    if (_clientSocket.Available == 0) break;

                    // Get characters
                    int available = _clientSocket.Available;
                    // Reads at most the buffer size, e.g. 1500 bytes available gives 1024 now and
                    // the rest on the next pass.
                    bytesrecv = _clientSocket.Receive(byterecv, (available < byterecv.Length) ? available : byterecv.Length, SocketFlags.None);
                    recvstr += new string(Encoding.UTF8.GetChars(byterecv, 0, bytesrecv));

                    // A command never exceeds the receive buffer; stop reading oversized input.
                    if (recvstr.Length > byterecv.Length) break;

                    // If we have carriage return and linefeed, we have a message.
                    if ((recvstr.Length > 2) && (recvstr[recvstr.Length - 2] == '\r') && (recvstr[recvstr.Length - 1] == '\n'))
                    {
                        // All done here
                        break;
                    }
                }

                #region process input requests
                // Lowercasing lets "ON\r\n" match; the whole string, terminator included, must
                // match, and unmatched input gets no reply.
                switch (recvstr.ToLower())
                {
                    // The "\n\r\n" forms accept a client that sends a line feed before the CRLF.
                    case "?\n\r\n":
                    case "?\r\n": _clientSocket.Send(Encoding.UTF8.GetBytes(".NET MF TCP Server 1.0\r\n"));
                        break;
                    case "on\n\r\n":
                    case "on\r\n": Program.Relay.Write(true);
                        _clientSocket.Send(Encoding.UTF8.GetBytes("Relay ON\r\n"));
                        break;
                    case "off\n\r\n":
                    case "off\r\n": Program.Relay.Write(false);
                        _clientSocket.Send(Encoding.UTF8.GetBytes("Relay OFF\r\n"));
                        break;
                    case "toggle\n\r\n":
                    // Reads the pin's current state, writes its inverse, then reads again for the
                    // reply text.
                    case "toggle\r\n":  Program.Relay.Write(!Program.Relay.Read());
                        _clientSocket.Send(Encoding.UTF8.GetBytes("Relay " + (Program.Relay.Read() ? "ON" : "OFF") +"\r\n"));
                        break;
                }
                #endregion
            }
        }
    }
}
