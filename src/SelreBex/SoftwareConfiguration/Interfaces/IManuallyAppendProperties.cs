/*
 * Contract for types that append their own properties to a given Node.
 */
using SelreBex.SoftwareConfiguration.Items;

namespace SelreBex.SoftwareConfiguration.Interfaces
{
    public interface IManuallyAppendProperties
    {
        void ManuallyAppendProperties(Node root);
    }
}
