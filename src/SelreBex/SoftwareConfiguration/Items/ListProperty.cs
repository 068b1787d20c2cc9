namespace SelreBex.SoftwareConfiguration.Items
{
    /// <summary>
    /// A list: store a list of Properties.
    /// </summary>
    /// <seealso cref="SelreBex.SoftwareConfiguration.Items.Node" />
    public class ListProperty : Node
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ListProperty"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="readonlyProperty">Specifies if the property will be readonly.</param>
        /// <param name="encryptProperty">Specifies if the property will be encrypted.</param>
        public ListProperty(string name, bool readonlyProperty = false, bool encryptProperty = false) : base(name, PropertyDataType.LIST, readonlyProperty, encryptProperty)
        {

        }
    }
}
