/*
 * Marks a property or field as an array configuration entry: the base attribute always gets ARRAY
 * as its data type, and the element data type is kept separately, defaulting to OBJECT.
 */
using System;

namespace SelreBex.SoftwareConfiguration.Attributes
{
    [AttributeUsage(AttributeTargets.Property
                  | AttributeTargets.Field, AllowMultiple = false)]
    public class ArrayPropertyAttribute : PropertyAttribute
    {
        public PropertyDataType ItemDataType { get; private set; }

        public ArrayPropertyAttribute(string name, PropertyDataType itemDataType = PropertyDataType.OBJECT, bool readonlyProperty = false, bool encryptProperty = false) : base(name, PropertyDataType.ARRAY, readonlyProperty, encryptProperty)
        {
            this.ItemDataType = itemDataType;
        }
    }
}
