namespace SelreBex.HWInterfaceTracing.GenericSpecification
{
    /// <summary>
    /// Base for interface specifications. InterfaceType can only be set by derived classes.
    /// </summary>
    public abstract class InterfaceSpecification
    {
        /// <summary>
        /// Description of interface
        /// </summary>
        public string Description { get; set; } = string.Empty;
        /// <summary>
        /// Name of interface
        /// </summary>
        public string Name { get; set; } = string.Empty;
        /// <summary>
        /// Type of interface
        /// </summary>
        public InterfaceType InterfaceType { get; protected set; }
        /// <summary>
        /// Tells if interface is available
        /// </summary>
        public bool Available { get; set; }

        /// <summary>
        /// Each derived class must copy the base properties as well, because this class has no copy
        /// logic of its own.
        /// </summary>
        public abstract InterfaceSpecification DeepClone();
    }
}
