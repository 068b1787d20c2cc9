using SelreBex.SoftwareConfiguration.Items;
using System;
using System.Reflection;

namespace SelreBex.SoftwareConfiguration
{
    /// <summary>
    /// The RegisteredRootNode stores a object, which is a registered RootNode. The RootNode is a normal class, which is used in the software. RegisteredRootNodes are defined by their definded ConfigurationAttributes.
    /// </summary>
    internal class RegisteredRootNode
    {
        /// <summary>
        /// Gets the name of this RootNode strored as SubModelProperty in the configuration.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the current root property.
        /// </summary>
        /// <value>
        /// The current root property.
        /// </value>
        public RootProperty CurrentRootProperty { get; private set; }

        /// <summary>
        /// The root object
        /// </summary>
        private readonly object rootObject;

        /// <summary>
        /// Initializes a new instance of the <see cref="RegisteredRootNode"/> class.
        /// </summary>
        /// <param name="rootObject">The root object.</param>
        /// <exception cref="System.ArgumentNullException">rootObject</exception>
        /// <exception cref="SelreBex.SoftwareConfiguration.RootAttributeMissingException">rootObject</exception>
        public RegisteredRootNode(object rootObject)
        {
            // Checked before GetType is called, which would otherwise throw
            // NullReferenceException.
            this.rootObject = rootObject ?? throw new ArgumentNullException(nameof(rootObject));

            // The attribute is read from the runtime type with inherit set to true, so one
            // declared on a base class also counts. The exception message is just the parameter
            // name.
            var attribute = rootObject.GetType().GetCustomAttribute<RootNodeAttribute>(true) ?? throw new RootAttributeMissingException(nameof(rootObject));
            Name = attribute.Name;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RegisteredRootNode"/> class.
        /// </summary>
        /// <param name="rootObject">The root object.</param>
        /// <param name="loadedRootProperty">The loaded root property.</param>
        /// <exception cref="System.ArgumentNullException">loadedRootProperty</exception>
        public RegisteredRootNode(object rootObject, RootProperty loadedRootProperty) : this(rootObject)
        {
            // The chained constructor runs first, so a null rootObject or missing attribute is
            // reported before a null loadedRootProperty.
            this.CurrentRootProperty = loadedRootProperty ?? throw new ArgumentNullException(nameof(loadedRootProperty));
        }
        /// <summary>
        /// Refreshes the root property.
        /// </summary>
        public void RefreshRootProperty()
        {
            // Rebuilds the snapshot from the object's current state, replacing any loaded one.
            CurrentRootProperty = RootNodeConverter.CreateRootNodeProperty(rootObject);
        }

        /// <summary>
        /// Sets the root property.
        /// </summary>
        /// <param name="rootProperty">The root property.</param>
        public void SetRootProperty(RootProperty rootProperty)
        {
            // A null argument is ignored and the previous snapshot is kept.
            if(rootProperty == null) 
                return;

            this.CurrentRootProperty = rootProperty;
        }

        /// <summary>
        /// Determines whether [has configuration changed].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [has configuration changed]; otherwise, <c>false</c>.
        /// </returns>
        public bool HasConfigurationChanged()
        {
            // Without a snapshot, as after the single-argument constructor, the configuration
            // always counts as changed.
            if (this.CurrentRootProperty == null)
                return true;

            // Builds a full fresh conversion on every call and compares content, not references.
            return !this.CurrentRootProperty.EqualsContent(RootNodeConverter.CreateRootNodeProperty(rootObject));
        }
    }
}
