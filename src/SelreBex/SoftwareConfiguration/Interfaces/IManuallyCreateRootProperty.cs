/*
 * Contract for types that build and return their own RootProperty.
 */
using SelreBex.SoftwareConfiguration.Items;

namespace SelreBex.SoftwareConfiguration.Interfaces
{
    public interface IManuallyCreateRootProperty
    {
        RootProperty ManuallyCreateRootProperty();
    }
}
