using System;
using System.Collections.Generic;
using SelreBex.DataInterpretation.ADMA;
using SelreBex.DataWriter.SampleWriter;
namespace SelreBex.DataWriter.ADMA;

/// <summary>
/// This class implements the header for the ASCII ADMA writer.
/// </summary>
public class AdmaAsciiHeader : DataSampleAsciiHeader<ADMADataSample>
{
  /// <summary>
  /// The current FormatID of this header.
  /// </summary>
  private FormatID _formatID = FormatID.UNKNOWN;

  /// <summary>
  /// The data format of this header.
  /// </summary>
  public FormatID FormatID
  {
    get => _formatID;
    set
    {
      // An equal value returns early. A different value is dropped silently unless the header is
      // armed or configurable; the other setters follow the same rule.
      if (value == _formatID)
        return;

      // Only allow changes to the format when armed or configurable.
      if (!IsArmed() && !IsConfigurable())
        return;

      _formatID = value;
    }
  }

  /// <summary>
  /// new Version() is 0.0, which the description line shows until a version is set.
  /// </summary>
  private Version _formatVersion = new();
  public Version FormatVersion
  {
    get => _formatVersion;
    set
    {
      // System.Version overloads ==, so this compares values, not references.
      if (value == _formatVersion)
        return;

      // Only allow changes to the format version when armed or configurable.
      if (!IsArmed() && !IsConfigurable())
        return;

      _formatVersion = value;
    }
  }

  private ADMAType _admaType = ADMAType.Unknown;
  /// <summary>
  /// The type of the ADMA device.
  /// </summary>
  public ADMAType AdmaType
  {
    get => _admaType;
    set
    {
      if (value == _admaType)
        return;

      // Only allow changes to the device type when armed or configurable.
      if (!IsArmed() && !IsConfigurable())
        return;

      _admaType = value;
    }
  }

  private UInt32 _serialNumber = 0;
  /// <summary>
  /// The serial number of the ADMA device.
  /// </summary>
  public UInt32 SerialNumber
  {
    get => _serialNumber;
    set
    {
      if (value == _serialNumber)
        return;

      // Only allow changes to the serial number when armed or configurable.
      if (!IsArmed() && !IsConfigurable())
        return;

      _serialNumber = value;
    }
  }

  private string _alias = string.Empty;
  /// <summary>
  /// The alias of the ADMA device.
  /// </summary>
  public string Alias
  {
    get => _alias;
    set
    {
      if (value == _alias)
        return;

      // Only allow changes to the alias when armed or configurable.
      if (!IsArmed() && !IsConfigurable())
        return;

      _alias = value;
    }
  }

  /// <summary>
  /// Default constructor for the ASCII ADMA writer header. The header is created with the given ADMA writer.
  /// </summary>
  /// <param name="writer"> The ADMA writer that this header belongs to. </param>
  /// <param name="formatID"> The format that this header is created for. </param>
  public AdmaAsciiHeader(AdmaAsciiWriter? writer, FormatID formatID = FormatID.UNKNOWN) : base(writer)
  {
    // Set through the property, so this value is dropped too unless the header is armed or
    // configurable.
    FormatID = formatID;
  }


  public override IEnumerable<string> GetDeviceHeader()
  {

    List<string> deviceString = new();
    deviceString.Add(string.Concat("Device: ", AdmaToolBox.AdmaTypeToString(_admaType)));
    // 0 is treated as no serial number.
    if (SerialNumber != 0)
    {
      deviceString.Add(string.Concat("SN: ", AdmaToolBox.AdmaSNToString(SerialNumber)));
    }
    else
    {
      deviceString.Add(string.Concat("SN: N/A"));
    }
    // An empty alias prints as N/A.
    if (Alias != string.Empty)
    {
      deviceString.Add(string.Concat("Alias: ", Alias));
    }
    else
    {
      deviceString.Add(string.Concat("Alias: N/A"));
    }
    return deviceString;
  }

  public override IEnumerable<string> GetDataDescriptionHeader()
  {
    List<string> descriptionHeader = new();
    // With an unknown format the description header has no lines at all.
    if (FormatID == FormatID.UNKNOWN)
      return descriptionHeader;
    else
    {
      descriptionHeader.Add($"Data format: {AdmaToolBox.FormatIDToString(FormatID)} Data V{FormatVersion}");
    }
    return descriptionHeader;
  }
}
