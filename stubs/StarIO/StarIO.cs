// A stand-in for the maker's port library: only the members that PortTransfer calls, over a plain
// TCP connection to a port name of the form TCP:host or TCP:host:port (9100 when none is given).
using System;
using System.Net.Sockets;

namespace MivaDex.StarIO
{
    public interface IPort
    {
        uint WritePort(byte[] data, int offset, uint size);

        /// <summary>
        /// Returns what has arrived so far, and 0 at once when nothing has.
        /// </summary>
        uint ReadPort(ref byte[] buffer, int offset, uint size);
    }

    public class PortException : Exception
    {
        public PortException(string message) : base(message)
        {
        }
    }

    public class Factory
    {
        private static readonly Factory instance = new Factory();

        public static Factory I
        {
            get { return instance; }
        }

        public IPort GetPort(string portName, string portSettings, int timeout)
        {
            var parts = portName.Split(':');
            var port = 9100;
            if ((parts.Length < 2) || (parts.Length > 3)
                || !string.Equals(parts[0], "TCP", StringComparison.OrdinalIgnoreCase)
                || (parts[1].Length == 0)
                || ((parts.Length == 3) && !int.TryParse(parts[2], out port)))
            {
                throw new PortException("Port name is not of the form TCP:host[:port]: " + portName);
            }

            var client = new TcpClient();
            try
            {
                if (!client.ConnectAsync(parts[1], port).Wait(timeout))
                {
                    client.Dispose();
                    throw new PortException("Connecting to " + portName + " timed out");
                }
            }
            catch (AggregateException ex)
            {
                client.Dispose();
                throw new PortException("Connecting to " + portName + " failed: " + ex.InnerException.Message);
            }

            return new TcpPort(client);
        }

        public void ReleasePort(IPort port)
        {
            ((TcpPort)port).Close();
        }
    }

    internal class TcpPort : IPort
    {
        private readonly TcpClient client;

        public TcpPort(TcpClient client)
        {
            this.client = client;
        }

        public uint WritePort(byte[] data, int offset, uint size)
        {
            try
            {
                return (uint)client.Client.Send(data, offset, (int)size, SocketFlags.None);
            }
            catch (SocketException ex)
            {
                throw new PortException("Writing failed: " + ex.Message);
            }
        }

        public uint ReadPort(ref byte[] buffer, int offset, uint size)
        {
            try
            {
                if (client.Client.Available == 0)
                {
                    return 0;
                }

                return (uint)client.Client.Receive(buffer, offset, (int)size, SocketFlags.None);
            }
            catch (SocketException ex)
            {
                throw new PortException("Reading failed: " + ex.Message);
            }
        }

        public void Close()
        {
            client.Close();
        }
    }
}
