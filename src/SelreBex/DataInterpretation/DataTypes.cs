using System;

namespace SelreBex.DataInterpretation
{
    /// <summary>
    /// The values are explicit, so reordering the members does not change their numbers.
    /// </summary>
    public enum MessageTypeID : int
    {
        GBIN = 0,
        GRnD = 1
    }

    // Defines the internal DataType
    // used by vendor for representation
    public enum DataType
    {
        BOOL,      // Boolean: 0,1
        INT,       // Signed 32Bit Integer
        UINT,      // Unsigned 32Bit Integer
        IEEEFloat, //IEEE 754 Float representation
        GSFloat,   // SelreBex Float Representation
        DOUBLE     // Internal float double representation
    }

    /// <summary>
    /// Unknown is 0, so it is the default of an unset ChannelType.
    /// </summary>
    public enum ChannelType : int
    {
        Unknown = 0,
        Numeric = 1,
        Bool = 2
    }

    /// <summary>
    /// This is internal, so it is not visible outside this assembly.
    /// </summary>
    enum MeasurementValueSource : int
    {
        Unknown = 0,
        RawDataByte = 1,
        ExternalSet = 2
    }
}
