namespace SelreBex.SoftwareConfiguration
{
    /// <summary>
    /// Define the storing information for a child <see cref="Property"/>
    /// </summary>
    public enum SubPropertyDataType
    {
        /// <summary>
        /// Default value ;)
        /// </summary>
        KeyValue,
        /// <summary>
        /// Can be used when an collection is defined in <see cref="PropertyAttribute"/> or <see cref="PropertyRootAttribute"/>
        /// </summary>
        Element,
    }
}
