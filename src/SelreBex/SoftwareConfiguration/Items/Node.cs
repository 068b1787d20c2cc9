using System.Collections.Generic;
using System.Linq;

namespace SelreBex.SoftwareConfiguration.Items
{
    /// <summary>
    /// A node: has a number of sub properties
    /// </summary>
    /// <seealso cref="SelreBex.SoftwareConfiguration.Items.Property" />
    public abstract class Node : Property
    {
        /// <summary>
        /// The sub properties
        /// </summary>
        protected List<Property> subProperties = new List<Property>();

        /// <summary>
        /// Initializes a new instance of the <see cref="Node"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="propertyDataType">Type of the property data.</param>
        /// <param name="readonlyProperty">Specifies if the property will be readonly.</param>
        /// <param name="encryptProperty">Specifies if the property will be encrypted.</param>
        protected Node(string name, PropertyDataType propertyDataType, bool readonlyProperty = false, bool encryptProperty = false) : base(name, propertyDataType, readonlyProperty, encryptProperty)
        {
        }

        /// <summary>
        /// Adds the specified node.
        /// </summary>
        /// <param name="node">The node.</param>
        public void Add(Property node)
        {
            // Contains uses Property equality, which is reference identity in the classes shown.
            // Two distinct sub properties with the same name are both kept.
            if (!subProperties.Contains(node))
            {
                this.subProperties.Add(node);
            }
        }

        /// <summary>
        /// Gets the sub property.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public Property GetSubProperty(string name)
        {
            // Linear scan with a case-sensitive ordinal comparison. The first match in insertion
            // order wins when names repeat.
            foreach (Property subProperty in subProperties)
            {
                if (subProperty.Name == name)
                {
                    return subProperty;
                }
            }
            // An absent name yields null rather than an exception.
            return null;
        }

        /// <summary>
        /// Gets the sub properties.
        /// </summary>
        /// <returns></returns>
        public List<Property> GetSubProperties()
        {
            // Returns a copy, so callers cannot change the node's children through it.
            return subProperties.ToList();
        }

        /// <summary>
        /// Gets the custom hash code.
        /// </summary>
        /// <returns></returns>
        public override int GetCustomHashCode()
        {
            int nHashCode = 17;
            nHashCode = nHashCode * 23 + Name.GetHashCode();
            foreach (var subProperty in GetSubProperties())
            {
                // Child hashes are summed, so their order does not affect the result. Name hash h
                // with child hashes 3 and 4 gives 391 + h + 7. PropertyDataType is not included.
                nHashCode += subProperty.GetCustomHashCode();
            }
            return nHashCode;
        }
    }
}
