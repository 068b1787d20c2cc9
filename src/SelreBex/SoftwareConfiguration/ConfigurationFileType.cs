namespace SelreBex.SoftwareConfiguration
{
    /// <summary>
    /// Support different configuration file types
    /// </summary>
    public enum ConfigurationFileType
    {
        /// <summary>
        /// Error state, for default or unset value
        /// </summary>
        UNKNOWN,
        /// <summary>
        /// Sets the location type to XML file
        /// </summary>
        XML,
        /// <summary>
        /// Sets the location type to JSON file
        /// </summary>
        JSON,
        /// <summary>
        /// Sets the location type to INI file
        /// </summary>
        INI,
        /// <summary>
        /// Sets the location type to a binary file (compressed XML content)
        /// </summary>
        Binary,
    }
}
