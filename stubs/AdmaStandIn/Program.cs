// Plain stand-in for the ADMA device, for test runs only: not the device's firmware and not part of LoggerEngine.
// It serves the settings of a GSCI file over HTTP (every JSON path of the engine's table, /FWNo, /config.gsci, system state:
// not measuring) and sends from its ETH1 address the UDP streams that those settings switch on, plus ACOM packets, with
// values computed while it runs from a simple drive: one braking run from 100 km/h every 12 s.
// Usage: AdmaStandIn <settings.gsci>   (ACOM goes from its address, port 5001, to the ADMAnet destination, port 3000)
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml;
using SelreBex;
using SelreBex.DataInterpretation;
using SelreBex.DataInterpretation.ACOM;
using SelreBex.DataInterpretation.ADMA;
using SelreBex.DeviceSettingsIO.ADMA;

byte[] config = File.ReadAllBytes(args[0]);
ADMASettings s = new ADMASettingsFactory().LoadSettingsFromINIContent(Encoding.UTF8.GetString(config));
ADMAAddOnBrakingOutputSettings b = s.AddOnBrakingDataSettings;
uint serial = s.SystemInformation.SerialNumber;
string alias = s.SystemInformation.Alias;
IPAddress ip = s.EthernetSettings.GetEthernetInterfaceSetting(ADMAInterface.ETH1).IP;
IPEndPoint acomFrom = new IPEndPoint(ip, 5001);
IPEndPoint acomTo = new IPEndPoint(s.ADMAnetSettings.DestinationIP, 3000);

Dictionary<string, string> json = JsonValues(s);
var http = new HttpListener();
http.Prefixes.Add($"http://{ip}:80/");
http.Start();
_ = Task.Run(async () =>
{
    while (true)
    {
        HttpListenerContext c = await http.GetContextAsync();
        string path = c.Request.Url.AbsolutePath.TrimStart('/');
        byte[] body = path == "config.gsci" ? config : json.TryGetValue(path, out string v) ? Encoding.UTF8.GetBytes($"{{\r\n\"value\":{v}\r\n}}") : null;
        c.Response.StatusCode = body == null ? 404 : 200;
        try
        {
            c.Response.OutputStream.Write(body ?? []);
            c.Response.Close();
        }
        catch (Exception) { } // the client went away
    }
});

var sockets = new Dictionary<IPEndPoint, UdpClient>();
void Send(IPEndPoint from, IPEndPoint to, byte[] data)
{
    if (!sockets.TryGetValue(from, out UdpClient u))
        sockets[from] = u = new UdpClient(from);
    u.Send(data, data.Length, to);
}
// the device sends each stream from its ETH1 address and the stream's destination port
void Out(GenericDataOutputSettings o, params byte[][] packets)
{
    if (!o.DataOutputEnabled)
        return;
    foreach (byte[] p in packets)
        Send(new IPEndPoint(ip, o.DestinationPort), new IPEndPoint(o.DestinationIP, o.DestinationPort), p);
}

Def net = new("ADMAnet_2.2.0.0"), brk = new("AddOnBraking_1.0.0.0"), lat = new("AddOnLatDev_1.0.0.0"), d70 = new("AddOnDelta_7.0.0.0"),
    d71 = new("AddOnDelta_7.1.0.0"), tgt = new("TargetData_7.0.0.0"), sr = new("SRData_7.0.0.0");
AcomDataSample acom = new AcomInterpreter().CreateDataSample();
int hz = int.Parse(s.ADMAnetSettings.DataRate.ToString()[3..]);
DateTime start = DateTime.UtcNow.Date.AddSeconds((int)DateTime.UtcNow.TimeOfDay.TotalSeconds);
Console.WriteLine($"ADMA stand-in SN {serial} \"{alias}\" at {ip}: HTTP port 80, {hz} Hz, ACOM {acomFrom} -> {acomTo}");

const double V = 100 / 3.6, Acc = V / 4, Dec = 9, Period = 12, Yaw = 30, G = 9.80665, Lat0 = 48.78, Lon0 = 11.43, Height = 380;
double cosYaw = Math.Cos(Yaw * Math.PI / 180), sinYaw = Math.Sin(Yaw * Math.PI / 180), stop = 6 + V / Dec, lap = 4 * V + V * V / (2 * Dec);
var clock = Stopwatch.StartNew();
for (long n = 0; ; n++)
{
    // the drive: 4 s accelerate to 100 km/h, 2 s hold (armed), brake with 9 m/s² to standstill (braking), stand (result)
    double t = (double)n / hz, c = t % Period;
    int run = (int)(t / Period);
    (double v, double a, double x) = c < 4 ? (Acc * c, Acc, Acc * c * c / 2) : c < 6 ? (V, 0.0, 2 * V + V * (c - 4))
        : c < stop ? (V - Dec * (c - 6), -Dec, 4 * V + V * (c - 6) - Dec * (c - 6) * (c - 6) / 2) : (0.0, 0.0, lap);
    x += run * lap;
    double kmh = v * 3.6, north = x * cosYaw, east = x * sinYaw, vn = v * cosYaw, ve = v * sinYaw;
    double latDeg = Lat0 + north / 111320, lonDeg = Lon0 + east / (111320 * Math.Cos(Lat0 * Math.PI / 180));
    int state = c < 4 ? (kmh < b.StatusVelThreshold1 ? 0 : 1) : c < 6 ? (kmh >= b.ArmingVelLimitLow && kmh <= b.ArmingVelLimitUp ? 2 : 1) : c < stop ? 3 : 4;
    int count = state == 4 ? run + 1 : run;
    DateTime utc = start.AddTicks(n * TimeSpan.TicksPerSecond / hz);
    (uint week, uint ms) = GpsTime(utc);
    (uint gpsWeek, uint gpsMs) = GpsTime(utc.AddSeconds(18));
    var time = new Dictionary<uint, double> { [3196] = ms, [3197] = week, [3198] = 18 };

    int slice = (int)(n % ((config.Length + 3) / 4)) * 4;
    Out(s.ADMAnetSettings, net.Packet(Gbin(net, config.Length, slice, config[slice..Math.Min(slice + 4, config.Length)]), new(time)
    {
        [2000] = 1, [2001] = B(v == 0), [2017] = 1, [2018] = 1, [2019] = n % 256, [2020] = 1, [2024] = 1, [3000] = a / G, [3014] = a / G, [3016] = 1,
        [3018] = a / G, [3020] = 1, [3106] = x, [3139] = 1e6 / hz, [3140] = 35, [3141] = (long)t, [3142] = 40, [3143] = latDeg, [3144] = lonDeg,
        [3145] = north, [3146] = east, [3147] = 0.02, [3148] = 0.02, [3149] = 0.03, [3151] = vn, [3152] = ve, [3159] = gpsMs, [3160] = gpsWeek,
        [3162] = 1.2, [3163] = 14, [3164] = 18, [3172] = Yaw, [3173] = Yaw, [3174] = Height, [3175] = 47.5, [3186] = Height, [3199] = latDeg,
        [3200] = lonDeg, [3201] = north, [3202] = east, [3235] = v, [3239] = vn, [3240] = ve, [3275] = 0.02, [3276] = 0.02, [3277] = 0.03,
    }));

    // braking results of the last completed run
    double r = B(count > 0), dist = V * V / (2 * Dec), p1 = b.CalcMFDDPercentOfSpeedStart / 100, p2 = b.CalcMFDDPercentOfSpeedStop / 100;
    double i1 = b.IntermVelTriggerStartVelocity / 3.6, i2 = b.IntermVelTriggerStopVelocity / 3.6, norm = b.CalcNormingVelocity / 3.6;
    Out(b, brk.Packet(Gbin(brk), new(time)
    {
        [4001] = B(state == 2), [4002] = B(state == 2), [4003] = B(kmh > b.ArmingVelLimitLow), [4006] = B(v == 0), [4009] = B(state is 1 or 2),
        [4010] = B(state == 2), [4011] = B(state == 2), [4013] = B(state == 3), [4014] = B(state == 3), [4015] = B(state == 4), [4016] = B(state == 4),
        [4017] = B(state == 4), [4018] = B(kmh >= b.StatusVelThreshold1), [4019] = B(kmh >= b.StatusVelThreshold2), [4020] = r, [4021] = B(state == 3),
        [4022] = B(state == 4), [4033] = state, [4035] = count, [4037] = r * dist, [4038] = r * V / Dec, [4039] = r * dist, [4040] = r * V / Dec,
        [4041] = r * (p1 * p1 - p2 * p2) * dist, [4042] = r * (p1 - p2) * V / Dec, [4043] = r * Dec, [4044] = r * Dec, [4045] = r * V, [4046] = r * V,
        [4047] = r * dist * norm * norm / (V * V), [4048] = r * 0.02, [4050] = r * (i1 * i1 - i2 * i2) / (2 * Dec), [4051] = r * (i1 - i2) / Dec,
        [4052] = r * (i1 * i1 - i2 * i2) / (2 * Dec), [4053] = r * (i1 - i2) / Dec,
    }));

    // lane keeping: the car sways around the middle of its lane
    double lane = 1.75 + 0.25 * Math.Sin(0.5 * t), laneVel = 0.125 * Math.Cos(0.5 * t), laneAcc = -0.0625 * Math.Sin(0.5 * t);
    Out(s.LatDevDataOutputSettings, lat.Packet(Gbin(lat), new(time)
    {
        [5000] = 1, [5014] = lane, [5015] = lane - 3.5, [5016] = lane, [5017] = lane - 3.5, [5025] = laneAcc, [5026] = laneVel, [5027] = laneAcc, [5028] = laneVel,
    }));

    // delta data: targets driving ahead, 20 m (target 1) and 35 m (target 2) with a varying gap
    byte[] Delta(Def def, uint target)
    {
        double gap = 5 + 15 * target + 5 * Math.Sin(0.2 * t), rate = Math.Cos(0.2 * t), tx = x + gap;
        return def.Packet([192, 181, 62, 112], new()
        {
            [6000] = Lon0 + tx * sinYaw / (111320 * Math.Cos(Lat0 * Math.PI / 180)), [6003] = Lat0 + tx * cosYaw / 111320, [6004] = def.Version.Major * 10 + def.Version.Minor,
            [6025] = serial + target, [6026] = target, [6005] = gap, [6006] = rate, [6009] = gap, [6010] = rate, [6012] = gpsMs, [6013] = v + rate, [6014] = v,
            [6016] = a, [6023] = 1, [6024] = 1, [6028] = rate < 0 ? gap / -rate : 0,
        });
    }
    Out(s.DeltaDataSettings, Delta(d70, 1));
    Out(s.MultiDeltaDataOutputSettings, Delta(d71, (uint)(n % 2) + 1));

    // target data and steering robot data: the device's own motion
    Dictionary<uint, double> own = new()
    {
        [7000] = lonDeg, [7003] = latDeg, [7006] = Height, [7007] = vn, [7008] = ve, [7010] = a, [7015] = Yaw, [7019] = Yaw, [7024] = gpsMs,
        [7025] = 4, [7026] = 14, [7028] = 1, [7031] = serial,
    };
    Out(s.DeltaDataTargetDataSettings, tgt.Packet([192, 181, 62, 0], own));
    Out(s.SteeringRobotDataSettings, sr.Packet([192, 181, 62, 0], own));

    // GNSS receiver logs once a second: BESTPOS and RANGE, the RANGE log split over two datagrams
    if (n % hz == 0)
    {
        byte[] logs = [.. GnssLog(42, gpsWeek, gpsMs, w =>
        {
            w.Write(0u); w.Write(50u); w.Write(latDeg); w.Write(lonDeg); w.Write(Height); w.Write(47.5f); w.Write(61u);
            w.Write(0.01f); w.Write(0.01f); w.Write(0.02f); w.Write("0\0\0\0"u8); w.Write(1.2f); w.Write(0f); w.Write(new byte[] { 14, 14, 14, 14, 0, 0, 0, 0 });
        }), .. GnssLog(43, gpsWeek, gpsMs, w =>
        {
            w.Write(8u);
            for (ushort prn = 3; prn < 27; prn += 3)
            {
                double psr = 2.1e7 + 1e5 * prn + 500 * t;
                w.Write(prn); w.Write((ushort)0); w.Write(psr); w.Write(0.05f); w.Write(-psr / 0.1903); w.Write(0.01f);
                w.Write((float)(-500 / 0.1903)); w.Write(45f + prn % 5); w.Write((float)t); w.Write(0x1810BC04u);
            }
        })];
        int cut = logs.Length - 200;
        Out(s.GNSSRawDataSettings, logs[..cut], logs[cut..]);
    }

    // ACOM: batch A and B every packet, one status channel of batch S after the other
    int channel = new[] { 0, 3, 4, 40 }[n % 4];
    Dictionary<uint, double> acomValues = new()
    {
        [8000] = gpsMs % 60000, [8001] = a, [8007] = 4, [8009] = latDeg * Math.PI / 180, [8010] = lonDeg * Math.PI / 180, [8011] = Height,
        [8012] = vn, [8013] = ve, [8015] = Yaw * Math.PI / 180, [8019] = channel,
    };
    foreach (var (id, value) in channel switch
    {
        0 => new Dictionary<uint, double> { [8020] = (gpsWeek * 604800000.0 + gpsMs) / 60000, [8021] = 14, [8022] = 4, [8023] = 4, [8024] = 0 },
        3 => new() { [8025] = 10, [8026] = 10, [8027] = 20 },
        4 => new() { [8030] = 5, [8031] = 5, [8032] = 8 },
        _ => new() { [8056] = 22 },
    })
        acomValues[id] = value;
    byte[] packet = new byte[72];
    packet[0] = 0xE7;
    foreach (var (id, value) in acomValues)
    {
        var ch = (ChannelNumeric)acom.GetChannel(id);
        if (id is 8009 or 8010) BitConverter.GetBytes(value).CopyTo(packet, ch.ByteOffset);
        else if (id == 8011) BitConverter.GetBytes((float)value).CopyTo(packet, ch.ByteOffset);
        else Def.Put(packet, (int)ch.ByteOffset, (int)ch.BitOffset, (int)ch.BitLength, (long)Math.Round(value / (double)ch.Scale));
    }
    packet[22] = (byte)packet[1..22].Sum(q => q);
    packet[61] = (byte)packet[1..61].Sum(q => q);
    packet[71] = (byte)packet[1..71].Sum(q => q);
    Send(acomFrom, acomTo, packet);

    TimeSpan wait = TimeSpan.FromSeconds((n + 1.0) / hz) - clock.Elapsed;
    if (wait > TimeSpan.Zero)
        Thread.Sleep(wait);
}

// GBIN header, header version 1.0.1.0 (96 bytes): static part, then the dynamic part with one 4-byte slice of the configuration text
byte[] Gbin(Def def, int configSize = 0, int offset = 0, byte[] slice = null)
{
    var ms = new MemoryStream();
    var w = new BinaryWriter(ms);
    w.Write("GBIN"u8);
    w.Write(new byte[] { 0, 1, 0, 1 });
    w.Write((uint)def.FormatID);
    w.Write(new[] { (byte)def.Version.Revision, (byte)def.Version.Build, (byte)def.Version.Minor, (byte)def.Version.Major });
    w.Write(new byte[16]);
    w.Write(serial);
    w.Write(Encoding.ASCII.GetBytes(alias.PadRight(32, '\0')[..32]));
    w.Write(1u);
    w.Write((uint)ConfigFormat.ASCII);
    w.Write(new byte[] { 0, 0, 8, 1 });
    w.Write((uint)configSize);
    w.Write((uint)offset);
    w.Write((uint)(slice?.Length ?? 0));
    w.Write((slice ?? []).Concat(new byte[4]).Take(4).ToArray());
    return ms.ToArray();
}

static double B(bool value) => value ? 1 : 0;

static (uint Week, uint Ms) GpsTime(DateTime t)
{
    long ms = (t - new DateTime(1980, 1, 6)).Ticks / TimeSpan.TicksPerMillisecond;
    return ((uint)(ms / 604800000), (uint)(ms % 604800000));
}

// GNSS receiver binary log: 28-byte header (sync AA 44 12, header length, message ID, length, week, ms), body, CRC-32
static byte[] GnssLog(ushort id, uint week, uint ms, Action<BinaryWriter> body)
{
    var stream = new MemoryStream();
    body(new BinaryWriter(stream));
    byte[] log = new byte[28 + stream.Length + 4];
    log[0] = 0xAA; log[1] = 0x44; log[2] = 0x12; log[3] = 28; log[7] = 0x20; log[13] = 180;
    BitConverter.GetBytes(id).CopyTo(log, 4);
    BitConverter.GetBytes((ushort)stream.Length).CopyTo(log, 8);
    BitConverter.GetBytes((ushort)week).CopyTo(log, 14);
    BitConverter.GetBytes(ms).CopyTo(log, 16);
    stream.ToArray().CopyTo(log, 28);
    uint crc = 0;
    foreach (byte x in log[..^4])
    {
        crc ^= x;
        for (int bit = 0; bit < 8; bit++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
    }
    BitConverter.GetBytes(crc).CopyTo(log, log.Length - 4);
    return log;
}

// The value of every JSON tag the engine's path table holds, in the form JSONProvider reads, from the parsed settings.
static Dictionary<string, string> JsonValues(ADMASettings s)
{
    var (i, b, d, m, t, r, l, g, a, o) = (s.SystemInformation, s.AddOnBrakingDataSettings, s.DeltaDataSettings, s.MultiDeltaDataOutputSettings,
        s.DeltaDataTargetDataSettings, s.SteeringRobotDataSettings, s.LatDevDataOutputSettings, s.GNSSRawDataSettings, s.ADMAnetSettings, s.MountingOffsetSettings);
    var d1 = d.GetSourceTargetSettings(1);
    static int Via(ADMAInterface e) => e == ADMAInterface.ETH1 ? 0 : e == ADMAInterface.ETH2 ? 1 : e == ADMAInterface.ETH3 ? 2 : -1;
    var v = new Dictionary<string, object>
    {
        ["SystemInformation_FWNo"] = i.FWVersion, ["SystemInformation_HWNo"] = i.HWVersion, ["SystemInformation_SystemType"] = i.ADMAType,
        ["SystemInformation_ADMAName"] = i.Alias, ["SystemInformation_SystemStarts"] = i.DeviceStarts, ["SystemInformation_OperationgHours"] = i.OperationHours,
        ["SystemInformation_SerialNo"] = i.SerialNumber, ["SystemInformation_GNSS_Vendor"] = i.GNSSInformation.Vendor, ["SystemInformation_GNSS_FW"] = i.GNSSInformation.FWVersion,
        ["SystemInformation_GNSS_HW"] = i.GNSSInformation.HWVersion, ["SystemInformation_GNSS_Model"] = i.GNSSInformation.Model,
        ["SystemInformation_GNSS_PSN"] = i.GNSSInformation.SerialNumber, ["SystemState"] = 0,
        ["ADMAnet_Format"] = a.FormatID, ["ADMAnet_FormatVersion"] = a.FormatVersion.Major << 24 | a.FormatVersion.Minor << 16 | Math.Max(a.FormatVersion.Build, 0) << 8 | Math.Max(a.FormatVersion.Revision, 0),
        ["ADMAnet_DestinationIP"] = a.DestinationIP, ["ADMAnet_DestinationPort"] = a.DestinationPort, ["ADMAnet_DataStreams"] = a.StreamCount - 1, ["ADMAnet_Frequency"] = a.DataRate,
        ["SystemBehaviour_CalcPOIAccelEnabled"] = s.SystemBehaviour.CalcAccelsInPOI, ["SystemBehaviour_CoordinateSystem"] = (int)s.SystemBehaviour.CoordinateSystem,
        ["SystemBehaviour_AutostartEnabled"] = s.SystemBehaviour.Autostart, ["SystemBehaviour_NorthseekingEnabled"] = s.SystemBehaviour.NorthSeeking,
        ["SystemBehaviour_PrealigmentEnabled"] = s.SystemBehaviour.Prealigment, ["SystemBehaviour_PrealigmentDuration"] = s.SystemBehaviour.PrealigmentDuration,
        ["AddOnBraking_Active"] = b.DataOutputEnabled, ["AddOnBraking_DestinationIP"] = b.DestinationIP, ["AddOnBraking_DestinationPort"] = b.DestinationPort,
        ["AddOnBraking_ViaInterface"] = Via(b.SendViaInterface), ["AddOnBraking_DataSource"] = b.GeneralDataSource, ["AddOnBraking_CounterResetActive"] = b.GeneralBrakeCounterResetEnabled,
        ["AddOnBraking_CounterResetPort"] = b.GeneralBrakeCounterResetPort, ["AddOnBraking_ArmingUpperLimit"] = b.ArmingVelLimitUp, ["AddOnBraking_ArmingLowerLimit"] = b.ArmingVelLimitLow,
        ["AddOnBraking_ArmingBoundAXH"] = b.ArmingAccelThreshold, ["AddOnBraking_VXHAverageTime"] = b.ArmingVelAveragingTime, ["AddOnBraking_ArmingAbort"] = b.AbortAXHLimit,
        ["AddOnBraking_ExternTrigger1Active"] = b.MainExtTriggerStartEnabled, ["AddOnBraking_ExternTrigger1Port"] = b.MainExtTriggerPort, ["AddOnBraking_PwrOnTrigger"] = b.MainExtTriggerPowerEnabled,
        ["AddOnBraking_ExternTrigger1Stop"] = b.MainExtTriggerStopEnabled, ["AddOnBraking_VelocityTrigger1Active"] = b.MainVelTriggerEnabled, ["AddOnBraking_StartVelocity1"] = b.MainVelTriggerStartVelocity,
        ["AddOnBraking_StopVelocity1"] = b.MainVelTriggerStopVelocity, ["AddOnBraking_Velocity1AutoMode"] = b.MainVelTriggerStartVelocityMode, ["AddOnBraking_VelocityTrigger2Active"] = b.IntermVelWindowCalcEnabled,
        ["AddOnBraking_StartVelocity2"] = b.IntermVelTriggerStartVelocity, ["AddOnBraking_StopVelocity2"] = b.IntermVelTriggerStopVelocity, ["AddOnBraking_VXHNorming"] = b.CalcNormingVelocity,
        ["AddOnBraking_StartVelocityPerCent"] = b.CalcMFDDPercentOfSpeedStart, ["AddOnBraking_StopVelocityPerCent"] = b.CalcMFDDPercentOfSpeedStop,
        ["AddOnBraking_EstQualityThreshold"] = b.StatusEstimatedQualityThreshold, ["AddOnBraking_VelocityThreshold1"] = b.StatusVelThreshold1, ["AddOnBraking_VelocityThreshold2"] = b.StatusVelThreshold2,
        ["AddOnDelta_HunterCANResendTime"] = d.CANResendTime, ["AddOnDelta_HunterCANSourceTarget"] = Math.Max((int)d.CANSourceTarget - 1, 0), ["AddOnDelta_HunterActive_SR"] = d.DataOutputEnabled,
        ["AddOnDelta_HunterDestinationIP_SR"] = d.DestinationIP, ["AddOnDelta_HunterDestinationPort_SR"] = d.DestinationPort, ["AddOnDelta_HunterViaInterface_SR"] = Via(d.SendViaInterface),
        ["AddOnDelta_HunterProtocolVersion_SR"] = 0, ["AddOnDelta_HunterReferencePoint"] = d.ReferencePointForCalc, ["AddOnDelta_HunterSourceTarget_SR"] = 0, ["AddOnDelta_HunterFrequency"] = d.DataRate,
        ["AddOnDelta_HunterSourceIP"] = d1.SourceIP, ["AddOnDelta_HunterSourcePort"] = d1.SourcePort, ["AddOnDelta_HunterLatDistanzOffset"] = d1.LateralDistanceOffset,
        ["AddOnDelta_HunterLongDistanzOffset"] = d1.LongitudinalDistanceOffset, ["AddOnDelta_HunterActive"] = m.DataOutputEnabled, ["AddOnDelta_HunterDestinationIP"] = m.DestinationIP,
        ["AddOnDelta_HunterDestinationPort"] = m.DestinationPort, ["AddOnDelta_HunterViaInterface"] = Via(m.SendViaInterface), ["AddOnDelta_HunterProtocolVersion"] = 0,
        ["AddOnDelta_TargetActive"] = t.DataOutputEnabled, ["AddOnDelta_TargetDestinationIP"] = t.DestinationIP, ["AddOnDelta_TargetDestinationPort"] = t.DestinationPort,
        ["AddOnDelta_TargetFrequency"] = t.DataRate, ["AddOnDelta_TargetViaInterface"] = Via(t.SendViaInterface), ["AddOnDelta_TargetProtocolVersion"] = 0,
        ["AddOnDelta_TargetReferencePoint"] = t.ReferencePointForCalc,
        ["SteeringRobot_Active"] = r.DataOutputEnabled, ["SteeringRobot_DestinationIP"] = r.DestinationIP, ["SteeringRobot_DestinationPort"] = r.DestinationPort,
        ["SteeringRobot_Format"] = r.Vendor, ["SteeringRobot_Frequency"] = r.DataRate, ["SteeringRobot_ViaInterface"] = Via(r.SendViaInterface), ["SteeringRobot_ReferencePoint"] = r.ReferencePointForCalc,
        ["AddOnLatDev_Active"] = l.DataOutputEnabled, ["AddOnLatDev_DestinationIP"] = l.DestinationIP, ["AddOnLatDev_DestinationPort"] = l.DestinationPort,
        ["AddOnLatDev_Frequency"] = l.DataRate, ["AddOnLatDev_ViaInterface"] = Via(l.SendViaInterface),
        ["GNSSRawDataOut_Active"] = g.DataOutputEnabled, ["GNSSRawDataOut_DestinationIP"] = g.DestinationIP, ["GNSSRawDataOut_DestinationPort"] = g.DestinationPort,
        ["GNSSRawDataOut_ViaInterface"] = g.SendViaInterface == ADMAInterface.Aux ? 0 : g.SendViaInterface == ADMAInterface.Modem ? 1 : Via(g.SendViaInterface) is int via and >= 0 ? via + 2 : -1,
        ["MountingOffset_AngleX"] = o.AngleOffsetX, ["MountingOffset_AngleY"] = o.AngleOffsetY, ["MountingOffset_AngleZ"] = o.AngleOffsetZ,
        ["MountingOffset_AngleExtVelZ"] = o.AngleOffsetExtVelocityZ, ["MountingOffset_ExtVelX"] = o.PositionOffsetExtVelocityX, ["MountingOffset_ExtVelY"] = o.PositionOffsetExtVelocityY,
        ["MountingOffset_GNSS1X"] = o.PositionOffsetGNSSAntenna1X, ["MountingOffset_GNSS1Y"] = o.PositionOffsetGNSSAntenna1Y, ["MountingOffset_GNSS1Z"] = o.PositionOffsetGNSSAntenna1Z,
        ["MountingOffset_GNSS2X"] = o.PositionOffsetGNSSAntenna2X, ["MountingOffset_GNSS2Y"] = o.PositionOffsetGNSSAntenna2Y, ["MountingOffset_GNSS2Z"] = o.PositionOffsetGNSSAntenna2Z,
    };
    foreach (var (tag, license) in new[] { ("SpeedFullData", ADMALicenses.SpeedFullData), ("DeltaData", ADMALicenses.DeltaData), ("Braking", ADMALicenses.BrakingData),
        ("MultiCAN", ADMALicenses.MultiCAN), ("RawDataViaEthernet", ADMALicenses.GPSRawDataViaEthernet), ("CorrectionDataViaEthernet", ADMALicenses.GPSCorrectionDataViaEthernet),
        ("1kHz", ADMALicenses.SampleRate1kHzData), ("FlexAnt", ADMALicenses.SpeedFlexAntenna), ("Acceleration", ADMALicenses.AccelerationData), ("DualAnt", ADMALicenses.DualAntenna),
        ("Debug", ADMALicenses.DebugData), ("Filters", ADMALicenses.Filters), ("ACOM", ADMALicenses.ACOM), ("Smoothing", ADMALicenses.Smoothing), ("LateralDeviation", ADMALicenses.LateralDeviation) })
        v["SystemInformation_License" + tag] = i.Licenses.HasFlag(license);
    foreach (ADMAInterface e in new[] { ADMAInterface.ETH1, ADMAInterface.ETH2, ADMAInterface.ETH3 })
    {
        var eth = s.EthernetSettings.GetEthernetInterfaceSetting(e);
        (v[$"{e}_DataOutEnabled"], v[$"{e}_DHCPEnabled"], v[$"{e}_GigBitEnabled"], v[$"{e}_Gateway"], v[$"{e}_IP"], v[$"{e}_Mask"], v[$"{e}_MAC"]) =
            (eth.Enabled, eth.DHCP, eth.GigaBit, eth.Gateway, eth.IP, eth.Mask, eth.MAC);
    }
    for (int k = 1; k <= 8; k++)
    {
        var poi = s.POIs.GetPOI((ADMAPOIs)k);
        (v[$"POI{k}_Name"], v[$"POI{k}_PosX"], v[$"POI{k}_PosY"], v[$"POI{k}_PosZ"]) = (poi.POIName, poi.OffsetX, poi.OffsetY, poi.OffsetZ);
    }
    for (uint k = 1; k <= 5; k++)
    {
        var x = m.GetSourceTargetSettings(k);
        (v[$"AddOnDelta_In_IP_Target{k}"], v[$"AddOnDelta_In_Port_Target{k}"], v[$"AddOnDelta_In_Sn_Target{k}"], v[$"AddOnDelta_In_Status_Target{k}"]) = (x.SourceIP, x.SourcePort, x.SourceSerialNumber, x.Status);
        (v[$"AddOnDelta_HunterLatDistanzOffset_Target{k}"], v[$"AddOnDelta_HunterLongDistanzOffset_Target{k}"]) = (x.LateralDistanceOffset, x.LongitudinalDistanceOffset);
        if (k > 1)
            (v[$"ADMAnet_DestinationIP_Stream{k}"], v[$"ADMAnet_DestinationPort_Stream{k}"]) = (a.GetIPAddress((int)k - 1), a.GetPort((int)k - 1));
    }

    static string J(object value) => value switch
    {
        IPAddress address => $"[{string.Join(',', address.GetAddressBytes())}]",
        Version version => $"[{version.Major},{version.Minor},{Math.Max(version.Build, 0)},{Math.Max(version.Revision, 0)}]",
        bool flag => flag ? "1" : "0",
        double number when double.IsNaN(number) => "0",
        string text => $"\"{text}\"",
        Enum e => Convert.ToInt64(e).ToString(CultureInfo.InvariantCulture),
        IFormattable number => number.ToString(null, CultureInfo.InvariantCulture),
        _ => throw new ArgumentException($"{value}"),
    };
    Dictionary<string, string> json = new();
    foreach (var (tag, value) in v)
        json[ADMASettingsJSONPathsCollection.GetJSONPath(Enum.Parse<JSONTag>(tag), i.FWVersion)] = J(value);
    return json;
}

/// <summary>A format definition embedded in LoggerEngine; builds packets after its layout.</summary>
sealed class Def
{
    public readonly FormatID FormatID;
    public readonly Version Version;
    private readonly int _size;
    private readonly Dictionary<uint, (string Type, int Byte, int Bit, int Bits)> _channels = [];

    public Def(string name)
    {
        var assembly = typeof(ADMAInterpreter).Assembly;
        using var stream = assembly.GetManifestResourceStream(assembly.GetManifestResourceNames().Single(n => n.EndsWith($"XMLResources.{name}.xml")));
        var doc = new XmlDocument();
        doc.Load(stream);
        var header = doc.SelectSingleNode("/MessageFormatDefinition/FormatHeader");
        _size = int.Parse(header["HeaderSize"].InnerText) + int.Parse(header["DataSize"].InnerText);
        FormatID = (FormatID)Convert.ToInt32(header["FormatID"].InnerText, 16);
        Version = new Version(header["FormatVersion"].InnerText);
        foreach (XmlNode c in doc.SelectNodes("//Channel"))
            _channels[uint.Parse(c.Attributes["ChannelID"].Value)] = (c["DataType"].InnerText, int.Parse(c["ByteOffset"].InnerText),
                int.Parse(c["BitOffset"].InnerText), int.Parse(c["LengthBits"]?.InnerText ?? "1"));
    }

    public byte[] Packet(byte[] header, Dictionary<uint, double> values)
    {
        var packet = new byte[_size];
        header.CopyTo(packet, 0);
        foreach (var (id, value) in values)
        {
            if (!_channels.TryGetValue(id, out var c))
                continue;
            switch (c.Type)
            {
                case "DOUBLE": BitConverter.GetBytes(value).CopyTo(packet, c.Byte); break;
                case "IEEEFloat": BitConverter.GetBytes((float)value).CopyTo(packet, c.Byte); break;
                default: Put(packet, c.Byte, c.Bit, c.Bits, (long)Math.Round(value)); break;
            }
        }
        return packet;
    }

    public static void Put(byte[] packet, int byteOffset, int bitOffset, int bits, long raw)
    {
        ulong value = ((ulong)raw & (bits == 64 ? ulong.MaxValue : (1UL << bits) - 1)) << bitOffset;
        for (int i = 0; i < (bits + bitOffset + 7) / 8; i++)
            packet[byteOffset + i] |= (byte)(value >> (8 * i));
    }
}
