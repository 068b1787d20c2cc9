namespace SelreBex
{
    /// <summary>
    /// Selects Version elements as flags: Minor, Build and Revision are single bits, and Major is
    /// 0.
    /// </summary>
    [Flags]
    public enum VersionElement
    {
        Major = 0,
        Minor = 1,
        Build = 2,
        Revision = 4,
    }
}
