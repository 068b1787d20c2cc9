using System.Collections.Generic;
using System.Linq;

namespace SelreBex.SoftwareConfiguration.Items
{
    /// <summary>
    /// An EnumProperty stores a enum value like a integer, but it also defines the allowed values. 
    /// </summary>
    /// <seealso cref="SelreBex.SoftwareConfiguration.Items.Property" />
    public class EnumProperty : Property
    {
        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public string Value { get; private set; }

        /// <summary>
        /// Gets the enum values.
        /// </summary>
        /// <value>
        /// The enum values.
        /// </value>
        public List<string> EnumValues { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumProperty"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <param name="enumValues">The enum values.</param>
        /// <param name="readonlyProperty">Specifies if the property will be "readonly".</param>
        /// <param name="encryptProperty">Specifies if the property will be encrypted.</param>
        public EnumProperty(string name, string value, List<string> enumValues, bool readonlyProperty = false, bool encryptProperty = false) : base(name, PropertyDataType.ENUM, readonlyProperty, encryptProperty)
        {
            // Value is not checked against EnumValues.
            Value = value;
            // Copies the caller's list, so later changes to it do not leak in. A null list throws
            // ArgumentNullException.
            EnumValues = enumValues.ToList();
        }

        /// <summary>
        /// Gets the custom hash code.
        /// </summary>
        /// <returns></returns>
        public override int GetCustomHashCode()
        {
            // Only Value and Name are hashed; EnumValues and the flags are ignored. String hashes
            // are randomized per process on .NET, so this value must not be persisted.
            return Value.GetHashCode() + Name.GetHashCode();
        }
    }
}
