using SelreBex.Logging;
using System;
using System.Globalization;
using System.Net;

namespace SelreBex.SoftwareConfiguration.Items
{
    /// <summary>
    /// A GenericProperty which can store a Utilities.Unit, an Int, an UInt, a Double, a String or a Float.
    /// </summary>
    /// <seealso cref="SelreBex.SoftwareConfiguration.Items.Property" />
    public class GenericProperty<T> : Property
    {
        /// <summary>
        /// Gets the type of the generic data.
        /// </summary>
        /// <value>
        /// The type of the generic data.
        /// </value>
        public GenericDataType GenericDataType { get; private set; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public T Value { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericProperty{T}"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <param name="readonlyProperty">Specifies if the property will be "readonly".</param>
        /// <param name="encryptProperty">Specifies if the property will be encrypted.</param>
        /// <exception cref="SelreBex.SoftwareConfiguration.GenericPropertyUnknownException"></exception>
        public GenericProperty(string name, T value, bool readonlyProperty = false, bool encryptProperty = false) : base(name, PropertyDataType.GENERIC, readonlyProperty, encryptProperty)
        {
            GenericDataType genericDataType;
            // The kind is decided from the runtime value, not from T. GenericProperty<object>
            // holding an int gets INT. The tested types do not overlap, so the order only affects
            // speed.
            if (value is uint)
            {
                genericDataType = GenericDataType.UINT;
            }
            else if (value is int)
            {
                genericDataType = GenericDataType.INT;
            }
            else if (value is string)
            {
                genericDataType = GenericDataType.STRING;
            }
            else if (value is bool)
            {
                genericDataType = GenericDataType.BOOL;
            }
            else if (value is double)
            {
                genericDataType = GenericDataType.DOUBLE;
            }
            else if (value is float)
            {
                genericDataType = GenericDataType.FLOAT;
            }
            else if (value is decimal)
            {
                genericDataType = GenericDataType.DECIMAL;
            }
            else if (value is IPAddress)
            {
                genericDataType = GenericDataType.IP;
            }
            else if (value is Version)
            {
                genericDataType = GenericDataType.VERSION;
            }
            else if (value is CultureInfo)
            {
                genericDataType = GenericDataType.CULTUREINFO;
            }
            else if (value is Unit)
            {
                genericDataType = GenericDataType.UNIT;
            }
            else
            {
                // A null value fails every test and lands here, as do unlisted types such as long,
                // short or any enum.
                throw new GenericPropertyUnknownException();
            }
            // Assigned only after classification succeeds, so no instance exists with an unset
            // kind.
            this.GenericDataType = genericDataType;
            this.Value = value;
        }

        /// <summary>
        /// Gets the custom hash code.
        /// </summary>
        /// <returns></returns>
        public override int GetCustomHashCode()
        {
            // Value is non-null here because the constructor rejects null. A null Name throws, and
            // string hashes differ between process runs.
            return Value.GetHashCode() + Name.GetHashCode();
        }
    }
}
