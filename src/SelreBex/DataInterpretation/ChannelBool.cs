/*
 * Reads a single flag bit out of the raw buffer and exposes it both as a bool and, through the
 * base Value, as a 0 or 1 decimal.
 */
namespace SelreBex.DataInterpretation;

public class ChannelBool : Channel
{
    protected override void calculateScaledValue()
    {
        // Example: ByteOffset 2, BitOffset 3 and byte[2] = 0x08 give (0x08 >> 3) & 1 = 1, so true,
        // and _value becomes 1.
        _valueBool = ((_internalRawData[ByteOffset] >> (byte)BitOffset) & 1) ==
                     1;
        _value = Convert.ToDecimal(_valueBool);
    }

    private bool _valueBool = false;
    public bool ValueBool
    {
        get
        {
            if (_value == decimal.MinValue)
            {
                // Unlike the base Value getter there is no try/catch here, so a missing buffer or
                // an out-of-range ByteOffset throws to the caller.
                calculateScaledValue();
            }

            return _valueBool;
        }
    }

    public uint ByteOffset { get; }
    public uint BitOffset { get; }

    internal ChannelBool(string name, uint channelID, uint packageID, uint decimalPlaces,
        uint preDecimalPlaces, string description, uint byteOffset, uint bitOffset) : base(name, channelID, packageID,
        decimalPlaces, preDecimalPlaces,
        description, Unit.none, ChannelType.Bool)
    {
        ByteOffset = byteOffset;
        BitOffset = bitOffset;
    }

    protected override void setSpecializedValue()
    {
        // Any nonzero decimal passed to SetValue becomes true.
        _valueBool = Convert.ToBoolean(_value);
    }

    public override object Clone()
    {
        return new ChannelBool(Name, ChannelID, PackageID, DecimalPlaces, PreDecimalPlaces, Description, ByteOffset,
            BitOffset);
    }
}
