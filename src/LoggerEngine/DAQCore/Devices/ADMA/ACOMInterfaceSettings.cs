/*
 * Holds the settings for an ACOM network endpoint: source and destination IP addresses, their
 * ports and a subnet mask. Each property carries a display name and data type through its
 * GenericProperty attribute.
 */
using SelreBex.SoftwareConfiguration;
using SelreBex.SoftwareConfiguration.Attributes;
using System.Net;

namespace LoggerEngine.DAQCore.Devices.ADMA;

/// <summary>
/// ACOM Interface settings class.
/// </summary>
[SpecificObjectType("ACOM Interface Settings")]
internal sealed class ACOMInterfaceSettings
{
    [GenericProperty("Source IP", GenericDataType.IP)]
    public IPAddress SourceIP { get; set; } = IPAddress.Parse(ipString: "203.0.113.29");

    [GenericProperty("Source Port", GenericDataType.INT)]
    public int SourcePort { get; set; } = 5001;

    /// <summary>
    /// The default destination is the limited broadcast address 255.255.255.255.
    /// </summary>
    [GenericProperty("Destination IP", GenericDataType.IP)]
    public IPAddress DestinationIP { get; set; } = IPAddress.Parse(ipString: "255.255.255.255");

    /// <summary>
    /// The default mask is a 24-bit mask.
    /// </summary>
    [GenericProperty("Subnet", GenericDataType.IP)]
    public IPAddress Subnet { get; set; } = IPAddress.Parse(ipString: "255.255.255.0");

    [GenericProperty("Destination Port", GenericDataType.INT)]
    public int DestinationPort { get; set; } = 3000;
}
