/*
 * Names the applications, and GenericDefinitions maps each value to a display name and folder
 * names.
 */
namespace SelreBex
{
    public enum ApplicationType
    {
        Unknown,
        ADMADataLogger,
        EthernetLogger,
        ADMADataLoggerCLI,
        ADMAPP,
        ADMADataConverter,
        MATLABDataLogger,
    }
}
