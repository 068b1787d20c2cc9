namespace SelreBex.SoftwareConfiguration
{
    /// <summary>
    /// A ListPropertyAttribute is a ModelProperty which defines a list with n entries. Each enty is of the ItemDataType. Duplicate entries are possible and the order is important.
    /// </summary>
    /// <seealso cref="SelreBex.SoftwareConfiguration.PropertyAttribute" />
    public class ListPropertyAttribute : PropertyAttribute
    {
        /// <summary>
        /// Gets the type of the item data.
        /// </summary>
        /// <value>
        /// The type of the item data.
        /// </value>
        public PropertyDataType ItemDataType { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ListPropertyAttribute"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="itemDataType">Type of the item data.</param>
        /// <param name="readonlyProperty">Specifies if the property will be "readonly". Default: false</param>
        /// <param name="encryptProperty">Specifies if the property will be encrypted. Default: false</param>
        public ListPropertyAttribute(string name, PropertyDataType itemDataType, bool readonlyProperty = false, bool encryptProperty = false) : base(name, PropertyDataType.LIST, readonlyProperty, encryptProperty)
        {
            // ItemDataType describes each entry, while the base PropertyDataType is always LIST. A
            // list of lists is declared as LIST here.
            this.ItemDataType = itemDataType;
        }
    }
}
