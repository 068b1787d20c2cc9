using SelreBex.SoftwareConfiguration.Attributes;

namespace SelreBex.SoftwareConfiguration
{
    /// <summary>
    /// A GenericPropertyAttribute is a ModelProperty which can store values for the following object types:
    /// Logging.Units, Int, UInt, Double, String, Float, Decimal, Version
    /// </summary>
    /// <seealso cref="SelreBex.SoftwareConfiguration.PropertyAttribute" />
    /// <seealso cref="SelreBex.SoftwareConfiguration.Attributes.IGenericProperty" />
    public class GenericPropertyAttribute : PropertyAttribute, IGenericProperty
    {
        /// <summary>
        /// Gets the type of the generic data.
        /// </summary>
        /// <value>
        /// The generic data type.
        /// </value>
        public GenericDataType GenericDataType { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericPropertyAttribute"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="genericDataType">Type of the generic data.</param>
        /// <param name="readonlyProperty">Specifies if the property will be "readonly". Default: false</param>
        /// <param name="encryptProperty">Specifies if the property will be encrypted. Default: false</param>
        public GenericPropertyAttribute(string name, GenericDataType genericDataType, bool readonlyProperty = false, bool encryptProperty = false) : base(name, PropertyDataType.GENERIC, readonlyProperty, encryptProperty)
        {
            // The base always gets PropertyDataType.GENERIC. Generic attributes therefore share
            // one property data type and differ only by this value.
            this.GenericDataType = genericDataType;
        }
    }
}
