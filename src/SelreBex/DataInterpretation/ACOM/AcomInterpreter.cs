/*
 * Turns received ACOM data into AcomDataSample objects whose channel layout is built in code. Each
 * call to CreateDataSample(ReceivedData) builds a fresh layout and hands it the raw data. If an
 * earlier sample is stored, it then copies the fields of every status-multiplexed group other than
 * the one matching the current status value from that earlier sample, so those fields keep their
 * last value. The result is deep-cloned into the stored sample under the same lock that
 * ResetInterpreter takes, so a reset and a sample creation never interleave. Stream, byte array
 * and string inputs, and all multi-sample overloads, throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SelreBex.DataInterpretation.ACOM;

/// <summary>
/// Interprets received data according to the ACOM protocol format and generates a <see cref="AcomDataSample"/>.
/// </summary>
public class AcomInterpreter : DataInterpreter<AcomDataSample>
{
    /// <summary>
    /// Static, so it is shared by every AcomInterpreter instance even though the field it guards is
    /// per instance; calls on different interpreters also wait for each other.
    /// </summary>
    private static readonly object _lockReset = new object();

    /// <summary>
    /// Carry-forward source for CreateDataSample: holds the last sample returned, including values
    /// it had itself carried forward, so a group's fields persist across many packets until that
    /// group is sent again. Null means nothing to carry.
    /// </summary>
    private AcomDataSample _previousACOMDataSample;

    /// <summary>
    /// Resets the interpreter and allows the reading of a stopped file.
    /// </summary>
    public void ResetInterpreter()
    {
        // Taking the lock keeps a reset from landing between the carry-forward loop and the store
        // of the new previous sample.
        lock (_lockReset)
        {
            // With no previous sample, the next CreateDataSample skips carry-forward, so every
            // channel keeps only what SetRawData gave it.
            _previousACOMDataSample = null;
        }
    }

    /// <inheritdoc />
    public override AcomDataSample CreateDataSample(ReceivedData data)
    {
        // A new layout per call means the returned sample shares no channel objects with the
        // stored previous sample or with earlier results.
        AcomDataSample dataPackage = GenerateEmptyDataSample();

        // Raw data is applied before the carry-forward step, so carried-forward values overwrite
        // what was read for other groups rather than the reverse.
        dataPackage.SetRawData(data);

        lock (_lockReset)
        {
            if (_previousACOMDataSample != null)
            {
                // Walks every group in _batchGroups; when the status value matches no key (for
                // example 1), every group is restored from the previous sample.
                foreach (var batch in _batchGroups)
                {
                    // The group whose key equals this packet's status value was just read from
                    // this packet and is left alone. Example: status value 3 keeps 8025–8029 as
                    // read, while groups 0, 4, 5 and the rest get their previous values back.
                    if (batch.Key == dataPackage.GetChannel(global::ACOM.StatusChannel.Status_Channel).Value) continue;

                    foreach (var channelIdToUpdate in batch.Value)
                    {
                        // Both samples are checked so a missing ID is skipped instead of throwing;
                        // with the layout built below, every ID in _batchGroups exists in both.
                        if (dataPackage.Contains(channelIdToUpdate) && _previousACOMDataSample.Contains(channelIdToUpdate))
                        {
                            dataPackage.GetChannel(channelIdToUpdate).SetValue(_previousACOMDataSample.GetChannel(channelIdToUpdate).Value);
                        }
                    }
                }
            }

            // A deep clone is stored so that callers changing the returned sample cannot alter the
            // values carried into the next packet. DeepClone clones the collection and then copies
            // each channel's value by ID.
            _previousACOMDataSample = (AcomDataSample)dataPackage.DeepClone();
        }

        // Returned after the lock is released; the caller owns this instance.
        return dataPackage;
    }

    /// <summary>
    /// Generates a data sample.
    /// </summary>
    /// <returns></returns>
    public AcomDataSample CreateDataSample()
    {
        // Gives a layout without raw data and touches no stored state, so it does not affect
        // carry-forward.
        return GenerateEmptyDataSample();
    }

    /// <summary>
    /// Not supported!
    /// </summary>
    /// <param name="rawData"></param>
    /// <returns></returns>
    /// <exception cref="NotSupportedException"></exception>
    public override AcomDataSample CreateDataSample(Stream rawData)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Not supported!
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    /// <exception cref="NotSupportedException"></exception>
    public override AcomDataSample CreateDataSample(byte[] data)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Not supported!
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    /// <exception cref="NotSupportedException"></exception>
    public override AcomDataSample CreateDataSample(string data)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Not supported!
    /// </summary>
    /// <param name="data"></param>
    /// <exception cref="NotSupportedException"></exception>
    public override void CreateMultiDataSample(ReceivedData data)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Not supported!
    /// </summary>
    /// <param name="data"></param>
    /// <exception cref="NotSupportedException"></exception>
    public override void CreateMultiDataSample(byte[] data)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Not supported!
    /// </summary>
    /// <param name="data"></param>
    /// <exception cref="NotSupportedException"></exception>
    public override void CreateMultiDataSample(string data)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Returns the amount of bytes containing only the essential data.
    /// </summary>
    /// <returns>Pure data size.</returns>
    public override int GetMaxPackageSize()
    {
        // Builds a whole layout only to read its size, so the result always matches the channels
        // defined in GenerateEmptyDataSample.
        return (int)GenerateEmptyDataSample().PackageSizeInByte;
    }

    /// <summary>
    /// Returns a collection of all channel IDs.
    /// </summary>
    /// <returns></returns>
    public IEnumerable<uint> GetChannelIDs()
    {
        // IDs come from a fresh layout, so every Batch S channel is listed whatever the current
        // status value.
        return GenerateEmptyDataSample().GetChannelIDs();
    }

    #region private methods

    /// <summary>
    /// Builds the full channel layout. The second argument of each channel is its ID, and the third
    /// is the ID of the package it belongs to, which must match a later AddPackage call. Positions
    /// chain through the last three arguments: Latitude at 23 with 64 bits is followed by Longitude
    /// at 31 (23 + 64/8).
    /// </summary>
    private AcomDataSample GenerateEmptyDataSample()
    {
        var channelCollection = new ChannelCollection();

        // Time: ID 8000, alone in package 8000, unsigned, bounds 0 to 59999 in milliseconds, 16
        // bits at position 0.
        channelCollection.AddChannel(new ChannelNumeric("Time", 8000, 8000, DataType.UINT, 0, 5, string.Empty, 0, 59999, 1, SelreBex.Unit.mSec, 1, 0, 16));

        // The array lists the member channel IDs of the package; here only 8000.
        channelCollection.AddPackage(new ChannelPackage("Batch A - Time", 8000, string.Empty, [8000u]));

        // The three acceleration axes are signed 24-bit fields three positions apart (3, 6, 9),
        // with 0.0001m in the argument slot where Time has 1.
        channelCollection.AddChannel(new ChannelNumeric("Acceleration x", 8001, 8001, DataType.INT, 4, 2, string.Empty, decimal.MinValue, decimal.MaxValue, 0.0001m,
            SelreBex.Unit.MeterPerSec2, 3, 0, 24));
        channelCollection.AddChannel(new ChannelNumeric("Acceleration y", 8002, 8001, DataType.INT, 4, 2, string.Empty, decimal.MinValue, decimal.MaxValue, 0.0001m,
            SelreBex.Unit.MeterPerSec2, 6, 0, 24));
        channelCollection.AddChannel(new ChannelNumeric("Acceleration z", 8003, 8001, DataType.INT, 4, 2, string.Empty, decimal.MinValue, decimal.MaxValue, 0.0001m,
            SelreBex.Unit.MeterPerSec2, 9, 0, 24));

        channelCollection.AddPackage(new ChannelPackage("Batch A - Acceleration", 8001, string.Empty, [8001u, 8002u, 8003u]));

        // Angular rates continue the same 24-bit spacing at 12, 15 and 18, using 0.00001m in that
        // slot and degrees per second as the unit.
        channelCollection.AddChannel(new ChannelNumeric("Angular rate x", 8004, 8002, DataType.INT, 5, 3, string.Empty, decimal.MinValue, decimal.MaxValue, 0.00001m,
            SelreBex.Unit.DegPerSec, 12, 0, 24));
        channelCollection.AddChannel(new ChannelNumeric("Angular rate y", 8005, 8002, DataType.INT, 5, 3, string.Empty, decimal.MinValue, decimal.MaxValue, 0.00001m,
            SelreBex.Unit.DegPerSec, 15, 0, 24));
        channelCollection.AddChannel(new ChannelNumeric("Angular rate z", 8006, 8002, DataType.INT, 5, 3, string.Empty, decimal.MinValue, decimal.MaxValue, 0.00001m,
            SelreBex.Unit.DegPerSec, 18, 0, 24));

        channelCollection.AddPackage(new ChannelPackage("Batch A - Angular rate", 8002, string.Empty, [8004u, 8005u, 8006u]));

        // Nav Status is one byte at 21, bounded 0 to 22, followed by Checksum 1 at 22.
        channelCollection.AddChannel(new ChannelNumeric("Nav Status", 8007, 8003, DataType.UINT, 0, 2, string.Empty, 0, 22, 1, SelreBex.Unit.none, 21, 0, 8));

        channelCollection.AddPackage(new ChannelPackage("Navigation status", 8003, string.Empty, [8007u]));

        channelCollection.AddChannel(new ChannelNumeric("Checksum 1", 8008, 8004, DataType.UINT, 0, 6, string.Empty, decimal.MinValue, decimal.MaxValue, 1, SelreBex.Unit.none, 22, 0, 8));

        channelCollection.AddPackage(new ChannelPackage("Checksum 1", 8004, string.Empty, [8008u]));

        // Latitude and Longitude are 64-bit doubles in radians at 23 and 31.
        channelCollection.AddChannel(new ChannelNumeric("Latitude", 8009, 8005, DataType.DOUBLE, 5, 5, string.Empty, decimal.MinValue, decimal.MaxValue, 1, SelreBex.Unit.Rad, 23, 0, 64));
        channelCollection.AddChannel(new ChannelNumeric("Longitude", 8010, 8005, DataType.DOUBLE, 5, 5, string.Empty, decimal.MinValue, decimal.MaxValue, 1, SelreBex.Unit.Rad, 31, 0, 64));
        // Altitude is a 32-bit IEEE float at 39, so North Velocity starts at 43.
        channelCollection.AddChannel(new ChannelNumeric("Altitude", 8011, 8005, DataType.IEEEFloat, 5, 5, string.Empty, decimal.MinValue, decimal.MaxValue, 1, SelreBex.Unit.Meter, 39, 0, 32));

        channelCollection.AddPackage(new ChannelPackage("Batch B - Position", 8005, string.Empty, [8009u, 8010u, 8011u]));

        channelCollection.AddChannel(new ChannelNumeric("North Velocity", 8012, 8006, DataType.INT, 4, 5, string.Empty, decimal.MinValue, decimal.MaxValue, 0.0001m,
            SelreBex.Unit.MeterPerSec, 43, 0, 24));
        channelCollection.AddChannel(new ChannelNumeric("East Velocity", 8013, 8006, DataType.INT, 4, 5, string.Empty, decimal.MinValue, decimal.MaxValue, 0.0001m,
            SelreBex.Unit.MeterPerSec, 46, 0, 24));
        channelCollection.AddChannel(new ChannelNumeric("Down Velocity", 8014, 8006, DataType.INT, 4, 5, string.Empty, decimal.MinValue, decimal.MaxValue, 0.0001m,
            SelreBex.Unit.MeterPerSec, 49, 0, 24));

        channelCollection.AddPackage(new ChannelPackage("Batch B - Velocity", 8006, string.Empty, [8012u, 8013u, 8014u]));

        // The angle channels use 0.000001m with radian bounds: ±3.141592 for Heading and Roll,
        // ±1.570796 for Pitch.
        channelCollection.AddChannel(new ChannelNumeric("Heading", 8015, 8007, DataType.INT, 6, 3, string.Empty, -3.141592m, 3.141592m, 0.000001m,
            SelreBex.Unit.Rad, 52, 0, 24));
        channelCollection.AddChannel(new ChannelNumeric("Pitch", 8016, 8007, DataType.INT, 6, 3, string.Empty, -1.570796m, 1.570796m, 0.000001m,
            SelreBex.Unit.Rad, 55, 0, 24));
        channelCollection.AddChannel(new ChannelNumeric("Roll", 8017, 8007, DataType.INT, 6, 3, string.Empty, -3.141592m, 3.141592m, 0.000001m,
            SelreBex.Unit.Rad, 58, 0, 24));

        channelCollection.AddPackage(new ChannelPackage("Batch B - Angle", 8007, string.Empty, [8015u, 8016u, 8017u]));

        // Checksum 2 is one byte at 61, directly before the status byte.
        channelCollection.AddChannel(new ChannelNumeric("Checksum 2", 8018, 8008, DataType.UINT, 0, 6, string.Empty, decimal.MinValue, decimal.MaxValue, 1, SelreBex.Unit.none, 61, 0, 8));

        channelCollection.AddPackage(new ChannelPackage("Checksum 2", 8008, string.Empty, [8018u]));

        // Status Channel is one byte at 62, the last fixed field; everything from 63 onward is
        // shared by the Batch S channels below.
        channelCollection.AddChannel(new ChannelNumeric("Status Channel", 8019, 8009, DataType.UINT, 0, 6, string.Empty, decimal.MinValue, decimal.MaxValue, 1, SelreBex.Unit.none, 62, 0, 8));

        channelCollection.AddPackage(new ChannelPackage("Status Channel", 8009, string.Empty, [8019u]));

        // From here on, every channel is in package 8010 and starts at 63 or later, so different
        // channels cover the same bytes. For example, 8020 (32 bits at 63) and 8025 (16 bits at
        // 63) overlap. _batchGroups decides which of them is kept from each packet.
        channelCollection.AddChannel(new ChannelNumeric("Time since GPS", 8020, 8010, DataType.INT, 0, 5,
            "S.Ch. 00 Time in minutes since GPS began (midnight, 6th January 1980).", decimal.MinValue, decimal.MaxValue, 1, SelreBex.Unit.Minute, 63, 0, 32));
        channelCollection.AddChannel(new ChannelNumeric("Satellites USED", 8021, 8010, DataType.UINT, 0, 3, "S.Ch. 00 Number of GPS satellites tracked by the main GNSS receiver.",
            0, 255, 1, SelreBex.Unit.none, 67, 0, 8));
        channelCollection.AddChannel(new ChannelNumeric("Position Mode", 8022, 8010, DataType.UINT, 0, 3, "S.Ch. 00 Position mode of main GNSS.", 0, 255, 1, SelreBex.Unit.none, 68, 0, 8));
        channelCollection.AddChannel(new ChannelNumeric("Velocity Mode", 8023, 8010, DataType.UINT, 0, 3, "S.Ch. 00 Velocity mode of main GNSS.", 0, 255, 1, SelreBex.Unit.none, 69, 0, 8));
        channelCollection.AddChannel(new ChannelNumeric("Orientation Mode", 8024, 8010, DataType.UINT, 0, 3, "S.Ch. 00 Orientation mode of dual antenna systems.", 0,
            255, 1, SelreBex.Unit.none, 70, 0, 8));

        // The status 3 fields reuse positions 63, 65, 67, 69 and 70, the same spans as the status
        // 0 fields.
        channelCollection.AddChannel(new ChannelNumeric("North position accuracy", 8025, 8010, DataType.UINT, 0, 3, "S.Ch. 03 North position accuracy", 0, 255, 1,
            SelreBex.Unit.Meter, 63, 0, 16));
        channelCollection.AddChannel(new ChannelNumeric("East position accuracy", 8026, 8010, DataType.UINT, 0, 3, "S.Ch. 03 East position accuracy", 0, 255, 1,
            SelreBex.Unit.Meter, 65, 0, 16));
        channelCollection.AddChannel(new ChannelNumeric("Down position accuracy", 8027, 8010, DataType.UINT, 0, 3, "S.Ch. 03 Down position accuracy", 0, 255, 1,
            SelreBex.Unit.Meter, 67, 0, 16));
        channelCollection.AddChannel(new ChannelNumeric("Age Ch03", 8028, 8010, DataType.UINT, 0, 3, "S.Ch. 03 Age", 0, 255, 1, SelreBex.Unit.Sec, 69, 0, 8));
        channelCollection.AddChannel(new ChannelNumeric("UMAC status", 8029, 8010, DataType.UINT, 0, 3, "S.Ch. 03 ABD robot UMAC interface status byte", 0, 255, 1,
            SelreBex.Unit.none, 70, 0, 8));

        channelCollection.AddChannel(new ChannelNumeric("North velocity accuracy", 8030, 8010, DataType.UINT, 0, 3, "S.Ch. 04 North velocity accuracy", 0, 255, 1,
            SelreBex.Unit.MeterPerSec, 63, 0, 16));
        channelCollection.AddChannel(new ChannelNumeric("East velocity accuracy", 8031, 8010, DataType.UINT, 0, 3, "S.Ch. 04 East velocity accuracy", 0, 255, 1,
            SelreBex.Unit.MeterPerSec, 65, 0, 16));
        channelCollection.AddChannel(new ChannelNumeric("Down velocity accuracy", 8032, 8010, DataType.UINT, 0, 3, "S.Ch. 04 Down velocity accuracy", 0, 255, 1,
            SelreBex.Unit.MeterPerSec, 67, 0, 16));
        channelCollection.AddChannel(new ChannelNumeric("Age Ch04", 8033, 8010, DataType.UINT, 0, 3, "S.Ch. 04 Age", 0, 255, 1, SelreBex.Unit.Sec, 69, 0, 8));
        channelCollection.AddChannel(new ChannelNumeric("Processing method", 8034, 8010, DataType.UINT, 0, 3,
            "S.Ch. 04 Processing method used by Blended (Table 14)", 0, 255, 1, SelreBex.Unit.none, 70, 0, 8));

        channelCollection.AddChannel(new ChannelNumeric("Heading accuracy", 8035, 8010, DataType.UINT, 5, 3, "S.Ch. 05 Heading accuracy", 0, 255,
            0.00001m, SelreBex.Unit.Rad, 63, 0, 16));
        channelCollection.AddChannel(new ChannelNumeric("Pitch accuracy", 8036, 8010, DataType.UINT, 5, 3, "S.Ch. 05 Pitch accuracy", 0, 255,
            0.00001m, SelreBex.Unit.Rad, 65, 0, 16));
        channelCollection.AddChannel(new ChannelNumeric("Roll accuracy", 8037, 8010, DataType.UINT, 5, 3, "S.Ch. 05 Roll accuracy", 0, 255,
            0.00001m, SelreBex.Unit.Rad, 67, 0, 16));
        channelCollection.AddChannel(new ChannelNumeric("Age Ch05", 8038, 8010, DataType.UINT, 0, 3, "S.Ch. 05 Age", 0, 255, 1, SelreBex.Unit.Sec, 69, 0, 8));

        // Valid Ch16 and UTC Time offset split byte 70: bit 0 with length 1, then bit 1 with
        // length 7.
        channelCollection.AddChannel(new ChannelNumeric("Valid Ch16", 8039, 8010, DataType.UINT, 0, 3, "S.Ch. 16 Valid when 1", 0, 255, 1,
            SelreBex.Unit.none, 70, 0, 1));
        channelCollection.AddChannel(new ChannelNumeric("UTC Time offset", 8040, 8010, DataType.UINT, 0, 3, "S.Ch. 16 Bits 1–7: UTC time offset", 0, 255, 1,
            SelreBex.Unit.none, 70, 1, 7));

        // Software version spans 64 bits from 63, overlapping every other Batch S field that
        // starts there.
        channelCollection.AddChannel(new ChannelNumeric("Software version", 8041, 8010, DataType.UINT, 0, 3,
            "S.Ch. 19 This is the software version or development ID that is running in the INS in ASCII format.", 0, 255, 1, SelreBex.Unit.none, 63, 0, 64));

        channelCollection.AddChannel(new ChannelNumeric("Differential age", 8042, 8010, DataType.UINT, 2, 3,
            "S.Ch. 20 Age of the differential corrections from the base-station", 0, 255, 0.01m, SelreBex.Unit.none, 63, 0, 16));
        channelCollection.AddChannel(new ChannelNumeric("Station ID", 8043, 8010, DataType.UINT, 0, 3, "S.Ch. 20 Differential station ID in ASCII format", 0, 255, 1, SelreBex.Unit.none,
            65, 0, 32));

        channelCollection.AddChannel(new ChannelNumeric("Heading quality", 8044, 8010, DataType.UINT, 0, 3,
            "S.Ch. 27 0: None—no heading information 1: Poor—heading information unusable 2: RTK Float—floating ambiguity heading solution 3: RTK Integer—integer ambiguity heading solution", 0, 255, 1,
            SelreBex.Unit.none, 63, 0, 8));

        channelCollection.AddChannel(new ChannelNumeric("Operating system version 1", 8045, 8010, DataType.UINT, 0, 3, "S.Ch. 30 Operating system version 1", 0, 255,
            1, SelreBex.Unit.none, 63, 0, 8));
        channelCollection.AddChannel(new ChannelNumeric("Operating system version 2", 8046, 8010, DataType.UINT, 0, 3, "S.Ch. 30 Operating system version 2", 0, 255,
            1, SelreBex.Unit.none, 64, 0, 8));
        channelCollection.AddChannel(new ChannelNumeric("Operating system version 3", 8047, 8010, DataType.UINT, 0, 3, "S.Ch. 30 Operating system version 3", 0, 255,
            1, SelreBex.Unit.none, 65, 0, 8));
        channelCollection.AddChannel(new ChannelNumeric("Start-up script version", 8048, 8010, DataType.UINT, 0, 3, "S.Ch. 30 Start-up script version", 0, 255, 1,
            SelreBex.Unit.none, 66, 0, 24));
        channelCollection.AddChannel(new ChannelNumeric("Serial number", 8049, 8010, DataType.UINT, 0, 3, "S.Ch. 30 Serial number", 0, 255, 1,
            SelreBex.Unit.none, 69, 0, 16));

        // Within position 63 the status 37 fields are bit-packed: bits 0–1, then bits 2–3, then an
        // 8-bit field starting at bit 4.
        channelCollection.AddChannel(new ChannelNumeric("Heading misalignment angle", 8050, 8010, DataType.UINT, 0, 3, "S.Ch. 37 Heading misalignment angle", 0,
            255, 1, SelreBex.Unit.none, 63, 0, 2));
        channelCollection.AddChannel(new ChannelNumeric("Accuracy Heading mis angle", 8051, 8010, DataType.UINT, 0, 3, "S.Ch. 37 Accuracy of heading misalignment angle",
            0, 255, 1, SelreBex.Unit.none, 63, 2, 2));
        channelCollection.AddChannel(new ChannelNumeric("Satellites USED position", 8052, 8010, DataType.UINT, 0, 3, "S.Ch. 37 Number of satellites used in position solution",
            0, 255, 1, SelreBex.Unit.none, 63, 4, 8));
        // The remaining status 37 counts use the same bit offset of 4 at positions 64, 65 and 66.
        channelCollection.AddChannel(new ChannelNumeric("Satellites USED velocity", 8053, 8010, DataType.UINT, 0, 3, "S.Ch. 37 Number of satellites used in velocity solution",
            0, 255, 1, SelreBex.Unit.none, 64, 4, 8));
        channelCollection.AddChannel(new ChannelNumeric("Valid Ch37", 8054, 8010, DataType.UINT, 0, 3, "S.Ch. 37 Validity", 0, 255, 1, SelreBex.Unit.none, 65, 4,
            8));
        channelCollection.AddChannel(new ChannelNumeric("Satellites USED attitude", 8055, 8010, DataType.UINT, 0, 3, "S.Ch. 37 Number of satellites used in attitude solution",
            0, 255, 1, SelreBex.Unit.none, 66, 4, 8));

        channelCollection.AddChannel(new ChannelNumeric("ACOM Format", 8056, 8010, DataType.UINT, 0, 3, "S.Ch. 40 ACOM format encoder version (currently 22)", 0, 255, 1,
            SelreBex.Unit.none, 63, 0, 16));

        // The status 66 origin fields use 0.0000001m with degree bounds of ±90 for latitude and
        // ±180 for longitude, as signed 32-bit values at 63 and 67.
        channelCollection.AddChannel(new ChannelNumeric("Local coordinates origin latitude", 8058, 8010, DataType.INT, 7, 3, "S.Ch.66 Local coordinates origin latitude", -90, 90,
            0.0000001m, SelreBex.Unit.Deg, 63, 0, 32));
        channelCollection.AddChannel(new ChannelNumeric("Local coordinates origin longitude", 8059, 8010, DataType.INT, 7, 3,
            "S.Ch.66 Local coordinates origin longitude", -180, 180, 0.0000001m, SelreBex.Unit.Deg, 67, 0, 32));
        // Altitude uses 0.001m in metres; heading uses ±360 degrees with 0.0000001m. Both are 32
        // bits, and they overlap the status 66 pair.
        channelCollection.AddChannel(new ChannelNumeric("Local coordinates origin altitude", 8060, 8010, DataType.INT, 3, 3, "S.Ch.67 Local coordinates origin altitude",
            0, 255, 0.001m, SelreBex.Unit.Meter, 63, 0, 32));
        channelCollection.AddChannel(new ChannelNumeric("Local coordinates origin heading", 8061, 8010, DataType.INT, 7, 3,
            "S.Ch.67 Local coordinates origin heading", -360, 360, 0.0000001m, SelreBex.Unit.Deg, 67, 0, 32));

        // Range(8020, 37) yields 8020 through 8056 (8020 + 37 − 1). No channel 8057 is defined, so
        // the range stops there.
        var completeBatch_S = Enumerable.Range(8020, 37).Select(i => (uint)i).ToList();
        // The origin channels are added separately to skip over 8057.
        completeBatch_S.AddRange(new uint[] { 8058, 8059, 8060, 8061 });

        // Package 8010 lists every Batch S channel, whichever group the status value selects.
        channelCollection.AddPackage(new ChannelPackage("Batch S", 8010, string.Empty, completeBatch_S));

        // Each call returns a separate collection.
        return new AcomDataSample(channelCollection);
    }

    #endregion

    /// <summary>
    /// Maps a status value to the Batch S channels that are read fresh when the status channel
    /// holds that value; all other listed groups are restored from the previous sample. Keys are
    /// decimal so they can be compared directly with the channel value. Every ID here must exist in
    /// the layout, or CreateDataSample skips it.
    /// </summary>
    private readonly Dictionary<decimal, List<uint>> _batchGroups = new()
    {
        { 0, new List<uint> { 8020, 8021, 8022, 8023, 8024 } },
        { 3, new List<uint> { 8025, 8026, 8027, 8028, 8029 } },
        { 4, new List<uint> { 8030, 8031, 8032, 8033, 8034 } },
        { 5, new List<uint> { 8035, 8036, 8037, 8038 } },
        { 16, new List<uint> { 8039, 8040 } },
        { 19, new List<uint> { 8041 } },
        { 20, new List<uint> { 8042, 8043 } },
        { 27, new List<uint> { 8044 } },
        { 30, new List<uint> { 8045, 8046, 8047, 8048, 8049 } },
        { 37, new List<uint> { 8050, 8051, 8052, 8053, 8054, 8055 } },
        { 40, new List<uint> { 8056 } },
        { 66, new List<uint> { 8058, 8059 } },
        { 67, new List<uint> { 8060, 8061 } },
    };
}
