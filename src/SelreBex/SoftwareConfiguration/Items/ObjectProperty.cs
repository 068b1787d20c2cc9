namespace SelreBex.SoftwareConfiguration.Items
{
    /// <summary>
    /// An ObjectProperty has no own value, but a type and a list of SubProperties.
    /// </summary>
    /// <seealso cref="SelreBex.SoftwareConfiguration.Items.Node" />
    public class ObjectProperty : Node
    {
        /// <summary>
        /// Gets or sets the type of the object.
        /// </summary>
        /// <value>
        /// The type of the object.
        /// </value>
        public string ObjectType { get; set; } = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectProperty"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="readonlyProperty">Specifies if the property will be readonly.</param>
        /// <param name="encryptProperty">Specifies if the property will be encrypted.</param>
        public ObjectProperty(string name, bool readonlyProperty = false, bool encryptProperty = false) : base(name, PropertyDataType.OBJECT, readonlyProperty, encryptProperty)
        {

        }
    }
}
