/*
 * Moves bytes to and from a StarIO port and rethrows each PortException as a
 * StarIODeviceSettingException with the same message. SendBytes and QueryPort each open a port,
 * pass it to WriteToPort or QueryOpenPort, and release it in finally. The two inner methods work
 * on a port the caller already holds. QueryOpenPort writes a query's command and keeps reading
 * until the query reports a complete reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MivaDex.StarIO;
using MivaDex.StarIODeviceSetting;

internal class PortTransfer
{
    public static void SendBytes(IEnumerable<byte> data, string portName, string portSettings, int timeout)
    {
        IPort port = null;

        try
        {
            port = Factory.I.GetPort(portName, portSettings, timeout);

            WriteToPort(data, port);
        }
        catch (PortException ex)
        {
            throw new StarIODeviceSettingException(ex.Message);
        }
        finally
        {
            // This runs on success and after any exception, so a port opened before a failure is
            // still released.
            if (port != null)
            {
                Factory.I.ReleasePort(port);
            }
        }
    }

    public static void WriteToPort(IEnumerable<byte> data, IPort port)
    {
        if (port == null)
        {
            throw new StarIODeviceSettingException(ResourceStrings.GetString(11546));
        }

        try
        {
            // The write counts as failed if the port accepts fewer bytes than were supplied.
            if (port.WritePort(data.ToArray(), 0, (uint)(data.Count())) != data.Count())
            {
                throw new StarIODeviceSettingException(ResourceStrings.GetString(11528));
            }
        }
        catch (PortException ex)
        {
            throw new StarIODeviceSettingException(ex.Message);
        }
    }

    public static void QueryPort(Query query, string portName, string portSettings, int timeout)
    {
        IPort port = null;

        try
        {
            port = Factory.I.GetPort(portName, portSettings, timeout);

            QueryOpenPort(query, port);
        }
        catch (PortException ex)
        {
            throw new StarIODeviceSettingException(ex.Message);
        }
        finally
        {
            if (port != null)
            {
                Factory.I.ReleasePort(port);
            }
        }
    }

    public static void QueryOpenPort(Query query, IPort port)
    {
        if (port == null)
        {
            throw new StarIODeviceSettingException(ResourceStrings.GetString(11642));
        }

        try
        {
            port.WritePort(query.CommandBytes.ToArray(), 0, (uint)(query.CommandBytes.Count()));

            var stopwatch = new System.Diagnostics.Stopwatch();
            stopwatch.Start();
            var received = new List<byte>();

            while (true)
            {
                var buffer = new byte[1024];
                // Each pass reads up to 1024 bytes and appends them to the buffer, and the whole
                // buffer is parsed again. A reply split across several reads is matched once its
                // last byte arrives.
                var readCount = port.ReadPort(ref buffer, 0, (uint)(buffer.Length));
                received.AddRange(buffer.Take((int)readCount));

                var result = query.ParseResponse(received.ToArray(), received.Count);
                if (result.Status == ParseStatus.Success)
                {
                    break;
                }
                else if (result.Status == ParseStatus.BadFormat)
                {
                    throw new StarIODeviceSettingException(ResourceStrings.GetString(11624));
                }
                else if (stopwatch.ElapsedMilliseconds > 3000)
                {
                    throw new StarIODeviceSettingException(ResourceStrings.GetString(11614));
                }

                Thread.Sleep(10);
            }
        }
        catch (PortException ex)
        {
            throw new StarIODeviceSettingException(ex.Message);
        }
    }
}
