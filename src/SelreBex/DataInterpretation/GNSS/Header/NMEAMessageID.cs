namespace SelreBex.DataInterpretation.GNSS.Header;

/// <summary>
/// Binary message IDs of the GNSS receiver logs that are counted.
/// </summary>
public enum NMEAMessageID : ushort
{
    /// <summary>
    /// IDs not listed here still cast to this type, just without a name.
    /// </summary>
    BESTPOS = 42,
    RANGE = 43,
    GPALM = 217,
    GLOALM = 718,
    GALALMANAC = 1120,
    BDSALM = 1584,
    RANGECMP4 = 2050
}
