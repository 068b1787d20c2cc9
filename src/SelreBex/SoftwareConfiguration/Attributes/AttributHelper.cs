using System.Reflection;
using System;
using SelreBex.SoftwareConfiguration.Items;

namespace SelreBex.SoftwareConfiguration.Attributes
{
    /// <summary>
    /// Web page for attribute usage: https://msdn.microsoft.com/en-us/library/sw480ze8.aspx
    /// </summary>
    public static class AttributHelper
	{
        /// <summary>
        /// Get the name to an property 
        /// </summary>
        /// <param name="objectWithProperty">The object who has a mapped property</param>
        /// <param name="propertyName">The name of the property from which the name should be read out</param>
        /// <returns>Returns the name an empty string when the attribute can't be found</returns>
        public static string GetPropertyName(this object objectWithProperty, string propertyName)
        {
            PropertyAttribute propertyAttribute = null;

            if (objectWithProperty == null)
            {
                return string.Empty;
            }

            try
            {
                // GetMember can return several members, for example a property hidden in a derived
                // class. Only exactly one match is read directly.
                MemberInfo[] memberInfos = objectWithProperty.GetType().
                    GetMember(propertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (memberInfos.Length == 1)
                {
                    // inherit is true, so an attribute declared on an overridden base member is
                    // found as well.
                    propertyAttribute = memberInfos[0].GetCustomAttribute<PropertyAttribute>(true);

                }
                else
                {
                    // GetProperty only sees public properties here. When the name is ambiguous it
                    // throws, and the field lookup below is tried.
                    propertyAttribute = objectWithProperty.GetType().
                        GetProperty(propertyName)?.GetCustomAttribute<PropertyAttribute>(true);
                }
            }
            catch
            {
                try
                {
                    // A null propertyName makes both lookups throw. Both exceptions are swallowed,
                    // so the result is an empty string.
                    propertyAttribute = objectWithProperty.GetType().
                        GetField(propertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.GetCustomAttribute<PropertyAttribute>(true);
                }
                catch { }
            }

            // An empty string means both a missing attribute and a missing member, so callers
            // cannot tell the two apart.
            return propertyAttribute == null ? string.Empty : propertyAttribute.Name;
        }

        /// <summary>
        /// Search the name attribut on a root
        /// </summary>
        /// <param name="rootObject">The object which should have the <see cref="RootNodeAttribute"/></param>
        /// <returns>Returns the name or a empty string there <paramref name="rootObject"/> is null</returns>
        public static string GetRootAttributName(object rootObject)
		{
			if (rootObject == null)
			{
				return string.Empty;
			}

            // An attribute declared on a base class also counts, because inherit is true.
            RootNodeAttribute rootNodeAttribute = rootObject.GetType().GetCustomAttribute<RootNodeAttribute>(true);

			if (rootNodeAttribute == null)
			{
				return string.Empty;
			}

            return rootNodeAttribute.Name;
		}


        /// <summary>
        /// Search the version attribut on a root
        /// </summary>
        /// <param name="rootObject">The object which should have the <see cref="RootNodeAttribute"/></param>
        /// <returns>Returns the version or null</returns>
        public static Version GetRootAttributVersion(object rootObject)
        {
            if (rootObject == null)
            {
                return null;
            }

            RootNodeAttribute rootNodeAttribute = rootObject.GetType().GetCustomAttribute<RootNodeAttribute>(true);

            if (rootNodeAttribute == null)
            {
                return null;
            }

            return rootNodeAttribute.RootVersion;
        }



        /// <summary>
        /// Search the <see cref="SpecificObjectTypeAttribute"/> information on a object
        /// </summary>
        /// <param name="specificObject">The object which should have the <see cref="SpecificObjectTypeAttribute"/></param>
        /// <returns>Returns the defined string or a empty string when <see cref="SpecificObjectTypeAttribute"/> is not defined on <paramref name="specificObject"/> </returns>
        public static string GetSpecificObjectTypeValue(this object specificObject)
        {
            if (specificObject == null)
            {
                return string.Empty;
            }

            SpecificObjectTypeAttribute rootNodeAttribute = specificObject.GetType().GetCustomAttribute<SpecificObjectTypeAttribute>(true);

            if (rootNodeAttribute == null)
            {
                return string.Empty;
            }

            return rootNodeAttribute.ObjectType;
        }
    }
}
