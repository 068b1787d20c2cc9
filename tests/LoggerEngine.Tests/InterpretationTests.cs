/*
 * Builds device packets byte by byte and checks that the interpreters, sample collections,
 * header-version lookup and configuration extractor turn them back into the values put in.
 * Definition reads an embedded XML format definition and writes channel values at the byte and bit
 * positions it lists, using Put for integer fields. GbinHeader writes the fixed-layout header that
 * goes in front of those values, and WriterTests reuses it and GnssLog. ACOM packets instead take
 * their channel positions from a decoded layout sample. GnssLog frames GNSS logs with a trailing
 * checksum, so split, damaged and unknown logs can be fed in.
 */
using System.Text;
using System.Xml;
using SelreBex;
using SelreBex.DataInterpretation;
using SelreBex.DataInterpretation.ACOM;
using SelreBex.DataInterpretation.ADMA;
using SelreBex.DataInterpretation.ADMA.Header;
using SelreBex.DataInterpretation.GNSS;
using SelreBex.DataInterpretation.GNSS.Header;
using SelreBex.DataProcessing.ADMA;
using Xunit;

namespace LoggerEngine.Tests;

public class InterpretationTests
{
    /// <summary>A format definition file as embedded in LoggerEngine; builds packets after its layout.</summary>
    private sealed class Definition
    {
        /// <summary>
        /// Sizes in bytes, read from the definition's FormatHeader. Packet allocates exactly their
        /// sum, so any header passed to it must fit.
        /// </summary>
        public readonly int HeaderSize, DataSize;
        public readonly FormatID FormatID;
        public readonly Version Version;
        /// <summary>
        /// Maps each channel ID to its data type name and position: Byte is the byte offset, Bit
        /// the bit offset within it and Bits the field width.
        /// </summary>
        private readonly Dictionary<uint, (string Type, int Byte, int Bit, int Bits)> _channels = new();

        public Definition(string name)
        {
            XmlDocument doc = Load(name);
            var header = doc.SelectSingleNode("/MessageFormatDefinition/FormatHeader")!;
            HeaderSize = int.Parse(header["HeaderSize"]!.InnerText);
            DataSize = int.Parse(header["DataSize"]!.InnerText);
            // FormatID is stored as hex text, so it is parsed in base 16 before the cast.
            FormatID = (FormatID)Convert.ToInt32(header["FormatID"]!.InnerText, 16);
            Version = new Version(header["FormatVersion"]!.InnerText);
            // Channels are searched anywhere in the document. A repeated ChannelID overwrites the
            // earlier entry, and a channel without LengthBits is taken as one bit wide.
            foreach (XmlNode c in doc.SelectNodes("//Channel")!)
                _channels[uint.Parse(c.Attributes!["ChannelID"]!.Value)] = (c["DataType"]!.InnerText, int.Parse(c["ByteOffset"]!.InnerText),
                    int.Parse(c["BitOffset"]!.InnerText), int.Parse(c["LengthBits"]?.InnerText ?? "1"));
        }

        public static XmlDocument Load(string name)
        {
            var assembly = typeof(ADMAInterpreter).Assembly;
            // The resource is found by its name suffix in the interpreter's assembly. Single
            // throws if no resource matches, or if more than one does.
            using var stream = assembly.GetManifestResourceStream(assembly.GetManifestResourceNames().Single(n => n.EndsWith($"XMLResources.{name}.xml")))!;
            var doc = new XmlDocument();
            doc.Load(stream);
            return doc;
        }

        /// <summary>
        /// Starts from a zeroed buffer, copies the header to offset 0, then writes each given
        /// value. Channels left out stay zero, and an ID missing from the definition throws
        /// KeyNotFoundException.
        /// </summary>
        public byte[] Packet(byte[] header, Dictionary<uint, double> values)
        {
            var packet = new byte[HeaderSize + DataSize];
            header.CopyTo(packet, 0);
            foreach (var (id, value) in values)
            {
                var c = _channels[id];
                switch (c.Type)
                {
                    // DOUBLE and IEEEFloat fields take the value's BitConverter bytes (8 and 4) in
                    // the machine's byte order and ignore the bit offset. Every other type goes
                    // through Put, after the value is truncated toward zero to a long.
                    case "DOUBLE": BitConverter.GetBytes(value).CopyTo(packet, c.Byte); break;
                    case "IEEEFloat": BitConverter.GetBytes((float)value).CopyTo(packet, c.Byte); break;
                    default: Put(packet, c.Byte, c.Bit, c.Bits, (long)value); break;
                }
            }
            return packet;
        }
    }

    /// <summary>
    /// ORs an integer into a bit field, so neighbouring fields sharing the same bytes survive. This
    /// relies on the target bits being zero, as they are in a fresh packet.
    /// </summary>
    private static void Put(byte[] packet, int byteOffset, int bitOffset, int bits, long raw)
    {
        // Masks raw to its width, then shifts it to the bit offset. The 64-bit case needs its own
        // mask because C# reduces a ulong shift count modulo 64, so 1UL << 64 would be 1 and the
        // mask would be 0. A negative raw keeps its two's complement low bits; for example, -2 in
        // 8 bits gives 0xFE.
        ulong value = ((ulong)raw & (bits == 64 ? ulong.MaxValue : (1UL << bits) - 1)) << bitOffset;
        // Visits every byte the shifted field touches. For example, 12 bits at bit offset 4 spans
        // (12 + 4 + 7) / 8 = 2 bytes.
        for (int i = 0; i < (bits + bitOffset + 7) / 8; i++)
            packet[byteOffset + i] |= (byte)(value >> (8 * i));
    }

    /// <summary>GBIN header, header version 1.0.1.0: static part and dynamic part with one configuration slice.</summary>
    internal static byte[] GbinHeader(uint formatId, Version format, uint serial = 0, string alias = "", uint configSize = 0, uint byteOffset = 0, byte[]? slice = null)
    {
        // Writes 4 + 4 + 4 + 4 + 16 + 4 + 32 + 4 + 4 + 4 + 4 + 4 + 4 + 4 = 96 bytes, the header
        // size the first ADMA test expects. BinaryWriter writes the uint fields little-endian.
        var ms = new MemoryStream();
        var w = new BinaryWriter(ms);
        w.Write("GBIN"u8);
        w.Write(new byte[] { 0, 1, 0, 1 });
        w.Write(formatId);
        // The format version goes in reverse order, Revision first and Major last.
        w.Write(new[] { (byte)format.Revision, (byte)format.Build, (byte)format.Minor, (byte)format.Major });
        w.Write(new byte[16]);
        w.Write(serial);
        // The alias is NUL-padded to 32 bytes.
        w.Write(Encoding.ASCII.GetBytes(alias.PadRight(32, '\0')));
        w.Write(0u);
        w.Write((uint)ConfigFormat.ASCII);
        w.Write(new byte[4]);
        // The total configuration size, this slice's byte offset in it and the slice length
        // together place this packet's slice within the whole configuration.
        w.Write(configSize);
        w.Write(byteOffset);
        w.Write((uint)(slice?.Length ?? 0));
        // The slice field is always four bytes: a shorter slice is zero-padded and a longer one is
        // cut, while the length written above keeps the real count.
        w.Write((slice ?? []).Concat(new byte[4]).Take(4).ToArray());
        return ms.ToArray();
    }

    [Fact]
    public void AdmaNetPacketsDecodeToTheValuesPutIntoThem()
    {
        var def = new Definition("ADMAnet_2.2.0.0");
        // 3196 and 3197 are the millisecond time and the week that the SampleTime assertion
        // rebuilds, 2016 is read back as a bool, and 3000 and 3199 carry fractions.
        var values = new Dictionary<uint, double> { [3196] = 123456, [3197] = 2300, [3198] = 18, [2016] = 1, [2019] = 7, [3000] = -1.5, [3199] = 48.123456789 };
        byte[] first = def.Packet(GbinHeader(0x10003000, def.Version, 27115, "FrontBumper"), values);
        // Changing one channel between the two packets lets the last assertion tell the second
        // sample from the first.
        values[2019] = 8;
        byte[] second = def.Packet(GbinHeader(0x10003000, def.Version, 27115, "FrontBumper"), values);

        var interpreter = new ADMAInterpreter();
        // Both packets arrive in one buffer, so the interpreter has to split them and queue two
        // samples.
        interpreter.CreateMultiDataSample(new ReceivedData([.. first, .. second]));

        Assert.Equal(2, interpreter.CountAvailableDataSample);
        ADMADataSample sample = interpreter.DequeDataSample();
        Assert.Equal((FormatID.ADMAnet, MessageTypeID.GBIN, 27115u, "FrontBumper"), (sample.FormatID, sample.SelreBexID, sample.SerialNumber, sample.Alias));
        Assert.Equal((new Version(1, 0, 1, 0), 96u), (sample.ADMAHeader.HeaderVersionUsed, sample.ADMAHeader.HeaderSizeInByte));
        Assert.Equal(new decimal[] { 123456, 2300, 18, 7, -1.5m, 48.123456789m }, sample.GetValuesDecimal(3196, 3197, 3198, 2019, 3000, 3199));
        Assert.True(((ChannelBool)sample.GetChannel(2016)).ValueBool);
        // The expected time is week 2300 plus 123456 ms, counted from the GPS week epoch, with no
        // leap-second shift.
        Assert.Equal(new DateTime(1980, 1, 6).AddDays(2300 * 7).AddMilliseconds(123456), sample.SampleTime.UTCTimeStamp);
        Assert.Equal(8m, interpreter.DequeDataSample().GetChannel(2019).Value);
    }

    [Fact]
    public void ClonedSampleKeepsItsDeviceAndCollectionTakesOnlyItsTargetDevice()
    {
        var def = new Definition("ADMAnet_2.2.0.0");
        ADMADataSample sample = new ADMAInterpreter().CreateDataSample(def.Packet(GbinHeader(0x10003000, def.Version, 27115, "FrontBumper"), new() { [3196] = 1000 }));

        // The clone has to carry serial number and alias both on the sample and in its ADMAHeader,
        // because the collections below tell devices apart by serial number.
        var clone = (ADMADataSample)sample.DeepClone();

        Assert.Equal((27115u, "FrontBumper", sample.FormatVersionExpected), (clone.SerialNumber, clone.Alias, clone.FormatVersionExpected));
        Assert.Equal((27115u, "FrontBumper"), (clone.ADMAHeader.SerialNumber, clone.ADMAHeader.Alias));
        var mine = new AdmaDataSampleCollection(FormatID.ADMAnet, def.Version, 27115);
        var other = new AdmaDataSampleCollection(FormatID.ADMAnet, def.Version, 27116);
        mine.AddDataSample(clone);
        // The same clone goes into both collections: only the one built for serial 27115 keeps it,
        // and the one for 27116 stays empty.
        other.AddDataSample(clone);
        Assert.Equal((1, 0), (mine.Count, other.Count));
    }

    [Theory]
    [InlineData("AddOnBraking_1.0.0.0", 4020u, 1)]
    [InlineData("AddOnLatDev_1.0.0.0", 5014u, -0.75)]
    [InlineData("AddOnDelta_7.0.0.0", 6025u, 4711)]
    [InlineData("AddOnDelta_7.1.0.0", 6026u, 3)]
    [InlineData("TargetData_6.0.0.0", 7031u, 27115)]
    [InlineData("SRData_7.0.0.0", 7010u, 2.5)]
    public void AddOnPacketDecodes(string definition, uint channel, double value)
    {
        var def = new Definition(definition);
        var values = new Dictionary<uint, double> { [channel] = value };
        byte[] header;
        // Three header kinds: definitions with a 96-byte header get a GBIN header, AddOnDelta gets
        // a 4-byte lead plus its version in channel 6004, and the rest get another 4-byte lead
        // plus channel 7025.
        if (def.HeaderSize == 96)
        {
            header = GbinHeader((uint)def.FormatID, def.Version);
        }
        else if (def.FormatID == FormatID.AddOnDelta)
        {
            header = [192, 181, 62, 112];
            // Major * 10 + Minor gives 70 for version 7.0 and 71 for 7.1.
            values[6004] = def.Version.Major * 10 + def.Version.Minor;
        }
        else
        {
            header = [192, 181, 62, 0];
            // Major version 6 gives 3 and any other gives 4; here that means TargetData 6.0 gets 3
            // and SRData 7.0 gets 4.
            values[7025] = def.Version.Major == 6 ? 3 : 4;
        }

        // Every case sets the definition's format as preferred; the assertion then checks that the
        // decoded format and version match the definition.
        var interpreter = new ADMAInterpreter { PreferredFormatID = def.FormatID };
        ADMADataSample sample = interpreter.CreateDataSample(def.Packet(header, values));

        Assert.Equal((def.FormatID, def.Version), (sample.FormatID, sample.FormatVersionUsed));
        Assert.Equal((decimal)value, sample.GetChannel(channel).Value);
    }

    [Fact]
    public void DefinitionWithACommentAmongItsPackagesGivesAllItsChannels()
    {
        XmlDocument doc = Definition.Load("AddOnBraking_1.0.0.0");
        XmlNode data = doc.SelectSingleNode("/MessageFormatDefinition/MeasurementData")!;
        // The channel IDs read before the comment node is inserted form the baseline.
        uint[] channels = ChannelCollectionFactory.Instance.CreateChannelCollectionfromXML(data).GetChannelIDsAsArray();
        // An XML comment as first child must not change the parsed channel IDs.
        data.InsertBefore(doc.CreateComment("braking packages"), data.FirstChild);

        Assert.Equal(channels, ChannelCollectionFactory.Instance.CreateChannelCollectionfromXML(data).GetChannelIDsAsArray());
    }

    [Fact]
    public void GpsTimeBeforeTheLeapSecondsFallsOnThePreviousUtcDayAndWeek()
    {
        // 10 000 ms less 18 leap seconds is 8 s before the recording date's midnight, which the
        // assertion expects as 23:59:52 on the previous day.
        var time = new Timestamp(10_000);
        time.SetRecordingDate(new DateTime(2026, 12, 6));
        time.SetLeapSeconds(18);

        Assert.Equal(new DateTime(2026, 12, 5, 23, 59, 52), time.UTCTimeStamp);
        // The week and millisecond counters must rebuild the same UTC time from the GPS week
        // epoch, so they move back with it.
        Assert.Equal(time.UTCTimeStamp, new DateTime(1980, 1, 6).AddDays((double)time.INSTimeWeek * 7).AddMilliseconds((double)time.INSTimeMsec));
    }

    [Fact]
    public void AdmaDebugPacketDecodesWithoutDefinition()
    {
        // Keeps only the first 68 bytes of a GBIN header and replaces its magic, then appends four
        // 4-byte fields. The third (5) and fourth (2.5f) are expected back as channels 99000 and
        // 99500.
        byte[] header = GbinHeader(0x20004000, new Version(1, 0, 0, 0))[..68];
        "GRnD"u8.ToArray().CopyTo(header, 0);
        byte[] packet = [.. header, .. BitConverter.GetBytes(1u), .. BitConverter.GetBytes(1u), .. BitConverter.GetBytes(5u), .. BitConverter.GetBytes(2.5f)];

        ADMADataSample sample = new ADMAInterpreter().CreateDataSample(packet);

        Assert.Equal((FormatID.ADMADebug, MessageTypeID.GRnD), (sample.FormatID, sample.SelreBexID));
        Assert.Equal(new decimal[] { 5, 2.5m }, sample.GetValuesDecimal(99000, 99500));
    }

    [Fact]
    public void UnknownFormatGivesDataFormatUnknownException()
    {
        // A 96-byte header naming format 0x10005000, followed by 64 zero bytes.
        byte[] packet = [.. GbinHeader(0x10005000, new Version(1, 0, 0, 0)), .. new byte[64]];
        Assert.Throws<DataFormatUnknownException>(() => new ADMAInterpreter().CreateDataSample(packet));
    }

    [Theory]
    [InlineData("1.1.0.0", "1.0.2.0")]
    [InlineData("2.0.0.0", null)]
    [InlineData("1.2", "1.1", "1.0;1.1")]
    public void HeaderVersionChoiceTakesTheHighestKnownAtOrBelow(string asked, string? chosen, string? known = null)
    {
        List<Version> versions = known?.Split(';').Select(Version.Parse).ToList() ?? ADMAHeader.HEADER_SIZES.Keys.ToList();
        Assert.Equal(chosen == null ? null : new Version(chosen), new Version(asked).EqualOrHighest(versions));
    }

    [Fact]
    public void AcomPacketsDecodeAndKeepTheLastValuesOfOtherStatusChannels()
    {
        var interpreter = new AcomInterpreter();
        // A sample made without data serves only as a layout, giving each channel's byte offset,
        // bit offset, bit length and scale.
        var layout = interpreter.CreateDataSample();
        byte[] Packet(params (uint Id, double Value)[] values)
        {
            var packet = new byte[72];
            packet[0] = 0xE7;
            foreach (var (id, value) in values)
            {
                var c = (ChannelNumeric)layout.GetChannel(id);
                // Channel 8009 is stored as the raw bits of the double. Every other channel is
                // stored as its value divided by its scale and rounded, and the decoded value is
                // expected to match the input.
                Put(packet, (int)c.ByteOffset, (int)c.BitOffset, (int)c.BitLength, id == 8009 ? BitConverter.DoubleToInt64Bits(value) : (long)Math.Round(value / (double)c.Scale));
            }
            return packet;
        }

        AcomDataSample first = interpreter.CreateDataSample(new ReceivedData(Packet((8000, 12345), (8001, -1.2345), (8009, 0.8), (8019, 40), (8056, 22))));
        // The second packet sets no 8056 and a different 8019, yet 8056 is expected to keep the 22
        // it had in the first.
        AcomDataSample second = interpreter.CreateDataSample(new ReceivedData(Packet((8000, 12355), (8019, 0), (8020, 1000))));

        Assert.Equal(new decimal[] { 12345, -1.2345m, 0.8m, 22 }, first.GetValuesDecimal(8000, 8001, 8009, 8056));
        Assert.Equal(new decimal[] { 12355, 1000, 22 }, second.GetValuesDecimal(8000, 8020, 8056));
        Assert.Contains(8056u, first.GetPackage(8010).ChannelIDs);
    }

    internal static byte[] GnssLog(ushort messageId, int bodyLength)
    {
        // A 28-byte header, then the body, then a 4-byte checksum.
        var log = new byte[28 + bodyLength + 4];
        // Byte 3 holds the header length, 28, after three fixed lead bytes.
        log[0] = 0xAA; log[1] = 0x44; log[2] = 0x12; log[3] = 28;
        BitConverter.GetBytes(messageId).CopyTo(log, 4);
        BitConverter.GetBytes((ushort)bodyLength).CopyTo(log, 8);
        // Body bytes depend on the message ID, so logs with different IDs differ.
        for (int i = 0; i < bodyLength; i++) log[28 + i] = (byte)(i + messageId);
        // Bitwise CRC with the reflected polynomial 0xEDB88320 over every byte before the
        // checksum. It starts from zero, has no final inversion, and is stored in machine byte
        // order at the end.
        uint crc = 0;
        foreach (byte b in log[..^4])
        {
            crc ^= b;
            for (int bit = 0; bit < 8; bit++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
        }
        BitConverter.GetBytes(crc).CopyTo(log, log.Length - 4);
        return log;
    }

    [Fact]
    public void GnssLogsSplitOverDatagramsGiveCompleteSamplesAndBadCrcIsDropped()
    {
        // RANGE is 28 + 40 + 4 = 72 bytes and BESTPOS is 104, so cutting BESTPOS after 50 bytes
        // leaves it incomplete at the end of the first datagram.
        byte[] range = GnssLog((ushort)NMEAMessageID.RANGE, 40), bestpos = GnssLog((ushort)NMEAMessageID.BESTPOS, 72);
        byte[] badCrc = GnssLog((ushort)NMEAMessageID.GPALM, 20), unknown = GnssLog(999, 8);
        // Flipping the last checksum byte makes this log fail its check.
        badCrc[^1] ^= 0xFF;
        var secondTime = new DateTime(2024, 5, 1, 12, 0, 0);
        var interpreter = new GNSSBINDataInterpreter();

        interpreter.CreateMultiDataSample(new ReceivedData([.. range, .. bestpos[..50]]));
        // Only RANGE is complete after the first datagram; the head of BESTPOS has to be held back
        // until the rest arrives.
        Assert.Equal(1, interpreter.CountAvailableDataSample);
        interpreter.CreateMultiDataSample(new ReceivedData(secondTime, [.. bestpos[50..], .. badCrc, .. unknown]));

        var samples = new List<GNSSDataSample>();
        while (interpreter.CountAvailableDataSample > 0) samples.Add(interpreter.DequeDataSample());
        // The unknown ID 999 still yields a sample; only the bad-checksum log is missing.
        Assert.Equal(new[] { NMEAMessageID.RANGE, NMEAMessageID.BESTPOS, (NMEAMessageID)999 }, samples.Select(s => s.GNSSHeader.MessageID));
        Assert.Equal(range, samples[0].RawData.ReceivedBytes);
        Assert.Equal(bestpos, samples[1].RawData.ReceivedBytes);
        // The joined BESTPOS sample takes the timestamp of the datagram that completed it.
        Assert.Equal(secondTime, samples[1].RawData.TimeStamp);
    }

    [Fact]
    public void ConfigExtractorRebuildsTheConfigurationFromSlicesOverPackets()
    {
        byte[] config = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "TestData", "adma_sample.gsci"));
        var def = new Definition("ADMAnet_2.2.0.0");
        var interpreter = new ADMAInterpreter();
        var extractor = new ConfigExtractor();
        ExtractedADMAConfiguration? extracted = null;
        extractor.ConfigExtracted += (_, e) => extracted = e.ADMAConfiguration;

        // The number of 4-byte slices, rounded up; the last slice may be short and is zero-padded
        // by GbinHeader.
        int slices = (config.Length + 3) / 4;
        // Runs up to two full passes over the slices and stops as soon as the event has fired.
        for (int k = 0; extracted == null && k < 2 * slices; k++)
        {
            // k modulo slices restarts the offsets at 0 for the second pass.
            int offset = k % slices * 4;
            byte[] header = GbinHeader(0x10003000, def.Version, configSize: (uint)config.Length, byteOffset: (uint)offset, slice: config[offset..Math.Min(offset + 4, config.Length)]);
            // Each packet gets INS time 1000 + k, so the assertions can tell which packet's time
            // the extracted configuration carries.
            extractor.AddADMADataSample(interpreter.CreateDataSample(def.Packet(header, new() { [3196] = 1000 + k })));
        }

        Assert.NotNull(extracted);
        Assert.Equal(Encoding.UTF8.GetString(config), extracted.SettingsAsText);
        // 1000 is the time of the first packet (k = 0), which carried the slice at offset 0.
        Assert.Equal(1000m, extracted.INSTimestamp);
        Assert.Equal(27115u, extracted.SettingsAsObject!.SystemInformation.SerialNumber);
        Assert.Equal(1, extractor.Count);
    }
}
