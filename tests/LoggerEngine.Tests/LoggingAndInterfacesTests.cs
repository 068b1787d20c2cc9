/*
 * Checks that logged messages reach registered loggers, that MessageWriter archives a full log
 * file before restarting it, and that the interface tracer lists the host's IPv4 Ethernet
 * addresses with their masks but no loopback address.
 */
using System.IO.Compression;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using SelreBex.HWInterfaceTracing;
using SelreBex.HWInterfaceTracing.GenericSpecification;
using SelreBex.Logging;
using Xunit;

namespace LoggerEngine.Tests;

public class LoggingAndInterfacesTests
{
    /// <summary>
    /// Collects every message it receives. The list is locked both here and in the polling lambdas,
    /// which read it through SpinWait while messages may still be added.
    /// </summary>
    internal class CollectingLogger : ILogger<LogMessage>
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
        // Polls for up to 5000 ms rather than checking once.
        Assert.True(SpinWait.SpinUntil(() => { lock (logger.Messages) return logger.Messages.Any(m => m.Text == "hello logger" && m.Type == MessageType.Warning && m.Sender == "test"); }, 5000));
        MessageLogger.Instance.UnRegister(logger);
    }

    [Fact]
    public void MessageWriterArchivesTheFullFileBeforeItStartsItAgainAlsoWhenDisposed()
    {
        // Creating and disposing a writer on a bare file name, in the working folder, must not
        // throw.
        using (new MessageWriter("message-writer-in-the-working-folder.log")) { }
        string dir = Directory.CreateTempSubdirectory("message-writer-").FullName, log = Path.Combine(dir, "log.txt");
        File.WriteAllText(log, new string('x', 900));
        var writer = new MessageWriter(log) { MaxFileSizeInBytes = 1000 };
        // 900 existing bytes plus a 200-character message exceed the 1000-byte limit, so the old
        // content is expected in a zip and the new message in the restarted log.
        writer.Add(new LogMessage("test", new string('y', 200)));
        writer.Dispose();

        using (ZipArchive archive = ZipFile.OpenRead(Directory.GetFiles(dir, "*.zip").Single()))
        using (var reader = new StreamReader(archive.Entries.Single().Open()))
            Assert.Equal(new string('x', 900), reader.ReadToEnd());
        Assert.Contains(new string('y', 200), File.ReadAllText(log));
        Directory.Delete(dir, true);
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
        // Fails on a machine that has no IPv4 address on an Ethernet interface that is up.
        Assert.NotEmpty(expected);
        foreach (var address in expected)
            Assert.Contains(listed, e => e.IP.Equals(address.Address) && e.Mask.Equals(address.IPv4Mask));
        Assert.DoesNotContain(listed, e => System.Net.IPAddress.IsLoopback(e.IP));
        var eth = new ETHSpecification { Name = "eth0", IP = listed[0].IP, Mask = listed[0].Mask, Gateway = listed[0].IP };
        var uart = new UARTSpecification { Name = "ttyS0", Available = true };
        // Clones of both specification types must keep their name, and the UART clone its
        // availability.
        Assert.Equal(("eth0", "ttyS0", true), (eth.DeepClone().Name, uart.DeepClone().Name, uart.DeepClone().Available));
    }
}
