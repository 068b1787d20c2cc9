namespace SelreBex.SoftwareConfiguration
{
    /// <summary>
    /// Available attribute for xml node 
    /// </summary>
    public enum XMLAttributeType
	{
        /// <summary>
        /// the name information inside the <see cref="SelreBex.SoftwareConfiguration.Items.RootProperty"/>'s / <see cref="SelreBex.SoftwareConfiguration.Items.Property"/>'s XML node
        /// </summary>
        Name,
        /// <summary>
        /// the object type name for an custom class, this type is also used for <see cref="PropertyDataType.ENUM"/> and <see cref="PropertyDataType.GENERIC"/>
        /// </summary>
		Type,
        /// <summary>
        /// <c>true | false</c> information to a given <see cref="SelreBex.SoftwareConfiguration.Items.RootProperty"/>'s / <see cref="SelreBex.SoftwareConfiguration.Items.Property"/>
        /// </summary>
		Readonly,
        /// <summary>
        /// <c>true | false</c> information to a given <see cref="SelreBex.SoftwareConfiguration.Items.RootProperty"/>'s / <see cref="SelreBex.SoftwareConfiguration.Items.Property"/>, is only used for <see cref="string"/>
        /// </summary>
		Encrypt,
        /// <summary>
        /// The information about the enum values, will be translated to all values inside a <see cref="Enum"/> <see cref="PropertyDataType.ENUM"/>
        /// </summary>
		EnumValues,
        /// <summary>
        /// The version information for a selfdefined version
        /// </summary>
		Version
	}
}
