// A stand-in for the printer: listens on TCP at 127.0.0.1 and keeps one SteadyLAN mode byte,
// which it reports, stages and saves through the frames 1b 1d 29 4e pL pH and pL + 256 * pH bytes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public class Printer
{
    private static readonly byte[] Header = { 0x1b, 0x1d, 0x29, 0x4e };

    private readonly TcpListener listener;

    private byte mode = 0x00;

    private byte? staged = null;

    public static void Main(string[] args)
    {
        var printer = new Printer(args.Length > 0 ? int.Parse(args[0]) : 9100);
        printer.Start();
        Console.WriteLine("Printer stand-in listening on 127.0.0.1:" + printer.Port);
        Thread.Sleep(Timeout.Infinite);
    }

    public Printer(int port)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
    }

    public int Port
    {
        get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
    }

    public void Start()
    {
        listener.Start();
        new Thread(Accept) { IsBackground = true }.Start();
    }

    private void Accept()
    {
        while (true)
        {
            // One connection at a time, as on the printer: the next waits until this one closes,
            // so what an earlier connection sent is handled first.
            Serve(listener.AcceptTcpClient());
        }
    }

    private void Serve(TcpClient client)
    {
        using (client)
        {
            var stream = client.GetStream();
            var received = new List<byte>();
            var buffer = new byte[1024];
            try
            {
                int count;
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    received.AddRange(new ArraySegment<byte>(buffer, 0, count));
                    HandleFrames(received, stream);
                }
            }
            catch (IOException)
            {
                // The caller closed the connection.
            }
        }
    }

    private void HandleFrames(List<byte> received, NetworkStream stream)
    {
        while (received.Count > 0)
        {
            var startsFrame = true;
            for (var i = 0; i < Math.Min(Header.Length, received.Count); i++)
            {
                startsFrame &= received[i] == Header[i];
            }

            // Bytes that cannot start a frame are skipped.
            if (!startsFrame)
            {
                received.RemoveAt(0);
                continue;
            }

            if (received.Count < 6 || received.Count < 6 + received[4] + 256 * received[5])
            {
                return;
            }

            var body = received.GetRange(6, received[4] + 256 * received[5]);
            received.RemoveRange(0, 6 + body.Count);
            if (body.Count > 0)
            {
                Handle(body, stream);
            }
        }
    }

    private void Handle(List<byte> body, NetworkStream stream)
    {
        if (body[0] == 0x49)
        {
            stream.Write(new byte[] { 0x1b, 0x1d, 0x29, 0x4e, 0x02, 0x00, 0x49, 0x01, mode, 0x0a, 0x00 });
        }
        else if (body[0] == 0x39)
        {
            staged = body[body.Count - 1];
        }
        else if ((body[0] == 0x70) && staged.HasValue)
        {
            mode = staged.Value;
        }
    }
}
