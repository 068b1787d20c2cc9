using System;

namespace SelreBex.SoftwareConfiguration
{
    /// <summary>
    /// A RootNodeAttribute is a ModelProperty which is of type "Object" and will be loaded into the ConfigurationFile for it's own.
    /// </summary>
    /// <seealso cref="SelreBex.SoftwareConfiguration.PropertyAttribute" />
    [AttributeUsage(AttributeTargets.Class)]
    public class RootNodeAttribute : PropertyAttribute
    {
        /// <summary>
        /// Gets the root version.
        /// </summary>
        /// <value>
        /// The root version.
        /// </value>
        public Version RootVersion { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RootNodeAttribute"/> class.
        /// </summary>
        /// <param name="rootName">Name of the root.</param>
        /// <param name="rootVersion">The root version.</param>
        /// <param name="readonlyProperty">Specifies if the property will be "readonly". Default: false</param>
        /// <param name="encryptProperty">Specifies if the property will be encrypted. Default: false</param>
        public RootNodeAttribute(string rootName, string rootVersion, bool readonlyProperty = false, bool encryptProperty = false) : base(rootName, PropertyDataType.ROOT, readonlyProperty, encryptProperty)
        {
            // Any parse failure, including null, empty or malformed input, silently becomes
            // 0.0.0.0. "1" fails because at least two components are required. "1.2" parses with
            // Build -1.
            try
            {
                RootVersion = Version.Parse(rootVersion);
            }
            catch
            {
                RootVersion = Version.Parse("0.0.0.0");
            }
        }
    }
}
