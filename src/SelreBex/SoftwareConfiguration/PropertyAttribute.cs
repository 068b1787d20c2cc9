using System;

namespace SelreBex.SoftwareConfiguration
{
    /// <summary>
    /// The Basic ModelProperty with Name, PropertyDataType, Readonly, Encrypt
    /// </summary>
    /// <seealso cref="System.Attribute" />
    public abstract class PropertyAttribute : Attribute
    {
        /// <summary>
        /// Gets or sets the Name to refer this Property.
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
        /// Gets a value indicating whether this <see cref="PropertyAttribute"/> is readonly.
        /// </summary>
        /// <value>
        ///   <c>true</c> if readonly; otherwise, <c>false</c>.
        /// </value>
        public bool Readonly { get; private set; }
        /// <summary>
        /// Gets a value indicating whether this <see cref="PropertyAttribute"/> is encrypt.
        /// </summary>
        /// <value>
        ///   <c>true</c> if encrypt; otherwise, <c>false</c>.
        /// </value>
        public bool Encrypt { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyAttribute"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="propertyDataType">Type of the property data.</param>
        /// <param name="readonlyProperty">Specifies if the property will be "readonly". Default: false</param>
        /// <param name="encryptProperty">Specifies if the property will be encrypted. Default: false</param>
        protected PropertyAttribute(string name, PropertyDataType propertyDataType, bool readonlyProperty = false, bool encryptProperty = false)
        {
            // Set once with private setters. Each derived attribute's constructor fixes
            // PropertyDataType, so only the name and flags come from where the attribute is
            // applied. Name is stored without validation.
            this.Name = name;
            this.PropertyDataType = propertyDataType;
            this.Readonly = readonlyProperty;
            this.Encrypt = encryptProperty;
        }
    }
}
