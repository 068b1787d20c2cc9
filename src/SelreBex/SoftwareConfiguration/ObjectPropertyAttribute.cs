namespace SelreBex.SoftwareConfiguration
{
    /// <summary>
    /// A ObjectPropertyAttribute is a ModelProperty which has no own value, but a type and a list of SubProperties.
    /// </summary>
    /// <seealso cref="SelreBex.SoftwareConfiguration.PropertyAttribute" />
    public class ObjectPropertyAttribute : PropertyAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectPropertyAttribute"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="readonlyProperty">Specifies if the property will be "readonly". Default: false</param>
        /// <param name="encryptProperty">Specifies if the property will be encrypted. Default: false</param>
        public ObjectPropertyAttribute(string name, bool readonlyProperty = false, bool encryptProperty = false) : base(name, PropertyDataType.OBJECT, readonlyProperty, encryptProperty)
        {

        }
    }
}
