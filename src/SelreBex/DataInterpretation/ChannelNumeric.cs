namespace SelreBex.DataInterpretation;

public class ChannelNumeric : Channel
{
    private readonly DataType _type;
    public decimal MinValue { get; }
    public decimal MaxValue { get; }
    public decimal Scale { get; }
    public uint ByteOffset { get; }
    public uint BitOffset { get; }
    public uint BitLength { get; }

    public ChannelNumeric(string name, uint channelID, uint packageID, DataType type, uint decimalPlaces,
        uint preDecimalPlaces, string description, decimal min, decimal max, decimal scale, Unit unit,
        uint byteOffset, uint bitOffset, uint bitLength) : base(name, channelID, packageID, decimalPlaces,
        preDecimalPlaces, description, unit, ChannelType.Numeric)
    {
        MinValue = min;
        MaxValue = max;
        Scale = scale;
        ByteOffset = byteOffset;
        BitOffset = bitOffset;
        BitLength = bitLength;
        _type = type;
    }

    protected override void calculateScaledValue()
    {
        // Bounds check in bits. E.g. ByteOffset 2, BitOffset 3, BitLength 12 needs 16+3+12 = 31
        // bits, so at least 4 bytes of raw data.
        if (BitLength + BitOffset + (ByteOffset * 8) > (_internalRawData.Length * 8))
        {
            throw new CalculationException("BitLength + BitOffset + ByteOffset * 8 > Länge RawData");
        }

        // A type not listed leaves _value unchanged, i.e. at decimal.MinValue when not yet
        // calculated.
        switch (_type)
        {
            case DataType.INT:
            case DataType.UINT:
                calculateIntegerScaledValue();
                break;

            case DataType.IEEEFloat:
                calculateIEEEFloatScaledValue();
                break;

            case DataType.DOUBLE:
                calculateDOUBLEScaledValue();
                break;

            case DataType.GSFloat:
                calculateGSFloatScaledValue();
                break;
        }
    }

    private void calculateIntegerScaledValue()
    {
        ulong bitmask = generateBitmask(BitLength, BitOffset);
        ulong rawValue = extractRawValue(BitLength, BitOffset, ByteOffset, bitmask);
        // Scale is applied only on the integer path; the float, double and GSFloat paths do not
        // multiply by it.
        _value = integerToDecimal(rawValue, _type, BitLength, BitOffset, bitmask) *
                 Scale;
    }

    private void calculateDOUBLEScaledValue()
    {
        // BitConverter reads in the machine's byte order.
        _value = Convert.ToDecimal(BitConverter.ToDouble(_internalRawData, (int)ByteOffset));
    }

    private void calculateIEEEFloatScaledValue()
    {
        _value = Convert.ToDecimal(BitConverter.ToSingle(_internalRawData, (int)ByteOffset));
    }

    private void calculateGSFloatScaledValue()
    {
        // Rough Bit
        ulong bitmask = generateBitmask(32, 0);
        ulong rawValue = extractRawValue(32, 0, ByteOffset, bitmask);
        // GSFloat reads 8 bytes from ByteOffset: a signed 32-bit integer, then a single. Each part
        // is multiplied by 0.001 and the two are summed.
        decimal roughBit = integerToDecimal(rawValue, _type, 32, 0, bitmask) * 0.001M;
        decimal fineBit = Convert.ToDecimal(BitConverter.ToSingle(_internalRawData, (int)ByteOffset + 4)) * 0.001M;
        _value = roughBit + fineBit;
    }

    protected override void setSpecializedValue()
    {
    }

    /// <summary>
    ///     Determines the Bitmask based on offset lenght and bitlenght
    /// </summary>
    /// <param name="bitLength"></param>
    /// <param name="bitOffset"></param>
    /// <returns>Bitmask as UInt64</returns>
    private ulong generateBitmask(uint bitLength, uint bitOffset)
    {
        // Example: length 12, offset 3 gives ((1 << 12) - 1) << 3 = 0x7FF8.
        if (bitLength + bitOffset > 64)
        {
            throw new CalculationException("Bitlength + BitOffset > 64");
        }

        ulong bitmask = 0;

        if (bitLength < 64)
        {
            // A C# shift of 1 by 64 wraps to a shift by 0, so the full 64-bit mask needs its own
            // branch.
            bitmask = (((ulong)1) << (int)bitLength) - 1;
        }
        else if (bitLength == 64)
        {
            bitmask = UInt64.MaxValue;
        }
        else
        {
            throw new CalculationException("Bitlength > 64");
        }

        return bitmask << (int)bitOffset;
    }

    /// <summary>
    ///     Extracts the raw value from a byte array with the given parameters of bitLength, bitOffset, rawData and byteOffset
    /// </summary>
    /// <param name="bitLength">How long the numerical value is in bits</param>
    /// <param name="bitOffset">How far the numerical value is offest by bits</param>
    /// <param name="byteOffset">How far the numerical value is offest by bytes</param>
    /// <param name="bitmask">As Udint64 (get from generateBitmask)</param>
    /// <returns>Extracted ud64 value</returns>
    private ulong extractRawValue(uint bitLength, uint bitOffset, uint byteOffset, ulong bitmask)
    {
        // Rounds up to whole bytes: 12 + 3 = 15 bits reads 2 bytes. At most 8, since
        // generateBitmask caps the sum at 64.
        int numBytesToExtractFrom = (int)((bitLength + bitOffset) / 8
                                          + ((bitLength + bitOffset) % 8 != 0 ? 1 : 0));
        ulong rawValue = 0;

        for (int i = 0; i < numBytesToExtractFrom; i++)
        {
            // Little-endian assembly: byte i lands at bits 8*i.
            rawValue += (ulong)_internalRawData[byteOffset + i] << (i * 8);
        }

        return (rawValue & bitmask) >> (int)bitOffset;
    }

    /// <summary>
    ///     Converts the raw value into a dereived value defined by the datatype
    ///     If the value is unsigned integer, then simply converts the value to decimal type
    ///     If the value is signed integer, then the number is converted to decimal and performs a two's complement operation
    /// </summary>
    /// <param name="rawValue">Value extracted from the raw data, in unsigned integer</param>
    /// <param name="type">The datatype defined by the DBC specification</param>
    /// <param name="bitLength">The length of the datatype</param>
    /// <param name="bitOffset">The offset of the datatype (how many bits it is mapped "in" the raw data)</param>
    /// <param name="bitmask">The bit mask of the datatype</param>
    /// <returns>The derived value</returns>
    private decimal integerToDecimal(ulong rawValue, DataType type, uint bitLength, uint bitOffset, ulong bitmask)
    {
        decimal newValue;

        if (type == DataType.INT || type == DataType.GSFloat)
        {
            // The top bit of the field is the sign bit: for 12 bits, raw values of 2048 and above
            // are negative.
            if (rawValue >= (ulong)(1L << (int)bitLength - 1))
            {
                // This converts the (n)-bit number into a two's complement, under the logic that 0 is the middlepoint of the available represtable numbers
                newValue = Convert.ToDecimal((long)rawValue | ~((long)bitmask >>> (int)bitOffset));
            }
            else
            {
                newValue = Convert.ToDecimal(rawValue);
            }
        }
        else
        {
            newValue = Convert.ToDecimal(rawValue);
        }

        return newValue;
    }

    /// <summary>
    /// The clone carries only the definition. It has no raw data, no calculated value and no
    /// SetValue state.
    /// </summary>
    public override object Clone()
    {
        return new ChannelNumeric(Name, ChannelID, PackageID, _type, DecimalPlaces, PreDecimalPlaces, Description,
            MinValue, MaxValue, Scale, Unit, ByteOffset, BitOffset, BitLength);
    }
}
