namespace SelreBex.SoftwareConfiguration.Attributes
{
    using System;

    /// <summary>
    /// Has to be defined on all <see cref="ISubConfigurationSaveLoadObject"/> classes,
    /// this id is located in the configuration file, so all class inside the file can be created form that one name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SpecificObjectTypeAttribute : Attribute
    {
        /// <summary>
        /// The type name to the defined class
        /// </summary>
        public string ObjectType
        {
            // The setter is private, so the name is fixed once the attribute is constructed.
            get; private set;
        }

        public SpecificObjectTypeAttribute(string objectType)
        {
            // The name is stored as given; nothing here checks for null, empty or duplicate names.
            ObjectType = objectType;
        }
    }
}
