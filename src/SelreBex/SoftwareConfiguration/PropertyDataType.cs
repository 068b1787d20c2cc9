namespace SelreBex.SoftwareConfiguration
{
    /// <summary>
    /// The main data hierarchy 
    /// </summary>
    public enum PropertyDataType
    {
        /// <summary>
        /// This type is going to be set by the software and is internal searchable to a given object.
        /// So do not define directly [PropertyDataType = PropertyDataType.Root] and do not use it.
        /// </summary>
        ROOT,
        /// <summary>
        /// This type will be a key/value pair map inside the configuration, use the type when the order <b>is not</b> important 
        /// </summary>
        DICTIONARY,
        /// <summary>
        /// This type will be a key/value pair map inside the configuration, use the type when the order <b>is</b> important 
        /// </summary>
        LIST,
        /// <summary>
        /// Will only set if an IEnumerable
        /// </summary>
        ARRAY,
        /// <summary>
        /// This type will be used when an general class should be set.
        /// So do not use it when instaid some spezifig object definitions should be used.
        /// </summary>
        OBJECT,
        /// <summary>
        /// Can be used to activate the auto translation from <see cref="Enum"/>
        /// </summary>
        ENUM,
        /// <summary>
        /// Can be used to set the type to one oft the pre defined generic data types <see cref="GenericDataType"/>
        /// </summary>
        GENERIC
    }
}
