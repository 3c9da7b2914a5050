/*
 * Runs a TCP server on port 1234 that serves one client at a time: it reads a single line, answers
 * "?" with a version line, stops and exits on "exit", and otherwise sends nothing.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace TCPSocketServer
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            
            TcpListener listener = new TcpListener(new IPEndPoint(IPAddress.Any, 1234));
            listener.Start();
            Console.WriteLine("Server started...");
            while (true)
            {
                // This blocks until a client connects, so a slow client delays all later ones.
                TcpClient client = listener.AcceptTcpClient();
                Console.WriteLine($"{client.Client.RemoteEndPoint} Connected!");
                using (var reader = new StreamReader(client.GetStream()))
                {
                    // ReadLine returns null if the client closes before sending a line, and the
                    // null falls to the default case.
                    string incomingData = reader.ReadLine();
                    // Data received here - string
                    Console.WriteLine($"Received: {incomingData}");

                    
                    
                    using (var writer = new StreamWriter(client.GetStream()))
                    {
                        
                        // Lowercasing makes the match case-insensitive, so "EXIT" also stops the
                        // server.
                        switch (incomingData?.ToLower())
                        {
                            case "exit":
                                listener.Stop();
                                return;
                            case "?":
                                // The reply is flushed when the writer is disposed at the end of
                                // its using block.
                                writer.WriteLine("TCPSocketServer 1.0");
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }
    }
}
