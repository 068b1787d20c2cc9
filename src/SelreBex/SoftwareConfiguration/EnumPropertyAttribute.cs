using System;

namespace SelreBex.SoftwareConfiguration
{
    /// <summary>
    /// A EnumPropertyAttribute is a ModelProperty which stores a enum value like a integer, but it also defines the allowed values. 
    /// </summary>
    /// <seealso cref="SelreBex.SoftwareConfiguration.PropertyAttribute" />
    public class EnumPropertyAttribute : PropertyAttribute
    {
        /// <summary>
        /// Gets the type of the enum.
        /// </summary>
        /// <value>
        /// the ObjectType of the enum
        /// </value>
        public Type EnumType { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumPropertyAttribute"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="enumType">Type of the enum.</param>
        /// <param name="readonlyProperty">Specifies if the property will be "readonly". Default: false</param>
        /// <param name="encryptProperty">Specifies if the property will be encrypted. Default: false</param>
        public EnumPropertyAttribute(string name, Type enumType, bool readonlyProperty = false, bool encryptProperty = false) : base(name, PropertyDataType.ENUM, readonlyProperty, encryptProperty)
        {
            // The type is stored as given. Nothing here checks that it is an enum type or that it
            // is non-null, so code that reads EnumType must handle either case.
            this.EnumType = enumType;
        }
    }
}
