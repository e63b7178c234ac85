using System.Linq;
using System.Net;
using System.Net.Sockets;
using MivaDex.StarIO;
using MivaDex.StarIODeviceSetting;
using Xunit;

public class StarNetworkManagerTests
{
    private static StarNetworkManager StartPrinter()
    {
        // Port 0 asks the OS for a free port, and Port is read only after Start, once the listener
        // is bound.
        var printer = new Printer(0);
        printer.Start();
        return new StarNetworkManager("TCP:127.0.0.1:" + printer.Port);
    }

    [Fact]
    public void LoadReadsThePrintersMode()
    {
        Assert.Equal(SteadyLanSetting.Disable, StartPrinter().Load().SteadyLan);
    }

    [Fact]
    public void ApplySetsTheModeAndUnspecifiedLeavesIt()
    {
        var manager = StartPrinter();

        manager.Apply(new StarNetworkSetting { SteadyLan = SteadyLanSetting.iOS });
        Assert.Equal(SteadyLanSetting.iOS, manager.Load().SteadyLan);

        // A fresh setting's SteadyLan is Unspecified, which must leave iOS in place.
        manager.Apply(new StarNetworkSetting());
        Assert.Equal(SteadyLanSetting.iOS, manager.Load().SteadyLan);
    }

    [Fact]
    public void ParseResponseWaitsForAFullReplyFindsItAfterOtherBytesAndMapsUnknownModes()
    {
        var reply = new byte[] { 0x1b, 0x1d, 0x29, 0x4e, 0x02, 0x00, 0x49, 0x01, 0x02, 0x0a, 0x00 };
        var query = new SteadyLanQuery();

        // Count 10 cuts off the last byte of the 11-byte reply, so the parser must wait.
        Assert.Equal(ParseStatus.Incompleted, query.ParseResponse(reply, 10).Status);

        // Four leading bytes put the header at index 4, which Detail.Start must report; mode byte
        // 0x02 maps to Android.
        var data = new byte[] { 0x00, 0x1b, 0x41, 0x0a }.Concat(reply).ToArray();
        var result = query.ParseResponse(data, data.Length);
        Assert.Equal(ParseStatus.Success, result.Status);
        Assert.Equal(4, result.Detail.Start);
        Assert.Equal(SteadyLanSetting.Android, query.SteadyLan);

        reply[8] = 0x07;
        Assert.Equal(ParseStatus.Success, query.ParseResponse(reply, reply.Length).Status);
        Assert.Equal(SteadyLanSetting.Unspecified, query.SteadyLan);
    }

    [Fact]
    public void LoadFailsOnARefusedPortAndOnAPeerThatNeverAnswers()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;

        // Accepted by the listener's backlog, but nothing is ever written back.
        var silent = new StarNetworkManager("TCP:127.0.0.1:" + port);
        // Connecting succeeds here, so the failure must come from the missing reply.
        Assert.Throws<StarIODeviceSettingException>(() => silent.Load());

        // Once the listener stops, the same port refuses connections, which covers the connect
        // failure.
        listener.Stop();
        var refused = new StarNetworkManager("TCP:127.0.0.1:" + port);
        Assert.Throws<StarIODeviceSettingException>(() => refused.Load());
    }

    [Fact]
    public void WriteToPortFailsOnAShortWrite()
    {
        Assert.Throws<StarIODeviceSettingException>(
            () => PortTransfer.WriteToPort(new byte[] { 0x1b, 0x40 }, new ShortWritePort()));
    }

    private class ShortWritePort : IPort
    {
        public uint WritePort(byte[] data, int offset, uint size)
        {
            // Reporting one byte fewer than asked makes WriteToPort treat the partial write as a
            // failure.
            return size - 1;
        }

        public uint ReadPort(ref byte[] buffer, int offset, uint size)
        {
            return 0;
        }
    }
}
