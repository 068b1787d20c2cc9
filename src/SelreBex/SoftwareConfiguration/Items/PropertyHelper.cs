using System;
using System.Net;

namespace SelreBex.SoftwareConfiguration.Items
{
    /// <summary>
    /// Helper class to get values from a ModelProperty
    /// </summary>
    public static class PropertyHelper
    {
        /// <summary>
        /// Gets the property.
        /// </summary>
        /// <param name="nodeProperty">The node property.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">nodeProperty</exception>
        public static Property GetProperty(Node nodeProperty, string name)
        {
            // Entry point for every typed getter below. Only a null node is rejected here;
            // whatever GetSubProperty returns for the name is handed back unchanged, and the
            // callers treat null as an absent property.
            return nodeProperty != null ? nodeProperty.GetSubProperty(name) : throw new ArgumentNullException(nameof(nodeProperty));
        }

        /// <summary>
        /// Gets the property value culture information.
        /// </summary>
        /// <param name="nodeProperty">The node property.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">nodeProperty</exception>
        public static System.Globalization.CultureInfo GetPropertyValueCultureInfo(Node nodeProperty, string name)
        {
            Property property = GetProperty(nodeProperty, name);
            // The result is cast, not converted, so the stored property must be exactly a
            // GenericProperty<CultureInfo> or an InvalidCastException follows. A missing property
            // throws the same ArgumentNullException, naming nodeProperty, as a null node does.
            return property != null ? ((GenericProperty<System.Globalization.CultureInfo>)property).Value : throw new ArgumentNullException(nameof(nodeProperty));
        }

        /// <summary>
        /// Gets the property value ip address.
        /// </summary>
        /// <param name="nodeProperty">The node property.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">nodeProperty</exception>
        public static IPAddress GetPropertyValueIPAddress(this Node nodeProperty, string name)
        {
            // This getter and GetObjectProperty are extension methods on Node. The other getters
            // have to be called through PropertyHelper.
            Property property = GetProperty(nodeProperty, name);
            return property != null ? ((GenericProperty<IPAddress>)property).Value : throw new ArgumentNullException(nameof(nodeProperty));
        }

        /// <summary>
        /// Gets the property value version.
        /// </summary>
        /// <param name="nodeProperty">The node property.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">nodeProperty</exception>
        public static Version GetPropertyValueVersion(Node nodeProperty, string name)
        {
            Property property = GetProperty(nodeProperty, name);
            return property != null ? ((GenericProperty<Version>)property).Value : throw new ArgumentNullException(nameof(nodeProperty));
        }

        /// <summary>
        /// Gets the property value string.
        /// </summary>
        /// <param name="nodeProperty">The node property.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">nodeProperty</exception>
        public static string GetPropertyValueString(Node nodeProperty, string name)
        {
            Property property = GetProperty(nodeProperty, name);
            return property != null ? ((GenericProperty<string>)property).Value : throw new ArgumentNullException(nameof(nodeProperty));
        }

        /// <summary>
        /// Gets the property value bool.
        /// </summary>
        /// <param name="nodeProperty">The node property.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">nodeProperty</exception>
        public static bool GetPropertyValueBool(Node nodeProperty, string name)
        {
            Property property = GetProperty(nodeProperty, name);
            // The getters for value types take the same route. The generic argument stored must
            // match the requested type exactly, because the cast throws rather than converting
            // between numeric types.
            return property != null
                ? ((GenericProperty<bool>)property).Value
                : throw new ArgumentNullException(nameof(nodeProperty));
        }

        /// <summary>
        /// Gets the property value double.
        /// </summary>
        /// <param name="nodeProperty">The node property.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">nodeProperty</exception>
        public static double GetPropertyValueDouble(Node nodeProperty, string name)
        {
            Property property = GetProperty(nodeProperty, name);
            // A value stored as GenericProperty<float> or GenericProperty<int> cannot be read
            // here. Only GenericProperty<double> passes the cast.
            return property != null
                ? ((GenericProperty<double>)property).Value
                : throw new ArgumentNullException(nameof(nodeProperty));
        }

        /// <summary>
        /// Gets the property value float.
        /// </summary>
        /// <param name="nodeProperty">The node property.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">nodeProperty</exception>
        public static float GetPropertyValueFloat(Node nodeProperty, string name)
        {
            Property property = GetProperty(nodeProperty, name);
            return property != null
                ? ((GenericProperty<float>)property).Value
                : throw new ArgumentNullException(nameof(nodeProperty));
        }

        /// <summary>
        /// Gets the property value decimal.
        /// </summary>
        /// <param name="nodeProperty">The node property.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">nodeProperty</exception>
        public static decimal GetPropertyValueDecimal(Node nodeProperty, string name)
        {
            Property property = GetProperty(nodeProperty, name);
            return property != null
                ? ((GenericProperty<decimal>)property).Value
                : throw new ArgumentNullException(nameof(nodeProperty));
        }

        /// <summary>
        /// Gets the property value int.
        /// </summary>
        /// <param name="nodeProperty">The node property.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">nodeProperty</exception>
        public static int GetPropertyValueInt(Node nodeProperty, string name)
        {
            Property property = GetProperty(nodeProperty, name);
            // int and uint are separate storage types. A value written as GenericProperty<uint>
            // fails this cast, and the reverse holds for GetPropertyValueUInt.
            return property != null
                ? ((GenericProperty<int>)property).Value
                : throw new ArgumentNullException(nameof(nodeProperty));
        }

        /// <summary>
        /// Gets the property value u int.
        /// </summary>
        /// <param name="nodeProperty">The node property.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">nodeProperty</exception>
        public static uint GetPropertyValueUInt(Node nodeProperty, string name)
        {
            Property property = GetProperty(nodeProperty, name);
            return property != null
                ? ((GenericProperty<uint>)property).Value
                : throw new ArgumentNullException(nameof(nodeProperty));
        }

        /// <summary>
        /// Gets the property value enum.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="nodeProperty">The node property.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">nodeProperty</exception>
        public static T GetPropertyValueEnum<T>(Node nodeProperty, string name)
        where T : struct
        {
            Property property = GetProperty(nodeProperty, name);
            // Enums are stored as the string form of the value, as
            // RootNodeConverter.GetEnumProperty writes it. Enum.Parse<T> throws ArgumentException
            // when that string names no member of T, for example after a member has been renamed.
            return property != null
                ? Enum.Parse<T>(((EnumProperty)property).Value)
                : throw new ArgumentNullException(nameof(nodeProperty));
        }

        /// <summary>
        /// Gets the property value unit.
        /// </summary>
        /// <param name="nodeProperty">The node property.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">nodeProperty</exception>
        public static Unit GetPropertyValueUnit(Node nodeProperty, string name)
        {
            Property property = GetProperty(nodeProperty, name);
            // Unit values are stored as GenericProperty<Unit>, the same way the list and generic
            // conversions in RootNodeConverter write them.
            return property != null
                ? ((GenericProperty<Unit>)property).Value
                : throw new ArgumentNullException(nameof(nodeProperty));
        }

        /// <summary>
        /// Gets the property value list.
        /// </summary>
        /// <param name="nodeProperty">The node property.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">nodeProperty</exception>
        public static ListProperty GetPropertyValueList(Node nodeProperty, string name)
        {
            Property property = GetProperty(nodeProperty, name);
            // Returns the container property itself, not its items. A property of any other kind
            // throws InvalidCastException.
            return property != null
                ? (ListProperty)property
                : throw new ArgumentNullException(nameof(nodeProperty));
        }

        /// <summary>
        /// Gets the property value array.
        /// </summary>
        /// <param name="nodeProperty">The node property.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">nodeProperty</exception>
        public static ArrayProperty GetPropertyValueArray(Node nodeProperty, string name)
        {
            Property property = GetProperty(nodeProperty, name);
            // Returns the ArrayProperty container. RootNodeConverter only fills arrays with
            // ObjectProperty items.
            return property != null
                ? (ArrayProperty)property
                : throw new ArgumentNullException(nameof(nodeProperty));
        }

        /// <summary>
        /// Gets the object property.
        /// </summary>
        /// <param name="nodeProperty">The node property.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">nodeProperty</exception>
        public static ObjectProperty GetObjectProperty(this Node nodeProperty, string name)
        {
            Property property = GetProperty(nodeProperty, name);
            // Returns the object node, so nested values are read by calling these getters on it
            // again.
            return property != null
                ? (ObjectProperty)property
                : throw new ArgumentNullException(nameof(nodeProperty));
        }
    }
}
