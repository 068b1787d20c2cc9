namespace SelreBex
{
    /// <summary>
    /// Names operating systems, and GenericDefinitions chooses folder names by these values.
    /// </summary>
    public enum OSType
    {
        Unknown,
        WINDOWS,
        LINUX,
        Android,
    }
}
