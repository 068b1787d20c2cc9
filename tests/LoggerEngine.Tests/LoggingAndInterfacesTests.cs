using System.Net.NetworkInformation;
using System.Net.Sockets;
using SelreBex.HWInterfaceTracing;
using SelreBex.Logging;
using Xunit;

namespace LoggerEngine.Tests;

public class LoggingAndInterfacesTests
{
    private class CollectingLogger : ILogger<LogMessage>
    {
        public readonly List<LogMessage> Messages = new();
        public void Add(LogMessage data) { lock (Messages) Messages.Add(data); }
    }

    [Fact]
    public void MessageLoggerHandsLoggedMessagesToRegisteredLoggers()
    {
        var logger = new CollectingLogger();
        MessageLogger.Instance.Register(logger);
        MessageLogger.Log("test", "hello logger", MessageType.Warning);
        Assert.True(SpinWait.SpinUntil(() => { lock (logger.Messages) return logger.Messages.Any(m => m.Text == "hello logger" && m.Type == MessageType.Warning && m.Sender == "test"); }, 5000));
        MessageLogger.Instance.UnRegister(logger);
    }

    [Fact]
    public void TracerListsTheEthernetInterfacesWithIpAndMaskButNotLoopback()
    {
        HWInterfaceTracer.Instance.RefershInterfaces();
        var listed = HWInterfaceTracer.Instance.ETHInterfaces.ToList();
        var expected = NetworkInterface.GetAllNetworkInterfaces()
            .Where(n => n.NetworkInterfaceType == NetworkInterfaceType.Ethernet && n.OperationalStatus == OperationalStatus.Up)
            .SelectMany(n => n.GetIPProperties().UnicastAddresses)
            .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork).ToList();
        Assert.NotEmpty(expected);
        foreach (var address in expected)
            Assert.Contains(listed, e => e.IP.Equals(address.Address) && e.Mask.Equals(address.IPv4Mask));
        Assert.DoesNotContain(listed, e => System.Net.IPAddress.IsLoopback(e.IP));
    }
}
