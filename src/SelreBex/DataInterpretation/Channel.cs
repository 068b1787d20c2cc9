/*
 * Base for one decoded measurement channel: a definition built by the factory (IDs, decimal-place
 * hints, unit) plus a raw byte buffer from which subclasses compute a value on first read.
 * SetRawData must come before the first Value read, while SetValue supplies the value directly
 * instead.
 */
namespace SelreBex.DataInterpretation;

public abstract class Channel : ICloneable
{
    protected byte[] _internalRawData;
    /// <summary>
    /// decimal.MinValue means not yet computed; once any value is stored, Value does not recompute,
    /// even after SetRawData hands in a new buffer.
    /// </summary>
    protected decimal _value = decimal.MinValue;

    protected abstract void calculateScaledValue();
    protected abstract void setSpecializedValue();
    public abstract object Clone();

    internal MeasurementValueSource ValueSource { get; private set; }
    public bool IsValueSet { get; protected set; }
    public bool IsValueLocked { get; protected set; }
    public ChannelType ChannelType { get; }
    public string Name { get; set; }
    public uint ChannelID { get; }
    public uint PackageID { get; }
    public uint DecimalPlaces { get; }
    public uint PreDecimalPlaces { get; }
    public string Description { get; }
    public Unit Unit { get; }

    public decimal Value
    {
        get
        {
            if (_value == decimal.MinValue)
            {
                // Any exception from the subclass calculation, such as no buffer yet or offsets
                // past its end, is swallowed, so the getter then returns decimal.MinValue.
                try
                {
                    calculateScaledValue();
                }
                catch
                {
                }
            }

            return _value;
        }
    }

    private protected Channel(string name, uint channelID, uint packageID, uint decimalPlaces,
        uint preDecimalPlaces, string description, Unit unit, ChannelType channelType)
    {
        Name = name;
        ChannelID = channelID;
        PackageID = packageID;
        ChannelType = channelType;
        DecimalPlaces = decimalPlaces;
        PreDecimalPlaces = preDecimalPlaces;
        Description = description;
        Unit = unit;
    }

    internal void SetRawData(byte[] data)
    {
        // Only the reference is stored; ChannelCollection passes one array shared by all channels.
        _internalRawData = data;
    }

    public void SetValue(decimal value)
    {
        // Only the first call takes effect; later calls return without changing anything.
        if (IsValueSet)
        {
            return;
        }

        _value = value;
        setSpecializedValue();
        IsValueSet = true;
    }
}
