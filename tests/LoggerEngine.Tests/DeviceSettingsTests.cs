/*
 * Tests that ADMA device settings come out the same whether parsed from a sample .gsci INI file or
 * fetched as JSON over HTTP. It also checks that version changes and a silent device give the
 * expected ContentState. The INI tests read TestData/adma_sample.gsci, normalise its line endings
 * and edit single lines by string replacement before passing it to ADMASettingsFactory. The JSON
 * test runs an HttpListener on loopback port 80 that answers each path
 * ADMASettingsJSONPathsCollection gives for the firmware. AssertSampleSettings checks both routes
 * against one set of expected values. The timeout test opens a TCP listener on the same port that
 * never replies.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using SelreBex;
using SelreBex.DeviceSettingsIO;
using SelreBex.DeviceSettingsIO.ADMA;
using SelreBex.DeviceSettingsIO.ContentProvider;
using SelreBex.DeviceSettingsIO.ContentProvider.JSON;
using Xunit;

namespace LoggerEngine.Tests;

public class DeviceSettingsTests
{
    /// <summary>
    /// This firmware is used both to look up each tag's JSON path and as the value served for
    /// SystemInformation_FWNo, so the paths served and the paths requested come from the same table
    /// entry.
    /// </summary>
    private static readonly Version Firmware = new(35, 3, 1, 6);

    /// <summary>
    /// Line endings become \n so the Replace calls, whose search text spans a \n, match whatever
    /// endings the checked-out file has.
    /// </summary>
    private static string SampleGsci() =>
        File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "TestData", "adma_sample.gsci")).ReplaceLineEndings("\n");

    /// <summary>
    /// Values that both the INI sample and the JSON test's served values carry. A change to either
    /// source must keep the two in step with these asserts.
    /// </summary>
    private static void AssertSampleSettings(ADMASettings settings)
    {
        Assert.Equal(ContentState.Valid, settings.ResultState);
        Assert.Equal(27115u, settings.SystemInformation.SerialNumber);
        Assert.Equal("FrontBumper", settings.SystemInformation.Alias);
        Assert.Equal(ADMAType.ADMA_G_Pro_P, settings.SystemInformation.ADMAType);
        var eth1 = settings.EthernetSettings.GetEthernetInterfaceSetting(ADMAInterface.ETH1);
        Assert.Equal(IPAddress.Parse("10.231.0.30"), eth1.IP);
        Assert.Equal(IPAddress.Parse("255.255.255.0"), eth1.Mask);
        Assert.Equal(IPAddress.Parse("10.231.0.1"), settings.ADMAnetSettings.DestinationIP);
        Assert.Equal(1040, settings.ADMAnetSettings.DestinationPort);
        Assert.Equal(FormatID.ADMAnet, settings.ADMAnetSettings.FormatID);
        Assert.True(settings.AddOnBrakingDataSettings.DataOutputEnabled);
        Assert.Equal(1041, settings.AddOnBrakingDataSettings.DestinationPort);
        Assert.Equal(120.5, settings.AddOnBrakingDataSettings.ArmingVelLimitUp);
        Assert.True(settings.MultiDeltaDataOutputSettings.DataOutputEnabled);
        Assert.Equal(1042, settings.MultiDeltaDataOutputSettings.DestinationPort);
        Assert.Equal(1043, settings.DeltaDataTargetDataSettings.DestinationPort);
        Assert.Equal(1045, settings.LatDevDataOutputSettings.DestinationPort);
        Assert.Equal(CoordinateSystems.DIN70000, settings.SystemBehaviour.CoordinateSystem);
    }

    [Theory]
    [InlineData("\n")]
    [InlineData("\r\n")]
    public void SampleGsciParsesIntoTheDeviceSettings(string lineEnd)
    {
        // Each case rebuilds the content with the given line ending, so the parser is checked on
        // both \n and \r\n input.
        var settings = new ADMASettingsFactory().LoadSettingsFromINIContent(SampleGsci().Replace("\n", lineEnd));

        AssertSampleSettings(settings);
        Assert.Equal(0.5, settings.MultiDeltaDataOutputSettings.GetSourceTargetSettings(1).LateralDistanceOffset);
        Assert.Equal(15, settings.ThresholdSettings.MaxSsa);
        Assert.Equal(ContentState.Valid, settings.ADMASystemSettings.ResultState);
        Assert.Equal(DualAntennaMode.ALWAYS, settings.ADMASystemSettings.DualAntennaMode);
        Assert.Equal("FrontAxle", settings.POIs.POIs[0].POIName);
        Assert.Equal(settings.POIs.GetAllPOIS(), settings.POIs.POIs);
        var uart = new UARTModuleSettings { UARTInterfaceSettings = settings.UARTSettings.UARTInterfaceSettings };
        // Assert.Same shows that two module objects sharing one interface collection return the
        // same stored COM setting, not separate copies.
        Assert.Same(settings.UARTSettings.GetUARTInterfaceSetting(ADMAInterface.COM), uart.GetUARTInterfaceSetting(ADMAInterface.COM));
    }

    [Theory]
    [InlineData(5, "6.0.0.0")]
    [InlineData(0, "0.0")]
    public void SteeringRobotProtocolFollowsTheFirmwareOfThePlugV30(int firmwareMinor, string protocol)
    {
        string gsci = SampleGsci().Replace("FW-Version ID0 = 35\nFW-Version ID1 = 3", $"FW-Version ID0 = 30\nFW-Version ID1 = {firmwareMinor}");

        var settings = new ADMASettingsFactory().LoadSettingsFromINIContent(gsci);

        Assert.Equal(Version.Parse(protocol), settings.SteeringRobotDataSettings.ProtocolVersion);
    }

    [Fact]
    public void UnknownIniVersionGivesTheFailedState()
    {
        // Raising the second INI version part from 8 to 9 makes the overall ResultState
        // ParsingError.
        var settings = new ADMASettingsFactory().LoadSettingsFromINIContent(SampleGsci().Replace("Ini-Version ID1 = 8", "Ini-Version ID1 = 9"));

        Assert.Equal(ContentState.ParsingError, settings.ResultState);
    }

    [Fact]
    public async Task JsonRouteGivesTheSameSettings()
    {
        var values = new Dictionary<string, string>();
        // Every tag with a path for this firmware gets a placeholder, so the stub can answer each
        // request the factory makes. Tags whose path is empty have none for this firmware and are
        // skipped.
        foreach (JSONTag tag in Enum.GetValues<JSONTag>())
        {
            string path = ADMASettingsJSONPathsCollection.GetJSONPath(tag, Firmware);
            string name = $"{tag}";
            if (path != string.Empty)
                values[path] = name.EndsWith("IP") || name.Contains("IP_") || name.EndsWith("Gateway") || name.EndsWith("Mask") ? "[0,0,0,0]" : name.EndsWith("HWNo") ? "[3,0,0,0]" : "0";
        }
        // Set overwrites placeholders with the values AssertSampleSettings expects, keyed by the
        // same firmware path.
        void Set(JSONTag tag, string value) => values[ADMASettingsJSONPathsCollection.GetJSONPath(tag, Firmware)] = value;
        Set(JSONTag.SystemInformation_FWNo, "[35,3,1,6]");
        Set(JSONTag.SystemInformation_SerialNo, "27115");
        Set(JSONTag.SystemInformation_ADMAName, "\"FrontBumper\"");
        Set(JSONTag.SystemInformation_SystemType, "1");
        Set(JSONTag.ETH1_IP, "[10,231,0,30]");
        Set(JSONTag.ETH1_Mask, "[255,255,255,0]");
        Set(JSONTag.ADMAnet_DestinationIP, "[10,231,0,1]");
        Set(JSONTag.ADMAnet_DestinationPort, "1040");
        Set(JSONTag.ADMAnet_Format, "268447744");
        Set(JSONTag.AddOnBraking_Active, "1");
        Set(JSONTag.AddOnBraking_DestinationPort, "1041");
        Set(JSONTag.AddOnBraking_ArmingUpperLimit, "120.5");
        Set(JSONTag.AddOnDelta_HunterActive, "1");
        Set(JSONTag.AddOnDelta_HunterDestinationPort, "1042");
        // Checked at the end as GetSourceTargetSettings(2).Status being 1.
        Set(JSONTag.AddOnDelta_In_Status_Target2, "1");
        Set(JSONTag.AddOnDelta_TargetDestinationPort, "1043");
        Set(JSONTag.AddOnLatDev_DestinationPort, "1045");
        Set(JSONTag.SystemBehaviour_CoordinateSystem, "1");

        var unknownPaths = new ConcurrentBag<string>();
        using var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:80/");
        listener.Start();
        // Serves requests until the listener stops. GetContextAsync then throws, the loop returns,
        // and the await on serving can finish.
        var serving = Task.Run(async () =>
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); } catch { return; }
                string path = context.Request.Url!.AbsolutePath.TrimStart('/');
                if (values.TryGetValue(path, out string? value))
                {
                    // Each answer is a JSON object whose "value" holds the raw text, so the serial
                    // number is served as {"value":27115}. The doubled braces in the interpolated
                    // string produce literal braces.
                    byte[] body = Encoding.UTF8.GetBytes($"{{\r\n\"value\":{value}\r\n}}");
                    context.Response.ContentType = "application/json";
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body);
                }
                else
                {
                    // Unknown paths get 404 and are recorded, so any request outside the table
                    // fails the test at Assert.Empty.
                    unknownPaths.Add(path);
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
        });

        var settings = await new ADMASettingsFactory().LoadSettingsFromJSONAsync(IPAddress.Loopback, CancellationToken.None);
        // Asks for the ADMAnet group only. The asserts expect that group to be Valid and the
        // others NotRequested.
        var admanetOnly = await new ADMASettingsFactory().LoadSettingsFromJSONAsync(IPAddress.Loopback, CancellationToken.None, ADMASettingGroups.ADMAnet);
        // Stop comes after both loads and before awaiting the loop, which would otherwise wait
        // forever for another request.
        listener.Stop();
        await serving;

        Assert.Empty(unknownPaths);
        AssertSampleSettings(settings);
        Assert.Equal(1u, settings.MultiDeltaDataOutputSettings.GetSourceTargetSettings(2).Status);
        Assert.Equal((ContentState.Valid, 1040), (admanetOnly.ResultState, admanetOnly.ADMAnetSettings.DestinationPort));
        Assert.Equal((ContentState.NotRequested, ContentState.NotRequested), (admanetOnly.LatDevDataOutputSettings.ResultState, admanetOnly.SystemBehaviour.ResultState));
    }

    [Fact]
    public async Task DeviceThatDoesNotAnswerGivesTimeout()
    {
        // Connections to port 80 are accepted by the OS, but nothing reads or writes, so the HTTP
        // request gets no answer.
        var listener = new TcpListener(IPAddress.Loopback, 80);
        listener.Start();
        try
        {
            using var provider = new JSONProvider();
            // The second Init argument is 300. With no reply from the device, the result is
            // expected to be Timeout.
            provider.Init(IPAddress.Loopback, 300);

            var settings = await new ADMASettingsJSONFactory().ExtractSettingsFromJSONAsync(provider, CancellationToken.None);

            Assert.Equal(ContentState.Timeout, settings.ResultState);
        }
        finally
        {
            // The finally block frees port 80 even when an assert fails, so later tests can bind
            // it.
            listener.Stop();
        }
    }
}
