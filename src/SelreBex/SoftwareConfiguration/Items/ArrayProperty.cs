namespace SelreBex.SoftwareConfiguration.Items
{
    /// <summary>
    /// An array: has a number of sub properties
    /// </summary>
    /// <seealso cref="SelreBex.SoftwareConfiguration.Items.Node" />
    public class ArrayProperty : Node
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ArrayProperty"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="readonlyProperty">Specifies if the property will be "readonly".</param>
        /// <param name="encryptProperty">Specifies if the property will be encrypted.</param>
        public ArrayProperty(string name, bool readonlyProperty = false, bool encryptProperty = false) : base(name, PropertyDataType.ARRAY, readonlyProperty, encryptProperty)
        {
        }
    }
}
