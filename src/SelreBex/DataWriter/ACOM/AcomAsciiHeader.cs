/*
 * Builds the text header lines that precede ACOM samples in an ASCII output file. The device type,
 * serial number and alias properties change only while the base header reports being armed or
 * configurable. GetDeviceHeader turns those values into three "Key: value" lines, substituting
 * "N/A" for unset ones.
 */
using System.Collections.Generic;
using SelreBex.DataInterpretation.ACOM;
using SelreBex.DataWriter.SampleWriter;

namespace SelreBex.DataWriter.ACOM
{
    public class AcomAsciiHeader : DataSampleAsciiHeader<AcomDataSample>
    {
        public ADMAType AdmaType
        {
            get => _admaType;

            set
            {
                // Equal values skip the state check entirely. Any other value is dropped silently
                // unless IsArmed or IsConfigurable returns true.
                if (value != _admaType)
                    if (IsArmed() || IsConfigurable())
                        _admaType = value;
            }
        }
        private ADMAType _admaType;

        public uint SerialNumber
        {
            get => _serialNumber;

            set
            {
                if (value != _serialNumber)
                    if (IsArmed() || IsConfigurable())
                        _serialNumber = value;
            }
        }
        private uint _serialNumber;

        public string Alias
        {
            get => _alias;

            set
            {
                if (value != _alias)
                    if (IsArmed() || IsConfigurable())
                        _alias = value;
            }
        }
        private string _alias = string.Empty;

        public AcomAsciiHeader(AcomAsciiWriter writer) : base(writer)
        {

        }

        public override IEnumerable<string> GetDeviceHeader()
        {
            List<string> header = new List<string>() { $"Device: {AdmaToolBox.AdmaTypeToString(_admaType)}" };

            // A serial number of zero counts as unset and prints "SN: N/A".
            if (SerialNumber != 0)
                header.Add($"SN: {AdmaToolBox.AdmaSNToString(SerialNumber)}");
            else
                header.Add($"SN: N/A");

            // Only string.Empty prints "N/A". A null alias passes this test and prints "Alias: "
            // followed by nothing.
            if (Alias != string.Empty)
                header.Add($"Alias: {Alias}");
            else
                header.Add($"Alias: N/A");

            return header;
        }

        public override IEnumerable<string> GetDataDescriptionHeader()
        {
            return new List<string>() { $"Data format: ACOM Data" };
        }
    }
}
