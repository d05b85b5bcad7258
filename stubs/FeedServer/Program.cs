// A plain stand-in for the DATAFEED market-data server, so that DatafeedClient can be run and
// tested on one machine. It is not the real server: it answers requests from the records of a
// data file, in the line protocol that the client's ScriptingTelnet speaks.
//
//   mono FeedServer.exe <port> <username> <password> <datafile>
//
// It listens on 127.0.0.1 only (port 0 takes a free one; the first line printed names the port)
// and serves one connection after another until it is stopped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace FeedServer
{
    class Program
    {
        const int PageLines = 3;

        static void Main(string[] args)
        {
            string[] records = File.ReadAllLines(args[3]);
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("FeedServer listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    try
                    {
                        Serve(client.GetStream(), args[1] + args[2], records);
                    }
                    catch (IOException)
                    {
                    }
                }
            }
        }

        static void Send(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        // The login line is username and password joined; a wrong one closes the connection.
        // Each request gets its records, PageLines at a time: a line "M" says more is pending
        // and "C" asks for it. Every answer ends with the prompt ">".
        static void Serve(Stream stream, string login, string[] records)
        {
            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
            Send(stream, "DATAFEED stand-in ready\r\n");
            string line = reader.ReadLine();
            if (line == null || !line.Trim().Equals(login, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            Send(stream, ">\r\n");

            Queue<string> pending = new Queue<string>();
            while ((line = reader.ReadLine()) != null)
            {
                string request = line.Trim();
                if (request.StartsWith("T "))
                {
                    continue;
                }
                if (request == "X")
                {
                    Send(stream, "X\r\n");
                    return;
                }
                if (request != "C")
                {
                    pending.Clear();
                    foreach (string record in records)
                    {
                        if (record.Split(' ')[0].Equals(request, StringComparison.OrdinalIgnoreCase))
                        {
                            pending.Enqueue(record);
                        }
                    }
                    if (pending.Count == 0)
                    {
                        Send(stream, "???? " + request + "\r\n>\r\n");
                        continue;
                    }
                }
                StringBuilder page = new StringBuilder();
                for (int i = 0; i < PageLines && pending.Count > 0; i++)
                {
                    page.Append(pending.Dequeue()).Append("\r\n");
                }
                if (pending.Count > 0)
                {
                    page.Append("M\r\n");
                }
                Send(stream, page.Append(">\r\n").ToString());
            }
        }
    }
}
