/*
 * Writes decoded ADMA, ACOM and GNSS samples through the ASCII and binary writers into a per-test
 * temporary folder. It compares the files with what the samples and packets give, and checks a
 * file path built from a path configuration. Packets come from the GBIN header and GNSS log
 * builders in InterpretationTests and are decoded here before writing. Each writer is driven in
 * the order SetFileName, OpenFile, WriteDataSample, CloseFile.
 */
using System.Text;
using LoggerEngine.DAQCore;
using LoggerEngine.DAQCore.DataWriting;
using SelreBex;
using SelreBex.DataInterpretation;
using SelreBex.DataInterpretation.ACOM;
using SelreBex.DataInterpretation.ADMA;
using SelreBex.DataInterpretation.GNSS;
using SelreBex.DataInterpretation.GNSS.Header;
using SelreBex.DataWriter.ACOM;
using SelreBex.DataWriter.ADMA;
using SelreBex.DataWriter.GNSS;
using SelreBex.DataWriter.SampleWriter;
using SelreBex.Logging;
using Xunit;

namespace LoggerEngine.Tests;

public class WriterTests : IDisposable
{
    /// <summary>
    /// Unique for each test instance; xUnit creates one instance per test and calls Dispose
    /// afterwards, which deletes the folder.
    /// </summary>
    private readonly string _dir = Path.Combine(Path.GetTempPath(), "writer-tests-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        if (Directory.Exists(_dir)) Directory.Delete(_dir, true);
    }

    /// <summary>A GBIN packet (header 1.0.1.0) of the format's embedded definition, INS time (3196) set to msec.</summary>
    private static byte[] GbinPacket(FormatID format, uint msec)
    {
        // A sample made from the format alone supplies header size, data size, version and channel
        // positions.
        ADMADataSample layout = new ADMAInterpreter().CreateDataSample(format);
        var packet = new byte[layout.HeaderSizeInByte + layout.DataSizeInByte];
        InterpretationTests.GbinHeader((uint)format, layout.FormatVersionUsed, 27115, "FrontBumper").CopyTo(packet, 0);
        // Only formats that have channel 3196 get the time; for the others, everything after the
        // header stays zero.
        if (layout.Contains(3196))
            BitConverter.GetBytes(msec).CopyTo(packet, (int)((ChannelNumeric)layout.GetChannel(3196)).ByteOffset);
        return packet;
    }

    private static List<ADMADataSample> Decode(params byte[][] packets)
    {
        var interpreter = new ADMAInterpreter();
        // All packets go in as one buffer, and every queued sample is drained.
        interpreter.CreateMultiDataSample(new ReceivedData(packets.SelectMany(p => p).ToArray()));
        var samples = new List<ADMADataSample>();
        while (interpreter.CountAvailableDataSample > 0) samples.Add(interpreter.DequeDataSample());
        return samples;
    }

    private static void EnableAllHeaders<S>(DataSampleAsciiHeader<S> header) where S : DataSample
    {
        header.EnableWriteHeader = header.EnableWriteProgramHeader = header.EnableWriteDeviceHeader = true;
        header.EnableWriteDataDescriptionHeader = header.EnableWriteDataHeader = header.EnableWriteUnitHeader = true;
        // Program name and version produce the first file line, "ADMA Data Logger CLI V1.2.3".
        header.ExecutingProgram = ApplicationType.ADMADataLoggerCLI;
        header.ExecutingProgramVersion = new Version(1, 2, 3);
    }

    [Fact]
    public void AdmaAsciiWriterWritesHeaderNamesUnitsAndOneLinePerSampleOfItsFormat()
    {
        // The AddOnBraking sample in the middle is expected to be skipped, so only samples 0 and 2
        // appear as data lines.
        List<ADMADataSample> samples = Decode(GbinPacket(FormatID.ADMAnet, 1000), GbinPacket(FormatID.AddOnBraking, 1005), GbinPacket(FormatID.ADMAnet, 1010));
        // The Data subfolder does not exist yet, and OpenFile is still expected to succeed.
        string file = Path.Combine(_dir, "Data", "adma.gsda");
        var writer = new AdmaAsciiWriter();
        var header = (AdmaAsciiHeader)writer.Header!;
        EnableAllHeaders(header);
        header.AdmaType = ADMAType.ADMA_G_Pro_P;

        Assert.True(writer.SetFileName(file) && writer.OpenFile());
        samples.ForEach(writer.WriteDataSample);
        Assert.True(writer.CloseFile());

        // Serial number 27115 is expected to be printed as 27-115.
        Assert.Equal(new[]
        {
            "ADMA Data Logger CLI V1.2.3", "",
            "Device: ADMA G Pro+", "SN: 27-115", "Alias: FrontBumper", "",
            $"Data format: ADMAnet Data V{samples[0].FormatVersionUsed}", "", "Data:",
            samples[0].GetHeader(), samples[0].GetHeaderUnits(), samples[0].GetValuesString(), samples[2].GetValuesString(),
        }, File.ReadAllLines(file));
        // The INS times 1000 and 1010 make the two data lines differ, so both samples really are
        // written.
        Assert.NotEqual(samples[0].GetValuesString(), samples[2].GetValuesString());
    }

    [Fact]
    public void AcomAsciiWriterWritesHeaderNamesUnitsAndOneLinePerSample()
    {
        var interpreter = new AcomInterpreter();
        AcomDataSample Sample(ushort time)
        {
            var packet = new byte[72];
            packet[0] = 0xE7;
            // The ushort at byte 1 is the only difference between the two packets.
            BitConverter.GetBytes(time).CopyTo(packet, 1);
            return interpreter.CreateDataSample(new ReceivedData(packet));
        }
        AcomDataSample first = Sample(12345), second = Sample(12355);
        string file = Path.Combine(_dir, "acom.gsda");
        var writer = new AcomAsciiWriter();
        var header = (AcomAsciiHeader)writer.Header!;
        EnableAllHeaders(header);
        (header.AdmaType, header.SerialNumber, header.Alias) = (ADMAType.ADMA_SLIM, 27115, "Rear");

        Assert.True(writer.SetFileName(file) && writer.OpenFile());
        writer.WriteDataSample(first);
        writer.WriteDataSample(second);
        Assert.True(writer.CloseFile());

        Assert.Equal(new[]
        {
            "ADMA Data Logger CLI V1.2.3", "",
            "Device: ADMA SLIM", "SN: 27-115", "Alias: Rear", "",
            "Data format: ACOM Data", "", "Data:",
            first.GetHeader(), first.GetHeaderUnits(), first.GetValuesString(), second.GetValuesString(),
        }, File.ReadAllLines(file));
        Assert.NotEqual(first.GetValuesString(), second.GetValuesString());
    }

    [Fact]
    public void DataSampleBinWriterWritesTheRawBytesBackToBack()
    {
        byte[] first = GbinPacket(FormatID.ADMAnet, 1000), second = GbinPacket(FormatID.ADMAnet, 1010);
        string file = Path.Combine(_dir, "adma.gsdb");
        var writer = new DataSampleBinWriter();

        Assert.True(writer.SetFileName(file) && writer.OpenFile());
        Decode(first, second).ForEach(writer.WriteDataSample);
        Assert.True(writer.CloseFile());

        // The output is the packets unchanged, back to back.
        Assert.Equal([.. first, .. second], File.ReadAllBytes(file));
    }

    [Fact]
    public void BinWriterReportsAFileItCannotWrite()
    {
        string taken = Path.Combine(_dir, "taken.gsdb");
        // A directory at the file's path makes the write fail, yet OpenFile still returns true;
        // the failure is expected as an error message naming the path.
        Directory.CreateDirectory(taken);
        var logger = new LoggingAndInterfacesTests.CollectingLogger();
        MessageLogger.Instance.Register(logger);
        var writer = new DataSampleBinWriter();

        Assert.True(writer.SetFileName(taken) && writer.OpenFile());
        Decode(GbinPacket(FormatID.ADMAnet, 1000)).ForEach(writer.WriteDataSample);
        writer.CloseFile();

        Assert.True(SpinWait.SpinUntil(() => { lock (logger.Messages) return logger.Messages.Any(m => m.Type == MessageType.Error && m.Text.Contains(taken)); }, 5000));
        MessageLogger.Instance.UnRegister(logger);
    }

    [Fact]
    public void GnssBinWriterWritesTheLogsAndCountsThemByMessageIdIgnoringUnknownIds()
    {
        // Four logs: BESTPOS twice, one RANGE, and one with the unknown ID 99.
        byte[][] logs = [InterpretationTests.GnssLog((ushort)NMEAMessageID.BESTPOS, 72), InterpretationTests.GnssLog((ushort)NMEAMessageID.RANGE, 40), InterpretationTests.GnssLog(99, 16), InterpretationTests.GnssLog((ushort)NMEAMessageID.BESTPOS, 72)];
        var interpreter = new GNSSBINDataInterpreter();
        interpreter.CreateMultiDataSample(new ReceivedData(logs.SelectMany(l => l).ToArray()));
        string file = Path.Combine(_dir, "gnss.gps");
        var writer = new GnssBinWriter();

        Assert.True(writer.SetFileName(file) && writer.OpenFile());
        while (interpreter.CountAvailableDataSample > 0) writer.WriteDataSample(interpreter.DequeDataSample());
        Assert.True(writer.CloseFile());

        // All four logs, the unknown one too, are written unchanged and in order.
        Assert.Equal(logs.SelectMany(l => l), File.ReadAllBytes(file));
        // BESTPOS counts 2, RANGE counts 1, and GPALM, never sent, counts 0.
        Assert.Equal(new uint[] { 2, 1, 0 }, new[] { NMEAMessageID.BESTPOS, NMEAMessageID.RANGE, NMEAMessageID.GPALM }.Select(writer.GetNMEACounter));
    }

    [Fact]
    public void FilePathsFollowThePathConfigurationWithSeparatorsTrimmed()
    {
        // Trim removes the separator from both ends only.
        Assert.Equal("ab", new StringBuilder("__ab_").Trim('_').ToString());
        var config = new FilePathConfiguration
        {
            BasePath = "/data/", AddTimeSubfolder = TimeDescriptionFlags.Date, AddDeviceDescriptionSubfolder = DeviceDescriptionFlags.SerialNumber | DeviceDescriptionFlags.Alias,
            AddTimeFilename = TimeDescriptionFlags.Time, CustomFilename = "drive:1", AddFileCounter = true,
        };
        FilePathInfo info = new FilePathFactory(OSType.LINUX).GetFilePathInfo(config, "Front Bumper", 27230, "ADMAnet", "gsda", new DateTime(2026, 12, 10, 14, 5, 6), 3);
        // The path is the base path, a date folder and an "SN 27-230_Front Bumper" folder, then a
        // file name of the time as hours-minutes-seconds, the custom name with its colon turned
        // into an underscore, the format name and the counter padded to 003, joined by
        // underscores.
        Assert.Equal("/data/2026-12-10/SN 27-230_Front Bumper/14-05-06_drive_1_ADMAnet_003.gsda", info.FullName);
    }
}
