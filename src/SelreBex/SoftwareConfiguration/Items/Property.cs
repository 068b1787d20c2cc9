namespace SelreBex.SoftwareConfiguration.Items
{
    /// <summary>
    /// A basic property with a "Name" and a Type
    /// </summary>
    public abstract class Property
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the type of the property data.
        /// </summary>
        /// <value>
        /// The type of the property data.
        /// </value>
        public PropertyDataType PropertyDataType { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="Property"/> is readonly.
        /// </summary>
        /// <value>
        ///   <c>true</c> if readonly; otherwise, <c>false</c>.
        /// </value>
        public bool Readonly { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="Property"/> is encrypt.
        /// </summary>
        /// <value>
        ///   <c>true</c> if encrypt; otherwise, <c>false</c>.
        /// </value>
        public bool Encrypt { get; private set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="Property"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="propertyDataType">Type of the property data.</param>
        /// <param name="readonlyProperty">Specifies if the property will be readonly.</param>
        /// <param name="encryptProperty">Specifies if the property will be encrypted.</param>
        protected Property(string name, PropertyDataType propertyDataType, bool readonlyProperty = false, bool encryptProperty = false)
        {
            // All four values are set once here and have private setters, so a Property is
            // immutable after construction. Name is not validated, and a null name makes the
            // GetCustomHashCode overrides throw.
            this.Name = name;
            this.PropertyDataType = propertyDataType;
            this.Readonly = readonlyProperty;
            this.Encrypt = encryptProperty;
        }

        /// <summary>
        /// Gets the custom hash code.
        /// </summary>
        /// <returns></returns>
        public abstract int GetCustomHashCode();
    }
}
