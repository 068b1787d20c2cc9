/*
 * Lets internal code read which GenericDataType a property holds.
 */
namespace SelreBex.SoftwareConfiguration.Attributes
{
    internal interface IGenericProperty
    {               
        GenericDataType GenericDataType { get;}
    }
}
